/*
 * Turns localization keys into display text for the game's UI. Each static field reads one entry
 * from the Local.STR table once, when the class is initialized, and keeps that text for the rest
 * of the run. Four constants hold fixed strings that are never looked up. LocalizeKey2GuiString
 * maps an ELocalizeKey to text: it returns a cached field for the keys it lists and reads
 * Local.STR by the enum member's name for every other key. It then hands the text to
 * ReplaceArguments, which substitutes @name@ markers from name/value pairs. The fields are
 * readonly, so the only shared state is the text the initializer captured.
 */
using UnityEngine;

/// <summary>
/// Static and without a static constructor, so the runtime may run the field initializers at any
/// point before the first field access, and runs them only once. If any single Local.STR lookup
/// throws during that pass, the whole type fails to initialize, and every later use of any member
/// of GUIString throws TypeInitializationException. That includes the constants' callers only
/// through their methods, since the constants themselves are compiled into the callers.
/// </summary>
public static class GUIString
{
	/// <summary>
	/// These four are const, not readonly. They are never passed through Local.STR and read the
	/// same in every language. The compiler copies const values into each caller at build time, so
	/// changing one here only reaches callers once they are rebuilt.
	/// </summary>
	public const string InGameTrailerName = "Tordatra_MeldaTia In-game Trailer";
	public const string VideoTutorialProduction = "Striking_Oil_no_outro";
	public const string VideoTutorialDrill = "Drilling_no_outro";
	public const string VideoTutorialSeismic = "Generation_of_Oil_no_outro";
	
	/// <summary>
	/// This is the first localized field. Readonly static initializers run in the textual order of
	/// the class, top to bottom, and each one calls Local.STR exactly once. Reading SelectLanguage
	/// later returns the stored string and does not repeat the lookup. If the table would later
	/// return different text for the same key, this field still holds what it returned at
	/// initialization.
	/// </summary>
	public static readonly string SelectLanguage = Local.STR["SelectLanguage"];	
	

	/// <summary>
	/// Field names and table keys match in this group, so each field and its key can be found by
	/// the same search. Where they differ further down, the quoted key, not the field name, decides
	/// which entry is read.
	/// </summary>
	public static readonly string ReconnectTitle = Local.STR["ReconnectTitle"];
	public static readonly string ReconnectBody = Local.STR["ReconnectBody"];
	public static readonly string WaitingForPlayers = Local.STR["WaitingForPlayers"];
	
	// Yes/No
	public static readonly string YesCaps = Local.STR["YesCaps"];	
	public static readonly string NoCaps = Local.STR["NoCaps"];	

	// Locations
	public static readonly string NorthSea = Local.STR["NorthSea"];	
	/// <summary>
	/// The same five place names recur in several groups below: the level-select advisor, the
	/// game-started feedback and the campaign descriptions. The objective group, however, has
	/// entries for only two of them. A new place gets no text in any group until a field is added
	/// to that group.
	/// </summary>
	public static readonly string Qatar = Local.STR["Qatar"];
	public static readonly string WestAfrica = Local.STR["WestAfrica"];	
	public static readonly string GulfOfMexico = Local.STR["GulfOfMexico"];	
	public static readonly string FifthLocation = Local.STR["FifthLocation"];	
	
	// Level Difficulty
	public static readonly string LevelDifficultyEasy = Local.STR["LevelDifficultyEasy"];
	/// <summary>
	/// The three difficulty labels are separate keys. Nothing here ties them to a difficulty value,
	/// so any mapping from level to text happens in the code that reads these fields.
	/// </summary>
	public static readonly string LevelDifficultyMedium = Local.STR["LevelDifficultyMedium"];
	public static readonly string LevelDifficultyHard = Local.STR["LevelDifficultyHard"];
	
	// LevelSelect adviser messages
	public static readonly string LevelSelectAdvisorWelcome = Local.STR["LevelSelectAdvisorWelcome"];
	/// <summary>
	/// The advisor fields follow the same NorthSea, Qatar, GulfOfMexico, WestAfrica, FifthLocation
	/// set as the location names above. Here GulfOfMexico comes before WestAfrica, while the
	/// Locations group lists them the other way round. Only the field names, not the declaration
	/// order, matter to callers.
	/// </summary>
	public static readonly string LevelSelectAdvisorNorthSea = Local.STR["LevelSelectAdvisorNorthSea"];
	public static readonly string LevelSelectAdvisorQatar = Local.STR["LevelSelectAdvisorQatar"];
	public static readonly string LevelSelectAdvisorGulfOfMexico = Local.STR["LevelSelectAdvisorGulfOfMexico"];
	public static readonly string LevelSelectAdvisorWestAfrica = Local.STR["LevelSelectAdvisorWestAfrica"];
	public static readonly string LevelSelectAdvisorFifthLocation = Local.STR["LevelSelectAdvisorFifthLocation"];
	
	// Game loading screen	
	public static readonly string StreamingLevel = Local.STR["StreamingLevel"];
	public static readonly string LoadingTerrain = Local.STR["LoadingTerrain"];
	public static readonly string LoadingLicenseMap = Local.STR["LoadingLicenseMap"];
	public static readonly string CreatingUnits = Local.STR["CreatingUnits"];
	public static readonly string LoadingNavigation = Local.STR["LoadingNavigation"];
	
	// Objective Description
	public static readonly string GameObjectiveNorthSeaAmountBarrelse = Local.STR["GameObjectiveNorthSeaAmountBarrelse"];
	public static readonly string GameObjectiveQatarAmountBarrelse = Local.STR["GameObjectiveQatarAmountBarrelse"];
	
	// Things show in the player dashboard while game is running
	public static readonly string InsufficientFunds = Local.STR["InsufficientFunds"];
	/// <summary>
	/// Like every field here, these hold whatever text Local.STR returned at startup. A message
	/// shown many times during play reuses the same string object and never triggers another table
	/// lookup.
	/// </summary>
	public static readonly string NoSeismicMarker = Local.STR["NoSeismicMarker"];
	
