using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// The single-player campaign on the tycoon map, played with the host's commands as
/// host/campaign-session.txt does; each test plays the path up to the step it checks.
/// </summary>
public class CampaignTests
{
    // Main menu -> campaign -> the globe's first level (North Sea) -> the match.
    private static void StartMatch(string location = "North Sea")
    {
        StartGame();
        StartCampaign();
        // The globe follows the trailer; a location's marker stays chosen once its place on the spinning
        // globe faces the camera.
        for (int i = 0; i < 80 && !Shown("start"); i++)
        {
            Do("wait 1", "click " + location, "wait 1");
        }
        Do("click start", "wait 20");
    }

    // The research ship's licence panel, then Buy.
    private static void BuyLicence()
    {
        Do("click buttonLogo", "wait 1", "click btn_license_marker", "wait 1", "click buttonOk", "wait 3");
    }

    // Passive income pays for the next purchase; the start's length and the match's random events vary
    // what is left, so a step waits for the price when it is short.
    private static void AwaitFunds(int price)
    {
        for (int i = 0; i < 120 && LocalPlayer.Instance.Balance < price; i++)
        {
            Do("wait 1");
        }
    }

    // The licence marker's seismic panel, then the minigame: load the data, tap the
    // reservoir under the dome in the middle of the section, analyse, accept.
    private static void PlaySeismic()
    {
        AwaitFunds(800000);
        Do("click btn_seismic_analysis", "wait 1", "click buttonOk", "wait 6", "click buttonLoadData", "wait 6", "tap 640 372", "wait 0.5",
            "click buttonAnalyze", "wait 1", "click buttonAccept", "wait 2");
    }

    // A minute of income, then the jack-up.
    private static void BuyRig()
    {
        Do("wait 60");
        AwaitFunds(3000000);
        Do("click btn_jackup", "wait 1", "click buttonOk", "wait 15");
    }

    // Select the rig again once the drilling price is earned, drill, and drill straight down to the oil.
    private static void Drill()
    {
        Do("wait 15");
        AwaitFunds(1500000);
        Do("click GuiUnitPanel/buttonClose", "wait 1", "click buttonCycleRigs", "wait 1", "click btn_drilling",
            "wait 1", "click buttonOk", "wait 5", "click readyDrillCrewButton", "wait 1", "click miniGameSkipButton", "wait 1",
            "axis Vertical1 1", "wait 15", "axis Vertical1 0", "wait 5");
    }

    // Accept the drilling result, earn the used platform (3M) and build it; select it again.
    private static void BuyProduction()
    {
        Do("click minigamePlayerGUI/miniGameEndGUI/acceptResultButton", "wait 60");
        AwaitFunds(3000000);
        Do("click btn_production_platform_used", "wait 1", "click buttonOk", "wait 15");
    }

    // The production minigame: start it, drag the pump rate up to 0.9, start the pump, stop it, proceed.
    private static void PlayProduction()
    {
        Do("click buttonCycleRigs", "wait 1", "click btn_water_injection", "wait 1", "click buttonOk", "wait 1", "click buttonStartGame",
            "wait 1", "drag 640 160 800 160", "wait 0.5", "click buttonStart", "wait 1.3", "click buttonStart", "wait 0.5", "click buttonProceed", "wait 3");
    }

    // From the start to a production platform: the steps above, each in turn.
    private static void PlayToProductionPlatform()
    {
        StartMatch();
        BuyLicence();
        PlaySeismic();
        BuyRig();
        Drill();
        BuyProduction();
    }

    // ... and on to a producing platform.
    private static void PlayToProduction()
    {
        PlayToProductionPlatform();
        PlayProduction();
    }

    // Where `show` puts the local player's unit of that kind on the screen ("X Y").
    private static string ShownAt(UnitType type)
    {
        string line = Do("show").Split('\n').First(l => l.StartsWith("[unit]") && l.Contains("(" + type + ", " + LocalPlayer.Instance.GetPrettyName() + ")"));
        return line.Substring(line.LastIndexOf(" at ") + 4);
    }

    private static License OwnLicence()
    {
        return LicenseMap.Instance.licenses.Single(l => Build.Get<BasePlayer>(l, "owner") == LocalPlayer.Instance);
    }

    private static int Income
    {
        get { return GameBalance.Instance.passiveIncome; }
    }

