/*
 * Drilling game GUI contract: show, hide, its DrillGameGUI and a completion callback.
 */
using UnityEngine;

public interface IDrillingGameGui
{
	ButtonClickedDelegate OnDrillingGameComplete{set;get;}	
	DrillGameGUI drillGameGUI { get; }
	void Show();
	void Hide();
}
