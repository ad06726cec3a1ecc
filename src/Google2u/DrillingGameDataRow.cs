/*
 * Turns one row of spreadsheet text into typed game settings and hands those values back out as
 * strings. The constructor receives one string per column and parses each into an int or float
 * field using invariant-culture rules. When a string does not parse, it logs an error and the
 * field keeps its default zero. After construction, the 57 values can be read by position through
 * the indexer or GetStringDataByIndex, by column name through GetStringData, or all at once
 * through ToString. Every reader walks the fields in the constructor's parameter order, so a
 * column that is added or moved must be changed in each of them and in Length to stay aligned.
 */
namespace Google2u
{
	using System.Collections.Generic;
	using UnityEngine;
	using System;
	using System.Xml.Serialization;
	using System.Globalization;
	/// <summary>
	/// Marks the row for serialization. Unity's serializer saves public fields such as the ones
	/// below, but not properties, so the values must stay fields to be stored.
	/// </summary>
	[System.Serializable]
	public class DrillingGameDataRow : IGoogle2uRow
	{
		/// <summary>
		/// The only int setting before the rig columns: position 0 for the indexer and
		/// "startDrillingGame" for GetStringData. Because it is parsed as an int, text like "2.0"
		/// is read as 2, while "2.5" fails and leaves 0.
		/// </summary>
		public int _startDrillingGame;
		/// <summary>
		/// This field and the five cooldowns after it, positions 1 to 6, are the only float
		/// columns. They accept fractional text such as "1.25". When read back as strings, they are
		/// formatted with the current culture rather than the invariant one used for parsing.
		/// </summary>
		public float _deepMultiplier;
		/// <summary>
		/// The five cooldowns use a fixed rig order of JackupNew, JackupOld, SemiSubNew,
		/// SemiSubOld, DeepDrillShip. Every per-location group below repeats that order, which the
		/// position arithmetic depends on.
		/// </summary>
		public float _jackupNewBuyCooldownTime;
		public float _jackupOldBuyCooldownTime;
		public float _semiSubNewBuyCooldownTime;
		public float _semiSubOldBuyCooldownTime;
		public float _deepDrillShipBuyCooldownTime;
		/// <summary>
		/// The 25 available-amount fields run location by location: NorthSea 0, Qatar 1, WestAfrica
		/// 2, GulfOfMexico 3, FifthLocation 4. Each location lists the five rig kinds in cooldown
		/// order (0 to 4), so position = 7 + 5 × location + kind. For example, WestAfrica
		/// SemiSubNew is 7 + 10 + 2 = 19.
		/// </summary>
		public int _northSeaJackupNewAvailableAmount;
		public int _northSeaJackupOldAvailableAmount;
		public int _northSeaSemiSubNewAvailableAmount;
		public int _northSeaSemiSubOldAvailableAmount;
		public int _northSeaDeepDrillShipAvailableAmount;
		public int _qatarJackupNewAvailableAmount;
		public int _qatarJackupOldAvailableAmount;
		public int _qatarSemiSubNewAvailableAmount;
		public int _qatarSemiSubOldAvailableAmount;
		public int _qatarDeepDrillShipAvailableAmount;
		public int _westAfricaJackupNewAvailableAmount;
		public int _westAfricaJackupOldAvailableAmount;
		public int _westAfricaSemiSubNewAvailableAmount;
		public int _westAfricaSemiSubOldAvailableAmount;
		public int _westAfricaDeepDrillShipAvailableAmount;
		public int _gulfOfMexicoJackupNewAvailableAmount;
		public int _gulfOfMexicoJackupOldAvailableAmount;
		public int _gulfOfMexicoSemiSubNewAvailableAmount;
		public int _gulfOfMexicoSemiSubOldAvailableAmount;
		public int _gulfOfMexicoDeepDrillShipAvailableAmount;
		public int _fifthLocationJackupNewAvailableAmount;
		public int _fifthLocationJackupOldAvailableAmount;
		public int _fifthLocationSemiSubNewAvailableAmount;
		public int _fifthLocationSemiSubOldAvailableAmount;
		public int _fifthLocationDeepDrillShipAvailableAmount;
		/// <summary>
		/// The 25 max-cap fields repeat the same location and rig layout starting at position 32,
		/// so position = 32 + 5 × location + kind. For example, GulfOfMexico DeepDrillShip is 32 +
		/// 15 + 4 = 51. Each cap sits exactly 25 positions after its matching available amount.
		/// </summary>
		public int _northSeaJackupNewMaxCap;
		public int _northSeaJackupOldMaxCap;
		public int _northSeaSemiSubNewMaxCap;
		public int _northSeaSemiSubOldMaxCap;
		public int _northSeaDeepDrillShipMaxCap;
		public int _qatarJackupNewMaxCap;
		public int _qatarJackupOldMaxCap;
		public int _qatarSemiSubNewMaxCap;
		public int _qatarSemiSubOldMaxCap;
		public int _qatarDeepDrillShipMaxCap;
		public int _westAfricaJackupNewMaxCap;
		public int _westAfricaJackupOldMaxCap;
		public int _westAfricaSemiSubNewMaxCap;
		public int _westAfricaSemiSubOldMaxCap;
		public int _westAfricaDeepDrillShipMaxCap;
		public int _gulfOfMexicoJackupNewMaxCap;
		public int _gulfOfMexicoJackupOldMaxCap;
		public int _gulfOfMexicoSemiSubNewMaxCap;
		public int _gulfOfMexicoSemiSubOldMaxCap;
		public int _gulfOfMexicoDeepDrillShipMaxCap;
		public int _fifthLocationJackupNewMaxCap;
		public int _fifthLocationJackupOldMaxCap;
		public int _fifthLocationSemiSubNewMaxCap;
		public int _fifthLocationSemiSubOldMaxCap;
		public int _fifthLocationDeepDrillShipMaxCap;
		private static Dictionary<string, int> np;
		/// <summary>
		/// Expects the row ID followed by one text per column, in the field order above, so
		/// argument k + 1 feeds position k. Each column is parsed on its own: a failure is logged
		/// and the constructor moves on, so one bad cell never stops the others and never throws. A
		/// failed field keeps its default of 0 or 0.0f, which cannot be told apart from a genuine
		/// zero except through the log.
		/// </summary>
		public DrillingGameDataRow(string __GOOGLEFU_ID, string __startDrillingGame, string __deepMultiplier, string __jackupNewBuyCooldownTime, string __jackupOldBuyCooldownTime, string __semiSubNewBuyCooldownTime, string __semiSubOldBuyCooldownTime, string __deepDrillShipBuyCooldownTime, string __northSeaJackupNewAvailableAmount, string __northSeaJackupOldAvailableAmount, string __northSeaSemiSubNewAvailableAmount, string __northSeaSemiSubOldAvailableAmount, string __northSeaDeepDrillShipAvailableAmount, string __qatarJackupNewAvailableAmount, string __qatarJackupOldAvailableAmount, string __qatarSemiSubNewAvailableAmount, string __qatarSemiSubOldAvailableAmount, string __qatarDeepDrillShipAvailableAmount, string __westAfricaJackupNewAvailableAmount, string __westAfricaJackupOldAvailableAmount, string __westAfricaSemiSubNewAvailableAmount, string __westAfricaSemiSubOldAvailableAmount, string __westAfricaDeepDrillShipAvailableAmount, string __gulfOfMexicoJackupNewAvailableAmount, string __gulfOfMexicoJackupOldAvailableAmount, string __gulfOfMexicoSemiSubNewAvailableAmount, string __gulfOfMexicoSemiSubOldAvailableAmount, string __gulfOfMexicoDeepDrillShipAvailableAmount, string __fifthLocationJackupNewAvailableAmount, string __fifthLocationJackupOldAvailableAmount, string __fifthLocationSemiSubNewAvailableAmount, string __fifthLocationSemiSubOldAvailableAmount, string __fifthLocationDeepDrillShipAvailableAmount, string __northSeaJackupNewMaxCap, string __northSeaJackupOldMaxCap, string __northSeaSemiSubNewMaxCap, string __northSeaSemiSubOldMaxCap, string __northSeaDeepDrillShipMaxCap, string __qatarJackupNewMaxCap, string __qatarJackupOldMaxCap, string __qatarSemiSubNewMaxCap, string __qatarSemiSubOldMaxCap, string __qatarDeepDrillShipMaxCap, string __westAfricaJackupNewMaxCap, string __westAfricaJackupOldMaxCap, string __westAfricaSemiSubNewMaxCap, string __westAfricaSemiSubOldMaxCap, string __westAfricaDeepDrillShipMaxCap, string __gulfOfMexicoJackupNewMaxCap, string __gulfOfMexicoJackupOldMaxCap, string __gulfOfMexicoSemiSubNewMaxCap, string __gulfOfMexicoSemiSubOldMaxCap, string __gulfOfMexicoDeepDrillShipMaxCap, string __fifthLocationJackupNewMaxCap, string __fifthLocationJackupOldMaxCap, string __fifthLocationSemiSubNewMaxCap, string __fifthLocationSemiSubOldMaxCap, string __fifthLocationDeepDrillShipMaxCap)
		{
			// TryParse always overwrites this out variable, writing 0 on failure, so this starting
			// value never reaches the field. The field is assigned only in the success branch.
			int int_result = 0;
			// NumberStyles.Any with InvariantCulture allows surrounding spaces, a leading or
			// trailing sign, parentheses, ',' group separators, a '.' decimal point and an
			// exponent, whatever the machine's locale. For an int, "1,000" gives 1000, "(3)" gives
			// -3 and "1e2" gives 100. "2.5", empty text, null and anything beyond int range return
			// false.
			if (int.TryParse(__startDrillingGame, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result))
			{
				_startDrillingGame = int_result;
			}
			else
			{
				// On failure only a log entry is written, naming the field and quoting the raw
				// text. The field stays 0 and parsing continues with the next column.
				Debug.LogError("Failed To Convert _startDrillingGame string: " + __startDrillingGame + " to int");
			}
			float float_result = 0.0f;
			// Under these rules ',' is a group separator, never a decimal point. A cell typed as
			// "1,5" in a comma-decimal locale therefore parses as 15, not 1.5, so fractional
			// values in the sheet must use '.'.
			if (float.TryParse(__deepMultiplier, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float_result))
			{
				_deepMultiplier = float_result;
			}
			else
			{
				// The message ends in "to float" rather than "to int", so the log shows which
				// parser rejected the text.
				Debug.LogError("Failed To Convert _deepMultiplier string: " + __deepMultiplier + " to float");
			}
			float float_result1 = 0.0f;
			// Cooldown text such as "30", " 30.0 " or "3e1" yields 30f. A negative value like "-5"
			// is accepted as well, because nothing here checks sign or range before storing.
			if (float.TryParse(__jackupNewBuyCooldownTime, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float_result1))
			{
				_jackupNewBuyCooldownTime = float_result1;
			}
			else
			{
				Debug.LogError("Failed To Convert _jackupNewBuyCooldownTime string: " + __jackupNewBuyCooldownTime + " to float");
			}
			float float_result2 = 0.0f;
			// Same parsing rules as the other cooldowns. The old-jackup value is independent of
			// the new one, and nothing ties their sizes together.
			if (float.TryParse(__jackupOldBuyCooldownTime, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float_result2))
			{
				_jackupOldBuyCooldownTime = float_result2;
			}
			else
			{
				Debug.LogError("Failed To Convert _jackupOldBuyCooldownTime string: " + __jackupOldBuyCooldownTime + " to float");
			}
			float float_result3 = 0.0f;
			// Float parsing under InvariantCulture also recognises the special words "NaN" and
			// "Infinity". A cell with either of those stores that special value instead of logging
			// an error.
			if (float.TryParse(__semiSubNewBuyCooldownTime, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float_result3))
			{
				_semiSubNewBuyCooldownTime = float_result3;
			}
			else
			{
				Debug.LogError("Failed To Convert _semiSubNewBuyCooldownTime string: " + __semiSubNewBuyCooldownTime + " to float");
			}
			float float_result4 = 0.0f;
			// Fifth of the float columns, position 5. A failure here leaves 0f like the others.
			if (float.TryParse(__semiSubOldBuyCooldownTime, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float_result4))
			{
				_semiSubOldBuyCooldownTime = float_result4;
			}
			else
			{
				Debug.LogError("Failed To Convert _semiSubOldBuyCooldownTime string: " + __semiSubOldBuyCooldownTime + " to float");
			}
			float float_result5 = 0.0f;
			// Last float column, position 6. Every parse block after this one uses int.TryParse.
			if (float.TryParse(__deepDrillShipBuyCooldownTime, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float_result5))
			{
				_deepDrillShipBuyCooldownTime = float_result5;
			}
			else
			{
				Debug.LogError("Failed To Convert _deepDrillShipBuyCooldownTime string: " + __deepDrillShipBuyCooldownTime + " to float");
			}
			int int_result1 = 0;
			// First available amount, position 7. From here on, blocks differ only in the source
			// argument, the target field and the name in the log text, so editing one block means
			// changing all three together.
			if (int.TryParse(__northSeaJackupNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result1))
			{
				_northSeaJackupNewAvailableAmount = int_result1;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaJackupNewAvailableAmount string: " + __northSeaJackupNewAvailableAmount + " to int");
			}
			int int_result2 = 0;
			// Text like "3 " or "+3" parses to 3, because NumberStyles.Any allows trailing spaces
			// and an explicit plus sign.
			if (int.TryParse(__northSeaJackupOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result2))
			{
				_northSeaJackupOldAvailableAmount = int_result2;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaJackupOldAvailableAmount string: " + __northSeaJackupOldAvailableAmount + " to int");
			}
			int int_result3 = 0;
			if (int.TryParse(__northSeaSemiSubNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result3))
			{
				_northSeaSemiSubNewAvailableAmount = int_result3;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaSemiSubNewAvailableAmount string: " + __northSeaSemiSubNewAvailableAmount + " to int");
			}
			int int_result4 = 0;
			// Text with a currency symbol also parses under NumberStyles.Any, but only the
			// invariant culture's generic currency sign, not a local one such as "$".
			if (int.TryParse(__northSeaSemiSubOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result4))
			{
				_northSeaSemiSubOldAvailableAmount = int_result4;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaSemiSubOldAvailableAmount string: " + __northSeaSemiSubOldAvailableAmount + " to int");
			}
			int int_result5 = 0;
			// "2147483648" is one past int.MaxValue, so TryParse returns false and the field stays
			// 0 instead of wrapping to a negative number.
			if (int.TryParse(__northSeaDeepDrillShipAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result5))
			{
				_northSeaDeepDrillShipAvailableAmount = int_result5;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaDeepDrillShipAvailableAmount string: " + __northSeaDeepDrillShipAvailableAmount + " to int");
			}
			int int_result6 = 0;
			// Qatar available amounts start here at position 12 (7 + 5 × 1) and run to 16.
			if (int.TryParse(__qatarJackupNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result6))
			{
				_qatarJackupNewAvailableAmount = int_result6;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarJackupNewAvailableAmount string: " + __qatarJackupNewAvailableAmount + " to int");
			}
			int int_result7 = 0;
			if (int.TryParse(__qatarJackupOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result7))
			{
				_qatarJackupOldAvailableAmount = int_result7;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarJackupOldAvailableAmount string: " + __qatarJackupOldAvailableAmount + " to int");
			}
			int int_result8 = 0;
			// Qatar SemiSubNew maps to position 14, i.e. 7 + 5 × 1 + 2.
			if (int.TryParse(__qatarSemiSubNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result8))
			{
				_qatarSemiSubNewAvailableAmount = int_result8;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarSemiSubNewAvailableAmount string: " + __qatarSemiSubNewAvailableAmount + " to int");
			}
			int int_result9 = 0;
			if (int.TryParse(__qatarSemiSubOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result9))
			{
				_qatarSemiSubOldAvailableAmount = int_result9;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarSemiSubOldAvailableAmount string: " + __qatarSemiSubOldAvailableAmount + " to int");
			}
			int int_result10 = 0;
			if (int.TryParse(__qatarDeepDrillShipAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result10))
			{
				_qatarDeepDrillShipAvailableAmount = int_result10;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarDeepDrillShipAvailableAmount string: " + __qatarDeepDrillShipAvailableAmount + " to int");
			}
			int int_result11 = 0;
			// WestAfrica available amounts, positions 17 to 21.
			if (int.TryParse(__westAfricaJackupNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result11))
			{
				_westAfricaJackupNewAvailableAmount = int_result11;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaJackupNewAvailableAmount string: " + __westAfricaJackupNewAvailableAmount + " to int");
			}
			int int_result12 = 0;
			if (int.TryParse(__westAfricaJackupOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result12))
			{
				_westAfricaJackupOldAvailableAmount = int_result12;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaJackupOldAvailableAmount string: " + __westAfricaJackupOldAvailableAmount + " to int");
			}
			int int_result13 = 0;
			// WestAfrica SemiSubNew is the worked example from the field layout: position 19.
			if (int.TryParse(__westAfricaSemiSubNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result13))
			{
				_westAfricaSemiSubNewAvailableAmount = int_result13;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaSemiSubNewAvailableAmount string: " + __westAfricaSemiSubNewAvailableAmount + " to int");
			}
			int int_result14 = 0;
			if (int.TryParse(__westAfricaSemiSubOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result14))
			{
				_westAfricaSemiSubOldAvailableAmount = int_result14;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaSemiSubOldAvailableAmount string: " + __westAfricaSemiSubOldAvailableAmount + " to int");
			}
			int int_result15 = 0;
			if (int.TryParse(__westAfricaDeepDrillShipAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result15))
			{
				_westAfricaDeepDrillShipAvailableAmount = int_result15;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaDeepDrillShipAvailableAmount string: " + __westAfricaDeepDrillShipAvailableAmount + " to int");
			}
			int int_result16 = 0;
			// GulfOfMexico available amounts, positions 22 to 26.
			if (int.TryParse(__gulfOfMexicoJackupNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result16))
			{
				_gulfOfMexicoJackupNewAvailableAmount = int_result16;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoJackupNewAvailableAmount string: " + __gulfOfMexicoJackupNewAvailableAmount + " to int");
			}
			int int_result17 = 0;
			if (int.TryParse(__gulfOfMexicoJackupOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result17))
			{
				_gulfOfMexicoJackupOldAvailableAmount = int_result17;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoJackupOldAvailableAmount string: " + __gulfOfMexicoJackupOldAvailableAmount + " to int");
			}
			int int_result18 = 0;
			if (int.TryParse(__gulfOfMexicoSemiSubNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result18))
			{
				_gulfOfMexicoSemiSubNewAvailableAmount = int_result18;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoSemiSubNewAvailableAmount string: " + __gulfOfMexicoSemiSubNewAvailableAmount + " to int");
			}
			int int_result19 = 0;
			if (int.TryParse(__gulfOfMexicoSemiSubOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result19))
			{
				_gulfOfMexicoSemiSubOldAvailableAmount = int_result19;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoSemiSubOldAvailableAmount string: " + __gulfOfMexicoSemiSubOldAvailableAmount + " to int");
			}
			int int_result20 = 0;
			// GulfOfMexico DeepDrillShip amount is position 26 (7 + 15 + 4). Its cap lands 25
			// later, at 51.
			if (int.TryParse(__gulfOfMexicoDeepDrillShipAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result20))
			{
				_gulfOfMexicoDeepDrillShipAvailableAmount = int_result20;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoDeepDrillShipAvailableAmount string: " + __gulfOfMexicoDeepDrillShipAvailableAmount + " to int");
			}
			int int_result21 = 0;
			// FifthLocation available amounts, positions 27 to 31, which close the amount section.
			if (int.TryParse(__fifthLocationJackupNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result21))
			{
				_fifthLocationJackupNewAvailableAmount = int_result21;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationJackupNewAvailableAmount string: " + __fifthLocationJackupNewAvailableAmount + " to int");
			}
			int int_result22 = 0;
			if (int.TryParse(__fifthLocationJackupOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result22))
			{
				_fifthLocationJackupOldAvailableAmount = int_result22;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationJackupOldAvailableAmount string: " + __fifthLocationJackupOldAvailableAmount + " to int");
			}
			int int_result23 = 0;
			if (int.TryParse(__fifthLocationSemiSubNewAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result23))
			{
				_fifthLocationSemiSubNewAvailableAmount = int_result23;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationSemiSubNewAvailableAmount string: " + __fifthLocationSemiSubNewAvailableAmount + " to int");
			}
			int int_result24 = 0;
			if (int.TryParse(__fifthLocationSemiSubOldAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result24))
			{
				_fifthLocationSemiSubOldAvailableAmount = int_result24;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationSemiSubOldAvailableAmount string: " + __fifthLocationSemiSubOldAvailableAmount + " to int");
			}
			int int_result25 = 0;
			// Last available amount, position 31. The next block begins the caps at 32.
			if (int.TryParse(__fifthLocationDeepDrillShipAvailableAmount, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result25))
			{
				_fifthLocationDeepDrillShipAvailableAmount = int_result25;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationDeepDrillShipAvailableAmount string: " + __fifthLocationDeepDrillShipAvailableAmount + " to int");
			}
			int int_result26 = 0;
			// Max caps begin at position 32 with NorthSea. The constructor never compares a cap
			// with its available amount, so each value is stored exactly as parsed, whatever the
			// other holds.
			if (int.TryParse(__northSeaJackupNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result26))
			{
				_northSeaJackupNewMaxCap = int_result26;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaJackupNewMaxCap string: " + __northSeaJackupNewMaxCap + " to int");
			}
			int int_result27 = 0;
			if (int.TryParse(__northSeaJackupOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result27))
			{
				_northSeaJackupOldMaxCap = int_result27;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaJackupOldMaxCap string: " + __northSeaJackupOldMaxCap + " to int");
			}
			int int_result28 = 0;
			// NorthSea SemiSubNew cap is position 34, 25 after its amount at 9.
			if (int.TryParse(__northSeaSemiSubNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result28))
			{
				_northSeaSemiSubNewMaxCap = int_result28;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaSemiSubNewMaxCap string: " + __northSeaSemiSubNewMaxCap + " to int");
			}
			int int_result29 = 0;
			if (int.TryParse(__northSeaSemiSubOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result29))
			{
				_northSeaSemiSubOldMaxCap = int_result29;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaSemiSubOldMaxCap string: " + __northSeaSemiSubOldMaxCap + " to int");
			}
			int int_result30 = 0;
			if (int.TryParse(__northSeaDeepDrillShipMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result30))
			{
				_northSeaDeepDrillShipMaxCap = int_result30;
			}
			else
			{
				Debug.LogError("Failed To Convert _northSeaDeepDrillShipMaxCap string: " + __northSeaDeepDrillShipMaxCap + " to int");
			}
			int int_result31 = 0;
			// Qatar caps, positions 37 to 41.
			if (int.TryParse(__qatarJackupNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result31))
			{
				_qatarJackupNewMaxCap = int_result31;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarJackupNewMaxCap string: " + __qatarJackupNewMaxCap + " to int");
			}
			int int_result32 = 0;
			if (int.TryParse(__qatarJackupOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result32))
			{
				_qatarJackupOldMaxCap = int_result32;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarJackupOldMaxCap string: " + __qatarJackupOldMaxCap + " to int");
			}
			int int_result33 = 0;
			if (int.TryParse(__qatarSemiSubNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result33))
			{
				_qatarSemiSubNewMaxCap = int_result33;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarSemiSubNewMaxCap string: " + __qatarSemiSubNewMaxCap + " to int");
			}
			int int_result34 = 0;
			if (int.TryParse(__qatarSemiSubOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result34))
			{
				_qatarSemiSubOldMaxCap = int_result34;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarSemiSubOldMaxCap string: " + __qatarSemiSubOldMaxCap + " to int");
			}
			int int_result35 = 0;
			// Qatar DeepDrillShip cap is position 41 (32 + 5 + 4).
			if (int.TryParse(__qatarDeepDrillShipMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result35))
			{
				_qatarDeepDrillShipMaxCap = int_result35;
			}
			else
			{
				Debug.LogError("Failed To Convert _qatarDeepDrillShipMaxCap string: " + __qatarDeepDrillShipMaxCap + " to int");
			}
			int int_result36 = 0;
			// WestAfrica caps, positions 42 to 46.
			if (int.TryParse(__westAfricaJackupNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result36))
			{
				_westAfricaJackupNewMaxCap = int_result36;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaJackupNewMaxCap string: " + __westAfricaJackupNewMaxCap + " to int");
			}
			int int_result37 = 0;
			if (int.TryParse(__westAfricaJackupOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result37))
			{
				_westAfricaJackupOldMaxCap = int_result37;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaJackupOldMaxCap string: " + __westAfricaJackupOldMaxCap + " to int");
			}
			int int_result38 = 0;
			if (int.TryParse(__westAfricaSemiSubNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result38))
			{
				_westAfricaSemiSubNewMaxCap = int_result38;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaSemiSubNewMaxCap string: " + __westAfricaSemiSubNewMaxCap + " to int");
			}
			int int_result39 = 0;
			if (int.TryParse(__westAfricaSemiSubOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result39))
			{
				_westAfricaSemiSubOldMaxCap = int_result39;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaSemiSubOldMaxCap string: " + __westAfricaSemiSubOldMaxCap + " to int");
			}
			int int_result40 = 0;
			if (int.TryParse(__westAfricaDeepDrillShipMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result40))
			{
				_westAfricaDeepDrillShipMaxCap = int_result40;
			}
			else
			{
				Debug.LogError("Failed To Convert _westAfricaDeepDrillShipMaxCap string: " + __westAfricaDeepDrillShipMaxCap + " to int");
			}
			int int_result41 = 0;
			// GulfOfMexico caps, positions 47 to 51.
			if (int.TryParse(__gulfOfMexicoJackupNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result41))
			{
				_gulfOfMexicoJackupNewMaxCap = int_result41;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoJackupNewMaxCap string: " + __gulfOfMexicoJackupNewMaxCap + " to int");
			}
			int int_result42 = 0;
			if (int.TryParse(__gulfOfMexicoJackupOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result42))
			{
				_gulfOfMexicoJackupOldMaxCap = int_result42;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoJackupOldMaxCap string: " + __gulfOfMexicoJackupOldMaxCap + " to int");
			}
			int int_result43 = 0;
			if (int.TryParse(__gulfOfMexicoSemiSubNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result43))
			{
				_gulfOfMexicoSemiSubNewMaxCap = int_result43;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoSemiSubNewMaxCap string: " + __gulfOfMexicoSemiSubNewMaxCap + " to int");
			}
			int int_result44 = 0;
			if (int.TryParse(__gulfOfMexicoSemiSubOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result44))
			{
				_gulfOfMexicoSemiSubOldMaxCap = int_result44;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoSemiSubOldMaxCap string: " + __gulfOfMexicoSemiSubOldMaxCap + " to int");
			}
			int int_result45 = 0;
			// Position 51, the worked example from the cap layout (32 + 15 + 4).
			if (int.TryParse(__gulfOfMexicoDeepDrillShipMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result45))
			{
				_gulfOfMexicoDeepDrillShipMaxCap = int_result45;
			}
			else
			{
				Debug.LogError("Failed To Convert _gulfOfMexicoDeepDrillShipMaxCap string: " + __gulfOfMexicoDeepDrillShipMaxCap + " to int");
			}
			int int_result46 = 0;
			// FifthLocation caps, positions 52 to 56, ending the row.
			if (int.TryParse(__fifthLocationJackupNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result46))
			{
				_fifthLocationJackupNewMaxCap = int_result46;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationJackupNewMaxCap string: " + __fifthLocationJackupNewMaxCap + " to int");
			}
			int int_result47 = 0;
			if (int.TryParse(__fifthLocationJackupOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result47))
			{
				_fifthLocationJackupOldMaxCap = int_result47;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationJackupOldMaxCap string: " + __fifthLocationJackupOldMaxCap + " to int");
			}
			int int_result48 = 0;
			if (int.TryParse(__fifthLocationSemiSubNewMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result48))
			{
				_fifthLocationSemiSubNewMaxCap = int_result48;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationSemiSubNewMaxCap string: " + __fifthLocationSemiSubNewMaxCap + " to int");
			}
			int int_result49 = 0;
			if (int.TryParse(__fifthLocationSemiSubOldMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result49))
			{
				_fifthLocationSemiSubOldMaxCap = int_result49;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationSemiSubOldMaxCap string: " + __fifthLocationSemiSubOldMaxCap + " to int");
			}
			int int_result50 = 0;
			// Last column, position 56 = Length − 1. A new column needs a field, a parse block, a
			// case in both lookups, a ToString line and a larger Length.
			if (int.TryParse(__fifthLocationDeepDrillShipMaxCap, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int_result50))
			{
				_fifthLocationDeepDrillShipMaxCap = int_result50;
			}
			else
			{
				Debug.LogError("Failed To Convert _fifthLocationDeepDrillShipMaxCap string: " + __fifthLocationDeepDrillShipMaxCap + " to int");
			}
		}
		/// <summary>
		/// Fixed at 57, which matches the number of fields and of cases in GetStringDataByIndex, so
		/// valid positions are 0 to 56. It is not computed from the fields and must be edited by
		/// hand when columns change.
		/// </summary>
		public int Length
		{
			get
			{
				return 57;
			}
		}
		/// <summary>
		/// Read-only positional access that forwards to GetStringDataByIndex. It shares that
		/// method's rule that an unknown position returns an empty string rather than throwing, so
		/// row[57] and row[-1] both yield "".
		/// </summary>
		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex(i);
			}
		}
		/// <summary>
		/// Maps a position to its field through a switch in constructor order and formats the value
		/// with ToString(). Ints come out as plain digits. The float positions 1 to 6 use the
		/// current culture, so on a comma-decimal machine 1.5f reads "1,5", while the constructor
		/// parses with the invariant culture.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			// Starting empty means any index without a case, whether negative or 57 and above,
			// returns "" instead of throwing.
			string str = string.Empty;
			switch (index)
			{
				// Positions 0 to 6 hold the int setting, the multiplier and the five cooldowns, in
				// the same order as the constructor's arguments after the ID.
				case 0:
				str = _startDrillingGame.ToString();
				break;
				case 1:
				str = _deepMultiplier.ToString();
				break;
				case 2:
				str = _jackupNewBuyCooldownTime.ToString();
				break;
				case 3:
				str = _jackupOldBuyCooldownTime.ToString();
				break;
				case 4:
				str = _semiSubNewBuyCooldownTime.ToString();
				break;
				case 5:
				str = _semiSubOldBuyCooldownTime.ToString();
				break;
				case 6:
				str = _deepDrillShipBuyCooldownTime.ToString();
				break;
				// Positions 7 to 31 are the available amounts, five per location in the fixed rig
				// order.
				case 7:
				str = _northSeaJackupNewAvailableAmount.ToString();
				break;
				case 8:
				str = _northSeaJackupOldAvailableAmount.ToString();
				break;
				case 9:
				str = _northSeaSemiSubNewAvailableAmount.ToString();
				break;
				case 10:
				str = _northSeaSemiSubOldAvailableAmount.ToString();
				break;
				case 11:
				str = _northSeaDeepDrillShipAvailableAmount.ToString();
				break;
				// Qatar amounts, 12 to 16.
				case 12:
				str = _qatarJackupNewAvailableAmount.ToString();
				break;
				case 13:
				str = _qatarJackupOldAvailableAmount.ToString();
				break;
				case 14:
				str = _qatarSemiSubNewAvailableAmount.ToString();
				break;
				case 15:
				str = _qatarSemiSubOldAvailableAmount.ToString();
				break;
				case 16:
				str = _qatarDeepDrillShipAvailableAmount.ToString();
				break;
				// WestAfrica amounts, 17 to 21.
				case 17:
				str = _westAfricaJackupNewAvailableAmount.ToString();
				break;
				case 18:
				str = _westAfricaJackupOldAvailableAmount.ToString();
				break;
				case 19:
				str = _westAfricaSemiSubNewAvailableAmount.ToString();
				break;
				case 20:
				str = _westAfricaSemiSubOldAvailableAmount.ToString();
				break;
				case 21:
				str = _westAfricaDeepDrillShipAvailableAmount.ToString();
				break;
				// GulfOfMexico amounts, 22 to 26.
				case 22:
				str = _gulfOfMexicoJackupNewAvailableAmount.ToString();
				break;
				case 23:
				str = _gulfOfMexicoJackupOldAvailableAmount.ToString();
				break;
				case 24:
				str = _gulfOfMexicoSemiSubNewAvailableAmount.ToString();
				break;
				case 25:
				str = _gulfOfMexicoSemiSubOldAvailableAmount.ToString();
				break;
				case 26:
				str = _gulfOfMexicoDeepDrillShipAvailableAmount.ToString();
				break;
				// FifthLocation amounts, 27 to 31.
				case 27:
				str = _fifthLocationJackupNewAvailableAmount.ToString();
				break;
				case 28:
				str = _fifthLocationJackupOldAvailableAmount.ToString();
				break;
				case 29:
				str = _fifthLocationSemiSubNewAvailableAmount.ToString();
				break;
				case 30:
				str = _fifthLocationSemiSubOldAvailableAmount.ToString();
				break;
				case 31:
				str = _fifthLocationDeepDrillShipAvailableAmount.ToString();
				break;
				// Positions 32 to 56 are the max caps, in the same location and rig order. Each is
				// 25 after its amount, for example NorthSea JackupNew amount at 7 and cap at 32.
				case 32:
				str = _northSeaJackupNewMaxCap.ToString();
				break;
				case 33:
				str = _northSeaJackupOldMaxCap.ToString();
				break;
				case 34:
				str = _northSeaSemiSubNewMaxCap.ToString();
				break;
				case 35:
				str = _northSeaSemiSubOldMaxCap.ToString();
				break;
				case 36:
				str = _northSeaDeepDrillShipMaxCap.ToString();
				break;
				// Qatar caps, 37 to 41.
				case 37:
				str = _qatarJackupNewMaxCap.ToString();
				break;
				case 38:
				str = _qatarJackupOldMaxCap.ToString();
				break;
				case 39:
				str = _qatarSemiSubNewMaxCap.ToString();
				break;
				case 40:
				str = _qatarSemiSubOldMaxCap.ToString();
				break;
				case 41:
				str = _qatarDeepDrillShipMaxCap.ToString();
				break;
				// WestAfrica caps, 42 to 46.
				case 42:
				str = _westAfricaJackupNewMaxCap.ToString();
				break;
				case 43:
				str = _westAfricaJackupOldMaxCap.ToString();
				break;
				case 44:
				str = _westAfricaSemiSubNewMaxCap.ToString();
				break;
				case 45:
				str = _westAfricaSemiSubOldMaxCap.ToString();
				break;
				case 46:
				str = _westAfricaDeepDrillShipMaxCap.ToString();
				break;
				// GulfOfMexico caps, 47 to 51.
				case 47:
				str = _gulfOfMexicoJackupNewMaxCap.ToString();
				break;
				case 48:
				str = _gulfOfMexicoJackupOldMaxCap.ToString();
				break;
				case 49:
				str = _gulfOfMexicoSemiSubNewMaxCap.ToString();
				break;
				case 50:
				str = _gulfOfMexicoSemiSubOldMaxCap.ToString();
				break;
				case 51:
				str = _gulfOfMexicoDeepDrillShipMaxCap.ToString();
				break;
				// FifthLocation caps, 52 to 56.
				case 52:
				str = _fifthLocationJackupNewMaxCap.ToString();
				break;
				case 53:
				str = _fifthLocationJackupOldMaxCap.ToString();
				break;
				case 54:
				str = _fifthLocationSemiSubNewMaxCap.ToString();
				break;
				case 55:
				str = _fifthLocationSemiSubOldMaxCap.ToString();
				break;
				// Highest valid position, equal to Length − 1.
				case 56:
				str = _fifthLocationDeepDrillShipMaxCap.ToString();
				break;
			}
			return str;
		}
		/// <summary>
		/// Looks up a value by column name, which is the field name without its leading underscore,
		/// for example "qatarJackupOldMaxCap" for _qatarJackupOldMaxCap. Matching is exact and
		/// case-sensitive, so "QatarJackupOldMaxCap" returns "". So does null, since a switch on a
		/// null string matches no case. Values are formatted as in GetStringDataByIndex.
		/// </summary>
		public string GetStringData(string colID)
		{
			// The empty default lets callers test for "" instead of catching an exception. A
			// matched column never yields "", because int and float ToString always produce text.
			string str = string.Empty;
			switch (colID)
			{
				// The order of labels has no effect on lookup here. A renamed column must change
				// this label, the constructor's log text and the ToString label together.
				case "startDrillingGame":
				str = _startDrillingGame.ToString();
				break;
				case "deepMultiplier":
				str = _deepMultiplier.ToString();
				break;
				case "jackupNewBuyCooldownTime":
				str = _jackupNewBuyCooldownTime.ToString();
				break;
				case "jackupOldBuyCooldownTime":
				str = _jackupOldBuyCooldownTime.ToString();
				break;
				case "semiSubNewBuyCooldownTime":
				str = _semiSubNewBuyCooldownTime.ToString();
				break;
				case "semiSubOldBuyCooldownTime":
				str = _semiSubOldBuyCooldownTime.ToString();
				break;
				case "deepDrillShipBuyCooldownTime":
				str = _deepDrillShipBuyCooldownTime.ToString();
				break;
				// Available-amount names, location by location.
				case "northSeaJackupNewAvailableAmount":
				str = _northSeaJackupNewAvailableAmount.ToString();
				break;
				case "northSeaJackupOldAvailableAmount":
				str = _northSeaJackupOldAvailableAmount.ToString();
				break;
				case "northSeaSemiSubNewAvailableAmount":
				str = _northSeaSemiSubNewAvailableAmount.ToString();
				break;
				case "northSeaSemiSubOldAvailableAmount":
				str = _northSeaSemiSubOldAvailableAmount.ToString();
				break;
				case "northSeaDeepDrillShipAvailableAmount":
				str = _northSeaDeepDrillShipAvailableAmount.ToString();
				break;
				// Qatar amount names.
				case "qatarJackupNewAvailableAmount":
				str = _qatarJackupNewAvailableAmount.ToString();
				break;
				case "qatarJackupOldAvailableAmount":
				str = _qatarJackupOldAvailableAmount.ToString();
				break;
				case "qatarSemiSubNewAvailableAmount":
				str = _qatarSemiSubNewAvailableAmount.ToString();
				break;
				case "qatarSemiSubOldAvailableAmount":
				str = _qatarSemiSubOldAvailableAmount.ToString();
				break;
				case "qatarDeepDrillShipAvailableAmount":
				str = _qatarDeepDrillShipAvailableAmount.ToString();
				break;
				// WestAfrica amount names.
				case "westAfricaJackupNewAvailableAmount":
				str = _westAfricaJackupNewAvailableAmount.ToString();
				break;
				case "westAfricaJackupOldAvailableAmount":
				str = _westAfricaJackupOldAvailableAmount.ToString();
				break;
				case "westAfricaSemiSubNewAvailableAmount":
				str = _westAfricaSemiSubNewAvailableAmount.ToString();
				break;
				case "westAfricaSemiSubOldAvailableAmount":
				str = _westAfricaSemiSubOldAvailableAmount.ToString();
				break;
				case "westAfricaDeepDrillShipAvailableAmount":
				str = _westAfricaDeepDrillShipAvailableAmount.ToString();
				break;
				// GulfOfMexico amount names.
				case "gulfOfMexicoJackupNewAvailableAmount":
				str = _gulfOfMexicoJackupNewAvailableAmount.ToString();
				break;
				case "gulfOfMexicoJackupOldAvailableAmount":
				str = _gulfOfMexicoJackupOldAvailableAmount.ToString();
				break;
				case "gulfOfMexicoSemiSubNewAvailableAmount":
				str = _gulfOfMexicoSemiSubNewAvailableAmount.ToString();
				break;
				case "gulfOfMexicoSemiSubOldAvailableAmount":
				str = _gulfOfMexicoSemiSubOldAvailableAmount.ToString();
				break;
				case "gulfOfMexicoDeepDrillShipAvailableAmount":
				str = _gulfOfMexicoDeepDrillShipAvailableAmount.ToString();
				break;
				// FifthLocation amount names.
				case "fifthLocationJackupNewAvailableAmount":
				str = _fifthLocationJackupNewAvailableAmount.ToString();
				break;
				case "fifthLocationJackupOldAvailableAmount":
				str = _fifthLocationJackupOldAvailableAmount.ToString();
				break;
				case "fifthLocationSemiSubNewAvailableAmount":
				str = _fifthLocationSemiSubNewAvailableAmount.ToString();
				break;
				case "fifthLocationSemiSubOldAvailableAmount":
				str = _fifthLocationSemiSubOldAvailableAmount.ToString();
				break;
				case "fifthLocationDeepDrillShipAvailableAmount":
				str = _fifthLocationDeepDrillShipAvailableAmount.ToString();
				break;
				// Max-cap names, following the same location and rig order.
				case "northSeaJackupNewMaxCap":
				str = _northSeaJackupNewMaxCap.ToString();
				break;
				case "northSeaJackupOldMaxCap":
				str = _northSeaJackupOldMaxCap.ToString();
				break;
				case "northSeaSemiSubNewMaxCap":
				str = _northSeaSemiSubNewMaxCap.ToString();
				break;
				case "northSeaSemiSubOldMaxCap":
				str = _northSeaSemiSubOldMaxCap.ToString();
				break;
				case "northSeaDeepDrillShipMaxCap":
				str = _northSeaDeepDrillShipMaxCap.ToString();
				break;
				// Qatar cap names.
				case "qatarJackupNewMaxCap":
				str = _qatarJackupNewMaxCap.ToString();
				break;
				case "qatarJackupOldMaxCap":
				str = _qatarJackupOldMaxCap.ToString();
				break;
				case "qatarSemiSubNewMaxCap":
				str = _qatarSemiSubNewMaxCap.ToString();
				break;
				case "qatarSemiSubOldMaxCap":
				str = _qatarSemiSubOldMaxCap.ToString();
				break;
				case "qatarDeepDrillShipMaxCap":
				str = _qatarDeepDrillShipMaxCap.ToString();
				break;
				// WestAfrica cap names.
				case "westAfricaJackupNewMaxCap":
				str = _westAfricaJackupNewMaxCap.ToString();
				break;
				case "westAfricaJackupOldMaxCap":
				str = _westAfricaJackupOldMaxCap.ToString();
				break;
				case "westAfricaSemiSubNewMaxCap":
				str = _westAfricaSemiSubNewMaxCap.ToString();
				break;
				case "westAfricaSemiSubOldMaxCap":
				str = _westAfricaSemiSubOldMaxCap.ToString();
				break;
				case "westAfricaDeepDrillShipMaxCap":
				str = _westAfricaDeepDrillShipMaxCap.ToString();
				break;
				// GulfOfMexico cap names.
				case "gulfOfMexicoJackupNewMaxCap":
				str = _gulfOfMexicoJackupNewMaxCap.ToString();
				break;
				case "gulfOfMexicoJackupOldMaxCap":
				str = _gulfOfMexicoJackupOldMaxCap.ToString();
				break;
				case "gulfOfMexicoSemiSubNewMaxCap":
				str = _gulfOfMexicoSemiSubNewMaxCap.ToString();
				break;
				case "gulfOfMexicoSemiSubOldMaxCap":
				str = _gulfOfMexicoSemiSubOldMaxCap.ToString();
				break;
				case "gulfOfMexicoDeepDrillShipMaxCap":
				str = _gulfOfMexicoDeepDrillShipMaxCap.ToString();
				break;
				// FifthLocation cap names, the last five matches.
				case "fifthLocationJackupNewMaxCap":
				str = _fifthLocationJackupNewMaxCap.ToString();
				break;
				case "fifthLocationJackupOldMaxCap":
				str = _fifthLocationJackupOldMaxCap.ToString();
				break;
				case "fifthLocationSemiSubNewMaxCap":
				str = _fifthLocationSemiSubNewMaxCap.ToString();
				break;
				case "fifthLocationSemiSubOldMaxCap":
				str = _fifthLocationSemiSubOldMaxCap.ToString();
				break;
				case "fifthLocationDeepDrillShipMaxCap":
				str = _fifthLocationDeepDrillShipMaxCap.ToString();
				break;
			}
			return str;
		}
		/// <summary>
		/// Builds one line listing every column as "{name : value} " in position order, so the
		/// result ends with a trailing space. A row whose first two values are 1 and 1.5 begins
		/// "{startDrillingGame : 1} {deepMultiplier : 1.5} ". Labels match the GetStringData names,
		/// and values use the same current-culture formatting.
		/// </summary>
		public override string ToString()
		{
			// Each step below appends one pair to the text built so far, so the pairs appear in
			// exactly the order written here.
			string str = string.Empty;
			str = str + "{startDrillingGame : " + _startDrillingGame.ToString() + "} ";
			str = str + "{deepMultiplier : " + _deepMultiplier.ToString() + "} ";
			str = str + "{jackupNewBuyCooldownTime : " + _jackupNewBuyCooldownTime.ToString() + "} ";
			str = str + "{jackupOldBuyCooldownTime : " + _jackupOldBuyCooldownTime.ToString() + "} ";
			str = str + "{semiSubNewBuyCooldownTime : " + _semiSubNewBuyCooldownTime.ToString() + "} ";
			str = str + "{semiSubOldBuyCooldownTime : " + _semiSubOldBuyCooldownTime.ToString() + "} ";
			str = str + "{deepDrillShipBuyCooldownTime : " + _deepDrillShipBuyCooldownTime.ToString() + "} ";
			// Available-amount pairs follow, grouped by location, matching positions 7 to 31.
			str = str + "{northSeaJackupNewAvailableAmount : " + _northSeaJackupNewAvailableAmount.ToString() + "} ";
			str = str + "{northSeaJackupOldAvailableAmount : " + _northSeaJackupOldAvailableAmount.ToString() + "} ";
			str = str + "{northSeaSemiSubNewAvailableAmount : " + _northSeaSemiSubNewAvailableAmount.ToString() + "} ";
			str = str + "{northSeaSemiSubOldAvailableAmount : " + _northSeaSemiSubOldAvailableAmount.ToString() + "} ";
			str = str + "{northSeaDeepDrillShipAvailableAmount : " + _northSeaDeepDrillShipAvailableAmount.ToString() + "} ";
			str = str + "{qatarJackupNewAvailableAmount : " + _qatarJackupNewAvailableAmount.ToString() + "} ";
			str = str + "{qatarJackupOldAvailableAmount : " + _qatarJackupOldAvailableAmount.ToString() + "} ";
			str = str + "{qatarSemiSubNewAvailableAmount : " + _qatarSemiSubNewAvailableAmount.ToString() + "} ";
			str = str + "{qatarSemiSubOldAvailableAmount : " + _qatarSemiSubOldAvailableAmount.ToString() + "} ";
			str = str + "{qatarDeepDrillShipAvailableAmount : " + _qatarDeepDrillShipAvailableAmount.ToString() + "} ";
			str = str + "{westAfricaJackupNewAvailableAmount : " + _westAfricaJackupNewAvailableAmount.ToString() + "} ";
			str = str + "{westAfricaJackupOldAvailableAmount : " + _westAfricaJackupOldAvailableAmount.ToString() + "} ";
			str = str + "{westAfricaSemiSubNewAvailableAmount : " + _westAfricaSemiSubNewAvailableAmount.ToString() + "} ";
			str = str + "{westAfricaSemiSubOldAvailableAmount : " + _westAfricaSemiSubOldAvailableAmount.ToString() + "} ";
			str = str + "{westAfricaDeepDrillShipAvailableAmount : " + _westAfricaDeepDrillShipAvailableAmount.ToString() + "} ";
			str = str + "{gulfOfMexicoJackupNewAvailableAmount : " + _gulfOfMexicoJackupNewAvailableAmount.ToString() + "} ";
			str = str + "{gulfOfMexicoJackupOldAvailableAmount : " + _gulfOfMexicoJackupOldAvailableAmount.ToString() + "} ";
			str = str + "{gulfOfMexicoSemiSubNewAvailableAmount : " + _gulfOfMexicoSemiSubNewAvailableAmount.ToString() + "} ";
			str = str + "{gulfOfMexicoSemiSubOldAvailableAmount : " + _gulfOfMexicoSemiSubOldAvailableAmount.ToString() + "} ";
			str = str + "{gulfOfMexicoDeepDrillShipAvailableAmount : " + _gulfOfMexicoDeepDrillShipAvailableAmount.ToString() + "} ";
			str = str + "{fifthLocationJackupNewAvailableAmount : " + _fifthLocationJackupNewAvailableAmount.ToString() + "} ";
			str = str + "{fifthLocationJackupOldAvailableAmount : " + _fifthLocationJackupOldAvailableAmount.ToString() + "} ";
			str = str + "{fifthLocationSemiSubNewAvailableAmount : " + _fifthLocationSemiSubNewAvailableAmount.ToString() + "} ";
			str = str + "{fifthLocationSemiSubOldAvailableAmount : " + _fifthLocationSemiSubOldAvailableAmount.ToString() + "} ";
			str = str + "{fifthLocationDeepDrillShipAvailableAmount : " + _fifthLocationDeepDrillShipAvailableAmount.ToString() + "} ";
			// Max-cap pairs follow in the same layout, matching positions 32 to 56.
			str = str + "{northSeaJackupNewMaxCap : " + _northSeaJackupNewMaxCap.ToString() + "} ";
			str = str + "{northSeaJackupOldMaxCap : " + _northSeaJackupOldMaxCap.ToString() + "} ";
			str = str + "{northSeaSemiSubNewMaxCap : " + _northSeaSemiSubNewMaxCap.ToString() + "} ";
			str = str + "{northSeaSemiSubOldMaxCap : " + _northSeaSemiSubOldMaxCap.ToString() + "} ";
			str = str + "{northSeaDeepDrillShipMaxCap : " + _northSeaDeepDrillShipMaxCap.ToString() + "} ";
			str = str + "{qatarJackupNewMaxCap : " + _qatarJackupNewMaxCap.ToString() + "} ";
			str = str + "{qatarJackupOldMaxCap : " + _qatarJackupOldMaxCap.ToString() + "} ";
			str = str + "{qatarSemiSubNewMaxCap : " + _qatarSemiSubNewMaxCap.ToString() + "} ";
			str = str + "{qatarSemiSubOldMaxCap : " + _qatarSemiSubOldMaxCap.ToString() + "} ";
			str = str + "{qatarDeepDrillShipMaxCap : " + _qatarDeepDrillShipMaxCap.ToString() + "} ";
			str = str + "{westAfricaJackupNewMaxCap : " + _westAfricaJackupNewMaxCap.ToString() + "} ";
			str = str + "{westAfricaJackupOldMaxCap : " + _westAfricaJackupOldMaxCap.ToString() + "} ";
			str = str + "{westAfricaSemiSubNewMaxCap : " + _westAfricaSemiSubNewMaxCap.ToString() + "} ";
			str = str + "{westAfricaSemiSubOldMaxCap : " + _westAfricaSemiSubOldMaxCap.ToString() + "} ";
			str = str + "{westAfricaDeepDrillShipMaxCap : " + _westAfricaDeepDrillShipMaxCap.ToString() + "} ";
			str = str + "{gulfOfMexicoJackupNewMaxCap : " + _gulfOfMexicoJackupNewMaxCap.ToString() + "} ";
			str = str + "{gulfOfMexicoJackupOldMaxCap : " + _gulfOfMexicoJackupOldMaxCap.ToString() + "} ";
			str = str + "{gulfOfMexicoSemiSubNewMaxCap : " + _gulfOfMexicoSemiSubNewMaxCap.ToString() + "} ";
			str = str + "{gulfOfMexicoSemiSubOldMaxCap : " + _gulfOfMexicoSemiSubOldMaxCap.ToString() + "} ";
			str = str + "{gulfOfMexicoDeepDrillShipMaxCap : " + _gulfOfMexicoDeepDrillShipMaxCap.ToString() + "} ";
			str = str + "{fifthLocationJackupNewMaxCap : " + _fifthLocationJackupNewMaxCap.ToString() + "} ";
			str = str + "{fifthLocationJackupOldMaxCap : " + _fifthLocationJackupOldMaxCap.ToString() + "} ";
			str = str + "{fifthLocationSemiSubNewMaxCap : " + _fifthLocationSemiSubNewMaxCap.ToString() + "} ";
			str = str + "{fifthLocationSemiSubOldMaxCap : " + _fifthLocationSemiSubOldMaxCap.ToString() + "} ";
			// Last pair. It still ends with a space before the whole string is returned.
			str = str + "{fifthLocationDeepDrillShipMaxCap : " + _fifthLocationDeepDrillShipMaxCap.ToString() + "} ";
			return str;
		}
	}
}
