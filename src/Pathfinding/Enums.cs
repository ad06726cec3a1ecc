/*
 * Gathers shared declarations into one file: gameplay and room-setting enums, prefab-path and
 * preference-key constants, delegates, and small structs and interfaces for pathfinding, RVO,
 * Photon, tweening and path states, grouped into regions by subsystem. Several enums carry
 * explicit values equal to the figure in their name, so a cast yields that number, and two start
 * at -1 so that 0 is a real member.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using DG.Tweening;
using UnityEngine;
#region Types
public enum InGameMenu
{
    InGameMenuToggleFullscreen,
    InGameMenuKnowledgeBase,
    InGameMenuExitToMainMenu
}
public enum IMGFormat
{
    Tga,
    Jpg
}
public enum Location
{
    NorthSea,
    Qatar,
    WestAfrica,
    GulfOfMexico,
    FifthLocation,
}
/// <summary>
/// The TargetOil member shares its name with the TargetOil enum, so outside this enum it must be
/// written MultiplayerGameMode.TargetOil.
/// </summary>
public enum MultiplayerGameMode
{
    TargetOil,
    Timed,
    ROI,
}
public enum MapResourceDistribution
{
    MapResourceDistributionLow,
    MapResourceDistributionMedium,
    MapResourceDistributionHigh,
}
/// <summary>
/// Each value equals the figure in its name, so (int)TargetOil.TargetOil600K is 600000; the values
/// are not consecutive, so they are not indexes, and default(TargetOil) is 0, which matches no
/// member.
/// </summary>
public enum TargetOil
{
    TargetOil250K = 250000,
    TargetOil500K = 500000,
    TargetOil600K = 600000,
    TargetOil750K = 750000,
}
/// <summary>
/// Values also match their names, e.g. (int)StartFunds.StartFunds35M is 35000000, within the int
/// range.
/// </summary>
public enum StartFunds
{
    StartFunds6M = 6000000,
    StartFunds10M = 10000000,
    StartFunds20M = 20000000,
    StartFunds35M = 35000000,
}
public enum TimeDuration
{
    TimeDuration600 = 600,
    TimeDuration720 = 720,
    TimeDuration900 = 900,
    TimeDuration1200 = 1200,
    TimeDuration1500 = 1500,
}
/// <summary>
/// None is -1, so Shale is 0 and the rest count up: Limestone 1, Sandstone 2, Salt 3, Volcanics 4,
/// Chalck 5. An unset TooltipIcon is Shale, not None.
/// </summary>
public enum TooltipIcon
{
    None = -1,
    Shale = 0,
    Limestone,
    Sandstone,
    Salt,
    Volcanics,
    Chalck,
}
public enum UnitBarType
{
    SafetyMaintenance,
    Reservoir
}
public enum ReservoirPotentialSize
{
    Low,
    Medium,
    High
}
public enum UnitIcon
{
    OilRig,
    ResearchShip,
    ProductionRig,
    SeismicFlag,
    Helicopter
}
/// <summary>
/// None is -1, which puts ResearchShip at 0 and Tanker at 14, fifteen real members; a default
/// UpgradeUnitType is ResearchShip, so None must be assigned explicitly.
/// </summary>
public enum UpgradeUnitType
{
    None = -1,
    ResearchShip, 
    Helicopter,
    LicenseMarker,
    SeismicMarker,
    JackupClean,
    JackupDirty,
    SemiSubClean,
    SemiSubDirty,
    ProductionRigClean,
    ProductionRigDirty,
    DeepDrillShip,
    ProductionSatelite,
    ProductionTechnology,
    Pipes,
    Tanker,
};
/// <summary>
/// Unlike UpgradeUnitType, None here is 0, so a default UnitType is None; OilRig is 7.
/// </summary>
public enum UnitType
{
    None,
    MainBase,
    LicenseMarker,
    SeismicMarker,
    ResearchShip,
    OilTanker,
    Helicopter,
    OilRig,
    ProductionRig,
    DrillingRigAfterMiniGame,
    DeepDrillShip,
};
public enum VoiceMessages
{
    None,
    Welcome,
    LevelSelectNortSea,
    LevelSelectQatar,
    LevelStartNortSea,
    LevelStartQatar,
    LicenseFound,
    ProducingOil,
    WonNorthSea,
    WonQatar,
    LostNorthSea,
    LostQatar,
    InsufficientFunds
}
public enum State
{
    AutoSpin,
    UserControl,
    OnLocation,
    AnimateToLocation
}
/// <summary>
/// A struct, so assignment copies its fields, but the two meshes and licenseBounds are references
/// shared between copies; a default instance has null meshes and a null list.
/// </summary>
public struct LicenseMeshesAndCenter
{
    public Mesh colliderMesh;
    public Mesh edgeMesh;
    public Vector3 center;
    public bool deepWater;
    public List<Bounds> licenseBounds;
}
public delegate void LayerChangedEventHandler(object sender, System.EventArgs e);
public delegate void SliderMovedDelegate(double val);
public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2
}
public enum ServerConnection
{ 
    MasterServer,
    GameServer,
    NameServer,
}
public static class NetworkPrefabNames
{
    internal const string PlayerContainer       = "Network/PlayerContainer";
    internal const string AvailabilityManager   = "Network/AvailabilityManager";
    internal const string FeedbackManager       = "Network/FeedbackManager";
    internal const string GlobalEventController = "Network/GlobalEventController";
    /// <summary>
    /// The two prefix paths end in a slash so a name can be appended directly, e.g. UnitPrefixPath
    /// plus OilRig gives Network/Units/OilRig; the other entries are full paths.
    /// </summary>
    internal const string UnitPrefixPath                 = "Network/Units/";
    internal const string UnitConstructionPrefixPath     = "Network/UnitsUnderConstruction/";
    internal const string PlayerPath                     = "Network/Player";
    internal const string AiPlayerPath                   = "Network/AiPlayer";
    internal const string RoomSettingsPath = "Network/RoomSettings";       
}
public static class PlayerPrefNames
{ 
    /// <summary>
    /// Code using this constant gets the string LastRoom, not the member name.
    /// </summary>
    internal const string CurrentRoom   = "LastRoom";
}
public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}
public enum PerformanceLevel
{
    VeryLow,
    Low,
    Medium,
    High
}
public enum WaterMovementType
{
    directional,
    island,
    flowmap,
    still	
}
#endregion
#region A* Pathfinding
public enum PathLog
{
    None,
    Normal,
    Heavy,
    InGame,
    OnlyErrors
}
public delegate void OnPathDelegate(Pathfinding.Path p);
public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);
public delegate void OnVoidDelegate();
public delegate void OnScanStatus(Pathfinding.Progress progress);
public delegate void OnScanDelegate(AstarPath script);
public delegate void NodeDelegate(Pathfinding.GraphNode node);
namespace Pathfinding
{
    /// <summary>
    /// Values are positions, not counts: (int)NumNeighbours.Eight is 1 and Six is 2, so a neighbour
    /// count has to be mapped, not cast.
    /// </summary>
    public enum NumNeighbours { Four, Eight, Six, }
    public enum HeuristicOptimizationMode
    {
        None,
        Random,
        RandomSpreadOut,
        Custom
    }
    public enum RayDirection
    {
        Up, Down, Both
    }
    public enum ColliderType
    {
        Sphere, Capsule, Ray
    }
}
enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}
namespace Pathfinding.Voxels
{
    using Pathfinding.Util;
    public struct VoxelContour
    {
        public int nverts;
        public int reg;
        public int area;
        public int[] verts;
        public int[] rverts;
    }
    
    public struct VoxelMesh
    {
        public Int3[] verts;
        public int[] tris;
    }
}
namespace Pathfinding.Util
{
    public interface IAstarPooledObject
    {
        void OnEnterPool();
    }
}
namespace Pathfinding
{
    public interface IUpdatableGraph
    {
        void UpdateArea(GraphUpdateObject o);

        void UpdateAreaInit(GraphUpdateObject o);

        GraphUpdateThreading CanUpdateAsync(GraphUpdateObject o);
    }
    public interface INavmesh
    {
        /// <summary>
        /// The cancelable delegate returns a bool for each node, unlike GraphNodeDelegate, which
        /// returns nothing.
        /// </summary>
        void GetNodes(GraphNodeDelegateCancelable del);
    }
    public interface IFunnelGraph
    {
        void BuildFunnelCorridor(List<GraphNode> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
        void AddPortal(GraphNode n1, GraphNode n2, List<Vector3> left, List<Vector3> right);
    }
    public interface IRaycastableGraph
    {
        bool Linecast(Vector3 start, Vector3 end);

        /// <summary>
        /// Overloads with out GraphHitInfo must assign hit on every return path; the last overload
        /// also takes a List&lt;GraphNode&gt; supplied by the caller.
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);

        bool Linecast(Vector3 start, Vector3 end, GraphNode hint);
    }
    public delegate void GraphNodeDelegate(GraphNode node);
    public delegate bool GraphNodeDelegateCancelable(GraphNode node);
}
namespace Pathfinding.Serialization.Zip
{
    public enum ZipOption
    {
        Always
    }
}
#endregion
#region RVO
namespace Pathfinding.RVO
{
    public struct Line
    {
        public Vector2 point;
        public Vector2 dir;
    }
}
#endregion
#region Photon
/// <summary>
/// Values run ErrorsOnly 0, Informational 1, Full 2, so a check such as level &gt;=
/// PhotonLogLevel.Informational also admits Full.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly = 0,
    Informational = 1,
    Full = 2,
}
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
public enum OwnershipOption { Fixed, Takeover, Request }
public enum OnSerializeTransform { OnlyPosition, OnlyRotation, OnlyScale, PositionAndRotation, All }
public enum OnSerializeRigidBody { OnlyVelocity, OnlyAngularVelocity, All }
namespace ExitGames.Client.GUI
{
    using System;
    public enum GizmoType { WireSphere, Sphere, WireCube, Cube }
}
#endregion
#region Configuration
public enum LANMenuState
{
    DISABLED,
    DISCOVERY,
    CONNECTING,
    MANUAL_HOST,
    CONNECTED,
    FAILED
}
public enum LevelNames
{
    Expiration,
    LoadingLevel,
    LanguageSelect,
    MainMenu,
    LevelSelect,
    MainGame,
    Exit,
    KillAll
};
#endregion
#region Animation/Tween
namespace AnimationOrTween
{
    /// <summary>
    /// Reverse and Forward are -1 and 1, negatives of each other around Toggle at 0.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }
}
#endregion
#region Path states
public enum PathCompleteState
{
    NotCalculated,
    Error,
    Complete,
    Partial,
};
/// <summary>
/// Values rise in declaration order from Created 0 to Returned 4, so reordering members changes
/// their numbers and any ordered comparison.
/// </summary>
public enum PathState
{
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned,
};
#endregion
