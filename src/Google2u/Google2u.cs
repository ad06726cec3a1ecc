/*
 * Holds one row of numeric settings, parsed from strings, and returns them as text by column
 * position or by column name. EventDataRow's constructor turns each string argument into an int or
 * float field using invariant-culture parsing, and logs any value that fails. The position switch,
 * the name switch and ToString then read the same 27 fields in one fixed order. EventData is a
 * single instance created on first use. Its private constructor builds the rows, and lookups go
 * through the rowIds enumeration, whose ordinal is used directly as the list index. The enum,
 * rowNames and the order of Rows must therefore stay aligned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Google2u {
	/* Row */
	[Serializable]
	public class EventDataRow : IGoogle2uRow {
		/// <summary>
		/// The fields are public on a [Serializable] class, so Unity can serialize them. Their
		/// values are set only by the constructor, and a field whose string fails to parse keeps 0.
		/// The first six fields form three min/max int pairs.
		/// </summary>
		public int _frequencyLowMin;
		public int _frequencyLowMax;
		public int _frequencyMediumMin;
		public int _frequencyMediumMax;
		public int _frequencyHighMin;
		public int _frequencyHighMax;
		/// <summary>
		/// This single float is shared by the whole row, unlike the per-location fields that follow
		/// it.
		/// </summary>
		public float _safetyMaintenanceRiskCeiling;
		/// <summary>
		/// From here, five location blocks repeat the same four fields in order: a float rate, an
		/// int storm duration, a float storm multiplier and a float deep multiplier. The
		/// constructor, GetStringDataByIndex, GetStringData and ToString all use this order, so
		/// inserting a field means editing all four.
		/// </summary>
		public float _northSeaSafetyMaintenanceDeteriorationRate;
		public int _northSeaStormDuration;
		public float _northSeaStormDeteriorationMultiplier;
		public float _northSeaDeepDeteriotationMultiplier;
		public float _qatarSafetyMaintenanceDeteriorationRate;
		public int _qatarStormDuration;
		public float _qatarStormDeteriorationMultiplier;
		public float _qatarDeepDeteriotationMultiplier;
		public float _westAfricaSafetyMaintenanceDeteriorationRate;
		public int _westAfricaStormDuration;
		public float _westAfricaStormDeteriorationMultiplier;
		public float _westAfricaDeepDeteriotationMultiplier;
		public float _gulfOfMexicoSafetyMaintenanceDeteriorationRate;
		public int _gulfOfMexicoStormDuration;
		public float _gulfOfMexicoStormDeteriorationMultiplier;
		public float _gulfOfMexicoDeepDeteriotationMultiplier;
		/// <summary>
		/// The last location block fills indexes 23 to 26 in GetStringDataByIndex, which is the
		/// upper end of Length.
		/// </summary>
		public float _fifthLocationSafetyMaintenanceDeteriorationRate;
		public int _fifthLocationStormDuration;
		public float _fifthLocationStormDeteriorationMultiplier;
		public float _fifthLocationDeepDeteriotationMultiplier;

		private static Dictionary<string,int> nq;
		
		/// <summary>
		/// The parameters after the first one follow the field order exactly. Each parse is
		/// independent, so one bad string does not stop the rest of the row. For example, "240"
		/// sets _frequencyLowMin to 240 even if a later value such as "abc" fails.
		/// </summary>
		public EventDataRow(string __GOOGLEFU_ID, string __frequencyLowMin, string __frequencyLowMax, string __frequencyMediumMin, string __frequencyMediumMax, string __frequencyHighMin, string __frequencyHighMax, string __safetyMaintenanceRiskCeiling, string __northSeaSafetyMaintenanceDeteriorationRate, string __northSeaStormDuration, string __northSeaStormDeteriorationMultiplier, string __northSeaDeepDeteriotationMultiplier, string __qatarSafetyMaintenanceDeteriorationRate, string __qatarStormDuration, string __qatarStormDeteriorationMultiplier, string __qatarDeepDeteriotationMultiplier, string __westAfricaSafetyMaintenanceDeteriorationRate, string __westAfricaStormDuration, string __westAfricaStormDeteriorationMultiplier, string __westAfricaDeepDeteriotationMultiplier, string __gulfOfMexicoSafetyMaintenanceDeteriorationRate, string __gulfOfMexicoStormDuration, string __gulfOfMexicoStormDeteriorationMultiplier, string __gulfOfMexicoDeepDeteriotationMultiplier, string __fifthLocationSafetyMaintenanceDeteriorationRate, string __fifthLocationStormDuration, string __fifthLocationStormDeteriorationMultiplier, string __fifthLocationDeepDeteriotationMultiplier) {

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__frequencyLowMin, NumberStyles.Any, CultureInfo.InvariantCulture, out _frequencyLowMin)) {
			} else {
				// On failure, TryParse has already written 0 to the out field, so the row is still
				// built and holds 0 here. An empty or null string takes this branch too.
				// NumberStyles.Any also allows thousands separators, so "1,200" becomes 1200. For
				// an int, "2.0" parses to 2 because its fractional digits are zero, but "2.5"
				// fails and lands here.
				Debug.LogError("Failed To Convert _frequencyLowMin string: " + __frequencyLowMin + " to int");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__frequencyLowMax, NumberStyles.Any, CultureInfo.InvariantCulture, out _frequencyLowMax)) {
			} else {
				Debug.LogError("Failed To Convert _frequencyLowMax string: " + __frequencyLowMax + " to int");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__frequencyMediumMin, NumberStyles.Any, CultureInfo.InvariantCulture, out _frequencyMediumMin)) {
			} else {
				Debug.LogError("Failed To Convert _frequencyMediumMin string: " + __frequencyMediumMin + " to int");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__frequencyMediumMax, NumberStyles.Any, CultureInfo.InvariantCulture, out _frequencyMediumMax)) {
			} else {
				Debug.LogError("Failed To Convert _frequencyMediumMax string: " + __frequencyMediumMax + " to int");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__frequencyHighMin, NumberStyles.Any, CultureInfo.InvariantCulture, out _frequencyHighMin)) {
			} else {
				Debug.LogError("Failed To Convert _frequencyHighMin string: " + __frequencyHighMin + " to int");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__frequencyHighMax, NumberStyles.Any, CultureInfo.InvariantCulture, out _frequencyHighMax)) {
			} else {
				Debug.LogError("Failed To Convert _frequencyHighMax string: " + __frequencyHighMax + " to int");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__safetyMaintenanceRiskCeiling, NumberStyles.Any, CultureInfo.InvariantCulture, out _safetyMaintenanceRiskCeiling)) {
			} else {
				// Float parsing uses the invariant culture, so "0.0015" reads as 0.0015 whatever
				// the machine's locale. A comma-decimal text such as "0,0015" is instead taken as
				// a thousands-grouped number.
				Debug.LogError("Failed To Convert _safetyMaintenanceRiskCeiling string: " + __safetyMaintenanceRiskCeiling + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__northSeaSafetyMaintenanceDeteriorationRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _northSeaSafetyMaintenanceDeteriorationRate)) {
			} else {
				Debug.LogError("Failed To Convert _northSeaSafetyMaintenanceDeteriorationRate string: " + __northSeaSafetyMaintenanceDeteriorationRate + " to float");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__northSeaStormDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _northSeaStormDuration)) {
			} else {
				// Storm durations are the only per-location ints, so a fractional text like "20.5"
				// fails here, while the same text parses in the neighbouring float columns.
				Debug.LogError("Failed To Convert _northSeaStormDuration string: " + __northSeaStormDuration + " to int");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__northSeaStormDeteriorationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _northSeaStormDeteriorationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _northSeaStormDeteriorationMultiplier string: " + __northSeaStormDeteriorationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__northSeaDeepDeteriotationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _northSeaDeepDeteriotationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _northSeaDeepDeteriotationMultiplier string: " + __northSeaDeepDeteriotationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__qatarSafetyMaintenanceDeteriorationRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _qatarSafetyMaintenanceDeteriorationRate)) {
			} else {
				Debug.LogError("Failed To Convert _qatarSafetyMaintenanceDeteriorationRate string: " + __qatarSafetyMaintenanceDeteriorationRate + " to float");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__qatarStormDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _qatarStormDuration)) {
			} else {
				Debug.LogError("Failed To Convert _qatarStormDuration string: " + __qatarStormDuration + " to int");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__qatarStormDeteriorationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _qatarStormDeteriorationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _qatarStormDeteriorationMultiplier string: " + __qatarStormDeteriorationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__qatarDeepDeteriotationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _qatarDeepDeteriotationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _qatarDeepDeteriotationMultiplier string: " + __qatarDeepDeteriotationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__westAfricaSafetyMaintenanceDeteriorationRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _westAfricaSafetyMaintenanceDeteriorationRate)) {
			} else {
				Debug.LogError("Failed To Convert _westAfricaSafetyMaintenanceDeteriorationRate string: " + __westAfricaSafetyMaintenanceDeteriorationRate + " to float");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__westAfricaStormDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _westAfricaStormDuration)) {
			} else {
				Debug.LogError("Failed To Convert _westAfricaStormDuration string: " + __westAfricaStormDuration + " to int");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__westAfricaStormDeteriorationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _westAfricaStormDeteriorationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _westAfricaStormDeteriorationMultiplier string: " + __westAfricaStormDeteriorationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__westAfricaDeepDeteriotationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _westAfricaDeepDeteriotationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _westAfricaDeepDeteriotationMultiplier string: " + __westAfricaDeepDeteriotationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__gulfOfMexicoSafetyMaintenanceDeteriorationRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _gulfOfMexicoSafetyMaintenanceDeteriorationRate)) {
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoSafetyMaintenanceDeteriorationRate string: " + __gulfOfMexicoSafetyMaintenanceDeteriorationRate + " to float");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__gulfOfMexicoStormDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _gulfOfMexicoStormDuration)) {
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoStormDuration string: " + __gulfOfMexicoStormDuration + " to int");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__gulfOfMexicoStormDeteriorationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _gulfOfMexicoStormDeteriorationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoStormDeteriorationMultiplier string: " + __gulfOfMexicoStormDeteriorationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__gulfOfMexicoDeepDeteriotationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _gulfOfMexicoDeepDeteriotationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _gulfOfMexicoDeepDeteriotationMultiplier string: " + __gulfOfMexicoDeepDeteriotationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__fifthLocationSafetyMaintenanceDeteriorationRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _fifthLocationSafetyMaintenanceDeteriorationRate)) {
			} else {
				Debug.LogError("Failed To Convert _fifthLocationSafetyMaintenanceDeteriorationRate string: " + __fifthLocationSafetyMaintenanceDeteriorationRate + " to float");
			}

			/* Type evaluation and assignment for int type */
			if (Int32.TryParse(__fifthLocationStormDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _fifthLocationStormDuration)) {
			} else {
				Debug.LogError("Failed To Convert _fifthLocationStormDuration string: " + __fifthLocationStormDuration + " to int");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__fifthLocationStormDeteriorationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _fifthLocationStormDeteriorationMultiplier)) {
			} else {
				Debug.LogError("Failed To Convert _fifthLocationStormDeteriorationMultiplier string: " + __fifthLocationStormDeteriorationMultiplier + " to float");
			}

			/* Type evaluation and assignment for float type */
			if (Single.TryParse(__fifthLocationDeepDeteriotationMultiplier, NumberStyles.Any, CultureInfo.InvariantCulture, out _fifthLocationDeepDeteriotationMultiplier)) {
			} else {
				// This is the last of 27 parses. The ID argument is not parsed and is not stored
				// in any field of the row.
				Debug.LogError("Failed To Convert _fifthLocationDeepDeteriotationMultiplier string: " + __fifthLocationDeepDeteriotationMultiplier + " to float");
			}
		}

		/// <summary>
		/// This constant must equal the number of cases in GetStringDataByIndex (0 to 26). A caller
		/// looping from 0 to Length - 1 then reads every field exactly once.
		/// </summary>
		public int Length {
			get { return 27; }
		}
		
		/// <summary>
		/// The indexer delegates to GetStringDataByIndex, so row[3] and GetStringDataByIndex(3)
		/// both return the text of _frequencyMediumMax.
		/// </summary>
		public string this [int i] {
			get { return GetStringDataByIndex(i); }
		}

		/// <summary>
		/// Maps a zero-based column position to a field and formats it with the parameterless
		/// ToString, which uses the thread's current culture. A float parsed from "0.0015" can
		/// therefore come back as "0,0015" under a comma-decimal locale.
		/// </summary>
		public string GetStringDataByIndex(int index) {
			string ret = string.Empty;
			// Positions follow the declaration order of the fields. For example, index 7 is the
			// first field of the first location block and index 11 is the first field of the
			// second.
			switch (index) {
				case 0:
					ret = _frequencyLowMin.ToString();
					break;
				case 1:
					ret = _frequencyLowMax.ToString();
					break;
				case 2:
					ret = _frequencyMediumMin.ToString();
					break;
				case 3:
					ret = _frequencyMediumMax.ToString();
					break;
				case 4:
					ret = _frequencyHighMin.ToString();
					break;
				case 5:
					ret = _frequencyHighMax.ToString();
					break;
				case 6:
					ret = _safetyMaintenanceRiskCeiling.ToString();
					break;
				case 7:
					ret = _northSeaSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case 8:
					ret = _northSeaStormDuration.ToString();
					break;
				case 9:
					ret = _northSeaStormDeteriorationMultiplier.ToString();
					break;
				case 10:
					ret = _northSeaDeepDeteriotationMultiplier.ToString();
					break;
				case 11:
					ret = _qatarSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case 12:
					ret = _qatarStormDuration.ToString();
					break;
				case 13:
					ret = _qatarStormDeteriorationMultiplier.ToString();
					break;
				case 14:
					ret = _qatarDeepDeteriotationMultiplier.ToString();
					break;
				case 15:
					ret = _westAfricaSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case 16:
					ret = _westAfricaStormDuration.ToString();
					break;
				case 17:
					ret = _westAfricaStormDeteriorationMultiplier.ToString();
					break;
				case 18:
					ret = _westAfricaDeepDeteriotationMultiplier.ToString();
					break;
				case 19:
					ret = _gulfOfMexicoSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case 20:
					ret = _gulfOfMexicoStormDuration.ToString();
					break;
				case 21:
					ret = _gulfOfMexicoStormDeteriorationMultiplier.ToString();
					break;
				case 22:
					ret = _gulfOfMexicoDeepDeteriotationMultiplier.ToString();
					break;
				case 23:
					ret = _fifthLocationSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case 24:
					ret = _fifthLocationStormDuration.ToString();
					break;
				case 25:
					ret = _fifthLocationStormDeteriorationMultiplier.ToString();
					break;
				case 26:
					ret = _fifthLocationDeepDeteriotationMultiplier.ToString();
					break;
			}
			// A negative index, or one of 27 or more, matches no case and returns string.Empty
			// instead of throwing.
			return ret;
		}

		/// <summary>
		/// Looks up a field by its name without the leading underscore. Matching is exact and
		/// case-sensitive: "frequencyLowMin" matches, but "FrequencyLowMin" and "_frequencyLowMin"
		/// do not.
		/// </summary>
		public string GetStringData(string colID) {
			string ret = string.Empty;
			// A null colID matches no case label, so it returns string.Empty like any unknown
			// name.
			switch (colID) {
				case "frequencyLowMin":
					ret = _frequencyLowMin.ToString();
					break;
				case "frequencyLowMax":
					ret = _frequencyLowMax.ToString();
					break;
				case "frequencyMediumMin":
					ret = _frequencyMediumMin.ToString();
					break;
				case "frequencyMediumMax":
					ret = _frequencyMediumMax.ToString();
					break;
				case "frequencyHighMin":
					ret = _frequencyHighMin.ToString();
					break;
				case "frequencyHighMax":
					ret = _frequencyHighMax.ToString();
					break;
				case "safetyMaintenanceRiskCeiling":
					ret = _safetyMaintenanceRiskCeiling.ToString();
					break;
				case "northSeaSafetyMaintenanceDeteriorationRate":
					ret = _northSeaSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case "northSeaStormDuration":
					ret = _northSeaStormDuration.ToString();
					break;
				case "northSeaStormDeteriorationMultiplier":
					ret = _northSeaStormDeteriorationMultiplier.ToString();
					break;
				case "northSeaDeepDeteriotationMultiplier":
					ret = _northSeaDeepDeteriotationMultiplier.ToString();
					break;
				case "qatarSafetyMaintenanceDeteriorationRate":
					ret = _qatarSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case "qatarStormDuration":
					ret = _qatarStormDuration.ToString();
					break;
				case "qatarStormDeteriorationMultiplier":
					ret = _qatarStormDeteriorationMultiplier.ToString();
					break;
				case "qatarDeepDeteriotationMultiplier":
					ret = _qatarDeepDeteriotationMultiplier.ToString();
					break;
				case "westAfricaSafetyMaintenanceDeteriorationRate":
					ret = _westAfricaSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case "westAfricaStormDuration":
					ret = _westAfricaStormDuration.ToString();
					break;
				case "westAfricaStormDeteriorationMultiplier":
					ret = _westAfricaStormDeteriorationMultiplier.ToString();
					break;
				case "westAfricaDeepDeteriotationMultiplier":
					ret = _westAfricaDeepDeteriotationMultiplier.ToString();
					break;
				case "gulfOfMexicoSafetyMaintenanceDeteriorationRate":
					ret = _gulfOfMexicoSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case "gulfOfMexicoStormDuration":
					ret = _gulfOfMexicoStormDuration.ToString();
					break;
				case "gulfOfMexicoStormDeteriorationMultiplier":
					ret = _gulfOfMexicoStormDeteriorationMultiplier.ToString();
					break;
				case "gulfOfMexicoDeepDeteriotationMultiplier":
					ret = _gulfOfMexicoDeepDeteriotationMultiplier.ToString();
					break;
				case "fifthLocationSafetyMaintenanceDeteriorationRate":
					ret = _fifthLocationSafetyMaintenanceDeteriorationRate.ToString();
					break;
				case "fifthLocationStormDuration":
					ret = _fifthLocationStormDuration.ToString();
					break;
				case "fifthLocationStormDeteriorationMultiplier":
					ret = _fifthLocationStormDeteriorationMultiplier.ToString();
					break;
				case "fifthLocationDeepDeteriotationMultiplier":
					ret = _fifthLocationDeepDeteriotationMultiplier.ToString();
					break;
			}
			// Because string.Empty is also the result for an unknown column, a caller cannot tell
			// a missing column from an empty one. Every known column returns a non-empty number
			// string.
			return ret;
		}
		
		/// <summary>
		/// Builds one line of "{name : value} " pairs in the same 27-column order, using
		/// current-culture formatting. The result ends with a trailing space.
		/// </summary>
		public override string ToString() {
			string ret = string.Empty;
			// Repeated += creates a new string for each of the 27 pairs. That cost is paid on each
			// call.
			ret += "{frequencyLowMin : " + _frequencyLowMin.ToString() + "} ";
			ret += "{frequencyLowMax : " + _frequencyLowMax.ToString() + "} ";
			ret += "{frequencyMediumMin : " + _frequencyMediumMin.ToString() + "} ";
			ret += "{frequencyMediumMax : " + _frequencyMediumMax.ToString() + "} ";
			ret += "{frequencyHighMin : " + _frequencyHighMin.ToString() + "} ";
			ret += "{frequencyHighMax : " + _frequencyHighMax.ToString() + "} ";
			ret += "{safetyMaintenanceRiskCeiling : " + _safetyMaintenanceRiskCeiling.ToString() + "} ";
			ret += "{northSeaSafetyMaintenanceDeteriorationRate : " + _northSeaSafetyMaintenanceDeteriorationRate.ToString() + "} ";
			ret += "{northSeaStormDuration : " + _northSeaStormDuration.ToString() + "} ";
			ret += "{northSeaStormDeteriorationMultiplier : " + _northSeaStormDeteriorationMultiplier.ToString() + "} ";
			ret += "{northSeaDeepDeteriotationMultiplier : " + _northSeaDeepDeteriotationMultiplier.ToString() + "} ";
			ret += "{qatarSafetyMaintenanceDeteriorationRate : " + _qatarSafetyMaintenanceDeteriorationRate.ToString() + "} ";
			ret += "{qatarStormDuration : " + _qatarStormDuration.ToString() + "} ";
			ret += "{qatarStormDeteriorationMultiplier : " + _qatarStormDeteriorationMultiplier.ToString() + "} ";
			ret += "{qatarDeepDeteriotationMultiplier : " + _qatarDeepDeteriotationMultiplier.ToString() + "} ";
			ret += "{westAfricaSafetyMaintenanceDeteriorationRate : " + _westAfricaSafetyMaintenanceDeteriorationRate.ToString() + "} ";
			ret += "{westAfricaStormDuration : " + _westAfricaStormDuration.ToString() + "} ";
			ret += "{westAfricaStormDeteriorationMultiplier : " + _westAfricaStormDeteriorationMultiplier.ToString() + "} ";
			ret += "{westAfricaDeepDeteriotationMultiplier : " + _westAfricaDeepDeteriotationMultiplier.ToString() + "} ";
			ret += "{gulfOfMexicoSafetyMaintenanceDeteriorationRate : " + _gulfOfMexicoSafetyMaintenanceDeteriorationRate.ToString() + "} ";
			ret += "{gulfOfMexicoStormDuration : " + _gulfOfMexicoStormDuration.ToString() + "} ";
			ret += "{gulfOfMexicoStormDeteriorationMultiplier : " + _gulfOfMexicoStormDeteriorationMultiplier.ToString() + "} ";
			ret += "{gulfOfMexicoDeepDeteriotationMultiplier : " + _gulfOfMexicoDeepDeteriotationMultiplier.ToString() + "} ";
			ret += "{fifthLocationSafetyMaintenanceDeteriorationRate : " + _fifthLocationSafetyMaintenanceDeteriorationRate.ToString() + "} ";
			ret += "{fifthLocationStormDuration : " + _fifthLocationStormDuration.ToString() + "} ";
			ret += "{fifthLocationStormDeteriorationMultiplier : " + _fifthLocationStormDeteriorationMultiplier.ToString() + "} ";
			ret += "{fifthLocationDeepDeteriotationMultiplier : " + _fifthLocationDeepDeteriotationMultiplier.ToString() + "} ";
			return ret;
		}
	}

	/* Document */
	public sealed class EventData : IGoogle2uDB {
		/// <summary>
		/// Each entry here lines up with the rowIds member and the Rows entry at the same position.
		/// A second row needs an entry here, an enum member and a Rows.Add, all in the same order.
		/// </summary>
		public string[] rowNames = new string[] {"Game"};
		/// <summary>
		/// Lookups index this list by the enum ordinal, so rows must be added in enum order: Game
		/// is 0 and is the first row added.
		/// </summary>
		public List<EventDataRow> Rows = new List<EventDataRow>();
		/// <summary>
		/// The member names are also the strings accepted by the string lookups. They are parsed
		/// with Enum.Parse, which is case-sensitive here.
		/// </summary>
		public enum rowIds {
			Game};
		/// <summary>
		/// This runs once, when the single instance is first created. The row's values are
		/// hard-coded strings and go through the same parsing and logging as any other input.
		/// </summary>
		private EventData() {
			// The first argument, "Game", is the row ID. The next 27 strings fill the fields in
			// order, so "240" becomes _frequencyLowMin and "1" becomes
			// _safetyMaintenanceRiskCeiling. Each group of four after that fills one location
			// block, for example "0.0015", "20", "2.5", "1.2".
			Rows.Add(new EventDataRow("Game", "240", "360", "90", "160", "30", "60", "1", "0.0015", "20", "2.5", "1.2", "0.0015", "20", "2.5", "1.2", "0.0025", "20", "3", "1.2", "0.0025", "20", "3", "1.2", "0.001", "20", "2", "1.2"));
		}

		/// <summary>
		/// Holding the instance in a nested class delays its construction until Instance is first
		/// read. Touching other EventData members does not build the rows.
		/// </summary>
		private class NestedEventData {
			// Explicit static constructor to tell C# compiler not to mark type as beforefieldinit
			static NestedEventData () {
			}

			/// <summary>
			/// Created by the runtime's type initializer, which runs the private EventData
			/// constructor at most once per application domain.
			/// </summary>
			internal static readonly EventData instance = new EventData ();
		}

		/// <summary>
		/// This is the only way to reach the data, because the constructor is private. Every caller
		/// shares the same Rows list.
		/// </summary>
		public static EventData Instance {
			get { return NestedEventData.instance; }
		}

		/// <summary>
		/// Returns the row through the interface type. GetRow(string) performs the same lookup but
		/// returns the concrete EventDataRow.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString) {
			IGoogle2uRow retVal = null;
			try {
				// Enum.Parse turns "Game" into 0 and returns Rows[0]. It also accepts numeric
				// text, so "0" returns the same row. "1" parses to an undefined value 1, and
				// Rows[1] throws ArgumentOutOfRangeException, which derives from ArgumentException
				// and so is caught below.
				retVal = Rows[(int) Enum.Parse(typeof(rowIds), (in_RowString))];
				} catch (ArgumentException) {
				// A null name causes ArgumentNullException, which also derives from
				// ArgumentException. Null, unknown names and out-of-range numbers all log this
				// message and return null.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retVal;
		}

		/// <summary>
		/// Casts the enum to its ordinal and indexes Rows directly. rowIds.Game gives Rows[0].
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID) {
			IGoogle2uRow retVal = null;
			try {
				// The cast relies on enum ordinals starting at 0 and matching the order in which
				// rows were added in the constructor.
				retVal = Rows[(int) in_RowID];
			} catch (KeyNotFoundException ex) {
				Debug.LogError(in_RowID + " not found: " + ex.Message);
			}
			return retVal;
		}
		/// <summary>
		/// This is the typed form of GetGenRow(rowIds). It gives callers direct access to the
		/// public fields without a cast.
		/// </summary>
		public EventDataRow GetRow(rowIds in_RowID) {
			EventDataRow retVal = null;
			try {
				retVal = Rows[(int) in_RowID];
			} catch (KeyNotFoundException ex) {
				Debug.LogError(in_RowID + " not found: " + ex.Message);
			}
			return retVal;
		}

		/// <summary>
		/// This is the typed form of GetGenRow(string). It accepts the same inputs and returns null
		/// in the same cases.
		/// </summary>
		public EventDataRow GetRow(string in_RowString) {
			EventDataRow retVal = null;
			try {
				// The parsing is identical to GetGenRow(string): the name must match a rowIds
				// member exactly, or be numeric text that falls within the bounds of Rows.
				retVal = Rows[(int) Enum.Parse(typeof(rowIds), (in_RowString))];
				} catch (ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retVal;
		}
	}
}
