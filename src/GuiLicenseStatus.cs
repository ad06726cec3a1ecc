/*
 * A license status panel with a text line and a purchase button; the caller sets the button's
 * enabled state, caption and click action, and Show and Hide toggle the GameObject.
 */
using System;
using UnityEngine;

public class GuiLicenseStatus : MonoBehaviour, IGuiPanel, ILicenseStatusGui
{
	[SerializeField]
	private UILabel labelText;

	[SerializeField]
	private UIButton buttonPurchase;

	[SerializeField]
	private UILabel labelButtonText;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetPurchaseButtonState(bool show, string buttonText, string text)
	{
		this.labelText.text = text;
		this.buttonPurchase.isEnabled = show;
		// The caption label is optional and is skipped when unassigned.
		if (this.labelButtonText != null)
		{
			this.labelButtonText.text = buttonText;
		}
	}

	/// <summary>
	/// Earlier handlers are cleared first, so only the latest action runs on click.
	/// </summary>
	public void SetOnBuy(Action value)
	{
		this.buttonPurchase.onClick.Clear();
		this.buttonPurchase.onClick.Add(new EventDelegate(new EventDelegate.Callback(value.Invoke)));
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
