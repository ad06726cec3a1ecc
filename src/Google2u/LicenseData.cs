/*
 * Holds one table of license figures as typed fields and serves them back as strings. LicenseData
 * builds its only row in a private constructor by passing every value as text to LicenseDataRow.
 * That row's constructor parses each string with the invariant culture and logs an error, rather
 * than throwing, on any value that does not parse. Callers reach the table through
 * LicenseData.Instance, which a nested holder class creates on first use, then fetch a row by a
 * rowIds value or by its name; the enum value is the row's position in Rows. A row can then be
 * read field by field by position, by column name, or as one summary string.
 */
namespace Google2u
{
	using System;
	using System.Globalization;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Google2u rowclass: used in: LicenseData
	/// </summary>	
	[Serializable]
	public class LicenseDataRow:IGoogle2uRow
	{ 
		/// <summary>
		/// North Sea price tiers; low, medium and high sit at positions 0, 1 and 2 of
		/// GetStringDataByIndex, and each keeps 0 if its text fails to parse.
		/// </summary>
		public int _northSeaLicensePriceLow; // Int property
		public int _northSeaLicensePriceMedium; // Int property
		public int _northSeaLicensePriceHigh; // Int property
		
		/// <summary>
		/// Qatar price tiers, positions 3 to 5.
		/// </summary>
		public int _qatarLicensePriceLow; // Int property
		public int _qatarLicensePriceMedium; // Int property
		public int _qatarLicensePriceHigh; // Int property
		
		/// <summary>
		/// West Africa price tiers, positions 6 to 8.
		/// </summary>
		public int _westAfricaLicensePriceLow; // Int property
		public int _westAfricaLicensePriceMedium; // Int property
		public int _westAfricaLicensePriceHigh; // Int property
		
		/// <summary>
		/// Gulf of Mexico price tiers, positions 9 to 11.
		/// </summary>
		public int _gulfOfMexicoLicensePriceLow; // Int property
		public int _gulfOfMexicoLicensePriceMedium; // Int property
		public int _gulfOfMexicoLicensePriceHigh; // Int property
		
		/// <summary>
		/// Fifth location price tiers, positions 12 to 14.
		/// </summary>
		public int _fifthLocationLicensePriceLow; // Int property
		public int _fifthLocationLicensePriceMedium; // Int property
		public int _fifthLocationLicensePriceHigh; // Int property
		
		/// <summary>
		/// The only float column, position 15; it goes through float.TryParse, so a fractional
		/// value such as "1.3" is kept rather than rejected as the int columns would.
		/// </summary>
		public float _deepWaterLicensePriceMultiplier; // Float property
		
		/// <summary>
		/// License counts per location, positions 16 to 20, in the same location order as the price
		/// tiers above.
		/// </summary>
		public int _northSeaNumberOfLicenses; // Int property
		public int _qatarNumberOfLicenses; // Int property
		public int _westAfricaNumberOfLicenses; // Int property
		public int _gulfOfMexicoNumberOfLicenses; // Int property
		public int _fifthLocationNumberOfLicenses; // Int property
		private static Dictionary<string, int> _Google2u_Ids = null; 
	
