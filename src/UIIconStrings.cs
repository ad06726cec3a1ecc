/*
 * Maps a GUI panel type to the pair of sprite names for its button icon: a normal one and an
 * active one. The names live in private static fields, and only GetNormalSprite reads them.
 * Several panel types share one pair. Seismic purchase, the seismic minigame and the seismic
 * result all use the seismic analysis pair. The production minigame, drill result and production
 * result all use the water injection pair. Any type without a case logs a warning and gets empty
 * strings for both names.
 */
using UnityEngine;
public class UIIconStrings
{
	/// <summary>
	/// Each base name has a matching "_active" name, and the jackup, semisub and production
	/// platform names also have "_used" forms. These fields are static but not readonly, so code
	/// inside this class could reassign them.
	/// </summary>
	private static string btnDeepDrillShip = "btn_deep_drill_ship";
	private static string btnDeepDrillShipActive = "btn_deep_drill_ship_active";
	private static string btnDrilling = "btn_drilling";
	private static string btnDrillingActive = "btn_drilling_active";
	private static string btnHelicopter = "btn_helicopter";
	private static string btnHelicopterActive = "btn_helicopter_active";
	private static string btnJackup = "btn_jackup";
	private static string btnJackupActive = "btn_jackup_active";
	private static string btnJackupUsed = "btn_jackup_used";
	private static string btnJackupUsedActive = "btn_jackup_used_active";
	private static string btnLicenseMarker = "btn_license_marker";
	private static string btnLicenseMarkerActive = "btn_license_marker_active";
	private static string btnLicenseMarkerDeep = "btn_license_marker_deep";
	private static string btnLicenseMarkerDeepActive = "btn_license_marker_deep_active";
	private static string btnOilpipes = "btn_oilpipes";
	private static string btnOilpipesActive = "btn_oilpipes_active";
	private static string btnOiltanker = "btn_oiltanker";
	private static string btnOiltankerActive = "btn_oiltanker_active";
	private static string btnWaterInjection = "btn_water_injection";
	private static string btnWaterInjectionActive = "btn_water_injection_active";
	private static string btnProductionPlatform = "btn_production_platform";
	private static string btnProductionPlatformActive = "btn_production_platform_active";
	private static string btnProductionPlatformUsed = "btn_production_platform_used";
	private static string btnProductionPlatformUsedActive = "btn_production_platform_used_active";
	private static string btnProductionTech = "btn_production_tech";
	private static string btnProductionTechActive = "btn_production_tech_active";
	private static string btnRerouteTanker = "btn_reroute_tanker";
	private static string btnRerouteTankerActive = "btn_reroute_tanker_active";
	private static string btnSafetyMaintenance = "btn_safety_maintenance";
	private static string btnSafetyMaintenanceActive = "btn_safety_maintenance_active";
	private static string btnSatelliteLink = "btn_satellite_link";
	private static string btnSatelliteLinkActive = "btn_satellite_link_active";
	private static string btnSeismicAnalysis = "btn_seismic_analysis";
	private static string btnSeismicAnalysisActive = "btn_seismic_analysis_active";
	private static string btnSemisub = "btn_semisub";
	private static string btnSemisubActive = "btn_semisub_active";
	private static string btnSemisubUsed = "btn_semisub_used";
	private static string btnSemisubUsedActive = "btn_semisub_used_active";
	/// <summary>
	/// Every branch sets both out parameters, as C# requires before the method returns, so callers
	/// always receive two strings and never an unassigned value. A single switch on the panel type
	/// picks the pair, and no other state is read or changed.
	/// </summary>
	public static void GetNormalSprite(GuiPanelType panelType, out string normal, out string active)
	{
		switch (panelType)
		{
		case GuiPanelType.PurchaseLicense:
			normal = UIIconStrings.btnLicenseMarker;
			active = UIIconStrings.btnLicenseMarkerActive;
			break;
		case GuiPanelType.PurchaseLicenseDeep:
			normal = UIIconStrings.btnLicenseMarkerDeep;
			active = UIIconStrings.btnLicenseMarkerDeepActive;
			break;
		case GuiPanelType.PurchaseHelicopter:
			normal = UIIconStrings.btnHelicopter;
			active = UIIconStrings.btnHelicopterActive;
			break;
		case GuiPanelType.PurchaseSeismic:
			normal = UIIconStrings.btnSeismicAnalysis;
			active = UIIconStrings.btnSeismicAnalysisActive;
			break;
		case GuiPanelType.PurchaseTanker:
			normal = UIIconStrings.btnOiltanker;
			active = UIIconStrings.btnOiltankerActive;
			break;
		case GuiPanelType.PurchasePipes:
			normal = UIIconStrings.btnOilpipes;
			active = UIIconStrings.btnOilpipesActive;
			break;
		case GuiPanelType.PurchaseSatellite:
			normal = UIIconStrings.btnSatelliteLink;
			active = UIIconStrings.btnSatelliteLinkActive;
			break;
		case GuiPanelType.PurchaseTechnology:
			normal = UIIconStrings.btnProductionTech;
			active = UIIconStrings.btnProductionTechActive;
			break;
		// New and Old purchase variants differ only by the "_used" sprites. PurchaseProductionNew
		// gets btn_production_platform, while PurchaseProductionOld gets
		// btn_production_platform_used. The jackup and semisub cases below follow the same rule.
		case GuiPanelType.PurchaseProductionNew:
			normal = UIIconStrings.btnProductionPlatform;
			active = UIIconStrings.btnProductionPlatformActive;
			break;
		case GuiPanelType.PurchaseProductionOld:
			normal = UIIconStrings.btnProductionPlatformUsed;
			active = UIIconStrings.btnProductionPlatformUsedActive;
			break;
		case GuiPanelType.SafetyMaintenance:
			normal = UIIconStrings.btnSafetyMaintenance;
			active = UIIconStrings.btnSafetyMaintenanceActive;
			break;
		case GuiPanelType.PurchaseJackupNew:
			normal = UIIconStrings.btnJackup;
			active = UIIconStrings.btnJackupActive;
			break;
		case GuiPanelType.PurchaseJackupOld:
			normal = UIIconStrings.btnJackupUsed;
			active = UIIconStrings.btnJackupUsedActive;
			break;
		case GuiPanelType.PurchaseSemiSubNew:
			normal = UIIconStrings.btnSemisub;
			active = UIIconStrings.btnSemisubActive;
			break;
		case GuiPanelType.PurchaseSemiSubOld:
			normal = UIIconStrings.btnSemisubUsed;
			active = UIIconStrings.btnSemisubUsedActive;
			break;
		case GuiPanelType.PurchaseDeepDrillShip:
			normal = UIIconStrings.btnDeepDrillShip;
			active = UIIconStrings.btnDeepDrillShipActive;
			break;
		// Returns the same pair as PurchaseSeismic, so the two panels show identical icons.
		case GuiPanelType.SeismicMinigame:
			normal = UIIconStrings.btnSeismicAnalysis;
			active = UIIconStrings.btnSeismicAnalysisActive;
			break;
		// Logs a warning naming the panel type on every call, then still returns the seismic
		// analysis pair. Frequent lookups of this type will therefore add one log entry per call.
		case GuiPanelType.SeismicResult:
			Debug.LogWarning("temporary " + panelType);
			normal = UIIconStrings.btnSeismicAnalysis;
			active = UIIconStrings.btnSeismicAnalysisActive;
			break;
		case GuiPanelType.DrillingMinigame:
			normal = UIIconStrings.btnDrilling;
			active = UIIconStrings.btnDrillingActive;
			break;
		// TaxiOil is the only panel type that maps to the reroute tanker sprites.
		case GuiPanelType.TaxiOil:
			normal = UIIconStrings.btnRerouteTanker;
			active = UIIconStrings.btnRerouteTankerActive;
			break;
		// The three case labels fall through to one body, so all three panel types share the water
		// injection sprites.
		case GuiPanelType.ProductionMinigame:
		case GuiPanelType.DrillResult:
		case GuiPanelType.ProductionResult:
			normal = UIIconStrings.btnWaterInjection;
			active = UIIconStrings.btnWaterInjectionActive;
			break;
		// Reached by any GuiPanelType value without a case above, including any value added to the
		// enum later. The warning includes the enum name to show which type is missing.
		default:
			Debug.LogWarning("Did not have Icon for " + panelType);
			normal = string.Empty;
			active = string.Empty;
			break;
		}
	}
}
