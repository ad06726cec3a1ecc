using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Frees memory after a heavy scene part (a minigame) is gone: unloads unused assets, then runs a
/// garbage collection. Run ClearAndUnloadMemory as a coroutine, or CreateClearAndUnloadMemory when
/// the caller is about to be destroyed; LoadingController waits for such an object's isClear before
/// it changes level.
/// </summary>
public class ClearMemory : MonoBehaviour
{
    public bool isClear;

    public static IEnumerator ClearAndUnloadMemory()
    {
        // Lets the objects destroyed this frame go first.
        yield return null;
        yield return Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return null;
    }

    /// <summary>
    /// Runs the clean-up on an object of its own, which removes itself when done.
    /// </summary>
    public static void CreateClearAndUnloadMemory()
    {
        new GameObject("ClearMemory").AddComponent<ClearMemory>();
    }

    private IEnumerator Start()
    {
        isClear = false;
        yield return StartCoroutine(ClearAndUnloadMemory());
        isClear = true;
        Destroy(gameObject);
    }
}
