/*
 * Exposes the most recently awakened globe and tears it down on request, then frees unused assets
 * and memory.
 */
using System;
using UnityEngine;

public class LevelSelectGlobe : MonoBehaviour
{
    private static LevelSelectGlobe instance;

    public static LevelSelectGlobe Instance
    {
        get { return instance; }
    }

    private void Awake()
	{ 
		instance = this;
	}

	public void DestroyGlobe()
	{
        Debug.LogWarning("DestroyGlobe!");
        // Unparenting first keeps the main camera from being destroyed along with the globe.
        Camera.main.transform.parent = null;
        DestroyImmediate(gameObject);
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Debug.LogWarning("DestroyGlobe Done...!");
    }
}
