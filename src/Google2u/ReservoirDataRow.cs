/*
 * Parses one row of reservoir figures from text into typed fields and serves them back as strings
 * by position, by column name, or as a single summary line. Five bands, from very low to very
 * high, each get a minimum and a maximum, followed by one float multiplier. Each value is parsed
 * with the invariant culture; text that does not parse is logged rather than thrown, and that
 * field stays 0.
 */
namespace Google2u
{
	using System;
	using System.Globalization;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Google2u rowclass: used in: ReservoirData
	/// </summary>	
	[Serializable]
	public class ReservoirDataRow:IGoogle2uRow
	{ 
		/// <summary>
		/// Band limits in min/max pairs at positions 0 to 9 of GetStringDataByIndex; the
		/// constructor stores each value as given, without comparing a min to its max.
		/// </summary>
		public int _veryLowMin; // Int property
		public int _veryLowMax; // Int property
		public int _lowMin; // Int property
		public int _lowMax; // Int property
		public int _mediumMin; // Int property
		public int _mediumMax; // Int property
		public int _highMin; // Int property
		public int _highMax; // Int property
		public int _veryHighMin; // Int property
		public int _veryHighMax; // Int property
		/// <summary>
		/// Float column at position 10; GetStringData matches the key "reservoirSizeDeepMultipier"
		/// exactly as written here.
		/// </summary>
		public float _reservoirSizeDeepMultipier; // Float property
		private static Dictionary<string, int> _Google2u_Ids = null; 
	
		/// <summary>
		/// Takes the row name first, which this constructor never reads, then the eleven columns as
		/// text in field order. Each column is parsed separately, so one bad value costs only that
		/// field.
		/// </summary>
		public ReservoirDataRow(
			string __GOOGLEFU_ID
			, string __veryLowMin, string __veryLowMax, string __lowMin, string __lowMax, string 
			__mediumMin, string __mediumMax, string __highMin, string __highMax, string __veryHighMin, string 
			__veryHighMax, string __reservoirSizeDeepMultipier) 
		{			

			// NumberStyles.Any with the invariant culture accepts thousands separators: "1,500"
			// gives 1500, while "1.5" fails because an int cannot hold the fraction.
			int _Data_veryLowMin;
			if(int.TryParse(
				__veryLowMin
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_veryLowMin))
			{
				this._veryLowMin = _Data_veryLowMin;
			} else {
				// Failure is logged, not thrown; the field keeps 0 and parsing moves on to the
				// next column.
				Debug.LogError("Failed To Convert _veryLowMin string: " + __veryLowMin + " to int");
			}
			int _Data_veryLowMax;
			if(int.TryParse(
				__veryLowMax
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_veryLowMax))
			{
				this._veryLowMax = _Data_veryLowMax;
			} else {
				Debug.LogError("Failed To Convert _veryLowMax string: " + __veryLowMax + " to int");
			}
			// Same parse-or-log pattern as the first column, repeated for each remaining int
			// column.
			int _Data_lowMin;
			if(int.TryParse(
				__lowMin
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_lowMin))
			{
				this._lowMin = _Data_lowMin;
			} else {
				Debug.LogError("Failed To Convert _lowMin string: " + __lowMin + " to int");
			}
			int _Data_lowMax;
			if(int.TryParse(
				__lowMax
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_lowMax))
			{
				this._lowMax = _Data_lowMax;
			} else {
				Debug.LogError("Failed To Convert _lowMax string: " + __lowMax + " to int");
			}
			int _Data_mediumMin;
			if(int.TryParse(
				__mediumMin
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_mediumMin))
			{
				this._mediumMin = _Data_mediumMin;
			} else {
				Debug.LogError("Failed To Convert _mediumMin string: " + __mediumMin + " to int");
			}
			int _Data_mediumMax;
			if(int.TryParse(
				__mediumMax
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_mediumMax))
			{
				this._mediumMax = _Data_mediumMax;
			} else {
				Debug.LogError("Failed To Convert _mediumMax string: " + __mediumMax + " to int");
			}
			int _Data_highMin;
			if(int.TryParse(
				__highMin
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_highMin))
			{
				this._highMin = _Data_highMin;
			} else {
				Debug.LogError("Failed To Convert _highMin string: " + __highMin + " to int");
			}
			int _Data_highMax;
			if(int.TryParse(
				__highMax
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_highMax))
			{
				this._highMax = _Data_highMax;
			} else {
				Debug.LogError("Failed To Convert _highMax string: " + __highMax + " to int");
			}
			int _Data_veryHighMin;
			if(int.TryParse(
				__veryHighMin
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_veryHighMin))
			{
				this._veryHighMin = _Data_veryHighMin;
			} else {
				Debug.LogError("Failed To Convert _veryHighMin string: " + __veryHighMin + " to int");
			}
			int _Data_veryHighMax;
			if(int.TryParse(
				__veryHighMax
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_veryHighMax))
			{
				this._veryHighMax = _Data_veryHighMax;
			} else {
				Debug.LogError("Failed To Convert _veryHighMax string: " + __veryHighMax + " to int");
			}
			float _Data_reservoirSizeDeepMultipier;
			// Invariant culture makes "." the decimal point; a comma counts as a thousands
			// separator, so "1,5" parses as 15 rather than 1.5.
			if(float.TryParse(
					__reservoirSizeDeepMultipier
					,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_reservoirSizeDeepMultipier)) 
			{
				this._reservoirSizeDeepMultipier = _Data_reservoirSizeDeepMultipier;
			} 
			else 
			{
				// The message ends in "to float" to set this column apart from the int ones; the
				// field then stays 0.0.
				Debug.LogError("Failed To Convert _reservoirSizeDeepMultipier string: " + __reservoirSizeDeepMultipier + " to float");
			}		}
		/// <summary>
		/// Must match the eleven position cases in GetStringDataByIndex, 0 to 10, so loops bounded
		/// by Length reach every column.
		/// </summary>
		public int Length
		{get { return 11;}}

