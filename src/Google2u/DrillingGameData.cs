using UnityEngine;
using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// Main DrillingGameData class -- access the singleton via
	/// DrillingGameData.Instance
	/// Accessing the table through the singleton -- example:
	/// DrillingGameData.Instance.Rows[0]	-or-
	/// DrillingGameData.Instance.GetRow(rowIds.Game)
	/// returns an instance of DrillingGameDataRow containing the 
	/// corresponding row.
	/// </summary>	
	public sealed class DrillingGameData : IGoogle2uDB
	{
		/// <summary>
		/// The rows of the sheet, in rowIds order.
		/// </summary>
		public List<DrillingGameDataRow> Rows = new List<DrillingGameDataRow>();

		/// <summary>
		/// Private constructor.  This prevents creating instances other than the singleton.
		/// </summary>
		DrillingGameData ()
		{
			// One row: starting the drilling minigame 1500000 (times 1.5 on deep water), rig buy
			// cooldowns in seconds (jack-up new 90, old 60, semi-sub new 120, old 90, deep drill ship
			// 180), then per location the rigs on offer at the start (jack-up new, jack-up old,
			// semi-sub new, semi-sub old, deep drill ship) and the most that can be on offer. Shallow
			// Qatar offers jack-ups, deep West Africa semi-subs and drill ships.
			Rows.Add(new DrillingGameDataRow("Game", "1500000", "1.5", "90", "60", "120", "90", "180", "2", "3", "2", "2", "1", "3", "4", "1", "1", "1", "1", "2", "2", "3", "2", "2", "2", "2", "2", "2", "2", "2", "2", "2", "1", "3", "4", "3", "3", "2", "4", "5", "2", "2", "1", "2", "3", "3", "4", "3", "3", "3", "3", "3", "3", "3", "3", "3", "3", "2"));
		}

		/// <summary>
		/// Nested class to hold the singleton.  This allows thread safety 
		/// since the instance will not be initialized until the first call
		/// is made to Instance.
		/// </summary>
		private class NestedDrillingGameData
		{
			internal static readonly DrillingGameData instance = new DrillingGameData();
		}

		/// <summary>
		/// This is the interface to the Singleton
		/// </summary>
		public static DrillingGameData Instance
		{
			get 
			{
				return NestedDrillingGameData.instance;
			}
		}

		/// <summary>
		/// Returns the specified row
		/// </summary>
		public DrillingGameDataRow GetRow(rowIds in_RowID)
		{
			DrillingGameDataRow ret = null;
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