	// Production feedback messages
	public static readonly string FeedbackGameStartedNorthSea = Local.STR["FeedbackGameStartedNorthSea"];
	public static readonly string FeedbackGameStartedQatar = Local.STR["FeedbackGameStartedQatar"];
	public static readonly string FeedbackGameStartedWestAfrica = Local.STR["FeedbackGameStartedWestAfrica"];
	public static readonly string FeedbackGameStartedGulfOfMexico = Local.STR["FeedbackGameStartedGulfOfMexico"];
	public static readonly string FeedbackGameStartedFifthLocation = Local.STR["FeedbackGameStartedFifthLocation"];
	/// <summary>
	/// This group, from the game-started messages to the safety inspection, is plain text fields.
	/// Selection logic such as first-time or halfway checks is not here; this class only supplies
	/// the words.
	/// </summary>
	public static readonly string FeedbackFirstTimeEnteringHighOrMediumLicense = Local.STR["FeedbackFirstTimeEnteringHighOrMediumLicense"];
	public static readonly string FeedbackFirstTimeProducingOil = Local.STR["FeedbackFirstTimeProducingOil"];
	public static readonly string FeedbackHalfwayWin = Local.STR["FeedbackHalfwayWin"];
	public static readonly string FeedbackAlmostWin = Local.STR["FeedbackAlmostWin"];
	public static readonly string FeedbackTankerNeedsNewRig = Local.STR["FeedbackTankerNeedsNewRig"];
	public static readonly string FeedbackTankerAssignedNewRoute = Local.STR["FeedbackTankerAssignedNewRoute"];
	public static readonly string FeedbackEnemyFirstTimeProducingOil = Local.STR["FeedbackEnemyFirstTimeProducingOil"];
	public static readonly string FeedbackEnemyHalfwayWin = Local.STR["FeedbackEnemyHalfwayWin"];
	public static readonly string FeedbackEnemyAlmostWin = Local.STR["FeedbackEnemyAlmostWin"];
	public static readonly string FeedbackStormStarted = Local.STR["FeedbackStormStarted"];
	public static readonly string FeedbackStormEnded = Local.STR["FeedbackStormEnded"];
	public static readonly string FeedbackMalfunctioningEquipmentCheck = Local.STR["FeedbackMalfunctioningEquipmentCheck"];
	public static readonly string FeedbackSafetyInspection = Local.STR["FeedbackSafetyInspection"];

	// Seismic Gameplay
	public static readonly string PotentialSizeReservoirNone = Local.STR["PotentialSizeReservoirNone"];
	/// <summary>
	/// The potential-size scale has four steps: None, Low, Medium and High. The expected-size scale
	/// that follows has six, adding VeryLow and VeryHigh. The two sets are separate keys and are
	/// not interchangeable one-to-one.
	/// </summary>
	public static readonly string PotentialSizeReservoirLow = Local.STR["PotentialSizeReservoirLow"];
	public static readonly string PotentialSizeReservoirMedium = Local.STR["PotentialSizeReservoirMedium"];
	public static readonly string PotentialSizeReservoirHigh = Local.STR["PotentialSizeReservoirHigh"];

	public static readonly string ExpectedSizeReservoirNone = Local.STR["ExpectedSizeReservoirNone"];
	public static readonly string ExpectedSizeReservoirVeryLow = Local.STR["ExpectedSizeReservoirVeryLow"];
	public static readonly string ExpectedSizeReservoirLow = Local.STR["ExpectedSizeReservoirLow"];
	public static readonly string ExpectedSizeReservoirMedium = Local.STR["ExpectedSizeReservoirMedium"];
	public static readonly string ExpectedSizeReservoirHigh = Local.STR["ExpectedSizeReservoirHigh"];
	/// <summary>
	/// ExpectedSizeReservoirVeryHigh is the top of the six-step expected scale. Code choosing among
	/// these reads the fields directly, because LocalizeKey2GuiString has no case for them and
	/// would use the enum member's name as the key instead.
	/// </summary>
	public static readonly string ExpectedSizeReservoirVeryHigh = Local.STR["ExpectedSizeReservoirVeryHigh"];
	
	// Play> Campaign
	public static readonly string NorthSeaDescription = Local.STR["NorthSeaDescription"];
	public static readonly string QatarDescription = Local.STR["QatarDescription"];
	public static readonly string WestAfricaDescription = Local.STR["WestAfricaDescription"];
	public static readonly string GulfOfMexicoDescription = Local.STR["GulfOfMexicoDescription"];
	public static readonly string FifthLocationDescription = Local.STR["FifthLocationDescription"];

	// UI - MP - Lobby
	public static readonly string NotAllPlayersReady = Local.STR["NotAllPlayersReady"];
	public static readonly string RoomName = Local.STR["RoomName"];
	public static readonly string PlayerOrAISlot = Local.STR["PlayerOrAISlot"];
	/// <summary>
	/// ExpectedReservoirSize sits in the lobby group, but it is a different key from the
	/// ExpectedSizeReservoir levels above. It is a separate entry in the table.
	/// </summary>
	public static readonly string ExpectedReservoirSize = Local.STR["ExpectedReservoirSize"];
	public static readonly string AvailableCaps = Local.STR["AvailableCaps"];
	
	// UI to world messages
	public static readonly string UnitConstructing = Local.STR["UnitConstructing"];
	public static readonly string UnitLockedDown = Local.STR["UnitLockedDown"];
	public static readonly string UnitShutDown = Local.STR["UnitShutDown"];
	public static readonly string HeadlineUnitShutDown = Local.STR["HeadlineUnitShutDown"];
	public static readonly string ImproveSafetyMaintenance = Local.STR["ImproveSafetyMaintenance"];
	public static readonly string SafetyMaintenanceHeader = Local.STR["SafetyMaintenanceHeader"];
	
	// Explore
	public static readonly string SeismicSurveyResult = Local.STR["SeismicSurveyResult"];
	
	// Main
	public static readonly string DrillingResult = Local.STR["DrillingResult"];
	public static readonly string CurrentSample = Local.STR["CurrentSample"];
	/// <summary>
	/// The AMOUNT suffix is part of both the field name and the key as they stand. The field holds
	/// the raw table text. No substitution happens on field reads, because ReplaceArguments runs
	/// only inside LocalizeKey2GuiString.
	/// </summary>
	public static readonly string SoilTypeAMOUNT = Local.STR["SoilTypeAMOUNT"];
	public static readonly string PermeabilityAMOUNT = Local.STR["PermeabilityAMOUNT"];
	public static readonly string PorosityAMOUNT = Local.STR["PorosityAMOUNT"];
	
