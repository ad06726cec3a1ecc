/*
 * Shows the text of a GUIContent in one label; the headline label is never set here.
 */
using UnityEngine;

public class GuiEduSubject : MonoBehaviour
{

    [SerializeField]
    private UILabel labelHeadline;

    [SerializeField]
    private UILabel label;

    public void SetContent(GUIContent content)
    {
        label.text = content.text;
    }
}
