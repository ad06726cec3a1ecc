using UnityEngine;

/// <summary>
/// A horizontal bar showing a range of a 0..1 scale: minFill is filled up to MinMaxRange.x, the
/// lighter maxFill up to MinMaxRange.y (an estimate such as a reservoir's min-max percentage). With
/// x == y it is a plain progress bar.
/// </summary>
public class RangeBar : MonoBehaviour
{
    [SerializeField]
    private UISprite minFill;
    [SerializeField]
    private UISprite maxFill;
    /// <summary>
    /// Alpha of the max part relative to the tint.
    /// </summary>
    [SerializeField]
    private float maxFillAlpha = 0.5f;

    private Vector2 range;
    private Color tint = Color.white;

    public Vector2 MinMaxRange
    {
        get { return range; }
        set
        {
            float min = Clamp(value.x);
            float max = Clamp(value.y);
            range = new Vector2(Mathf.Min(min, max), Mathf.Max(min, max));
            if (minFill != null)
            {
                minFill.fillAmount = range.x;
            }
            if (maxFill != null)
            {
                maxFill.fillAmount = range.y;
            }
        }
    }

    public Color ColorTint
    {
        get { return tint; }
        set
        {
            tint = value;
            if (minFill != null)
            {
                minFill.color = value;
            }
            if (maxFill != null)
            {
                maxFill.color = new Color(value.r, value.g, value.b, value.a * maxFillAlpha);
            }
        }
    }

    /// <summary>
    /// Callers may pass NaN or infinity (a share of a zero maximum); those show as empty.
    /// </summary>
    private static float Clamp(float v)
    {
        if (float.IsNaN(v) || float.IsInfinity(v))
        {
            return 0f;
        }
        return Mathf.Clamp01(v);
    }
}
