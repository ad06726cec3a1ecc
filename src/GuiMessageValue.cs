/*
 * A panel that shows a text and a value label, with the value's color set from a packed integer.
 */
using UnityEngine;

public class GuiMessageValue : MonoBehaviour, IGuiPanel, IMessageValueGui
{
	[SerializeField]
	private UILabel labelText;

	[SerializeField]
	private UILabel labelValue;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetText(string txt)
	{
		this.labelText.text = txt;
	}

	public void SetValue(string txt)
	{
		this.labelValue.text = txt;
	}

	public void SetValueColor(uint colorValue)
	{
		// The packed RGBA integer is unpacked, then alpha is forced to 1 so the value is always
		// opaque.
		Color color = NGUIMath.IntToColor((int)colorValue);
		color.a = 1f;
		this.labelValue.color = color;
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
