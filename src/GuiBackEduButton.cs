/*
 * Handles the education center's back button by hiding the open pages and showing the previous
 * background again. Before hiding, it copies the page's saved JSON into the student or the teacher
 * slot, depending on which header is active. For students it also remembers the open page so
 * callers can restore it through LastActivePage.
 */
using UnityEngine;


public class GuiBackEduButton : MonoBehaviour
{
	[SerializeField]
	private GameObject previousBackground;
	[SerializeField]
	private GameObject StudentsMenuPages;
	[SerializeField]
	private GameObject MenuPages;
	[SerializeField]
	private GameObject HeaderStudentEcuactionCenter;
	[SerializeField]
	private GameObject HeaderTeacherEduactionCenter;	
	[SerializeField]
	private GuiShowPage guiShowPage;	
	[SerializeField]
    private GameObject backgroundScroll;

    private string teacherJsonString;

    public string TeacherJsonString
    {
        get { return teacherJsonString; }
    }
	
	private string studentJsonString;

	public string StudentJsonString
    {
        get { return studentJsonString; }
    }

	
	private GameObject lastActivePage;
	public GameObject LastActivePage{
		get
		{
			return lastActivePage;
		}
		set
		{
			lastActivePage = value;
		}
	}
	public void OnClickBackEduButton()
	{
		Hide();
		ShowPrev();
	}
	private void Hide()
	{
		// The student header's state alone picks the JSON slot; any other state is treated as
		// teacher.
		if(HeaderStudentEcuactionCenter.activeSelf)
		{
				studentJsonString = guiShowPage.SavedJson;
			bool check = false;
			// An active background scroll means the menu's first child was showing. Otherwise the
			// last active child of the student pages wins, because later matches overwrite earlier
			// ones.
			if(backgroundScroll.activeSelf)
			{
				LastActivePage = MenuPages.transform.GetChild(0).gameObject;
				check = true;
			}
			if(!check)
			{
				for(int i = 0; i < StudentsMenuPages.transform.childCount; i++)
				{
					GameObject o = StudentsMenuPages.transform.GetChild(i).gameObject;
					if(o.activeSelf)
					{
						lastActivePage = o;
					}
				}
			}
		}
		else
		{
			teacherJsonString = guiShowPage.SavedJson;
		}

		guiShowPage.HidePage();
        backgroundScroll.SetActive(false);
		StudentsMenuPages.SetActive(false);
		MenuPages.SetActive(false);
	}
	
	private void ShowPrev()
	{
        // Headers are switched off only when returning to the background named BackgroundEdu.
        if (previousBackground.name.Equals("BackgroundEdu"))
        {
            HeaderStudentEcuactionCenter.SetActive(false);
            HeaderTeacherEduactionCenter.SetActive(false);
        }
		previousBackground.SetActive(true);
	}
}
