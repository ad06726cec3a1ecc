using UnityEngine;

/// <summary>
/// Availability display of a purchase panel: the sprite fills as the cool-down of the next
/// available drilling unit runs (fillAmount 0..1, set by BaseAction).
/// </summary>
public class AvailabilityGUI : MonoBehaviour
{
    public UISprite availabilitySprite;
}
