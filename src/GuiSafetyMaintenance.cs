/*
 * Drives a small panel with one safety-maintenance button: SetButtonState fills its texts and
 * enables or disables it, SetOnButtonClicked swaps its single click handler, and Show and Hide
 * toggle the game object.
 */
using System;
using UnityEngine;

public class GuiSafetyMaintenance : MonoBehaviour, IGuiPanel, ISafetyMaintenanceGui
{
	[SerializeField] private UILabel labelText;
	[SerializeField] private UILabel labelButtonText;
	[SerializeField] private UIButton buttonSafetyMaintenance;
	
	private void Start()
	{}

	private void Update()
	{}
	
	
	#region ISafetyMaintenanceGui Members

	public void SetButtonState(bool show, string buttonText, string text)
	{
		labelText.text = text;
		buttonSafetyMaintenance.isEnabled = show;
		
		// The button label is optional; when it is not assigned, only the main text and the
		// enabled state change.
		if (labelButtonText != null)
		{
			labelButtonText.text = buttonText;	
		}
	}
	
	public void SetOnButtonClicked(Action value)
	{
		buttonSafetyMaintenance.onClick.Clear();
		buttonSafetyMaintenance.onClick.Add(new EventDelegate(new EventDelegate.Callback(value)));
	}

	#endregion

	#region IGuiPanel Members

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
