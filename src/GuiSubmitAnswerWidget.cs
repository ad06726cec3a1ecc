/*
 * Prepares an answer submission widget. SetupChoice fills the student name, student email and
 * teacher email inputs from PlayerPrefs, falling back to localized prompts, then sets the button
 * caption and sizes the widget and its toggle collider. Start reads widget, so SetupChoice must
 * have run before it.
 */
using UnityEngine;

public class GuiSubmitAnswerWidget : MonoBehaviour {
		[SerializeField]
		private BoxCollider toggleCollider;
		
		[SerializeField]
		private UIInput startStudentText;
		[SerializeField]
		private UIInput startStudentEmail;
		[SerializeField]
		private UIInput startTeacherEmail;
		[SerializeField]
		private UILabel submitAnswerText;
		
		private UIWidget widget;
	
		private void Start() {
				// Puts the collider centre at half the widget width and cancels the toggle's y
				// offset, by subtracting the toggle's local position.
				toggleCollider.center = new Vector3(widget.width * 0.5f - toggleCollider.transform.localPosition.x, -toggleCollider.transform.localPosition.y, 0);
		}
	
		public void SetupChoice(int width) {
			// A stored value is used as both the placeholder and the current text. An empty or
			// missing key uses the localized prompt for both.
			if (PlayerPrefs.GetString("studentName", string.Empty) != string.Empty) {
				startStudentText.defaultText = PlayerPrefs.GetString("studentName");
				startStudentText.value = PlayerPrefs.GetString("studentName");
			} else {
				startStudentText.defaultText = Local.STR["EduStudentName"];
				startStudentText.value = Local.STR["EduStudentName"];
			}
			
			if (PlayerPrefs.GetString("studentEmail", string.Empty) != string.Empty) {
				startStudentEmail.defaultText = PlayerPrefs.GetString("studentEmail");
				startStudentEmail.value = PlayerPrefs.GetString("studentEmail");
			} else {
				startStudentEmail.defaultText = Local.STR["EduStudentEmail"];
				startStudentEmail.value = Local.STR["EduStudentEmail"];
			}
			
			if (PlayerPrefs.GetString("teacherEmail", string.Empty) != string.Empty) {
				startTeacherEmail.defaultText = PlayerPrefs.GetString("teacherEmail");
				startTeacherEmail.value = PlayerPrefs.GetString("teacherEmail");
			} else {
				startTeacherEmail.defaultText = Local.STR["EduTeacherEmail"];
				startTeacherEmail.value = Local.STR["EduTeacherEmail"];
			}
				
			submitAnswerText.text = Local.STR["EduCenterSubmitAnswerButton"];
	
		
			widget = GetComponent<UIWidget>();
			Resize(width);
		}
	
		public void Resize(int width) {
				widget.width = width;
				// The collider height keeps a fixed ratio to the width: a width of 1179 gives a
				// height of 100.
				toggleCollider.size = new Vector3(width, width / 11.79f, 0);
		}
}
