using UnityEngine;
using System;
using System.Collections.Generic;

namespace Google2u
{
	[System.SerializableAttribute()]
	public class BuildingContructionDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Field order matches the constructor arguments after the row id and the indices 0 to 6 in
		/// GetStringDataByIndex.
		/// </summary>
		public float _buildtimeJackUpOld;
		public float _buildtimeJackUpNew;
		public float _buildtimeSemiSubOld;
		public float _buildtimeSemiSubNew;
		public float _buildtimeDrillShip;
		public float _buildtimeProductionOld;
		public float _buildtimeProductionNew;

		/// <summary>
		/// Constructor -- pass this the strings
		/// </summary>
		public BuildingContructionDataRow(string __GOOGLEFU_ID
			, string __buildtimeJackUpOld
			, string __buildtimeJackUpNew
			, string __buildtimeSemiSubOld
			, string __buildtimeSemiSubNew
			, string __buildtimeDrillShip
			, string __buildtimeProductionOld
			, string __buildtimeProductionNew
			)
		{
			// Every column uses invariant-culture parsing with NumberStyles.Any, so "20" reads the
			// same on any locale. If parsing fails, including for null, the error is logged, the
			// field keeps 0 and the remaining columns are still parsed.
			float __buildtimeJackUpOld_float;
			if (float.TryParse(__buildtimeJackUpOld, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeJackUpOld_float)) {
				_buildtimeJackUpOld = __buildtimeJackUpOld_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeJackUpOld string: " + __buildtimeJackUpOld + " to float");
			}
			float __buildtimeJackUpNew_float;
			if (float.TryParse(__buildtimeJackUpNew, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeJackUpNew_float)) {
				_buildtimeJackUpNew = __buildtimeJackUpNew_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeJackUpNew string: " + __buildtimeJackUpNew + " to float");
			}
			float __buildtimeSemiSubOld_float;
			if (float.TryParse(__buildtimeSemiSubOld, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeSemiSubOld_float)) {
				_buildtimeSemiSubOld = __buildtimeSemiSubOld_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeSemiSubOld string: " + __buildtimeSemiSubOld + " to float");
			}
			float __buildtimeSemiSubNew_float;
			if (float.TryParse(__buildtimeSemiSubNew, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeSemiSubNew_float)) {
				_buildtimeSemiSubNew = __buildtimeSemiSubNew_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeSemiSubNew string: " + __buildtimeSemiSubNew + " to float");
			}
			float __buildtimeDrillShip_float;
			if (float.TryParse(__buildtimeDrillShip, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeDrillShip_float)) {
				_buildtimeDrillShip = __buildtimeDrillShip_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeDrillShip string: " + __buildtimeDrillShip + " to float");
			}
			float __buildtimeProductionOld_float;
			if (float.TryParse(__buildtimeProductionOld, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeProductionOld_float)) {
				_buildtimeProductionOld = __buildtimeProductionOld_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeProductionOld string: " + __buildtimeProductionOld + " to float");
			}
			float __buildtimeProductionNew_float;
			if (float.TryParse(__buildtimeProductionNew, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __buildtimeProductionNew_float)) {
				_buildtimeProductionNew = __buildtimeProductionNew_float;
			} else {
				Debug.LogError("Failed To Convert _buildtimeProductionNew string: " + __buildtimeProductionNew + " to float");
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
				// float.ToString uses the current culture, so fractional values can show a comma
				// on some locales.
				ret = _buildtimeJackUpOld.ToString();
				break;
				case 1:
				ret = _buildtimeJackUpNew.ToString();
				break;
				case 2:
				ret = _buildtimeSemiSubOld.ToString();
				break;
				case 3:
				ret = _buildtimeSemiSubNew.ToString();
				break;
				case 4:
				ret = _buildtimeDrillShip.ToString();
				break;
				case 5:
				ret = _buildtimeProductionOld.ToString();
				break;
				case 6:
				ret = _buildtimeProductionNew.ToString();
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
			case "buildtimeJackUpOld":
				ret = _buildtimeJackUpOld.ToString();
			break;
			case "buildtimeJackUpNew":
				ret = _buildtimeJackUpNew.ToString();
			break;
			case "buildtimeSemiSubOld":
				ret = _buildtimeSemiSubOld.ToString();
			break;
			case "buildtimeSemiSubNew":
				ret = _buildtimeSemiSubNew.ToString();
			break;
			case "buildtimeDrillShip":
				ret = _buildtimeDrillShip.ToString();
			break;
			case "buildtimeProductionOld":
				ret = _buildtimeProductionOld.ToString();
			break;
			case "buildtimeProductionNew":
				ret = _buildtimeProductionNew.ToString();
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
			ret += "{buildtimeJackUpOld : " + _buildtimeJackUpOld.ToString() + "} ";
			ret += "{buildtimeJackUpNew : " + _buildtimeJackUpNew.ToString() + "} ";
			ret += "{buildtimeSemiSubOld : " + _buildtimeSemiSubOld.ToString() + "} ";
			ret += "{buildtimeSemiSubNew : " + _buildtimeSemiSubNew.ToString() + "} ";
			ret += "{buildtimeDrillShip : " + _buildtimeDrillShip.ToString() + "} ";
			ret += "{buildtimeProductionOld : " + _buildtimeProductionOld.ToString() + "} ";
			ret += "{buildtimeProductionNew : " + _buildtimeProductionNew.ToString() + "} ";
			return ret;
		}
	}



