/*
 * A message dialog with a headline, body text, an OK button the caller enables and relabels, a
 * cancel button and an optional availability display. Showing the panel, or enabling the OK button
 * after it was disabled, replays every Animation under it.
 */
using System;
using UnityEngine;

public class GuiMessageButtonValue : MonoBehaviour, IGuiPanel, IMessageButtonGui
{
	[SerializeField]
	private UILabel labelHeadline;

	[SerializeField]
	private UILabel labelText;

	[SerializeField]
	private UILabel labelButtonText;

	[SerializeField]
	private UIButton buttonOk;

	[SerializeField]
	private UIButton buttonCancel;

	[SerializeField]
	private AvailabilityGUI availabilityGui;

	public AvailabilityGUI AvailabilityGui
	{
		get
		{
			return this.availabilityGui;
		}
	}

	private void Start()
	{
		// The availability sprite starts empty only when both it and its display are assigned.
		if (this.availabilityGui != null && this.availabilityGui.availabilitySprite != null)
		{
			this.availabilityGui.availabilitySprite.fillAmount = 0f;
		}
	}

	private void Update()
	{
	}

	public void SetText(string headline, string text)
	{
		this.labelHeadline.text = headline;
		// Both colors are reset to one fixed dark tone, so any SetHeadlineColor or
		// SetBlockTextColor call has to come after SetText.
		this.labelHeadline.color = new Color(0.17255f, 0.27451f, 0.30196f);
		this.labelText.text = text;
		this.labelText.color = new Color(0.17255f, 0.27451f, 0.30196f);
	}

	public void SetHeadlineColor(Color color)
	{
		this.labelHeadline.color = color;
	}

	public void SetBlockTextColor(Color color)
	{
		this.labelText.color = color;
	}

	public void SetButtonState(bool canPurchase, string textByButton)
	{
		// A null OK button is treated as a destroyed dialog, the same test HasBeenKilled reports;
		// the call logs a warning and changes nothing.
		if (this.buttonOk == null)
		{
			Debug.LogWarning("Button was null, could be called by callback/event after hide/show was invalidated it by destroying it.\nYou should really find out what the fuck is going on here.\nInfo headline:" + this.labelHeadline);
			return;
		}
		// The animation replays only when the button goes from disabled to enabled, which is
		// checked before isEnabled is overwritten.
		if (!this.buttonOk.isEnabled && canPurchase)
		{
			this.PlayAnimation();
		}
		this.labelButtonText.text = textByButton;
		this.buttonOk.isEnabled = canPurchase;
	}

	public void SetOnOkButtonClicked(Action value)
	{
		this.buttonOk.onClick.Clear();
		this.buttonOk.onClick.Add(new EventDelegate(new EventDelegate.Callback(value.Invoke)));
	}

	public void SetOnCancelButtonClicked(Action value)
	{
		this.buttonCancel.onClick.Clear();
		this.buttonCancel.onClick.Add(new EventDelegate(new EventDelegate.Callback(value.Invoke)));
	}

	public bool HasBeenKilled()
	{
		return this.buttonOk == null;
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		this.PlayAnimation();
	}

	private void PlayAnimation()
	{
		// Plays every Animation on this object and its active children.
		Animation[] componentsInChildren = base.GetComponentsInChildren<Animation>();
		foreach (Animation animation in componentsInChildren)
		{
			animation.Play();
		}
	}

	public void Hide()
	{
		Debug.Log("Hide " + this);
		base.gameObject.SetActive(false);
	}
}