		/// <summary>
		/// Takes the row name first, which this constructor never reads, then every column as text
		/// in field declaration order. The order matters because the caller passes values by
		/// position only. Each column is parsed on its own, so one bad value leaves just that field
		/// at 0 while the rest still load. A new column needs a parameter here, a case in both
		/// string getters, a ToString line and a larger Length.
		/// </summary>
		public LicenseDataRow(
			string __GOOGLEFU_ID
			, string __northSeaLicensePriceLow, string __northSeaLicensePriceMedium, string __northSeaLicensePriceHigh, string 
			__qatarLicensePriceLow, string __qatarLicensePriceMedium, string __qatarLicensePriceHigh, string 
			__westAfricaLicensePriceLow, string __westAfricaLicensePriceMedium, string __westAfricaLicensePriceHigh, string 
			__gulfOfMexicoLicensePriceLow, string __gulfOfMexicoLicensePriceMedium, string __gulfOfMexicoLicensePriceHigh, string 
			__fifthLocationLicensePriceLow, string __fifthLocationLicensePriceMedium, string __fifthLocationLicensePriceHigh, string 
			__deepWaterLicensePriceMultiplier, string 
			__northSeaNumberOfLicenses, string __qatarNumberOfLicenses, string __westAfricaNumberOfLicenses, string 
			__gulfOfMexicoNumberOfLicenses, string __fifthLocationNumberOfLicenses) 
		{			

			// NumberStyles.Any with the invariant culture accepts thousands separators, so
			// "2,000,000" and "2000000" both give 2000000 on any machine locale; text with a
			// nonzero fraction such as "2.5" fails, because an int cannot hold it.
			int _Data_northSeaLicensePriceLow;
			if(int.TryParse(
				__northSeaLicensePriceLow
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_northSeaLicensePriceLow))
			{
				this._northSeaLicensePriceLow = _Data_northSeaLicensePriceLow;
			} else {
				// Nothing is thrown on failure: the field keeps 0 and the next column is still
				// parsed, so a bad cell shows up only in this log line with its raw text.
				Debug.LogError("Failed To Convert _northSeaLicensePriceLow string: " + __northSeaLicensePriceLow + " to int");
			}
			int _Data_northSeaLicensePriceMedium;
			if(int.TryParse(
				__northSeaLicensePriceMedium
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_northSeaLicensePriceMedium))
			{
				this._northSeaLicensePriceMedium = _Data_northSeaLicensePriceMedium;
			} else {
				Debug.LogError("Failed To Convert _northSeaLicensePriceMedium string: " + __northSeaLicensePriceMedium + " to int");
			}
			int _Data_northSeaLicensePriceHigh;
			if(int.TryParse(
				__northSeaLicensePriceHigh
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_northSeaLicensePriceHigh))
			{
				this._northSeaLicensePriceHigh = _Data_northSeaLicensePriceHigh;
			} else {
				Debug.LogError("Failed To Convert _northSeaLicensePriceHigh string: " + __northSeaLicensePriceHigh + " to int");
			}
			// Same parse-or-log pattern as the North Sea block, repeated for each remaining int
			// column.
			int _Data_qatarLicensePriceLow;
			if(int.TryParse(
				__qatarLicensePriceLow
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_qatarLicensePriceLow))
			{
				this._qatarLicensePriceLow = _Data_qatarLicensePriceLow;
			} else {
				Debug.LogError("Failed To Convert _qatarLicensePriceLow string: " + __qatarLicensePriceLow + " to int");
			}
			int _Data_qatarLicensePriceMedium;
			if(int.TryParse(
				__qatarLicensePriceMedium
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_qatarLicensePriceMedium))
			{
				this._qatarLicensePriceMedium = _Data_qatarLicensePriceMedium;
			} else {
				Debug.LogError("Failed To Convert _qatarLicensePriceMedium string: " + __qatarLicensePriceMedium + " to int");
			}
			int _Data_qatarLicensePriceHigh;
			if(int.TryParse(
				__qatarLicensePriceHigh
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_qatarLicensePriceHigh))
			{
				this._qatarLicensePriceHigh = _Data_qatarLicensePriceHigh;
			} else {
				Debug.LogError("Failed To Convert _qatarLicensePriceHigh string: " + __qatarLicensePriceHigh + " to int");
			}
			int _Data_westAfricaLicensePriceLow;
			if(int.TryParse(
				__westAfricaLicensePriceLow
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_westAfricaLicensePriceLow))
			{
				this._westAfricaLicensePriceLow = _Data_westAfricaLicensePriceLow;
			} else {
				Debug.LogError("Failed To Convert _westAfricaLicensePriceLow string: " + __westAfricaLicensePriceLow + " to int");
			}
			int _Data_westAfricaLicensePriceMedium;
			if(int.TryParse(
				__westAfricaLicensePriceMedium
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_westAfricaLicensePriceMedium))
			{
				this._westAfricaLicensePriceMedium = _Data_westAfricaLicensePriceMedium;
			} else {
				Debug.LogError("Failed To Convert _westAfricaLicensePriceMedium string: " + __westAfricaLicensePriceMedium + " to int");
			}
			int _Data_westAfricaLicensePriceHigh;
			if(int.TryParse(
				__westAfricaLicensePriceHigh
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_westAfricaLicensePriceHigh))
			{
				this._westAfricaLicensePriceHigh = _Data_westAfricaLicensePriceHigh;
			} else {
				Debug.LogError("Failed To Convert _westAfricaLicensePriceHigh string: " + __westAfricaLicensePriceHigh + " to int");
			}
			int _Data_gulfOfMexicoLicensePriceLow;
			if(int.TryParse(
				__gulfOfMexicoLicensePriceLow
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_gulfOfMexicoLicensePriceLow))
			{
				this._gulfOfMexicoLicensePriceLow = _Data_gulfOfMexicoLicensePriceLow;
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoLicensePriceLow string: " + __gulfOfMexicoLicensePriceLow + " to int");
			}
			int _Data_gulfOfMexicoLicensePriceMedium;
			if(int.TryParse(
				__gulfOfMexicoLicensePriceMedium
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_gulfOfMexicoLicensePriceMedium))
			{
				this._gulfOfMexicoLicensePriceMedium = _Data_gulfOfMexicoLicensePriceMedium;
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoLicensePriceMedium string: " + __gulfOfMexicoLicensePriceMedium + " to int");
			}
			int _Data_gulfOfMexicoLicensePriceHigh;
			if(int.TryParse(
				__gulfOfMexicoLicensePriceHigh
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_gulfOfMexicoLicensePriceHigh))
			{
				this._gulfOfMexicoLicensePriceHigh = _Data_gulfOfMexicoLicensePriceHigh;
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoLicensePriceHigh string: " + __gulfOfMexicoLicensePriceHigh + " to int");
			}
			int _Data_fifthLocationLicensePriceLow;
			if(int.TryParse(
				__fifthLocationLicensePriceLow
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_fifthLocationLicensePriceLow))
			{
				this._fifthLocationLicensePriceLow = _Data_fifthLocationLicensePriceLow;
			} else {
				Debug.LogError("Failed To Convert _fifthLocationLicensePriceLow string: " + __fifthLocationLicensePriceLow + " to int");
			}
			int _Data_fifthLocationLicensePriceMedium;
			if(int.TryParse(
				__fifthLocationLicensePriceMedium
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_fifthLocationLicensePriceMedium))
			{
				this._fifthLocationLicensePriceMedium = _Data_fifthLocationLicensePriceMedium;
			} else {
				Debug.LogError("Failed To Convert _fifthLocationLicensePriceMedium string: " + __fifthLocationLicensePriceMedium + " to int");
			}
			int _Data_fifthLocationLicensePriceHigh;
			if(int.TryParse(
				__fifthLocationLicensePriceHigh
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_fifthLocationLicensePriceHigh))
			{
				this._fifthLocationLicensePriceHigh = _Data_fifthLocationLicensePriceHigh;
			} else {
				Debug.LogError("Failed To Convert _fifthLocationLicensePriceHigh string: " + __fifthLocationLicensePriceHigh + " to int");
			}
			float _Data_deepWaterLicensePriceMultiplier;
			// Invariant culture makes "." the decimal point and "," a thousands separator, so
			// "1.3" gives 1.3 on any machine, while "1,3" would parse as 13.
			if(float.TryParse(
					__deepWaterLicensePriceMultiplier
					,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_deepWaterLicensePriceMultiplier)) 
			{
				this._deepWaterLicensePriceMultiplier = _Data_deepWaterLicensePriceMultiplier;
			} 
			else 
			{
				// The message ends in "to float" so a failed multiplier can be told apart from the
				// int columns; the field then stays 0.0.
				Debug.LogError("Failed To Convert _deepWaterLicensePriceMultiplier string: " + __deepWaterLicensePriceMultiplier + " to float");
			}
			// The count columns use the same int pattern; the row built by LicenseData passes "12"
			// for every location.
			int _Data_northSeaNumberOfLicenses;
			if(int.TryParse(
				__northSeaNumberOfLicenses
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_northSeaNumberOfLicenses))
			{
				this._northSeaNumberOfLicenses = _Data_northSeaNumberOfLicenses;
			} else {
				Debug.LogError("Failed To Convert _northSeaNumberOfLicenses string: " + __northSeaNumberOfLicenses + " to int");
			}
			int _Data_qatarNumberOfLicenses;
			if(int.TryParse(
				__qatarNumberOfLicenses
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_qatarNumberOfLicenses))
			{
				this._qatarNumberOfLicenses = _Data_qatarNumberOfLicenses;
			} else {
				Debug.LogError("Failed To Convert _qatarNumberOfLicenses string: " + __qatarNumberOfLicenses + " to int");
			}
			int _Data_westAfricaNumberOfLicenses;
			if(int.TryParse(
				__westAfricaNumberOfLicenses
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_westAfricaNumberOfLicenses))
			{
				this._westAfricaNumberOfLicenses = _Data_westAfricaNumberOfLicenses;
			} else {
				Debug.LogError("Failed To Convert _westAfricaNumberOfLicenses string: " + __westAfricaNumberOfLicenses + " to int");
			}
			int _Data_gulfOfMexicoNumberOfLicenses;
			if(int.TryParse(
				__gulfOfMexicoNumberOfLicenses
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_gulfOfMexicoNumberOfLicenses))
			{
				this._gulfOfMexicoNumberOfLicenses = _Data_gulfOfMexicoNumberOfLicenses;
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoNumberOfLicenses string: " + __gulfOfMexicoNumberOfLicenses + " to int");
			}
			int _Data_fifthLocationNumberOfLicenses;
			if(int.TryParse(
				__fifthLocationNumberOfLicenses
				,System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _Data_fifthLocationNumberOfLicenses))
			{
				this._fifthLocationNumberOfLicenses = _Data_fifthLocationNumberOfLicenses;
			} else {
				Debug.LogError("Failed To Convert _fifthLocationNumberOfLicenses string: " + __fifthLocationNumberOfLicenses + " to int");
			}		}
		/// <summary>
		/// Column count; it must equal the number of position cases in GetStringDataByIndex (0 to
		/// 20), so that a loop from 0 to Length - 1 reads every column once.
		/// </summary>
		public int Length
		{get { return 21;}}

