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
            Unit<Unit>("OilTanker", UnitType.OilTanker, UpgradeUnitType.Tanker, 1000000, 8f, true, 15f, go => AddAction<TaxiOil>(go));
        }

        private static void Rig(string name, UnitType type, UpgradeUnitType specific, int price, DrillPlatformType platform, int level)
        {
            Unit<Building>(name, type, specific, price, 10f, true, 20f, go =>
            {
                Drilling d = AddAction<Drilling>(go);
                d.DrillingType = platform;
                d.DrillLevel = level;
                d.prefabPrdouctionRigNew = UnitAsset("ProductionRigNew");
                d.prefabPrdouctionRigOld = UnitAsset("ProductionRigOld");
                AddAction<SafetyMaintenance>(go);
            });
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
                AddAction<SafetyMaintenance>(go);
            });
        }

        // An action of a unit: a child object carrying the BaseAction (BaseAction finds its unit in the parent).
        private static T AddAction<T>(GameObject unit) where T : BaseAction
        {
            GameObject go = Build.Child(unit, typeof(T).Name);
            T action = go.AddComponent<T>();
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

        // A reservoir found by the seismic survey; SetupReservoir fills its ranges from the data table.
        private static UnityEngine.Object ReservoirAsset()
        {
            GameObject go = new GameObject("Reservoir");
            go.AddComponent<PhotonView>();
            Build.Unset(go.AddComponent<Reservoir>(), "license");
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
            EngineHost.RegisterPrefab("MiniGameDrill", MiniGameDrillAsset);
            EngineHost.RegisterPrefab("DrillGameGUI", DrillGameGuiAsset);
            EngineHost.RegisterPrefab("Atlas/DrillAtlasSD", DrillAtlasAsset);
        }

        // The drill minigame's world: the drill, its ghost, spawn points and camera; one map per level.
        private static UnityEngine.Object MiniGameDrillAsset()
        {
            GameObject go = new GameObject("MiniGameDrill");
            DrillGameController controller = go.AddComponent<DrillGameController>();
            controller.drillSpawnPoints = new Transform[] { Point(go, "DrillSpawn0", -20f), Point(go, "DrillSpawn1", 20f), Point(go, "DrillSpawnMini", 0f) };
            controller.drillCameraSpawnPoints = new Transform[] { Point(go, "CameraSpawn0", -20f), Point(go, "CameraSpawn1", 20f), Point(go, "CameraSpawnMini", 0f) };
            controller.playerDrillColors = new Color[] { Data.PlayerColors[0], Data.PlayerColors[1] };
            controller.playerPipeColors = new Color[] { Data.PlayerColors[0], Data.PlayerColors[1] };
            controller.startPipeRenderers = new LineRenderer[]
            {
                Build.Add<LineRenderer>(Build.Child(go, "StartPipe0")), Build.Add<LineRenderer>(Build.Child(go, "StartPipe1"))
            };
            List<GameObject> maps = new List<GameObject>();
            for (int i = 0; i < Assets.DrillLevelCount; i++)
            {
                GameObject map = Build.Child(go, "DrillMap" + i);
                map.AddComponent<TerrainController>();
                maps.Add(map);
            }
            controller.drillMaps = maps.ToArray();
            controller.underwaterLights = new GameObject[] { Build.Child(go, "UnderwaterLight") };
            return go;
        }

        private static Transform Point(GameObject parent, string name, float x)
        {
            GameObject go = Build.Child(parent, name);
            go.transform.localPosition = new Vector3(x, 0f, 0f);
            return go.transform;
        }

        private static UnityEngine.Object DrillGameGuiAsset()
        {
            GameObject go = new GameObject("DrillGameGUI");
            Build.Add<UIPanel>(go);
            go.AddComponent<DrillGameGUI>();
            return go;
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

        // A drill level: a splat map whose colour channels are the rock layers the drill passes
        // (harder further down), with the oil pocket near the bottom and gas pockets on the way.
        public static LevelTerrain DrillLevel(int n)
        {
            LevelTerrain level = ScriptableObject.CreateInstance<LevelTerrain>();
            level.name = "Level " + n;
            const int w = 128;
            const int h = 128;
            Texture2D splat = new Texture2D(w, h);
            splat.name = "Level " + n + " splat";
            System.Random random = new System.Random(1000 + n);
            Color[] bands = { new Color(1f, 0f, 0f, 0f), new Color(0f, 1f, 0f, 0f), new Color(0f, 0f, 1f, 0f), new Color(0f, 0f, 0f, 1f) };
            int oilX = 30 + random.Next(w - 60);
            int oilY = 12 + random.Next(10);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Layer boundaries wave a little with x; deeper rows (small y) are harder rock.
                    float depth = 1f - (y + 4f * Mathf.Sin((x + n * 17) * 0.1f)) / h;
                    int band = Mathf.Clamp((int)(depth * bands.Length), 0, bands.Length - 1);
                    splat.SetPixel(x, y, bands[band]);
                }
            }
            splat.Apply();
            level.splatMap = splat;
            LevelTerrain.TerrainPocket oil = new LevelTerrain.TerrainPocket();
            oil.midPointX = oilX;
            oil.midPointY = oilY;
            level.oilPocket = oil;
            level.gasPockets = new List<LevelTerrain.TerrainPocket>();
            for (int i = 0; i < 2 + n; i++)
            {
                LevelTerrain.TerrainPocket gas = new LevelTerrain.TerrainPocket();
                gas.midPointX = 10 + random.Next(w - 20);
                gas.midPointY = 40 + random.Next(h - 60);
                level.gasPockets.Add(gas);
            }
            return level;
        }
    }
}
