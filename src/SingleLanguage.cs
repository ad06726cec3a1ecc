/*
 * Holds one language's name together with lists of its audio clips, text assets and textures.
 * LocalizationController picks one of these by name and loads its text and textures. Audio is
 * looked up by clip name through a dictionary that is built on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleLanguage : MonoBehaviour {

    public string language;
    public List<AudioClip> audioClips;
    public List<TextAsset> textAssets;
    public List<Texture2D> texture2Ds;

    // Lookup table
    private Dictionary<string, AudioClip> audioLookup;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public AudioClip GetAudioByName(string audioName)
    {
        // The dictionary is built only once, so clips added to audioClips later are never found.
        if(audioLookup == null)
        {
            audioLookup = new Dictionary<string, AudioClip>();
            foreach (var item in audioClips)
            {
                // When two clips share a name, the first one in the list is kept.
                if (!audioLookup.ContainsKey(item.name))
                {
                    audioLookup.Add(item.name, item);
                }
                else
                {
                    Debug.LogWarning("Cant add clip twice " + item.name + " " + item);    
                }
            }
        }

        if (!audioLookup.ContainsKey(audioName)) return null;
        return audioLookup[audioName];
    }
}
