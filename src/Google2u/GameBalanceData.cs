/*
 * Holds two fixed rows of game-balance settings in a lazily built singleton, and parses each row
 * from string cells into typed fields. GameBalanceData's private constructor passes string
 * literals to the GameBalanceDataRow constructor, which converts each cell with the invariant
 * culture and logs an error instead of throwing when a value is bad. Callers reach the table only
 * through Instance, then pick a row by a rowIds value or by its name. The enum value is used
 * directly as the list index, so the row order in Rows must match the enum. Each row also returns
 * its cells as strings by column index or column name through the IGoogle2uRow members.
 */
namespace Google2u {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;
    [Serializable]
    public class GameBalanceDataRow : IGoogle2uRow {
        public int _startBalance;
        public int _endGameOil;
        public int _passiveIncome;
        public int _passiveIncomeTime;
        public int _passiveIncomeMax;
        public int _tankerOilCapacity;
        public int _crudeOilPrice;
        public int _taxiOilLoadTime;
        public int _pipeStartPrice;
        public int _pipeMeterPrice;
        public int _pipeCapacityPrMinute;
        public int _endGameTime;
        /// <summary>
        /// The float fields are parsed with the invariant culture, so the table must write them
        /// with a dot decimal separator, as in "1.6".
        /// </summary>
        public float _techReservoirExpansion;
        public float _satelitePumpRate;

        private static Dictionary<string, int> ns = null;

        /// <summary>
        /// These lists start empty and receive one entry per comma-separated piece of the matching
        /// cell. A cell with no pieces leaves the list empty.
        /// </summary>
        public List<int> _productionTechPrice = new List<int>();

        public List<int> _productionSatelitePrice = new List<int>();