	// Seismic Analysis
	public static readonly string SeismicReservoirHeadline = Local.STR["SeismicReservoirHeadline"];
	public static readonly string SeismicReservoirSizeAMOUNT = Local.STR["SeismicReservoirSizeAMOUNT"];
	public static readonly string SeismicAccept = Local.STR["SeismicAccept"];
	
	// Advise button
	public static readonly string ButtonAnalyze = Local.STR["ButtonAnalyze"];
	public static readonly string ButtonAdvice = Local.STR["ButtonAdvice"];
	public static readonly string AdviceHeadline = Local.STR["AdviceHeadline"];
	/// <summary>
	/// The field is named AdviceLevel, but it reads the key "AdviceStartLevel". Search by the
	/// quoted key when tracing where the text comes from. AdviceTrapLevel and AdviceCapLevel, by
	/// contrast, use keys equal to their names.
	/// </summary>
	public static readonly string AdviceLevel = Local.STR["AdviceStartLevel"];
	public static readonly string AdviceTrapLevel = Local.STR["AdviceTrapLevel"];
	public static readonly string AdviceCapLevel = Local.STR["AdviceCapLevel"];
	public static readonly string AdviceStart = Local.STR["AdviceStart"];
	public static readonly string AdviceTrap = Local.STR["AdviceTrap"];
	public static readonly string AdviceCap = Local.STR["AdviceCap"];	
	
	// Menu for In-game	
	public static readonly string GameHudPause = Local.STR["GameHudPause"];
	
	// Menu for Buying
	public static readonly string TordatraCaps = Local.STR["TordatraCaps"];
	
	/// <summary>
	/// Unit names here are separate keys from the matching Buy prompts further down, for example
	/// JackupNew versus BuyNewJackup. Changing one entry in the table leaves the other unchanged.
	/// </summary>
	public static readonly string OilTanker = Local.STR["OilTanker"];
	public static readonly string Helicopter = Local.STR["Helicopter"];
	public static readonly string SeismicMarker = Local.STR["SeismicMarker"];
	public static readonly string ResearchShip = Local.STR["ResearchShip"];
	public static readonly string JackupNew = Local.STR["JackupNew"];
	public static readonly string SemisubNew = Local.STR["SemisubNew"];
	public static readonly string DeepDrillShip = Local.STR["DeepDrillShip"];
	public static readonly string ProductionPlatformNew = Local.STR["ProductionPlatformNew"];
	/// <summary>
	/// ProductionPlatformNew and ProductionPlatformUsed are distinct keys. The tutorial pair
	/// PlatformNewDetails and PlatformOldDetails below are distinct again, so four separate entries
	/// describe the two platform kinds.
	/// </summary>
	public static readonly string ProductionPlatformUsed = Local.STR["ProductionPlatformUsed"];
	
	public static readonly string BuyNewJackup = Local.STR["BuyNewJackup"];
	public static readonly string BuyNewSemisub = Local.STR["BuyNewSemisub"];
	public static readonly string BuyDeepDrillShip = Local.STR["BuyDeepDrillShip"];
	
	// End-game Screen
	public static readonly string EndScreenWinHeadline = Local.STR["EndScreenWinHeadline"];
	public static readonly string EndScreenWinAdvisor = Local.STR["EndScreenWinAdvisor"];
	public static readonly string EndScreenLossHeadline = Local.STR["EndScreenLossHeadline"];
	public static readonly string EndScreenLossAdvisor = Local.STR["EndScreenLossAdvisor"];
	public static readonly string EndScreenScore = Local.STR["EndScreenScore"];
	public static readonly string EndScreenNext = Local.STR["EndScreenNext"];
	public static readonly string EndScreenStatisticsHeadline = Local.STR["EndScreenStatisticsHeadline"];
	public static readonly string EndScreenStatisticsROIHeadline = Local.STR["EndScreenStatisticsROIHeadline"];
	public static readonly string GoToMainMenu = Local.STR["GoToMainMenu"];
	/// <summary>
	/// Fields in the end-screen group share names with their keys exactly. They hold display text
	/// only and carry no behaviour for the buttons they label.
	/// </summary>
	public static readonly string ShareOnFacebook = Local.STR["ShareOnFacebook"];
	public static readonly string ChallengeAFriend = Local.STR["ChallengeAFriend"];
	public static readonly string PostMyHighscore = Local.STR["PostMyHighscore"];
	
	// License map and menu
	public static readonly string LicenseOwnerYou = Local.STR["LicenseOwnerYou"];
	public static readonly string LicenseOwnerOpponent = Local.STR["LicenseOwnerOpponent"];
	public static readonly string LicenseOwnedByYou = Local.STR["LicenseOwnedByYou"];
	public static readonly string SeismicAnalysisNotDoneYet = Local.STR["SeismicAnalysisNotDoneYet"];
	public static readonly string YouAreProducingOil = Local.STR["YouAreProducingOil"];
	public static readonly string OilRigAlreadyHere = Local.STR["OilRigAlreadyHere"];

	// Quest for Oil	
	public static readonly string Advisor = Local.STR["Advisor"];
	public static readonly string QuestForOilAdvisor = Local.STR["QuestForOilAdvisor"];
	/// <summary>
	/// Buy, Bought, Start and Stop use short generic keys. Start is also returned by
	/// LocalizeKey2GuiString for ELocalizeKey.Start, so one table entry feeds both routes.
	/// </summary>
	public static readonly string Buy = Local.STR["Buy"];
	public static readonly string Bought = Local.STR["Bought"];
	public static readonly string Start = Local.STR["Start"];
	public static readonly string Stop = Local.STR["Stop"];
	public static readonly string LicenseMarker = Local.STR["LicenseMarker"];
	public static readonly string SeismicGame = Local.STR["SeismicGame"];
	public static readonly string BarrelsPrMinute = Local.STR["BarrelsPrMinute"];
	public static readonly string BarrelsTotal = Local.STR["BarrelsTotal"];
	
