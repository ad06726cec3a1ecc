/*
 * Single-method contract that fades the drilling game view in and out.
 */
using UnityEngine;

public interface IDrillGameGUIFadeInOut
{
	void FadeInOutGameView ();
}
