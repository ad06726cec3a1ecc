/*
 * Swaps the current background for a target one and activates the scroll bar panel together with
 * each of its children. Unless the target is named "BackgroundEdu", it shows the student or
 * teacher header and loads that header's opening page through GuiShowPage.
 */
using UnityEngine;

public class GuiGoToEduButton : MonoBehaviour {
	
		[SerializeField]
		private GameObject currentBackground;
		[SerializeField]
		private GameObject goToBackground;
		[SerializeField]
		private GameObject HeaderStudentEducationCenter;
		[SerializeField]
		private GameObject HeaderTeacherEducationCenter;

		[SerializeField]
		private GuiShowPage guiShowPage;
		
		[SerializeField]
		private GameObject scrollBarPanel;
		
		public void OnClickGoToEduButton() {
				
				currentBackground.SetActive(false);
				goToBackground.SetActive(true);
				goToBackground.transform.parent.gameObject.SetActive(true);
				scrollBarPanel.SetActive(true);
				
				for (int i = 0; i < scrollBarPanel.transform.childCount; i++) {
						scrollBarPanel.transform.GetChild(i).gameObject.SetActive(true);
				}
				
				// Each header is optional and a null reference skips it. Going to "BackgroundEdu"
				// hides the header instead of loading a page.
				if (HeaderStudentEducationCenter != null) {
						if (!goToBackground.name.Equals("BackgroundEdu")) {
								HeaderStudentEducationCenter.SetActive(true);		
								guiShowPage.DisplayPage("ContentTodaysProgramme");
						} else {
								HeaderStudentEducationCenter.SetActive(false);
						}
				}
				
				if(HeaderTeacherEducationCenter != null){
						if (!goToBackground.name.Equals("BackgroundEdu")) {
								HeaderTeacherEducationCenter.SetActive(true);	
								guiShowPage.DisplayPage("ContentTeacherIntroduction");
						} else {
								HeaderTeacherEducationCenter.SetActive(false);
						}
				}
				
		}
}
