/*
 * Fills the attached popup list with every member of the enum named in enumTypeName, adding the
 * localized text and the enum value at the same index.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UICustomPopupList))]
public class UIPopUpListSelection: MonoBehaviour
{
    public string enumTypeName;

    private UICustomPopupList popupList;

    private void Start( )
    {
        popupList = GetComponent<UICustomPopupList>();
        popupList.items.Clear( );
        popupList.itemData.Clear( );
        // If Type.GetType cannot resolve the name, the list stays empty after the clears above.
        Type enumType = Type.GetType( enumTypeName );
        if(enumType != null)
        {
            string[] names = Enum.GetNames( enumType );
            for (int i = 0; i < names.Length; i++)
            {
                Enum enumA = (Enum)Enum.Parse( enumType, names[ i ] );
                string enumString = enumA.LocalizedToString();

                popupList.items.Add( enumString  );
                popupList.itemData.Add( enumA );
            }
        }
    }
}
