/*
 * Drives the building placed on a purchased license. On Start it links itself to the license,
 * moves to the license center, fires LicensePurchased and hooks selection; a local owner selects
 * it right away. Selection shows a single seismic purchase panel only to the license owner, and
 * that panel is refreshed on balance changes until it is hidden or clicked. Run builds the seismic
 * marker, and its callback registers the marker on the license, centers it, hides this building
 * and starts the marker's SeismicAnalysis.
 */
using UnityEngine;

public class LicenseMarkerPurchaseSeismic : BaseAction
{
    private IMessageButtonGui purchaseSeismic;
    public BaseUnit SeismicMarkerPrefab;

    protected override void Start()
    {
        base.Start();
        // Relies on baseUnit being a Building; any other unit type leaves building null here.
        selectedLicense = building.licenseZone;
        selectedLicense.licenseMarker = building;
        building.transform.position = selectedLicense.centerPosition;
        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.LicensePurchased, building);

        baseUnit.onSelected += ShowSelection;
        baseUnit.onDeSelected += HideSelection;

        if (baseUnit.Owner.type == BasePlayer.Type.Local)
        {
            baseUnit.Owner.unitController.SelectUnit(baseUnit);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public override bool CanRun()
    {
        if (baseUnit.Owner.Balance < SeismicMarkerPrefab.buildPrice)
        {
            return false;
        }
        // Balance alone is not enough; the license must also allow this owner to buy the seismic.
        if (!selectedLicense.CanSeismicBePurchasedBy(baseUnit.Owner))
        {
            return false;
        }
        return true;
    }

    public override void Run()
    {
        if (!CanRun())
        {
            Debug.LogWarning("Can't buy the seismic, should not happen, inform/feedback");
        }
        // With no position callback, the marker is moved to the license center in
        // SeismicMarkerBuilt instead.
        baseUnit.BuildUnit(SeismicMarkerPrefab, SeismicMarkerBuilt, null);
    }

    private void SeismicMarkerBuilt(BaseUnit newUnit)
    {
        selectedLicense.PurchaseSeismic(newUnit);
        newUnit.transform.position = selectedLicense.centerPosition;
        baseUnit.HideUnit();
        newUnit.GetComponentInChildren<SeismicAnalysis>().ManualStart();
    }

    private void ShowSelection()
    {
        if (InvalidSelection())
        {
            return;
        }
        selected = true;
        Debug.Log(baseUnit + "ShowSelection " + selectedLicense + " && " + selectedLicense.owner);
        // Players other than the license owner get no popup at all.
        if (selectedLicense != null && selectedLicense.owner == baseUnit.Owner)
        {
            purchaseSeismic = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.PurchaseSeismic);
            purchaseSeismic.SetOnOkButtonClicked(OnClickPurchase);
            purchaseSeismic.SetText(GUIString.PurchaseSeismicHeadline, GUIString.PurchaseSeismicBlockText);
            // The UpdateGui subscription made here is removed again in HideSelection and in
            // OnClickPurchase.
            baseUnit.Owner.onBalanceChanged += UpdateGui;
            UpdateGui();
            // Puts the license name in place of the @AMOUNT1@ token.
            string header = GUIString.LicenseExploreHeadline.Replace("@AMOUNT1@", selectedLicense.name);
            guiTycoon.ShowPopup(header, GUIString.LicenseExploreBlockText, baseUnit.transform, ColorHelper.TordatraGray, new GuiPanelSidePair(purchaseSeismic));
        }
    }

    private void UpdateGui()
    {
        int price = SeismicMarkerPrefab.buildPrice;
        string value = GUIString.AnalyzeButtonTextAMOUNT.Replace("@AMOUNT@", (LannevoIntToStringConverter.IntToString(price)));
        bool canAfford = baseUnit.Owner.CanPurchase(price);
        purchaseSeismic.SetButtonState(canAfford, value);
    }

    protected override void HideSelection()
    {
        baseUnit.Owner.onBalanceChanged -= UpdateGui;
        base.HideSelection();
    }

    private void OnClickPurchase()
    {
        baseUnit.Owner.onBalanceChanged -= UpdateGui;
        Run();
    }
}
