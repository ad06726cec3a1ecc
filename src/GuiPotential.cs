/*
 * A passive panel that shows a potential headline, a value text, min and max captions and a
 * current maximum; Show and Hide toggle the GameObject.
 */
using UnityEngine;

public class GuiPotential : MonoBehaviour, IGuiPanel, IPotentialGui
{
	[SerializeField]
	private UILabel labelHeadline;

	[SerializeField]
	private UILabel labelValueText;

	[SerializeField]
	private UILabel labelMinText;

	[SerializeField]
	private UILabel labelMaxText;

	[SerializeField]
	private UILabel labelCurrentMax;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetHeadline(string value)
	{
		this.labelHeadline.text = value;
	}

	public void SetMinText(string value)
	{
		this.labelMinText.text = value;
	}

	public void SetMaxText(string value)
	{
		this.labelMaxText.text = value;
	}

	public void SetCurrentMax(float value)
	{
		// The float is concatenated with its default string form, unrounded and formatted for the
		// current culture.
		this.labelCurrentMax.text = string.Empty + value;
	}

	public void SetValueText(string value)
	{
		this.labelValueText.text = value;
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