	// Layer Description
	public static readonly string LayerSandstone = Local.STR["Sandstone"];
	public static readonly string LayerShale = Local.STR["Shale"];	
	public static readonly string LayerLimestone = Local.STR["Limestone"];	
	public static readonly string LayerChalk = Local.STR["Chalk"];	
	public static readonly string LayerSalt = Local.STR["Salt"];
	public static readonly string LayerVolcanics = Local.STR["Volcanics"];
	
	public static readonly string LayerLow = Local.STR["Low"];
	public static readonly string LayerMedium = Local.STR["Medium"];
	public static readonly string LayerHigh = Local.STR["High"];
	/// <summary>
	/// LayerTight reads the key "Tight". Together with the three levels above, it forms four
	/// strength words that share no prefix with the rock names.
	/// </summary>
	public static readonly string LayerTight = Local.STR["Tight"];

	// Tutorial - Explore
	public static readonly string ExploreHeadline = Local.STR["ExploreHeadline"];
	public static readonly string ExploreBlockText = Local.STR["ExploreBlockText"];
	public static readonly string ExploreHeliBlockText = Local.STR["ExploreHeliBlockText"];
	public static readonly string ExploreShallow = Local.STR["ExploreShallow"];
	public static readonly string ExploreDeep = Local.STR["ExploreDeep"];
	public static readonly string UpgradeToHelicopterHeadline = Local.STR["UpgradeToHelicopterHeadline"];
	/// <summary>
	/// Headline and BlockText fields come in pairs per tutorial step. Each half is its own key, so
	/// a step can lose one half in the table without affecting the other.
	/// </summary>
	public static readonly string UpgradeToHelicopterBlockText = Local.STR["UpgradeToHelicopterBlockText"];
	
	// Tutorial - License
	public static readonly string PurchaseLicenseHeadline = Local.STR["PurchaseLicenseHeadline"];
	public static readonly string PurchaseLicenseBlockText = Local.STR["PurchaseLicenseBlockText"];
	public static readonly string LicenseExploreHeadline = Local.STR["LicenseExploreHeadline"];
	public static readonly string LicenseExploreBlockText = Local.STR["LicenseExploreBlockText"];
	public static readonly string PurchaseSeismicHeadline = Local.STR["PurchaseSeismicHeadline"];
	public static readonly string PurchaseSeismicBlockText = Local.STR["PurchaseSeismicBlockText"];
	
	// Tutorial - Drill
	public static readonly string SeismicHeadline = Local.STR["SeismicHeadline"];
	public static readonly string SeismicBlockText = Local.STR["SeismicBlockText"];
	
	public static readonly string DrillingHeadline = Local.STR["DrillingHeadline"];
	public static readonly string DrillingBlockText = Local.STR["DrillingBlockText"];
	public static readonly string DrillNowHeadline = Local.STR["DrillNowHeadline"];
	public static readonly string DrillNowBlockText = Local.STR["DrillNowBlockText"];
	public static readonly string DrillingPlayedHeadline = Local.STR["DrillingPlayedHeadline"];
	public static readonly string DrillingPlayedBlockText = Local.STR["DrillingPlayedBlockText"];
	
	// Tutorial - Production
	public static readonly string PlatformNewDetails = Local.STR["PlatformNewDetails"];
	public static readonly string PlatformOldDetails = Local.STR["PlatformOldDetails"];

	public static readonly string ProductionHeadline = Local.STR["ProductionHeadline"];
	public static readonly string ProductionBlockText = Local.STR["ProductionBlockText"];
	public static readonly string ProductionMiniGameHeadline = Local.STR["ProductionMiniGameHeadline"];
	public static readonly string ProductionMiniGameBlockText = Local.STR["ProductionMiniGameBlockText"];
	public static readonly string ProductionProducingHeadline = Local.STR["ProductionProducingHeadline"];
	public static readonly string ProductionProducingBlockText = Local.STR["ProductionProducingBlockText"];
	public static readonly string ProductionPipesHeadline = Local.STR["ProductionPipesHeadline"];
	public static readonly string ProductionPipesBlockText = Local.STR["ProductionPipesBlockText"];
	/// <summary>
	/// The Bought, Unavailable and Deep variants are separate keys alongside the base
	/// ProductionPipesBlockText. Choosing which one to show is up to the caller; nothing here picks
	/// between them.
	/// </summary>
	public static readonly string ProductionPipesBlockTextBought = Local.STR["ProductionPipesBlockTextBought"];
	public static readonly string ProductionPipesBlockTextUnavailable = Local.STR["ProductionPipesBlockTextUnavailable"];
	public static readonly string ProductionPipesBlockTextDeep = Local.STR["ProductionPipesBlockTextDeep"];
	public static readonly string ProductionTankerHeadline = Local.STR["ProductionTankerHeadline"];
	public static readonly string ProductionTankerBlockText = Local.STR["ProductionTankerBlockText"];
	public static readonly string ProductionUpgradeTechHeadline = Local.STR["ProductionUpgradeTechHeadline"];
	public static readonly string ProductionUpgradeTechBlockText = Local.STR["ProductionUpgradeTechBlockText"];
	/// <summary>
	/// The numbered variants 1 to 3 are independent keys next to the unnumbered BlockText. The
	/// numbers are part of the key strings, so adding a fourth needs both a new field and a new
	/// table entry.
	/// </summary>
	public static readonly string ProductionUpgradeTechBlockText1 = Local.STR["ProductionUpgradeTechBlockText1"];
	public static readonly string ProductionUpgradeTechBlockText2 = Local.STR["ProductionUpgradeTechBlockText2"];
	public static readonly string ProductionUpgradeTechBlockText3 = Local.STR["ProductionUpgradeTechBlockText3"];
	public static readonly string ProductionUpgradeSatelliteHeadline = Local.STR["ProductionUpgradeSatelliteHeadline"];
	public static readonly string ProductionUpgradeSatelliteBlockText = Local.STR["ProductionUpgradeSatelliteBlockText"];
	public static readonly string ProductionUpgradeSatelliteBlockText1 = Local.STR["ProductionUpgradeSatelliteBlockText1"];
	public static readonly string ProductionUpgradeSatelliteBlockText2 = Local.STR["ProductionUpgradeSatelliteBlockText2"];
	public static readonly string ProductionUpgradeSatelliteBlockText3 = Local.STR["ProductionUpgradeSatelliteBlockText3"];
	