		/// <summary>
		/// Forwards to GetStringDataByIndex, so row[10] yields the multiplier as text.
		/// </summary>
		public string this[int i]
		{ get { return GetStringDataByIndex(i); }}

		/// <summary>
		/// Positions follow field order; anything outside 0 to 10 matches no case and yields an
		/// empty string.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string retString = string.Empty;
	
			switch (index)
			{
				case 0: retString = this._veryLowMin.ToString(); break;
				case 1: retString = this._veryLowMax.ToString(); break;
				case 2: retString = this._lowMin.ToString(); break;
				case 3: retString = this._lowMax.ToString(); break;
				case 4: retString = this._mediumMin.ToString(); break;
				case 5: retString = this._mediumMax.ToString(); break;
				case 6: retString = this._highMin.ToString(); break;
				case 7: retString = this._highMax.ToString(); break;
				case 8: retString = this._veryHighMin.ToString(); break;
				case 9: retString = this._veryHighMax.ToString(); break;
				// Formatting here follows the current culture, not the invariant one used to
				// parse, so the decimal mark may be a comma.
				case 10: retString = this._reservoirSizeDeepMultipier.ToString();  break;
			}
			return retString;
		}

		/// <summary>
		/// Column names drop the leading underscore and must match exactly; unknown or null names
		/// match no case and return an empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string retString = string.Empty;
	
			switch (colID)
			{
				case "veryLowMin": retString = this._veryLowMin.ToString(); break;
				case "veryLowMax": retString = this._veryLowMax.ToString(); break;
				case "lowMin": retString = this._lowMin.ToString(); break;
				case "lowMax": retString = this._lowMax.ToString(); break;
				case "mediumMin": retString = this._mediumMin.ToString(); break;
				case "mediumMax": retString = this._mediumMax.ToString(); break;
				case "highMin": retString = this._highMin.ToString(); break;
				case "highMax": retString = this._highMax.ToString(); break;
				case "veryHighMin": retString = this._veryHighMin.ToString(); break;
				case "veryHighMax": retString = this._veryHighMax.ToString(); break;
				case "reservoirSizeDeepMultipier": retString = this._reservoirSizeDeepMultipier.ToString();  break;
			}
			return retString;
		}
		
		/// <summary>
		/// One "{name : value} " pair per column in position order, trailing space included.
		/// </summary>
		public override string ToString()
		{
			string outString = string.Empty;

			outString += "{veryLowMin : " + this._veryLowMin.ToString() + "} "; 
			outString += "{veryLowMax : " + this._veryLowMax.ToString() + "} "; 
			outString += "{lowMin : " + this._lowMin.ToString() + "} "; 
			outString += "{lowMax : " + this._lowMax.ToString() + "} "; 
			outString += "{mediumMin : " + this._mediumMin.ToString() + "} "; 
			outString += "{mediumMax : " + this._mediumMax.ToString() + "} "; 
			outString += "{highMin : " + this._highMin.ToString() + "} "; 
			outString += "{highMax : " + this._highMax.ToString() + "} "; 
			outString += "{veryHighMin : " + this._veryHighMin.ToString() + "} "; 
			outString += "{veryHighMax : " + this._veryHighMax.ToString() + "} "; 
			outString += "{reservoirSizeDeepMultipier : " + this._reservoirSizeDeepMultipier.ToString() + "} "; 		
		
			return outString;
		}
	}
}