		/// <summary>
		/// Forwards to GetStringDataByIndex, so row[15] yields the multiplier as text and row[21]
		/// yields an empty string.
		/// </summary>
		public string this[int i]
		{ get { return GetStringDataByIndex(i); }}

		/// <summary>
		/// Maps a zero-based column position to its value as text, in field declaration order.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string retString = string.Empty;
	
			// An index outside 0 to 20, negative ones included, matches no case, so the method
			// returns the empty string set above instead of throwing.
			switch (index)
			{
				case 0: retString = this._northSeaLicensePriceLow.ToString(); break;
				case 1: retString = this._northSeaLicensePriceMedium.ToString(); break;
				case 2: retString = this._northSeaLicensePriceHigh.ToString(); break;
				case 3: retString = this._qatarLicensePriceLow.ToString(); break;
				case 4: retString = this._qatarLicensePriceMedium.ToString(); break;
				case 5: retString = this._qatarLicensePriceHigh.ToString(); break;
				case 6: retString = this._westAfricaLicensePriceLow.ToString(); break;
				case 7: retString = this._westAfricaLicensePriceMedium.ToString(); break;
				case 8: retString = this._westAfricaLicensePriceHigh.ToString(); break;
				case 9: retString = this._gulfOfMexicoLicensePriceLow.ToString(); break;
				case 10: retString = this._gulfOfMexicoLicensePriceMedium.ToString(); break;
				case 11: retString = this._gulfOfMexicoLicensePriceHigh.ToString(); break;
				case 12: retString = this._fifthLocationLicensePriceLow.ToString(); break;
				case 13: retString = this._fifthLocationLicensePriceMedium.ToString(); break;
				case 14: retString = this._fifthLocationLicensePriceHigh.ToString(); break;
				// The float is formatted with the current culture, so 1.3 may come out as "1,3"
				// where the locale uses a decimal comma; the int cases carry no fraction to differ
				// on.
				case 15: retString = this._deepWaterLicensePriceMultiplier.ToString();  break;
				case 16: retString = this._northSeaNumberOfLicenses.ToString(); break;
				case 17: retString = this._qatarNumberOfLicenses.ToString(); break;
				case 18: retString = this._westAfricaNumberOfLicenses.ToString(); break;
				case 19: retString = this._gulfOfMexicoNumberOfLicenses.ToString(); break;
				case 20: retString = this._fifthLocationNumberOfLicenses.ToString(); break;
			}
			return retString;
		}