	// Tutorial - Taxi Route Change
	public static readonly string TaxiTransportingOilHeadline = Local.STR["TaxiTransportingOilHeadline"];
	public static readonly string TaxiTransportingOilBlockText = Local.STR["TaxiTransportingOilBlockText"];
	public static readonly string TaxiReRouteHeadline = Local.STR["TaxiReRouteHeadline"];
	public static readonly string TaxiReRouteBlockText = Local.STR["TaxiReRouteBlockText"];
	public static readonly string TaxiReRoutePlatformHeadline = Local.STR["TaxiReRoutePlatformHeadline"];
	public static readonly string TaxiReRoutePlatformBlockText = Local.STR["TaxiReRoutePlatformBlockText"];
	
	// Button text
	public static readonly string UpgradeButtonTextAMOUNT = Local.STR["UpgradeButtonTextAMOUNT"];
	public static readonly string AnalyzeButtonTextAMOUNT = Local.STR["AnalyzeButtonTextAMOUNT"];
	public static readonly string BuyButtonTextAMOUNT = Local.STR["BuyButtonTextAMOUNT"];
	public static readonly string DrillButtonTextAMOUNT = Local.STR["DrillButtonTextAMOUNT"];
	public static readonly string LevelLEVELButtonTextAMOUNT = Local.STR["LevelLEVELButtonTextAMOUNT"];
	public static readonly string ReRouteButtonText = Local.STR["ReRouteButtonText"];
	
	// Other
	public static readonly string UnavailableHeader = Local.STR["UnavailableHeader"];
	public static readonly string UnavailableText = Local.STR["UnavailableText"];
	
	/// <summary>
	/// AIName is a single fixed entry. Every AI opponent reading this field gets the same text
	/// unless the caller adds something to it.
	/// </summary>
	public static readonly string AIName = Local.STR["AIName"];

	public static readonly string KbViewVideo = Local.STR["KbViewVideo"];
	
	// Production
	public static readonly string ProdMainHeadline = Local.STR["ProdMainHeadline"];
	public static readonly string ProdStartingHeadline = Local.STR["ProdStartingHeadline"];
	public static readonly string ProdStartingText = Local.STR["ProdStartingText"];
	/// <summary>
	/// The field is named StimulateReservoir but reads the key "ProdStimulateReservoir", following
	/// the Prod prefix of its group.
	/// </summary>
	public static readonly string StimulateReservoir = Local.STR["ProdStimulateReservoir"];
	public static readonly string ProdLeftTip = Local.STR["ProdLeftTip"];
	public static readonly string ProdRightTip = Local.STR["ProdRightTip"];
	public static readonly string ProdStartingTip = Local.STR["ProdStartingTip"];
	public static readonly string ProdSlowTip = Local.STR["ProdSlowTip"];
	public static readonly string ProdFastTip = Local.STR["ProdFastTip"];
	
	public static readonly string ProdStartedGameTip = Local.STR["ProdStartedGameTip"];
	public static readonly string ProdGoodResultTip = Local.STR["ProdGoodResultTip"];
	public static readonly string ProdBadResultTip = Local.STR["ProdBadResultTip"];
	
	// Main Menu  
	public static readonly string SinglePlayer = Local.STR["SinglePlayer"];
	public static readonly string Multiplayer = Local.STR["Multiplayer"];
	
	public static readonly string Settings = Local.STR["Settings"];
	public static readonly string Credits = Local.STR["Credits"];
	public static readonly string Exit = Local.STR["Exit"];
	public static readonly string QuestForOil2 = Local.STR["QuestForOil2"];
	
	public static readonly string Campaign = Local.STR["Campaign"];
	public static readonly string CustomGame = Local.STR["CustomGame"];
	
	// MP - CreateGame
	public static readonly string MainMenu = Local.STR["MainMenu"];
	public static readonly string Objective = Local.STR["Objective"];
	public static readonly string TargetOilObjectiveDescription = Local.STR["TargetOilObjectiveDescription"];
	public static readonly string Difficulty = Local.STR["Difficulty"];
	
	// MP - JoinGame
	public static readonly string JoinGame = Local.STR["JoinGame"];
	public static readonly string CreateGame = Local.STR["CreateGame"];
	
	// MP - PlayerSetup
	public static readonly string PleaseChooseYourUsername = Local.STR["PleaseChooseYourUsername"];
	public static readonly string YourName = Local.STR["YourName"];
	public static readonly string Save = Local.STR["Save"];
	
	// MP - Lobby
	public static readonly string GameSettings = Local.STR["GameSettings"];
	
	public static readonly string GameName = Local.STR["GameName"];
	public static readonly string Password = Local.STR["Password"];
	public static readonly string Location = Local.STR["Location"];
	public static readonly string Mode = Local.STR["Mode"];
	/// <summary>
	/// Each lobby setting label has a case in LocalizeKey2GuiString that returns the field. Its key
	/// equals the enum member's name, so the default branch would read the same entry; the cases
	/// only avoid a repeat lookup.
	/// </summary>
	public static readonly string TargetOil = Local.STR["TargetOil"];
	public static readonly string TimeDuration = Local.STR["TimeDuration"];
	public static readonly string Resources = Local.STR["Resources"];
	public static readonly string Events = Local.STR["Events"];
	public static readonly string StartingFunds = Local.STR["StartingFunds"];
	
	public static readonly string Players = Local.STR["Players"];
	public static readonly string EditSettings = Local.STR["EditSettings"];
	
	public static readonly string Chat = Local.STR["Chat"];
	public static readonly string WriteMessage = Local.STR["WriteMessage"];
	public static readonly string Send = Local.STR["Send"];
	
	public static readonly string Leave = Local.STR["Leave"];
	public static readonly string GetReady = Local.STR["GetReady"];
	
	// Loading Screen
	public static readonly string LoadingQuote = Local.STR["LoadingQuote"];
	public static readonly string LoadingSignare = Local.STR["LoadingSignare"];
	
	// MP - LobbyBrowser
	public static readonly string SelectAGameToJoin = Local.STR["SelectAGameToJoin"];
	/// <summary>
	/// NoGamesToJoin has no switch case. A caller asking the enum for it, if such a member exists,
	/// falls to the default branch and reads the key by name on every call.
	/// </summary>
	public static readonly string NoGamesToJoin = Local.STR["NoGamesToJoin"];

