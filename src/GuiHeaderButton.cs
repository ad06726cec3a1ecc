/*
 * A header tab button that sets its label to a localized caption chosen by its key. When clicked,
 * it has GuiShowPage load the page named by jsonFileName.
 */
using UnityEngine;

public class GuiHeaderButton : MonoBehaviour {

	[SerializeField]
	private string key;
	public string Key { get { return key; } }

	[SerializeField]
	private GuiShowPage guiShowPage;

	[SerializeField]
	private string jsonFileName;
	
	void Start() {
		UILabel label = GetComponentInChildren <UILabel>();
		// A key that matches none of these cases leaves the label text as it was set in the scene.
		switch(key){
			case "ButtonToday": label.text = GUIString.EduCenterButtonToday; break;
			case "ButtonThemes": label.text = GUIString.EduCenterButtonThemes; break;
			case "ButtonExperiments": label.text = GUIString.EduCenterButtonExperiments; break;
			case "ButtonTasks": label.text = GUIString.EduCenterButtonTasks; break;
			case "ButtonGlossary": label.text = GUIString.EduCenterButtonGlossary; break;
			case "ButtonIntroduction": label.text = GUIString.EduCenterButtonIntroduction; break;
			case "ButtonInformation": label.text = GUIString.EduCenterButtonInformation; break;
			case "ButtonLessons": label.text = GUIString.EduCenterButtonLessons; break;
			case "ButtonStudy": label.text = GUIString.EduCenterButtonStudy; break;
		}
		
	}
	
	public string activeSprite;

	public void OnClick() {
		// An empty jsonFileName makes the click do nothing.
		if (jsonFileName != string.Empty) { 
			guiShowPage.DisplayPage(jsonFileName);
		}
	}
}
