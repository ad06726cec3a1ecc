/*
 * Renders an education page from a localized JSON file into a UITable. DisplayPage clears the
 * previous page and starts showPage, which deserializes the file into Page, creates a child widget
 * for each Content entry plus padding, lays out the table and anchors the background sprite around
 * the content. UpdateViewableObjects then runs every frame, deactivating items far from the
 * visible scroll position and redoing the layout when the screen size changes. contentGameobjects
 * holds every created widget in creation order and is shared by all these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Pathfinding.Serialization.JsonFx;

public class GuiShowPage : MonoBehaviour {
	public UIScrollView scrollView;
	public GuiPlaceScrollBar placeScrollBar;
	public GameObject backgroundPanel;
	public GameObject backgroundScroll;
	public GameObject headerLabel;
	public GameObject textLabel;
	public GameObject boldTextLabel;
	public GameObject bodyListLabel;
	public GameObject DoubleColumnLabel;
	public GameObject contentImage;
	public GameObject contentImageFooter;
	public GameObject contentPadding;
    public int paddingHeight = 30;
	public GameObject sectionBreak;
    public int sectionBreakHeight = 40;
    public UITable table;
	public Page page;
	private UIWidget widget;
	/// <summary>
	/// SetAnchors ties the background to the first and last entries, so the order of this list
	/// matters.
	/// </summary>
	private List<UIWidget> contentGameobjects = new List<UIWidget>();

	/// <summary>
	/// Cleared to end the culling loop when a new page is requested.
	/// </summary>
	private bool updateScroolViewItems;
	private int lastWidth;
	private int lastHeight;

	private string savedJson;

	public string SavedJson {
		get {return savedJson; }
	}
	
	void Awake() {
		widget = GetComponent<UIWidget>();
	}

	/// <summary>
	/// Stopping coroutines and clearing the flag before HidePage keeps an earlier showPage or
	/// culling loop from touching destroyed widgets.
	/// </summary>
	public void DisplayPage(string pageName) {
		updateScroolViewItems = false;
		StopAllCoroutines();
		gameObject.SetActive(true);
		gameObject.GetComponent<GuiFingerGesturePinch>().OnReset();
		
		HidePage();
		
		for (int i = 0; i < backgroundPanel.transform.childCount; i++) {
				backgroundPanel.transform.GetChild(i).gameObject.SetActive(true);
		}
		backgroundScroll.SetActive(true);
		
		widget = GetComponent<UIWidget>();
		StartCoroutine(showPage(pageName));
	}
		
	IEnumerator showPage(string pageName){
		// Anchors are updated and a frame is waited, so that widget has its settled width before
		// children are sized from it.
		widget.UpdateAnchors();
		yield return null;
		
		TextAsset contentAsset = Resources.Load<TextAsset>("EduLocalization/EducationCenter/" + LocalizationController.CurrentLanguage + "/" + pageName);
		
		// Set before parsing, so SavedJson reports the last requested page name.
		savedJson = pageName;
		
		page = JsonReader.Deserialize<Page>(contentAsset.text);
		for (int i = 0; i < page.Content.Count; i++) {
			switch (page.Content[i].Type) { 
				case "Header":
					SetupUILabel(headerLabel, page.Content[i].Value, page.Content[i].FontSize);
					break;
				case "Text":
					SetupUILabel(textLabel, page.Content[i].Value, page.Content[i].FontSize);
					break;
				case "BoldText":
					SetupUILabel(boldTextLabel, page.Content[i].Value, page.Content[i].FontSize);
					break;
				case "ListItem":
					// For list items, Value is the number and Footer holds the item text.
					SetupUIList(bodyListLabel, page.Content[i].Value, page.Content[i].Footer, page.Content[i].FontSize);
					break;
				case "2ColumnLabel":
					// Value fills the first column and Footer fills the second.
					Setup2ColumnLabel(DoubleColumnLabel, page.Content[i].Value, page.Content[i].Footer);
					break;
				case "Image":
					SetupUIImage(page.Content[i]);
					break;
				case "Padding":
					UIWidget paddingWidget = NGUITools.AddChild(table.gameObject, contentPadding).GetComponent<UIWidget>();
					paddingWidget.width = widget.width;
					// Value holds the padding height and must parse as an integer.
					paddingWidget.height = System.Convert.ToInt32(page.Content[i].Value);
					contentGameobjects.Add(paddingWidget);
					break;
				case "SectionBreak":
					UIWidget sectionWidget = NGUITools.AddChild(table.gameObject, sectionBreak).GetComponent<UIWidget>();
					sectionWidget.width = widget.width;
					sectionWidget.height = sectionBreakHeight;
					contentGameobjects.Add(sectionWidget);
					break;
			}
			// Standard padding goes between neighbouring entries, except next to a section break.
			// For Text, SectionBreak, Text, only the break separates the two texts. An unknown
			// Type adds no widget but still gets padding.
			if (i != page.Content.Count - 1)
			{
				if (page.Content[i].Type != "SectionBreak" && page.Content[i + 1].Type != "SectionBreak")
				{
					UIWidget paddingWidget = NGUITools.AddChild(table.gameObject, contentPadding).GetComponent<UIWidget>();
					paddingWidget.width = widget.width;
					paddingWidget.height = paddingHeight;
					contentGameobjects.Add(paddingWidget);
				}
			}
		}
		
		//Needed for scroller to go all the way down.
		UIWidget lastPaddingWidget = NGUITools.AddChild(table.gameObject, contentPadding).GetComponent<UIWidget>();
		lastPaddingWidget.width = widget.width;
		lastPaddingWidget.height = 60;
		contentGameobjects.Add(lastPaddingWidget);
		
		// Reposition runs now and is requested again for the next frame through repositionNow,
		// before the background is anchored.
		table.Reposition();
		yield return null;
		table.repositionNow = true;
		
		SetAnchors(backgroundScroll);
	
		yield return null;
		
		// Once the layout has settled, each label's collider takes the label's height and keeps
		// its x size.
		foreach (UIWidget cgo in contentGameobjects) {
			UILabel label = cgo.GetComponent<UILabel>();
			if (label != null) {
				BoxCollider boxC = cgo.GetComponent<BoxCollider>();
				boxC.size = new Vector3(boxC.size.x, label.height);
			}
		}	
		
		updateScroolViewItems = true;
		lastWidth = Screen.width;
		lastHeight = Screen.height;

		StartCoroutine(UpdateViewableObjects());
	}
	
	IEnumerator UpdateViewableObjects() {
		while (updateScroolViewItems) {
			yield return 0;
			
			// The active band runs from 50 above to 500 below the scroll offset. With the scroll
			// view at y 1000, the band is -950 to -1500, so an item at -1200 with height 100 stays
			// active.
			float yStart = (scrollView.transform.localPosition.y * -1) + 50;
			float yEnd = (scrollView.transform.localPosition.y * -1) - 500;

			// The first and last entries are skipped and stay active, because SetAnchors ties the
			// background to them.
			for (int i = 1; i < contentGameobjects.Count-1; i++) {
				if (contentGameobjects[i].transform.localPosition.y - contentGameobjects[i].height < yStart) {
					if (contentGameobjects[i].transform.localPosition.y > yEnd) {
						contentGameobjects[i].gameObject.SetActive(true);
						continue;
					}
				}
				contentGameobjects[i].gameObject.SetActive(false);
			}
			
			// On a screen size change, the panel, widget and scroll bar anchors are refreshed over
			// several frames. Every item is then reactivated and set to the new width, and the
			// table and background are laid out again.
			if ((lastWidth != Screen.width) || (lastHeight != Screen.height)) {
				
				UIPanel panel = scrollView.GetComponent<UIPanel>();
				scrollView.ResetPosition();
				panel.ResetAndUpdateAnchors();
				widget.ResetAndUpdateAnchors();
				yield return null;
				placeScrollBar.ScrollBarPanel.ResetAndUpdateAnchors();
				yield return null;
				yield return null;
				yield return null;
				
				placeScrollBar.PlaceScrollBar();
				
				foreach (UIWidget cgo in contentGameobjects) {
						cgo.gameObject.SetActive(true);

						cgo.width = (int)widget.localSize.x;
						GuiPageImage image = cgo.GetComponent<GuiPageImage>();
						if (image != null) {
								// Images get their new width from Resize, and a footer label is
								// given the same width.
								int preferredWidth = image.Resize(widget);
								if (image.contentImage.Footer != null) {
										image.footerLabel.width = preferredWidth;
								}
						}
				}
				
				table.Reposition();
				yield return null;
				table.repositionNow = true;

				SetAnchors(backgroundScroll);
				
				foreach (UIWidget cgo in contentGameobjects) {
						UILabel label = cgo.GetComponent<UILabel>();
						if (label != null) {
								BoxCollider boxC = cgo.GetComponent<BoxCollider>();
								boxC.size = new Vector3(boxC.size.x, label.height);
						}
				}
				
				lastWidth = Screen.width;
				lastHeight = Screen.height;
			}
		}
	}

	/// <summary>
	/// The font size string, such as "22", is parsed with Convert.ToInt32, and the label spans the
	/// page width.
	/// </summary>
	private void SetupUILabel(GameObject labelGameObject, string localizationString, string fontSize) {
		int size = System.Convert.ToInt32(fontSize);
			UILabel label = NGUITools.AddChild(table.gameObject, labelGameObject).GetComponent<UILabel>();
			label.text = localizationString;
			label.width = (int)widget.localSize.x;
			label.fontSize = size;
			contentGameobjects.Add(label);
	}
	
	private void Setup2ColumnLabel(GameObject labelGameObject, string firstColumn, string secondColumn) {
		UILabel label = NGUITools.AddChild(table.gameObject, labelGameObject).GetComponent<UILabel>();
		label.text = firstColumn;
		label.width = (int)widget.localSize.x;
		
		UILabel label2 = label.transform.FindChild("2ndColumnLabel").GetComponent<UILabel>();
		label2.text = secondColumn;
		
		contentGameobjects.Add(label);
	}

	private void SetupUIList(GameObject labelGameObject, string localizationNumber, string localizationString, string fontSize) {
		int size = System.Convert.ToInt32(fontSize);
			UILabel label = NGUITools.AddChild(table.gameObject, labelGameObject).GetComponent<UILabel>();
			label.text = localizationString;
			// The text is 30 narrower than the page, beside its NumberLabel child.
			label.width = (int)widget.localSize.x - 30;
			label.fontSize = size;
			UILabel number = label.transform.FindChild("NumberLabel").GetComponent<UILabel>();
			number.text = localizationNumber;
			number.fontSize = size;
			contentGameobjects.Add(label);
	}

	/// <summary>
	/// The footer label takes the width returned by Setup and is linked back through footerLabel,
	/// so it can follow later resizes.
	/// </summary>
	private void SetupUIImage(Content image) {
		GuiPageImage imageTexture = NGUITools.AddChild(table.gameObject, contentImage).GetComponent<GuiPageImage>();
		int preferredWidth = imageTexture.Setup(widget, image);
		if (image.Footer != null) {
			UILabel imageFooter = NGUITools.AddChild(table.gameObject, contentImageFooter).GetComponent<UILabel>();
			imageFooter.text = image.Footer;
			imageFooter.width = preferredWidth;
			imageTexture.footerLabel = imageFooter;
			
			contentGameobjects.Add(imageFooter);
		}
		contentGameobjects.Add(imageTexture);
	}
	
	/// <summary>
	/// Destroys every created widget immediately rather than at frame end, then empties the list.
	/// </summary>
	public void HidePage() {
			foreach (UIWidget cgo in contentGameobjects) {
					DestroyImmediate(cgo.gameObject);
			}
			contentGameobjects.Clear();
	}

	/// <summary>
	/// Anchors the sprite to the first item on the left, right and top, and to the last item at the
	/// bottom, with fixed margins. The list is not empty here because showPage always appends a
	/// final padding widget.
	/// </summary>
	private void SetAnchors(GameObject backgroundScroll) {
		UISprite sprite = backgroundScroll.GetComponent<UISprite>();
		sprite.leftAnchor.target = contentGameobjects.ElementAt(0).transform;
		sprite.leftAnchor.absolute = -40;
		sprite.rightAnchor.target = contentGameobjects.ElementAt(0).transform;
		sprite.rightAnchor.absolute = 40;
		sprite.bottomAnchor.target = contentGameobjects.Last().transform;
		sprite.bottomAnchor.absolute = 10;
		sprite.topAnchor.target = contentGameobjects.ElementAt(0).transform;
		sprite.topAnchor.absolute = 40;
		sprite.ResetAndUpdateAnchors();
		
		scrollView.ResetPosition();
	}
}
