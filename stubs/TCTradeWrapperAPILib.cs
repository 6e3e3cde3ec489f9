// Stand-in for TCTradeWrapperAPILib, the wrapper of the broker's trading service. The service
// can't be had here, so CTCTradeAPIEx is an in-memory service: it reads its starting state from
// the data file (see StandInData.cs), answers the module's queries from that state on its own
// thread, and changes the state when the module cancels, amends or exercises. The row classes
// are plain property bags; named items are read with GetItemData.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using I4Framework;
using Newtonsoft.Json;
using StandIns;

namespace TCTradeWrapperAPILib
{
    public static class TC_TRADE_TYPE
    {
        public const int TC_TRD_SIDE_BUY = 1;
        public const int TC_TRD_SIDE_SELL = 2;
    }

    /// <summary>
    /// Order type codes of the reports. 5 and 6 are the trailing types.
    /// </summary>
    public static class EnumOrderType
    {
        public const int Market = 1;
        public const int Limit = 2;
        public const int StopMarket = 3;
        public const int StopLimit = 4;
        public const int MIT = 7;
        public const int LIT = 8;
    }

    public enum PriceType { PT_MARKET = 1, PT_LIMIT = 2, PT_STOP = 3, PT_LIMIT_STOP = 4, PT_CONTINGENT = 7 }

    public enum EnumReplaceFlag { Price, Volume, Both }

    public static class AP3
    {
        public enum ReportTarget { RT_REQUEST_REPORT_ID = 0, RT_REQUEST_FILLED_ORDER = 1 }
    }

    /// <summary>
    /// Named items of a row; an item that is not there reads as "".
    /// </summary>
    public class ItemRow
    {
        public Dictionary<string, string> Items { get; set; } = new Dictionary<string, string>();

        public string GetItemData(string name)
        {
            string value;
            return Items.TryGetValue(name, out value) ? value : "";
        }
    }

    public class ADIAccount : ItemRow
    {
        public string BrokerID { get; set; }
        public string Account { get; set; }
        public string AccountName { get; set; }
        public string AccountType { get; set; }
        public string LoginID { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// A group's sub-accounts, each "BrokerID:Account".
        /// </summary>
        public List<string> SubAccounts { get; set; } = new List<string>();

        public string GetStringItem(string name) { return GetItemData(name); }
        public int GetSubAccountCount() { return SubAccounts.Count; }
        public string GetSubAccountData(int index) { return SubAccounts[index]; }
    }

    /// <summary>
    /// One currency of an account's margin; amounts are scaled by 10^6.
    /// </summary>
    public class ADIMargin : ItemRow
    {
        public string BrokerID { get; set; }
        public string Account { get; set; }
        public string AccountName { get; set; }
        public string LoginID { get; set; }
        public string CurrencyToSystem { get; set; }
        public string CurrencyToClient { get; set; }
        public long BeginningBalance { get; set; }
        public long PreCredit { get; set; }
        public long PreMortgage { get; set; }
        public long Mortgage { get; set; }
        public long Deposit { get; set; }
        public long Withdraw { get; set; }
        public long EndingBalance { get; set; }
        public long GrossPL { get; set; }
        public long CurrMargin { get; set; }
        public long FrozenMargin { get; set; }
        public long FrozenCommission { get; set; }
        public long OptionPremium { get; set; }
        public long FrozenCash { get; set; }
        public long Credit { get; set; }
        public long ExcessEquity { get; set; }
        public long ReserveBalance { get; set; }
        public long WithdrawQuota { get; set; }
        public long PreMargin { get; set; }
        public long CashIn { get; set; }
    }

