/*
 * A panel with a text line and a start button; the caller sets the button's enabled state, caption
 * and click action, and Show and Hide toggle the GameObject.
 */
using System;
using UnityEngine;

public class GuiMinigameStarter : MonoBehaviour, IGuiPanel, IMinigameStarterGui
{
	[SerializeField]
	private UILabel labelText;

	[SerializeField]
	private UILabel labelButtonText;

	[SerializeField]
	private UIButton buttonStart;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetStartButtonState(bool show, string buttonText, string text)
	{
		this.labelText.text = text;
		this.buttonStart.isEnabled = show;
		// The caption label is optional and is skipped when unassigned.
		if (this.labelButtonText != null)
		{
			this.labelButtonText.text = buttonText;
		}
	}

	/// <summary>
	/// Earlier handlers are cleared first, so only the latest action runs when start is clicked.
	/// </summary>
	public void SetOnStart(Action value)
	{
		this.buttonStart.onClick.Clear();
		this.buttonStart.onClick.Add(new EventDelegate(new EventDelegate.Callback(value.Invoke)));
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
