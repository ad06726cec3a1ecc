// The LevelSelect (globe) and MainGame (tycoon map) scenes.
using System;
using System.Collections.Generic;
using NGUI;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // ---------------------------------------------------------------- LevelSelect

        private static readonly Location[] CampaignLocations =
        {
            Location.NorthSea, Location.Qatar, Location.WestAfrica, Location.GulfOfMexico, Location.FifthLocation
        };

        // Where each location sits on the globe (turn and tilt, degrees).
        private static readonly Vector2[] GlobeAngles =
        {
            new Vector2(-5f, 58f), new Vector2(-51f, 25f), new Vector2(-3f, 4f), new Vector2(90f, 25f), new Vector2(-110f, 5f)
        };

        private const int TutorialSeed = 3106815;

        private static void BuildLevelSelect()
        {
            // The globe: a pivot spun by drag (horizontal), tilted by drag (vertical), the camera zoomed by pinch.
            GameObject globe = Build.Root("Globe", false);
            Build.Add<DragRecognizer>(globe);
            RotateGlobeHorizontal horizontal = globe.AddComponent<RotateGlobeHorizontal>();
            horizontal.rotationSpeed = 5f;
            horizontal.skybox = Build.Child(globe, "Skybox").transform;
            GameObject tilt = Build.Child(globe, "Tilt");
            Build.Add<DragRecognizer>(tilt);
            RotateGlobeVertical vertical = tilt.AddComponent<RotateGlobeVertical>();
            vertical.sensitivity = 0.2f;
            GameObject earth = Build.Child(tilt, "Earth");
            Build.Add<SphereCollider>(earth);

            Camera camera = MainCamera();
            camera.transform.position = new Vector3(0f, 0f, -400f);
            Build.Add<PinchRecognizer>(camera.gameObject);
            camera.gameObject.SetActive(false);
            ZoomGlobe zoom = camera.gameObject.AddComponent<ZoomGlobe>();
            zoom.minDistance = 250f;
            zoom.maxDistance = 600f;
            zoom.sensitivity = 1f;
            camera.gameObject.SetActive(true);

            // The selectable levels: pins on the globe's surface with the campaign settings.
            GameObject selectorObject = Build.Root("LevelSelector");
            LevelSelector selector = selectorObject.AddComponent<LevelSelector>();
            selector.level = new SelectableLevel[CampaignLocations.Length];
            for (int i = 0; i < CampaignLocations.Length; i++)
            {
                GameObject pin = Build.Child(earth, CampaignLocations[i].ToString());
                Quaternion at = Quaternion.Euler(GlobeAngles[i].y, GlobeAngles[i].x, 0f);
                pin.transform.localPosition = at * new Vector3(0f, 0f, -100f);
                SelectableLevel level = pin.AddComponent<SelectableLevel>();
                level.LevelName = LevelNames.MainGame;
                level.LevelId = i;
                level.globeRotation = GlobeAngles[i].x;
                level.globeTilt = GlobeAngles[i].y;
                level.GlobeHorizontalRotate = horizontal;
                level.GlobeVerticalRotate = vertical;
                level.ZoomGlobeCamera = zoom;
                level.settings = Data.CampaignLevel(CampaignLocations[i], i == 0 ? TutorialSeed : 1000 + i);
                selector.level[i] = level;
            }
            globe.SetActive(true);

            // The globe GUI: advisor texts and one marker per level, made from the marker template.
            GameObject ui = UiRoot();
            GameObject templates = Build.Child(ui, "Templates", false);
            GameObject guiObject = Build.Child(ui, "GuiLevelSelectGlobe", false);
            GuiLevelSelectGlobe gui = guiObject.AddComponent<GuiLevelSelectGlobe>();
            GameObject advisor = Build.Child(guiObject, "Advisor");
            Build.Ref<UILabel>(gui, "labelAdvisorHeadline", advisor);
            Build.Ref<UILabel>(gui, "labelAdvisorTitle", advisor);
            Build.Ref<UILabel>(gui, "labelAdvisorText", advisor);
            Build.RefObject(gui, "locationMarkers", guiObject);
            UIButton mainMenu = Build.Button(guiObject, "buttonMainMenu", ELocalizeKey.MainMenu);
            Build.OnClick(mainMenu, gui.OnMainMenuClicked);

            GameObject markerObject = Build.Child(templates, "LocationMarker");
            Build.Add<UIWidget>(markerObject);
            GuiLocationMarker marker = markerObject.AddComponent<GuiLocationMarker>();
            UIToggle toggle = Build.Toggle(Build.Ref<UIToggle>(marker, "toggle", markerObject), null);
            Build.Ref<UILabel>(marker, "locationLabel", toggle.gameObject);
            GameObject info = Build.Child(markerObject, "Info");
            Build.Ref<TweenAlpha>(marker, "tweenAlpha", info);
            Build.Fader(Build.Get<TweenAlpha>(marker, "tweenAlpha").gameObject, false);
            Build.Ref<TweenScale>(marker, "tweenScale", info).enabled = false;
            Build.Ref<UILabel>(marker, "objectiveLabel", info);
            Build.Ref<UILabel>(marker, "difficultyLabel", info);
            Build.ButtonRef(marker, "start", info, ELocalizeKey.Start);
            // The prefab's inspector binding: the marker's toggle shows and hides its info.
            AwakeBinding.Add(markerObject, "LocationMarker.toggle", go =>
            {
                GuiLocationMarker m = go.GetComponent<GuiLocationMarker>();
                Build.Get<UIToggle>(m, "toggle").onChange.Add(new EventDelegate(m.ToggleCircleAndInfo));
            });
            Build.Set(gui, "locationMarkerPrefab", marker);

            GameObject selectionObject = Build.Child(templates, "LevelSelection");
            GuiLevelSelection selection = selectionObject.AddComponent<GuiLevelSelection>();
            Build.Ref<UIPanel>(selection, "panel");
            Build.Ref<UISprite>(selection, "backrgound");
            Build.Ref<UILabel>(selection, "labelTitle");
            Build.Ref<UILabel>(selection, "labelDescription");
            Build.ButtonRef(selection, "buttonStart", selectionObject, ELocalizeKey.Start);
            Build.Set(gui, "levelSelectionPrefab", selection);

            guiObject.SetActive(true);
        }

        // ---------------------------------------------------------------- MainGame

        private static void BuildMainGame()
        {
            // The tycoon camera rig: moved by keys, drag and pinch.
            GameObject rig = Build.Root("TycoonCamera", false);
            Build.Add<DragRecognizer>(rig);
            Build.Add<PinchRecognizer>(rig);
            GameObject cameraObject = Build.Child(rig, "Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioListener>();
            cameraObject.transform.localPosition = new Vector3(0f, 800f, -600f);
            cameraObject.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
            rig.AddComponent<TycoonMovementController>();
            // The point the tycoon camera looks at (found by name).
            Build.Root("TycoonCameraTarget");

            // The match's singletons (scene objects).
            GameObject game = Build.Root("Game", false);
            GameObject balanceObject = Build.Child(game, "GameBalance");
            balanceObject.AddComponent<GameBalance>();
            GameObject weatherObject = Build.Child(game, "WeatherSystem");
            WeatherSystem weather = weatherObject.AddComponent<WeatherSystem>();
            weather.thunders = new AudioClip[0];
            weather.weatherSettings = Assets.WeatherSettings();
            weather.skyBox = new Material(Shader.Find("Skybox/Blended"));
            Build.Child(game, "OilPipeController").AddComponent<OilPipeController>();
            GameObject production = Build.Child(game, "ProductionGameController");
            production.AddComponent<ProductionGameController>();
            Build.Child(production, "Pipes").AddComponent<PumpingPibeController>();
            Build.Child(game, "TimeCalendar").AddComponent<TimeCalendar>();
            Build.Child(game, "GameStatistics").AddComponent<GameStatistics>();
            // Line of sight: a fog texture over the map, drawn by its own renderer; losTex is the sight disc.
            GameObject los = Build.Child(game, "LineOfSight");
            Build.Add<MeshFilter>(los);
            Build.Add<MeshRenderer>(los).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            los.AddComponent<LineOfSight>().losTex = Assets.SightDisc(32);
            Build.Child(game, "DrillMiniGameController").AddComponent<DrillMiniGameController>();
            Build.Child(game, "MainGameFade").AddComponent<MainGameFade>();
            GameObject licenseObject = Build.Child(game, "LicenseMap");
            LicenseMap licenseMap = licenseObject.AddComponent<LicenseMap>();
            licenseMap.overlayColors = new Color[] { new Color(1f, 1f, 1f, 0.2f), new Color(0.2f, 0.8f, 0.2f, 0.4f), new Color(0.9f, 0.2f, 0.2f, 0.4f) };
            licenseMap.licenses = new License[0];
            licenseMap.seismicData = new SeismicLevelData[0];

            // The path finder the units move with.
            Build.Child(game, "A*").AddComponent<AstarPath>();

            // The terrain and the map generators per layout.
            GameObject terrainObject = Build.Child(game, "Terrain");
            Terrain terrain = terrainObject.AddComponent<Terrain>();
            terrain.terrainData = new TerrainData();
            TerrainToolkit toolkit = terrainObject.AddComponent<TerrainToolkit>();
            GameObject maps = Build.Child(game, "Maps");
            MapGenerator manySmall = Map(maps, "ManySmallIslands", terrain, toolkit);
            MapGenerator fewBig = Map(maps, "FewBigIslandsNearMiddle", terrain, toolkit);
            MapGenerator fewSmall = Map(maps, "FewSmallIslandsNearEdges", terrain, toolkit);
            MapGenerator[] oneBig = { Map(maps, "OneBigIslandNearMiddle0", terrain, toolkit), Map(maps, "OneBigIslandNearMiddle1", terrain, toolkit) };
            MapGenerator[] fourBig = { Map(maps, "FourBigIslandsNearEdges0", terrain, toolkit), Map(maps, "FourBigIslandsNearEdges1", terrain, toolkit) };

            GameObject mainGameObject = Build.Child(game, "MainGame");
            Build.Add<PhotonView>(mainGameObject).viewID = 990;
            MainGame mainGame = mainGameObject.AddComponent<MainGame>();
            Build.Unset(mainGame, "roomSettings");
            mainGame.gameTerrainToolkit = toolkit;
            mainGame.manySmallIslandsMap = manySmall;
            mainGame.fewBigIslandsNearMiddleMap = fewBig;
            mainGame.fewSmallIslandsNearEdgesMap = fewSmall;
            mainGame.oneBigIslandNearMiddleMap = oneBig;
            mainGame.fourBigIslandsNearEdgesMap = fourBig;
            mainGame.miniMapCamera = Build.Ref<Camera>(mainGame, "miniMapCamera", mainGameObject);
            mainGame.miniMapCamera.gameObject.tag = "MiniMapCamera";
            Build.Ref<MeshRenderer>(mainGame, "miniMapRenderer", mainGameObject);
            Build.Ref<MeshRenderer>(mainGame, "fakeWater", mainGameObject);
            mainGame.waves = new Material(Shader.Find("Diffuse"));
            mainGame.oceanBottom = new Material(Shader.Find("Diffuse"));
            mainGame.facebookConfig = new FacebookJSONConfig();

            // The tycoon GUI: the HUD, and GuiTycoon with its panels (found in its children by interface).
            GameObject ui = UiRoot();
            GameObject templates = Build.Child(ui, "Templates", false);
            GameObject hudObject = Build.Child(ui, "GuiTycoonHud", false);
            // The in-game menu popup wakes before the HUD, whose Start then clears its choice.
            GameObject menuObject = Build.Child(hudObject, "buttonMenu");
            UICustomPopupList menu = menuObject.AddComponent<UICustomPopupList>();
            GuiTycoonHud hud = hudObject.AddComponent<GuiTycoonHud>();
            Build.Set(hud, "buttonMenu", menu);
            // The HUD's prefabs (cloned per unit) are kept out of sight.
            Build.Ref<GuiBaseUnitLogo>(hud, "unitLogoPrefab", templates);
            Build.Ref<GuiUnitConstructingLabel>(hud, "unitConstructionPrefab", templates);
            Build.Ref<GuiBaseUnitBar>(hud, "unitSafetyBarPrefab", templates);
            Build.Ref<GuiBaseUnitBar>(hud, "unitReservoirBarPrefab", templates);
            Build.Ref<GuiBaseUnitBar>(hud, "unitBuildingProgressBarPrefab", templates);
            Build.Ref<GuiUnitMoveToLocation>(hud, "unitMoveToLocationPrefab", templates);
            Build.Label(Build.PopupRef(hud, "buttonMenu", hudObject, typeof(InGameMenu)).gameObject, "Label", GUIString.InGameMenu);
            GameObject miniMapObject = Build.Child(hudObject, "MiniMap");
            MiniMap miniMap = miniMapObject.AddComponent<MiniMap>();
            Build.Ref<MiniMapUnitMoveMarker>(miniMap, "unitMoveToPrefab", templates);

            GameObject tycoonObject = Build.Child(ui, "GuiTycoon", false);
            Type[] panels =
            {
                typeof(SeismicMiniGameGui), typeof(DrillingMiniGameGui), typeof(ProductionMiniGameGui), typeof(GuiUnitPanel),
                typeof(GuiEntityInfo), typeof(GuiPotential), typeof(GuiEstimatedPotential), typeof(GuiMessageValue),
                typeof(GuiLicenseStatus), typeof(GuiEndGameDebrief), typeof(GuiMessageButtonValue), typeof(GuiSafetyMaintenance),
                typeof(GuiMinigameStarter)
            };
            foreach (Type panel in panels)
            {
                GameObject panelObject = Build.Child(tycoonObject, panel.Name);
                Build.Add<UIPanel>(panelObject);
                Component c = panelObject.AddComponent(panel);
                if (c is GuiUnitPanel)
                {
                    Build.Set(c, "backgroundCollider", Build.Add<BoxCollider>(Build.Child(panelObject, "backgroundCollider")));
                }
                else if (c is GuiEndGameDebrief)
                {
                    Build.ButtonRef(c, "buttonNext", panelObject, GUIString.EndScreenNext);
                }
            }
            GameObject upgrades = Build.Child(tycoonObject, "Upgrades");
            GameObject upgrade = Build.Child(upgrades, "GuiUpgrade");
            Build.Add<UIPanel>(upgrade);
            upgrade.AddComponent<GuiUpgrade>();
            tycoonObject.AddComponent<GuiTycoon>();
            Modal(ui);

            // Woken in the order the code leans on: HUD and GUI register with GuiLocator, then the match.
            hudObject.SetActive(true);
            tycoonObject.SetActive(true);
            rig.SetActive(true);
            game.SetActive(true);
        }

        private static MapGenerator Map(GameObject parent, string name, Terrain terrain, TerrainToolkit toolkit)
        {
            GameObject go = Build.Child(parent, name);
            MapGenerator map = go.AddComponent<MapGenerator>();
            map.terrain = terrain;
            map.terrainToolkit = toolkit;
            return map;
        }
    }

    // A prefab's inspector bindings, made again for each copy: Awake runs the binding named by `key`
    // on the copy's own objects (a copied delegate would still point at the prefab's).
    public class AwakeBinding : MonoBehaviour
    {
        private static readonly Dictionary<string, Action<GameObject>> bindings = new Dictionary<string, Action<GameObject>>();

        public string key;

        public static void Add(GameObject prefab, string key, Action<GameObject> bind)
        {
            bindings[key] = bind;
            prefab.AddComponent<AwakeBinding>().key = key;
        }

        private void Awake()
        {
            Action<GameObject> bind;
            if (key != null && bindings.TryGetValue(key, out bind))
            {
                bind(gameObject);
            }
        }
    }
}
