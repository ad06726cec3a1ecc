/*
 * Tests how units move over a scanned recast graph and how a UnitController handles selection and
 * taps. NewOwner builds a fresh world holding a network room, a one-licence map and a networked
 * Owner that carries a UnitController. NewUnit spawns networked units that are given OwnerUid as
 * their first instantiation argument, so they link to that owner. The tests then drive frames
 * through EngineHost.Step and EngineHost.Run, and read the units' callbacks and positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

/// <summary>
/// Units moving on the scanned graph, and the player's UnitController (selection, world taps).
/// </summary>
public class UnitTests
{
    /// <summary>
    /// NewOwner sets this uid on the owner and NewUnit passes it to each unit, so the two values
    /// must match for a unit to find its owner.
    /// </summary>
    private const int OwnerUid = 42;

    // The owner a unit finds by uid in its Awake; its own match wiring (room, map) is not under test.
    private class Owner : NetworkPlayer
    {
        protected override void Start()
        {
        }

        protected override void Update()
        {
        }
    }

    // Made as PhotonNetwork.Instantiate makes them from their prefabs: references left unset stay unset.
    internal static UnitController NewOwner()
    {
        World.Fresh();
        // The finally block turns filling back on even when building throws, so later code still
        // gets filled references.
        EngineHost.AutoFill = false;
        try
        {
            new GameObject("Network", typeof(PhotonView), typeof(NetworkRoom));
            // One licence covering the map, as LicenseMap.LoadLicenseMap leaves it.
            GameObject licence = new GameObject("licence", typeof(License));
            licence.SetActive(false);
            LicenseMap map = new GameObject("LicenseMap", typeof(PhotonView), typeof(LicenseMap)).GetComponent<LicenseMap>();
            map.licenses = new[] { licence.GetComponent<License>() };
            // Every one of the res × res pixels points at the single licence: with a res of 4 the
            // array would hold 16 entries.
            Host.Build.Set(map, "pixelIndexToLicense", Enumerable.Repeat(map.licenses[0], map.res * map.res).ToArray());

            World.Networked<Owner>("player", null, typeof(UnitController)).uid = OwnerUid;
            return UnityEngine.Object.FindObjectOfType<UnitController>();
        }
        finally
        {
            EngineHost.AutoFill = true;
        }
    }

    internal static T NewUnit<T>(UnitType type, Vector3 position) where T : BaseUnit
    {
        EngineHost.AutoFill = false;
        try
        {
            // The instantiation data holds the owner's uid followed by 1, and the unit's name is
            // taken from its type.
            T unit = World.Networked<T>(type.ToString(), new object[] { OwnerUid, 1 });
            unit.type = type;
            unit.transform.position = position;
            return unit;
        }
        finally
        {
            EngineHost.AutoFill = true;
        }
    }

    [Fact]
    public void UnitFindsItsWayAroundAWallStopsInsideTheMapsEdgeAndReportsTheEndOfItsPath()
    {
        NewOwner();
        // The navigation graph as ReadyGame makes it: 20-unit cells, 60-unit ship radius, masked colliders.
        AstarPath astar = new GameObject("A*").AddComponent<AstarPath>();
        RecastGraph graph = (RecastGraph)astar.astarData.CreateGraph(typeof(RecastGraph));
        graph.cellSize = 20;
        graph.characterRadius = 60;
        graph.rasterizeColliders = true;
        // The mask covers layer 0 only, which is the layer a new GameObject starts on, so the wall
        // is rasterized into the graph.
        graph.mask = 1 << 0;
        graph.forcedBoundsSize = new Vector3(4000, 1, 4000);
        // A 1000 × 40 box at the origin covers |x| < 500 and |z| < 20, which is the region the
        // loop treats as inside the wall.
        new GameObject("wall").AddComponent<BoxCollider>().size = new Vector3(1000, 100, 40);
        astar.Scan();

        Unit ship = NewUnit<Unit>(UnitType.ResearchShip, new Vector3(0, 0, -600));
        ship.speed = 200f;
        int ends = 0;
        ship.onEndOfPath = () => ends++;
        ship.MoveTo(new Vector3(0, 0, 600));

        float widest = 0f;
        for (int frame = 0; frame < 900 && ends == 0; frame++)
        {
            EngineHost.Step();
            Vector3 p = ship.transform.position;
            Assert.False(Mathf.Abs(p.x) < 500 && Mathf.Abs(p.z) < 20, "through the wall at " + p);
            // Reaching |x| above 500 shows the ship went round an end of the wall.
            widest = Mathf.Max(widest, Mathf.Abs(p.x));
        }
        // The extra second checks that no second end-of-path callback follows the first.
        EngineHost.Run(1f);

        Assert.Equal(1, ends);
        Assert.True(widest > 500f);
        Assert.True(Vector3.Distance(ship.transform.position, new Vector3(0, 0, 600)) <= ship.endReachedDistance);
        Assert.False(ship.IsMoving());

        // Sent past the map's edge, it stops its radius inside the graph's bounds.
        ship.MoveTo(new Vector3(0, 0, 3000));
        EngineHost.Run(10f);
        Assert.Equal(2, ends);
        // The top of the range, 1940, is a 2000 edge minus the 60-unit ship radius.
        Assert.InRange(ship.transform.position.z, 1900f, 1940f);
    }

    [Fact]
    public void SelectingAUnitDeselectsTheOtherAndRemovingTheSelectedOneDeselectsIt()
    {
        UnitController units = NewOwner();
        Unit a = NewUnit<Unit>(UnitType.ResearchShip, Vector3.zero);
        Unit b = NewUnit<Unit>(UnitType.Helicopter, Vector3.zero);
        List<string> log = new List<string>();
        a.onSelected = () => log.Add("a+");
        a.onDeSelected = () => log.Add("a-");
        b.onSelected = () => log.Add("b+");
        b.onDeSelected = () => log.Add("b-");
        units.Add(a);
        units.Add(b);

        units.SelectUnit(a);
        units.SelectUnit(a);
        units.SelectUnit(b);
        Assert.Same(b, units.selectedUnit);
        // Removing the selected unit clears the selection and logs b-.
        units.Remove(b);
        Assert.Null(units.selectedUnit);
        // With nothing selected, this call adds nothing to the log.
        units.DeSelectUnit();

        // Selecting the selected unit again shows its selection anew.
        Assert.Equal(new[] { "a+", "a-", "a+", "a-", "b+", "b-" }, log);
    }

    [Fact]
    public void LockedControllerIgnoresTapsAndUnlockedATapSelectsThenMovesTheUnit()
    {
        UnitController units = NewOwner();
        Host.Build.Set(units.basePlayer, "type", BasePlayer.Type.Local);
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.transform.position = new Vector3(0, 500, 0);
        // The camera sits 500 up looking straight down, so a ray from the screen centre meets the
        // ship at the origin.
        cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
        Unit ship = NewUnit<Unit>(UnitType.ResearchShip, Vector3.zero);
        // The Unit layer and the 40-unit box let the centre tap hit the ship.
        ship.gameObject.layer = (int)SceneLayers.Layers.Unit;
        ship.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 40, 40);
        units.Add(ship);
        List<ABPath> orders = new List<ABPath>();
        ship.onGetPath = p => orders.Add(p);
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        units.Lock();
        Tap(centre);
        Assert.Null(units.selectedUnit);

        units.UnLock();
        Tap(centre);
        Assert.Same(ship, units.selectedUnit);

        // A tap beside the unit is on the sea: the selected unit is sent there.
        Tap(centre + new Vector3(Screen.width / 4f, 0, 0));
        // One more frame passes before the recorded path orders are counted.
        EngineHost.Step();
        Assert.Single(orders);
        // Looking straight down, screen right maps to world +x, so a tap a quarter-width right of
        // centre lands beyond the box's 20-unit half-width at z 0.
        Assert.True(orders[0].originalEndPoint.x > 40f);
        Assert.Equal(0f, orders[0].originalEndPoint.z, 3);
    }

    /// <summary>
    /// The button is pressed for one frame and released on the next.
    /// </summary>
    private static void Tap(Vector3 screen)
    {
        EngineHost.SetMouse(screen, 0, true);
        EngineHost.Step();
        EngineHost.SetMouse(screen, 0, false);
        EngineHost.Step();
    }
}
