using ExitGames.Client.Photon;
using Host;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// The single-player custom game, set up from the main menu with the host's commands.
/// </summary>
public class CustomGameTests
{
    // The custom room is offline and hidden; the settings chosen in its popups and the AIs put in
    // its slots (clicking a slot again raises the AI's difficulty) are the match's; Start needs
    // an AI besides the ready player.
    [Fact]
    public void ChosenMapModeAndAisAreTheMatchsSettings()
    {
        StartGame();
        Do("click buttonSinglePlayerMenu", "wait 0.5", "click buttonCustomGame", "wait 2");
        Assert.True(PhotonNetwork.offlineMode);
        Assert.False(PhotonNetwork.room.visible);
        Assert.Equal(true, PhotonNetwork.room.customProperties["SinglePlayerCustomGame"]);

        Do("click editSettings", "wait 1", "select locationList Gulf of Mexico", "select gameModeList Timed",
            "select timedModeDurationList 25 minutes", "select startFundsList $35 million",
            "select eventFrequencyList Many events", "select resourceDistributionList Few resources", "click buttonSave", "wait 1");
        Hashtable properties = PhotonNetwork.room.customProperties;
        Assert.Equal("GulfOfMexico", properties["Location"]);
        Assert.Equal("Timed", properties["GameMode"]);
        Assert.Equal(StartFunds.StartFunds35M.ToString(), properties["StartingFunds"]);

        UIButton start = View.Find("buttonStartGame", false).GetComponent<UIButton>();
        Do("click Player0/readyToggle", "wait 0.5");
        Assert.False(start.isEnabled);
        Do("click Player1/button", "wait 0.5", "click Player1/button", "wait 0.5", "click Player2/button", "wait 0.5");
        Assert.True(start.isEnabled);

        Do("click buttonStartGame");
        RoomSettingsComponent settings = RoomSettingsComponent.Instance;
        Assert.Equal(Location.GulfOfMexico, settings.location);
        Assert.Equal(MultiplayerGameMode.Timed, settings.gameMode);
        Assert.Equal(1500, settings.timedModeDurationInSeconds);
        Assert.Equal(35000000, settings.startFunds);
        Assert.Equal(EventFrequency.EventFrequencyHigh, settings.eventFrequency);
        Assert.Equal(MapResourceDistribution.MapResourceDistributionLow, settings.resourceDistribution);
        Assert.Equal(2, settings.numberOfAis);
        Assert.Equal(new[] { AiPlayer.Difficulty.DifficultyNormal, AiPlayer.Difficulty.DifficultyEasy }, settings.aiDifficulties.GetRange(0, 2));
        Assert.NotEqual(0, settings.seed);
        Assert.Equal(PhotonNetwork.room.playerCount, PhotonNetwork.room.maxPlayers);

        // The match holds the network queue until its licence map is built; by then the licences know their centres, to
        // which the buildings a rejoin's replay makes (BaseUnit.Start) snap before the game starts.
        OnlineTests.StepUntil(() => Application.loadedLevelName == LevelNames.MainGame.ToString() && PhotonNetwork.isMessageQueueRunning);
        Assert.All(LicenseMap.Instance.licenses, l => Assert.Equal(l.centerGameObject.transform.position, Build.Get<Vector3>(l, "centerPosition")));
    }
}
