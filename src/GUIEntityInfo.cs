/*
 * A passive panel that writes an entity's headline, owner name and description into labels
 * assigned in the Inspector, and shows or hides itself by toggling its GameObject.
 */
using UnityEngine;

public class GuiEntityInfo : MonoBehaviour, IEntityInfoGui, IGuiPanel
{
	[SerializeField]
	private UILabel labelUnitIcon;

	[SerializeField]
	private UILabel labelHeadline;

	[SerializeField]
	private UILabel labelSubHeadline;

	[SerializeField]
	private UILabel labelDescHead;

	[SerializeField]
	private UILabel labelDescBlock;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetUnitIcon(UnitIcon value)
	{
	}

	/// <summary>
	/// The headline and owner name are always written together, so a caller changing one must pass
	/// the other again.
	/// </summary>
	public void SetTopText(string headline, string ownerName)
	{
		this.labelHeadline.text = headline;
		this.labelSubHeadline.text = ownerName;
	}

	public void SetDescription(string headline, string blocktext)
	{
		this.labelDescHead.text = headline;
		this.labelDescBlock.text = blocktext;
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
