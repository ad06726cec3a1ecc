/*
 * Persistent front end that passes preloading, playback and frame updates to a platform-specific
 * video service chosen in Awake from the service locator. The editor and the Windows and OSX
 * players get the non-mobile service, web players the web service, and Android and iOS their own.
 * Other platforms get no service, and then every call does nothing apart from the null-video path.
 * The object moves to the main camera on start and after each level load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VideoPlayer : SingletonInstantiatingMonoBehaviour<VideoPlayer>
{
	private List<string> preloadingVideos;

	private IVideoService videoService;

	private void Awake()
	{
		preloadingVideos = new List<string>();
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		// The editor is checked first, so the editor uses the non-mobile service whatever the
		// build target.
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			videoService = SingletonInstantiatingMonoBehaviour<ServiceLocator>.Instance.GetService<INonMobileVideoService>();
		}
		else if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			videoService = SingletonInstantiatingMonoBehaviour<ServiceLocator>.Instance.GetService<IWebVideoService>();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			videoService = SingletonInstantiatingMonoBehaviour<ServiceLocator>.Instance.GetService<IAndroidVideoService>();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			videoService = SingletonInstantiatingMonoBehaviour<ServiceLocator>.Instance.GetService<IIOsVideoService>();
		}
		else
		{
			UnityEngine.Debug.LogWarning("Could not find suitable video service");
		}
		if (videoService == null)
		{
			UnityEngine.Debug.LogError("VideoService was null! on platform " + Application.platform);
		}
	}

	private void Start()
	{
		MoveToMainCamera();
	}

	/// <summary>
	/// DontDestroyOnLoad keeps this object across scenes, so its position is reset to the new main
	/// camera after each load.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		MoveToMainCamera();
	}

	private void MoveToMainCamera()
	{
		if (Camera.main != null)
		{
			base.transform.position = Camera.main.transform.position;
		}
		else
		{
			UnityEngine.Debug.LogWarning("Camera.main was null");
		}
	}

	private void Update()
	{
		if (videoService != null)
		{
			videoService.Update();
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if (videoService != null)
		{
			videoService.OnApplicationPause(pause);
		}
	}

	public void PreloadVideo(Video video)
	{
		if (videoService != null)
		{
			string videoUrl = videoService.GetVideoUrl(video);
			if (!string.IsNullOrEmpty(videoUrl))
			{
				QueueVideo(videoUrl);
			}
		}
	}

	private bool HasVideo(string videoUrl)
	{
		if (videoService != null)
		{
			return videoService.HasVideo(videoUrl);
		}
		return false;
	}

	private void QueueVideo(string videoUrl)
	{
		if (!HasVideo(videoUrl))
		{
			preloadingVideos.Add(videoUrl);
			// A download coroutine starts only when the queue goes from empty to one item. While
			// it runs it drains this same list, so later URLs are appended to the list instead of
			// starting another coroutine.
			if (preloadingVideos.Count == 1)
			{
				StartCoroutine(DownloadVideos());
			}
		}
		else
		{
			UnityEngine.Debug.Log(videoUrl + " is already saved");
		}
	}

	private IEnumerator DownloadVideos()
	{
		if (videoService != null)
		{
			yield return StartCoroutine(videoService.DownloadVideos(preloadingVideos));
		}
		else
		{
			yield return null;
		}
	}

	public void PlayVideo(Video video, Action videoEndCallback = null)
	{
		if (video != null)
		{
			UnityEngine.Debug.Log("Attempting to play video with Desktop URL: " + video.desktopURL + " and Mobile URL: " + video.mobileURL);
		}
		else
		{
			UnityEngine.Debug.LogError("Videos are not loaded!");
		}
		// A null video stops any playback and calls the callback immediately, so callers waiting
		// on it still continue.
		if (videoService != null && video != null)
		{
			// base.audio is the AudioSource that RequireComponent guarantees on this object.
			videoService.PlayVideo(video, base.audio, videoEndCallback);
		}
		else if (video == null)
		{
			if (videoService != null)
			{
				videoService.StopVideoPlayback();
			}
			if (videoEndCallback != null)
			{
				videoEndCallback();
			}
		}
	}
}
