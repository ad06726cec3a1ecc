using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen: a headline, a progress bar with its text and percentage, over a full-screen
/// picture. It lives under its own UI root (the "canvas" LoadingController destroys when loading
/// is done), which survives level loads. Fades run in real time, since loading may happen while the
/// game is paused.
/// </summary>
public class Loadingbar : SingletonInstantiatingMonoBehaviour<Loadingbar>
{
    [SerializeField]
    private UILabel headlineLabel;
    [SerializeField]
    private UISlider progressSlider;
    [SerializeField]
    private UILabel progressLabel;
    [SerializeField]
    private UILabel percentLabel;
    /// <summary>
    /// The picture behind the bar; shown when the caller asks for the overlay.
    /// </summary>
    [SerializeField]
    private UITexture overlayTexture;

    private UIPanel panel;
    private int fadeId;

    private void Awake()
    {
        SingletonMonoBehaviour<Loadingbar>.Instance = this;
        if (instance != this)
        {
            // A second loading screen; the setter has already removed this component.
            return;
        }

        if (transform.parent == null)
        {
            GameObject root = new GameObject("Loadingbar UIRoot");
            root.layer = (int)SceneLayers.Layers.LoadingGui2d;
            root.AddComponent<UIRoot>();
            transform.parent = root.transform;
        }
        DontDestroyOnLoad(transform.root.gameObject);

        panel = GetComponent<UIPanel>();
        if (panel == null)
        {
            panel = gameObject.AddComponent<UIPanel>();
        }
        SetProgress(0f, string.Empty, true);
    }

    public void SetHeadline(string headline)
    {
        if (headlineLabel != null)
        {
            headlineLabel.text = headline ?? string.Empty;
        }
    }

    public void SetProgress(float progress, string text, bool drawOverlay)
    {
        progress = Mathf.Clamp01(progress);
        if (progressSlider != null)
        {
            progressSlider.value = progress;
        }
        if (progressLabel != null)
        {
            progressLabel.text = text ?? string.Empty;
        }
        if (percentLabel != null)
        {
            percentLabel.text = Mathf.RoundToInt(progress * 100f) + "%";
        }
        if (overlayTexture != null)
        {
            overlayTexture.enabled = drawOverlay;
        }
    }

    public void SetProgress(float progress, string text, string headline, bool drawOverlay)
    {
        SetHeadline(headline);
        SetProgress(progress, text, drawOverlay);
    }

    /// <summary>
    /// Shows the screen at once, with an empty bar.
    /// </summary>
    public void StartLoading()
    {
        fadeId++;
        panel.alpha = 1f;
        if (progressSlider != null)
        {
            progressSlider.value = 0f;
        }
    }

    public void StartFadeIn(float duration)
    {
        panel.alpha = 0f;
        StartCoroutine(Fade(1f, duration));
    }

    public void StartFadeOut(float duration)
    {
        StartCoroutine(Fade(0f, duration));
    }

    /// <summary>
    /// A newer fade (or StartLoading) ends an older one.
    /// </summary>
    private IEnumerator Fade(float to, float duration)
    {
        int id = ++fadeId;
        float from = panel.alpha;
        float start = Time.realtimeSinceStartup;
        while (id == fadeId)
        {
            float t = duration > 0f ? (Time.realtimeSinceStartup - start) / duration : 1f;
            panel.alpha = Mathf.Lerp(from, to, t);
            if (t >= 1f)
            {
                yield break;
            }
            yield return null;
        }
    }
}
