using UnityEngine;
using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	///	Single row from AiBalanceData sheet.
	/// Access a row via AiBalanceData.Instance.Rows[rowIndex]
	/// or AiBalanceData.Instance.GetRow(rowID)
	/// i.e. AiBalanceData.Instance.GetRow(AiBalanceData.rowIds.Easy)
	/// </summary>	
	[System.SerializableAttribute()]
	public class AiBalanceDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Field order matches the constructor arguments after the row id and the indices 0 to 6 in
		/// GetStringDataByIndex.
		/// </summary>
		public float _purchaseLicenseAtPercentage;
		public float _purchaseLicenseFirstTimeBonus;
		public float _purchaseLicenseIncrementBonus;
		public float _balanceProcentBuyHelicopter;
		public float _seismicMinigamePlayTime;
		public float _drillingMinigamePlayTime;
		public float _productionMinigamePlayTime;

		/// <summary>
		/// Constructor -- pass this the strings
		/// </summary>
		public AiBalanceDataRow(string __GOOGLEFU_ID
			, string __purchaseLicenseAtPercentage
			, string __purchaseLicenseFirstTimeBonus
			, string __purchaseLicenseIncrementBonus
			, string __balanceProcentBuyHelicopter
			, string __seismicMinigamePlayTime
			, string __drillingMinigamePlayTime
			, string __productionMinigamePlayTime
			)
		{
			// Every column is parsed the same way. The invariant culture makes "0.3" read as three
			// tenths whatever the device locale. NumberStyles.Any also accepts signs, exponents,
			// thousands separators and currency symbols. If parsing fails, including for a null
			// string, the error is logged, the field keeps 0 and construction goes on.
			float __purchaseLicenseAtPercentage_float;
			if (float.TryParse(__purchaseLicenseAtPercentage, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __purchaseLicenseAtPercentage_float)) {
				_purchaseLicenseAtPercentage = __purchaseLicenseAtPercentage_float;
			} else {
				Debug.LogError("Failed To Convert _purchaseLicenseAtPercentage string: " + __purchaseLicenseAtPercentage + " to float");
			}
			float __purchaseLicenseFirstTimeBonus_float;
			if (float.TryParse(__purchaseLicenseFirstTimeBonus, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __purchaseLicenseFirstTimeBonus_float)) {
				_purchaseLicenseFirstTimeBonus = __purchaseLicenseFirstTimeBonus_float;
			} else {
				Debug.LogError("Failed To Convert _purchaseLicenseFirstTimeBonus string: " + __purchaseLicenseFirstTimeBonus + " to float");
			}
			float __purchaseLicenseIncrementBonus_float;
			if (float.TryParse(__purchaseLicenseIncrementBonus, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __purchaseLicenseIncrementBonus_float)) {
				_purchaseLicenseIncrementBonus = __purchaseLicenseIncrementBonus_float;
			} else {
				Debug.LogError("Failed To Convert _purchaseLicenseIncrementBonus string: " + __purchaseLicenseIncrementBonus + " to float");
			}
			float __balanceProcentBuyHelicopter_float;
			if (float.TryParse(__balanceProcentBuyHelicopter, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __balanceProcentBuyHelicopter_float)) {
				_balanceProcentBuyHelicopter = __balanceProcentBuyHelicopter_float;
			} else {
				Debug.LogError("Failed To Convert _balanceProcentBuyHelicopter string: " + __balanceProcentBuyHelicopter + " to float");
			}
			float __seismicMinigamePlayTime_float;
			if (float.TryParse(__seismicMinigamePlayTime, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __seismicMinigamePlayTime_float)) {
				_seismicMinigamePlayTime = __seismicMinigamePlayTime_float;
			} else {
				Debug.LogError("Failed To Convert _seismicMinigamePlayTime string: " + __seismicMinigamePlayTime + " to float");
			}
			float __drillingMinigamePlayTime_float;
			if (float.TryParse(__drillingMinigamePlayTime, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __drillingMinigamePlayTime_float)) {
				_drillingMinigamePlayTime = __drillingMinigamePlayTime_float;
			} else {
				Debug.LogError("Failed To Convert _drillingMinigamePlayTime string: " + __drillingMinigamePlayTime + " to float");
			}
			float __productionMinigamePlayTime_float;
			if (float.TryParse(__productionMinigamePlayTime, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __productionMinigamePlayTime_float)) {
				_productionMinigamePlayTime = __productionMinigamePlayTime_float;
			} else {
				Debug.LogError("Failed To Convert _productionMinigamePlayTime string: " + __productionMinigamePlayTime + " to float");
			}
		}

		/// <summary>
		/// Get the number of elements
		/// </summary>
		public int Length
		{
			// Must equal the number of cases in GetStringDataByIndex.
			get { return 7;}
		}
			
		/// <summary>
		/// Gets the data as an indexed array as strings.
		/// Number and order of items in this array will match 
		/// the data columns of the source spreadsheet with
		/// the first data column starting at index 0.
		/// </summary>
		public string this[int i]
		{
			get  { return GetStringDataByIndex(i); }
		}
		
		/// <summary>
		/// Returns the string value of the column by its index.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			// An index outside 0 to 6 returns this empty string instead of throwing.
			string ret = string.Empty;
			switch (index)
			{
				case 0:
				// float.ToString uses the current culture, so 0.3 can come back as "0,3" on some
				// locales.
				ret = _purchaseLicenseAtPercentage.ToString();
				break;
				case 1:
				ret = _purchaseLicenseFirstTimeBonus.ToString();
				break;
				case 2:
				ret = _purchaseLicenseIncrementBonus.ToString();
				break;
				case 3:
				ret = _balanceProcentBuyHelicopter.ToString();
				break;
				case 4:
				ret = _seismicMinigamePlayTime.ToString();
				break;
				case 5:
				ret = _drillingMinigamePlayTime.ToString();
				break;
				case 6:
				ret = _productionMinigamePlayTime.ToString();
				break;
			}
			return ret;
		}

		/// <summary>
		/// Returns the string value of the column by its column name.
		/// </summary>
		public string GetStringData(string colID)
		{
			// Names match case-sensitively and have no leading underscore. Any other name, null
			// included, returns the empty string.
			string ret = string.Empty;
			switch(colID)
			{
			case "purchaseLicenseAtPercentage":
				ret = _purchaseLicenseAtPercentage.ToString();
			break;
			case "purchaseLicenseFirstTimeBonus":
				ret = _purchaseLicenseFirstTimeBonus.ToString();
			break;
			case "purchaseLicenseIncrementBonus":
				ret = _purchaseLicenseIncrementBonus.ToString();
			break;
			case "balanceProcentBuyHelicopter":
				ret = _balanceProcentBuyHelicopter.ToString();
			break;
			case "seismicMinigamePlayTime":
				ret = _seismicMinigamePlayTime.ToString();
			break;
			case "drillingMinigamePlayTime":
				ret = _drillingMinigamePlayTime.ToString();
			break;
			case "productionMinigamePlayTime":
				ret = _productionMinigamePlayTime.ToString();
			break;
			}
			return ret;
		}

		/// <summary>
		/// Returns a string listing each column name with its value. 
		/// </summary>
		public override string ToString()
		{
			string ret = string.Empty; 
			ret += "{purchaseLicenseAtPercentage : " + _purchaseLicenseAtPercentage.ToString() + "} ";
			ret += "{purchaseLicenseFirstTimeBonus : " + _purchaseLicenseFirstTimeBonus.ToString() + "} ";
			ret += "{purchaseLicenseIncrementBonus : " + _purchaseLicenseIncrementBonus.ToString() + "} ";
			ret += "{balanceProcentBuyHelicopter : " + _balanceProcentBuyHelicopter.ToString() + "} ";
			ret += "{seismicMinigamePlayTime : " + _seismicMinigamePlayTime.ToString() + "} ";
			ret += "{drillingMinigamePlayTime : " + _drillingMinigamePlayTime.ToString() + "} ";
			ret += "{productionMinigamePlayTime : " + _productionMinigamePlayTime.ToString() + "} ";
			return ret;
		}
	}



	/// <summary>
	/// Main AiBalanceData class -- access the singleton via
	/// AiBalanceData.Instance
	/// Accessing the table through the singleton -- example:
	/// AiBalanceData.Instance.Rows[0]	-or-
	/// AiBalanceData.Instance.GetRow("rowId")
	/// returns an instance of AiBalanceDataRow containing the 
	/// corresponding row.
	/// </summary>	
	public sealed class AiBalanceData : IGoogle2uDB
	{
		/// <summary>
		/// This order must follow rowIds and the order of rows added in the constructor, because
		/// lookups use the enum value as the list index.
		/// </summary>
		public string[] rowNames = new string[3]{"Easy", "Medium", "Hard"};

		/// <summary>
		/// We want to add the rows from the spreadsheet here. This will
		/// let us access the data via dot notation. For example:
		/// AiBalanceData.Instance.Rows[0]._seismicMinigamePlayTime will return the value
		/// provided by the first row in the source spreadsheet.
		/// </summary>
		public List<AiBalanceDataRow> Rows = new List<AiBalanceDataRow>();

		/// <summary>
		/// Private constructor.  This prevents creating instances other than the singleton.
		/// </summary>
		AiBalanceData ()
		{
			// Rows are added in rowIds order: Easy at 0, Medium at 1, Hard at 2. Only the three
			// play-time columns change with difficulty; the first four are the same in every row.
			Rows.Add(new AiBalanceDataRow("Easy", "0.3", "0.2", "0.2", "0.5", "90", "135", "90"));
			Rows.Add(new AiBalanceDataRow("Medium", "0.3", "0.2", "0.2", "0.5", "50", "85", "50"));
			Rows.Add(new AiBalanceDataRow("Hard", "0.3", "0.2", "0.2", "0.5", "25", "55", "25"));
		}

		/// <summary>
		/// Nested class to hold the singleton.  This allows thread safety 
		/// since the instance will not be initialized until the first call
		/// is made to Instance.
		/// </summary>
		private class NestedAiBalanceData
		{
			/// <summary>
			/// Built once, on first access to Instance. Rows is a public list, so every caller sees
			/// any change made to it.
			/// </summary>
			internal static readonly AiBalanceData instance = new AiBalanceData();
		}

		/// <summary>
		/// This is the interface to the Singleton
		/// </summary>
		public static AiBalanceData Instance
		{
			get 
			{
				return NestedAiBalanceData.instance;
			}
		}
		
		/// <summary>
		/// Returns the specified generic row converted from string
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow ret = null;
			try
			{
				// Enum.Parse is case-sensitive here and also accepts numeric strings, so "1"
				// returns the Medium row. An unknown or null name throws an ArgumentException
				// subtype, which is logged, and null is returned.
				ret = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return ret;
		}

		/// <summary>
		/// Returns the specified generic row
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow ret = null;
			try
			{
				// The enum value is used directly as the list index, so it depends on rowIds
				// values matching row positions.
				ret = Rows[(int)in_RowID];
			}
			catch(KeyNotFoundException ex)
			{
				Debug.LogError(in_RowID + " not found: " + ex.Message);
			}
			return ret;
		}

		/// <summary>
		/// Returns the specified row
		/// </summary>
		public AiBalanceDataRow GetRow(rowIds in_RowID)
		{
			AiBalanceDataRow ret = null;
			try
			{
				// Same lookup as GetGenRow, typed as AiBalanceDataRow.
				ret = Rows[(int)in_RowID];
			}
			catch(KeyNotFoundException ex)
			{
				Debug.LogError(in_RowID + " not found: " + ex.Message);
			}
			return ret;
		}
		
		/// <summary>
		/// Returns the specified row converted from string
		/// </summary>
		public AiBalanceDataRow GetRow(string in_RowString)
		{
			AiBalanceDataRow ret = null;
			try
			{
				// Same parsing rules as the string GetGenRow: a case-sensitive name or a numeric
				// string; any failure is logged and gives null.
				ret = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return ret;
		}

		public enum rowIds
		{
			/// <summary>
			/// These values are row positions in Rows, so renumbering or reordering them breaks
			/// every lookup.
			/// </summary>
			Easy = 0,
			Medium = 1,
			Hard = 2,
		}
	}
}
