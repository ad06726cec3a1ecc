/*
 * Hands a drag over to the parent while it lasts. OnDragStart makes the parent the pressed object
 * of the current touch and disables UIInputOnGUI, and OnDragEnd restores both, so the two calls
 * must come in pairs.
 */
using UnityEngine;

public class GuiWaitForDrag : MonoBehaviour {

    public void OnDragStart()
    {
        Debug.Log("drag started ");
        UICamera.currentTouch.pressed = gameObject.transform.parent.gameObject;
        gameObject.GetComponent<UIInputOnGUI>().enabled = false;
        Debug.Log("this.gameObject.GetComponent<UIInput>() = " + gameObject.GetComponent<UIInput>());
    }

    public void OnDragEnd()
    {
        Debug.Log("drag ended");
        UICamera.currentTouch.pressed = this.gameObject;     // current <----> last
        gameObject.GetComponent<UIInputOnGUI>().enabled = true;
    }
}
