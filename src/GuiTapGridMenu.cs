using UnityEngine;
using System.Collections.Generic;

public class GuiTapGridMenu : MonoBehaviour {

    // Color for inactive tab in topbar
    private Color inactiveColor = new Color(210/255f, 211/255f, 213/255f, 1f);
    // Color for active tab in topbar
    private Color activeColor = new Color(51 /255f, 70 /255f, 79 /255f, 1f);

    [SerializeField]
    private GameObject tapSedimentology;
    [SerializeField]
    private GameObject tapSeismology;
    [SerializeField]
    private GameObject tapOilWell;
    [SerializeField]
    private GameObject tapProduction;
    [SerializeField]
    private GameObject headlines;
    [SerializeField]
    private GuiEduQuestions guiEduQuestion;

    // used for evaluating which tab that was pressed
    private List<GameObject> taps = new List<GameObject>();
	
    private void Start () {
        // set fast tab color
        setActiveColor(tapSedimentology);
        // Only the first tab starts highlighted; the other three are reset so a re-enabled menu
        // never shows two active tabs.
        setInactiveColor(tapSeismology);
        setInactiveColor(tapOilWell);
        setInactiveColor(tapProduction);

        // The list order is not used; tabs are matched by GameObject name when one is pressed.
        taps.Add(tapSedimentology);
        taps.Add(tapSeismology);
        taps.Add(tapOilWell);
        taps.Add(tapProduction);
    }

    /// <summary>
    /// Change color for tabbed button to active
    /// </summary>
    /// <param name="tap">Tap.</param>
    private void setActiveColor(GameObject tap) {
        // Assumes the tab's first child carries the UILabel; a different hierarchy throws here.
        tap.transform.GetChild(0).gameObject.GetComponent<UILabel>().color = activeColor;
        // Both normal and hover sprites are swapped so the pressed look survives the pointer
        // moving over the tab.
        tap.GetComponent<UIButton>().normalSprite = "btn_tab_pressed";
        tap.GetComponent<UIButton>().hoverSprite = "btn_tab_pressed";
    }

    /// <summary>
    /// Change color for tabbed button to inactive
    /// </summary>
    /// <param name="tap">Tap.</param>
    private void setInactiveColor(GameObject tap) {
        tap.transform.GetChild(0).gameObject.GetComponent<UILabel>().color = inactiveColor;
        tap.GetComponent<UIButton>().normalSprite = "btn_tab_default";
        tap.GetComponent<UIButton>().hoverSprite = "btn_tab_default";
    }

    /// <summary>
    /// Make the EducationRelatedTaskMenu visible
    /// </summary>
    public void OnClickThemeButton() {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the Questions that fits one of the topbar tabs
    /// </summary>
    public void OnClickTapThemedTasks() {
        // The pressed tab is taken from NGUI's hovered object, so this must be called from a click
        // on one of the tab buttons.
        GameObject currentObject = UICamera.hoveredObject;
        setTabQuestion(currentObject);
        // change color for tabs
        foreach (GameObject hoveredTabbedButton in taps)
        {
            // Comparison is by name, so two tabs with the same name would both turn active.
            if (hoveredTabbedButton.name != currentObject.name)
            {
                setInactiveColor(hoveredTabbedButton);
            }
            else
            {
                setActiveColor(hoveredTabbedButton);
            }
        }
    }

    private void setTabQuestion(GameObject tap) {
        // The case strings must match the tab GameObject names in the scene; an unknown name
        // changes no question but still recolours the tabs.
        switch(tap.name) {
        case "TabSedimentology":
            guiEduQuestion.ShowTask("EduTask2");
            // Every theme restarts at question 1 of its task.
            guiEduQuestion.questionNumberText.text = Local.STR["EduCenterQuestion"] + " 1";
            break;
        case "TabSeismology":
            guiEduQuestion.ShowTask("EduTask3");
            guiEduQuestion.questionNumberText.text = Local.STR["EduCenterQuestion"] + " 1";
            break;
        case "TabOilWell":
            guiEduQuestion.ShowTask("EduTask4");
            guiEduQuestion.questionNumberText.text = Local.STR["EduCenterQuestion"] + " 1";
            break;
        case "TabProduction":
            guiEduQuestion.ShowTask("EduTask5");
            guiEduQuestion.questionNumberText.text = Local.STR["EduCenterQuestion"] + " 1";
            break;
        default:
            break;
        }
    }
}