    [Fact]
    public void MatchStartsWithTheHudAndAUnitsPopupClosesWithItsX()
    {
        StartMatch();
        Assert.Equal(LevelNames.MainGame.ToString(), Application.loadedLevelName);
        Assert.True(Shown("GuiTycoonHud/labelBalance"));
        Assert.True(Shown("buttonCycleExplore"));
        Assert.NotNull(LocalPlayer.Instance);
        Assert.True(Time.timeScale > 0f);
        // The match's price lists are its own: the shared table row keeps its three prices for the next match.
        Assert.Equal(3, Google2u.GameBalanceData.Instance.GetRow(Google2u.GameBalanceData.rowIds.Game)._productionSatelitePrice.Count);

        // The X deselects the unit, which closes its popup.
        Do("click buttonLogo", "wait 1", "click GuiUnitPanel/buttonClose", "wait 1");
        Assert.Null(LocalPlayer.Instance.GetComponent<UnitController>().selectedUnit);
        Assert.False(Shown("btn_license_marker"));
    }

    // The location chosen on the globe is the match's.
    [Fact]
    public void LocationChosenOnTheGlobeIsPlayed()
    {
        StartMatch("Qatar");
        Assert.Equal(LevelNames.MainGame.ToString(), Application.loadedLevelName);
        Assert.Equal(Location.Qatar, RoomSettingsComponent.currentSettings.location);
    }

    [Fact]
    public void BuyingALicenceChargesItsPriceAndGivesItToThePlayer()
    {
        StartMatch();
        Do("click buttonLogo", "wait 1", "click btn_license_marker", "wait 1");
        int before = LocalPlayer.Instance.Balance;
        Do("click buttonOk");
        License licence = OwnLicence();
        int paid = before - LocalPlayer.Instance.Balance;
        Assert.True(paid == licence.price || paid == licence.price - Income, "paid " + paid);
        Assert.Equal(License.State.Owned, licence.state);
        Do("wait 3");
        Assert.Contains(Object.FindObjectsOfType<BaseUnit>(), u => u.Owner == LocalPlayer.Instance && u.type == UnitType.LicenseMarker);
    }

    [Fact]
    public void SeismicSurveyFindsTheReservoirTappedInTheMinigame()
    {
        StartMatch();
        BuyLicence();
        int before = LocalPlayer.Instance.Balance;
        PlaySeismic();
        License licence = OwnLicence();
        Assert.Equal(License.State.SeismicPlayed, licence.state);
        Reservoir found = Build.Get<Reservoir>(licence, "_reservoir");
        Assert.NotNull(found);
        Assert.True(Build.Get<Vector2>(found, "sizeRange").y > 0f);
        // The survey (500K) and one analysis (300K), less the passive income of the unpaused seconds.
        Assert.True(before - LocalPlayer.Instance.Balance >= 800000 - 5 * Income);
        // The rig purchase panels follow.
        Assert.True(Shown("GuiUnitPanel/labelTitel"));
    }

    [Fact]
    public void DrillingRigIsBoughtOnTheSurveyedLicence()
    {
        StartMatch();
        BuyLicence();
        PlaySeismic();
        // The jack-up (3M) is affordable after a minute of passive income.
        BuyRig();
        License licence = OwnLicence();
        Assert.Equal(License.State.Drilling, licence.state);
        Assert.Contains(Object.FindObjectsOfType<BaseUnit>(), u => u.Owner == LocalPlayer.Instance && u.type == UnitType.OilRig);
    }

    [Fact]
    public void DrillingToTheOilRecordsTheResultAndChargesTheSpending()
    {
        StartMatch();
        BuyLicence();
        PlaySeismic();
        BuyRig();
        // The drilling GUI starts after the drill it reads (the oil angle).
        Assert.Empty(ExceptionsDuring(Drill));
        Assert.True(Shown("miniGameEndGUI/acceptResultButton"));
        Assert.True(DrillMiniGameController.get.DrillGameResult > 0f);
        int before = LocalPlayer.Instance.Balance;
        float spent = DrillMiniGameController.get.MoneySpent;
        Assert.True(spent > 0f);
        Do("click minigamePlayerGUI/miniGameEndGUI/acceptResultButton");
        Assert.Equal(License.State.DrillingPlayed, OwnLicence().state);
        Assert.True(before - LocalPlayer.Instance.Balance >= Mathf.FloorToInt(spent) - Income);
        Assert.True(Time.timeScale > 0f);
    }

    // The drilling GUI's knowledge-base button opens the Drilling subject; after the oil is hit a paid
    // retry drills again, and a path that meets the oil off its middle scores less than the straight one.
    [Fact]
    public void DrillingRetryScoresTheHitOfTheNewPath()
    {
        StartMatch();
        BuyLicence();
        PlaySeismic();
        BuyRig();
        Drill();
        float straight = DrillMiniGameController.get.DrillGameResult;
        Do("click DrillingMiniGameGui/knowledgeBaseButton", "wait 1");
        Assert.Equal(Local.STR["SubjectHeadline2"], Text("templateContentVideo/labelHeadline"));
        Do("click GuiKnowledgeBase/buttonClose", "wait 1");
        int before = LocalPlayer.Instance.Balance;
        Do("click miniGameEndGUI/retryButton", "wait 1", "click miniGameSkipButton", "wait 1", "axis Horizontal1 0.5", "axis Vertical1 1", "wait 2",
            "axis Horizontal1 0", "wait 13", "axis Vertical1 0", "wait 8");
        Assert.True(LocalPlayer.Instance.Balance < before);
        Assert.True(Shown("miniGameEndGUI/acceptResultButton"));
        Assert.True(DrillMiniGameController.get.DrillGameResult < straight - 0.1f, straight + " then " + DrillMiniGameController.get.DrillGameResult);
    }