	public static readonly string Join = Local.STR["Join"];
	public static readonly string Back = Local.STR["Back"];
	
	// Game Play UI - PlayerMessage
	public static readonly string Opponent = Local.STR["Opponents"];
	
	// Game Play UI - HUD buttons
	public static readonly string SeismicAnalysis = Local.STR["SeismicAnalysis"];
	/// <summary>
	/// The three seismic HUD labels each have an explicit case. Their keys equal the enum names, so
	/// the result is the same text the default branch would give, taken from the value cached at
	/// startup.
	/// </summary>
	public static readonly string LoadSeismicData = Local.STR["LoadSeismicData"];
	public static readonly string GoodSeismicDataIsNeeded = Local.STR["GoodSeismicDataIsNeeded"];
	
	// Game Play UI - This is the old Menu
	public static readonly string ViewTutorialVideo = Local.STR["ViewTutorialVideo"];
	public static readonly string BackToGame = Local.STR["BackToGame"];
	public static readonly string InGameMenu = Local.STR["InGameMenu"];
	/// <summary>
	/// Only InGameMenuKnowledgeBase from this group is reachable through the switch, under
	/// ELocalizeKey.KnowledgeBase. The other in-game menu fields are read directly.
	/// </summary>
	public static readonly string InGameMenuToggleFullscreen = Local.STR["InGameMenuToggleFullscreen"];
	public static readonly string InGameMenuKnowledgeBase = Local.STR["InGameMenuKnowledgeBase"];
	public static readonly string InGameMenuExitToMainMenu = Local.STR["InGameMenuExitToMainMenu"];
	public static readonly string InGameMenuExitGame = Local.STR["InGameMenuExitGame"];
	public static readonly string InGameMenuResumeGame = Local.STR["InGameMenuResumeGame"];

	// Production
	public static readonly string StartProductionGame = Local.STR["StartProductionGame"];

	// Multiplayer
	public static readonly string MultiplayerConnect = Local.STR["Connect"];
	/// <summary>
	/// The field is named MultiplayerEnterHostName but reads "EnterServerIP". The line above it
	/// reads "Connect" for MultiplayerConnect. In both, the key differs from the field name, which
	/// is why the switch maps these enum members explicitly.
	/// </summary>
	public static readonly string MultiplayerEnterHostName = Local.STR["EnterServerIP"];
	
	// Resource Center
	public static readonly string EduCenterButtonToday = Local.STR["EduCenterButtonToday"];
	/// <summary>
	/// Keys in the resource-center group do not all follow the field names. Themes reads
	/// "EduThemesButton" and Glossary reads "EduGlossaryButton", while the other three keep the
	/// EduCenterButton prefix.
	/// </summary>
	public static readonly string EduCenterButtonThemes = Local.STR["EduThemesButton"];
	public static readonly string EduCenterButtonExperiments = Local.STR["EduCenterButtonExperiments"];
	public static readonly string EduCenterButtonTasks = Local.STR["EduCenterButtonTasks"];
	public static readonly string EduCenterButtonGlossary = Local.STR["EduGlossaryButton"];
	
	// Educational center
	public static readonly string EduCenterButtonIntroduction = Local.STR["EduCenterButtonIntroduction"];
	public static readonly string EduCenterButtonInformation = Local.STR["EduCenterButtonInformation"];
	public static readonly string EduCenterButtonLessons = Local.STR["EduCenterButtonLessons"];
	public static readonly string EduCenterButtonStudy = Local.STR["EduCenterButtonStudy"];
	/// <summary>
	/// Student, Teacher and Reset drop "Center" or "Button" from their keys ("EduStudentButton",
	/// "EduTeacherButton", "EduCenterReset"). Match on the quoted key, not the field name.
	/// </summary>
	public static readonly string EduCenterButtonStudent = Local.STR["EduStudentButton"];
	public static readonly string EduCenterButtonTeacher = Local.STR["EduTeacherButton"];
	public static readonly string EduCenterButtonReset = Local.STR["EduCenterReset"];
	
	public static readonly string EduCenterWelcomeHeader = Local.STR["EduWelcomeHeader"];
	public static readonly string EduCenterWelcomeText = Local.STR["EduWelcomeText"];

	public static readonly string EduCenterStudentWelcome = Local.STR["EduStudentWelcome"];
	public static readonly string EduCenterStudentContinue = Local.STR["EduStudentContinue"];
	public static readonly string EduCenterTeacherWelcome = Local.STR["EduTeacherWelcome"];
	public static readonly string EduCenterTeacherContinue = Local.STR["EduTeacherContinue"];
	
	/// <summary>
	/// Theme buttons 1 to 5, experiment buttons 1 to 6 and task tabs 1 to 4 are fixed sets of
	/// separate keys. A caller indexing them must stay within those counts, since there is no array
	/// to grow.
	/// </summary>
	public static readonly string EduCenterTheme1Button = Local.STR["EduTheme1Button"];
	public static readonly string EduCenterTheme2Button = Local.STR["EduTheme2Button"];
	public static readonly string EduCenterTheme3Button = Local.STR["EduTheme3Button"];
	public static readonly string EduCenterTheme4Button = Local.STR["EduTheme4Button"];
	public static readonly string EduCenterTheme5Button = Local.STR["EduTheme5Button"];
	
	public static readonly string EduCenterExperiment1Button = Local.STR["EduExperiment1Button"];
	public static readonly string EduCenterExperiment2Button = Local.STR["EduExperiment2Button"];
	public static readonly string EduCenterExperiment3Button = Local.STR["EduExperiment3Button"];
	public static readonly string EduCenterExperiment4Button = Local.STR["EduExperiment4Button"];
	public static readonly string EduCenterExperiment5Button = Local.STR["EduExperiment5Button"];
	public static readonly string EduCenterExperiment6Button = Local.STR["EduExperiment6Button"];
	
	public static readonly string EduCenterThemedTasks1Tab = Local.STR["EduThemedTasks1Tab"];
	public static readonly string EduCenterThemedTasks2Tab = Local.STR["EduThemedTasks2Tab"];
	public static readonly string EduCenterThemedTasks3Tab = Local.STR["EduThemedTasks3Tab"];
	public static readonly string EduCenterThemedTasks4Tab = Local.STR["EduThemedTasks4Tab"];

