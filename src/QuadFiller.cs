using UnityEngine;

/// <summary>
/// Progress bar in the world made of a quad (a unit-size mesh on the object): FillAmount 0..1
/// scales it along its local x from its left edge, so a construction's bar grows to the right.
/// </summary>
public class QuadFiller : MonoBehaviour
{
    private Vector3 fullScale;
    private Vector3 fullPosition;
    private float fill = 1f;
    private bool measured;

    public float FillAmount
    {
        get { return fill; }
        set
        {
            Measure();
            fill = (float.IsNaN(value) ? 0f : Mathf.Clamp01(value));
            // The quad is 1 unit wide, centred; keep its left edge where the full quad's was.
            Vector3 scale = fullScale;
            scale.x = fullScale.x * fill;
            transform.localScale = scale;
            Vector3 shift = transform.localRotation * Vector3.right * (fullScale.x * (fill - 1f) * 0.5f);
            transform.localPosition = fullPosition + shift;
        }
    }

    private void Awake()
    {
        Measure();
    }

    private void Measure()
    {
        if (measured)
        {
            return;
        }
        measured = true;
        fullScale = transform.localScale;
        fullPosition = transform.localPosition;
    }
}
