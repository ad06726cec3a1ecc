/*
 * Handles display mode switching. Awake stores the launch size, which is used as the windowed
 * size. F9 switches between that size windowed and the desktop resolution fullscreen. F8 asks the
 * hosting web page to toggle its own fullscreen, which only happens in the web player. windowMode
 * is updated only there, so the flag alternates between requests only in that build.
 */
using UnityEngine;

public class SettingsManager : SingletonInstantiatingMonoBehaviour<SettingsManager> {
    
    private int originalWidth;
    private int originalHeight;
    private bool windowMode;
    
    void Awake() {
        originalWidth = Screen.width;
        originalHeight = Screen.height;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.F9)) {
            ToggleFullScreen();
        }
        if (Input.GetKeyDown(KeyCode.F8)) {
            FullWindowMode(!windowMode);                
        }
    }

    public void ToggleFullScreen() {
        if (Screen.fullScreen) {
            Screen.SetResolution(originalWidth, originalHeight, false);
            } else {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }
    }

    public void FullscreenMode(bool fullscreen) {
        if (!fullscreen) {
            Screen.SetResolution(originalWidth, originalHeight, false);
            } else {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }
    }

    public void FullWindowMode(bool windowMode) {
        if (Application.isWebPlayer) {
            this.windowMode = windowMode;
            // The page function receives 1 to enter and 0 to leave window mode.
            Application.ExternalCall("ToggleFullScreen", windowMode ? 1 : 0);
        }
    }

    /// <summary>
    /// Flips Unity's fullscreen flag without changing the resolution, unlike ToggleFullScreen.
    /// </summary>
    public void ToggleFullScreenCallback() {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void ScreenResolution(int width, int height) {
        Screen.SetResolution(width, height, Screen.fullScreen);
    }
}