    // The production platform replaces the rig; its minigame sets the production.
    [Fact]
    public void ProductionMinigameSetsTheProductionAndResumesTheGame()
    {
        PlayToProductionPlatform();
        Assert.Equal(License.State.Production, OwnLicence().state);
        BaseUnit[] own = Object.FindObjectsOfType<BaseUnit>().Where(u => u.Owner == LocalPlayer.Instance).ToArray();
        Assert.Contains(own, u => u.type == UnitType.ProductionRig);
        PlayProduction();
        Assert.Contains(OwnLicence().state, new[] { License.State.ProductionPlayed, License.State.Producing });
        // The result is reckoned with the dragged rate.
        Assert.InRange(Build.Get<double>(Object.FindObjectOfType<ProductionGameController>(), "currentSliderValue"), 0.85, 0.95);
        Assert.True(Time.timeScale > 0f);
        Assert.True(Shown("leftGridPanelHolder/btn_oiltanker"));
    }

    // The tanker is bought; loaded and on its way home, it is tapped where `show` puts it and sent
    // back to the platform by a tap on the platform.
    [Fact]
    public void TankerIsReRoutedByTappingThePlatform()
    {
        PlayToProduction();
        int before = LocalPlayer.Instance.Balance;
        Do("click btn_oiltanker", "wait 1", "click buttonOk");
        Assert.True(before - LocalPlayer.Instance.Balance >= 1000000 - Income);
        Do("wait 20");
        TaxiOil tanker = Object.FindObjectOfType<TaxiOil>();
        for (int i = 0; i < 60 && Build.Get<object>(tanker, "state").ToString() != "GoHome"; i++)
        {
            Do("wait 1");
        }
        int cargo = Build.Get<int>(tanker, "oilAmount");
        Do("tap " + ShownAt(UnitType.OilTanker), "wait 0.5");
        Do("click btn_reroute_tanker", "wait 0.5", "click GuiMessageButtonValue(TaxiOil)/buttonOk", "wait 0.5");
        // The platform lies just south of the view that follows the tanker: a drag brings it in, and the
        // view glides on until it rests.
        Do("drag 640 300 640 500", "wait 2");
        Do("tap " + ShownAt(UnitType.ProductionRig), "wait 0.5");
        Assert.Equal("GoingToOil", Build.Get<object>(tanker, "state").ToString());
        // Sent away on its way home, it no longer waits to join the base's queue when its path ends.
        Assert.Null(tanker.GetComponentInParent<Unit>().onEndOfPath);
        // The new load (what the platform's cache loses as loading starts) is added to the oil aboard,
        // and both reach the base.
        ProductionUpgradeSatelite platform = Build.Get<ProductionUpgradeSatelite>(tanker, "production");
        int cache = Build.Get<int>(platform, "rigCacheBbl");
        for (int i = 0; i < 600 && Build.Get<object>(tanker, "state").ToString() == "GoingToOil"; i++)
        {
            cache = Build.Get<int>(platform, "rigCacheBbl");
            Do("wait 0.1");
        }
        int load = cache - Build.Get<int>(platform, "rigCacheBbl");
        for (int i = 0; i < 60 && Build.Get<object>(tanker, "state").ToString() != "GoHome"; i++)
        {
            Do("wait 1");
        }
        int aboard = Build.Get<int>(tanker, "oilAmount");
        Assert.True(cargo > 0);
        Assert.Equal(cargo + load, aboard);
        int oil = LocalPlayer.Instance.Oil;
        for (int i = 0; i < 120 && Build.Get<int>(tanker, "oilAmount") > 0; i++)
        {
            Do("wait 1");
        }
        Assert.Equal(oil + aboard, LocalPlayer.Instance.Oil);
        Assert.Equal(License.State.Producing, OwnLicence().state);
    }

    private static ProductionUpgradeSatelite OwnPlatform()
    {
        return Object.FindObjectsOfType<ProductionUpgradeSatelite>().Single(p => p.GetComponentInParent<BaseUnit>().Owner == LocalPlayer.Instance);
    }

