// Stand-in for TCoreAPI, the helper library of the trading front end. Its instrument data comes
// from the stand-ins' data file (see StandInData.cs); the texts of the order-type and exec-type
// codes follow the code list in the module's ToggleButtons.SendMessageToUC2.
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace TCoreAPI
{
    public static class Util
    {
        private const decimal Scale = 10000000000m;

        public class InstrumentInfo
        {
            public string TickSize { get; set; } = "";
            public string PointValue { get; set; } = "";
            public string Currency { get; set; } = "";
        }

        /// <summary>
        /// The instrument's tick size, point value and currency; all "" for an unknown symbol.
        /// </summary>
        public static InstrumentInfo GetInstrumentInfo(string symbol)
        {
            Instrument instrument = StandInState.Current.Instrument(symbol);
            return instrument == null ? new InstrumentInfo() : new InstrumentInfo { TickSize = instrument.TickSize, PointValue = instrument.PointValue, Currency = instrument.Currency };
        }

        /// <summary>
        /// A price scaled by 10^10 as text with the decimals of the symbol's tick size (all the
        /// decimals it has for an unknown symbol); long.MinValue, no value, gives "".
        /// </summary>
        public static string ConvertToDisplay(string symbol, long value)
        {
            if (value == long.MinValue)
            {
                return "";
            }
            string tick = GetInstrumentInfo(symbol).TickSize;
            int point = tick.IndexOf('.');
            string format = tick == "" ? "0.##########" : "F" + (point < 0 ? 0 : tick.Length - point - 1);
            return ((decimal)value / Scale).ToString(format);
        }

        /// <summary>
        /// Display text back to the scaled price; text that is not a number gives 0.
        /// </summary>
        public static long ConvertToTrade(string symbol, string value)
        {
            decimal price;
            return decimal.TryParse(value, out price) ? (long)(price * Scale) : 0;
        }

        /// <summary>
        /// "symbol,name,tick size,point value,currency" for each instrument whose symbol starts
        /// with the one given; only the symbol file is known.
        /// </summary>
        public static List<string> SymbolLookup(int fileId, string symbol)
        {
            if (fileId != (int)TCoreService.Define.FILE_ID.File_Symbol)
            {
                return new List<string>();
            }
            return StandInState.Current.Instruments.Where(i => i.Symbol.StartsWith(symbol)).Select(i => string.Join(",", i.Symbol, i.Name, i.TickSize, i.PointValue, i.Currency)).ToList();
        }

        /// <summary>
        /// The short form shown for a symbol: its parts after the exchange, e.g.
        /// "TC.F.CME.6A.202612" shows "6A 202612".
        /// </summary>
        public static string GetProductShowName(string symbol)
        {
            string[] parts = symbol.Split('.');
            return parts.Length < 4 ? symbol : string.Join(" ", parts.Skip(3));
        }

        public static string GetOrderTypeText(int orderType)
        {
            switch (orderType)
            {
                case 1: return "Market";
                case 2: return "Limit";
                case 3: return "Stop";
                case 4: return "Stop Limit";
                case 5: return "Trailing Stop";
                case 6: return "Trailing Stop Limit";
                case 7: return "MIT";
                case 8: return "LIT";
            }
            return orderType.ToString();
        }
    }

    public static class Trade
    {
        public static string GetExecTypeText(int execType)
        {
            switch (execType)
            {
                case 0: return "New";
                case 1: return "Cancel Pending";
                case 2: return "Amended";
                case 3: return "Filled";
                case 4: return "Partially Filled";
                case 5: return "Cancelled";
                case 6: return "Partial Fill Cancelled";
                case 7: return "Fully Filled";
                case 8: return "Exercise Declared";
                case 9: return "Exercise Failed";
                case 10: return "Exercise Abandoned";
                case 11: return "Cancel Failed";
                case 12: return "Amend Failed";
                case 20: return "Quote Request";
            }
            return "";
        }
    }

    public class ctlTCoreAPI
    {
        public enum LoginStatusEnum { LoginIniOK }
    }
}