	// About 
	public static readonly string AboutBackToMainMenu = Local.STR["AboutExitToMenu"];
	/// <summary>
	/// AboutTitleHeader reads "AboutHeadline", and AboutBackToMainMenu on the line above reads
	/// "AboutExitToMenu". Neither key matches its field name.
	/// </summary>
	public static readonly string AboutTitleHeader = Local.STR["AboutHeadline"];
	
	// Multiplayer Status
	public static readonly string MultiplayerDiscovering = Local.STR["DiscoveringServer"];
	/// <summary>
	/// The status keys read "DiscoveringServer", "ConnectingToServer", "ConnectedToServer" and
	/// "ConnectManually". Because these differ from the enum names Discovering, Connecting,
	/// Connected and ManualConnection, those members need the explicit cases below; the default
	/// branch would look up a different key.
	/// </summary>
	public static readonly string MultiplayerConnecting = Local.STR["ConnectingToServer"];
	public static readonly string MultiplayerConnected = Local.STR["ConnectedToServer"];	
	public static readonly string MultiplayerManualConnection = Local.STR["ConnectManually"];
	
	// Tournament
	public static readonly string TournamentTitle = Local.STR["TournamentTitle"];
	/// <summary>
	/// The tournament fields are plain text. The countdown and score entries hold the raw table
	/// strings, and any filling of numbers into them happens in the code that reads them.
	/// </summary>
	public static readonly string TournamentWelcomeHeader = Local.STR["TournamentWelcomeHeader"];
	public static readonly string TournamentWelcomeBody = Local.STR["TournamentWelcomeBody"];
	public static readonly string TournamentEnterId = Local.STR["TournamentEnterId"];
	public static readonly string TournamentIdIncorrectHeader = Local.STR["TournamentIdIncorrectHeader"];
	public static readonly string TournamentIdIncorrectBody = Local.STR["TournamentIdIncorrectBody"];
	public static readonly string TournamentEndedHeader = Local.STR["TournamentEndedHeader"];
	public static readonly string TournamentEndedBody = Local.STR["TournamentEndedBody"];
	public static readonly string TournamentNotYetStartedHeader = Local.STR["TournamentNotYetStartedHeader"];
	public static readonly string TournamentNotYetStartedBody = Local.STR["TournamentNotYetStartedBody"];
	/// <summary>
	/// The minutes and seconds countdown texts are separate keys, as are the hours and minutes end
	/// countdowns below. Formatting time into them is the caller's job.
	/// </summary>
	public static readonly string TournamentNotYetStartedStartingIn = Local.STR["TournamentNotYetStartedStartingIn"];
	public static readonly string TournamentNotYetStartedCountDownMinutes = Local.STR["TournamentNotYetStartedCountDownMinutes"];
	public static readonly string TournamentNotYetStartedCountDownSeconds = Local.STR["TournamentNotYetStartedCountDownSeconds"];
	public static readonly string TournamentLoginSuccessHeader = Local.STR["TournamentLoginSuccessHeader"];
	public static readonly string TournamentLoginSuccessBody = Local.STR["TournamentLoginSuccessBody"];
	public static readonly string TournamentTeamLoginSuccessHeader = Local.STR["TournamentTeamLoginSuccessHeader"];
	public static readonly string TournamentTeamLoginSuccessBody = Local.STR["TournamentTeamLoginSuccessBody"];
	public static readonly string TournamentTeamLoginFailHeader = Local.STR["TournamentTeamLoginFailHeader"];
	public static readonly string TournamentTeamLoginFailBody = Local.STR["TournamentTeamLoginFailBody"];
	public static readonly string TournamentTeamPasswordFailHeader = Local.STR["TournamentTeamPasswordFailHeader"];
	public static readonly string TournamentTeamPasswordFailBody = Local.STR["TournamentTeamPasswordFailBody"];
	public static readonly string TournamentRanking = Local.STR["TournamentRanking"];
	public static readonly string TournamentPoints = Local.STR["TournamentPoints"];
	public static readonly string TournamentAverageROI = Local.STR["TournamentAverageROI"];
	public static readonly string TournamentGamesCompleted = Local.STR["TournamentGamesCompleted"];
	public static readonly string TournamentTimeRemaining = Local.STR["TournamentTimeRemaining"];
	public static readonly string TournamentCountDownToEndHours = Local.STR["TournamentCountDownToEndHours"];
	public static readonly string TournamentCountDownToEndMinutes = Local.STR["TournamentCountDownToEndMinutes"];
	public static readonly string TournamentActiveGames = Local.STR["TournamentActiveGames"];
	public static readonly string TournamentOrganization = Local.STR["TournamentOrganization"];
	public static readonly string TournamentTeam = Local.STR["TournamentTeam"];
	public static readonly string TournamentStartTitle = Local.STR["TournamentStartTitle"];
	public static readonly string TournamentStartGameHeader = Local.STR["TournamentStartGameHeader"];
	public static readonly string TournamentStartGameBody = Local.STR["TournamentStartGameBody"];
	public static readonly string TournamentStartNorthSea = Local.STR["TournamentStartNorthSea"];
	public static readonly string TournamentStartQatar = Local.STR["TournamentStartQatar"];
	public static readonly string TournamentFinishedPosition = Local.STR["TournamentFinishedPosition"];
	public static readonly string TournamentScoreText = Local.STR["TournamentScoreText"];
	public static readonly string TournamentInfoHeader = Local.STR["TournamentInfoHeader"];
	public static readonly string TournamentInfoBody = Local.STR["TournamentInfoBody"];
	public static readonly string TournamentNoTeams = Local.STR["TournamentNoTeams"];
	