    [Fact]
    public void ResearchShipIsUpgradedToAHelicopter()
    {
        StartMatch();
        Do("click buttonLogo", "wait 1", "click btn_helicopter", "wait 1");
        int before = LocalPlayer.Instance.Balance;
        Do("click buttonOk");
        Assert.True(before - LocalPlayer.Instance.Balance >= 2000000 - Income);
        Do("wait 12");
        Assert.Contains(Object.FindObjectsOfType<BaseUnit>(), u => u.Owner == LocalPlayer.Instance && u.type == UnitType.Helicopter);
        // Built, it is selected with its licence panel open.
        Assert.Equal(UnitType.Helicopter, LocalPlayer.Instance.GetComponent<UnitController>().selectedUnit.type);
        Assert.True(Shown("btn_license_marker"));
    }

    [Fact]
    public void SatelliteAndTechnologyUpgradesRaiseThePlatformsOutput()
    {
        PlayToProduction();
        ProductionUpgradeSatelite platform = OwnPlatform();
        int rate = Build.Get<int>(platform, "barrelsPumpPrMinute");
        int before = LocalPlayer.Instance.Balance;
        Do("click btn_satellite_link", "wait 1", "click buttonOk");
        Assert.True(before - LocalPlayer.Instance.Balance >= 500000 - Income);
        Assert.True(Build.Get<int>(platform, "barrelsPumpPrMinute") > rate);
        Assert.Equal(1, Build.Get<int>(platform, "numberOfSatelites"));
        Do("wait 1", "click buttonCycleRigs", "wait 1", "click btn_production_tech", "wait 1", "click buttonOk", "wait 1");
        Assert.Equal(1, Build.Get<int>(platform, "numberOfUpgradeTech"));
    }

    [Fact]
    public void SafetyMaintenanceRaisesThePlatformsSafety()
    {
        PlayToProduction();
        BaseUnit platform = OwnPlatform().GetComponentInParent<BaseUnit>();
        Assert.True(platform.SafetyMaintenanceValue < 0.99f);
        // The safety tab (the popup's right grid) is named by the safety level's icon.
        GameObject tab = View.Find("GuiUnitPanel/rightGridPanelHolder", false).transform.GetChild(0).gameObject;
        Do("click " + tab.name, "wait 1");
        int before = LocalPlayer.Instance.Balance;
        Do("click GuiMessageButtonValue(SafetyMaintenance)/buttonOk");
        Assert.True(platform.SafetyMaintenanceValue > 0.99f);
        Assert.True(before - LocalPlayer.Instance.Balance >= 250000 - Income);
    }

    [Fact]
    public void InGameMenuOpensTheKnowledgeBaseAndExitsToTheMainMenu()
    {
        // With the Photon server stand-in up, as after the first start Multiplayer is enabled again back at the menu.
        Services.PhotonServer server = new Services.PhotonServer();
        server.Start(0, false);
        PhotonNetwork.PhotonServerSettings = new ServerSettings { ServerAddress = "127.0.0.1", ServerPort = server.Port };
        try
        {
            StartMatch();
            Do("select buttonMenu InGameMenuKnowledgeBase", "wait 1");
            Assert.True(Shown("GuiKnowledgeBase/buttonClose"));
            Do("click GuiKnowledgeBase/buttonClose", "wait 1", "select buttonMenu InGameMenuExitToMainMenu", "wait 1");
            Assert.Equal(LevelNames.MainGame.ToString(), Application.loadedLevelName);
            Do("click buttonConfirm", "wait 5");
            Assert.Equal(LevelNames.MainMenu.ToString(), Application.loadedLevelName);
            Assert.True(Shown("buttonSinglePlayerMenu"));
            OnlineTests.StepUntil(() => PhotonNetwork.insideLobby);
            Do("wait 0.5");
            Assert.True(View.Find("buttonMultiplayer", false).GetComponent<UIButton>().isEnabled);
        }
        finally
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.PhotonServerSettings = null;
            server.Stop();
        }
    }

    // A drag on the sea, a pinch and a tap on the minimap each move the tycoon camera.
    [Fact]
    public void DragPinchAndMinimapTapMoveTheCamera()
    {
        StartMatch();
        Transform rig = TycoonMovementController.Instance.transform;
        Vector3 before = rig.position;
        Do("drag 800 400 600 400");
        Assert.True(rig.position.x > before.x + 10f, before + " -> " + rig.position);
        before = rig.position;
        Do("pinch 100");
        Assert.True(rig.position.y < before.y - 10f, before + " -> " + rig.position);
        // The minimap's lower edge is the map's southern one.
        before = rig.position;
        Do("tap 75 20", "wait 3");
        Assert.True(rig.position.z < before.z - 1000f, before + " -> " + rig.position);
    }
}
