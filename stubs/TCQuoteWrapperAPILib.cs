// Stand-in for TCQuoteWrapperAPILib, the wrapper of the quote service. The service can't be had
// here: TCQuoteAPIEx answers from the stand-ins' data file (see StandInData.cs). It names the
// symbols, keeps the handlers subscribed to OnQuoteData, and sends each of them, about once a
// second, the latest quote of every quoted symbol and the theoretical value of every quoted option.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using I4Framework;
using Newtonsoft.Json.Linq;
using StandIns;

namespace TCQuoteWrapperAPILib
{
    public enum EN_DATA_TYPE { DT_QUOTE, DT_GREEKS }

    public enum EN_SECURITY_TYPE { ST_STOCK, ST_FUTURE, ST_OPTION }

    /// <summary>
    /// The limit colours, in the colour codes of Order.Common.getColorType.
    /// </summary>
    public enum EN_COLOR_TYPE { CT_UPPERLIMIT = 3, CT_LOWERLIMIT = 4 }

    /// <summary>
    /// Prices are scaled by 10^10; long.MinValue means no value.
    /// </summary>
    public class QuoteDataStock
    {
        public short Exchange { get; set; }
        public string Security { get; set; }
        public string Symbol { get; set; }
        public long TradingPrice { get; set; } = long.MinValue;
        public long ReferencePrice { get; set; } = long.MinValue;
        public long UpperLimitPrice { get; set; } = long.MinValue;
        public long LowerLimitPrice { get; set; } = long.MinValue;
        public long Bid { get; set; } = long.MinValue;
        public long Ask { get; set; } = long.MinValue;
        public long Change { get; set; } = long.MinValue;
        public int BidVolume { get; set; }
        public int AskVolume { get; set; }
    }

    public class QuoteDataFuture : QuoteDataStock
    {
        public string Month { get; set; }
        /// <summary>
        /// yyyyMMdd, 0 for none.
        /// </summary>
        public int EndDate { get; set; }
        public long SettlementPrice { get; set; } = long.MinValue;
    }

    public class QuoteDataOption : QuoteDataFuture
    {
        public string CallPut { get; set; } = "";
        public long StrikePrice { get; set; } = long.MinValue;
        /// <summary>
        /// The underlying future's trading price.
        /// </summary>
        public long Future { get; set; } = long.MinValue;
    }

    public class OptionGreeks
    {
        public string Symbol { get; set; }
        public long TheoVal { get; set; } = long.MinValue;
    }

    public interface ITCQuoteAPIEx
    {
        string GetSymbolName(string symbol);
    }

    public class TCQuoteAPIEx : ITCQuoteAPIEx
    {
        private readonly List<Action<int, int, object>> handlers = new List<Action<int, int, object>>();
        private Timer feed;

        /// <summary>
        /// The subscribed handlers get the quotes on the feed's thread, from the first
        /// subscription on, once a second.
        /// </summary>
        public event Action<int, int, object> OnQuoteData
        {
            add
            {
                lock (handlers)
                {
                    handlers.Add(value);
                    if (feed == null)
                    {
                        feed = new Timer(_ => SendToHandlers());
                        feed.Change(0, Timeout.Infinite);
                    }
                }
            }
            remove { lock (handlers) { handlers.Remove(value); } }
        }

        public event Action<int, int, string> OnCommandMsg;

        /// <summary>
        /// The instrument's name, or "" for an unknown symbol.
        /// </summary>
        public string GetSymbolName(string symbol)
        {
            Instrument instrument = StandInState.Current.Instrument(symbol);
            return instrument == null ? "" : instrument.Name;
        }

        /// <summary>
        /// The next round starts a second after this one ends, so rounds never overlap. A round
        /// that throws is logged.
        /// </summary>
        private void SendToHandlers()
        {
            try
            {
                List<Action<int, int, object>> current;
                lock (handlers)
                {
                    current = handlers.ToList();
                }
                foreach (Action<int, int, object> handler in current)
                {
                    SendQuotes(handler);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            feed.Change(1000, Timeout.Infinite);
        }

        private static void SendQuotes(Action<int, int, object> handler)
        {
            StandInState state = StandInState.Current;
            foreach (JObject quote in state.Quotes)
            {
                string symbol = (string)quote["Symbol"];
                Instrument instrument = state.Instrument(symbol);
                JObject data = instrument == null ? new JObject() : new JObject(instrument.QuoteFields.Select(f => new JProperty(f.Key, f.Value)));
                data.Merge(quote);
                if (symbol.StartsWith("TC.O."))
                {
                    JObject future = instrument == null ? null : state.Quotes.FirstOrDefault(q => (string)q["Symbol"] == instrument.Underlying);
                    if (future != null)
                    {
                        data["Future"] = future["TradingPrice"];
                    }
                    handler((int)EN_SECURITY_TYPE.ST_OPTION, (int)EN_DATA_TYPE.DT_QUOTE, data.ToObject<QuoteDataOption>());
                    handler((int)EN_SECURITY_TYPE.ST_OPTION, (int)EN_DATA_TYPE.DT_GREEKS, data.ToObject<OptionGreeks>());
                }
                else if (symbol.StartsWith("TC.F."))
                {
                    handler((int)EN_SECURITY_TYPE.ST_FUTURE, (int)EN_DATA_TYPE.DT_QUOTE, data.ToObject<QuoteDataFuture>());
                }
                else
                {
                    handler((int)EN_SECURITY_TYPE.ST_STOCK, (int)EN_DATA_TYPE.DT_QUOTE, data.ToObject<QuoteDataStock>());
                }
            }
        }
    }
}
