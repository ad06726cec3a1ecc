using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colour slots indexed by a player's colour index; slot 0 is forced to fixed colours on Awake.
/// </summary>
public class PlayerColorController : SingletonInstantiatingMonoBehaviour<PlayerColorController>
{
    [System.Serializable]
    public class PlayerColor {
        public Color primaryColor;
        public Color secondaryColor;

    }

    public PlayerColor[] availableColors;

	static readonly Color TordatraPrimaryColor = new Color32(106, 184, 214, 255);
	static readonly Color TordatraSecondaryColor = new Color32(150, 46, 32, 255);
	
    /// <summary>
    /// The color index of the Tordatra colors. This is kind of a hack. The ColorIndex for a Player
    /// is the index into the availableColors array. The Tordatra color should always be in the first slot
    /// of the array, so this is always 0. Changing the Tordatra index would change nothing; the color it displayed would stay the same.
    /// </summary>
    public const int TordatraPlayerColorIndex = 0;

    /// <summary>
    /// Maps player uid to an index in availableColors.
    /// </summary>
    private readonly Dictionary<int, int> playerUid2PlayerColor = new Dictionary<int, int>();
    public Dictionary<int, int> PlayerUid2PlayerColor {
        get {
            return playerUid2PlayerColor;
        }
    }

    void Awake()
    {
        // Overwrites whatever slot 0 holds in the inspector, so the array must have at least one
        // entry.
        availableColors[0].primaryColor = TordatraPrimaryColor;
        availableColors[0].secondaryColor = TordatraSecondaryColor;
        
        DontDestroyOnLoad(transform.gameObject);
    }
}
