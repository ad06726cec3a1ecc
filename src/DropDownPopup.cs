using System;
using UnityEngine;
using UnityEditor;


/// <summary>
/// Static helper for a drop-down list; every field is shared by all lists drawn with it, so two
/// open lists would overwrite each other's text, callback and flags.
/// </summary>
public class DropDownPopup
{
    public delegate void ListCallBack(int listSelection);
    /// <summary>
    /// Stored by ListWindow and invoked by DoWindow, so ListWindow must run before DoWindow.
    /// </summary>
    static ListCallBack callBack;

    static int popupListHash = "PopupList".GetHashCode();

    static string[] text;
    /// <summary>
    /// Set inside the window callback and only read on the next ListWindow call, so a selection is
    /// reported one call later.
    /// </summary>
    static bool windowDone;
    static int windowSelection;
    static GUIStyle button;
    static GUIStyle box;
    static GUIStyle list;

    /// <summary>
    /// Must be called before List or ListWindow, which read sizes and margins from these styles.
    /// </summary>
    public static void Init(GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
    {
        button= buttonStyle;
        box = boxStyle;
        list= listStyle;

    }

	/// <summary>
	/// A mouse-up on the button while the list is closed opens it; any mouse-up while it is open,
	/// even outside it, ends the selection.
	/// </summary>
	public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, object[] objArray, ListCallBack aCallBack) {
        int controlID = GUIUtility.GetControlID (popupListHash, FocusType.Passive);
        bool done = false;

        switch (Event.current.GetTypeForControl(controlID)) {
            case EventType.MouseUp:
                if (showList) {
                    done = true;
                    if (position.Contains(Event.current.mousePosition))
                        GUIUtility.hotControl = controlID;
                }
                else {
                    if (position.Contains(Event.current.mousePosition))
                        showList           = true;
                }
                break;
        }
		
        GUI.Button(position, buttonContent, button);

        if (showList) {
			string []myStrings = new string[objArray.Length];
			
			for(int i=0;i<objArray.Length;i++)
			{
                myStrings[i] = objArray[i].ToString();
			}
            // The list starts just under the button, e.g. fixedHeight 20 and margin.bottom 4 put
            // it 10 px below position.y, and 3 rows of fixedHeight 18 give a height of 60.
            Rect listRect = new Rect(position.x, position.y+button.fixedHeight -button.margin.bottom -6, button.fixedWidth-5, objArray.Length * list.fixedHeight + 6);
            GUI.Box(listRect, string.Empty, box);
            
			// One column gives a vertical list, inset 4 px inside the box.
			listEntry = GUI.SelectionGrid(new Rect(listRect.x + 4, listRect.y + 4, listRect.width - 8, listRect.height - 8), listEntry, myStrings, 1, list);
        }

        // Reports whatever entry is current when the list closes, then hides it.
        if (done) {
			aCallBack(listEntry);
 
            showList = false;
        }

        return done;           // true if the selection is made
    }

    public static bool ListWindow(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, object[] objArray, ListCallBack aCallBack) 
    {
        callBack = aCallBack;
        // Local copy captured by the window callback below, which updates it and copies it to
        // windowSelection.
        int maskListID = listEntry;
       bool done = windowDone;
        // Cleared right after reading so one mouse-up is reported only once.
        windowDone = false;

        if (GUI.Button(position, buttonContent, button)) 
        {
            showList = !showList;
        }

		
        if (showList) 
        {
			text = new string[objArray.Length];
			
			for(int i=0;i<objArray.Length;i++)
			{
                text[i] = objArray[i].ToString();
			}
            Rect listRect = new Rect(position.x, position.y+button.fixedHeight -button.margin.bottom -6, button.fixedWidth-5, objArray.Length * list.fixedHeight + 6);

            // Window ID 1 must match the ID brought to front below.
            GUILayout.Window(1, listRect, id =>
            {
                int controlID = GUIUtility.GetControlID(popupListHash, FocusType.Passive);

                if ( Event.current.GetTypeForControl(controlID) == EventType.MouseUp)
                {
                    Debug.Log(" EventType.mouseUp");
                    windowDone = true;
                    if (position.Contains(Event.current.mousePosition))
                        GUIUtility.hotControl = controlID;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    Debug.Log(" GetMouseButtonUp");
                    GUIUtility.hotControl = controlID;
                }

                // Inside a window the rect is relative to the window, hence the origin of 4,4.
                maskListID = GUI.SelectionGrid(new Rect(4, 4, listRect.width - 8, listRect.height - 8), maskListID, text, 1, list);
                windowSelection = maskListID;

            }, string.Empty, box);
            GUI.BringWindowToFront(1);

        }

		if( done)
		{
            listEntry = windowSelection;
            aCallBack(listEntry);
            showList = false;
        }

        return done;           // true if the selection is made
    }

    /// <summary>
    /// Draws one layout button per entry of text filled by ListWindow and passes the index of each
    /// pushed one to callBack.
    /// </summary>
    public static void DoWindow(int id)
    {

        Debug.Log("  " + Event.current.rawType + " " + Input.GetMouseButtonDown(0));
        for (int i = 0; i < text.Length; i++)
        {
            bool buttonPushed = GUILayout.Button(text[i], list);
            // A left mouse-down over the row's rect also counts as a push.
            buttonPushed |= GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition) && Event.current.type == EventType.MouseDown && Event.current.button == 0;
            if (buttonPushed)
            {
                Debug.Log("  BAM " + i);
                callBack(i);
            }
            
        }

        

    }
}
