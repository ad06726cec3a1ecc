/*
 * Labels a task button with its completion percentage when the button is enabled. On click, it
 * switches the education center from its menu to the task view for its task file. Progress comes
 * from the GuiEduQuestions component on ScrollViewEduTasks, which also receives the ShowTask call.
 */
using UnityEngine;

public class GuiGameTasksButtons : MonoBehaviour {
		[SerializeField]	
		private GameObject menuButtons;
		[SerializeField]
		private GameObject headlines;
		[SerializeField]
		private GameObject background;
		[SerializeField]
		private GameObject headerStudentEduactionCenter;
		[SerializeField]
		private GameObject ScrollViewEduTasks;
		[SerializeField]
		private GameObject swipeProgress;
		[SerializeField]
		private string taskFileName;
		
		[SerializeField]
		private GameObject tapGrindMenu;
		
		[SerializeField]
		private string[] tapFileNames;

		private void OnEnable(){

			// TaskProgress returns a fraction that is multiplied by 100 and rounded by the "0"
			// format, so 0.456 is shown as 46.
			float progress = ScrollViewEduTasks.GetComponent<GuiEduQuestions>().TaskProgress(taskFileName);

			if(taskFileName.Equals("GameTasks")){
				GetComponentInChildren<UILabel>().text = Local.STR["EduTask1Button"] + "    " + (progress * 100).ToString("0") + "" + Local.STR["EduCenterProgress"]; 
			}else{
				// Other buttons average the progress of every file in tapFileNames; for example,
				// 0.5 and 1.0 give 0.75, shown as 75.
				float progressAll = 0;
				
				foreach(string ta in tapFileNames){
					progressAll +=  ScrollViewEduTasks.GetComponent<GuiEduQuestions>().TaskProgress(ta);
				}
				
				progressAll /= tapFileNames.Length;
				
				GetComponentInChildren<UILabel>().text = Local.STR["EduTask2Button"] + "    " + (progressAll * 100).ToString("0") + "" + Local.STR["EduCenterProgress"];
			}
		}

		public void OnClick() {
				Debug.Log("OnClick");
				
				menuButtons.SetActive(false);
				headlines.SetActive(true);
				background.SetActive(true);
				background.transform.parent.gameObject.SetActive(true);
				headerStudentEduactionCenter.SetActive(true);
				swipeProgress.SetActive(true);
				ScrollViewEduTasks.GetComponent<GuiEduQuestions>().ShowTask(taskFileName);
				ScrollViewEduTasks.GetComponent<GuiEduQuestions>().questionNumberText.text = Local.STR["EduCenterQuestion"] + " 1";
				
				// The tap grind menu is visible only for task files other than "GameTasks".
				if(taskFileName.Equals("GameTasks")){
					tapGrindMenu.SetActive(false);
				}else{
					tapGrindMenu.SetActive(true);
				}
		}
}