    /// <summary>
    /// One position; prices and amounts are scaled by 10^10, TransactTime is HHmmss.
    /// </summary>
    public class ADIPosition
    {
        public string BrokerID { get; set; }
        public string Account { get; set; }
        public string AccountName { get; set; }
        public string Symbol { get; set; } = "";
        public string CallPut { get; set; } = "";
        public string CurrencyToSystem { get; set; }
        public int Side { get; set; }
        public int Quantity { get; set; }
        public int TQty { get; set; }
        public int SumLongQty { get; set; }
        public int SumShortQty { get; set; }
        public int TodayLongQty { get; set; }
        public int TodayShortQty { get; set; }
        public int YdLongQty { get; set; }
        public int YdShortQty { get; set; }
        public int TdBuyQty { get; set; }
        public int TdSellQty { get; set; }
        public int TdTotalQty { get; set; }
        public int FrozenAmount { get; set; }
        public int LongFrozen { get; set; }
        public int ShortFrozen { get; set; }
        public int OpenVolume { get; set; }
        public int CloseVolume { get; set; }
        public int StrikeFrozen { get; set; }
        public int AbandonFrozen { get; set; }
        public int CombPosition { get; set; }
        public int CombLongFrozen { get; set; }
        public int CombShortFrozen { get; set; }
        public int Covered { get; set; }
        public int WorkingLong { get; set; }
        public int WorkingShort { get; set; }
        public int Lock_ExecFrozen { get; set; }
        public int LongAvailable { get; set; }
        public int ShortAvailable { get; set; }
        public int TransactTime { get; set; }
        public long AvgPrice { get; set; }
        public long LongAvgPrice { get; set; }
        public long ShortAvgPrice { get; set; }
        public long UnrealizedPL { get; set; }
        public long UsedMargin { get; set; }
        public long Commission { get; set; }
        public long StrikePrice { get; set; }
        public long SettlementPrice { get; set; }
        public long PrevSettlementPrice { get; set; }
        public long LongFrozenAmount { get; set; }
        public long ShortFrozenAmount { get; set; }
        public long PositionCost { get; set; }
        public long OpenCost { get; set; }
        public long OpenAmount { get; set; }
        public long CloseAmount { get; set; }
        public long CloseProfitByDate { get; set; }
        public long CloseProfitByTrade { get; set; }
        public long PreMargin { get; set; }
        public long FrozenCash { get; set; }
        public long CashIn { get; set; }
        public long StrikeFrozenAmount { get; set; }
    }

    /// <summary>
    /// An exercise declaration; every field is a named item.
    /// </summary>
    public class ADIExerciseStatus : ItemRow
    {
    }

    /// <summary>
    /// One closed futures position; dates are yyyyMMdd and times HHmmss (UTC).
    /// </summary>
    public class ADIFutureClosedPosition : ItemRow
    {
        public string BrokerID { get; set; }
        public string BrokerName { get; set; }
        public string Account { get; set; }
        public string AccountName { get; set; }
        public string Symbol { get; set; } = "";
        public string OrderID { get; set; }
        public string OrgOrderID { get; set; }
        public int Side { get; set; }
        public int CloseQuantity { get; set; }
        public int TradingDay { get; set; }
        public int OpenDate { get; set; }
        public int TransactDate { get; set; }
        public int TransactTime { get; set; }
        public long OpenPrice { get; set; }
        public long ClosePrice { get; set; }
        public long Fee { get; set; }
        public long Tax { get; set; }
        public long CloseProfitByDate { get; set; }
        public long CloseProfitByTrade { get; set; }
    }

    /// <summary>
    /// An order's latest report. ExecType codes are listed in ToggleButtons.SendMessageToUC2.
    /// </summary>
    public class RPTExecutionReport : ItemRow
    {
        public string ReportID { get; set; }
        public string OrderID { get; set; }
        public string BrokerID { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; } = "";
        public string CallPut { get; set; } = "";
        public string Group { get; set; } = "";
        public string UserKey1 { get; set; }
        public string ExecTypeText { get; set; }
        public int ExecType { get; set; }
        public int Side { get; set; }
        public int PositionEffect { get; set; }
        public int OrderType { get; set; }
        public int TimeInForce { get; set; }
        public int OrderQty { get; set; }
        public int CumQty { get; set; }
        public int LeavesQty { get; set; }
        public int TransactDate { get; set; }
        public int TransactTime { get; set; }
        public long Price { get; set; }
        public long StopPrice { get; set; }
        public long AvgPrice { get; set; }
        public long StrikePrice { get; set; }
        public long TrailingAmount { get; set; }
        public List<string> SubOrders { get; set; } = new List<string>();
        public List<string> Fills { get; set; } = new List<string>();

