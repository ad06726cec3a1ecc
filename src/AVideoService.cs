/*
 * Shared video-service state. PlayVideo saves the sound controller's effects and music volumes,
 * mutes both and stores the end callback; VideoEnded restores the saved volumes, records the end
 * time and runs the callback. A PlayVideo call within 0.3 seconds of the last end is flagged as
 * just played and ended straight away. Cached files live in the persistent data folder, named
 * after the last segment of the URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public abstract class AVideoService : AQFOService, IVideoService {

	protected bool videoIsPlaying;
	private float soundFXVolume;
	private float soundMusicVolume;
	private float lastVideoEndTime;

	protected bool videoHasJustPlayed;

	private Action EndCallback {
		get;
		set;
	}

	protected AudioSource Audio {
		get;
		set;
	}

	public virtual void Update() {
	}

	public virtual void OnApplicationPause(bool pause) {
	}

	public virtual string GetVideoUrl(Video video) {
		return null;
	}


	public virtual bool HasVideo(string videoUrl) {
		return File.Exists(GetLocalVideoPath(videoUrl));
	}


	public virtual System.Collections.IEnumerator DownloadVideos(List<string> preloadingVideos) {
		yield return null;
	}

	public virtual void PlayVideo(Video video, AudioSource audioSource, System.Action videoEndCallback = null) {

		// Example: the last end was at 10.0 s and a new call comes at 10.2 s; 10.3 >= 10.2, so the
		// call is flagged and ended at once.
		if (lastVideoEndTime + 0.3f >= Time.realtimeSinceStartup) {
			videoHasJustPlayed = true;
		} else {
			videoHasJustPlayed = false;
		}

		this.EndCallback = videoEndCallback;
		Audio = audioSource;

		this.soundFXVolume = SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx;
		this.soundMusicVolume = SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeMusic;

		//turn off audio fx while the videoplays
		SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx = 0;
		SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeMusic = 0;
        // The given source plays at the effects volume saved above, so audioSource must not be
        // null.
        Audio.volume = soundFXVolume;
		
		if(videoHasJustPlayed) {
			VideoEnded();
		}
	}

	public virtual void StopVideoPlayback() {
	}

	/// <summary>
	/// Restores whatever volumes the latest PlayVideo saved, so it relies on that call having run
	/// first.
	/// </summary>
	protected virtual void VideoEnded() {
		SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx = this.soundFXVolume;
		SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeMusic = this.soundMusicVolume;
		lastVideoEndTime = Time.realtimeSinceStartup;

		if (this.EndCallback != null) {
			this.EndCallback();
		}
	}

	protected string GetLocalVideoPath(string videoUrl) {
		string[] parts = videoUrl.Split('/');
		// Only the last '/' segment is kept, so two URLs that share a file name share one cached
		// file.
		string fileName = parts[parts.Length - 1];
		return Path.Combine(Application.persistentDataPath, fileName);
	}
}
