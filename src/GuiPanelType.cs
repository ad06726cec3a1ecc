/// <summary>
/// Panel kinds passed to CreateNewPanel: purchase panels for licenses, helicopter, seismic, tanker,
/// pipes, satellite, technology, production, jack-ups, semi-subs and the deep drill ship, plus
/// safety maintenance, three minigames with their result panels, and TaxiOil.
/// </summary>
public enum GuiPanelType
{
	PurchaseLicense,
	PurchaseLicenseDeep,
	
	PurchaseHelicopter,
	
	PurchaseSeismic,
	
	PurchaseTanker,
	PurchasePipes,
	
	PurchaseSatellite,
	PurchaseTechnology,
	
	PurchaseProductionNew,
	PurchaseProductionOld,
	SafetyMaintenance,
	
	PurchaseJackupNew,
	PurchaseJackupOld,
	
	PurchaseSemiSubNew,
	PurchaseSemiSubOld,
	
	PurchaseDeepDrillShip,
	
	SeismicMinigame,
	DrillingMinigame,
	ProductionMinigame,	
	SeismicResult,
	DrillResult,
	ProductionResult,
	TaxiOil
}
