/*
 * Returns the Local.STR entry keyed by the enum value's name.
 */
using System;
using UnityEngine;

public static class EnumExtension
{
    public static string LocalizedToString(this Enum variable)
    {
        return Local.STR[variable.ToString()];
    }
}
