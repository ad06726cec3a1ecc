// The match's prefabs: PUN prefabs (PhotonNetwork.Instantiate by path) and the assets the tycoon map and
// the minigames load (location and drill-level settings, the drill minigame and its GUI and atlas).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        private static void RegisterNetwork()
        {
            Networked<PlayerContainer>("Network/PlayerContainer", "player");
            Networked<RoomSettingsComponent>("Network/RoomSettings");
            Networked<FeedbackManager>("Network/FeedbackManager");
            Networked<GlobalEventController>("Network/GlobalEventController");
            Networked<AvailabilityManager>("Network/AvailabilityManager");
            EngineHost.RegisterPrefab("Network/Player", () => Player<LocalPlayer>("Player"));
            EngineHost.RegisterPrefab("Network/AiPlayer", () => Player<AiPlayer>("AiPlayer"));
            EngineHost.RegisterPrefab("Reservoir", ReservoirAsset);
            RegisterUnits();
        }

        // A PUN prefab: a PhotonView and the class; `unset` names the references the code fills at run time.
        private static void Networked<T>(string path, params string[] unset) where T : Component
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            EngineHost.RegisterPrefab(path, () =>
            {
                GameObject go = new GameObject(name);
                go.AddComponent<PhotonView>();
                T c = go.AddComponent<T>();
                foreach (string field in unset)
                {
                    Build.Unset(c, field);
                }
                return go;
            });
        }

        // A player: its units are driven by the UnitController beside it. It starts with the main base
        // and a research ship (SpawnUnits); the main base registers itself when it starts.
        private static GameObject Player<T>(string name) where T : BasePlayer
        {
            GameObject go = new GameObject(name);
            go.AddComponent<PhotonView>();
            go.AddComponent<UnitController>();
            T player = go.AddComponent<T>();
            Build.Unset(player, "mainBase");
            player.startsWith = new BaseUnit[] { UnitAsset("MainBase"), UnitAsset("ResearchShip") };
            return go;
        }

        // ---------------------------------------------------------------- units

        // NetworkPrefabNames.UnitPrefixPath and UnitConstructionPrefixPath (internal to the game).
        private const string UnitPath = "Network/Units/";
        private const string ConstructionPath = "Network/UnitsUnderConstruction/";

        // The unit prefab named `name` (Network/Units/<name>): BaseUnit.GetNetWorkPath finds it by name.
        private static BaseUnit UnitAsset(string name)
        {
            GameObject go = Resources.Load<GameObject>(UnitPath + name);
            return go != null ? go.GetComponent<BaseUnit>() : null;
        }

        private static void RegisterUnits()
        {
            Unit<Building>("MainBase", UnitType.MainBase, UpgradeUnitType.None, 0, 0f, false, 40f, go =>
            {
                go.GetComponent<Building>().buildableUnits = new BaseUnit[] { UnitAsset("ResearchShip"), UnitAsset("OilTanker") };
                // The oil dock: three queue spots out at sea, the dock entry and exit.
                ReceiveOil dock = AddAction<ReceiveOil>(go);
                dock.que = new GameObject[3];
                for (int i = 0; i < dock.que.Length; i++)
                {
                    dock.que[i] = Build.Child(dock.gameObject, "Que" + i);
                    dock.que[i].transform.localPosition = new Vector3(120f + 40f * i, 0f, 0f);
                }
                dock.entry = new GameObject[] { Build.Child(dock.gameObject, "Entry") };
                dock.entry[0].transform.localPosition = new Vector3(60f, 0f, 0f);
                dock.exit = new GameObject[] { Build.Child(dock.gameObject, "Exit") };
                dock.exit[0].transform.localPosition = new Vector3(60f, 0f, -40f);
                dock.unitQue = new Unit[0];
            });
            Unit<Unit>("ResearchShip", UnitType.ResearchShip, UpgradeUnitType.ResearchShip, 1000000, 5f, true, 15f, go =>
            {
                AddAction<PurchaseLicense>(go).licenseMarkerPrefab = UnitAsset("LicenseMarker");
                AddAction<UpgradeResearchShip>(go).HelicopterPrefab = UnitAsset("Helicopter");
            });
            Unit<Unit>("Helicopter", UnitType.Helicopter, UpgradeUnitType.Helicopter, 2000000, 10f, true, 12f, go =>
            {
                AddAction<PurchaseLicense>(go).licenseMarkerPrefab = UnitAsset("LicenseMarker");
            });
            Unit<Building>("LicenseMarker", UnitType.LicenseMarker, UpgradeUnitType.LicenseMarker, 0, 1f, true, 10f, go =>
            {
                AddAction<LicenseMarkerPurchaseSeismic>(go).SeismicMarkerPrefab = UnitAsset("SeismicMarker");
            });
            Unit<Building>("SeismicMarker", UnitType.SeismicMarker, UpgradeUnitType.SeismicMarker, 500000, 3f, true, 10f, go =>
            {
                SeismicAnalysis a = AddAction<SeismicAnalysis>(go);
                a.prefabNewJackup = UnitAsset("JackupRig");
                a.prefabNewSemisub = UnitAsset("SemiSubRig");
                a.prefabDeepDrillShip = UnitAsset("DeepDrillShip");
            });
            Rig("JackupRig", UnitType.OilRig, UpgradeUnitType.JackupClean, 3000000, DrillPlatformType.NewJackUp, 0);
            Rig("SemiSubRig", UnitType.OilRig, UpgradeUnitType.SemiSubClean, 4000000, DrillPlatformType.NewSemiSub, 1);
            Rig("DeepDrillShip", UnitType.DeepDrillShip, UpgradeUnitType.DeepDrillShip, 6000000, DrillPlatformType.DeepDrill, 2);
            Production("ProductionRigNew", UpgradeUnitType.ProductionRigClean, 5000000);
            Production("ProductionRigOld", UpgradeUnitType.ProductionRigDirty, 3000000);
            Unit<Unit>("OilTanker", UnitType.OilTanker, UpgradeUnitType.Tanker, 1000000, 8f, true, 15f, go =>
            {
                // The tanker steers around other ships (local avoidance) on its oil runs.
                go.AddComponent<Pathfinding.RVO.RVOController>();
                AddAction<TaxiOil>(go);
            });
        }

        private static void Rig(string name, UnitType type, UpgradeUnitType specific, int price, DrillPlatformType platform, int level)
        {
            Action<GameObject> setup = go =>
            {
                Drilling d = AddAction<Drilling>(go);
                d.DrillingType = platform;
                d.DrillLevel = level;
                d.prefabPrdouctionRigNew = UnitAsset("ProductionRigNew");
                d.prefabPrdouctionRigOld = UnitAsset("ProductionRigOld");
                AddAction<SafetyMaintenance>(go);
            };
            // The drill ship sails (a Unit: Drilling locks its movement while it drills); the rigs stand.
            if (type == UnitType.DeepDrillShip)
            {
                Unit<Unit>(name, type, specific, price, 10f, true, 20f, setup);
            }
            else
            {
                Unit<Building>(name, type, specific, price, 10f, true, 20f, setup);
            }
        }

        private static void Production(string name, UpgradeUnitType specific, int price)
        {
            Unit<Building>(name, UnitType.ProductionRig, specific, price, 10f, true, 25f, go =>
            {
                ProductionUpgradeSatelite p = AddAction<ProductionUpgradeSatelite>(go);
                p.oiltankerPrefab = UnitAsset("OilTanker");
                p.SatelitePrefab1 = Build.Child(go, "Satellite1", false);
                p.SatelitePrefab2 = Build.Child(go, "Satellite2", false);
                p.SatelitePrefab3 = Build.Child(go, "Satellite3", false);
                p.pipes = Build.Child(go, "Pipes", false);
                Build.Unset(p, "reservoir");
                // The satellites are shown to every player through the platform's own view.
                Drop(p, "networkUpgrader");
                Build.Set(p, "networkUpgrader", go.AddComponent<ProductionNetworkUpgradeSatellite>());
                AddAction<SafetyMaintenance>(go);
            });
        }

        // An action of a unit: a child object carrying the BaseAction (BaseAction finds its unit in the parent).
        private static T AddAction<T>(GameObject unit) where T : BaseAction
        {
            GameObject go = Build.Child(unit, typeof(T).Name);
            if (typeof(T) == typeof(ProductionUpgradeSatelite) || typeof(T) == typeof(SafetyMaintenance) || typeof(T) == typeof(TaxiOil))
            {
                // These actions keep their own network state (their own view, observing them).
                go.AddComponent<PhotonView>();
            }
            T action = go.AddComponent<T>();
            PhotonView view = go.GetComponent<PhotonView>();
            if (view != null)
            {
                view.observed = action;
            }
            BaseUnit baseUnit = unit.GetComponent<BaseUnit>();
            List<BaseAction> actions = new List<BaseAction>(baseUnit.actions ?? new BaseAction[0]);
            actions.Add(action);
            baseUnit.actions = actions.ToArray();
            return action;
        }

        // A unit prefab (Network/Units/<name>): PhotonView, the unit class with its kind and price, a body
        // (collider and renderer) and, for what is built, the model shown while it is built
        // (Network/UnitsUnderConstruction/<name>Construction).
        private static void Unit<T>(string name, UnitType type, UpgradeUnitType specific, int price, float buildTime, bool built,
            float radius, Action<GameObject> setup) where T : BaseUnit
        {
            if (built)
            {
                EngineHost.RegisterPrefab(ConstructionPath + name + "Construction", () => Construction(name + "Construction", radius));
            }
            EngineHost.RegisterPrefab(UnitPath + name, () =>
            {
                GameObject go = new GameObject(name);
                go.AddComponent<PhotonView>();
                Build.Add<MeshFilter>(go);
                Build.Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("Diffuse"));
                SphereCollider body = go.AddComponent<SphereCollider>();
                body.radius = radius;
                // The unit's own sound (engine, drilling), turned down while a minigame runs on it.
                go.AddComponent<AudioSource>().loop = true;
                if (typeof(T) == typeof(Unit))
                {
                    go.AddComponent<Seeker>();
                }
                T unit = go.AddComponent<T>();
                unit.type = type;
                unit.specificType = specific;
                unit.buildPrice = price;
                unit.buildTime = buildTime;
                Build.Set(unit, "selectionRingSize", radius * 2f);
                unit.actions = new BaseAction[0];
                Build.Unset(unit, "owner");
                if (built)
                {
                    unit.underConstructionObject = Resources.Load<GameObject>(ConstructionPath + name + "Construction");
                }
                else
                {
                    Build.Unset(unit, "underConstructionObject");
                }
                if (setup != null)
                {
                    setup(go);
                }
                return go;
            });
        }

        private static UnityEngine.Object Construction(string name, float radius)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<PhotonView>();
            Material material = new Material(Shader.Find("Transparent/Diffuse"));
            Build.Add<MeshFilter>(go);
            Build.Add<MeshRenderer>(go).sharedMaterial = material;
            go.AddComponent<SphereCollider>().radius = radius;
            BaseUnitConstruction c = go.AddComponent<BaseUnitConstruction>();
            Build.Set(c, "startColor", new Color(1f, 1f, 1f, 0.2f));
            Build.Set(c, "endColor", new Color(1f, 1f, 1f, 0.8f));
            Build.Set(c, "meshMaterial", material);
            return go;
        }

        // A reservoir found by the seismic survey; SetupReservoir fills its ranges from the data table. Its view
        // observes it, so other clients get its state (OnPhotonSerializeView).
        private static UnityEngine.Object ReservoirAsset()
        {
            GameObject go = new GameObject("Reservoir");
            PhotonView view = go.AddComponent<PhotonView>();
            Reservoir reservoir = go.AddComponent<Reservoir>();
            Build.Unset(reservoir, "license");
            view.observed = reservoir;
            view.synchronization = ViewSynchronization.ReliableDeltaCompressed;
            return go;
        }

        // ---------------------------------------------------------------- assets

        private static void RegisterGameAssets()
        {
            foreach (Location location in Enum.GetValues(typeof(Location)))
            {
                Location l = location;
                EngineHost.RegisterPrefab("LocationSettings/" + l, () => Assets.LocationSettingsFor(l));
            }
            for (int i = 0; i < Assets.DrillLevelCount; i++)
            {
                int n = i;
                EngineHost.RegisterPrefab("DrillLevelSettings/Level " + n, () => Assets.DrillLevel(n));
            }
            // The seismic sections (SeismicLevelData.FromIntToStringPath) for the playable map ids.
            foreach (int first in new int[] { 100, 200, 300 })
            {
                for (int id = first; id < first + 14; id++)
                {
                    int n = id;
                    string folder = n < 200 ? "_Low" : n < 300 ? "_Medium" : "_High";
                    EngineHost.RegisterPrefab(folder + "/Seismic Map " + n, () => Assets.SeismicMap(n));
                }
            }
            EngineHost.RegisterPrefab("DrillGame/Drill", DrillAsset);
            EngineHost.RegisterPrefab("DrillGame/DrillCamera", DrillCameraAsset);
            EngineHost.RegisterPrefab("DrillGame/SplatMap", SplatMapAsset);
            EngineHost.RegisterPrefab("MiniGameDrill", MiniGameDrillAsset);
            EngineHost.RegisterPrefab("DrillGameGUI", DrillGameGuiAsset);
            EngineHost.RegisterPrefab("Atlas/DrillAtlasSD", DrillAtlasAsset);
        }

        // The drill minigame's world, at the origin where the player GUI measures its bounds (its rays on a layer
        // of its own): spawn points and camera points, the start pipes, the event game's backdrop maps, and the drill terrain
        // (TerrainController, beside the controller as its child): five rock layers, the splat plane
        // (40 x 40 units just behind the drill's path, on its own layer) and its corners. The drill,
        // its ghost and its camera are prefabs of their own; drillGUI is set when a round starts.
        private const int DrillTerrainLayer = 25;

        private static UnityEngine.Object MiniGameDrillAsset()
        {
            GameObject go = new GameObject("MiniGameDrill");
            DrillGameController controller = go.AddComponent<DrillGameController>();
            Drop(controller, "drillGUI");
            controller.drill = Resources.Load<GameObject>("DrillGame/Drill").transform;
            controller.drillGhost = Resources.Load<GameObject>("DrillGame/Drill").transform;
            controller.drillCamera = Resources.Load<GameObject>("DrillGame/DrillCamera").transform;
            controller.drillSpawnPoints = new Transform[] { Point(go, "DrillSpawnMini", 0f), Point(go, "DrillSpawn1", -10f), Point(go, "DrillSpawn2", 10f) };
            controller.drillCameraSpawnPoints = new Transform[] { Point(go, "CameraSpawnMini", 0f), Point(go, "CameraSpawn1", -10f), Point(go, "CameraSpawn2", 10f) };
            foreach (Transform t in controller.drillCameraSpawnPoints)
            {
                t.localPosition += new Vector3(0f, 0f, -10f);
            }
            controller.playerDrillColors = new Color[] { Data.PlayerColors[0], Data.PlayerColors[0], Data.PlayerColors[1] };
            controller.playerPipeColors = new Color[] { Data.PlayerColors[0], Data.PlayerColors[0], Data.PlayerColors[1] };
            controller.startPipeRenderers = new LineRenderer[]
            {
                Build.Add<LineRenderer>(Build.Child(go, "StartPipe0")), Build.Add<LineRenderer>(Build.Child(go, "StartPipe1")),
                Build.Add<LineRenderer>(Build.Child(go, "StartPipe2"))
            };
            List<GameObject> maps = new List<GameObject>();
            for (int i = 0; i < Assets.DrillLevelCount; i++)
            {
                maps.Add(Build.Child(go, "DrillMap" + i, false));
            }
            controller.drillMaps = maps.ToArray();
            controller.underwaterLights = new GameObject[] { Build.Child(go, "UnderwaterLight", false) };

            GameObject terrainObject = Build.Child(go, "DrillTerrain");
            TerrainController terrain = terrainObject.AddComponent<TerrainController>();
            terrain.terrainLayers = new List<TerrainLayer>();
            string[] rocks = { "Sandstone", "Shale", "Limestone", "Chalk", "Granite" };
            for (int i = 0; i < rocks.Length; i++)
            {
                TerrainLayer layer = ScriptableObject.CreateInstance<TerrainLayer>();
                layer.name = rocks[i];
                // The GUI's hardness bands: soft, hard, hard, very hard, extremely hard.
                layer.hardness = new float[] { 0.1f, 0.3f, 0.4f, 0.7f, 1f }[i];
                layer.maxROP = 1f - 0.12f * i;
                layer.bitIntegrityLossOverROP = AnimationCurve.Linear(0f, 0f, 1f, 0.2f + 0.1f * i);
                terrain.terrainLayers.Add(layer);
            }
            terrain.splatMapPlanePrefab = Resources.Load<GameObject>("DrillGame/SplatMap");
            terrain.terrainLowerLeft = Build.Child(terrainObject, "TerrainLowerLeft").transform;
            terrain.terrainLowerLeft.position = new Vector3(-20f, -40f, 1f);
            terrain.terrainUpperRight = Build.Child(terrainObject, "TerrainUpperRight").transform;
            terrain.terrainUpperRight.position = new Vector3(20f, 0f, 1f);
            terrain.rayCastMask = 1 << DrillTerrainLayer;
            return go;
        }

        // The drill: its pipe trail and tunnel lines, the points it steers and samples the rock by, its
        // model, a kinematic body and its drilling animation.
        private static UnityEngine.Object DrillAsset()
        {
            GameObject go = new GameObject("Drill");
            DrillController drill = go.AddComponent<DrillController>();
            go.AddComponent<LineRenderer>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<Animation>();
            Build.Child(go, "TouchRotation");
            Build.Child(go, "OilTargetRotation");
            Build.Child(go, "DrillPoint").transform.localPosition = new Vector3(0f, -0.5f, 0f);
            Build.Add<LineRenderer>(Build.Child(go, "Tunnel"));
            GameObject model = Build.Child(go, "Model");
            Build.Add<MeshFilter>(model);
            Build.Add<MeshRenderer>(model).sharedMaterial = new Material(Shader.Find("Diffuse"));
            drill.turningOverVelocity = AnimationCurve.Linear(0f, 0.2f, 1f, 1f);
            drill.particleSystems = new ParticleSystem[0];
            return go;
        }

        private static UnityEngine.Object DrillCameraAsset()
        {
            GameObject go = new GameObject("DrillCamera");
            go.AddComponent<Camera>();
            go.AddComponent<DrillCamera>();
            return go;
        }

        // The rock section the drill passes: its face (texture coordinates 0..1 over the 40 x 40 units
        // from the lower-left corner) and the two side strips.
        private static UnityEngine.Object SplatMapAsset()
        {
            GameObject go = new GameObject("SplatMap");
            go.layer = DrillTerrainLayer;
            go.transform.position = new Vector3(0f, -20f, 1f);
            Build.Add<MeshFilter>(go);
            Build.Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("Custom/DrillSplatMap"));
            go.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 0.01f);
            foreach (string side in new string[] { "DrillMapLeft", "DrillMapRight" })
            {
                GameObject strip = Build.Child(go, side);
                Build.Add<MeshFilter>(strip);
                Build.Add<MeshRenderer>(strip).sharedMaterial = new Material(Shader.Find("Custom/DrillSplatMap"));
            }
            return go;
        }

        private static Transform Point(GameObject parent, string name, float x)
        {
            GameObject go = Build.Child(parent, name);
            go.transform.localPosition = new Vector3(x, 0f, 0f);
            return go.transform;
        }

        // The drill game's GUI (DrillingMiniGameGui adds a copy per round): its screens and their widgets
        // (every reference filled, two levels down), the buttons' handlers that the prefab binds
        // (ready crew -> start the tutorial, skip -> start drilling), and the player GUI's warning panel.
        // gameController is set when a round starts.
        private static UnityEngine.Object DrillGameGuiAsset()
        {
            GameObject go = new GameObject("DrillGameGUI");
            Build.Add<UIPanel>(go);
            DrillGameGUI gui = go.AddComponent<DrillGameGUI>();
            FillDeep(gui, gui, 2);
            foreach (DrillPlayerGUI player in new DrillPlayerGUI[] { gui.drillPlayerGUI, gui.minigamePlayerGUI })
            {
                Build.Add<UIPanel>(Build.Child(player.gameObject, "WarningPanel"));
                player.introTweens = new UITweener[0];
                player.finalIntroTweens = new UITweener[0];
                Build.Add<BoxCollider>(player.gameView.gameObject);
                // Played while a worn bit is replaced (DrillPlayerGUI.ReplaceDrillBit).
                Build.Add<TweenAlpha>(player.drillBitReplace.gameObject).enabled = false;
            }
            foreach (UIButton button in new UIButton[] { gui.readyDrillCrewButton, gui.videoButton })
            {
                Build.Add<Animation>(button.gameObject);
            }
            // Shown by the code when their moment comes: the player screens (the event game's and the
            // minigame's), their wait and end screens, the skip button and the event game's screens.
            foreach (DrillPlayerGUI player in new DrillPlayerGUI[] { gui.drillPlayerGUI, gui.minigamePlayerGUI })
            {
                // The minigame's end screen: its labels fade in (a tween on each label).
                DrillMiniGameEndGUI end = player.miniGameEndGUI;
                foreach (string label in new string[] { "titleLabel", "reservoirLabel", "reservoirValue", "hitLabel", "hitValue",
                    "calculatedReservoirLabel", "calculatedReservoirValue" })
                {
                    GameObject labelObject = Build.Child(end.gameObject, label);
                    Build.Add<UILabel>(labelObject);
                    TweenAlpha fade = Build.Add<TweenAlpha>(labelObject);
                    fade.enabled = false;
                    Build.Set(end, label, fade);
                }
                end.disableLabels = new GameObject[0];
                player.miniGameEndGUI.gameObject.SetActive(false);
                player.endGUI.gameObject.SetActive(false);
                player.waitGUI.SetActive(false);
                player.gameObject.SetActive(false);
            }
            gui.miniGameSkipButton.SetActive(false);
            // The minigame's end screen offers the paid retry beside Accept (bound below).
            Build.Button(gui.minigamePlayerGUI.miniGameEndGUI.gameObject, "retryButton", ELocalizeKey.DrillGameRetry);
            gui.highscoreGUI.gameObject.SetActive(false);
            gui.enterHighscoreGUI.gameObject.SetActive(false);
            gui.eventStartGameGUI.gameObject.SetActive(false);
            // The HUD and marker templates the GUI clones per player and pocket.
            Build.Add<DrillAngleGUI>(gui.drillAngleHud);
            Build.Add<TweenAlpha>(gui.oilAngleHud).enabled = false;
            Build.Add<DrillOilAngleGUI>(gui.oilAngleHud);
            foreach (GameObject marker in new GameObject[] { gui.gasPocketSprite, gui.oilPocketSprite })
            {
                Build.Add<UISprite>(marker);
                Build.Add<PocketGUI>(marker);
            }
            foreach (GameObject marker in new GameObject[] { gui.gasPocketSpriteMiniMap, gui.oilPocketSpriteMiniMap })
            {
                Build.Add<UISprite>(marker);
                Build.Add<TweenAlpha>(marker).enabled = false;
                Build.Add<GasPocketMiniGUI>(marker);
            }
            Build.Add<Animation>(gui.miniGameSkipButton);
            UIButton skip = Build.Add<UIButton>(gui.miniGameSkipButton);
            AwakeBinding.Add(go, "DrillGameGUI.buttons", copy =>
            {
                DrillGameGUI g = copy.GetComponent<DrillGameGUI>();
                g.readyDrillCrewButton.onClick.Add(new EventDelegate(g.DoStartMiniGame));
                UIButton s = g.miniGameSkipButton.GetComponent<UIButton>();
                s.onClick.Add(new EventDelegate(g.minigamePlayerGUI.SkipTutorial));
                s.onClick.Add(new EventDelegate(g.HideMiniGameSkipButton));
                s.onClick.Add(new EventDelegate(g.StartGame));
                g.minigamePlayerGUI.miniGameEndGUI.transform.Find("retryButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(g.RetryMiniGame));
            });
            return go;
        }

        // A reference the code sets at run time: empty, without the stand-in child the engine made for it.
        private static void Drop(Component owner, string field)
        {
            Component c = Build.Get<Component>(owner, field);
            if (c != null && c.gameObject != owner.gameObject && c.transform.parent == owner.transform)
            {
                UnityEngine.Object.DestroyImmediate(c.gameObject);
            }
            Build.Unset(owner, field);
        }

        // Fills a prefab's empty references as its inspector would: each null GameObject or component
        // field (public or [SerializeField]) gets a child named after it carrying that component; the
        // drill game's own screens among them get theirs filled `depth` levels further down.
        private static void FillDeep(Component root, Component owner, int depth)
        {
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    bool reference = ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract
                        && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour));
                    if (!serialized || f.IsNotSerialized || !reference)
                    {
                        continue;
                    }
                    object value = f.GetValue(owner);
                    if (ft.IsInstanceOfType(root) && owner != root)
                    {
                        // A screen's reference back to the GUI it belongs to.
                        Drop(owner, f.Name);
                        f.SetValue(owner, root);
                        continue;
                    }
                    if (ft == typeof(DrillGameController))
                    {
                        // The running game, set when a round starts.
                        Drop(owner, f.Name);
                        continue;
                    }
                    if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
                    {
                        GameObject child = Build.Child(owner.gameObject, f.Name);
                        value = ft == typeof(GameObject) ? (object)child : ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                        f.SetValue(owner, value);
                    }
                    Component c = value as Component;
                    if (depth > 0 && c != null && c.gameObject != owner.gameObject && c.transform.IsChildOf(owner.transform)
                        && c.GetType().Name.StartsWith("Drill"))
                    {
                        FillDeep(root, c, depth - 1);
                    }
                }
            }
        }

        private static UnityEngine.Object DrillAtlasAsset()
        {
            GameObject go = new GameObject("DrillAtlasSD");
            UIAtlas atlas = go.AddComponent<UIAtlas>();
            atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
            return go;
        }
    }

    // ScriptableObject assets and their data.
    public static class Assets
    {
        public const int DrillLevelCount = 4;

        public static WeatherSystem.WeatherSetting[] WeatherSettings()
        {
            List<WeatherSystem.WeatherSetting> list = new List<WeatherSystem.WeatherSetting>();
            foreach (WeatherSystem.WeatherType type in Enum.GetValues(typeof(WeatherSystem.WeatherType)))
            {
                WeatherSystem.WeatherSetting w = new WeatherSystem.WeatherSetting();
                w.weatherType = type;
                bool calm = list.Count == 0;
                w.fogDensity = calm ? 0.0005f : 0.002f;
                w.fogColor = calm ? new Color(0.7f, 0.8f, 0.9f) : new Color(0.4f, 0.45f, 0.5f);
                w.ambientLight = calm ? new Color(0.5f, 0.5f, 0.5f) : new Color(0.3f, 0.3f, 0.35f);
                w.waterSpecularity = 0.5f;
                w.waterAlpha = 0.8f;
                w.waterReflectionIntensity = 0.5f;
                w.skyBoxColor = w.fogColor;
                w.waterBottomColor = new Color(0.05f, 0.2f, 0.3f);
                w.waterTopColor = new Color(0.1f, 0.4f, 0.55f);
                w.sunColour = Color.white;
                w.sunIntensity = calm ? 1f : 0.6f;
                list.Add(w);
            }
            return list.ToArray();
        }

        // A round disc of sight (alpha 1 inside, fading out at the rim), as LineOfSight stamps it.
        public static Texture2D SightDisc(int size)
        {
            Texture2D t = new Texture2D(size, size);
            t.name = "LineOfSight";
            float r = size / 2f;
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    float d = Mathf.Sqrt((x + 0.5f - r) * (x + 0.5f - r) + (y + 0.5f - r) * (y + 0.5f - r)) / r;
                    t.SetPixel(x, y, new Color(1f, 1f, 1f, Mathf.Clamp01((1f - d) * 4f)));
                }
            }
            t.Apply();
            return t;
        }

        // The terrain look of a location: height and slope stops, texture layers (deep sea, shallow sea,
        // sea bed, beach, grass, rock), no trees, the weather list and the sun.
        public static LocationSettings LocationSettingsFor(Location location)
        {
            LocationSettings s = ScriptableObject.CreateInstance<LocationSettings>();
            s.name = location.ToString();
            s.heightStops = new float[] { 0.1f, 0.2f, 0.3f, 0.45f };
            s.slopeStops = new float[] { 20f, 45f };
            string[] layers = { "DeepSea", "ShallowSea", "SeaBed", "Beach", "Grass", "Rock" };
            s.splatPrototypes = new SerializableSplatPrototype[layers.Length];
            for (int i = 0; i < layers.Length; i++)
            {
                SerializableSplatPrototype p = new SerializableSplatPrototype();
                p.texture = new Texture2D(4, 4);
                p.texture.name = location + layers[i];
                p.tileSize = new Vector2(15f, 15f);
                p.tileOffset = Vector2.zero;
                s.splatPrototypes[i] = p;
            }
            s.treePrototypes = new SerializableTreePrototype[0];
            s.weatherSettings = WeatherSettings();
            s.sunEulerRotation = location == Location.NorthSea ? new Vector3(35f, 30f, 0f) : new Vector3(60f, 30f, 0f);
            return s;
        }

        // A seismic section as SeismicLevelData reads it: the colour bits name the stratum (blue sandstone,
        // green limestone, cyan shale, red salt, magenta volcanics, yellow chalk), the alpha the zone
        // (28 trap, 61 cap, 143/191/242 reservoir low/medium/high, 255 nothing). The strata arch into
        // a dome whose shale cap seals a sandstone reservoir under its crest, around the middle.
        public static Texture2D SeismicMap(int id)
        {
            const int w = 128;
            const int h = 96;
            Texture2D t = new Texture2D(w, h);
            t.name = "Seismic Map " + id;
            byte grade = id < 200 ? (byte)143 : id < 300 ? (byte)191 : (byte)242;
            float shift = ((id % 7) - 3) * 0.03f;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float u = (x + 0.5f) / w;
                    float v = (y + 0.5f) / h;
                    float a = (u - 0.5f - shift) / 0.2f;
                    float dome = 0.15f * Mathf.Exp(-a * a);
                    Color32 c;
                    if (v > 0.8f)
                    {
                        c = new Color32(255, 255, 0, 255);
                    }
                    else if (v > 0.55f + dome)
                    {
                        c = new Color32(0, 255, 0, 255);
                    }
                    else if (v > 0.45f + dome)
                    {
                        c = new Color32(0, 255, 255, dome > 0.03f ? (byte)61 : (byte)255);
                    }
                    else if (v > 0.3f + dome)
                    {
                        c = new Color32(0, 0, 255, dome > 0.08f ? grade : dome > 0.03f ? (byte)28 : (byte)255);
                    }
                    else if (v > 0.15f)
                    {
                        c = new Color32(255, 0, 255, 255);
                    }
                    else
                    {
                        c = new Color32(255, 0, 0, 255);
                    }
                    t.SetPixel(x, y, c);
                }
            }
            t.Apply();
            return t;
        }

        // A drill level as TerrainController reads it: rock bands in the splat map's colours (red, green,
        // blue, yellow, white, from the top down; the boundaries wave a little), the oil as a flat black
        // lens (40 x 10 pixels) near the bottom below the drill's start (the middle): the hit % is its
        // half height over the distance from where the drill meets it to its middle, so 100 % only from
        // straight above; gas pockets (alpha above 0) off to the sides; the pockets are then found as the
        // level editor does (BuildPockets).
        public static LevelTerrain DrillLevel(int n)
        {
            LevelTerrain level = ScriptableObject.CreateInstance<LevelTerrain>();
            level.name = "Level " + n;
            const int w = 128;
            const int h = 128;
            Texture2D splat = new Texture2D(w, h);
            splat.name = "Level " + n + " splat";
            Color[] bands = { Color.red, Color.green, Color.blue, new Color(1f, 1f, 0f, 0f), Color.white };
            System.Random random = new System.Random(1000 + n);
            List<Vector3> gas = new List<Vector3>();
            for (int i = 0; i < 2 + n; i++)
            {
                int side = i % 2 == 0 ? -1 : 1;
                gas.Add(new Vector3(64 + side * (16 + random.Next(40)), 30 + random.Next(80), 3 + random.Next(3)));
            }
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float depth = 1f - (y + 4f * Mathf.Sin((x + n * 17) * 0.1f)) / h;
                    Color c = bands[Mathf.Clamp((int)(depth * bands.Length), 0, bands.Length - 1)];
                    c.a = 0f;
                    foreach (Vector3 g in gas)
                    {
                        if ((x - g.x) * (x - g.x) + (y - g.y) * (y - g.y) <= g.z * g.z)
                        {
                            c.a = 1f;
                        }
                    }
                    if ((x - 64) * (x - 64) / 400f + (y - 16) * (y - 16) / 25f <= 1f)
                    {
                        c = new Color(0f, 0f, 0f, 0f);
                    }
                    splat.SetPixel(x, y, c);
                }
            }
            splat.Apply();
            level.splatMap = splat;
            level.BuildPockets();
            return level;
        }
    }
}
