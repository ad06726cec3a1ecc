/*
 * Uses the same one-by-one download-and-cache loop as Android, but gives the handheld player a
 * file URL rather than a bare path.
 */
using System.Collections.Generic;
using UnityEngine;

public class IOsVideoService : AMobileVideoService, IIOsVideoService {

	public override System.Collections.IEnumerator DownloadVideos(List<string> preloadingVideos) {
		while (preloadingVideos.Count > 0) {
			WWW www = new WWW(preloadingVideos[0]);
			yield return www;

			if (string.IsNullOrEmpty(www.error)) {
				string filePath = GetLocalVideoPath(preloadingVideos[0]);
				System.IO.File.WriteAllBytes(filePath, www.bytes);
				Debug.Log("Saved video " + filePath);
			} else {
				Debug.LogError("Failed to download video " + preloadingVideos[0] + ": " + www.error);
			}

			preloadingVideos.RemoveAt(0);
		}
	}

	protected override string GetLocalVideoPathForHandheldPlayer(string videoUrl) {
		// Adds the file scheme in front of the cached path; the path itself follows the shared
		// last-segment rule.
		return "file://" + GetLocalVideoPath(videoUrl);
	}
}
