/*
 * An asset that holds one room's game setup. RoomSettingsComponent.CreateRoomSettings reads these
 * fields in a fixed order into network instantiation data, so a new field here also needs an entry
 * there and in its Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomSettings : ScriptableObject
{
    public Location location;
    public int startFunds;
    public MultiplayerGameMode gameMode;
    public ReservoirPotentialSize reservoirPotentialSize;
    public EventFrequency eventFrequency;
    public MapResourceDistribution resourceDistribution;
    public int timedModeDurationInSeconds;
    public int targetOilAmount;
    public int numberOfAis;
    /// <summary>
    /// All three difficulty slots are sent, whatever numberOfAis is.
    /// </summary>
    public AiPlayer.Difficulty aiDifficulty1;
    public AiPlayer.Difficulty aiDifficulty2;
    public AiPlayer.Difficulty aiDifficulty3;
    public int seed;
    public int variant;
    public EMapLayout mapLayout;

    /// <summary>
    /// The text lists eleven fields; the three AI difficulties and mapLayout are not shown.
    /// </summary>
    public override string ToString()
    {
        return string.Format("RoomSettings:" +
            "\nlocation={0}" +
            "\nstartFunds={1}" +
            "\ngameMode={2}" +
            "\nreservoirPotentialSize={3}" +
            "\neventFrequency={4}" +
            "\nresourceDistribution={5}" +
            "\ntimedModeDurationInSeconds={6}" +
            "\ntargetOilAmount={7}" +
            "\nnumberOfAis={8}" +                    
            "\nseed={9}" +
            "\nvariant={10}",
             location, startFunds, gameMode, reservoirPotentialSize, eventFrequency, resourceDistribution,
             timedModeDurationInSeconds, targetOilAmount, numberOfAis, seed, variant);
    }
}