		/// <summary>
		/// Looks up a column by its name without the leading underscore, e.g.
		/// "qatarNumberOfLicenses" returns "12" for the row built by LicenseData.
		/// </summary>
		public string GetStringData(string colID)
		{
			string retString = string.Empty;
	
			// Matching is exact and case-sensitive; any other name, null included, matches no case
			// and returns an empty string rather than throwing.
			switch (colID)
			{
				case "northSeaLicensePriceLow": retString = this._northSeaLicensePriceLow.ToString(); break;
				case "northSeaLicensePriceMedium": retString = this._northSeaLicensePriceMedium.ToString(); break;
				case "northSeaLicensePriceHigh": retString = this._northSeaLicensePriceHigh.ToString(); break;
				case "qatarLicensePriceLow": retString = this._qatarLicensePriceLow.ToString(); break;
				case "qatarLicensePriceMedium": retString = this._qatarLicensePriceMedium.ToString(); break;
				case "qatarLicensePriceHigh": retString = this._qatarLicensePriceHigh.ToString(); break;
				case "westAfricaLicensePriceLow": retString = this._westAfricaLicensePriceLow.ToString(); break;
				case "westAfricaLicensePriceMedium": retString = this._westAfricaLicensePriceMedium.ToString(); break;
				case "westAfricaLicensePriceHigh": retString = this._westAfricaLicensePriceHigh.ToString(); break;
				case "gulfOfMexicoLicensePriceLow": retString = this._gulfOfMexicoLicensePriceLow.ToString(); break;
				case "gulfOfMexicoLicensePriceMedium": retString = this._gulfOfMexicoLicensePriceMedium.ToString(); break;
				case "gulfOfMexicoLicensePriceHigh": retString = this._gulfOfMexicoLicensePriceHigh.ToString(); break;
				case "fifthLocationLicensePriceLow": retString = this._fifthLocationLicensePriceLow.ToString(); break;
				case "fifthLocationLicensePriceMedium": retString = this._fifthLocationLicensePriceMedium.ToString(); break;
				case "fifthLocationLicensePriceHigh": retString = this._fifthLocationLicensePriceHigh.ToString(); break;
				case "deepWaterLicensePriceMultiplier": retString = this._deepWaterLicensePriceMultiplier.ToString();  break;
				case "northSeaNumberOfLicenses": retString = this._northSeaNumberOfLicenses.ToString(); break;
				case "qatarNumberOfLicenses": retString = this._qatarNumberOfLicenses.ToString(); break;
				case "westAfricaNumberOfLicenses": retString = this._westAfricaNumberOfLicenses.ToString(); break;
				case "gulfOfMexicoNumberOfLicenses": retString = this._gulfOfMexicoNumberOfLicenses.ToString(); break;
				case "fifthLocationNumberOfLicenses": retString = this._fifthLocationNumberOfLicenses.ToString(); break;
			}
			return retString;
		}
		
