/*
 * Plays a video in editor and desktop builds by loading a MovieTexture through WWW, from a local
 * cached file when one exists and from the URL otherwise, and shows it on the shared
 * VideoPlayerGUI texture. PlayVideo only opens the request. Update, polled every frame, starts
 * playback once the movie is ready, hides the GUI when playback stops, and cancels on a key press
 * or after a five-second wait. DownloadVideos fills the local cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NonMobileVideoService : AVideoService, IQFOService, INonMobileVideoService, IVideoService
{
	private MovieTexture currentVideo;

	private float playbackStartTime;

	private WWW www;

	private float maxWaitTime = 5f;

	/// <summary>
	/// Has three exclusive states: ready but not yet started, started and now stopped, and anything
	/// else, where only the cancel checks run. videoIsPlaying separates the first two, because
	/// isPlaying is false both before the start and after the end.
	/// </summary>
	public override void Update()
	{
		if (currentVideo != null && !currentVideo.isPlaying && currentVideo.isReadyToPlay && !videoIsPlaying)
		{
			VideoPlayerGUI.Instance.gameObject.SetActive(true);
			VideoPlayerGUI.Instance.movieTexture.enabled = true;
			VideoPlayerGUI.Instance.movieTexture.mainTexture = currentVideo;
			VideoPlayerGUI.Instance.movieTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			// The float cast avoids integer division: a 1280 by 720 movie gives about 1.78 rather
			// than 1.
			VideoPlayerGUI.Instance.movieTexture.aspectRatio = (float)currentVideo.width / currentVideo.height;
			currentVideo.Play();
			base.Audio.clip = currentVideo.audioClip;
			base.Audio.Play();
			videoIsPlaying = true;
		}
		else if (currentVideo != null && !currentVideo.isPlaying && videoIsPlaying)
		{
			VideoPlayerGUI.Instance.gameObject.SetActive(false);
			VideoPlayerGUI.Instance.movieTexture.enabled = false;
			VideoPlayerGUI.Instance.movieTexture.mainTexture = null;
			videoIsPlaying = false;
			VideoEnded();
		}
		else
		{
			if (currentVideo != null && currentVideo.isPlaying && Input.anyKeyDown)
			{
				StopVideoPlayback();
			}
			// Gives up when the movie has not become ready within maxWaitTime seconds of
			// playbackStartTime, which PlayVideo sets.
			if (currentVideo != null && !currentVideo.isPlaying && !currentVideo.isReadyToPlay && !videoIsPlaying && Time.realtimeSinceStartup >= playbackStartTime + maxWaitTime)
			{
				StopVideoPlayback();
			}
			if (currentVideo != null && !currentVideo.isPlaying && !currentVideo.isReadyToPlay && !videoIsPlaying && Input.anyKeyDown)
			{
				StopVideoPlayback();
			}
		}
	}

	public override string GetVideoUrl(Video video)
	{
		return video.desktopURL;
	}

	public override void PlayVideo(Video video, AudioSource audioSource, Action videoEndCallback = null)
	{
		base.PlayVideo(video, audioSource, videoEndCallback);
		VideoPlayerGUI.Instance.Touch();
		videoIsPlaying = false;
		// Loads only when reachability is verified and no video has just played, or in local mode.
		// Otherwise, unless a video has just played, it stops playback at once.
		if ((InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified && !videoHasJustPlayed) || LocalNetwork.IsLocalMode())
		{
			if (HasVideo(video.desktopURL))
			{
				UnityEngine.Debug.Log("Playing video from local cache " + GetLocalVideoPathForWWW(video.desktopURL));
				www = new WWW(GetLocalVideoPathForWWW(video.desktopURL));
				currentVideo = www.movie;
			}
			else
			{
				UnityEngine.Debug.Log("Streaming video from online: " + video.desktopURL);
				www = new WWW(video.desktopURL);
				currentVideo = www.movie;
			}
			playbackStartTime = Time.realtimeSinceStartup;
		}
		else if (!videoHasJustPlayed)
		{
			UnityEngine.Debug.Log("No internet connection for playing video: " + video.desktopURL + "\n" + InternetReachabilityVerifier.Instance.status);
			StopVideoPlayback();
		}
	}

	protected override void VideoEnded()
	{
		base.VideoEnded();
		currentVideo = null;
	}

	public void StopVideoPlayback()
	{
		VideoPlayerGUI.Instance.gameObject.SetActive(false);
		VideoPlayerGUI.Instance.movieTexture.enabled = false;
		VideoPlayerGUI.Instance.movieTexture.mainTexture = null;
		if (base.Audio != null)
		{
			base.Audio.Stop();
		}
		if (currentVideo != null)
		{
			currentVideo.Stop();
		}
		VideoEnded();
	}

	/// <summary>
	/// Works through the list it is given, which is VideoPlayer's shared queue, and removes each
	/// URL only after its request finishes. URLs appended in the meantime are picked up by the same
	/// loop. A request that ends with an error writes no file.
	/// </summary>
	public override IEnumerator DownloadVideos(List<string> preloadingVideos)
	{
		while (preloadingVideos.Count > 0)
		{
			WWW www = new WWW(preloadingVideos[0]);
			yield return www;
			string filePath = GetLocalVideoPath(preloadingVideos[0]);
			if (string.IsNullOrEmpty(www.error))
			{
				System.IO.File.WriteAllBytes(filePath, www.bytes);
			}
			UnityEngine.Debug.Log("Saved video " + filePath);
			preloadingVideos.RemoveAt(0);
		}
	}

	private string GetLocalVideoPathForWWW(string videoUrl)
	{
		return "file://" + GetLocalVideoPath(videoUrl);
	}
}
