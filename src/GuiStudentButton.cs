/*
 * Opens the student section of the education center. It shows a splash first on the first click
 * after Start, or whenever GuiEduQuestions requests it. Later clicks go straight to the student
 * menu pages and, if the last active page tracked by GuiBackEduButton was named "ScrollView",
 * redisplay the stored student page.
 */
using UnityEngine;

public class GuiStudentButton : MonoBehaviour {
		[SerializeField]
		private GameObject backgroundEdu;
		[SerializeField]
		private GameObject backgroundSplashScreenStudent;
		[SerializeField]
		private GameObject studentsMenuPages;
		[SerializeField]		
		private GameObject headerStudentEducationCenter;
		[SerializeField]
		private GameObject scrollView;
		[SerializeField]
		private GuiBackEduButton guiBackEduButton;
		
		[SerializeField]
		private GameObject backgroundPanel;
		
		[SerializeField]
		private GuiEduQuestions guiEduQuestions;
		
		private bool ShowSplashOnce;
		
		private void Start() {
			ShowSplashOnce = true;
		}
		
		public void OnClickButtonStudent() {
				// The page renderer is taken from the first child of scrollView.
				GuiShowPage guiShowPage = scrollView.transform.GetChild(0).gameObject.GetComponent<GuiShowPage>();
				string studentJsonString =  guiBackEduButton.StudentJsonString;
				bool showCurrentTask = false;
				
				if ((guiBackEduButton.LastActivePage != null) && (guiBackEduButton.LastActivePage.name == "ScrollView")){
					showCurrentTask = true;
				}
				
				// A pending splash request from GuiEduQuestions overrides the once-only state.
				if (guiEduQuestions.ShowStudentSplash) {
					ShowSplashOnce = true;
				}
				
				if (!ShowSplashOnce) {
					backgroundEdu.SetActive(false);
					studentsMenuPages.transform.parent.gameObject.SetActive(true);
					studentsMenuPages.SetActive(true);
					headerStudentEducationCenter.SetActive(true);
					
					if (showCurrentTask) {
						scrollView.SetActive(true);
						guiShowPage.DisplayPage(studentJsonString);
					}
				} else {
					backgroundEdu.SetActive(false);
					backgroundSplashScreenStudent.SetActive(true);
					ShowSplashOnce = false;
					
					// When the splash was requested, the header's AfterReset runs, and the request
					// is then cleared so that it fires once.
					if (guiEduQuestions.ShowStudentSplash) {
						headerStudentEducationCenter.GetComponent<GuiEduChangePage>().AfterReset();
					}
					
					guiEduQuestions.ShowStudentSplash = false;
					
						studentsMenuPages.SetActive(true);
						// After the splash, only "ScrollViewEduToday" is left active among the
						// menu pages.
						for (int i = 0; i < studentsMenuPages.transform.childCount; i++) {
							GameObject child = studentsMenuPages.transform.GetChild(i).gameObject;
							if (child.name != "ScrollViewEduToday" ) {
								child.SetActive(false);
							} else {
								child.SetActive(true);
							}
						}

				}
		}
}
