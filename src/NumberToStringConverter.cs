/*
 * Shortens whole numbers for display with K and M suffixes and at most one decimal digit, written
 * after a comma.
 */
using UnityEngine;

public static class NumberToStringConverter
{
    private static string tempString;
    private static int tempStringLength;

    public static string FloatToString(float number)
    {
        return IntToString(System.Convert.ToInt32(number));
    }
    

    public static string IntToString(this int number)
    {
        
        if(number >= 1000000)
        {
            return removeResolution(number, 1000000) + "M";
        }
        else if(number >= 1000)
        {
            return removeResolution(number, 1000) + "K";
        }
        else 
        {
            return number.ToString();
        }        
    }


    private static string removeResolution(int number, int resolution)
    {   
        // Divides by a tenth of the resolution and truncates, keeping one decimal digit. For
        // example, 1,250,000 becomes 12 and then 1,2M, while 3,000 becomes 30 and then 3K.
        number = (int)(((float)number)/(resolution/10));

        string temp = number.ToString();
        
        string removeString = temp.Substring(temp.Length-1);

        removeString = (removeString == "0") ? string.Empty : "," + removeString;
                
        return temp.Substring(0,temp.Length-1) + removeString;
    }    
}
