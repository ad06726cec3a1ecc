using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen black widget over the game scene. It is clear until FadeToBlack darkens it (in real
/// time, the game may be paused) before the game is left.
/// </summary>
public class MainGameFade : SingletonInstantiatingMonoBehaviourSimple<MainGameFade>
{
    [SerializeField]
    private UISprite blackSprite;
    public float fadeDuration = 1f;

    private void Awake()
    {
        if (blackSprite != null)
        {
            blackSprite.color = Color.black;
            blackSprite.alpha = 0f;
        }
    }

    public void FadeToBlack()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1f));
    }

    private IEnumerator Fade(float to)
    {
        if (blackSprite == null)
        {
            yield break;
        }
        blackSprite.gameObject.SetActive(true);
        float from = blackSprite.alpha;
        float start = Time.realtimeSinceStartup;
        float t = 0f;
        while (t < 1f)
        {
            t = fadeDuration > 0f ? (Time.realtimeSinceStartup - start) / fadeDuration : 1f;
            blackSprite.alpha = Mathf.Lerp(from, to, t);
            yield return null;
        }
    }
}
