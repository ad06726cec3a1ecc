/*
 * Test driver that queues three videos for preloading, plays the first after one second, and then,
 * each time a video ends, waits a second and plays the next, cycling through indexes 1, 2, 0, 1.
 * The video array needs at least three entries.
 */
using System.Collections;
using UnityEngine;

public class VideoTest : MonoBehaviour
{
	public Video[] video;

	private int videoIndex = 1;

	private IEnumerator Start()
	{
		Debug.Log("Starting...");
		SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PreloadVideo(video[0]);
		SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PreloadVideo(video[1]);
		SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PreloadVideo(video[2]);
		yield return new WaitForSeconds(1f);
		SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PlayVideo(video[0], VideoEnded);
	}

	private void VideoEnded()
	{
		StartCoroutine(waitAndPlay());
	}

	private IEnumerator waitAndPlay()
	{
		yield return new WaitForSeconds(1f);
		SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PlayVideo(video[videoIndex], VideoEnded);
		videoIndex++;
		if (videoIndex >= 3)
		{
			videoIndex = 0;
		}
	}
}