		/// <summary>
		/// Builds "{name : value} " pairs for every column in position order; each pair ends in a
		/// space, so the whole string does too, which suits a single log line per row.
		/// </summary>
		public override string ToString()
		{
			string outString = string.Empty;

			outString += "{northSeaLicensePriceLow : " + this._northSeaLicensePriceLow.ToString() + "} "; 
			outString += "{northSeaLicensePriceMedium : " + this._northSeaLicensePriceMedium.ToString() + "} "; 
			outString += "{northSeaLicensePriceHigh : " + this._northSeaLicensePriceHigh.ToString() + "} "; 
			outString += "{qatarLicensePriceLow : " + this._qatarLicensePriceLow.ToString() + "} "; 
			outString += "{qatarLicensePriceMedium : " + this._qatarLicensePriceMedium.ToString() + "} "; 
			outString += "{qatarLicensePriceHigh : " + this._qatarLicensePriceHigh.ToString() + "} "; 
			outString += "{westAfricaLicensePriceLow : " + this._westAfricaLicensePriceLow.ToString() + "} "; 
			outString += "{westAfricaLicensePriceMedium : " + this._westAfricaLicensePriceMedium.ToString() + "} "; 
			outString += "{westAfricaLicensePriceHigh : " + this._westAfricaLicensePriceHigh.ToString() + "} "; 
			outString += "{gulfOfMexicoLicensePriceLow : " + this._gulfOfMexicoLicensePriceLow.ToString() + "} "; 
			outString += "{gulfOfMexicoLicensePriceMedium : " + this._gulfOfMexicoLicensePriceMedium.ToString() + "} "; 
			outString += "{gulfOfMexicoLicensePriceHigh : " + this._gulfOfMexicoLicensePriceHigh.ToString() + "} "; 
			outString += "{fifthLocationLicensePriceLow : " + this._fifthLocationLicensePriceLow.ToString() + "} "; 
			outString += "{fifthLocationLicensePriceMedium : " + this._fifthLocationLicensePriceMedium.ToString() + "} "; 
			outString += "{fifthLocationLicensePriceHigh : " + this._fifthLocationLicensePriceHigh.ToString() + "} "; 
			outString += "{deepWaterLicensePriceMultiplier : " + this._deepWaterLicensePriceMultiplier.ToString() + "} "; 
			outString += "{northSeaNumberOfLicenses : " + this._northSeaNumberOfLicenses.ToString() + "} "; 
			outString += "{qatarNumberOfLicenses : " + this._qatarNumberOfLicenses.ToString() + "} "; 
			outString += "{westAfricaNumberOfLicenses : " + this._westAfricaNumberOfLicenses.ToString() + "} "; 
			outString += "{gulfOfMexicoNumberOfLicenses : " + this._gulfOfMexicoNumberOfLicenses.ToString() + "} "; 
			outString += "{fifthLocationNumberOfLicenses : " + this._fifthLocationNumberOfLicenses.ToString() + "} "; 		
		
			return outString;
		}
	}

	/// <summary>
	/// Google2u DataBase Class: LicenseData: 
	/// </summary>
	public sealed class LicenseData:IGoogle2uDB
	{
		/// <summary>
		/// Row names; each member's integer value is used directly as a position in Rows, so Game,
		/// being 0, must stay the first row added.
		/// </summary>
		public enum rowIds
		{
			Game			}

	//<ColumnsNames QuotedNames>
		public string[] rowNames = new string[]
		{
			"Game"		};
	//</ColumnsNames QuotedNames>

		private LicenseData()
		{
			// The single row, passed entirely as text in parameter order: tiers 2000000, 6000000
			// and 10000000 for each of the five locations, multiplier "1.3", then 12 licenses per
			// location.
			Rows.Add (new LicenseDataRow ("Game", "2000000", "6000000", "10000000", "2000000", "6000000", "10000000", "2000000", "6000000", "10000000", "2000000", "6000000", "10000000", "2000000", "6000000", "10000000", "1.3", "12", "12", "12", "12", "12"));		}
		
		/// <summary>
		/// Returns the same object on every call, so all callers share one Rows list; the first
		/// access triggers the private constructor through NestedLicenseData.
		/// </summary>
		public static LicenseData Instance
        {
            get
            {
				return NestedLicenseData.instance;
            }
        }
		/// <summary>
		/// Field initializers run before the constructor body, so this list already exists when the
		/// private constructor adds the Game row. Rows are found by position, so inserting or
		/// removing entries shifts which rowIds value reaches which row.
		/// </summary>
		public List<LicenseDataRow> Rows = new List<LicenseDataRow>();
		
		/// <summary>
		/// Resolves a row from its name: Enum.Parse turns "Game" into rowIds.Game, whose value 0
		/// reads Rows[0]. Matching is case-sensitive, so "game" fails. An unknown name, or null
		/// (ArgumentNullException is a subclass), raises an ArgumentException; this is logged and
		/// null is returned.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow = null;
			
			try
			{
				// Enum.Parse also accepts numeric text: "0" resolves to Game, while "3" yields an
				// undefined rowIds value. Rows[3] then throws ArgumentOutOfRangeException, also an
				// ArgumentException, which lands in the same catch and message.
				retRow = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString)];
			}
			catch(ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		/// <summary>
		/// Returns the row at the enum's integer value as the interface type; rowIds.Game is cast
		/// to 0 and reads Rows[0].
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow retRow = null;
			try
			{
				retRow = Rows[(int)in_RowID];
			} 
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
		
			return retRow;
		}
		
		/// <summary>
		/// Same positional lookup as the rowIds overload of GetGenRow, but typed as LicenseDataRow,
		/// so callers reach fields such as _deepWaterLicensePriceMultiplier without a cast.
		/// </summary>
		public LicenseDataRow GetRow(rowIds in_RowID)
		{
			LicenseDataRow retRow = null;
			try
			{
				retRow = Rows[(int)in_RowID];
			} 
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
		
			return retRow;
		}
		
		/// <summary>
		/// String counterpart of GetRow; it shares the Enum.Parse handling and the null-on-failure
		/// result of the string GetGenRow, including numeric names.
		/// </summary>
		public LicenseDataRow GetRow(string in_RowString)
		{
			LicenseDataRow retRow = null;
			
			try
			{
				retRow = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString)];
			}
			catch(ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}
		/// <summary>
		/// Holder for the single LicenseData; the runtime runs a type initializer only once, so
		/// even concurrent first calls to Instance receive one object.
		/// </summary>
		private class NestedLicenseData
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static NestedLicenseData ()
            {
            }

            /// <summary>
            /// Readonly, so the reference cannot be replaced once the type initializer has set it;
            /// it is built on first use of this nested class, not when LicenseData itself is
            /// loaded.
            /// </summary>
            internal static readonly LicenseData instance = new LicenseData();
        }
	}
}