        [JsonIgnore]
        public int SubOrdersCount { get { return SubOrders.Count; } }
        [JsonIgnore]
        public int FilledOrdersCount { get { return Fills.Count; } }

        public string GetSubOrderReportID(int index) { return SubOrders[index]; }
        public string GetFilledOrderReportID(int index) { return Fills[index]; }
    }

    public class RPTReports
    {
        public List<string> ReportIDs { get; set; } = new List<string>();

        [JsonIgnore]
        public int Count { get { return ReportIDs.Count; } }

        public string GetReportID(int index) { return ReportIDs[index]; }
    }

    public class RptFilledOrder : ItemRow
    {
        public string ReportID { get; set; }
        public string OrderID { get; set; }
        public string Symbol { get; set; } = "";
        public string CallPut { get; set; } = "";
        public string UserKey1 { get; set; }
        public int Side { get; set; }
        public int PositionEffect { get; set; }
        public int MatchedQty { get; set; }
        public int TransactDate { get; set; }
        public int TransactTime { get; set; }
        public long MatchedPrice { get; set; }
        public long StrikePrice { get; set; }
    }

    public interface NOPReplaceOrder
    {
        int ReplaceExecType { get; set; }
        string ReportID { get; set; }
        /// <summary>
        /// The quantity to take off the order.
        /// </summary>
        int OrderQty { get; set; }
        long Price { get; set; }
        long StopPrice { get; set; }
    }

    public class NOPReplaceOrderClass : NOPReplaceOrder
    {
        public int ReplaceExecType { get; set; }
        public string ReportID { get; set; }
        public int OrderQty { get; set; }
        public long Price { get; set; }
        public long StopPrice { get; set; }
    }

    public class CTCTradeAPIEx
    {
        public const int ACCOUNT_DATA_TYPE_ACCOUNT = 1;
        public const int ACCOUNT_DATA_TYPE_GROUP_ACCOUNT = 2;
        public const int ACCOUNT_DATA_TYPE_MARGIN = 3;
        public const int ACCOUNT_DATA_TYPE_POSITION = 4;
        public const int ACCOUNT_DATA_TYPE_REALTIME_POSITION = 5;
        public const int ACCOUNT_DATA_TYPE_EXERCISE_STATUS = 6;
        public const int ACCOUNT_DATA_TYPE_FUTURE_CLOSED = 7;

        /// <summary>
        /// The data file that the stand-ins start from; by default the copy beside the program.
        /// The host sets it before the first query.
        /// </summary>
        public static string DataFile { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "standin-data.json");

        public event Action OnInstrumentInfoUpdate;
        public event Action<int, string, int> OnAccountUpdate;
        public event Action<string> OnExecutionReport;
        public event Action OnReportReset;
        public event Action<string> OnExecTCReport;

        /// <summary>
        /// Rows of the last answer per data type and account mask, kept as JSON so that every
        /// GetAccountData call hands out its own copy.
        /// </summary>
        private readonly Dictionary<string, List<string>> answers = new Dictionary<string, List<string>>();
        private Task callbacks = Task.CompletedTask;
        private bool loggedIn;

        private static StandInState State { get { return StandInState.Current; } }

