/*
 * Declares the video service, an IQFOService, with per-frame and pause calls, URL lookup, a
 * coroutine-style IEnumerator that downloads a list of videos, and playback with an optional end
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public interface IVideoService : IQFOService
{
    void Update();
    void OnApplicationPause(bool pause);
    string GetVideoUrl(Video video);
    bool HasVideo(string filePath);
    IEnumerator DownloadVideos(List<string> preloadingVideos);
    void PlayVideo(Video video, AudioSource audioSource, System.Action videoEndCallback = null);
    void StopVideoPlayback();
}
