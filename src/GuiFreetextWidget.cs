/*
 * Sets up a free-text answer widget. SetupChoice fills the input with the stored answer or a
 * Local.STR placeholder, caches the UIWidget and sizes it. Resize keeps the toggle collider
 * matched to the width. Start reads the cached widget, so SetupChoice must run first.
 */
using System;
using UnityEngine;

public class GuiFreetextWidget : MonoBehaviour
{
    [SerializeField]
    private BoxCollider toggleCollider;

    [SerializeField]
    private UIInput startText;

    private UIWidget widget;

    private void Start()
    {
        // Center x is half the widget width minus the collider's local x, and y cancels its local
        // y, so width 400 at local (50, 10) gives (150, -10, 0).
        toggleCollider.center = new Vector3(widget.width * 0.5f - toggleCollider.transform.localPosition.x, -toggleCollider.transform.localPosition.y, 0);
    }

    public void SetupChoice(int width, GuiAnswer guiAnswer)
    {
        if (guiAnswer.textAnswer != String.Empty)
        {
            startText.defaultText = guiAnswer.textAnswer;
            startText.value = guiAnswer.textAnswer;
        }
        else
        {
            startText.defaultText = Local.STR["EduFreeText"];
            startText.value = Local.STR["EduFreeText"];
        }
        widget = GetComponent<UIWidget>();
        Resize(width);
    }

    public void Resize(int width)
    {
        widget.width = width;
        // Height follows width at a fixed 11.79 ratio, so width 590 gives a height of about 50.
        toggleCollider.size = new Vector3(width, width / 11.79f, 0.0f);
    }


}