        /// <summary>
        /// Answers on the service's callback thread, in the order the queries came. Margin and
        /// position queries for an account that the service doesn't know fail with -200.
        /// </summary>
        public int QueryAccountData(int dataType, string brokerID, string account)
        {
            Post(() =>
            {
                if (dataType == ACCOUNT_DATA_TYPE_ACCOUNT || dataType == ACCOUNT_DATA_TYPE_GROUP_ACCOUNT)
                {
                    Answer(dataType, brokerID, account);
                    if (dataType == ACCOUNT_DATA_TYPE_ACCOUNT && !loggedIn)
                    {
                        loggedIn = true;
                        Login();
                    }
                }
                else if (!State.Accounts.Any(a => a.BrokerID == brokerID && a.Account == account))
                {
                    OnAccountUpdate?.Invoke(dataType, brokerID + "-" + account, -200);
                }
                else
                {
                    Answer(dataType, brokerID, account);
                    if (dataType == ACCOUNT_DATA_TYPE_POSITION)
                    {
                        // A live feed's first snapshot follows the position reply.
                        Answer(ACCOUNT_DATA_TYPE_REALTIME_POSITION, brokerID, account);
                    }
                }
            });
            return 0;
        }

        /// <summary>
        /// What a login pushes: the instrument list, the report history, and each account's
        /// exercise statuses and closed positions.
        /// </summary>
        private void Login()
        {
            OnInstrumentInfoUpdate?.Invoke();
            OnReportReset?.Invoke();
            foreach (ADIAccount acc in State.Accounts)
            {
                Answer(ACCOUNT_DATA_TYPE_EXERCISE_STATUS, acc.BrokerID, acc.Account);
                Answer(ACCOUNT_DATA_TYPE_FUTURE_CLOSED, acc.BrokerID, acc.Account);
            }
        }

        /// <summary>
        /// Keeps the rows of one answer and raises OnAccountUpdate. The account lists are not
        /// per account, so their mask is "".
        /// </summary>
        private void Answer(int dataType, string brokerID, string account)
        {
            bool accountList = dataType == ACCOUNT_DATA_TYPE_ACCOUNT || dataType == ACCOUNT_DATA_TYPE_GROUP_ACCOUNT;
            string mask = accountList ? "" : brokerID + "-" + account;
            List<string> rows;
            lock (State)
            {
                rows = Rows(dataType, brokerID, account).Select(r => JsonConvert.SerializeObject(r)).ToList();
            }
            lock (answers)
            {
                answers[dataType + "|" + mask] = rows;
            }
            OnAccountUpdate?.Invoke(dataType, mask, rows.Count);
        }

        private static IEnumerable<object> Rows(int dataType, string brokerID, string account)
        {
            switch (dataType)
            {
                case ACCOUNT_DATA_TYPE_ACCOUNT:
                    return State.Accounts;
                case ACCOUNT_DATA_TYPE_GROUP_ACCOUNT:
                    return State.GroupAccounts;
                case ACCOUNT_DATA_TYPE_MARGIN:
                    return State.Margins.Where(r => r.BrokerID == brokerID && r.Account == account);
                case ACCOUNT_DATA_TYPE_POSITION:
                case ACCOUNT_DATA_TYPE_REALTIME_POSITION:
                    return State.Positions.Where(r => r.BrokerID == brokerID && r.Account == account);
                case ACCOUNT_DATA_TYPE_EXERCISE_STATUS:
                    return State.ExerciseStatuses.Where(r => r.GetItemData("BrokerID") == brokerID && r.GetItemData("Account") == account);
                case ACCOUNT_DATA_TYPE_FUTURE_CLOSED:
                    return State.ClosedPositions.Where(r => r.BrokerID == brokerID && r.Account == account);
            }
            return new object[0];
        }

        /// <summary>
        /// Copies row index of the last answer for this data type and mask into outData; returns
        /// 1, or 0 when there is no such row.
        /// </summary>
        public int GetAccountData(int dataType, int index, string accMask, object outData)
        {
            List<string> rows;
            lock (answers)
            {
                if (!answers.TryGetValue(dataType + "|" + accMask, out rows) || index >= rows.Count)
                {
                    return 0;
                }
            }
            JsonConvert.PopulateObject(rows[index], outData);
            return 1;
        }

