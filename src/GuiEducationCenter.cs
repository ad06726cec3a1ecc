/*
 * Runs the education center panel, which takes turns with a start menu. Start writes GUIString
 * text into every role, reset, theme, experiment and themed-task label. It then caches the UIPanel
 * on this GameObject and hides the panel. Show and Hide set the panel's alpha and enabled flag,
 * and set the start menu widget's alpha the opposite way, so only one of the two is visible.
 */
using UnityEngine;

public class GuiEducationCenter : SingletonMonoBehaviour<GuiEducationCenter>
{

    [SerializeField]
    private GameObject EduSubjectText;

    [SerializeField]
    private GameObject StartMenu;

    /// <summary>
    /// Assigned only in Start, so Show or Hide called before Start has run finds it unset.
    /// </summary>
    private UIPanel panel;

    [SerializeField]
    private UILabel studentButton;

    [SerializeField]
    private UILabel teacherButton;

    [SerializeField]
    private UILabel resetButton;

    [SerializeField]
    private UILabel welcomeText;

    [SerializeField]
    private UILabel theme1Button;

    [SerializeField]
    private UILabel theme2Button;

    [SerializeField]
    private UILabel theme3Button;

    [SerializeField]
    private UILabel theme4Button;

    [SerializeField]
    private UILabel theme5Button;

    [SerializeField]
    private UILabel experiment1Button;

    [SerializeField]
    private UILabel experiment2Button;

    [SerializeField]
    private UILabel experiment3Button;

    [SerializeField]
    private UILabel experiment4Button;

    [SerializeField]
    private UILabel experiment5Button;

    [SerializeField]
    private UILabel experiment6Button;


    [SerializeField]
    private UILabel themedTasks1Tab;

    [SerializeField]
    private UILabel themedTasks2Tab;

    [SerializeField]
    private UILabel themedTasks3Tab;

    [SerializeField]
    private UILabel themedTasks4Tab;


    private void Start()
    {
        studentButton.text = GUIString.EduCenterButtonStudent;
        teacherButton.text = GUIString.EduCenterButtonTeacher;
        resetButton.text = GUIString.EduCenterButtonReset;
        welcomeText.text = GUIString.EduCenterWelcomeText;

        theme1Button.text = GUIString.EduCenterTheme1Button;
        theme2Button.text = GUIString.EduCenterTheme2Button;
        theme3Button.text = GUIString.EduCenterTheme3Button;
        theme4Button.text = GUIString.EduCenterTheme4Button;
        theme5Button.text = GUIString.EduCenterTheme5Button;

        experiment1Button.text = GUIString.EduCenterExperiment1Button;
        experiment2Button.text = GUIString.EduCenterExperiment2Button;
        experiment3Button.text = GUIString.EduCenterExperiment3Button;
        experiment4Button.text = GUIString.EduCenterExperiment4Button;
        experiment5Button.text = GUIString.EduCenterExperiment5Button;
        experiment6Button.text = GUIString.EduCenterExperiment6Button;

        themedTasks1Tab.text = GUIString.EduCenterThemedTasks1Tab;
        themedTasks2Tab.text = GUIString.EduCenterThemedTasks2Tab;
        themedTasks3Tab.text = GUIString.EduCenterThemedTasks3Tab;
        themedTasks4Tab.text = GUIString.EduCenterThemedTasks4Tab;

        // Needs a UIPanel on this same GameObject.
        panel = GetComponent<UIPanel>();
        // Hidden at the end of Start, so the center begins invisible and the start menu visible.
        Hide();
    }

    public void Show()
    {        
        // Both alpha and enabled are set, so the panel is shown and active again after Hide turned
        // both off.
        panel.alpha = 1;
        panel.enabled = true;
        // StartMenu must carry a UIWidget; it is only faded to alpha 0, not deactivated.
        StartMenu.GetComponent<UIWidget>().alpha = 0;
    }

    public void Hide()
    {
        panel.alpha = 0;
        panel.enabled = false;
        // Restores the start menu to full opacity as the center panel goes away.
        StartMenu.GetComponent<UIWidget>().alpha = 1;
    }
}
