/*
 * Builds a page at runtime from JSON. A language-specific text asset is deserialized into a Page,
 * and each Content entry becomes a child of the UITable by cloning the header, body, image or
 * section-break prefab. Spacer prefabs sized by paddingHeight go between neighbouring items, and
 * widths follow this object's own UIWidget. The table is repositioned once all children exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

using UnityEngine;

public class TestPDF : MonoBehaviour
{	
	#region private vars
	
	private UIWidget widget;
	
	#endregion

	#region Public variables
	
	public GameObject headerLabel;
	public GameObject bodyLabel;
	public GameObject contentImage;
	public GameObject contentImageFooter;
	public GameObject contentPadding;
	public GameObject sectionBreak;
	public UITable table;
	public int paddingHeight = 30;
	public int sectionBreakHeight = 40;
	public Page page;
	#endregion

	#region Unity Lifecycle
	
	void Start () {
		widget = GetComponent<UIWidget>();
		StartCoroutine(fillContent());
	}

	private IEnumerator fillContent()
	{
		yield return new WaitForSeconds(0.1f);
		
		TextAsset contentAsset = Resources.Load<TextAsset>("Localization/EducationCenter/" + LocalizationController.CurrentLanguage + "/ContentTestJson");
		page = JsonReader.Deserialize<Page>(contentAsset.text);

		for (int i = 0; i < page.Content.Count; i++)
		{
			// A Type that matches no case adds nothing, but it can still get a padding spacer
			// after it.
			switch(page.Content[i].Type) 
			{
			case "Header":
				SetupUILabel(headerLabel, page.Content[i].Value);
				break;
			case "Body":
				SetupUILabel(bodyLabel, page.Content[i].Value);
				break;
			case "Image":
				SetupUIImage(page.Content[i]);
				break;
			case "SectionBreak":
				GameObject sectionBreakgO = NGUITools.AddChild(table.gameObject, sectionBreak);
				UIWidget sectionWidget = sectionBreakgO.GetComponent<UIWidget>();
				sectionWidget.width = widget.width;
				sectionWidget.height = sectionBreakHeight;
				break;
			}
			
			// A spacer goes only between two neighbours when neither is a SectionBreak; the
			// last-index check also keeps Content[i+1] in range. Example: Header, Body,
			// SectionBreak, Image gives one spacer, between Header and Body.
			if(i != page.Content.Count - 1 && page.Content[i].Type != "SectionBreak" && page.Content[i+1].Type != "SectionBreak") 
			{
				GameObject paddinggO = NGUITools.AddChild(table.gameObject, contentPadding);
				UIWidget paddingWidget = paddinggO.GetComponent<UIWidget>();
				paddingWidget.width = widget.width;
				paddingWidget.height = paddingHeight;
			}
		}
		
		// Repositions at once, then again on the next frame through repositionNow, after the
		// yield.
		table.Reposition();
		yield return null;
		table.repositionNow = true;
	}

	private void SetupUILabel(GameObject labelGameObject, string localizationString)
	{
		GameObject labelgO = NGUITools.AddChild(table.gameObject, labelGameObject);
		UILabel label = labelgO.GetComponent<UILabel>();
		label.text = localizationString;
		label.width = (int)widget.localSize.x;
	}

	private void SetupUIImage(Content image)
	{
		GameObject imageGo = NGUITools.AddChild(table.gameObject, contentImage);
		GuiPageImage cImg = imageGo.GetComponent<GuiPageImage>();
		// Setup returns the image width, which the footer label then copies.
		int imgWidth = cImg.Setup(widget, image);

		if(image.Footer != null)
		{
			GameObject footerGo = NGUITools.AddChild(table.gameObject, contentImageFooter);
			UILabel footerLabel = footerGo.GetComponent<UILabel>();
			footerLabel.text = image.Footer;
			footerLabel.width = imgWidth;
		}
	}
	#endregion
}
