/*
 * Web-player variant that reports no cached file and downloads nothing, so the inherited PlayVideo
 * always streams from desktopURL.
 */
using System.Collections;
using System.Collections.Generic;

public class WebVideoService : NonMobileVideoService, IQFOService, INonMobileVideoService, IVideoService, IWebVideoService
{
	public override string GetVideoUrl(Video video)
	{
		return video.desktopURL;
	}

	public override bool HasVideo(string filePath)
	{
		return false;
	}

	public override IEnumerator DownloadVideos(List<string> preloadingVideos)
	{
		yield return null;
	}
}
