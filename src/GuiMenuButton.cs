/*
 * A menu entry that hides the menu buttons, shows the scroll view and, unless jsonFileName is
 * empty, loads that page through GuiShowPage.
 */
using UnityEngine;

public class GuiMenuButton : MonoBehaviour {

		[SerializeField]
		private GameObject	scrollView;
		[SerializeField]	
		private GameObject menuButtons;
	
		[SerializeField]
		private string key;
		public string Key { get { return key; } }
	
		[SerializeField]
		private GuiShowPage guiShowPage;
		
		[SerializeField]
		private string jsonFileName;
	
		public void OnClick() {
			menuButtons.SetActive(false);
			scrollView.SetActive(true);
			if (jsonFileName != string.Empty) { 
				guiShowPage.DisplayPage(jsonFileName);
			}
		}
}
