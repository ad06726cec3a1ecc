using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a player's units and buildings by UnitType and the one selected unit. For the local player
/// it also turns clicks/taps in the world into orders: a tap on an own unit selects it, a tap on the
/// sea goes to the selected unit's onTap (move, rally point), a tap on another unit goes to its
/// onTapUnit when an action waits for one. The camera follows the selected unit while it moves until
/// the player moves the camera himself (StopEffects).
/// </summary>
public class UnitController : MonoBehaviour
{
    /// <summary>
    /// Layers a world click can hit: Default, Water, Terrain, Unit and Building.
    /// </summary>
    public LayerMask clickLayers = (1 << (int)SceneLayers.Layers.Default) | (1 << (int)SceneLayers.Layers.Water) |
        (1 << (int)SceneLayers.Layers.Terrain) | (1 << (int)SceneLayers.Layers.Unit) | (1 << (int)SceneLayers.Layers.Building);
    public float maxClickDistance = 10000f;
    /// <summary>
    /// A press that moved more screen pixels than this before release is a drag, not a tap.
    /// </summary>
    public float tapTolerance = 10f;

    /// <summary>
    /// Every unit and building of the player, including hidden ones.
    /// </summary>
    [System.NonSerialized]
    public List<BaseUnit> allUnits = new List<BaseUnit>();
    public Dictionary<UnitType, List<Building>> buildings = new Dictionary<UnitType, List<Building>>();
    private Dictionary<UnitType, List<Unit>> units = new Dictionary<UnitType, List<Unit>>();

    private BaseUnit selected;
    private BasePlayer player;
    private bool locked;
    private bool followSelected;
    private bool pressed;
    private Vector3 pressPosition;

    public BaseUnit selectedUnit
    {
        get { return selected; }
    }

    public BasePlayer basePlayer
    {
        get
        {
            if (player == null)
            {
                player = GetComponent<BasePlayer>();
            }
            return player;
        }
    }

    #region Units

    private void Start()
    {
        // Units made before the player's first frame (the room's replay when rejoining a match) sit under the
        // player (BaseUnit.Awake) but no creator added them: they are the player's too, hidden ones as well.
        foreach (BaseUnit unit in GetComponentsInChildren<BaseUnit>(true))
        {
            Add(unit);
        }
    }

    public void Add(BaseUnit unit)
    {
        if (unit == null || allUnits.Contains(unit))
        {
            return;
        }
        allUnits.Add(unit);

        Building building = unit as Building;
        if (building != null)
        {
            ListFor(buildings, unit.type).Add(building);
        }
        Unit movingUnit = unit as Unit;
        if (movingUnit != null)
        {
            ListFor(units, unit.type).Add(movingUnit);
        }
    }

    public void Remove(BaseUnit unit)
    {
        if (unit == null)
        {
            return;
        }
        if (selected == unit)
        {
            DeSelectUnit();
        }
        allUnits.Remove(unit);
        foreach (List<Building> list in buildings.Values)
        {
            list.Remove(unit as Building);
        }
        foreach (List<Unit> list in units.Values)
        {
            list.Remove(unit as Unit);
        }
    }

    public List<Building> GetAllBuildings(UnitType type)
    {
        return Alive(ListFor(buildings, type));
    }

    public List<Unit> GetAllUnits(UnitType type)
    {
        return Alive(ListFor(units, type));
    }

    /// <summary>
    /// The first building of the type that is still shown; hidden ones (replaced by an upgrade) are
    /// skipped.
    /// </summary>
    public Building GetFirstBuilding(UnitType type)
    {
        foreach (Building b in GetAllBuildings(type))
        {
            if (b.gameObject.activeSelf)
            {
                return b;
            }
        }
        return null;
    }

    public Unit GetFirstUnit(UnitType type)
    {
        foreach (Unit u in GetAllUnits(type))
        {
            if (u.gameObject.activeSelf)
            {
                return u;
            }
        }
        return null;
    }

    public int GetNumberOfBuildings(UnitType type)
    {
        return GetAllBuildings(type).FindAll(b => b.gameObject.activeSelf).Count;
    }

    public int GetNumberOfUnits(UnitType type)
    {
        return GetAllUnits(type).FindAll(u => u.gameObject.activeSelf).Count;
    }

