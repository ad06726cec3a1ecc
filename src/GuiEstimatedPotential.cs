/*
 * A passive panel that shows an estimated potential: a headline, a value text, min and max
 * captions, and the current and previous minimum and maximum numbers. Callers push each piece
 * through its own setter, and Show and Hide toggle the whole GameObject.
 */
using UnityEngine;

public class GuiEstimatedPotential : MonoBehaviour, IEstimatedPotentialGui, IGuiPanel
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
	private UILabel labelCurrentMin;

	[SerializeField]
	private UILabel labelCurrentMax;

	[SerializeField]
	private UILabel labelPreviousMin;

	[SerializeField]
	private UILabel labelPreviousMax;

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

	public void SetValueText(string value)
	{
		this.labelValueText.text = value;
	}

	public void SetMinText(string value)
	{
		this.labelMinText.text = value;
	}

	public void SetMaxText(string value)
	{
		this.labelMaxText.text = value;
	}

	/// <summary>
	/// The number is concatenated with its default float string, so it is shown unrounded, with the
	/// current culture's formatting.
	/// </summary>
	public void SetCurrentMin(float value)
	{
		this.labelCurrentMin.text = string.Empty + value;
	}

	public void SetCurrentMax(float value)
	{
		this.labelCurrentMax.text = string.Empty + value;
	}

	public void SetPreviousMin(float value)
	{
		this.labelPreviousMin.text = string.Empty + value;
	}

	public void SetPreviousMax(float value)
	{
		this.labelPreviousMax.text = string.Empty + value;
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
