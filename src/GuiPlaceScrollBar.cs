/*
 * Aligns this object's x with the clip region x of ScrollBarPanel, keeping its y and setting z to
 * 0.
 */
using UnityEngine;
using System.Collections;

public class GuiPlaceScrollBar : MonoBehaviour {
	public UIPanel ScrollBarPanel;

// Use this for initialization
	IEnumerator Start () {
			// Waits three frames before the first placement. GuiShowPage calls PlaceScrollBar
			// again after a screen resize.
			yield return null;
			yield return null;
			yield return null;
			PlaceScrollBar();
	}
	
	public void PlaceScrollBar(){
		transform.localPosition = new Vector3(ScrollBarPanel.baseClipRegion.x, transform.localPosition.y);
	}
	
}
