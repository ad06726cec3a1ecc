/*
 * Loads the balance numbers for a game session into public fields on a scene singleton when it
 * awakes. Awake reads the Game row from four Google2u data tables, picks the license prices that
 * match the room's location, and finally takes the start funds and target oil from the room
 * settings. DrillPlatformSetup holds per-platform values that are set only through the serialized
 * drillingPlatformsSetup array.
 */
using Google2u;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so an array of it can be edited in the Unity inspector through
/// drillingPlatformsSetup; GameBalance.Awake never writes to it.
/// </summary>
[System.Serializable]
public class DrillPlatformSetup
{
    [SerializeField]
    public DrillPlatformType PlatformType;

    [SerializeField]
    public float DrillBitIntegrityStart;

    [SerializeField]
    public float EventChance;

    [SerializeField]
    public DrillAttemptsAvailable DrillAttempts;
}

/// <summary>
/// Balance configurations for the 'game' level.
/// </summary>
public class GameBalance : SingletonMonoBehaviour<GameBalance>
{
	/// <summary>
	/// These fields are public so they can be set in the inspector. Awake overwrites most of them
	/// from data rows, but pipeCapacityPrMinute, drillingPlatformsSetup and pipePrice keep their
	/// serialized values.
	/// </summary>
	public int startBalance;
	public int endGameOil;
	public int passiveIncome;
	public int passiveIncomeTime;
	public int passiveIncomeMax;
	public int tankerOilCapacity;
	public int crudeOilPrice;
	public int taxiOilLoadTime;
	public int pipeStartPrice;
	public int pipeMeterPrice;
	public int licensePriceLow;
	public int licensePriceMedium;
	public int licensePriceHigh;
	public float deepWaterLicensePriceMultiplier;
	public int seismicStart;
	public int seismicAnalysisTrap;
	public int seismicAnalysisTrapCap;
	public int seismicAnalysisReservoir;
	public int seismicAnalysisRedo;
	public int startDrillingGame;
	public float deepWaterStartDrillingGameMultiplier;
	public float pipeCapacityPrMinute;

    public DrillPlatformSetup[] drillingPlatformsSetup;

	public List<int> productionSatelitePrice;
	public List<int> productionTechPrice;
	public float satelitePumpRate;
	public float techReservoirExpansion;
	public int pipePrice;

	/// <summary>
	/// Needs the GameBalanceData, LicenseData, SeismicMiniGameData and DrillingGameData instances
	/// and the RoomSettingsComponent singleton to be usable already when this object awakes.
	/// </summary>
	private void Awake()
	{
		if (Application.loadedLevelName.StartsWith("Qatar"))
		{
			endGameOil = 2000000;
		}
		GameBalanceDataRow row = GameBalanceData.Instance.GetRow(GameBalanceData.rowIds.Game);
		startBalance = row._startBalance;
		endGameOil = row._endGameOil;
		passiveIncome = row._passiveIncome;
		passiveIncomeTime = row._passiveIncomeTime;
		passiveIncomeMax = row._passiveIncomeMax;
		tankerOilCapacity = row._tankerOilCapacity;
		crudeOilPrice = row._crudeOilPrice;
		taxiOilLoadTime = row._taxiOilLoadTime;
		pipeStartPrice = row._pipeStartPrice;
		pipeMeterPrice = row._pipeMeterPrice;
		// A trailing 0 is appended to a copy of each price list, so the shared row keeps its own.
		productionSatelitePrice = new List<int>(row._productionSatelitePrice);
		productionSatelitePrice.Add(0);
		productionTechPrice = new List<int>(row._productionTechPrice);
		productionTechPrice.Add(0);
		satelitePumpRate = row._satelitePumpRate;
		techReservoirExpansion = row._techReservoirExpansion;

		LicenseDataRow licenseDataRow = LicenseData.Instance.GetRow(LicenseData.rowIds.Game);
		// Only the five listed locations set license prices. Any other location value leaves the
		// three fields at their inspector values, while the deep-water multiplier below is read in
		// every case.
		switch (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location)
		{
		case Location.NorthSea:
			licensePriceLow = licenseDataRow._northSeaLicensePriceLow;
			licensePriceMedium = licenseDataRow._northSeaLicensePriceMedium;
			licensePriceHigh = licenseDataRow._northSeaLicensePriceHigh;
			break;
		case Location.Qatar:
			licensePriceLow = licenseDataRow._qatarLicensePriceLow;
			licensePriceMedium = licenseDataRow._qatarLicensePriceMedium;
			licensePriceHigh = licenseDataRow._qatarLicensePriceHigh;
			break;
		case Location.WestAfrica:
			licensePriceLow = licenseDataRow._westAfricaLicensePriceLow;
			licensePriceMedium = licenseDataRow._westAfricaLicensePriceMedium;
			licensePriceHigh = licenseDataRow._westAfricaLicensePriceHigh;
			break;
		case Location.GulfOfMexico:
			licensePriceLow = licenseDataRow._gulfOfMexicoLicensePriceLow;
			licensePriceMedium = licenseDataRow._gulfOfMexicoLicensePriceMedium;
			licensePriceHigh = licenseDataRow._gulfOfMexicoLicensePriceHigh;
			break;
		case Location.FifthLocation:
			licensePriceLow = licenseDataRow._fifthLocationLicensePriceLow;
			licensePriceMedium = licenseDataRow._fifthLocationLicensePriceMedium;
			licensePriceHigh = licenseDataRow._fifthLocationLicensePriceHigh;
			break;
		}
		deepWaterLicensePriceMultiplier = licenseDataRow._deepWaterLicensePriceMultiplier;


		SeismicMiniGameDataRow seismicMiniGameDataRow = SeismicMiniGameData.Instance.GetRow(SeismicMiniGameData.rowIds.Game);
		seismicStart = seismicMiniGameDataRow._seismicStartMinigame;
		seismicAnalysisTrap = seismicMiniGameDataRow._seismicAnalysisTrap;
		seismicAnalysisTrapCap = seismicMiniGameDataRow._seismicAnalysisTrapCap;
		seismicAnalysisReservoir = seismicMiniGameDataRow._seismicAnalysisReservoir;
		// The redo cost comes from the row's _seismicAnalysis column, not from a column with a
		// matching name.
		seismicAnalysisRedo = seismicMiniGameDataRow._seismicAnalysis;

		DrillingGameDataRow drillingGameDataRow = DrillingGameData.Instance.GetRow(DrillingGameData.rowIds.Game);
		startDrillingGame = drillingGameDataRow._startDrillingGame;
		deepWaterStartDrillingGameMultiplier = drillingGameDataRow._deepMultiplier;

		// Room settings are applied last, so the start funds and target oil replace whatever the
		// Game row and the level-name check assigned to these two fields.
		startBalance = SingletonMonoBehaviour<RoomSettingsComponent>.Instance.startFunds;
		endGameOil = SingletonMonoBehaviour<RoomSettingsComponent>.Instance.targetOilAmount;
	}

	private void Start()
	{
	}
}
