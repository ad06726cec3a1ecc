/*
 * Sets a widget's localized text or sprite from an ELocalizeKey when it starts and again on each
 * later enable.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/UI/Localize"), ExecuteInEditMode, RequireComponent(typeof(UIWidget))]
public class UILocalize : MonoBehaviour
{
	public ELocalizeKey key;

	[HideInInspector]
	public string stringKey;

	private bool mStarted;

	public string value
	{
		set
		{
			// Null or empty values are ignored; a label acting as an input's label gets the
			// placeholder text instead of its own text.
			if (!string.IsNullOrEmpty(value))
			{
				UIWidget component = base.GetComponent<UIWidget>();
				UILabel uILabel = component as UILabel;
				UISprite uISprite = component as UISprite;
				if (uILabel != null)
				{
					UIInput uIInput = NGUITools.FindInParents<UIInput>(uILabel.gameObject);
					if (uIInput != null && uIInput.label == uILabel)
					{
						uIInput.defaultText = value;
					}
					else
					{
						uILabel.text = value;
					}
				}
				else if (uISprite != null)
				{
					UIButton uIButton = NGUITools.FindInParents<UIButton>(uISprite.gameObject);
					// A sprite that is its button's tween target also becomes the button's normal
					// sprite.
					if (uIButton != null && uIButton.tweenTarget == uISprite.gameObject)
					{
						uIButton.normalSprite = value;
					}
					uISprite.spriteName = value;
					uISprite.MakePixelPerfect();
				}
			}
		}
	}

	private void OnEnable()
	{
		// Before Start has run, enabling does nothing; Start does the first localization.
		if (this.mStarted)
		{
			this.OnLocalize();
		}
	}

	private void Start()
	{
		this.mStarted = true;
		if (!string.IsNullOrEmpty(this.stringKey))
		{
			// A stringKey that does not parse leaves the serialized key unchanged.
			try
			{
				this.key = (ELocalizeKey)((int)Enum.Parse(typeof(ELocalizeKey), this.stringKey));
			}
			catch (Exception)
			{
			}
		}
		this.OnLocalize();
	}

	private void OnLocalize()
	{
		// With no localization controller present, the widget keeps its current content.
		if (!LocalizationController.Present())
		{
			return;
		}
		this.value = GUIString.LocalizeKey2GuiString(this.key, new string[0]);
	}
}
