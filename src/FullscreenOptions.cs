/// <summary>
/// Three fullscreen settings: off, browser fullscreen, or true fullscreen.
/// </summary>
public enum FullscreenOptions
{
	FullscreenOptionsOff,
	FullscreenOptionsBrowser,
	FullscreenOptionsFullscreen
}
