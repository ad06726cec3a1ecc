using UnityEngine;
using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	///	Single row from SeismicMiniGameData sheet.
	/// Access a row via SeismicMiniGameData.Instance.Rows[rowIndex]
	/// or SeismicMiniGameData.Instance.GetRow(rowID)
	/// i.e. SeismicMiniGameData.Instance.GetRow(SeismicMiniGameData.rowIds.Game)
	/// </summary>	
	[System.SerializableAttribute()]
	public class SeismicMiniGameDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Prices of the seismic survey steps. Field order matches the constructor arguments after
		/// the row id. _seismicAnalysis is the price of a new analysis (GameBalance.seismicAnalysisRedo).
		/// </summary>
		public int _seismicStartMinigame;
		public int _seismicAnalysisTrap;
		public int _seismicAnalysisTrapCap;
		public int _seismicAnalysisReservoir;
		public int _seismicAnalysis;

		/// <summary>
		/// Constructor -- pass this the strings
		/// </summary>
		public SeismicMiniGameDataRow(string __GOOGLEFU_ID
			, string __seismicStartMinigame
			, string __seismicAnalysisTrap
			, string __seismicAnalysisTrapCap
			, string __seismicAnalysisReservoir
			, string __seismicAnalysis
			)
		{
			// Every column is parsed with the invariant culture, so the sheet text reads the
			// same on every device. A cell that fails to parse is logged and leaves 0.
			int __seismicStartMinigame_int;
			if (int.TryParse(__seismicStartMinigame, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __seismicStartMinigame_int)) {
				_seismicStartMinigame = __seismicStartMinigame_int;
			} else {
				Debug.LogError("Failed To Convert _seismicStartMinigame string: " + __seismicStartMinigame + " to int");
			}
			int __seismicAnalysisTrap_int;
			if (int.TryParse(__seismicAnalysisTrap, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __seismicAnalysisTrap_int)) {
				_seismicAnalysisTrap = __seismicAnalysisTrap_int;
			} else {
				Debug.LogError("Failed To Convert _seismicAnalysisTrap string: " + __seismicAnalysisTrap + " to int");
			}
			int __seismicAnalysisTrapCap_int;
			if (int.TryParse(__seismicAnalysisTrapCap, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __seismicAnalysisTrapCap_int)) {
				_seismicAnalysisTrapCap = __seismicAnalysisTrapCap_int;
			} else {
				Debug.LogError("Failed To Convert _seismicAnalysisTrapCap string: " + __seismicAnalysisTrapCap + " to int");
			}
			int __seismicAnalysisReservoir_int;
			if (int.TryParse(__seismicAnalysisReservoir, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __seismicAnalysisReservoir_int)) {
				_seismicAnalysisReservoir = __seismicAnalysisReservoir_int;
			} else {
				Debug.LogError("Failed To Convert _seismicAnalysisReservoir string: " + __seismicAnalysisReservoir + " to int");
			}
			int __seismicAnalysis_int;
			if (int.TryParse(__seismicAnalysis, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __seismicAnalysis_int)) {
				_seismicAnalysis = __seismicAnalysis_int;
			} else {
				Debug.LogError("Failed To Convert _seismicAnalysis string: " + __seismicAnalysis + " to int");
			}
		}

		/// <summary>
		/// Returns a string listing each column name with its value. 
		/// </summary>
		public override string ToString()
		{
			string ret = string.Empty; 
			ret += "{seismicStartMinigame : " + _seismicStartMinigame.ToString() + "} ";
			ret += "{seismicAnalysisTrap : " + _seismicAnalysisTrap.ToString() + "} ";
			ret += "{seismicAnalysisTrapCap : " + _seismicAnalysisTrapCap.ToString() + "} ";
			ret += "{seismicAnalysisReservoir : " + _seismicAnalysisReservoir.ToString() + "} ";
			ret += "{seismicAnalysis : " + _seismicAnalysis.ToString() + "} ";
			return ret;
		}
	}



	/// <summary>
	/// Main SeismicMiniGameData class -- access the singleton via
	/// SeismicMiniGameData.Instance
	/// Accessing the table through the singleton -- example:
	/// SeismicMiniGameData.Instance.Rows[0]	-or-
	/// SeismicMiniGameData.Instance.GetRow(rowIds.Game)
	/// returns an instance of SeismicMiniGameDataRow containing the 
	/// corresponding row.
	/// </summary>	
	public sealed class SeismicMiniGameData : IGoogle2uDB
	{
		/// <summary>
		/// The rows of the sheet, in rowIds order.
		/// </summary>
		public List<SeismicMiniGameDataRow> Rows = new List<SeismicMiniGameDataRow>();

		/// <summary>
		/// Private constructor.  This prevents creating instances other than the singleton.
		/// </summary>
		SeismicMiniGameData ()
		{
			// One row: starting the survey minigame 500000, the trap advice 250000, the trap-cap
			// advice 250000, the reservoir analysis 500000 and a new analysis 300000, in the range
			// of the other purchases (licences 2000000-10000000, upgrades 500000-2000000).
			Rows.Add(new SeismicMiniGameDataRow("Game", "500000", "250000", "250000", "500000", "300000"));
		}

		/// <summary>
		/// Nested class to hold the singleton.  This allows thread safety 
		/// since the instance will not be initialized until the first call
		/// is made to Instance.
		/// </summary>
		private class NestedSeismicMiniGameData
		{
			internal static readonly SeismicMiniGameData instance = new SeismicMiniGameData();
		}

		/// <summary>
		/// This is the interface to the Singleton
		/// </summary>
		public static SeismicMiniGameData Instance
		{
			get 
			{
				return NestedSeismicMiniGameData.instance;
			}
		}

		/// <summary>
		/// Returns the specified row
		/// </summary>
		public SeismicMiniGameDataRow GetRow(rowIds in_RowID)
		{
			SeismicMiniGameDataRow ret = null;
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
