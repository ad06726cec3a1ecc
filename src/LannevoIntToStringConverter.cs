/*
 * Formats integers compactly with K and M suffixes and a comma as decimal separator; for example,
 * -2500 becomes -2,5K.
 */
using UnityEngine;

public class LannevoIntToStringConverter : MonoBehaviour
{
	private static string tempString;
	private static int tempStringLength;
	
	public static string IntToString(int number)
	{
		//Determin if number is negetive
		float sign = Mathf.Sign(number);
		string addToText = (sign<0) ? "-" : string.Empty;
		
		number = Mathf.Abs(number);
		
		if(number >= 1000000)
		{
			addToText += removeResolution(number, 1000000) + "M";
		}
		else if(number >= 1000)
		{
			addToText += removeResolution(number, 1000) + "K";
		}
		else
		{
			addToText +=number.ToString();
		}
		return addToText;
	}

	private static string removeResolution(int number, int resolution)
	{
		// Keeps one decimal by dividing by a tenth of the resolution and truncating, and drops a
		// trailing 0: 3000 gives 3, 1234567 gives 1,2.
		number = (int)((float)number/(resolution/10));
		string numberString = number.ToString();
		string fixes = numberString.Substring(numberString.Length - 1);
		fixes = (fixes == "0") ? string.Empty : "," + fixes;
		return numberString.Substring(0,numberString.Length - 1) + fixes;
	}
}
