/*
 * Mobile playback base that plays each video's mobile URL and logs whether it comes from the local
 * cache or a stream. When there is neither a verified connection nor a cached file, it ends
 * playback at once. Returning from an app pause while a video is marked as playing counts as that
 * video's end.
 */
using System;
using UnityEngine;

public abstract class AMobileVideoService : AVideoService, IMobileVideoService  {

	public override void OnApplicationPause(bool pause) {
		// Only the resume call (pause false) ends the video, so leaving the app during playback
		// does not end it.
		if (videoIsPlaying && !pause) {
			videoIsPlaying = false;
			VideoEnded();
		}
	}

	public override string GetVideoUrl(Video video) {
		return video.mobileURL;
	}


	public override void PlayVideo(Video video, AudioSource audioSource, Action videoEndCallback = null) {
		base.PlayVideo(video, audioSource, videoEndCallback);
		videoIsPlaying = true;

		// A video flagged as just played skips all three branches, because the base call has
		// already ended it.
		if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified && !videoHasJustPlayed) {
			
			if(HasVideo(video.mobileURL)) {
				Debug.Log("Playing video from local cache " + GetLocalVideoPath(video.mobileURL));
			} else {
				Debug.Log("Streaming video from online: " + video.mobileURL);
			}
		} else if (!videoHasJustPlayed && HasVideo(video.mobileURL)) {
			Debug.Log("Playing video from local cache " + GetLocalVideoPath(video.mobileURL));
		} else {
			if(!videoHasJustPlayed) {
				Debug.Log("No internet connection for playing video: " + video.desktopURL + "\n" + InternetReachabilityVerifier.Instance.status);
				//unlock the controls if we cannot stream the video.
				videoIsPlaying = false;
				VideoEnded();
			}
		}
	}

	protected virtual string GetLocalVideoPathForHandheldPlayer(string videoUrl) {
		return GetLocalVideoPath(videoUrl);
	}
}
