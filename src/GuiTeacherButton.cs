using UnityEngine;

public class GuiTeacherButton : MonoBehaviour {

    [SerializeField]
    private GameObject backgroundEdu; // is the background for the first page
    [SerializeField]
    private GameObject backgroundSplashScreenTeacher; // is the background for the splashscreen
    [SerializeField]
    private GameObject MenuPages; // table with paper_hook
    [SerializeField]
    private GameObject scrollView;
    [SerializeField]
    private GameObject backgroundPanel; // background for the paper
    [SerializeField]
    private GameObject headerTeacherEducationCenter; // header for the teacher side
    [SerializeField]
    private GuiBackEduButton guiBackEduButton;
    [SerializeField]
    private GuiEduQuestions guiEduQuestions;

    /// <summary>
    /// True means the next press shows the teacher splash instead of the task pages; it is cleared
    /// after the splash has been shown once.
    /// </summary>
    private bool ShowSplashOnce;


    // Use this for initialization
    private void Start () {
        ShowSplashOnce = true;
    }

    public void OnClickButtonTea() {
        GuiShowPage guiShowPage = scrollView.transform.GetChild(0).gameObject.GetComponent<GuiShowPage>();
        string toJson = guiBackEduButton.TeacherJsonString; // json string
        bool shouldAdd = false; // add the toggle button
        // An empty JSON string means no page to display, so only the menu chrome is shown.
        if (!string.IsNullOrEmpty(toJson))
        {
            shouldAdd = true;
        }
        // sett bool in education questions, to show default splash again when backbutton is pressed (without question selected)
        if (guiEduQuestions.ShowTeacherSplash)
        {
            ShowSplashOnce = true;
        }

        if (!ShowSplashOnce)
        {
            backgroundEdu.SetActive(false);
            MenuPages.SetActive(true);
            scrollView.SetActive(true);
            headerTeacherEducationCenter.SetActive(true);
            if (shouldAdd)
            {
                // The page is drawn from the stored JSON only after the scroll view is active.
                scrollView.SetActive(true);
                guiShowPage.DisplayPage(toJson);
            }   
        }
        else
        {
            // show teacher guide
            backgroundEdu.SetActive(false);
            backgroundSplashScreenTeacher.SetActive(true);
            ShowSplashOnce = false;

            // if the splash is shown from the back button
            if (guiEduQuestions.ShowTeacherSplash)
            {
                // Only when returning via the back button is the header page state reset.
                headerTeacherEducationCenter.GetComponent<GuiEduChangePage>().AfterReset();
            }
            // Consumed here so the next press goes straight to the task pages.
            guiEduQuestions.ShowTeacherSplash = false;
        }
    }
}