        /// <summary>
        /// Target 0 (RT_REQUEST_REPORT_ID) fills an RPTExecutionReport by id, 3 fills RPTReports
        /// with every report id, RT_REQUEST_FILLED_ORDER fills an RptFilledOrder. Returns 1 when
        /// found, else 0.
        /// </summary>
        public int GetReportData(int target, string reportID, object outReport)
        {
            object found = null;
            lock (State)
            {
                if (target == 3)
                {
                    found = new RPTReports { ReportIDs = State.Reports.Select(r => r.ReportID).ToList() };
                }
                else if (target == (int)AP3.ReportTarget.RT_REQUEST_REPORT_ID)
                {
                    found = Report(reportID);
                }
                else if (target == (int)AP3.ReportTarget.RT_REQUEST_FILLED_ORDER)
                {
                    found = State.Fills.FirstOrDefault(f => f.ReportID == reportID);
                }
                if (found == null)
                {
                    return 0;
                }
                JsonConvert.PopulateObject(JsonConvert.SerializeObject(found), outReport);
            }
            return 1;
        }

        /// <summary>
        /// A working order (one with quantity left) becomes cancelled, 5, or 6 when part of it
        /// was filled; any other order gets 11, cancel failed. Both come back through
        /// OnExecutionReport. Returns 1 when cancelled, -1 for an unknown report, -2 on failure.
        /// </summary>
        public int CancelOrder(string reportID, string reason)
        {
            int result;
            lock (State)
            {
                RPTExecutionReport report = Report(reportID);
                if (report == null)
                {
                    return -1;
                }
                if (report.LeavesQty > 0)
                {
                    report.ExecType = report.CumQty > 0 ? 6 : 5;
                    report.LeavesQty = 0;
                    report.ExecTypeText = "";
                    result = 1;
                }
                else
                {
                    report.ExecType = 11;
                    report.ExecTypeText = "Cancel failed [The order is not working]";
                    result = -2;
                }
                Stamp(report);
            }
            Post(() => OnExecutionReport?.Invoke(reportID));
            return result;
        }

        /// <summary>
        /// Amends a working order: Volume and Both take OrderQty off it, Price and Both set a
        /// non-zero Price, and a non-zero StopPrice is always set; the report becomes 2. An order
        /// that is not working, or that would go below zero, gets 12, amend failed. Returns 1 on
        /// success, -1 for an unknown report, -2 on failure.
        /// </summary>
        public int ReplaceOrder(NOPReplaceOrder order)
        {
            int result;
            lock (State)
            {
                RPTExecutionReport report = Report(order.ReportID);
                if (report == null)
                {
                    return -1;
                }
                bool volume = order.ReplaceExecType == (int)EnumReplaceFlag.Volume || order.ReplaceExecType == (int)EnumReplaceFlag.Both;
                bool price = order.ReplaceExecType == (int)EnumReplaceFlag.Price || order.ReplaceExecType == (int)EnumReplaceFlag.Both;
                int takeOff = volume ? order.OrderQty : 0;
                if (report.LeavesQty <= 0 || report.LeavesQty - takeOff < 0)
                {
                    report.ExecType = 12;
                    report.ExecTypeText = "Amend failed [The quantity left can't go below zero]";
                    result = -2;
                }
                else
                {
                    report.LeavesQty -= takeOff;
                    report.OrderQty -= takeOff;
                    if (price && order.Price != 0)
                    {
                        report.Price = order.Price;
                    }
                    if (order.StopPrice != 0)
                    {
                        report.StopPrice = order.StopPrice;
                    }
                    report.ExecType = 2;
                    report.ExecTypeText = "";
                    result = 1;
                }
                Stamp(report);
            }
            Post(() => OnExecutionReport?.Invoke(order.ReportID));
            return result;
        }

