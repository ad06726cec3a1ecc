/*
 * Builds one image block of an education page from a Content entry. Setup loads the texture, picks
 * the header, footer or plain texture slot and sizes the widget. Resize recomputes the size for a
 * new parent width, reusing the texture already assigned. Content and Page are the shapes that
 * GuiShowPage deserializes the page JSON into.
 */
using UnityEngine;

[System.Serializable]
public class Content  {
		public string Type;
		public string Value;
		public string LinkURL;
		public string Header;
		public string Footer;
		/// <summary>
		/// Kept as a string; GuiShowPage converts it with Convert.ToInt32.
		/// </summary>
		public string FontSize = "22";
		
		public bool FullWidth;
		public bool Localized;
}

[System.Serializable]
public class Page {
		public System.Collections.Generic.List<Content> Content;
}
		
public class GuiPageImage : UIWidget {
		public UITexture uiImageTexture;
		public UITexture uiHeaderTexture;
		public UITexture uiFooterTexture;

		public UILabel footerLabel;
	
		public Content contentImage;
		
		/// <summary>
		/// Returns the width chosen for the image, so that the caller can give a footer label the
		/// same width.
		/// </summary>
		public int Setup(UIWidget widget, Content pageImage) {
				
				contentImage = pageImage;
	
				Texture2D imageTexture;
				
				// Localized images are loaded from the current language's Images folder; all
				// others come from the shared EducationCenter folder.
				if (pageImage.Localized) {
						imageTexture = Resources.Load<Texture2D>("EduLocalization/EducationCenter/" + LocalizationController.CurrentLanguage + "/Images/" + pageImage.Value);
				} else {
						imageTexture = Resources.Load<Texture2D>("EducationCenter/" + pageImage.Value);
				}
				
				// Header takes precedence when both Header and Footer are set. The slot chosen
				// here must match the one that Resize later reads the texture back from.
				if (pageImage.Header != null) {
						return SetUITexture(widget, pageImage, uiHeaderTexture, imageTexture);
				} else if (pageImage.Footer != null) {
						return SetUITexture(widget, pageImage, uiFooterTexture, imageTexture);
				} else {
						return SetUITexture(widget, pageImage, uiImageTexture, imageTexture);
				}
		}
		
		public int Resize(UIWidget widget) {
				
				if (contentImage.Header != null) {
						return ResizeUITexture(widget, contentImage, uiHeaderTexture, (Texture2D)uiHeaderTexture.mainTexture);
				} else if (contentImage.Footer != null) {
						return ResizeUITexture(widget, contentImage, uiFooterTexture, (Texture2D)uiFooterTexture.mainTexture);
				} else {
						return ResizeUITexture(widget, contentImage, uiImageTexture, (Texture2D)uiImageTexture.mainTexture);
				}
		}
		
		/// <summary>
		/// Sizes the block from the texture plus its frame: a header adds 40 wide and 60 high, a
		/// footer adds 40 by 40. An 800x400 image with a header becomes 840x460; in a 600-wide
		/// parent, 840 exceeds 600, so the widget becomes 600 wide and 600*460/840 = 328 high.
		/// Smaller images keep their own size unless FullWidth is set.
		/// </summary>
		public int SetUITexture(UIWidget widget, Content pageImage, UITexture uiTexture, Texture2D imageTexture) {
				
				uiTexture.gameObject.SetActive(true);
				uiTexture.mainTexture = imageTexture;
	
				UIWidget collWidget = GetComponent<UIWidget>();
	
				float imageWidth = imageTexture.width;
				float imageHeight = imageTexture.height;
	
				if (pageImage.Header != null) {
						uiTexture.GetComponentInChildren<UILabel>().text = pageImage.Header;
						imageHeight += 60;
						imageWidth += 40;	
				} else if (pageImage.Footer != null) {
						imageHeight += 40;
						imageWidth += 40;
				}
	
				float ratioY = (float)imageHeight / imageWidth;
				
				if (pageImage.FullWidth || (int)imageWidth > widget.width) {
						collWidget.width = widget.width;
						collWidget.height = (int)(widget.width * ratioY);
				} else {
						collWidget.width = (int)imageWidth;
						collWidget.height = (int)imageHeight;
				}
	
				// With a LinkURL, a click handler that opens it is added. Without one, the button
				// is disabled.
				if (pageImage.LinkURL != null) {
						uiTexture.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => Application.OpenURL(pageImage.LinkURL)));
				} else {
						uiTexture.GetComponent<UIButton>().enabled = false;
				}
	
				// The collider always spans the full parent width and is centred on it, and its
				// height becomes this widget's height.
				BoxCollider boxCol = GetComponent<BoxCollider>();
				boxCol.size = new Vector3(widget.width, boxCol.size.y, boxCol.size.z);
				boxCol.center = new Vector3(widget.width * 0.5f, boxCol.center.y, boxCol.center.z);
	
				width = widget.width;
				height = (int)(boxCol.size.y);
	
				return collWidget.width;
		}
		
		/// <summary>
		/// Applies the same sizing as SetUITexture for a changed parent width. It leaves the
		/// texture slot and the button untouched.
		/// </summary>
		public int ResizeUITexture(UIWidget widget, Content pageImage, UITexture uiTexture, Texture2D imageTexture) {
				UIWidget collWidget = GetComponent<UIWidget>();
	
				float imageWidth = imageTexture.width;
				float imageHeight = imageTexture.height;
	
				if (pageImage.Header != null) {
						uiTexture.GetComponentInChildren<UILabel>().text = pageImage.Header;
						imageHeight += 60;
						imageWidth += 40;	
				} else if (pageImage.Footer != null) {
						imageHeight += 40;
						imageWidth += 40;
				}
	
				float ratioY = (float)imageHeight / imageWidth;
				
				if (pageImage.FullWidth || (int)imageWidth > widget.width) {
						collWidget.width = widget.width;
						collWidget.height = (int)(widget.width * ratioY);
				} else {
						collWidget.width = (int)imageWidth;
						collWidget.height = (int)imageHeight;
				}
	
				BoxCollider boxCol = GetComponent<BoxCollider>();
				boxCol.size = new Vector3(widget.width, boxCol.size.y, boxCol.size.z);
				boxCol.center = new Vector3(widget.width * 0.5f, boxCol.center.y, boxCol.center.z);
	
				width = widget.width;
				height = (int)(boxCol.size.y);
	
				return collWidget.width;
		}
}