    private static List<T> ListFor<T>(Dictionary<UnitType, List<T>> table, UnitType type)
    {
        List<T> list;
        if (!table.TryGetValue(type, out list))
        {
            list = new List<T>();
            table[type] = list;
        }
        return list;
    }

    /// <summary>
    /// Drops destroyed entries from the stored list and returns a copy, so callers may change it.
    /// </summary>
    private static List<T> Alive<T>(List<T> list) where T : BaseUnit
    {
        list.RemoveAll(u => u == null);
        return new List<T>(list);
    }

    #endregion

    #region Selection

    public void SelectUnit(BaseUnit unit)
    {
        if (unit == null)
        {
            return;
        }
        // Selecting the selected unit again shows its selection anew (an action subscribed since shows too).
        if (selected != null)
        {
            DeSelectUnit();
        }
        // Set before onSelected, since the actions check that their unit is the selected one.
        selected = unit;
        followSelected = true;
        if (unit.onSelected != null)
        {
            unit.onSelected();
        }
    }

    public void DeSelectUnit()
    {
        BaseUnit unit = selected;
        selected = null;
        followSelected = false;
        if (unit != null && unit.onDeSelected != null)
        {
            unit.onDeSelected();
        }
    }

    /// <summary>
    /// Minigames lock the world input; the selection stays.
    /// </summary>
    public void Lock()
    {
        locked = true;
        StopEffects();
    }

    public void UnLock()
    {
        locked = false;
    }

    /// <summary>
    /// Stops the camera following the selected unit (the player pans, zooms or uses the minimap).
    /// </summary>
    public void StopEffects()
    {
        followSelected = false;
    }

    #endregion

    #region Input

    private void Update()
    {
        if (locked || basePlayer == null || basePlayer.type != BasePlayer.Type.Local)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            pressed = true;
            pressPosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            bool isTap = pressed && (Input.mousePosition - pressPosition).magnitude <= tapTolerance;
            pressed = false;
            if (isTap && !IsPointerOverGui())
            {
                OnWorldTap(Input.mousePosition, Input.GetMouseButtonUp(1));
            }
        }

        FollowSelectedUnit();
    }

    private void OnWorldTap(Vector3 screenPosition, bool rightClick)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Ray ray = cam.ScreenPointToRay(screenPosition);
        BaseUnit tappedUnit = null;
        Vector3 point;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, maxClickDistance, clickLayers.value))
        {
            point = hit.point;
            tappedUnit = NGUITools.FindInParents<BaseUnit>(hit.collider.gameObject);
        }
        else if (!SeaPoint(ray, out point))
        {
            return;
        }

        if (tappedUnit != null && tappedUnit != selected)
        {
            // An action waiting for a target (TaxiOil's reroute) gets the unit.
            if (selected != null && selected.onTapUnit != null)
            {
                selected.onTapUnit(tappedUnit);
                return;
            }
            if (!rightClick && tappedUnit.owner == basePlayer && tappedUnit.gameObject.activeInHierarchy)
            {
                SelectUnit(tappedUnit);
                return;
            }
        }
        else if (tappedUnit != null && !rightClick)
        {
            DeSelectUnit();
            return;
        }

        if (selected != null && selected.onTap != null)
        {
            followSelected = true;
            selected.onTap(new Vector3(point.x, selected.transform.position.y, point.z));
        }
    }

    /// <summary>
    /// Where the ray meets the sea level (y = 0) when it hits no collider.
    /// </summary>
    private static bool SeaPoint(Ray ray, out Vector3 point)
    {
        point = Vector3.zero;
        if (ray.direction.y >= -0.0001f)
        {
            return false;
        }
        float distance = -ray.origin.y / ray.direction.y;
        point = ray.origin + ray.direction * distance;
        return true;
    }

    private static bool IsPointerOverGui()
    {
        GameObject hovered = UICamera.hoveredObject;
        if (hovered == null || hovered == UICamera.fallThrough)
        {
            return false;
        }
        return NGUITools.FindInParents<UIRect>(hovered) != null;
    }

    private void FollowSelectedUnit()
    {
        if (!followSelected || selected == null)
        {
            return;
        }
        Unit movingUnit = selected as Unit;
        if (movingUnit == null || !movingUnit.IsMoving() || TycoonMovementController.Instance == null)
        {
            return;
        }
        Vector3 pos = selected.transform.position;
        TycoonMovementController.Instance.SetTargetFollowPosition(new Vector3(pos.x, 0f, pos.z));
    }

    #endregion
}
