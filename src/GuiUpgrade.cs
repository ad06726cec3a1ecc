/*
 * Fills an upgrade panel with a description, a price, an optional popup of upgrade types and a
 * purchase button whose handler is replaced on each set. SetUpgradeTypes fills the popup with enum
 * names, and SetOnUpgradeSelected parses the chosen name back into an UpgradeUnitType.
 */
using System;
using UnityEngine;

public class GuiUpgrade : MonoBehaviour, IGuiPanel, IUpgradeGui
{
	[SerializeField] private UILabel labelText;
	[SerializeField] private UILabel labelPrice;
	[SerializeField] private UILabel labelPurchase;
	[SerializeField] private UIButton buttonPurchase;
	[SerializeField] private UIPopupList upgradeTypeList;
	
	private void Start()
	{}

	private void Update()
	{}
	
	
	
	#region IUpgradeGui Members

	public void SetShowTutorial(bool value)
	{
	}

	public void SetTutorialText(string value)
	{
	}

	public void SetUnitType(DrillPlatformType value)
	{
	}

	public void SetText(string value)
	{
		labelText.text = value;
	}

	public void SetPrice(string value)
	{
		labelPrice.text = value;
	}

	public void SetOnUpgradeSelected(Action<UpgradeUnitType> value)
	{
		// Keeps the popup's first onChange entry and replaces any others, so this needs at least
		// one existing entry, and repeated calls do not stack callbacks.
		var onChangeDelegate = upgradeTypeList.onChange[0];
		upgradeTypeList.onChange.Clear();
		upgradeTypeList.onChange.Add(onChangeDelegate);
		upgradeTypeList.onChange.Add(new EventDelegate(new EventDelegate.Callback(() =>
		{
			var upgradeType = (UpgradeUnitType) Enum.Parse(typeof(UpgradeUnitType), upgradeTypeList.value);
			value(upgradeType);
		})));
	}

	public void SetOnProceedFromUpgrade(Action value)
	{
		buttonPurchase.onClick.Clear();
		buttonPurchase.onClick.Add(new EventDelegate(new EventDelegate.Callback(value)));
	}

	public void SetPurchaseButtonState(bool show, string buttonText, string text)
	{
		// The explanatory text shows only while the button is disabled; show true clears it.
		labelPurchase.text = show ? string.Empty : text;
		buttonPurchase.isEnabled = show;
		
		var label = buttonPurchase.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = buttonText;
		}
	}
	
	public void SetUpgradeTypes(UpgradeUnitType[] types, int selectionIndex)
	{
		if (types != null)
		{
			upgradeTypeList.gameObject.SetActive(true);
			upgradeTypeList.items.Clear();
			for (var i = 0; i < types.Length; i++)
			{
				upgradeTypeList.items.Add(types[i].ToString());
			}
			// selectionIndex must be a valid index into types; for example, three types with index
			// 2 selects the last name.
			upgradeTypeList.value = types[selectionIndex].ToString();
		}
		else
		{
			upgradeTypeList.gameObject.SetActive(false);
		}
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
