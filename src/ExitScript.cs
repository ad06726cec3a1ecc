using System.Collections;
using UnityEngine;

/// <summary>
/// Added to the kept network object just before the Exit scene loads: once that scene is there it
/// disconnects from Photon, gives the disconnect a moment (real time), and quits the application.
/// </summary>
public class ExitScript : MonoBehaviour
{
    public float maxDisconnectWait = 1f;

    private bool quitting;

    private void Start()
    {
        TryQuit();
    }

    private void OnLevelWasLoaded(int level)
    {
        TryQuit();
    }

    private void TryQuit()
    {
        if (quitting || Application.loadedLevelName != LevelNames.Exit.ToString())
        {
            return;
        }
        quitting = true;
        StartCoroutine(Quit());
    }

    private IEnumerator Quit()
    {
        Debug.Log("ExitScript: leaving the game.");
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
        float end = Time.realtimeSinceStartup + maxDisconnectWait;
        while (PhotonNetwork.connectionState != ConnectionState.Disconnected && Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
        PlayerPrefs.Save();
        Application.Quit();
    }
}
