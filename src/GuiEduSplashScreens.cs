/*
 * Fills the student and teacher splash panels' content, button and continue labels with text from
 * GUIString, once, in Start.
 */
using UnityEngine;

public class GuiEduSplashScreens : MonoBehaviour
{

    [SerializeField]
    private UILabel studentContentText;

    [SerializeField]
    private UILabel studentButton;

    [SerializeField]
    private UILabel studentContinueButton;

    [SerializeField]
    private UILabel teacherContentText;

    [SerializeField]
    private UILabel teacherButton;

    [SerializeField]
    private UILabel teacherContinueButton;

    /// <summary>
    /// Runs once before the first frame, and every label field must be assigned in the Inspector
    /// for the assignments to succeed.
    /// </summary>
    private void Start()
    {
        studentContentText.text = GUIString.EduCenterStudentWelcome;
        studentButton.text = GUIString.EduCenterButtonStudent;
        studentContinueButton.text = GUIString.EduCenterStudentContinue;

        teacherContentText.text = GUIString.EduCenterTeacherWelcome;
        teacherButton.text = GUIString.EduCenterButtonTeacher;
        teacherContinueButton.text = GUIString.EduCenterTeacherContinue;
    }
}
