/*
 * Switches the education center's pages when a header button is clicked, acting as the student
 * header or the teacher header depending on the GameObject's name. It tracks the current page and
 * the header button that shows its active sprite, and it writes that button's saved normal sprite
 * back before highlighting the next one. For students, answers in the questions view are saved
 * before each page change, and the button key selects which of four scroll views opens and whether
 * the shared background panel and scroll view are shown. Start must run before the other methods,
 * since it sets the current button and the questions component.
 */
using UnityEngine;


public class GuiEduChangePage : MonoBehaviour
{

		
	[SerializeField]
	private GameObject startBackground;
	
	[SerializeField]
	private GameObject scrollViewOne;
    [SerializeField]
    private GameObject ScrollViewTwo;
    [SerializeField]
    private GameObject ScrollViewThree;
    [SerializeField]
    private GameObject ScrollViewFour;

	[SerializeField]
	private GameObject scrollView;
	
	[SerializeField]
	private UIButton startHeaderButton;
	
	[SerializeField]
	private UIPanel backgroundPanel;
	[SerializeField]
	private GuiShowPage guiShowPage;
	
	private GameObject currentBackground;
	private UIButton currentHeaderButton;
	/// <summary>
	/// Normal sprite that currentHeaderButton had before it took its active sprite; it is written
	/// back when another button is chosen.
	/// </summary>
	private string currentHeaderButtonSprite;
	
	/// <summary>
	/// 0 for the student header, 1 for any other object name.
	/// </summary>
	private int headerStudent;
	private GuiEduQuestions guiEduQuestion;

	void Start ()
	{
		currentBackground = startBackground;
		currentBackground.SetActive(true);
		currentHeaderButtonSprite = startHeaderButton.normalSprite;
		startHeaderButton.normalSprite = startHeaderButton.GetComponent<GuiHeaderButton>().activeSprite;
		currentHeaderButton = startHeaderButton;
		if(this.gameObject.name == "HeaderStudentEducationCenter")
		{
			headerStudent = 0;
		} 
		else 
		{
			headerStudent = 1;
		}
		guiEduQuestion = ScrollViewFour.GetComponent<GuiEduQuestions>();
	}
	public void AfterReset()
	{
		// Moves the highlight back to the start button; it does nothing before Start has set a
		// current button.
		if(currentHeaderButton != null)
		{
			currentHeaderButton.normalSprite = currentHeaderButtonSprite;
			
			
			// The old button is restored first, so when it is the start button, its real normal
			// sprite is saved here rather than its active one.
			currentHeaderButtonSprite = startHeaderButton.normalSprite;
			startHeaderButton.normalSprite = startHeaderButton.GetComponent<GuiHeaderButton>().activeSprite;
			currentHeaderButton = startHeaderButton;
		}
	}
	
	/// <summary>
	/// Saves answers, collapses the current page to its MenuButtons child, then hides every
	/// background panel child and the scroll view.
	/// </summary>
	public void ForceCloseTasks()
	{
		//get instance of guiEduqustions and saveanwsers();
		guiEduQuestion.SaveAnswers();
		//close current scrollview menus and question script
		SetScrollViewChildren(currentBackground);
		for(int i = 0; i < backgroundPanel.transform.childCount; i++)
		{
			backgroundPanel.transform.GetChild(i).gameObject.SetActive(false);
		}
		scrollView.SetActive(false);
	}

	public void OnClickPageButton()
	{

		//restore old sprite color
		currentHeaderButton.normalSprite = currentHeaderButtonSprite;
		// The clicked button is taken from the object under the pointer, so this only works when
		// called from that button's click.
		GuiHeaderButton eduButton = UICamera.hoveredObject.GetComponent<GuiHeaderButton>();
		UIButton UIeduButton = eduButton.GetComponent<UIButton>();
		//Student
		if(headerStudent == 0)
		{
			if(eduButton != null)
			{
				// Answers are saved on every student page change, including clicks that stay on
				// the questions view.
				guiEduQuestion.SaveAnswers();

				currentBackground.SetActive(false);
				currentHeaderButtonSprite = UIeduButton.normalSprite;
				UIeduButton.normalSprite = eduButton.activeSprite;
				currentHeaderButton = UIeduButton;
				// ButtonToday and ButtonGlossary both open the first scroll view with the panel
				// showing. ButtonThemes, ButtonExperiments and any other key reset the chosen view
				// to its menu buttons and hide the panel and the scroll view. The fallback opens
				// the fourth view, which holds the questions.
				if(eduButton.Key.Equals("ButtonToday"))
				{
					scrollViewOne.SetActive(true);
					currentBackground = scrollViewOne;
					for(int i = 0; i < backgroundPanel.transform.childCount; i++)
					{
						backgroundPanel.transform.GetChild(i).gameObject.SetActive(true);
					}
					scrollView.SetActive(true);
				}
                else if (eduButton.Key.Equals("ButtonThemes"))
                {
                    ScrollViewTwo.SetActive(true);
                    currentBackground = ScrollViewTwo;
					SetScrollViewChildren(currentBackground);
                    guiShowPage.HidePage();
                    for (int i = 0; i < backgroundPanel.transform.childCount; i++)
                    {
                        backgroundPanel.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    scrollView.SetActive(false);

                }
                else if (eduButton.Key.Equals("ButtonExperiments"))
                {
                    ScrollViewThree.SetActive(true);
                    currentBackground = ScrollViewThree;
					SetScrollViewChildren(currentBackground);
                    guiShowPage.HidePage();
                    for (int i = 0; i < backgroundPanel.transform.childCount; i++)
                    {
                        backgroundPanel.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    scrollView.SetActive(false);
                }
                else if (eduButton.Key.Equals("ButtonGlossary"))
                {
					scrollView.SetActive(true);
                    scrollViewOne.SetActive(true);
                    currentBackground = scrollViewOne;
                    for (int i = 0; i < backgroundPanel.transform.childCount; i++)
                    {
                        backgroundPanel.transform.GetChild(i).gameObject.SetActive(true);
                    }
                }
				else
				{
					ScrollViewFour.SetActive(true);
					currentBackground = ScrollViewFour;
					SetScrollViewChildren(currentBackground);
					guiShowPage.HidePage();
	                for (int i = 0; i < backgroundPanel.transform.childCount; i++)
	                {
	                    backgroundPanel.transform.GetChild(i).gameObject.SetActive(false);
	                }
	                scrollView.SetActive(false);
				}
			}
		}
		//teacher
		else
		{
			if(eduButton != null)
			{
				currentHeaderButtonSprite = UIeduButton.normalSprite;
				UIeduButton.normalSprite = eduButton.activeSprite;
				currentHeaderButton = UIeduButton;
				// The teacher header has one layout: each click shows all panel children and makes
				// the panel's first child the current page.
				for(int i = 0; i < backgroundPanel.transform.childCount; i++)
                {
                   	backgroundPanel.transform.GetChild(i).gameObject.SetActive(true);
                }
				currentBackground = backgroundPanel.transform.GetChild(0).gameObject;
                scrollView.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Shows only children named MenuButtons and hides the rest; the parameter hides the scrollView
	/// field inside this method.
	/// </summary>
	private void SetScrollViewChildren(GameObject scrollView)
	{
		for(int i = 0; i < scrollView.transform.childCount; i++)
        {
           
			if(!scrollView.transform.GetChild(i).gameObject.name.Equals("MenuButtons"))
			{
               	scrollView.transform.GetChild(i).gameObject.SetActive(false);
			}
			else
			{
				scrollView.transform.GetChild(i).gameObject.SetActive(true);
			}
        }
	}
}