        /// <summary>
        /// Only "ExecEtfOptExercise" is served: ACTIONTYPE 1 declares an exercise, 2 gives one up,
        /// 3 cancels the declaration whose ExecOrderSysID is ID. The account's exercise statuses
        /// are pushed again afterwards. Returns 1, or -1 when the request can't be carried out.
        /// </summary>
        public int GeneralQuery(int type, string queryName, string queryParams, int count, string brokerAccount)
        {
            Dictionary<string, string> param = queryParams.Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
            string[] ba = brokerAccount.Split(':');
            string action;
            if (queryName != "ExecEtfOptExercise" || ba.Length < 2 || !param.TryGetValue("ACTIONTYPE", out action))
            {
                return -1;
            }
            lock (State)
            {
                ADIAccount acc = State.Accounts.FirstOrDefault(a => a.BrokerID == ba[0] && a.Account == ba[1]);
                if (acc == null)
                {
                    return -1;
                }
                DateTime now = DateTime.Now;
                if (action == "3")
                {
                    string id;
                    param.TryGetValue("ID", out id);
                    ADIExerciseStatus row = State.ExerciseStatuses.FirstOrDefault(e => e.GetItemData("BrokerID") == acc.BrokerID && e.GetItemData("Account") == acc.Account && e.GetItemData("ExecOrderSysID") == id);
                    if (row == null || row.GetItemData("ExecStatus") == "-1")
                    {
                        return -1;
                    }
                    row.Items["ExecStatus"] = "-1";
                    row.Items["CancelTime"] = now.ToString("HH:mm:ss");
                }
                else if (action == "1" || action == "2")
                {
                    ADIExerciseStatus row = new ADIExerciseStatus();
                    row.Items["LoginID"] = acc.LoginID;
                    row.Items["BrokerID"] = acc.BrokerID;
                    row.Items["Account"] = acc.Account;
                    row.Items["AccountName"] = acc.AccountName;
                    row.Items["Symbol"] = param.ContainsKey("SYMBOL") ? param["SYMBOL"] : "";
                    row.Items["Volume"] = param.ContainsKey("VOLUME") ? param["VOLUME"] : "";
                    row.Items["ActionType"] = action;
                    row.Items["ExecOrderSysID"] = "EX" + (State.ExerciseStatuses.Count + 1).ToString("D6");
                    row.Items["ExecStatus"] = "0";
                    row.Items["TradingDay"] = now.ToString("yyyyMMdd");
                    row.Items["InsertDate"] = now.ToString("yyyyMMdd");
                    row.Items["InsertTime"] = now.ToString("HHmmss");
                    State.ExerciseStatuses.Add(row);
                }
                else
                {
                    return -1;
                }
            }
            Post(() => Answer(ACCOUNT_DATA_TYPE_EXERCISE_STATUS, ba[0], ba[1]));
            return 1;
        }

        /// <summary>
        /// Code 31 dumps the service's state to the log and into result; other codes are unknown.
        /// </summary>
        public int DoSomething(int code, int arg, string text, ref object result)
        {
            if (code != 31)
            {
                return -1;
            }
            lock (State)
            {
                result = JsonConvert.SerializeObject(State, Formatting.Indented);
            }
            Func.SystemLogger(Define.LogStatus.Info, this, new[] { "[DoSomething] " + result });
            return 1;
        }

        private static RPTExecutionReport Report(string reportID)
        {
            return State.Reports.FirstOrDefault(r => r.ReportID == reportID);
        }

        /// <summary>
        /// Reports carry the UTC date and time of their last change.
        /// </summary>
        private static void Stamp(RPTExecutionReport report)
        {
            DateTime utc = DateTime.UtcNow;
            report.TransactDate = int.Parse(utc.ToString("yyyyMMdd"));
            report.TransactTime = int.Parse(utc.ToString("HHmmss"));
        }

        /// <summary>
        /// Queues a callback behind the earlier ones, as a connection's single callback thread
        /// would run them. A callback that throws is logged.
        /// </summary>
        private void Post(Action work)
        {
            lock (answers)
            {
                callbacks = callbacks.ContinueWith(t =>
                {
                    try
                    {
                        work();
                    }
                    catch (Exception ex)
                    {
                        Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                    }
                });
            }
        }
    }
}
