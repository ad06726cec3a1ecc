/*
 * Serializable holders that pair a video name with desktop and mobile URLs, grouped per language.
 */
using UnityEngine;

[System.Serializable]
public class Video
{
	public string name;

	public string desktopURL;

	public string mobileURL;
}

[System.Serializable]
public class LanguageVideo
{
	public string language;

	public Video[] video;
}

[System.Serializable]
public class LocalizedVideo
{
	public LanguageVideo[] languageVideo;
}
