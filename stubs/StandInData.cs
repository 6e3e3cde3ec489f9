// Part of the stand-ins for the trading and quote services: the in-memory state that the trade
// API, the quote API and the TCoreAPI helpers answer from. It is read once from the data file
// that CTCTradeAPIEx.DataFile names (standin-data.json beside the program by default).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TCTradeWrapperAPILib;

namespace StandIns
{
    /// <summary>
    /// A tradable symbol. Symbols read "TC.&lt;S|F|O&gt;.exchange.product[.month...]". Every
    /// other field of an instrument's entry (Exchange, Security, Month, EndDate, CallPut,
    /// StrikePrice) is static quote data; Underlying names an option's future.
    /// </summary>
    internal class Instrument
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string TickSize { get; set; }
        public string PointValue { get; set; }
        public string Currency { get; set; }
        public string Underlying { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> QuoteFields { get; set; } = new Dictionary<string, JToken>();
    }

    internal class StandInState
    {
        private static readonly object loadLock = new object();
        private static StandInState current;

        public List<Instrument> Instruments { get; set; } = new List<Instrument>();
        public List<ADIAccount> Accounts { get; set; } = new List<ADIAccount>();
        public List<ADIAccount> GroupAccounts { get; set; } = new List<ADIAccount>();
        public List<ADIMargin> Margins { get; set; } = new List<ADIMargin>();
        public List<ADIPosition> Positions { get; set; } = new List<ADIPosition>();
        public List<RPTExecutionReport> Reports { get; set; } = new List<RPTExecutionReport>();
        public List<RptFilledOrder> Fills { get; set; } = new List<RptFilledOrder>();
        public List<ADIExerciseStatus> ExerciseStatuses { get; set; } = new List<ADIExerciseStatus>();
        public List<ADIFutureClosedPosition> ClosedPositions { get; set; } = new List<ADIFutureClosedPosition>();
        /// <summary>
        /// The latest quote of each symbol: prices scaled by 10^10, and TheoVal for options.
        /// </summary>
        public List<JObject> Quotes { get; set; } = new List<JObject>();

        public static StandInState Current
        {
            get
            {
                lock (loadLock)
                {
                    if (current == null)
                    {
                        current = JsonConvert.DeserializeObject<StandInState>(File.ReadAllText(CTCTradeAPIEx.DataFile));
                    }
                    return current;
                }
            }
        }

        public Instrument Instrument(string symbol)
        {
            return Instruments.FirstOrDefault(i => i.Symbol == symbol);
        }
    }
}
