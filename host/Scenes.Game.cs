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

        // The licence block prefab (LicenseMap.licenseMapPrefab, cloned per block): collider and overlay
        // meshes on the LicenseMap layer, the edge line, the centre point and the seismic data holder.
        private static GameObject LicensePrefab()
        {
            GameObject holder = Build.Root("LicensePrefab", false);
            GameObject go = Build.Child(holder, "License");
            // Layer 21: the layer LicenseMap.ProcessMap casts against to find the block under each point.
            go.layer = 21;
            Build.Add<MeshFilter>(go);
            Build.Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            Build.Add<MeshCollider>(go);
            License license = go.AddComponent<License>();
            GameObject edge = Build.Child(go, "Edge");
            Build.Add<MeshFilter>(edge);
            license.edgeRenderer = Build.Add<MeshRenderer>(edge);
            license.edgeRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            license.centerGameObject = Build.Child(go, "Center");
            SeismicLevelData data = go.AddComponent<SeismicLevelData>();
            Build.Unset(data, "license");
            return go;
        }

        // The globe's turn and tilt (degrees) that bring each location to face the camera (a northern one tilts
        // the globe's top towards it).
        private static readonly Vector2[] GlobeAngles =
        {
            new Vector2(-5f, -58f), new Vector2(-51f, -25f), new Vector2(-3f, -4f), new Vector2(90f, -25f), new Vector2(-110f, -5f)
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
                GameObject pin = Build.Child(earth, "Pin" + CampaignLocations[i]);
                Quaternion at = Quaternion.Inverse(Quaternion.Euler(0f, GlobeAngles[i].x, 0f) * Quaternion.Euler(GlobeAngles[i].y, 0f, 0f));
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
            // The info (objective, difficulty, Start) fades in when the toggle is on.
            GameObject info = Build.Child(markerObject, "Info");
            Build.Set(marker, "tweenAlpha", Build.Fader(info, false));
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
            // The tycoon camera rig: moved by keys, drag and pinch (found by name: TycoonMovementController.Instance).
            GameObject rig = Build.Root("TycoonController", false);
            Build.Add<DragRecognizer>(rig);
            Build.Add<PinchRecognizer>(rig);
            GameObject cameraObject = Build.Child(rig, "Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioListener>();
            // At the rig's point, whose height the controller keeps between its bounds (200..1000; it starts half way),
            // looking down at 50°.
            rig.transform.position = new Vector3(0f, 600f, 0f);
            cameraObject.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
            // The camera's view is measured on the terrain and the sea.
            rig.AddComponent<TycoonMovementController>().colliderLayer = LayerMask.GetMask("Terrain", "Water");
            // The point the tycoon camera looks at (found by name).
            Build.Root("TycoonCameraTarget");

            // The match's singletons (scene objects).
            GameObject game = Build.Root("Game", false);
            GameObject balanceObject = Build.Child(game, "GameBalance");
            GameBalance balance = balanceObject.AddComponent<GameBalance>();
            // The inspector's value that Awake leaves as it is: a pipe carries what the balance
            // table gives for it (40000 barrels a minute).
            balance.pipeCapacityPrMinute = 40000f;
            // The sea: flat water at height 0 with the reflection script, and the sun.
            Material waves = new Material(Shader.Find("FX/Water"));
            waves.name = "Waves";
            GameObject water = Build.Child(game, "Water");
            Build.Add<MeshFilter>(water);
            Build.Add<MeshRenderer>(water).sharedMaterial = waves;
            water.layer = LayerMask.NameToLayer("Water");
            water.AddComponent<Ocean>();
            Build.Add<BoxCollider>(water).size = new Vector3(20000f, 0.1f, 20000f);
            MirrorReflection reflection = water.AddComponent<MirrorReflection>();
            GameObject sunObject = Build.Child(game, "Sun");
            Light sun = sunObject.AddComponent<Light>();
            sun.type = LightType.Directional;
            GameObject weatherObject = Build.Child(game, "WeatherSystem");
            WeatherSystem weather = weatherObject.AddComponent<WeatherSystem>();
            // The storm's thunder, played on the weather object's own audio source.
            weatherObject.AddComponent<AudioSource>();
            weather.thunders = new AudioClip[] { AudioClip.Create("Thunder", 44100 * 3, 1, 44100, false) };
            weather.weatherSettings = Assets.WeatherSettings();
            weather.skyBox = new Material(Shader.Find("Skybox/Blended"));
            weather.skyBox.name = "SkyboxBlended";
            weather.waves = waves;
            weather.waveScript = reflection;
            weather.sunLight = sun;
            weather.rainyRain = Build.Add<ParticleSystem>(Build.Child(weatherObject, "RainyRain", false));
            weather.stormyRain = Build.Add<ParticleSystem>(Build.Child(weatherObject, "StormyRain", false));
            // The scene's lighting settings: the blended skybox that WeatherSystem fades.
            RenderSettings.skybox = weather.skyBox;
            RenderSettings.fog = true;
            // The pipe planner finds pipe routes with its own path seeker.
            GameObject pipes = Build.Child(game, "OilPipeController");
            pipes.AddComponent<Seeker>();
            pipes.AddComponent<OilPipeController>();
            ProductionMinigame(game);
            Build.Child(game, "TimeCalendar").AddComponent<TimeCalendar>();
            Build.Child(game, "GameStatistics").AddComponent<GameStatistics>();
            // Line of sight: a fog texture over the map, drawn by its own renderer; losTex is the sight disc.
            GameObject los = Build.Child(game, "LineOfSight");
            Build.Add<MeshFilter>(los);
            Build.Add<MeshRenderer>(los).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            los.AddComponent<LineOfSight>().losTex = Assets.SightDisc(32);
            // The drill minigame's controller, with the receiver the drill reports its spending through.
            GameObject drillMiniGame = Build.Child(game, "DrillMiniGameController");
            drillMiniGame.AddComponent<DrillMiniGameController>();
            drillMiniGame.AddComponent<DrillGameResultReceiver>();
            // The drill sounds: start, loop, stop and out-of-bounds per player (two), and the join sound.
            GameObject drillSounds = Build.Child(drillMiniGame, "DrillGameSoundController");
            DrillGameSoundController.DrillSound[] drillers = new DrillGameSoundController.DrillSound[2];
            for (int i = 0; i < drillers.Length; i++)
            {
                GameObject p = Build.Child(drillSounds, "Player" + (i + 1));
                drillers[i].drillStart = Build.Child(p, "drillStart").AddComponent<AudioSource>();
                drillers[i].drillLoop = Build.Child(p, "drillLoop").AddComponent<AudioSource>();
                drillers[i].drillLoop.loop = true;
                drillers[i].drillStop = Build.Child(p, "drillStop").AddComponent<AudioSource>();
                drillers[i].outOfBounds = Build.Child(p, "outOfBounds").AddComponent<AudioSource>();
                drillers[i].currentSound = drillers[i].drillStart;
            }
            DrillGameSoundController sounds = drillSounds.AddComponent<DrillGameSoundController>();
            sounds.players = drillers;
            Build.Child(game, "MainGameFade").AddComponent<MainGameFade>();
            GameObject licenseObject = Build.Child(game, "LicenseMap");
            // The licence purchases go through RPCs on the licence map's own view.
            Build.Add<PhotonView>(licenseObject).viewID = 991;
            // The licence meshes are made in map coordinates (0..4000 from the terrain's corner).
            licenseObject.transform.position = new Vector3(-2000f, 0f, -2000f);
            LicenseMap licenseMap = licenseObject.AddComponent<LicenseMap>();
            licenseMap.overlayColors = new Color[] { new Color(1f, 1f, 1f, 0.2f), new Color(0.2f, 0.8f, 0.2f, 0.4f), new Color(0.9f, 0.2f, 0.2f, 0.4f) };
            licenseMap.licenses = new License[0];
            licenseMap.seismicData = new SeismicLevelData[0];
            licenseMap.licenseMapPrefab = LicensePrefab();
            Build.Unset(licenseMap, "lastPurchasedLicense");
            Build.Ref<MeshRenderer>(licenseMap, "licenseOverlay", licenseObject).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));

            // The camera's view on the map, a quad that the minimap camera sees.
            GameObject view = Build.Child(game, "CameraViewMapper");
            Mesh quad = new Mesh();
            quad.name = "CameraView";
            quad.vertices = new Vector3[] { new Vector3(1f, 0f, -1f), new Vector3(-1f, 0f, 1f), new Vector3(-1f, 0f, -1f), new Vector3(1f, 0f, 1f) };
            quad.triangles = new int[] { 0, 1, 3, 0, 2, 1 };
            Build.Add<MeshFilter>(view).sharedMesh = quad;
            Build.Add<MeshRenderer>(view).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            view.AddComponent<CameraViewMapper>();

            // The path finder the units move with.
            Build.Child(game, "A*").AddComponent<AstarPath>();

            // The terrain and the map generators per layout.
            GameObject terrainObject = Build.Child(game, "Terrain");
            Terrain terrain = terrainObject.AddComponent<Terrain>();
            terrain.terrainData = new TerrainData();
            // 4000 x 4000 around the origin (the code's map size), sea level at y 0: the flat sea bottom
            // (130 above the terrain's base) lies below it, the islands (raised by 150) above it.
            terrain.terrainData.heightmapResolution = 513;
            terrain.terrainData.size = new Vector3(4000f, 600f, 4000f);
            terrainObject.transform.position = new Vector3(-2000f, -140f, -2000f);
            terrainObject.layer = LayerMask.NameToLayer("Terrain");
            terrainObject.AddComponent<TerrainCollider>().terrainData = terrain.terrainData;
            TerrainToolkit toolkit = terrainObject.AddComponent<TerrainToolkit>();
            GameObject maps = Build.Child(game, "Maps");
            MapGenerator manySmall = Map(maps, "ManySmallIslands", terrain, toolkit, MapLayout.Anywhere, 0.6f, 200f, 500f);
            MapGenerator fewBig = Map(maps, "FewBigIslandsNearMiddle", terrain, toolkit, MapLayout.NearMiddle, 0.35f, 500f, 1000f);
            MapGenerator fewSmall = Map(maps, "FewSmallIslandsNearEdges", terrain, toolkit, MapLayout.NearEdges, 0.3f, 200f, 500f);
            MapGenerator[] oneBig =
            {
                Map(maps, "OneBigIslandNearMiddle0", terrain, toolkit, MapLayout.Middle, 1f, 1200f, 1600f),
                Map(maps, "OneBigIslandNearMiddle1", terrain, toolkit, MapLayout.NearEdges, 0.2f, 200f, 400f)
            };
            // Five passes: deep water only, then one big island near each edge.
            MapGenerator[] fourBig =
            {
                Map(maps, "FourBigIslandsNearEdges0", terrain, toolkit, MapLayout.NearMiddle, 0f, 200f, 500f),
                Map(maps, "FourBigIslandsNearEdges1", terrain, toolkit, MapLayout.EdgeTop, 1f, 600f, 900f),
                Map(maps, "FourBigIslandsNearEdges2", terrain, toolkit, MapLayout.EdgeBottom, 1f, 600f, 900f),
                Map(maps, "FourBigIslandsNearEdges3", terrain, toolkit, MapLayout.EdgeLeft, 1f, 600f, 900f),
                Map(maps, "FourBigIslandsNearEdges4", terrain, toolkit, MapLayout.EdgeRight, 1f, 600f, 900f)
            };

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
            // The minimap: its camera renders into a texture, snapshot once onto the minimap's quad.
            mainGame.miniMapCamera.targetTexture = new RenderTexture(256, 256, 16);
            mainGame.miniMapCamera.transform.position = new Vector3(0f, 3000f, 0f);
            mainGame.miniMapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            mainGame.miniMapCamera.orthographic = true;
            mainGame.miniMapCamera.orthographicSize = 2000f;
            Build.Ref<MeshRenderer>(mainGame, "miniMapRenderer", mainGameObject).sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            // A flat water plane shown only for that snapshot.
            MeshRenderer fakeWater = Build.Ref<MeshRenderer>(mainGame, "fakeWater", mainGameObject);
            fakeWater.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            fakeWater.gameObject.SetActive(false);
            mainGame.waves = waves;
            mainGame.oceanBottom = new Material(Shader.Find("Diffuse"));
            mainGame.facebookConfig = new FacebookJSONConfig();

            // The tycoon GUI: the HUD, and GuiTycoon with its panels (found in its children by interface).
            GameObject ui = UiRoot();
            // The tycoon HUD's markers find their UI camera by its tag.
            ui.transform.Find("Camera").gameObject.tag = "MainGameUiCamera";
            GameObject templates = Build.Child(ui, "Templates", false);
            GameObject hudObject = Build.Child(ui, "GuiTycoonHud", false);
            // The in-game menu popup wakes before the HUD, whose Start then clears its choice.
            GameObject menuObject = Build.Child(hudObject, "buttonMenu");
            UICustomPopupList menu = menuObject.AddComponent<UICustomPopupList>();
            GuiTycoonHud hud = hudObject.AddComponent<GuiTycoonHud>();
            Build.Set(hud, "buttonMenu", menu);
            // The HUD's prefabs (cloned per unit) are kept out of sight.
            GuiBaseUnitLogo logo = Build.Ref<GuiBaseUnitLogo>(hud, "unitLogoPrefab", templates);
            Build.Add<UIPanel>(logo.gameObject);
            // Where the logo floats over each kind of unit.
            List<GuiBaseUnitLogo.UnitLogoPosition> logoPositions = new List<GuiBaseUnitLogo.UnitLogoPosition>();
            foreach (UnitType unitType in Enum.GetValues(typeof(UnitType)))
            {
                GuiBaseUnitLogo.UnitLogoPosition position = new GuiBaseUnitLogo.UnitLogoPosition();
                position.type = unitType;
                position.worldOffset = new Vector3(0f, unitType == UnitType.MainBase ? 120f : 60f, 0f);
                logoPositions.Add(position);
            }
            Build.Set(logo, "unitLogoPositions", logoPositions.ToArray());
            Build.Ref<GuiUnitConstructingLabel>(hud, "unitConstructionPrefab", templates);
            // The bars over units carry their slider; the move marker pops with a scale tween.
            foreach (string bar in new string[] { "unitSafetyBarPrefab", "unitReservoirBarPrefab", "unitBuildingProgressBarPrefab" })
            {
                Build.Add<UISlider>(Build.Child(Build.Ref<GuiBaseUnitBar>(hud, bar, templates).gameObject, "slider"));
            }
            GuiUnitMoveToLocation moveTo = Build.Ref<GuiUnitMoveToLocation>(hud, "unitMoveToLocationPrefab", templates);
            Build.Add<UIWidget>(moveTo.gameObject);
            Build.Add<TweenScale>(moveTo.gameObject).enabled = false;
            Build.Label(Build.PopupRef(hud, "buttonMenu", hudObject, typeof(InGameMenu)).gameObject, "Label", GUIString.InGameMenu);
            // The player's own figures, and the leaderboard: one row per player slot (a name label
            // carrying its oil label and bar), shown as players report, sorted by the grid.
            Build.Ref<UILabel>(hud, "labelBalance", hudObject);
            Build.Ref<UILabel>(hud, "labelROI", hudObject);
            Build.Ref<UILabel>(hud, "labelOilReceived", hudObject);
            Build.Ref<UILabel>(hud, "labelTime", hudObject);
            GameObject leaderboard = Build.Child(hudObject, "Leaderboard");
            Build.Ref<UISprite>(hud, "leaderboardBg", leaderboard);
            UIGrid grid = Build.Ref<UIGrid>(hud, "leaderboardGrid", leaderboard);
            grid.gameObject.SetActive(false);
            UILabel[] names = new UILabel[4];
            UILabel[] oils = new UILabel[4];
            RangeBar[] bars = new RangeBar[4];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = Build.Label(grid.gameObject, "player" + i, string.Empty);
                names[i].gameObject.SetActive(false);
                oils[i] = Build.Label(names[i].gameObject, "labelOil", string.Empty);
                bars[i] = Build.Child(names[i].gameObject, "oilRangeBar").AddComponent<RangeBar>();
            }
            Build.Set(hud, "labelPlayerNames", names);
            Build.Set(hud, "labelOil", oils);
            Build.Set(hud, "oilRangeBars", bars);
            Build.Ref<UISprite>(hud, "playerLogo", leaderboard);
            MiniMap miniMap = Build.Ref<MiniMap>(hud, "miniMap", hudObject);
            miniMap.gameObject.name = "MiniMap";
            MiniMapUnitMoveMarker marker = Build.Ref<MiniMapUnitMoveMarker>(miniMap, "unitMoveToPrefab", templates);
            Build.Add<UIWidget>(marker.gameObject);
            Build.Add<TweenScale>(marker.gameObject).enabled = false;
            // A tap on the minimap finds its point on the terrain or the sea.
            miniMap.colliderLayer = LayerMask.GetMask("Terrain", "Water");
            // Tap, drag and long press reach it through its picture's collider: MiniMap measures a touch from the
            // screen's lower-left corner past its border (11, 10 pixels) over the texture's drawn size (half of
            // its 256 here, the widget's pivot being its centre), so the collider covers screen pixels 11..139
            // across and 10..138 up (72 pixels a UI camera unit on a 1280 x 720 screen).
            UITexture mapTexture = Build.Ref<UITexture>(miniMap, "minimapTexture", miniMap.gameObject);
            mapTexture.gameObject.name = "MapTexture";
            mapTexture.width = mapTexture.height = 256;
            mapTexture.transform.localPosition = new Vector3((11f - 640f) / 72f, (10f - 360f) / 72f, 1f);
            BoxCollider mapBox = Build.Add<BoxCollider>(mapTexture.gameObject);
            mapBox.size = new Vector3(128f / 72f, 128f / 72f, 0.01f);
            mapBox.center = mapBox.size * 0.5f;
            Build.Add<TapRecognizer>(miniMap.gameObject);
            Build.Add<DragRecognizer>(miniMap.gameObject);
            Build.Add<LongPressRecognizer>(miniMap.gameObject);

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
                    // The popup fades in and out as a whole (its X too).
                    Build.Set(c, "tweenAlpha", Build.Fader(panelObject, false));
                }
                else if (c is GuiMessageButtonValue)
                {
                    // The template of the unit popup's side panels (GuiTycoon.CreateNewPanel): its icon
                    // button (moved to the popup's grid) opens and closes the panel, the parent of
                    // the panel's background widget.
                    UIWidget background = Build.Add<UIWidget>(Build.Child(panelObject, "background"));
                    UIButton tab = Build.Button(panelObject, "panelButton", null);
                    GuiPanelButton panelButton = tab.gameObject.AddComponent<GuiPanelButton>();
                    Build.Set(panelButton, "panelWidget", background);
                    // Its icon (the sprite SetPanelType gives it) is what tells the tabs apart.
                    Build.Add<UISprite>(tab.gameObject);
                    tab.gameObject.AddComponent<PanelIcon>();
                    // The drilling-unit availability (cool-down fill) shown on the rig purchase panels.
                    AvailabilityGUI availability = Build.Ref<AvailabilityGUI>(c, "availabilityGui", panelObject);
                    Build.Ref<UISprite>(availability, "availabilitySprite", availability.gameObject);
                }
                else if (c is DrillingMiniGameGui)
                {
                    // The close button quits the round (DrillingMiniGameGui.CloseButtonPushed).
                    GameObject close = Build.RefObject(c, "closeGameButton", panelObject);
                    Build.OnClick(Build.Add<UIButton>(close), ((DrillingMiniGameGui)c).CloseButtonPushed);
                    // The knowledge-base button opens the Drilling subject (the third).
                    UIButton knowledge = Build.ButtonRef(c, "knowledgeBaseButton", panelObject, ELocalizeKey.KnowledgeBase);
                    Build.Set(knowledge.gameObject.AddComponent<GuiOpenKnowledgeBase>(), "knowledgeBaseIndex", 2);
                }
                else if (c is ProductionMiniGameGui)
                {
                    // The production window: its buttons play their attention animations, the start/stop
                    // button carries its caption, the moving slider its thumb.
                    foreach (string button in new string[] { "buttonStartGame", "buttonStart", "buttonProceed", "buttonClose", "buttonViewVideo" })
                    {
                        Build.Add<Animation>(Build.Ref<UIButton>(c, button, panelObject).gameObject);
                    }
                    Build.Label(Build.Get<UIButton>(c, "buttonStart").gameObject, "Label", string.Empty);
                    UISlider moving = Build.Ref<UISlider>(c, "gameSliderMovingValue", panelObject);
                    moving.thumb = Build.Child(moving.gameObject, "Thumb").transform;
                    // The pump-rate slider, set by a press or drag along it: 400 x 40 UI units at 1/72 scale,
                    // screen pixels 440..840 across at 160 up (1280 x 720).
                    UISlider rate = Build.Ref<UISlider>(c, "gameSlider", panelObject);
                    UIWidget rateWidget = Build.Add<UIWidget>(rate.gameObject);
                    rateWidget.width = 400;
                    rateWidget.height = 40;
                    rate.transform.localPosition = new Vector3(0f, -200f / 72f, 1f);
                    rate.transform.localScale = Vector3.one / 72f;
                    Build.Add<BoxCollider>(rate.gameObject).size = new Vector3(400f, 40f, 1f);
                }
                else if (c is SeismicMiniGameGui)
                {
                    SeismicGui((SeismicMiniGameGui)c);
                }
                else if (c is GuiEndGameDebrief)
                {
                    EndGameDebrief((GuiEndGameDebrief)c);
                }
            }
            GameObject upgrades = Build.Child(tycoonObject, "Upgrades");
            GameObject upgrade = Build.Child(upgrades, "GuiUpgrade");
            Build.Add<UIPanel>(upgrade);
            upgrade.AddComponent<GuiUpgrade>();
            tycoonObject.AddComponent<GuiTycoon>();
            // The in-game menu's confirmations (exit to the main menu) and its knowledge base.
            Build.Set(hud, "modalMessage", Modal(ui));
            KnowledgeBase(ui).gameObject.SetActive(true);

            // Woken in the order the code leans on: HUD and GUI register with GuiLocator, then the match.
            hudObject.SetActive(true);
            tycoonObject.SetActive(true);
            rig.SetActive(true);
            game.SetActive(true);
        }

        // The end-of-game debrief: the first view (headline, score, advisor's message, the local player's
        // time, balance, oil and ROI, and Next), then the stats view (its headline, one label per player
        // slot, the oil or ROI graph, and the buttons: main menu, highscore, challenge, share). The
        // captions are set by MainGame (SetButtonTexts).
        private static void EndGameDebrief(GuiEndGameDebrief gui)
        {
            GameObject go = gui.gameObject;
            GameObject first = Build.Ref<UISprite>(gui, "firstViewMain", go).gameObject;
            foreach (string label in new string[] { "labelHeadline", "labelScore", "labelMessage", "labelTime", "labelBalance", "labelOil", "labelROI" })
            {
                Build.Ref<UILabel>(gui, label, first);
            }
            Build.ButtonRef(gui, "buttonNext", first, GUIString.EndScreenNext);
            GameObject stats = Build.Ref<UISprite>(gui, "secondViewStats", go).gameObject;
            Build.Ref<UILabel>(gui, "labelStatsHeadline", stats);
            UILabel[] players = new UILabel[4];
            for (int i = 0; i < players.Length; i++)
            {
                players[i] = Build.Label(stats, "labelPlayer" + i, string.Empty);
            }
            Build.Set(gui, "labelPlayers", players);
            Build.Ref<WMG_Axis_Graph>(gui, "theGraph", stats);
            foreach (string button in new string[] { "buttonGoToMainMenu", "buttonPostMyHighscore", "buttonChallengeAFriend", "buttonShareOnFacebook" })
            {
                Build.ButtonRef(gui, button, stats, string.Empty);
            }
        }

        // The seismic minigame's window: its buttons play their attention animations, the white flash
        // is a sprite, and the game texture (where the seismic camera's picture is shown) takes taps
        // through its collider, measured from its lower-left corner: an 8 x 8 square in the middle of
        // the UI camera's view (screen pixels 352..928 across, 72..648 up on a 1280 x 720 screen).
        private static void SeismicGui(SeismicMiniGameGui gui)
        {
            GameObject go = gui.gameObject;
            foreach (string button in new string[] { "buttonLoadData", "buttonPlayMovie", "buttonAnalyze", "buttonAdvice",
                "buttonResetClicked", "buttonClose", "buttonPlusClicked", "buttonMinusClicked", "buttonAccept", "fakeAdviceButton" })
            {
                Build.Add<Animation>(Build.Ref<UIButton>(gui, button, go).gameObject);
            }
            Build.Set(gui, "animateAdviseButtons", new Animation[] { Build.Get<UIButton>(gui, "buttonAdvice").GetComponent<Animation>() });
            Build.Add<UISprite>(Build.Ref<TweenAlpha>(gui, "tweenFade", go).gameObject);
            UITexture texture = Build.Ref<UITexture>(gui, "gameTexture", go);
            texture.gameObject.name = "gameTexture";
            texture.transform.localPosition = new Vector3(-4f, -4f, 1f);
            BoxCollider box = Build.Add<BoxCollider>(texture.gameObject);
            box.size = new Vector3(8f, 8f, 0.01f);
            box.center = new Vector3(4f, 4f, 0f);
        }

        // Where a map generator may put islands: the four start corners (bases, BasePlayer.spawnPositions)
        // stay open sea on every layout; the rest of each layout's safe area keeps islands off a part
        // of the map. Map coordinates run 0..4000 from the terrain's corner.
        private enum MapLayout { Anywhere, NearMiddle, NearEdges, Middle, EdgeTop, EdgeBottom, EdgeLeft, EdgeRight }

        private static Bounds Area(float minX, float minZ, float maxX, float maxZ)
        {
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(minX, -5f, minZ), new Vector3(maxX, 5f, maxZ));
            return b;
        }

        private static Bounds[] SafeAreas(MapLayout layout)
        {
            const float s = 4000f;
            List<Bounds> list = new List<Bounds>
            {
                Area(0f, 0f, 800f, 800f), Area(s - 800f, 0f, s, 800f), Area(0f, s - 800f, 800f, s), Area(s - 800f, s - 800f, s, s)
            };
            switch (layout)
            {
                case MapLayout.NearMiddle:
                    list.Add(Area(0f, 0f, s, 500f));
                    list.Add(Area(0f, s - 500f, s, s));
                    list.Add(Area(0f, 0f, 500f, s));
                    list.Add(Area(s - 500f, 0f, s, s));
                    break;
                case MapLayout.NearEdges:
                    list.Add(Area(1300f, 1300f, s - 1300f, s - 1300f));
                    break;
                case MapLayout.Middle:
                    list.Add(Area(0f, 0f, s, 1100f));
                    list.Add(Area(0f, s - 1100f, s, s));
                    list.Add(Area(0f, 0f, 1100f, s));
                    list.Add(Area(s - 1100f, 0f, s, s));
                    break;
                case MapLayout.EdgeTop:
                    list.Add(Area(0f, 0f, s, 2900f));
                    break;
                case MapLayout.EdgeBottom:
                    list.Add(Area(0f, 1100f, s, s));
                    break;
                case MapLayout.EdgeLeft:
                    list.Add(Area(1100f, 0f, s, s));
                    break;
                case MapLayout.EdgeRight:
                    list.Add(Area(0f, 0f, 2900f, s));
                    break;
            }
            return list.ToArray();
        }

        private static MapGenerator Map(GameObject parent, string name, Terrain terrain, TerrainToolkit toolkit, MapLayout layout,
            float islandRatio, float islandMin, float islandMax)
        {
            GameObject go = Build.Child(parent, name);
            // The generator's voronoi points are local to the map: it sits at the terrain's corner.
            go.transform.position = terrain.transform.position;
            MapGenerator map = go.AddComponent<MapGenerator>();
            map.terrain = terrain;
            map.terrainToolkit = toolkit;
            map.sizeX = 4000;
            map.sizeZ = 4000;
            map.islandRatio = islandRatio;
            map.islandMinSizeXRanges = new Vector4(islandMin * 0.75f, islandMin, islandMax * 0.75f, islandMax);
            map.islandMinSizeZRanges = map.islandMinSizeXRanges;
            map.safeAreaBounds = SafeAreas(layout);
            // Deep water keeps off the start corners and is spread over the four quarters in turn.
            map.deepWaterSafeAreaBounds = SafeAreas(MapLayout.Anywhere);
            map.deepWaterBounds = new Bounds[]
            {
                Area(0f, 0f, 2000f, 2000f), Area(2000f, 0f, 4000f, 2000f), Area(2000f, 2000f, 4000f, 4000f), Area(0f, 2000f, 2000f, 4000f)
            };
            return map;
        }

        // The production minigame's stage, out of sight below the map: the controller with its audio,
        // the pumping pipes, the heat map and the camera (on a look-at pivot, with its vignetting)
        // that renders into the minigame panel's texture.
        private static void ProductionMinigame(GameObject game)
        {
            GameObject production = Build.Child(game, "ProductionGameController", false);
            production.transform.position = new Vector3(0f, -5000f, 0f);
            production.AddComponent<ProductionGameAudioController>();
            GameObject pipes = Build.Child(production, "Pipes");
            PumpingPibeController pipeController = pipes.AddComponent<PumpingPibeController>();
            Build.Ref<Transform>(pipeController, "leftPibeAnimator");
            Build.Ref<Transform>(pipeController, "rightPibeAnimator");
            Build.Ref<ParticleSystem>(pipeController, "bubblesRight");
            Build.Ref<ParticleSystem>(pipeController, "bubblesLeft");
            Build.Ref<ParticleSystem>(pipeController, "waterBurst");
            GameObject heat = Build.Child(production, "Heatmap");
            Build.Add<MeshFilter>(heat);
            Build.Add<MeshRenderer>(heat).sharedMaterial = new Material(Shader.Find("Custom/Heatmap"));
            heat.AddComponent<Heatmap>();
            GameObject lookAt = Build.Child(production, "CameraLookAt");
            GameObject cameraObject = Build.Child(lookAt, "ProductionCamera");
            cameraObject.AddComponent<Camera>();
            Build.Child(cameraObject, "Vignetting").AddComponent<Vignetting>();
            cameraObject.AddComponent<ProductionGameCameraController>();
            production.AddComponent<ProductionGameController>();
            production.SetActive(true);
        }
    }

    // The text screen's picture of a popup tab's icon: the tab is called by the icon the code gives
    // it (GuiPanelButton.SetPanelType: btn_oiltanker, btn_satellite_link...; the safety tab's
    // follows the rig's safety level, btn_sm_high...), so `show` lists it and `click` picks it by
    // what the player sees on it. An open tab shows its pressed icon and keeps its name.
    public class PanelIcon : MonoBehaviour
    {
        private void LateUpdate()
        {
            UIButton button = GetComponent<UIButton>();
            string icon = button.normalSprite;
            if (!string.IsNullOrEmpty(icon) && icon != button.pressedSprite && icon != gameObject.name)
            {
                gameObject.name = icon;
            }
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
