/*
 * Manages localized text, texture and audio assets stored under Resources/Localization/<language>/
 * and switches between languages at runtime. A single instance is loaded lazily from Resources by
 * the static get property. In the editor, BuildPathLists scans the folders into path arrays, and
 * BuildPathDictionary turns them into per-language name-to-path tables. ChangeLanguage then feeds
 * the chosen language's strings into Local, and the getters resolve names through the tables. When
 * an asset is missing in the current language, the getters load English from the same relative
 * path instead.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class LocalizationController : MonoBehaviour
{
	/// <summary>
	/// Used as the default currentLanguage, as the retry language for failed lookups, and as the
	/// language tag for SingleLanguage text assets passed to Local.
	/// </summary>
	const string fallbackLanguage = "English";

	[SerializeField]
	private SingleLanguage[] allLanguages;
	private SingleLanguage singleLanguage;
	/// <summary>
	/// These arrays are filled by BuildPathLists in the editor and stay serialized, so a player
	/// build uses the saved lists rather than scanning directories.
	/// </summary>
	[HideInInspector]
	public string[] languages;
	[HideInInspector]
	public string[] textPaths;
	[HideInInspector]
	public string[] texturePaths;
	[HideInInspector]
	public string[] audioPaths;
	[SerializeField]
	private string currentLanguage = fallbackLanguage;
	/// <summary>
	/// Extra string files that are reloaded by name from the active language's folder on every
	/// language change.
	/// </summary>
	public TextAsset[] stringFiles = new TextAsset[0];
	/// <summary>
	/// Each table maps a language to a dictionary from bare file name to the path relative to that
	/// language's folder.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> textTables;
	private Dictionary<string, Dictionary<string, string>> textureTables;
	private Dictionary<string, Dictionary<string, string>> audioTables;
	private static LocalizationController instance = null;

	/// <summary>
	/// The three indexers ignore the passed asset's own content and return the asset with the same
	/// name for the current language, or null.
	/// </summary>
	public TextAsset this[TextAsset text]
	{
		get
		{
			if (text != null)
			{
				TextAsset t = GetTextAssetByName(text.name);
				if (t)
					return t;
			}
			return null;
		}
	}
	public Texture2D this[Texture2D texture]
	{
		get
		{
			if (texture != null)
			{
				Texture2D t = GetTexture2DByName(texture.name);
				if (t)
					return t;
			}
			return null;
		}
	}
	public AudioClip this[AudioClip clip]
	{
		get
		{
			if (clip != null)
			{
				AudioClip a = GetAudioClipByName(clip.name);
				if (a)
					return a;
			}
			return null;
		}
	}

	public static string SystemLanguage
	{
		get
		{
			// Takes the first word of the culture's English name, so "English (United States)"
			// gives "English", matching the folder naming.
			return CultureInfo.CurrentCulture.EnglishName.Split(' ')[0];
		}
	}
	/// <summary>
	/// The setter goes through ChangeLanguage, so a name missing from allLanguages only logs a
	/// warning and leaves the language unchanged.
	/// </summary>
	public static string CurrentLanguage { get { return get.currentLanguage; } set { get.ChangeLanguage(value); } }
	public static LocalizationController get
	{
		get
		{
			// If loading fails, instance stays null and the next access tries again.
			if (instance == null)
			{
				instance = Resources.Load("Standard/EditMode/LocalizationController", typeof(LocalizationController)) as LocalizationController;

				if (instance == null)
				{
					Debug.LogError("LocalizationController was null at \"Standard/EditMode/LocalizationController\"");
					return null;
				}

				// In the editor the folders are rescanned on first access, so newly added files
				// are picked up without rebuilding the lists by hand.
				if (Application.isEditor)
					instance.BuildPathLists();

				instance.BuildPathDictionary();
				// Applies the serialized currentLanguage so Local holds its strings before any
				// caller uses the instance.
				instance.ChangeLanguage(instance.currentLanguage, instance.currentLanguage);
			}
			return instance;
		}
	}
	/// <summary>
	/// Has no body; calling it through get has no effect beyond the lazy load that get performs.
	/// </summary>
	public void Touch() { }
	
	/// <summary>
	/// Does not trigger loading, unlike get.
	/// </summary>
	public static bool Present()
	{
		return instance != null;
	}
	#region Text Assets
	void Awake()
	{
	}
	

    /// <summary>
    /// Only changes the name used for table lookups; PlayerPrefs, singleLanguage and the strings
    /// held by Local keep their previous values.
    /// </summary>
    public void ForceLanguage(string languageName)
    {
        currentLanguage = languageName;
    }

    public void ChangeLanguage(string language)
    {
        ChangeLanguage(language, language);
    }

	/// <summary>
	/// voiceLanguage is only written to the log; the text language alone picks the SingleLanguage.
	/// </summary>
	public void ChangeLanguage(string textLanguage, string voiceLanguage)
	{
        Debug.Log("ChangeLanguage:" + textLanguage + " / " + voiceLanguage);

        // If the language doesn't exist as a SingleLanguage, then just return
        SingleLanguage _single = null;
        for (int i = 0; i < allLanguages.Length; ++i)
        {
            if (allLanguages[i].language == textLanguage)
            {
                _single = allLanguages[i];
                break;
            }
        }

        if (_single == null)
        {
            Debug.LogWarning(string.Format("Could not find {0} as it wasn't in allLanguages", textLanguage));
            return;
        }

		if (_single.language == textLanguage || (textTables.ContainsKey(textLanguage) && textureTables.ContainsKey(textLanguage) && audioTables.ContainsKey(textLanguage)))
		{
            ChangeLanguage(_single);
		}
		else
		{
			Debug.LogWarning(string.Format("Could not change to {0} as it isn't supported", textLanguage));
		}
	}

    /// <summary>
    /// The order matters: Local is reinitialized before any strings are added. The SingleLanguage
    /// assets go in first, followed by stringFiles, all of them added on top.
    /// </summary>
    private void ChangeLanguage(SingleLanguage language)
    {
        PlayerPrefs.SetString("CurrentTextLanguage", language.language);
        currentLanguage = language.language;
        singleLanguage = language;

        Local.InitLocalization();

        foreach (Texture2D item in language.texture2Ds)
        {
            Local.LoadTextureAdditive(item);
        }
        foreach (TextAsset item in language.textAssets)
        {
            Local.LoadStringsAdditive(item, fallbackLanguage, false);
        }

        // Every name in the current table is tried with the current language's tag, and any other
        // name gets the fallback tag. GetTextAssetByName still falls back to the English file if
        // the localized file does not load.
        foreach (TextAsset item in stringFiles)
        {
            if (item != null && textTables.ContainsKey(currentLanguage))
            {
                if (textTables[currentLanguage].ContainsKey(item.name))
                {
                    TextAsset _textAsset = GetTextAssetByName(item.name);
                    Local.LoadStringsAdditive(_textAsset, currentLanguage, false);
                }
                else
                {
                    Debug.LogWarning(string.Format("{1} doesn't exist for current language ({0})", currentLanguage, item.name));
                    TextAsset _textAsset = GetTextAssetByName(item.name);
                    Local.LoadStringsAdditive(_textAsset, fallbackLanguage, false);
                }
            }
        }
    }
    #endregion
	#region Path Lists
	[ContextMenu("Build Path Lists")]
	public void BuildPathLists()
	{
		// Each subdirectory of Resources/Localization becomes a language, keeping just its folder
		// name as returned by Utilities.GetDirectoryName.
		languages = Directory.GetDirectories(Application.dataPath + "/Resources/Localization/");
		for (int i = 0; i < languages.Length; i++)
		{
			languages[i] = Utilities.GetDirectoryName(languages[i]);
		}
		
		List<string> foundTextPaths = new List<string>();
		foreach (string language in languages)
		{
			FindPathsTo<TextAsset>(Application.dataPath + "/Resources/Localization/" + language, ref foundTextPaths);
		}
		textPaths = foundTextPaths.ToArray();
		
		List<string> foundTexturePaths = new List<string>();
		foreach (string language in languages)
		{
			FindPathsTo<Texture2D>(Application.dataPath + "/Resources/Localization/" + language, ref foundTexturePaths);
		}
		texturePaths = foundTexturePaths.ToArray();
		
		List<string> foundAudioPaths = new List<string>();
		foreach (string language in languages)
		{
			FindPathsTo<AudioClip>(Application.dataPath + "/Resources/Localization/" + language, ref foundAudioPaths);
		}
		audioPaths = foundAudioPaths.ToArray();
		
		// The dictionaries are rebuilt here, so they always match the freshly scanned arrays.
		BuildPathDictionary();
	}
	
	private void BuildPathDictionary()
	{
		textTables = new Dictionary<string, Dictionary<string, string>>();
		textureTables = new Dictionary<string, Dictionary<string, string>>();
		audioTables = new Dictionary<string, Dictionary<string, string>>();
		
		// Each language receives a table built from the same combined path list. Whether a file
		// exists for that language is only found out later, when LoadAsset tries to load it.
		foreach (string language in languages)
		{
			textTables.Add (language, GeneratePathsDictionary<TextAsset>(textPaths, language));
			textureTables.Add (language, GeneratePathsDictionary<Texture2D>(texturePaths, language));
			audioTables.Add (language, GeneratePathsDictionary<AudioClip>(audioPaths, language));
		}
	}
	private Dictionary<string, string> GeneratePathsDictionary<T>(string[] paths, string language) where T : Object
	{
		Dictionary<string, string> t = new Dictionary<string, string>();
		
		foreach (string c in paths)
		{
			// The key is the part after the last slash, so "UI/menu" gives "menu". A path with no
			// slash is kept as it is.
			string name = c.Remove(0, c.LastIndexOf("/") + 1);
			if (name != string.Empty)
			{
				// When two paths share a file name, the first one stays in the table and the later
				// one is only reported.
				if (!t.ContainsKey(name))
				{
					t.Add(name, c);
				}
				else
				{
					Debug.LogWarning(string.Format("The '{0}' path dictionary for '{1}' already contains a resource named '{2}'.\n Please rename the resource at '{0}/{3}'",
						language, typeof(T), name, c));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("Asset name was empty for {0} at {1}", typeof(T), "Localization/" + language + c));
			}
		}
		
		return t;
	}
	
	private void FindPathsTo<T>(string dir, ref List<string> pathList) where T : Object
	{
		// Recurses through dir and records each file that Resources.Load can load as T, so each of
		// the three scans keeps only its own asset type.
		string[] files = Directory.GetFiles(dir);
		foreach (string c in files)
		{
			string name = c.Replace(Application.dataPath + "/Resources/", string.Empty);
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				name = name.Replace("\\", "/");
			}
			if (name.IndexOf(".") != -1)
			{
				// A path like ".../Resources/Localization/Danish/UI/menu.txt" becomes
				// "Localization/Danish/UI/menu", the form Resources.Load expects.
				name = name.Substring(0, name.LastIndexOf(".")); //Remove extension from the file
			}
			
			T obj = Resources.Load(name, typeof(T)) as T;
			
			if (obj)
			{
				// These two removals turn "Localization/Danish/UI/menu" into "UI/menu", so the
				// same file in different languages produces one shared entry.
				name = name.Remove(0, name.IndexOf("/") + 1); //Remove localization/
				name = name.Remove(0, name.IndexOf("/") + 1); //Remove language/
				
				if (!pathList.Contains(name))
				{
					pathList.Add(name);
				}
			}
		}
		string[] folders = Directory.GetDirectories(dir);
		foreach (string f in folders)
		{
			FindPathsTo<T>(f, ref pathList);
		}
	}
	#endregion
	#region Asset Getters
	#region Texts
	/// <summary>
	/// Checks only the current language's table and never loads the asset or falls back to English.
	/// </summary>
	public bool HasTextAsset(string assetName)
	{
		if (textTables.ContainsKey(currentLanguage))
		{
			Dictionary<string, string> table = textTables[currentLanguage];
			if (table != null && table.ContainsKey(assetName))
			{
				return true;
			}
		}
		return false;
	}
	public TextAsset GetTextAssetByName(string assetName)
	{
		return GetTextAssetByName(assetName, currentLanguage, true);
	}
	/// <summary>
	/// Returns the asset only if the name is in the table and loads from that language's folder;
	/// every other case logs a warning and drops through to the fallback.
	/// </summary>
	private TextAsset GetTextAssetByName(string assetName, string language, bool fallback)
	{
		if (textTables.ContainsKey(language))
		{
			Dictionary<string, string> table = textTables[language];
			
			if (table != null)
			{
				if (table.ContainsKey(assetName))
				{
					TextAsset loaded = LoadAsset<TextAsset>(language, table[assetName]);
					if (loaded != null)
						return loaded;
				}
				else
				{
					Debug.LogWarning(string.Format("{0} not found in text table for the language ({1})", assetName, language));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("There doesn't exist a text table for the language ({0})", language));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("There are no entry for {0} in the test assets table", language));
		}

		// The retry passes fallback as false, so recursion is at most one level and English itself
		// is never retried.
		return (fallback && language != fallbackLanguage) ? GetTextAssetByName(assetName, fallbackLanguage, false) : null;
	}
	#endregion Texts
	#region Texture2D
	public bool HasTexture2D(string name)
	{
		if (textureTables.ContainsKey(currentLanguage))
		{
			var table = textureTables[currentLanguage];
			if (table != null && table.ContainsKey(name))
			{
				return true;
			}
		}
		return false;
	}

	public Texture2D GetTexture2DByName(string name)
	{
		return GetTexture2DByName(name, currentLanguage);
	}

	public Texture2D GetTexture2DByName(string name, string language)
	{
		return GetTexture2DByName(name, language, true);
	}

	/// <summary>
	/// Follows the same lookup and single English retry as GetTextAssetByName.
	/// </summary>
	private Texture2D GetTexture2DByName(string name, string language, bool fallback)
	{
		if (textureTables.ContainsKey(language))
		{
			var texture = textureTables[language];

			if (texture != null)
			{
				if (texture.ContainsKey(name))
				{
					Texture2D loaded = LoadAsset<Texture2D>(language, texture[name]);
					if (loaded != null)
						return loaded;
				}
				else
				{
					Debug.LogWarning(string.Format("{0} not found in texture table for the language ({1})", name, language));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("There doesn't exist a texture table for the language ({0})", language));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("There are no entry for {0} in the texture tables", language));
		}

		return (fallback && language != fallbackLanguage) ? GetTexture2DByName(name, fallbackLanguage, false) : null;
	}
	#endregion Textures
	#region AudioClips
	public bool HasAudioClip(string name)
	{
		if (audioTables.ContainsKey(currentLanguage))
		{
			var audio = audioTables[currentLanguage];
			if (audio != null && audio.ContainsKey(name))
			{
				return true;
			}
		}
		return false;
	}

	public AudioClip GetAudioClipByName(string audioName)
	{
		return GetAudioClipByName(audioName, currentLanguage);
	}

	public AudioClip GetAudioClipByName(string audioName, string language)
	{
		return GetAudioClipByName(audioName, language, true);
	}

	private AudioClip GetAudioClipByName(string audioName, string language, bool fallback)
	{
        // singleLanguage is checked first, whatever the language argument is, so clips listed in
        // the active SingleLanguage win over files in Resources.
        AudioClip _lookup = singleLanguage.GetAudioByName(audioName);
        if (_lookup != null) return _lookup;

        Debug.LogWarning("Didn't find audioName:"+audioName);

		if (audioTables.ContainsKey(language))
		{
			var audio = audioTables[language];
			
			if (audio != null)
			{
				if (audio.ContainsKey(audioName))
				{
					AudioClip loaded = LoadAsset<AudioClip>(language, audio[audioName]);
					if (loaded != null)
						return loaded;
				}
				else
				{
					Debug.LogWarning(string.Format("{0} not found in audio table for the language ({1})", audioName, language));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("There doesn't exist a audio table for the language ({0})", language));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("There are no entry for {0} in the audio tables", language));
		}
		
		// Unlike the text and texture versions, this retry also runs when language is already
		// English, so an English miss is looked up a second time.
		return fallback ? GetAudioClipByName(audioName, fallbackLanguage, false) : null;
	}
	#endregion AudioClips
	
	private T LoadAsset<T>(string language, string path) where T : Object
	{
		// A null result is logged and still returned, so callers must check it.
		T t = Resources.Load("Localization/" + language + "/" + path, typeof(T)) as T;
		
		if (t == null || t.name == string.Empty)
		{
			Debug.LogWarning(string.Format("No resource of type {0} found for path Localization/{1}/{2}", typeof(T), language, path));
		}
		return t;
	}
	#endregion
	#region Validation
	/// <summary>
	/// Function for validating that the dictionaries of each language are congruent.
	/// </summary>
	public void Validate()
	{
		Debug.Log("Validating text tables");
		ValidateTable(textTables);

		Debug.Log("Validating texture tables");
		ValidateTable(textureTables);

		Debug.Log("Validating audio tables");
		ValidateTable(audioTables);
	}

	/// <summary>
	/// Validates a specific table of dictionaries:
	///		{
	///			string 1: Dictionary {1: 2, 3: 4},
	///			string 2: Dictionary {5: 6, 7: 8}
	///		}
	///		etc...
	/// </summary>
	/// <param name="table">The table being validated</param>
	void ValidateTable(Dictionary<string, Dictionary<string, string>> table)
	{
		// Create parallel lists for each language and its corresponding asset pool
		List<string> languages = new List<string>();
		List<Dictionary<string, string>> assets = new List<Dictionary<string, string>>();

		foreach (KeyValuePair<string, Dictionary<string, string>> current in table)
		{
			languages.Add(current.Key);
			assets.Add(current.Value);
		}

		// Main cost loop, for-statement specifically to have access to the index
		for (int a = 0; a < table.Count; ++a)
		{
			for (int b = a + 1; b < table.Count; ++b)
			{
				Dictionary<string, string> firstDict = assets[a];
				Dictionary<string, string> secondDict = assets[b];
				
				foreach (KeyValuePair<string, string> kvp in firstDict)
				{
					if (!secondDict.ContainsKey(kvp.Key))
					{
						Debug.LogWarning(string.Format("{0} doesn't have the file {1} that {2} has",
							languages[b], kvp.Key, languages[a]));
					}
				}
				
				foreach (KeyValuePair<string, string> kvp in secondDict)
				{
					if (!firstDict.ContainsKey(kvp.Key))
					{
						Debug.LogWarning(string.Format("{0} doesn't have the file {1} that {2} has",
							languages[a], kvp.Key, languages[b]));
					}
				}
			}
		}
	}
	#endregion
	#region Debug
	[ContextMenu("Print All Tables")]
	void PrintAllTables()
	{
		// Builds one combined log message listing every file name per language for each of the
		// three tables.
		string printer = string.Empty;

		printer += "TEXT ASSETES\n";
		foreach (KeyValuePair<string, Dictionary<string, string>> current in textTables)
		{
			printer += current.Key + ":\n";
			foreach (KeyValuePair<string, string> kvp in current.Value)
			{
				printer += kvp.Key + "\n";
			}
		}

		printer += "TEXTURE ASSETES\n";
		foreach (KeyValuePair<string, Dictionary<string, string>> current in textureTables)
		{
			printer += current.Key + ":\n";
			foreach (KeyValuePair<string, string> kvp in current.Value)
			{
				printer += kvp.Key + "\n";
			}
		}

		printer += "AUDIO ASSETES\n";
		foreach (KeyValuePair<string, Dictionary<string, string>> current in audioTables)
		{
			printer += current.Key + ":\n";
			foreach (KeyValuePair<string, string> kvp in current.Value)
			{
				printer += kvp.Key + "\n";
			}
		}

		Debug.Log(printer);
	}


	[ContextMenu("Use Danish")]
	void UseDanish()
	{
		// This goes through get, so it acts on the singleton loaded from Resources, which may not
		// be the component the menu was opened on.
		get.ChangeLanguage("Danish");
	}

	[ContextMenu("Use English")]
	void UseEnglish()
	{
		get.ChangeLanguage(fallbackLanguage);
	}
	#endregion
}
