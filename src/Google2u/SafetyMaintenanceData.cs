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
		/// arguments after the row id.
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
	/// SafetyMaintenanceData.Instance.GetRow(rowIds.Game)
	/// returns an instance of SafetyMaintenanceDataRow containing the 
	/// corresponding row.
	/// </summary>	
	public sealed class SafetyMaintenanceData : IGoogle2uDB
	{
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