	public static string LocalizeKey2GuiString(ELocalizeKey key, params string[] arguments) {
		// The switch has a default branch, so every path overwrites this value before
		// ReplaceArguments runs.
		string result = string.Empty;
		switch (key)
		{
			// For members such as SinglePlayer, the field's key equals the enum name. The case
			// gives the same text as the default branch, just from the startup cache instead of a
			// new lookup.
			case ELocalizeKey.SinglePlayer: 
				result = SinglePlayer; break;
			case ELocalizeKey.Multiplayer: 
				result = Multiplayer; break;
			// ELocalizeKey.Tournament must stay an explicit case. The default branch would look up
			// "Tournament", while the text lives under "TournamentTitle".
			case ELocalizeKey.Tournament: 
				result = TournamentTitle; break;
			case ELocalizeKey.Settings: 
				result = Settings; break;
			case ELocalizeKey.Credits: 
				result = Credits; break;
			case ELocalizeKey.Exit: 
				result = Exit; break;
			case ELocalizeKey.QuestForOil2: 
				result = QuestForOil2; break;
			
			case ELocalizeKey.Campaign: 
				result = Campaign; break;
			case ELocalizeKey.CustomGame: 
				result = CustomGame; break;
		
			case ELocalizeKey.MainMenu: 
				result = MainMenu; break;
			case ELocalizeKey.Objective: 
				result = Objective; break;
			case ELocalizeKey.Difficulty: 
				result = Difficulty; break;
			
			case ELocalizeKey.JoinGame: 
				result = JoinGame; break;
			case ELocalizeKey.CreateGame: 
				result = CreateGame; break;
			
			// From Connect through ManualConnection, the cases map enum names to fields whose keys
			// are "Connect", "EnterServerIP", "DiscoveringServer", "ConnectingToServer",
			// "ConnectedToServer" and "ConnectManually". Removing any case other than Connect
			// would make the default branch read a different key.
			case ELocalizeKey.Connect: 
				result = MultiplayerConnect; break;
			case ELocalizeKey.EnterHostName: 
				result = MultiplayerEnterHostName; break;
			case ELocalizeKey.Discovering: 
				result = MultiplayerDiscovering; break;
			case ELocalizeKey.Connecting: 
				result = MultiplayerConnecting; break;
			case ELocalizeKey.Connected: 
				result = MultiplayerConnected; break;
			case ELocalizeKey.ManualConnection: 
				result = MultiplayerManualConnection; break;
			
			case ELocalizeKey.PleaseChooseYourUsername: 
				result = PleaseChooseYourUsername; break;
			case ELocalizeKey.YourName: 
				result = YourName; break;
			case ELocalizeKey.Save: 
				result = Save; break;
			
			case ELocalizeKey.GameSettings: 
				result = GameSettings; break;
				
			case ELocalizeKey.GameName: 
				result = GameName; break;
			case ELocalizeKey.Password: 
				result = Password; break;
			case ELocalizeKey.Location: 
				result = Location; break;
			case ELocalizeKey.Mode: 
				result = Mode; break;
			case ELocalizeKey.TargetOil: 
				result = TargetOil; break;
			case ELocalizeKey.TimeDuration: 
				result = TimeDuration; break;
			case ELocalizeKey.Resources: 
				result = Resources; break;
			case ELocalizeKey.Events: 
				result = Events; break;
			case ELocalizeKey.StartingFunds: 
				result = StartingFunds; break;
				
			case ELocalizeKey.Players: 
				result = Players; break;
			case ELocalizeKey.EditSettings: 
				result = EditSettings; break;
				
			case ELocalizeKey.Chat: 
				result = Chat; break;
			case ELocalizeKey.WriteMessage: 
				result = WriteMessage; break;
			case ELocalizeKey.Send: 
				result = Send; break;
			
			case ELocalizeKey.Leave: 
				result = Leave; break;
			// Start returns the shared Start field from the Quest for Oil group, the same text
			// used as a generic start label elsewhere.
			case ELocalizeKey.Start: 
				result = Start; break;
			case ELocalizeKey.GetReady: 
				result = GetReady; break;
			case ELocalizeKey.LoadingQuote: 
				result = LoadingQuote; break;
			case ELocalizeKey.LoadingSignare: 
				result = LoadingSignare; break;
			
			case ELocalizeKey.SelectAGameToJoin: 
				result = SelectAGameToJoin; break;

			case ELocalizeKey.Join: 
				result = Join; break;
			case ELocalizeKey.Back: 
				result = Back; break;
			
			// The enum member Opponents maps to the field Opponent, whose key is "Opponents". The
			// key matches the enum name, so this case only trades the lookup for the cached value.
			case ELocalizeKey.Opponents: 
				result = Opponent; break;
			
			case ELocalizeKey.SeismicAnalysis:
				result = SeismicAnalysis; break;
			case ELocalizeKey.LoadSeismicData: 
				result = LoadSeismicData; break;
			case ELocalizeKey.GoodSeismicDataIsNeeded:
				result = GoodSeismicDataIsNeeded; break;

			// KnowledgeBase maps to a field read from "InGameMenuKnowledgeBase", so this case is
			// needed for the right entry to be found.
			case ELocalizeKey.KnowledgeBase: 
				result = InGameMenuKnowledgeBase; break;
			case ELocalizeKey.BackToGame: 
				result = BackToGame; break;
			default: 
				// key.ToString() yields the enum member's name, for example "Settings", and that
				// name is used as the table key. Unlike the cases above, this lookup runs every
				// time the method is called with such a key.
				result = Local.STR[key.ToString()]; break;
		}
		// Replacement runs on the result of every branch, cached or freshly looked up.
		return ReplaceArguments(result, arguments);
	}	
	
	private static string ReplaceArguments(string result, params string[] arguments) {
		int i = 0;
		// Each pass consumes one name and one value, so i advances by two per replacement. An
		// empty array skips the loop entirely.
		while (i < arguments.Length) {
			string replaceFrom = arguments[i++];
			// With an odd count, say ("A", "1", "B"), the first pair advances i to 2. The name "B"
			// then brings i to 3, equal to the length, so the loop stops before reading a missing
			// value.
			if (i == arguments.Length) break;
			string replaceTo = arguments[i++];
			// string.Replace(string, string) matches ordinally and case-sensitively and replaces
			// every occurrence. Pairs run in sequence, so a later pair can match text that an
			// earlier value put into the string. A null value removes the marker.
			result = result.Replace("@" + replaceFrom + "@", replaceTo);
		}
		// Returns the text with all full pairs applied. If no pair matched, this is the same
		// string object that was passed in.
		return result;
	}
}
