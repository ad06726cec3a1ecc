using UnityEngine;
using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	///	Single row from SafetyMaintenanceData sheet.
	/// Access a row via SafetyMaintenanceData.Instance.Rows[rowIndex]
	/// or SafetyMaintenanceData.Instance.GetRow(rowID)
	/// i.e. SafetyMaintenanceData.Instance.GetRow(SafetyMaintenanceData.rowIds.Game)
	/// </summary>	
	[System.SerializableAttribute()]
	public class SafetyMaintenanceDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Prices of the safety maintenance actions on a unit: one improvement step, lifting a
		/// lockdown and restarting after a shutdown. Field order matches the constructor
		/// arguments after the row id and the indices in GetStringDataByIndex.
		/// </summary>
		public int _improvePrice;
		public int _lockDownPrice;
		public int _shutDownPrice;

		/// <summary>
		/// Constructor -- pass this the strings
		/// </summary>
		public SafetyMaintenanceDataRow(string __GOOGLEFU_ID
			, string __improvePrice
			, string __lockDownPrice
			, string __shutDownPrice
			)
		{
			// Every column is parsed with the invariant culture, so the sheet text reads the
			// same on every device. A cell that fails to parse is logged and leaves 0.
			int __improvePrice_int;
			if (int.TryParse(__improvePrice, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __improvePrice_int)) {
				_improvePrice = __improvePrice_int;
			} else {
				Debug.LogError("Failed To Convert _improvePrice string: " + __improvePrice + " to int");
			}
			int __lockDownPrice_int;
			if (int.TryParse(__lockDownPrice, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __lockDownPrice_int)) {
				_lockDownPrice = __lockDownPrice_int;
			} else {
				Debug.LogError("Failed To Convert _lockDownPrice string: " + __lockDownPrice + " to int");
			}
			int __shutDownPrice_int;
			if (int.TryParse(__shutDownPrice, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __shutDownPrice_int)) {
				_shutDownPrice = __shutDownPrice_int;
			} else {
				Debug.LogError("Failed To Convert _shutDownPrice string: " + __shutDownPrice + " to int");
			}
		}

		/// <summary>
		/// Get the number of elements
		/// </summary>
		public int Length
		{
			// Must equal the number of cases in GetStringDataByIndex.
			get { return 3;}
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
			// An index outside the columns returns this empty string instead of throwing.
			string ret = string.Empty;
			switch (index)
			{
				case 0:
				ret = _improvePrice.ToString();
				break;
				case 1:
				ret = _lockDownPrice.ToString();
				break;
				case 2:
				ret = _shutDownPrice.ToString();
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
			case "improvePrice":
				ret = _improvePrice.ToString();
			break;
			case "lockDownPrice":
				ret = _lockDownPrice.ToString();
			break;
			case "shutDownPrice":
				ret = _shutDownPrice.ToString();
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
			ret += "{improvePrice : " + _improvePrice.ToString() + "} ";
			ret += "{lockDownPrice : " + _lockDownPrice.ToString() + "} ";
			ret += "{shutDownPrice : " + _shutDownPrice.ToString() + "} ";
			return ret;
		}
	}



	/// <summary>
	/// Main SafetyMaintenanceData class -- access the singleton via
	/// SafetyMaintenanceData.Instance
	/// Accessing the table through the singleton -- example:
	/// SafetyMaintenanceData.Instance.Rows[0]	-or-
	/// SafetyMaintenanceData.Instance.GetRow("rowId")
	/// returns an instance of SafetyMaintenanceDataRow containing the 
	/// corresponding row.
	/// </summary>	
	public sealed class SafetyMaintenanceData : IGoogle2uDB
	{
		/// <summary>
		/// This order must follow rowIds and the order of rows added in the constructor, because
		/// lookups use the enum value as the list index.
		/// </summary>
		public string[] rowNames = new string[1]{"Game"};

		/// <summary>
		/// The rows of the sheet, in rowIds order.
		/// </summary>
		public List<SafetyMaintenanceDataRow> Rows = new List<SafetyMaintenanceDataRow>();

		/// <summary>
		/// Private constructor.  This prevents creating instances other than the singleton.
		/// </summary>
		SafetyMaintenanceData ()
		{
			// One row: an improvement step 250000, lifting a lockdown 2000000, restarting after a
			// shutdown 1000000. A lockdown costs the most because it follows a neglected unit.
			Rows.Add(new SafetyMaintenanceDataRow("Game", "250000", "2000000", "1000000"));
		}

		/// <summary>
		/// Nested class to hold the singleton.  This allows thread safety 
		/// since the instance will not be initialized until the first call
		/// is made to Instance.
		/// </summary>
		private class NestedSafetyMaintenanceData
		{
			internal static readonly SafetyMaintenanceData instance = new SafetyMaintenanceData();
		}

		/// <summary>
		/// This is the interface to the Singleton
		/// </summary>
		public static SafetyMaintenanceData Instance
		{
			get 
			{
				return NestedSafetyMaintenanceData.instance;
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
				// An unknown or null name throws an ArgumentException subtype, which is logged,
				// and null is returned.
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
		public SafetyMaintenanceDataRow GetRow(rowIds in_RowID)
		{
			SafetyMaintenanceDataRow ret = null;
			try
			{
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
		public SafetyMaintenanceDataRow GetRow(string in_RowString)
		{
			SafetyMaintenanceDataRow ret = null;
			try
			{
				// An unknown or null name throws an ArgumentException subtype, which is logged,
				// and null is returned.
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
			Game = 0,
		}
	}
}
