/*
 * Turns the UIButton on this object into a panel toggle. Each click flips the showing state, shows
 * the pressed sprite as the normal look while open, and activates or deactivates the parent of
 * panelWidget. SetPanelType should run first, because it loads the sprite pair the toggle swaps
 * between.
 */
using System;
using UnityEngine;

public class GuiPanelButton : MonoBehaviour
{
	internal System.Action onCallbackToggle;

	[SerializeField]
	internal UIWidget panelWidget;

	private UIButton uiButton;

	private bool showing;

	private string normalSprite;

	private string pressedSprite;

	private void Awake()
	{
		this.uiButton = base.GetComponent<UIButton>();
		// Clearing first makes Toggle the only click handler.
		this.uiButton.onClick.Clear();
		this.uiButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.Toggle)));
	}

	private void OnDestroy()
	{
		this.uiButton.onClick.Clear();
		this.onCallbackToggle = null;
	}

	public void SetPanelType(GuiPanelType panelType)
	{
		UIIconStrings.GetNormalSprite(panelType, out this.normalSprite, out this.pressedSprite);
		this.uiButton.normalSprite = this.normalSprite;
		this.uiButton.pressedSprite = this.pressedSprite;
	}

	private void Toggle()
	{
		// The new state is computed before onCallbackToggle runs. If the callback calls Show or
		// Hide itself, the toggle still applies the state it computed.
		bool flag = !this.showing;
		if (this.onCallbackToggle != null)
		{
			this.onCallbackToggle();
		}
		this.showing = flag;
		if (this.showing)
		{
			this.Show();
		}
		else
		{
			this.Hide();
		}
	}

	public void Show()
	{
		this.showing = true;
		this.uiButton.normalSprite = this.pressedSprite;
		this.panelWidget.transform.parent.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.showing = false;
		this.uiButton.normalSprite = this.normalSprite;
		if (this.panelWidget == null)
		{
			Debug.LogError("panelWidget was null and it shouldn't be");
			return;
		}
		this.panelWidget.transform.parent.gameObject.SetActive(false);
	}
}
