/*
 * Persistent loader that waits for the request parameters, fetches the video configuration JSON
 * and registers each video for the current language with Local. Only the first instance survives:
 * Awake claims the static slot and Start destroys any later copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pathfinding.Serialization.JsonFx;

public class LoadVideosOnline : MonoBehaviour {

	static LoadVideosOnline instance;

	private string videoConfigURL = "http://media.example/files/game/videoConfig.json";

	void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	void Start() {
		if (this == instance) {
			StartCoroutine(LoadVideosOnlineAsync());
			DontDestroyOnLoad(gameObject);
		} else {
			DestroyImmediate(gameObject);
		}
	}

	IEnumerator LoadVideosOnlineAsync() {
		// Polls every 0.1 seconds, and nothing is fetched until the parameters have loaded.
		while (!RequestParameters.IsLoaded) {
			yield return new WaitForSeconds(0.1f);
		}

		if (RequestParameters.HasKey("domain")) {
			videoConfigURL = "http://" + WWW.UnEscapeURL(RequestParameters.GetValue("domain")) + "/videoConfig.json";
		}

		// Local mode overrides both the default URL and any domain parameter.
		if (LocalNetwork.IsLocalMode()) {
			videoConfigURL = "file://" + Application.streamingAssetsPath + "/Videos/videoconfig.json";
		}

		Debug.Log("Loading videos from: " + videoConfigURL);
		WWW www = new WWW(videoConfigURL);
		yield return www;
		// An error or an empty body stops here with a warning, and no videos are registered.
		if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0) {
			Debug.LogWarning("Could not load video config: " + www.error);
			yield break;
		}
		string jsonData = string.Empty;
		jsonData = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);

		LocalizedVideo localizedVideo = JsonReader.Deserialize<LocalizedVideo>(jsonData);

		// Every language entry that matches is loaded, not just the first one.
		foreach (LanguageVideo langVideo in localizedVideo.languageVideo) {
			if (langVideo.language == LocalizationController.CurrentLanguage) {
				foreach (Video vid in langVideo.video) {
					// Only desktopURL is pointed into streaming assets; mobileURL is left as it
					// was read.
					if (LocalNetwork.IsLocalMode()) {
						vid.desktopURL = "file://" + Application.streamingAssetsPath + vid.desktopURL;
					}

					Local.LoadVideosAdditive(vid);
				}
			}
		}
		Debug.Log("Videos loaded");
	}
}
