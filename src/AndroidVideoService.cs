using System.Collections.Generic;
using UnityEngine;

public class AndroidVideoService : AMobileVideoService, IAndroidVideoService {

	public override System.Collections.IEnumerator DownloadVideos(List<string> preloadingVideos) {
		while (preloadingVideos.Count > 0) {
			WWW www = new WWW(preloadingVideos[0]);
			yield return www;

			string filePath = GetLocalVideoPath(preloadingVideos[0]);
			Debug.Log("Saved video " + filePath);

			preloadingVideos.RemoveAt(0);
		}
	}
}
