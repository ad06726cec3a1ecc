/*
 * Drives the second-player join panel. Start caches the scale tween and the label's starting
 * colour; ReadyPlayerTwo shows the ready widget, recolours the label and replays the tween;
 * disabling the object restores the waiting text, widget and colour.
 */
using UnityEngine;

public class DrillGameEventStartGUI : MonoBehaviour
{
	public UISprite joinGameCountDownTimer;
	public UISprite readyWidget;
	public UILabel playerTwoState;
	public UILabel playerTwoLabel;
	
	private Color playerTwoInactiveColor;
	
	private TweenScale tweener;
	
	private void Start() 
	{
		tweener = playerTwoState.GetComponent<TweenScale>();
		playerTwoInactiveColor = playerTwoLabel.color;
	}
	
	public void ReadyPlayerTwo(Color player2Color)
	{
		readyWidget.gameObject.SetActive(true);
		
		playerTwoLabel.color = player2Color;
		
		playerTwoState.text = "READY!";
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}
	
	private void OnDisable()
	{
		readyWidget.gameObject.SetActive(false);
		playerTwoState.text = "MOVE JOYSTICK TO ENTER";
		
		playerTwoLabel.color = playerTwoInactiveColor;
	}
}