        /// <summary>
        /// Parses the fields in parameter order. The scalar fields each make one TryParse attempt,
        /// and a failure never stops the rest of the row from being read.
        /// </summary>
        public GameBalanceDataRow(string __GOOGLEFU_ID, string __startBalance, string __endGameOil, string __passiveIncome, string __passiveIncomeTime, string __passiveIncomeMax, string __tankerOilCapacity, string __crudeOilPrice, string __taxiOilLoadTime, string __pipeStartPrice, string __pipeMeterPrice, string __pipeCapacityPrMinute, string __endGameTime, string __productionTechPrice, string __productionSatelitePrice, string __techReservoirExpansion, string __satelitePumpRate) {
            int n_startBalance;
            // NumberStyles.Any with the invariant culture allows surrounding spaces and ',' group
            // separators. For example, "15,000,000" parses to 15000000, while a fractional text
            // such as "2.5" fails for an int and leaves the field at 0.
            if (int.TryParse(__startBalance, NumberStyles.Any, CultureInfo.InvariantCulture, out n_startBalance)) {
                this._startBalance = n_startBalance;
            }
            else {
                Debug.LogError(("Failed To Convert _startBalance string: " + (__startBalance + " to int")));
            }
            int n_endGameOil;
            if (int.TryParse(__endGameOil, NumberStyles.Any, CultureInfo.InvariantCulture, out n_endGameOil)) {
                this._endGameOil = n_endGameOil;
            }
            else {
                Debug.LogError(("Failed To Convert _endGameOil string: " + (__endGameOil + " to int")));
            }
            int n_passiveIncome;
            if (int.TryParse(__passiveIncome, NumberStyles.Any, CultureInfo.InvariantCulture, out n_passiveIncome)) {
                this._passiveIncome = n_passiveIncome;
            }
            else {
                Debug.LogError(("Failed To Convert _passiveIncome string: " + (__passiveIncome + " to int")));
            }
            int n_passiveIncomeTime;
            if (int.TryParse(__passiveIncomeTime, NumberStyles.Any, CultureInfo.InvariantCulture, out n_passiveIncomeTime)) {
                this._passiveIncomeTime = n_passiveIncomeTime;
            }
            else {
                Debug.LogError(("Failed To Convert _passiveIncomeTime string: " + (__passiveIncomeTime + " to int")));
            }
            int n_passiveIncomeMax;
            if (int.TryParse(__passiveIncomeMax, NumberStyles.Any, CultureInfo.InvariantCulture, out n_passiveIncomeMax)) {
                this._passiveIncomeMax = n_passiveIncomeMax;
            }
            else {
                Debug.LogError(("Failed To Convert _passiveIncomeMax string: " + (__passiveIncomeMax + " to int")));
            }
            int n_tankerOilCapacity;
            if (int.TryParse(__tankerOilCapacity, NumberStyles.Any, CultureInfo.InvariantCulture, out n_tankerOilCapacity)) {
                this._tankerOilCapacity = n_tankerOilCapacity;
            }
            else {
                Debug.LogError(("Failed To Convert _tankerOilCapacity string: " + (__tankerOilCapacity + " to int")));
            }
            int n_crudeOilPrice;
            if (int.TryParse(__crudeOilPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out n_crudeOilPrice)) {
                this._crudeOilPrice = n_crudeOilPrice;
            }
            else {
                Debug.LogError(("Failed To Convert _crudeOilPrice string: " + (__crudeOilPrice + " to int")));
            }
            int n_taxiOilLoadTime;
            if (int.TryParse(__taxiOilLoadTime, NumberStyles.Any, CultureInfo.InvariantCulture, out n_taxiOilLoadTime)) {
                this._taxiOilLoadTime = n_taxiOilLoadTime;
            }
            else {
                Debug.LogError(("Failed To Convert _taxiOilLoadTime string: " + (__taxiOilLoadTime + " to int")));
            }
            int n_pipeStartPrice;
            if (int.TryParse(__pipeStartPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out n_pipeStartPrice)) {
                this._pipeStartPrice = n_pipeStartPrice;
            }
            else {
                Debug.LogError(("Failed To Convert _pipeStartPrice string: " + (__pipeStartPrice + " to int")));
            }
            int n_pipeMeterPrice;
            if (int.TryParse(__pipeMeterPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out n_pipeMeterPrice)) {
                this._pipeMeterPrice = n_pipeMeterPrice;
            }
            else {
                Debug.LogError(("Failed To Convert _pipeMeterPrice string: " + (__pipeMeterPrice + " to int")));
            }
            int n_pipeCapacityPrMinute;
            if (int.TryParse(__pipeCapacityPrMinute, NumberStyles.Any, CultureInfo.InvariantCulture, out n_pipeCapacityPrMinute)) {
                this._pipeCapacityPrMinute = n_pipeCapacityPrMinute;
            }
            else {
                Debug.LogError(("Failed To Convert _pipeCapacityPrMinute string: " + (__pipeCapacityPrMinute + " to int")));
            }
            int n_endGameTime;
            if (int.TryParse(__endGameTime, NumberStyles.Any, CultureInfo.InvariantCulture, out n_endGameTime)) {
                this._endGameTime = n_endGameTime;
            }
            else {
                Debug.LogError(("Failed To Convert _endGameTime string: " + (__endGameTime + " to int")));
            }
            int n__productionTechPrice;
            // RemoveEmptyEntries drops empty pieces, such as those from "1,,2" or a trailing
            // comma, but it does not trim them. From "500000, 1000000, 2000000" the pieces "
            // 1000000" and " 2000000" keep their leading space, which NumberStyles.Any accepts,
            // giving [500000, 1000000, 2000000].
            string[] values__productionTechPrice = __productionTechPrice.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; (i < values__productionTechPrice.Length); i++) {
                if (int.TryParse(values__productionTechPrice[i], NumberStyles.Any, CultureInfo.InvariantCulture, out n__productionTechPrice)) {
                    this._productionTechPrice.Add(n__productionTechPrice);
                }
                else {
                    // A bad piece still adds 0, so later prices keep their positions in the list.
                    // For example, "5,x,7" gives [5, 0, 7], not [5, 7].
                    this._productionTechPrice.Add(0);
                    Debug.LogError(("Failed To Convert _productionTechPrice string: " + (values__productionTechPrice[i] + " to int")));
                }
            }
            int n__productionSatelitePrice;
            string[] values__productionSatelitePrice = __productionSatelitePrice.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; (i < values__productionSatelitePrice.Length); i++) {
                if (int.TryParse(values__productionSatelitePrice[i], NumberStyles.Any, CultureInfo.InvariantCulture, out n__productionSatelitePrice)) {
                    this._productionSatelitePrice.Add(n__productionSatelitePrice);
                }
                else {
                    this._productionSatelitePrice.Add(0);
                    Debug.LogError(("Failed To Convert _productionSatelitePrice string: " + (values__productionSatelitePrice[i] + " to int")));
                }
            }
            float n_techReservoirExpansion;
            // The invariant culture makes "1.6" read as 1.6 on any device locale, where a locale
            // using ',' as its decimal mark would read it differently.
            if (float.TryParse(__techReservoirExpansion, NumberStyles.Any, CultureInfo.InvariantCulture, out n_techReservoirExpansion)) {
                this._techReservoirExpansion = n_techReservoirExpansion;
            }
            else {
                Debug.LogError(("Failed To Convert _techReservoirExpansion string: " + (__techReservoirExpansion + " to float")));
            }
            float n_satelitePumpRate;
            if (float.TryParse(__satelitePumpRate, NumberStyles.Any, CultureInfo.InvariantCulture, out n_satelitePumpRate)) {
                this._satelitePumpRate = n_satelitePumpRate;
            }
            else {
                Debug.LogError(("Failed To Convert _satelitePumpRate string: " + (__satelitePumpRate + " to float")));
            }
        }

        /// <summary>
        /// Matches the sixteen cases in GetStringDataByIndex, so valid indexes run from 0 to 15.
        /// </summary>
        public int Length {
            get {
                return 16;
            }
        }

        public string this[int i] {
            get {
                return this.GetStringDataByIndex(i);
            }
        }

        /// <summary>
        /// The indexes follow the constructor's parameter order with the first (ID) argument left
        /// out. Any index outside 0 to 15 falls through the switch and returns string.Empty rather
        /// than throwing.
        /// </summary>
        public string GetStringDataByIndex(int index) {
            string val = string.Empty;
            switch (index) {
                case 0:
                    val = this._startBalance.ToString();
                    break;
                case 1:
                    val = this._endGameOil.ToString();
                    break;
                case 2:
                    val = this._passiveIncome.ToString();
                    break;
                case 3:
                    val = this._passiveIncomeTime.ToString();
                    break;
                case 4:
                    val = this._passiveIncomeMax.ToString();
                    break;
                case 5:
                    val = this._tankerOilCapacity.ToString();
                    break;
                case 6:
                    val = this._crudeOilPrice.ToString();
                    break;
                case 7:
                    val = this._taxiOilLoadTime.ToString();
                    break;
                case 8:
                    val = this._pipeStartPrice.ToString();
                    break;
                case 9:
                    val = this._pipeMeterPrice.ToString();
                    break;
                case 10:
                    val = this._pipeCapacityPrMinute.ToString();
                    break;
                case 11:
                    val = this._endGameTime.ToString();
                    break;
                case 12:
                    // This calls ToString on the List object itself rather than joining its
                    // elements.
                    val = this._productionTechPrice.ToString();
                    break;
                case 13:
                    val = this._productionSatelitePrice.ToString();
                    break;
                case 14:
                    // float.ToString uses the current culture, unlike the invariant parse, so on a
                    // locale with a comma decimal mark 1.6 prints as "1,6".
                    val = this._techReservoirExpansion.ToString();
                    break;
                case 15:
                    val = this._satelitePumpRate.ToString();
                    break;
            }
            return val;
        }

        /// <summary>
        /// Column names are matched case-sensitively and without the leading underscore, e.g.
        /// "crudeOilPrice". An unknown or differently cased name returns string.Empty.
        /// </summary>
        public string GetStringData(string colID) {
            string val = string.Empty;
            switch (colID) {
                case "startBalance":
                    val = this._startBalance.ToString();
                    break;
                case "endGameOil":
                    val = this._endGameOil.ToString();
                    break;
                case "passiveIncome":
                    val = this._passiveIncome.ToString();
                    break;
                case "passiveIncomeTime":
                    val = this._passiveIncomeTime.ToString();
                    break;
                case "passiveIncomeMax":
                    val = this._passiveIncomeMax.ToString();
                    break;
                case "tankerOilCapacity":
                    val = this._tankerOilCapacity.ToString();
                    break;
                case "crudeOilPrice":
                    val = this._crudeOilPrice.ToString();
                    break;
                case "taxiOilLoadTime":
                    val = this._taxiOilLoadTime.ToString();
                    break;
                case "pipeStartPrice":
                    val = this._pipeStartPrice.ToString();
                    break;
                case "pipeMeterPrice":
                    val = this._pipeMeterPrice.ToString();
                    break;
                case "pipeCapacityPrMinute":
                    val = this._pipeCapacityPrMinute.ToString();
                    break;
                case "endGameTime":
                    val = this._endGameTime.ToString();
                    break;
                case "productionTechPrice":
                    val = this._productionTechPrice.ToString();
                    break;
                case "productionSatelitePrice":
                    val = this._productionSatelitePrice.ToString();
                    break;
                case "techReservoirExpansion":
                    val = this._techReservoirExpansion.ToString();
                    break;
                case "satelitePumpRate":
                    val = this._satelitePumpRate.ToString();
                    break;
            }
            return val;
        }

        /// <summary>
        /// Builds one line of "{name : value} " pairs in the same order as the indexer, each ending
        /// with a space, so the result has a trailing space.
        /// </summary>
        public override string ToString() {
            string accum = string.Empty;
            accum = (accum + ("{startBalance : " + (this._startBalance.ToString() + "} ")));
            accum = (accum + ("{endGameOil : " + (this._endGameOil.ToString() + "} ")));
            accum = (accum + ("{passiveIncome : " + (this._passiveIncome.ToString() + "} ")));
            accum = (accum + ("{passiveIncomeTime : " + (this._passiveIncomeTime.ToString() + "} ")));
            accum = (accum + ("{passiveIncomeMax : " + (this._passiveIncomeMax.ToString() + "} ")));
            accum = (accum + ("{tankerOilCapacity : " + (this._tankerOilCapacity.ToString() + "} ")));
            accum = (accum + ("{crudeOilPrice : " + (this._crudeOilPrice.ToString() + "} ")));
            accum = (accum + ("{taxiOilLoadTime : " + (this._taxiOilLoadTime.ToString() + "} ")));
            accum = (accum + ("{pipeStartPrice : " + (this._pipeStartPrice.ToString() + "} ")));
            accum = (accum + ("{pipeMeterPrice : " + (this._pipeMeterPrice.ToString() + "} ")));
            accum = (accum + ("{pipeCapacityPrMinute : " + (this._pipeCapacityPrMinute.ToString() + "} ")));
            accum = (accum + ("{endGameTime : " + (this._endGameTime.ToString() + "} ")));
            accum = (accum + ("{productionTechPrice : " + (this._productionTechPrice.ToString() + "} ")));
            accum = (accum + ("{productionSatelitePrice : " + (this._productionSatelitePrice.ToString() + "} ")));
            accum = (accum + ("{techReservoirExpansion : " + (this._techReservoirExpansion.ToString() + "} ")));
            accum = (accum + ("{satelitePumpRate : " + (this._satelitePumpRate.ToString() + "} ")));
            return accum;
        }
    }

    /// <summary>
    /// Sealed singleton table of GameBalanceDataRow objects. Its only constructor is private and is
    /// called solely by instanceHelper.
    /// </summary>
    public sealed class GameBalanceData : IGoogle2uDB {
        /// <summary>
        /// Each enum value doubles as the index of its row in Rows: Game is Rows[0] and
        /// MultiplayerGame is Rows[1].
        /// </summary>
        public enum rowIds {

            Game = 0,

            MultiplayerGame = 1,
        }

        /// <summary>
        /// Lists the same names in the same order as rowIds, so rowNames[i] names Rows[i].
        /// </summary>
        public string[] rowNames = new string[] {
                "Game",
                "MultiplayerGame"};

        /// <summary>
        /// Runs once, from instanceHelper's static constructor. The rows must be added in rowIds
        /// order for the index lookups to return the right row.
        /// </summary>
        private GameBalanceData() {
            this.Rows.Add(new GameBalanceDataRow("Game", "15000000", "500000", "100000", "2", "15000000", "70000", "125", "3", "1000000", "100", "40000", "0", "500000, 1000000, 2000000", "500000, 1000000, 2000000", "15", "1.6"));
            // This row repeats every value of the Game row except endGameTime, which is "720" here
            // and "0" there.
            this.Rows.Add(new GameBalanceDataRow("MultiplayerGame", "15000000", "500000", "100000", "2", "15000000", "70000", "125", "3", "1000000", "100", "40000", "720", "500000, 1000000, 2000000", "500000, 1000000, 2000000", "15", "1.6"));
        }

        /// <summary>
        /// A public, mutable list. Inserting, removing or reordering entries shifts which row each
        /// rowIds value reaches.
        /// </summary>
        public List<GameBalanceDataRow> Rows = new List<GameBalanceDataRow>();

        /// <summary>
        /// Reading this property first touches instanceHelper, which triggers the single
        /// construction of the table. Every later read returns that same object.
        /// </summary>
        public static GameBalanceData Instance {
            get {
                return instanceHelper.instance;
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and also accepts numeric text. "1" yields
        /// MultiplayerGame, while "7" parses to an undeclared value whose list index throws
        /// ArgumentOutOfRangeException. That exception, like ArgumentNullException for null,
        /// derives from ArgumentException, so each of these cases is logged and returns null.
        /// </summary>
        public IGoogle2uRow GetGenRow(string in_RowString) {
            IGoogle2uRow row = null;
            try {
                // The lookup goes through Instance rather than this. Both refer to the same
                // object, because the constructor is private and only instanceHelper creates an
                // instance.
                row = Instance.Rows[((int)(Enum.Parse(typeof(rowIds), in_RowString)))];
            }
            catch (ArgumentException aex) {
                UnityEngine.Debug.LogError((in_RowString + " is not a member of the rowIds enumeration."));
            }
            return row;
        }

        /// <summary>
        /// Returns the row typed as IGoogle2uRow for callers that work only with the shared row
        /// interface. Only the two declared rowIds values index an existing row.
        /// </summary>
        public IGoogle2uRow GetGenRow(rowIds in_RowID) {
            IGoogle2uRow row = null;
            try {
                row = Instance.Rows[((int)(in_RowID))];
            }
            catch (KeyNotFoundException kex) {
                UnityEngine.Debug.LogError(((in_RowID + " not found: ")
                                + kex.Message));
            }
            return row;
        }

        /// <summary>
        /// Typed counterpart of GetGenRow(rowIds), returning the concrete row so callers can read
        /// its fields directly, e.g. GetRow(rowIds.Game)._crudeOilPrice gives 125.
        /// </summary>
        public GameBalanceDataRow GetRow(rowIds in_RowID) {
            GameBalanceDataRow row = null;
            try {
                row = Instance.Rows[((int)(in_RowID))];
            }
            catch (KeyNotFoundException kex) {
                UnityEngine.Debug.LogError(((in_RowID + " not found: ")
                                + kex.Message));
            }
            return row;
        }

        /// <summary>
        /// Same name resolution as GetGenRow(string): unknown names, numeric text outside 0 to 1,
        /// and null are logged, and the method returns null.
        /// </summary>
        public GameBalanceDataRow GetRow(string in_RowString) {
            GameBalanceDataRow row = null;
            try {
                row = Instance.Rows[((int)(Enum.Parse(typeof(rowIds), in_RowString)))];
            }
            catch (ArgumentException aex) {
                UnityEngine.Debug.LogError((in_RowString + " is not a member of the rowIds enumeration."));
            }
            return row;
        }

        /// <summary>
        /// Nested holder whose static field carries the one GameBalanceData object. Keeping it in a
        /// separate class defers construction until Instance is first read.
        /// </summary>
        class instanceHelper {

            public static readonly GameBalanceData instance = null;

            public instanceHelper() {
            }

            /// <summary>
            /// The runtime runs a static constructor once per type, before the first access to its
            /// static members. This gives a single lazy construction without explicit locking.
            /// </summary>
            static instanceHelper() {
                instance = new GameBalanceData();
            }
        }
    }
}
