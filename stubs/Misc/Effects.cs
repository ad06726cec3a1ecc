// Stand-ins for small asset/sample scripts: the community Ocean (flat water at the object's height),
// the project's MirrorReflection water script (singleton holding the water alpha; rebuilding the shore
// line takes a frame), Standard Assets' FastBloom and Vignetting image effects (hold their settings, draw
// nothing) and HighlightingSystem's HighlightableObject (shows nothing).
using System.Collections;
using UnityEngine;

public class Ocean : MonoBehaviour
{
    /// <summary>The water surface is flat: the ocean object's height everywhere.</summary>
    public float GetWaterHeightAtLocation(float x, float y)
    {
        return transform.position.y;
    }
}

public class MirrorReflection : MonoBehaviour
{
    private static MirrorReflection instance;

    public float alpha = 1f;

    public static MirrorReflection Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (MirrorReflection)FindObjectOfType(typeof(MirrorReflection));
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>Rebuilds the shore line after the terrain changed; takes a frame.</summary>
    public IEnumerator ResetShoreLine()
    {
        yield return null;
    }
}

public class FastBloom : MonoBehaviour
{
}

public class Vignetting : MonoBehaviour
{
    public float chromaticAberration = 0.2f;
    public float blur;
    public float blurSpread = 0.75f;
}

public class HighlightableObject : MonoBehaviour
{
    public void ConstantOn(Color color)
    {
    }

    public void ConstantOff()
    {
    }
}
