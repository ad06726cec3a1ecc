using UnityEngine;

/**
 * This class allows to pre-select a player color
 **/
public class GuiPlayerColor : MonoBehaviour {

  /// <summary>
  /// Set per instance in the scene to pick the color.
  /// </summary>
  public int colorId;

  void OnClick() {}
}
