using UnityEngine;

/// <summary>
/// Colours shared by the game's panels.
/// </summary>
public static class ColorHelper
{
    /// <summary>
    /// The neutral grey of the unit popups, also used for labels whose value is not known yet.
    /// </summary>
    public static readonly Color TordatraGray = new Color(0.4f, 0.4f, 0.4f, 1f);
}
