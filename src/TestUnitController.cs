/*
 * Scene check that the local player begins with one research ship and one main base, two units in
 * all. It also checks that destroying the ship updates the counts at once, and reports the results
 * through Test.
 */
using UnityEngine;

public class TestUnitController : MonoBehaviour
{

    private UnitController unitController;
    private Unit researchShip;
    
    private void Awake()
    {
        unitController = LocalPlayer.Instance.unitController;
        researchShip = unitController.GetComponentInChildren<Unit>();
    }

    // Use this for initialization
    void Start ()
    {
        // Test.instance is set in Test's Awake, which runs before any Start, so a Test must exist
        // in the scene.
        Test t = Test.instance;
        t.StartTest("TestUnitController");
        
        t.Assert( unitController.GetNumberOfUnits(UnitType.ResearchShip) == 1 );
        t.Assert( unitController.GetNumberOfUnits(UnitType.Helicopter) == 0 );
        t.Assert( unitController.GetNumberOfUnits(UnitType.OilTanker) == 0 );
        
        t.Assert( unitController.GetNumberOfBuildings(UnitType.MainBase) == 1 );
        t.Assert( unitController.GetNumberOfBuildings(UnitType.LicenseMarker) == 0 );
        t.Assert( unitController.GetNumberOfBuildings(UnitType.OilRig) == 0 );
        t.Assert( unitController.GetNumberOfBuildings(UnitType.ProductionRig) == 0 );

        t.Assert( unitController.allUnits.Count == 2 );

        // The asserts that follow require Destroy to update unitController immediately.
        researchShip.Destroy();
        t.Assert( unitController.GetNumberOfUnits(UnitType.ResearchShip) == 0 );
        t.Assert( unitController.allUnits.Count == 1 );
        
        t.FinnishTest();
    }

}
