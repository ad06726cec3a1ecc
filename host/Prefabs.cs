// The prefabs and assets that the code loads by name: Resources.Load ("Instantiate/<Type>" for the
// self-instantiating singletons, the localisation controller, the minigames, the ScriptableObject
// settings) and PhotonNetwork.Instantiate ("Network/...", "Reservoir"). Each is built once, as an asset,
// with the game's own classes and the values its features need.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        public static void RegisterAll()
        {
            // Localisation: the prefab asset LocalizationController.get loads.
            EngineHost.RegisterPrefab("Standard/EditMode/LocalizationController", LocalizationControllerAsset);

            // Resources/Instantiate/<Type>: SingletonInstantiatingMonoBehaviour<T>.Instance.
            Singleton<MainMenu>();
            Singleton<GuiLocator>();
            Singleton<LoadingController>();
            Singleton<EventManager>();
            Singleton<TournamentController>();
            Singleton<SettingsManager>();
            Singleton<GuiColorPicker>();
            EngineHost.RegisterPrefab("Instantiate/SoundController", SoundControllerAsset);
            EngineHost.RegisterPrefab("Instantiate/VideoPlayer", VideoPlayerAsset);
            EngineHost.RegisterPrefab("Instantiate/VideoPlayerGUI", VideoPlayerGuiAsset);
            EngineHost.RegisterPrefab("Instantiate/ServiceLocator", ServiceLocatorAsset);
            EngineHost.RegisterPrefab("Instantiate/PlayerColorController", PlayerColorControllerAsset);
            EngineHost.RegisterPrefab("Instantiate/SeismicMiniGameController", SeismicMiniGameControllerAsset);
            EngineHost.RegisterPrefab("Instantiate/Loadingbar", LoadingbarAsset);

            RegisterNetwork();
            RegisterGameAssets();
            RegisterEducationCenter();
        }

        // A prefab that is one object carrying the singleton's class.
        private static void Singleton<T>() where T : MonoBehaviour
        {
            string name = typeof(T).Name;
            EngineHost.RegisterPrefab("Instantiate/" + name, () =>
            {
                GameObject go = new GameObject(name);
                go.AddComponent<T>();
                return go;
            });
        }

        // ---------------------------------------------------------------- localisation

        private static UnityEngine.Object LocalizationControllerAsset()
        {
            const string language = "English";
            string[] textPaths = { "Strings" };

            GameObject go = new GameObject("LocalizationController");
            LocalizationController controller = go.AddComponent<LocalizationController>();

            GameObject languageObject = new GameObject(language);
            languageObject.transform.parent = go.transform;
            SingleLanguage english = languageObject.AddComponent<SingleLanguage>();
            english.language = language;
            english.audioClips = new List<AudioClip>();
            english.textAssets = new List<TextAsset>();
            english.texture2Ds = new List<Texture2D>();

            Build.Set(controller, "allLanguages", new SingleLanguage[] { english });
            Build.Set(controller, "currentLanguage", language);
            controller.languages = new string[] { language };
            controller.textPaths = textPaths;
            controller.texturePaths = new string[0];
            controller.audioPaths = new string[0];
            List<TextAsset> files = new List<TextAsset>();
            foreach (string path in textPaths)
            {
                TextAsset file = Resources.Load<TextAsset>("Localization/" + language + "/" + path);
                if (file != null)
                {
                    files.Add(file);
                }
                else
                {
                    Debug.LogError("Missing string table Resources/Localization/" + language + "/" + path + ".txt");
                }
            }
            controller.stringFiles = files.ToArray();
            return go;
        }

        // ---------------------------------------------------------------- Instantiate/<Type>

        private static UnityEngine.Object SoundControllerAsset()
        {
            GameObject go = new GameObject("SoundController");
            SoundController sound = go.AddComponent<SoundController>();
            string[] sources =
            {
                "levelSelectSource", "levelSelectAmbientSource", "tycoonSource", "musicSource", "menuSource",
                "productionGameAmbientSource", "productionGameEffectsSource", "voiceSource"
            };
            foreach (string field in sources)
            {
                AudioSource source = Build.Ref<AudioSource>(sound, field);
                source.playOnAwake = false;
            }
            GameObject voice = new GameObject("AudioVoiceController");
            voice.transform.parent = go.transform;
            AudioVoiceController voices = voice.AddComponent<AudioVoiceController>();
            SilentClips(sound);
            SilentClips(voices);
            // The music source starts with the globe's music, as the prefab has it.
            sound.musicSource.clip = sound.musicLevelSelect;
            return go;
        }

        // The sound assets are not here: each clip field gets a silent clip of a plausible length
        // (music two minutes, ambience one, effects and voice lines a few seconds).
        private static void SilentClips(Component owner)
        {
            const int frequency = 44100;
            foreach (System.Reflection.FieldInfo f in owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (f.FieldType != typeof(AudioClip) || f.GetValue(owner) != null)
                {
                    continue;
                }
                string n = f.Name.ToLowerInvariant();
                int seconds = n.StartsWith("music") ? 120 : (n.Contains("ambient") ? 60 : 3);
                f.SetValue(owner, AudioClip.Create(f.Name, frequency * seconds, 1, frequency, false));
            }
        }

        private static UnityEngine.Object VideoPlayerAsset()
        {
            GameObject go = new GameObject("VideoPlayer");
            go.AddComponent<AudioSource>().playOnAwake = false;
            go.AddComponent<VideoPlayer>();
            return go;
        }

        private static UnityEngine.Object VideoPlayerGuiAsset()
        {
            GameObject go = new GameObject("VideoPlayerGUI");
            UIWidget top = go.AddComponent<UIWidget>();
            VideoPlayerGUI gui = go.AddComponent<VideoPlayerGUI>();
            gui.topRect = top;
            gui.movieTexture = Build.Ref<UITexture>(gui, "movieTexture");
            return go;
        }

        // The video services chosen per platform (VideoPlayer.Awake), as type names.
        private static UnityEngine.Object ServiceLocatorAsset()
        {
            GameObject go = new GameObject("ServiceLocator");
            ServiceLocator locator = go.AddComponent<ServiceLocator>();
            List<ServiceInterfaceImplementationTypeNamePair> pairs = new List<ServiceInterfaceImplementationTypeNamePair>();
            pairs.Add(Pair(typeof(INonMobileVideoService), typeof(NonMobileVideoService)));
            pairs.Add(Pair(typeof(IWebVideoService), typeof(WebVideoService)));
            pairs.Add(Pair(typeof(IAndroidVideoService), typeof(AndroidVideoService)));
            pairs.Add(Pair(typeof(IIOsVideoService), typeof(IOsVideoService)));
            Build.Set(locator, "serviceImplementations", pairs);
            return go;
        }

        private static ServiceInterfaceImplementationTypeNamePair Pair(Type service, Type implementation)
        {
            ServiceInterfaceImplementationTypeNamePair pair = new ServiceInterfaceImplementationTypeNamePair();
            pair.serviceInterfaceTypeName = service.FullName;
            pair.serviceImplementationTypeName = implementation.FullName;
            return pair;
        }

        private static UnityEngine.Object PlayerColorControllerAsset()
        {
            GameObject go = new GameObject("PlayerColorController");
            PlayerColorController colors = go.AddComponent<PlayerColorController>();
            colors.availableColors = new PlayerColorController.PlayerColor[Data.PlayerColors.Length];
            for (int i = 0; i < Data.PlayerColors.Length; i++)
            {
                PlayerColorController.PlayerColor c = new PlayerColorController.PlayerColor();
                c.primaryColor = Data.PlayerColors[i];
                c.secondaryColor = Color.Lerp(Data.PlayerColors[i], Color.black, 0.4f);
                colors.availableColors[i] = c;
            }
            return go;
        }

        // The seismic minigame: its camera renders the survey layers into a texture the GUI shows.
        private static UnityEngine.Object SeismicMiniGameControllerAsset()
        {
            GameObject go = new GameObject("SeismicMiniGameController");
            go.AddComponent<TapRecognizer>();
            SeismicMiniGameController seismic = go.AddComponent<SeismicMiniGameController>();
            seismic.cam = Build.Ref<Camera>(seismic, "cam");
            seismic.gameTexture = new RenderTexture(512, 512, 16);
            seismic.cam.targetTexture = seismic.gameTexture;
            seismic.cam.orthographic = true;
            seismic.cam.orthographicSize = 5f;
            string[] layers = { "baseLayer", "lineLayer", "capsLayer", "trapLayer", "reservoirLayer", "CursorLayer" };
            float depth = 0f;
            foreach (string field in layers)
            {
                MeshRenderer layer = Build.Ref<MeshRenderer>(seismic, field, seismic.cam.gameObject);
                Build.Add<MeshFilter>(layer.gameObject);
                layer.transform.localPosition = new Vector3(0f, 0f, 10f - depth);
                layer.sharedMaterial = new Material(Shader.Find(field == "baseLayer" ? "Custom/SeismicSplat" : "Unlit/Transparent"));
                depth += 0.1f;
            }
            // The stage sits far below the map; the section fills the camera's 10 x 10 view, and taps
            // find their point on it (texture coordinates 0..1 across its face).
            go.transform.position = new Vector3(0f, -10000f, 0f);
            BoxCollider section = seismic.baseLayer.gameObject.AddComponent<BoxCollider>();
            section.size = new Vector3(10f, 10f, 0.01f);
            // The heat map camera turns around the heat map on its own pivot.
            GameObject heatmapCamera = Build.RefObject(seismic, "heatmapCamera", Build.Child(go, "HeatmapPivot"));
            Build.Add<Camera>(heatmapCamera).targetTexture = seismic.gameTexture;
            Build.RefObject(seismic, "heatmap");
            return go;
        }

        // The loading screen; it makes its own UI root (the canvas LoadingController destroys) in Awake.
        private static UnityEngine.Object LoadingbarAsset()
        {
            GameObject go = new GameObject("Loadingbar");
            go.AddComponent<Loadingbar>();
            return go;
        }

        // ---------------------------------------------------------------- education centre

        // The rows the education centre's pages (GuiShowPage) and tasks (GuiEduQuestions, GuiChoiceProgress)
        // copy into their tables: prefab assets the scene's inspector points at (not loaded by name by the
        // code; the paths are only the start's handles on them).
        public const string EduPath = "EduCenter/";

        private static void RegisterEducationCenter()
        {
            EngineHost.RegisterPrefab(EduPath + "HeaderLabel", () => PageLabel("HeaderLabel", null, 40));
            EngineHost.RegisterPrefab(EduPath + "TextLabel", () =>
            {
                GameObject go = PageLabel("TextLabel", null, 60);
                go.AddComponent<GuiOpenLabelLink>();
                return go;
            });
            EngineHost.RegisterPrefab(EduPath + "BoldTextLabel", () => PageLabel("BoldTextLabel", null, 30));
            EngineHost.RegisterPrefab(EduPath + "BodyListLabel", () => PageLabel("BodyListLabel", "NumberLabel", 30));
            EngineHost.RegisterPrefab(EduPath + "DoubleColumnLabel", () => PageLabel("DoubleColumnLabel", "2ndColumnLabel", 30));
            EngineHost.RegisterPrefab(EduPath + "ContentImageFooter", () => PageLabel("ContentImageFooter", null, 30));
            EngineHost.RegisterPrefab(EduPath + "ContentImage", ContentImageAsset);
            EngineHost.RegisterPrefab(EduPath + "ContentPadding", () => new GameObject("ContentPadding", typeof(UIWidget)));
            EngineHost.RegisterPrefab(EduPath + "SectionBreak", () => new GameObject("SectionBreak", typeof(UIWidget)));

            EngineHost.RegisterPrefab(EduPath + "QuestionLabel", () => new GameObject("QuestionLabel", typeof(UILabel)));
            EngineHost.RegisterPrefab(EduPath + "ChoiceWidget", ChoiceWidgetAsset);
            EngineHost.RegisterPrefab(EduPath + "FreetextWidget", FreetextWidgetAsset);
            EngineHost.RegisterPrefab(EduPath + "SubmitWidget", SubmitWidgetAsset);
            EngineHost.RegisterPrefab(EduPath + "ProgressDot", () => new GameObject("ProgressDot", typeof(UISprite)));
        }

        // A page row: a label of the row's height (the code sets the width) with a collider (sized to the
        // text once laid out), and the second label that list items and two-column rows fill.
        private static GameObject PageLabel(string name, string second, int height)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<UILabel>().height = height;
            go.AddComponent<BoxCollider>();
            if (second != null)
            {
                Build.Label(go, second, string.Empty).height = height;
            }
            return go;
        }

        // An image row: one texture for each layout (plain, with a header caption, with a footer), each
        // a button that opens the entry's link.
        private static UnityEngine.Object ContentImageAsset()
        {
            GameObject go = new GameObject("ContentImage");
            GuiPageImage image = go.AddComponent<GuiPageImage>();
            go.AddComponent<BoxCollider>();
            foreach (string field in new string[] { "uiImageTexture", "uiHeaderTexture", "uiFooterTexture" })
            {
                UITexture texture = Build.Ref<UITexture>(image, field);
                texture.gameObject.SetActive(false);
                texture.gameObject.AddComponent<UIButton>();
                if (field == "uiHeaderTexture")
                {
                    Build.Label(texture.gameObject, "Label", string.Empty);
                }
            }
            Build.Unset(image, "footerLabel");
            return go;
        }

        // A multiple-choice row: the toggles A, B and C, each with its letter and text.
        private static UnityEngine.Object ChoiceWidgetAsset()
        {
            GameObject go = new GameObject("ChoiceWidget");
            go.AddComponent<UIWidget>();
            GuiChoiceWidget choice = go.AddComponent<GuiChoiceWidget>();
            UIToggle[] toggles = new UIToggle[3];
            for (int i = 0; i < 3; i++)
            {
                string letter = ((char)('A' + i)).ToString();
                UIToggle toggle = Build.Toggle(Build.Add<UIToggle>(Build.Child(go, letter)), null);
                Build.Set(choice, "toggleCollider" + (i + 1), toggle.GetComponent<BoxCollider>());
                Build.Set(choice, "labelLetter" + (i + 1), Build.Label(toggle.gameObject, "Letter", string.Empty));
                Build.Set(choice, "labelText" + (i + 1), Build.Label(toggle.gameObject, "Text", string.Empty));
                toggles[i] = toggle;
            }
            Build.Set(choice, "toggles", toggles);
            return go;
        }

        // A free-text row: the answer input.
        private static UnityEngine.Object FreetextWidgetAsset()
        {
            GameObject go = new GameObject("FreetextWidget");
            go.AddComponent<UIWidget>();
            GuiFreetextWidget freetext = go.AddComponent<GuiFreetextWidget>();
            UIInput answer = Build.Input(Build.Add<UIInput>(Build.Child(go, "inputAnswer")), null);
            Build.Set(freetext, "startText", answer);
            Build.Set(freetext, "toggleCollider", answer.GetComponent<BoxCollider>());
            return go;
        }

        // The submit row: the student's name and e-mail, the teacher's e-mail and the send button.
        private static UnityEngine.Object SubmitWidgetAsset()
        {
            GameObject go = new GameObject("SubmitWidget");
            go.AddComponent<UIWidget>();
            GuiSubmitAnswerWidget submit = go.AddComponent<GuiSubmitAnswerWidget>();
            Build.Set(submit, "startStudentText", Build.Input(Build.Add<UIInput>(Build.Child(go, "inputStudentName")), null));
            Build.Set(submit, "startStudentEmail", Build.Input(Build.Add<UIInput>(Build.Child(go, "inputStudentEmail")), null));
            Build.Set(submit, "startTeacherEmail", Build.Input(Build.Add<UIInput>(Build.Child(go, "inputTeacherEmail")), null));
            UIButton send = Build.Button(go, "buttonSubmit", null);
            Build.Set(submit, "submitAnswerText", Build.Label(send.gameObject, "Label", string.Empty));
            Build.Set(submit, "toggleCollider", send.GetComponent<BoxCollider>());
            return go;
        }
    }
}
