/*
 * Holds static lookup tables for localized strings, videos and textures that all Local instances
 * share; STR hands out one lazily created instance and touches the localization controller on
 * every access. String tables are parsed from text assets made of 'key: value' lines and merged,
 * with the first occurrence of a key winning. Videos and textures are registered by asset name.
 * InitLocalization must run before the video and texture methods, which use their tables without
 * null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Local
{
	static Dictionary<string, string> localizedStrings;
	static Dictionary<string, Video> localizedMovies;
	static Dictionary<string,Texture2D> localizedTextures; 
	
	private static Local instance;
	
	/// <summary>
	/// Shared instance of the localized string table
	/// </summary>
	public static Local STR
	{
		get
		{
			if (instance == null)
			{
				instance = new Local();
			}

			LocalizationController.get.Touch();
			return instance;
		}
	}

	public static void InitLocalization()
	{
		localizedStrings = new Dictionary<string, string>();
		localizedMovies = new Dictionary<string, Video>();
		localizedTextures = new Dictionary<string, Texture2D>();
	}

	/// <summary>
	/// Each line has anything after '//' dropped and is then split at its first colon, so 'Title:
	/// a:b' gives key 'Title' and value 'a:b'; the literal escapes \n and \t become a real newline
	/// and tab.
	/// </summary>
	internal static void LoadStringsAdditive(TextAsset stringTable, string language, bool clearOldTable = false)
	{
		if (clearOldTable || localizedStrings == null)
		{
			localizedStrings = new Dictionary<string, string>();
		}

		// Splitting on both characters turns a CRLF break into an extra empty entry, which the
		// empty check below skips.
		string[] lines = stringTable.text.Split(new char[] {'\n','\r'});
		
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];

			int commentsIndex = line.IndexOf("//");
			if (commentsIndex != -1)
			{
				line = line.Remove(commentsIndex, line.Length - commentsIndex);
			}
			

			Utilities.Prune(ref line);
			if (line != string.Empty)
			{
				string[] item = line.Split(new char[] { ':' },2);
				if (item.Length > 1)
				{
					Utilities.Prune(ref item[0]);
					Utilities.Prune(ref item[1]);
					// On a duplicate key the first value is kept and a warning is logged.
					if (!localizedStrings.ContainsKey(item[0]))
					{
                        localizedStrings.Add(item[0], item[1].Replace("\\n", "\n").Replace("\\t", "\t"));
                    }
					else
					{
                        Debug.LogWarning(string.Format("{0} - Duplicate key {1} on line {2} in {3}. A key must be unique", language, item[0], i, stringTable.name));
					}
				}
				else
				{
					Debug.LogWarning(string.Format("{0} - No ':' found in {1} on line {2} in {3}", language, stringTable.name, i, stringTable.name));
				}
			}
		}
	}

	public string this[string index]
	{
		get
		{
			if (localizedStrings == null)
			{
				Debug.LogError(string.Format("LocalizedString not loaded. The LocalizationController should have set the language by now."));
			}
			// A missing key is stored with a '_MISSING (key)_' placeholder, so the warning appears
			// once; later lookups return the placeholder and ContainsKey reports true.
			if (!localizedStrings.ContainsKey(index))
			{
				Debug.LogWarning(String.Format("\"{0}\" not found in STR table, perhaps it isn't added to the Strings.txt file or the file isn't added to the strings file array", index));
				localizedStrings.Add(index, string.Format("_MISSING ({0})_", index));
			}
			return localizedStrings[index];
		}
	}

	public bool ContainsKey(string key)
	{
		return localizedStrings.ContainsKey(key);
	}

	public static void LoadVideosAdditive(Video video)
	{
		// A video with an already known name replaces the earlier one, so later loads override.
		if (localizedMovies.ContainsKey(video.name))
		{
			localizedMovies[video.name] = video;
		}
		else
		{
			localizedMovies.Add(video.name, video);
		}
	}
	
	public static Video GetVideo(string videoName)
	{
		if (!localizedMovies.ContainsKey(videoName))
		{
			return null;
		}
		return localizedMovies[videoName];
	}

	public static void LoadTextureAdditive(Texture2D texture)
	{
		// Unlike videos, Dictionary.Add throws if a texture with the same name was already loaded.
		localizedTextures.Add(texture.name, texture);
	}
	
	public static Texture2D GetTexture2D(string textureName)
	{
		if (!localizedTextures.ContainsKey(textureName))
		{
			return null;
		}
		return localizedTextures[textureName];
	}
}
