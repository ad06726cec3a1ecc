/*
 * Shows one three-option question as NGUI toggles labelled A to C and reports which option is
 * chosen. SetupChoice must run first: it groups the toggles, restores a saved choice, fills the
 * labels and caches the widget that Resize and Start use. The selected index is read back by
 * comparing the group's active toggle with the toggles array.
 */
using UnityEngine;


public class GuiChoiceWidget : MonoBehaviour
{
	[SerializeField]
	private UILabel labelLetter1;
	[SerializeField]
	private UILabel labelLetter2;
	[SerializeField]
	private UILabel labelLetter3;
	
	[SerializeField]
	private UILabel labelText1;
	[SerializeField]
	private UILabel labelText2;
	[SerializeField]
	private UILabel labelText3;		
	
	[SerializeField]
	private BoxCollider toggleCollider1;
	[SerializeField]
	private BoxCollider toggleCollider2;
	[SerializeField]
	private BoxCollider toggleCollider3;
	
	private UIWidget widget;
	private int toggleGroup;
	
	[SerializeField]
	private UIToggle[] toggles;
	
	void Start()
	{
		// Subtracting the toggle's own x offset makes each box, sized to the full width in Resize,
		// span from the parent's origin to the widget's width.
		toggleCollider1.center = new Vector3(widget.width * 0.5f - toggleCollider1.transform.localPosition.x, 0, 0);
		toggleCollider2.center = new Vector3(widget.width * 0.5f - toggleCollider2.transform.localPosition.x, 0, 0);
		toggleCollider3.center = new Vector3(widget.width * 0.5f - toggleCollider3.transform.localPosition.x, 0, 0);
	}
	
	public void SetupChoice(int questionNumber, string[] choices, int width, GuiAnswer guiAnswer)
	{
		foreach(UIToggle t in toggles)
		{
			// The group is questionNumber+1, so question 0 uses group 1 and each question's
			// toggles form their own group.
			t.group = questionNumber+1;
		}
		
		// A saved choiceId indexes toggles directly, so it must be 0 to 2.
		if(guiAnswer.choiceId != -1)
		{
			toggles[guiAnswer.choiceId].Set(true);
		}

		toggleGroup = questionNumber+1;
		labelLetter1.text = "A.";
		labelLetter2.text = "B.";
		labelLetter3.text = "C.";
		
		labelText1.text = choices[0];
		labelText2.text = choices[1];
		labelText3.text = choices[2];
		
		widget = GetComponent<UIWidget>();
		Resize(width);
	}
	
	public void Resize(int width)
	{
		// The text labels are 88 narrower than the row: width 500 gives 412.
		labelText1.width = width-88;
		labelText2.width = width-88;
		labelText3.width = width-88;
		widget.width = width;
		
		toggleCollider1.size = new Vector3(width, 60);
		toggleCollider2.size = new Vector3(width, 60);
		toggleCollider3.size = new Vector3(width, 60);
	}
	
	public UIToggle SelectedChoice
	{
		get
		{
			return UIToggle.GetActiveToggle(toggleGroup);
		}
	}
	
	public int SelectedId
	{
		get
		{
			UIToggle tog = SelectedChoice;
			if(tog != null)
			{
				if(tog == toggles[0])
				{
					return 0;
				} 
				else if(tog == toggles[1])
				{
					return 1;
				}
				else if(tog == toggles[2])
				{
					return 2;
				}
			}
			// Returns -1 when no toggle in the group is active or the active one is not among
			// these three.
			return -1;
		}
		
	}
	
}
