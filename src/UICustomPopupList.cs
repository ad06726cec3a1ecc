using UnityEngine;

/// <summary>
/// The game's popup list. It is NGUI's UIPopupList (items with their itemData, value, data,
/// onChange) under the project's own name, so the menus and the enum-filling UIPopUpListSelection
/// find it by this type.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Custom Popup List")]
public class UICustomPopupList : UIPopupList
{
}