	/// <summary>
	/// Main BuildingContructionData class -- access the singleton via
	/// BuildingContructionData.Instance
	/// Accessing the table through the singleton -- example:
	/// BuildingContructionData.Instance.Rows[0]	-or-
	/// BuildingContructionData.Instance.GetRow("rowId")
	/// returns an instance of BuildingContructionDataRow containing the 
	/// corresponding row.
	/// </summary>	
	public sealed class BuildingContructionData : IGoogle2uDB
	{
		/// <summary>
		/// The table holds one row, so "Game" and index 0 are the only valid keys.
		/// </summary>
		public string[] rowNames = new string[1]{"Game"};

		/// <summary>
		/// We want to add the rows from the spreadsheet here. This will
		/// let us access the data via dot notation. For example:
		/// BuildingContructionData.Instance.Rows[0]._buildtimeDrillShip will return the value
		/// provided by the first row in the source spreadsheet.
		/// </summary>
		public List<BuildingContructionDataRow> Rows = new List<BuildingContructionDataRow>();

		/// <summary>
		/// Private constructor.  This prevents creating instances other than the singleton.
		/// </summary>
		BuildingContructionData ()
		{
			// The only row: jack-up and semi-sub builds take 20 in both variants, the drill ship
			// 35, and production platforms 25 in both variants.
			Rows.Add(new BuildingContructionDataRow("Game", "20", "20", "20", "20", "35", "25", "25"));
		}

		/// <summary>
		/// Nested class to hold the singleton.  This allows thread safety 
		/// since the instance will not be initialized until the first call
		/// is made to Instance.
		/// </summary>
		private class NestedBuildingContructionData
		{
			/// <summary>
			/// Built once, on first access to Instance. Rows is a public list shared by every
			/// caller.
			/// </summary>
			internal static readonly BuildingContructionData instance = new BuildingContructionData();
		}

		/// <summary>
		/// This is the interface to the Singleton
		/// </summary>
		public static BuildingContructionData Instance
		{
			get 
			{
				return NestedBuildingContructionData.instance;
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
				// Enum.Parse is case-sensitive and accepts "0" as well as "Game". Unknown or null
				// input throws an ArgumentException subtype, which is logged, and null is
				// returned.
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
				// The enum value is the list index, so it must match the row's position.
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
		public BuildingContructionDataRow GetRow(rowIds in_RowID)
		{
			BuildingContructionDataRow ret = null;
			try
			{
				// Same lookup as GetGenRow, typed as BuildingContructionDataRow.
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
		public BuildingContructionDataRow GetRow(string in_RowString)
		{
			BuildingContructionDataRow ret = null;
			try
			{
				// Same parsing rules as the string GetGenRow; any failure is logged and gives
				// null.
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
			/// This value is the row's position in Rows; new rows need matching enum values in the
			/// same order.
			/// </summary>
			Game = 0,
		}
	}
}
