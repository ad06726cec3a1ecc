/*
 * Switches the education centre from its menu to the theme view: it hides the menu buttons, shows
 * the headlines, the background, its parent and the student header, and points GuiEduQuestions at
 * the UITable under the background's first child. CurrentQuestionIndex only stores a value for
 * other code.
 */
using UnityEngine;

public class GuiThemeButton : MonoBehaviour {

    [SerializeField]
    private GameObject menuButtons; // "Books" and "How to use" button
    [SerializeField]
    private GameObject headlines;
    [SerializeField]
    private GameObject background;
    [SerializeField]
    private GameObject headerStudentEduactionCenter;
    [SerializeField]
    private GameObject ScrollViewEduTasks;

    private int currentQuestionIndex;

    private int counter = 0;

    // store current index
    public int CurrentQuestionIndex
    {
        get { return currentQuestionIndex; }
        set { currentQuestionIndex = value; }
    }

    public void OnClickThemeButton()
    {
        menuButtons.SetActive(false); 
        headlines.SetActive(true);
        background.SetActive(true);
        // The parent is activated too, because an active child stays invisible under an inactive
        // parent.
        background.transform.parent.gameObject.SetActive(true);
        SetOnlyOneBackground(background.transform.parent.gameObject);
        headerStudentEduactionCenter.SetActive(true);
        SetTable();
    }

    /// <summary>
    /// Requires ScrollViewEduTasks to carry GuiEduQuestions and the background's first child to
    /// carry a UITable.
    /// </summary>
    private void SetTable()
    {
        // set the table
        ScrollViewEduTasks.GetComponent<GuiEduQuestions>().table = background.transform.GetChild(0).gameObject.GetComponent<UITable>();
    }

    private void SetOnlyOneBackground(GameObject bg)
    {
        // Only children named exactly "BackgroundTheme" stay on. background is itself a child of
        // bg, so it is switched off again unless it has that name.
        for (int i = 0; i<bg.transform.childCount; i++)
        {
            if (bg.transform.GetChild(i).gameObject.name.Equals("BackgroundTheme"))
            {
                bg.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                bg.transform.GetChild(i).gameObject.SetActive(false);
            }
            
        }
    }
}
