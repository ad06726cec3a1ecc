// Values that the scenes and prefabs hold as serialized data (inspector values), chosen to fit the
// enums and the balance tables that the code reads them against.
using UnityEngine;

namespace Host
{
    public static class Data
    {
        // The lobby's preset per location (GuiLobbyRoom.LoadDefaultSettings): each int names a member of
        // StartFunds / TimeDuration / TargetOil, as the popups need.
        public static RoomSettings RoomPreset(Location location)
        {
            RoomSettings s = ScriptableObject.CreateInstance<RoomSettings>();
            s.name = location + "DefaultSettings";
            s.location = location;
            s.gameMode = MultiplayerGameMode.TargetOil;
            s.eventFrequency = EventFrequency.EventFrequencyMedium;
            s.resourceDistribution = MapResourceDistribution.MapResourceDistributionMedium;
            s.reservoirPotentialSize = default(ReservoirPotentialSize);
            s.startFunds = (int)StartFunds.StartFunds10M;
            s.timedModeDurationInSeconds = (int)TimeDuration.TimeDuration900;
            s.targetOilAmount = (int)TargetOil.TargetOil500K;
            s.numberOfAis = 0;
            s.aiDifficulty1 = AiPlayer.Difficulty.None;
            s.aiDifficulty2 = AiPlayer.Difficulty.None;
            s.aiDifficulty3 = AiPlayer.Difficulty.None;
            s.mapLayout = default(EMapLayout);
            switch (location)
            {
                case Location.WestAfrica:
                case Location.GulfOfMexico:
                    s.startFunds = (int)StartFunds.StartFunds20M;
                    s.targetOilAmount = (int)TargetOil.TargetOil600K;
                    break;
                case Location.FifthLocation:
                    s.startFunds = (int)StartFunds.StartFunds6M;
                    s.targetOilAmount = (int)TargetOil.TargetOil250K;
                    break;
            }
            return s;
        }

        // A campaign level on the globe: one AI opponent whose strength follows the marker's difficulty.
        public static RoomSettings CampaignLevel(Location location, int seed)
        {
            RoomSettings s = RoomPreset(location);
            s.name = location + "Campaign";
            s.seed = seed;
            s.numberOfAis = 1;
            switch (location)
            {
                case Location.FifthLocation:
                    s.aiDifficulty1 = AiPlayer.Difficulty.DifficultyEasy;
                    break;
                case Location.WestAfrica:
                case Location.GulfOfMexico:
                    s.aiDifficulty1 = AiPlayer.Difficulty.DifficultyHard;
                    break;
                default:
                    s.aiDifficulty1 = AiPlayer.Difficulty.DifficultyNormal;
                    break;
            }
            return s;
        }

        public static readonly Color[] PlayerColors =
        {
            new Color32(106, 184, 214, 255),
            new Color32(214, 64, 52, 255),
            new Color32(96, 176, 72, 255),
            new Color32(232, 196, 48, 255),
            new Color32(156, 92, 196, 255),
            new Color32(236, 132, 40, 255),
        };
    }
}
