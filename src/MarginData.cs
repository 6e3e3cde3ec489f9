/*
 * Holds one trading account's funds and margin figures as display strings that notify bound views
 * on change. Five setters rerun CalcDynamic when their value changes: EndingBalance, GrossPL,
 * GrossOptionPL, OpenTradeEquity and Commission. CalcDynamic parses these five values, writes
 * their net sum to Dynamic, then calls UpdateRisk, which writes Risk as CurrMargin divided by
 * Dynamic in percent. The CurrMargin setter reruns only UpdateRisk. The constructor fills fields
 * directly, so Dynamic and Risk stay null until one of those setters changes a value. Each setter
 * returns early on an unchanged value, which also suppresses recalculation.
 */
using System;
using I4Framework;

namespace Order
{
    /// <summary>
    /// Money amounts are held only as strings; numeric values exist only briefly inside CalcDynamic
    /// and UpdateRisk.
    /// </summary>
    public class MarginData: System.ComponentModel.INotifyPropertyChanged
    {
        // 保證金訊息欄位
        private string _AccountName;
        private string _LoginID;
        private string _BrokerID;
        private string _Account;
        private string _BeginningBalance; // 期初結存
        private string _PreCredit; // 上期信用額度
        private string _PreMortgage; // 上期質押金額
        private string _Mortgage; // 質押金額
        private string _Deposit; // 出金金額
        private string _Withdraw; // 入金金額
        private string _EndingBalance; // 期末結存
        private string _GrossPL; // 逐日盯市平倉盈虧
        private string _GrossOptionPL; // 選擇權逐日盈虧
        private string _OpenTradeEquity; // 逐筆對沖平倉盈虧
        private string _Commission; // 手續費
        private string _CurrMargin; // 動態保證金
        private string _FrozenMargin; // 凍結保證金
        private string _FrozenCommission; // 凍結手續費
        private string _OptionPremium; // 權利金收支
        private string _FrozenCash; // 凍結金額
        private string _Credit; // 信用額度
        private string _ExcessEquity; // 追加保證金
        private string _ReserveBalance; // 保留餘額
        private string _WithdrawQuota; // 可出金金額
        private string _PreMargin; // 上日保證金

        /// <summary>
        /// Holds EndingBalance + GrossPL + GrossOptionPL + OpenTradeEquity − Commission, formatted
        /// with "N"; null until CalcDynamic first runs.
        /// </summary>
        private string _Dynamic;
        /// <summary>
        /// Holds CurrMargin over Dynamic as percentage text such as "24.39%"; null until UpdateRisk
        /// first runs.
        /// </summary>
        private string _Risk; // 風險度

        /// <summary>
        /// Stored and exposed only; no calculation in this class converts amounts with it.
        /// </summary>
        private string _CurrencyToClient; // 幣別；可用來換算台幣的匯率

        /// <summary>
        /// Not a constructor parameter; the constructor sets it to "" so it starts empty rather
        /// than null.
        /// </summary>
        private string _AccountType;
        private string _CashIn;
        /// <summary>
        /// The constructor never sets it, so it starts false.
        /// </summary>
        private bool _ChkStatus;

        /// <summary>
        /// Raised by Notify from every public setter except those of RowTitle and AccountString,
        /// which ignore writes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 欄位值變更通知
        /// </summary>
        /// <param name="propName"></param>
        protected void Notify(string propName)
        {
            // Skipped when nothing is subscribed, since the event field is then null.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
        /// <summary>
        /// 建構保證金資料
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="loginID"></param>
        /// <param name="brokerID"></param>
        /// <param name="account"></param>
        /// <param name="beginningBalance"></param>
        /// <param name="preCredit"></param>
        /// <param name="preMortgage"></param>
        /// <param name="mortgage"></param>
        /// <param name="deposit"></param>
        /// <param name="withdraw"></param>
        /// <param name="endingBalance"></param>
        /// <param name="grossPL"></param>
        /// <param name="grossOptionPL"></param>
        /// <param name="openTradeEquity"></param>
        /// <param name="commission"></param>
        /// <param name="currMargin"></param>
        /// <param name="frozenMargin"></param>
        /// <param name="frozenCommission"></param>
        /// <param name="optionPremium"></param>
        /// <param name="frozenCash"></param>
        /// <param name="credit"></param>
        /// <param name="excessEquity"></param>
        /// <param name="reserveBalance"></param>
        /// <param name="withdrawQuota"></param>
        /// <param name="preMargin"></param>
        /// <param name="currencytoclient"></param>
        /// <param name="cashIn"></param>
        public MarginData(string accountName, string loginID, string brokerID, string account,
            string beginningBalance = "", string preCredit = "", string preMortgage = "",
            string mortgage = "", string deposit = "",
            string withdraw = "", string endingBalance = "", string grossPL = "",
            string grossOptionPL = "", string openTradeEquity = "", string commission = "",
            string currMargin = "", string frozenMargin = "",
            string frozenCommission = "", string optionPremium = "", string frozenCash = "",
            string credit = "", string excessEquity = "", string reserveBalance = "", string withdrawQuota = "",
            string preMargin = "",
            string currencytoclient = "",
            string cashIn = "")
        {
            // Fields are written directly instead of through the setters, so construction raises
            // no PropertyChanged and never runs CalcDynamic. Dynamic and Risk therefore stay null
            // even when every input is supplied, until a later setter call changes one. Omitted
            // amounts default to "", which the calculations read as 0.
            this._AccountName = accountName;
            this._LoginID = loginID;
            this._BrokerID = brokerID;
            this._Account = account;
            this._BeginningBalance = beginningBalance;
            this._PreCredit = preCredit;
            this._PreMortgage = preMortgage;
            this._Mortgage = mortgage;
            this._Deposit = deposit;
            this._Withdraw = withdraw;
            this._EndingBalance = endingBalance;
            this._GrossPL = grossPL;
            this._GrossOptionPL = grossOptionPL;
            this._OpenTradeEquity = openTradeEquity;
            this._Commission = commission;
            this._CurrMargin = currMargin;
            this._FrozenMargin = frozenMargin;
            this._FrozenCommission = frozenCommission;
            this._OptionPremium = optionPremium;
            this._FrozenCash = frozenCash;
            this._Credit = credit;
            this._ExcessEquity = excessEquity;
            this._ReserveBalance = reserveBalance;
            this._WithdrawQuota = withdrawQuota;
            this._PreMargin = preMargin;
            this._CurrencyToClient = currencytoclient;
            this._CashIn = cashIn;//入金
            this._AccountType = "";


        }
        /// <summary>
        /// 計算動態權益
        /// </summary>
        private void CalcDynamic()
        {
            // Any exception, such as an overflow when the sum exceeds the decimal range, is logged
            // and swallowed, leaving Dynamic and Risk at their previous values.
            try
            {
                decimal EndingBalance = 0;
                // TryParse sets the out value to 0 on failure, so null, "" or non-numeric text
                // counts as 0 instead of aborting the sum. Parsing follows the current culture.
                decimal.TryParse(this.EndingBalance, out EndingBalance);
                decimal GrossPL = 0;
                decimal.TryParse(this.GrossPL, out GrossPL);
                decimal GrossOptionPL = 0;
                decimal.TryParse(this.GrossOptionPL, out GrossOptionPL);
                decimal OpenTradeEquity = 0;
                decimal.TryParse(this.OpenTradeEquity, out OpenTradeEquity);
                decimal Commission = 0;
                decimal.TryParse(this.Commission, out Commission);
                // Example: EndingBalance "10000", GrossPL "500", GrossOptionPL "", OpenTradeEquity
                // "-200" and Commission "50" give 10000 + 500 + 0 − 200 − 50 = 10250. Commission
                // is the only input subtracted.
                decimal Dynamic = EndingBalance + GrossPL + GrossOptionPL + OpenTradeEquity - Commission;
                // "N" uses the current culture's group separator and decimal digits, so 10250
                // becomes text like "10,250.00". Assigning through the property raises
                // PropertyChanged only if the text changed.
                this.Dynamic = Dynamic.ToString("N");
                // Must follow the Dynamic assignment, because UpdateRisk reads the Dynamic
                // property rather than the local sum.
                this.UpdateRisk();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.SYS_ERROR, this, new string[] { ex.Message + System.Environment.NewLine + ex.StackTrace });
            }
        }
        /// <summary>
        /// 轉換為風險度
        /// </summary>
        private void UpdateRisk()
        {
            // Also called on its own from the CurrMargin setter, where it reuses whatever Dynamic
            // was last computed.
            try
            {
                decimal CurrMargin = 0;
                decimal.TryParse(this.CurrMargin, out CurrMargin);
                decimal dynamic = 0;
                // Reads back the "N"-formatted text; decimal.TryParse's default number style
                // accepts group separators, so "10,250.00" parses to 10250 under the same culture.
                // A Dynamic that is still null parses as 0.
                decimal.TryParse(this.Dynamic, out dynamic);
                decimal Risk = 0;
                // A zero or unparsable Dynamic leaves Risk at 0, giving "0.00%" instead of
                // dividing by zero.
                if (dynamic != 0)
                {
                    // The ratio is rounded to four places before scaling, so the percentage has at
                    // most two decimals. CurrMargin 2500 over Dynamic 10250 is 0.243902…, rounded
                    // to 0.2439, giving 24.39. Math.Round on decimal rounds midpoints to even by
                    // default.
                    Risk = Math.Round((CurrMargin / dynamic), 4) * 100;
                }
                // "F2" always shows two decimals, so 24.39 becomes "24.39%" and 0 becomes "0.00%";
                // a negative Dynamic yields a negative percentage.
                this.Risk = Risk.ToString("F2") + "%";
            }
            catch (Exception ex)
            {
                // Overflow from a very small Dynamic is logged here, and Risk keeps its previous
                // text.
                Func.SystemLogger(Define.LogStatus.SYS_ERROR, this, new string[] { ex.Message + System.Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// 行物件識別碼
        /// </summary>
        public string RowTitle { get { return ""; } set { } }

        /// <summary>
        /// 顯示用帳號
        /// </summary>
        public string AccountString { get { return this.Account; } set { } }

        /// <summary>
        /// 帳號名稱
        /// </summary>
        public string AccountName
        {
            get { return this._AccountName; }
            set
            {
                // Strings compare by value, so assigning identical text returns early without an
                // event. The same early return in the setters below stops unchanged data from
                // triggering recalculation.
                if (value == this._AccountName)
                    return;
                this._AccountName = value;
                this.Notify("AccountName");
                // Also raised so that views bound to AccountString refresh after a name change.
                this.Notify("AccountString");
            }
        }
        /// <summary>
        /// 登入帳號
        /// </summary>
        public string LoginID
        {
            get { return this._LoginID; }
            set
            {
                if (value == this._LoginID)
                    return;
                this._LoginID = value;
                this.Notify("LoginID");
            }
        }
        /// <summary>
        /// 經紀商代號
        /// </summary>
        public string BrokerID
        {
            get { return this._BrokerID; }
            set
            {
                if (value == this._BrokerID)
                    return;
                this._BrokerID = value;
                this.Notify("BrokerID");
            }
        }
        /// <summary>
        /// 交易帳號
        /// </summary>
        public string Account
        {
            get { return this._Account; }
            set
            {
                if (value == this._Account)
                    return;
                this._Account = value;
                this.Notify("Account");
                // AccountString returns Account directly, so it changes whenever Account does and
                // is notified here.
                this.Notify("AccountString");
            }
        }
        /// <summary>
        /// 期初結存(可出入金)
        /// </summary>
        public string BeginningBalance
        {
            get { return this._BeginningBalance; }
            set
            {
                if (value == this._BeginningBalance)
                    return;
                this._BeginningBalance = value;
                this.Notify("BeginningBalance");
            }
        }
        /// <summary>
        /// 上期信用額度
        /// </summary>
        public string PreCredit
        {
            get { return this._PreCredit; }
            set
            {
                if (value == this._PreCredit)
                    return;
                this._PreCredit = value;
                this.Notify("PreCredit");
            }
        }
        /// <summary>
        /// 上期質押金額
        /// </summary>
        public string PreMortgage
        {
            get { return this._PreMortgage; }
            set
            {
                if (value == this._PreMortgage)
                    return;
                this._PreMortgage = value;
                this.Notify("PreMortgage");
            }
        }
        /// <summary>
        /// 質押金額
        /// </summary>
        public string Mortgage
        {
            get { return this._Mortgage; }
            set
            {
                if (value == this._Mortgage)
                    return;
                this._Mortgage = value;
                this.Notify("Mortgage");
            }
        }
        /// <summary>
        /// 出金金額
        /// </summary>
        public string Deposit
        {
            get { return this._Deposit; }
            set
            {
                if (value == this._Deposit)
                    return;
                this._Deposit = value;
                this.Notify("Deposit");
            }
        }
        /// <summary>
        /// 入金金額
        /// </summary>
        public string Withdraw
        {
            get { return this._Withdraw; }
            set
            {
                if (value == this._Withdraw)
                    return;
                this._Withdraw = value;
                this.Notify("Withdraw");
            }
        }
        /// <summary>
        /// 期末結存(出金前)
        /// </summary>
        public string EndingBalance
        {
            get { return this._EndingBalance; }
            set
            {
                if (value == this._EndingBalance)
                    return;
                this._EndingBalance = value;
                this.Notify("EndingBalance");
                // Recalculates Dynamic, and through it Risk, from the new value. This only runs
                // when the text actually changed, because of the early return above.
                this.CalcDynamic();
            }
        }
        /// <summary>
        /// 逐日盯市平倉盈虧
        /// </summary>
        public string GrossPL
        {
            get { return this._GrossPL; }
            set
            {
                if (value == this._GrossPL)
                    return;
                this._GrossPL = value;
                this.Notify("GrossPL");
                // Same recalculation as EndingBalance; GrossPL is added into Dynamic.
                this.CalcDynamic();
            }
        }
        /// <summary>
        /// 選擇權逐日盈虧
        /// </summary>
        public string GrossOptionPL
        {
            get { return this._GrossOptionPL; }
            set
            {
                if (value == this._GrossOptionPL)
                    return;
                this._GrossOptionPL = value;
                this.Notify("GrossOptionPL");
                // GrossOptionPL is added into Dynamic, so a change reruns the full calculation.
                this.CalcDynamic();
            }
        }
        /// <summary>
        /// 逐筆對沖平倉盈虧
        /// </summary>
        public string OpenTradeEquity
        {
            get { return this._OpenTradeEquity; }
            set
            {
                if (value == this._OpenTradeEquity)
                    return;
                this._OpenTradeEquity = value;
                this.Notify("OpenTradeEquity");
                // OpenTradeEquity is added into Dynamic; a negative value lowers it.
                this.CalcDynamic();
            }
        }
        /// <summary>
        /// 手續費
        /// </summary>
        public string Commission
        {
            get { return this._Commission; }
            set
            {
                if (value == this._Commission)
                    return;
                this._Commission = value;
                this.Notify("Commission");
                // Commission is subtracted from Dynamic, so raising it lowers Dynamic and, for a
                // positive CurrMargin, raises Risk.
                this.CalcDynamic();
            }
        }
        /// <summary>
        /// 動態保證金
        /// </summary>
        public string CurrMargin
        {
            get { return this._CurrMargin; }
            set
            {
                if (value == this._CurrMargin)
                    return;
                this._CurrMargin = value;
                this.Notify("CurrMargin");
                // CurrMargin only affects Risk, so only UpdateRisk runs and Dynamic is not
                // recomputed.
                this.UpdateRisk();
            }
        }
        /// <summary>
        /// 凍結保證金
        /// </summary>
        public string FrozenMargin
        {
            get { return this._FrozenMargin; }
            set
            {
                // FrozenMargin and the properties after it up to PreMargin are stored for display
                // only; none of them feeds Dynamic or Risk.
                if (value == this._FrozenMargin)
                    return;
                this._FrozenMargin = value;
                this.Notify("FrozenMargin");
            }
        }
        /// <summary>
        /// 凍結手續費
        /// </summary>
        public string FrozenCommission
        {
            get { return this._FrozenCommission; }
            set
            {
                if (value == this._FrozenCommission)
                    return;
                this._FrozenCommission = value;
                this.Notify("FrozenCommission");
            }
        }
        /// <summary>
        /// 權利金收支
        /// </summary>
        public string OptionPremium
        {
            get { return this._OptionPremium; }
            set
            {
                if (value == this._OptionPremium)
                    return;
                this._OptionPremium = value;
                this.Notify("OptionPremium");
            }
        }
        /// <summary>
        /// 凍結金額
        /// </summary>
        public string FrozenCash
        {
            get { return this._FrozenCash; }
            set
            {
                if (value == this._FrozenCash)
                    return;
                this._FrozenCash = value;
                this.Notify("FrozenCash");
            }
        }
        /// <summary>
        /// 信用額度
        /// </summary>
        public string Credit
        {
            get { return this._Credit; }
            set
            {
                if (value == this._Credit)
                    return;
                this._Credit = value;
                this.Notify("Credit");
            }
        }
        /// <summary>
        /// 追加保證金
        /// </summary>
        public string ExcessEquity
        {
            get { return this._ExcessEquity; }
            set
            {
                if (value == this._ExcessEquity)
                    return;
                this._ExcessEquity = value;
                this.Notify("ExcessEquity");
            }
        }
        /// <summary>
        /// 保留餘額
        /// </summary>
        public string ReserveBalance
        {
            get { return this._ReserveBalance; }
            set
            {
                if (value == this._ReserveBalance)
                    return;
                this._ReserveBalance = value;
                this.Notify("ReserveBalance");
            }
        }
        /// <summary>
        /// 可出金金額
        /// </summary>
        public string WithdrawQuota
        {
            get { return this._WithdrawQuota; }
            set
            {
                if (value == this._WithdrawQuota)
                    return;
                this._WithdrawQuota = value;
                this.Notify("WithdrawQuota");
            }
        }
        /// <summary>
        /// 上日保證金
        /// </summary>
        public string PreMargin
        {
            get { return this._PreMargin; }
            set
            {
                if (value == this._PreMargin)
                    return;
                this._PreMargin = value;
                this.Notify("PreMargin");
            }
        }
        /// <summary>
        /// 動態權益
        /// </summary>
        public string Dynamic
        {
            get { return this._Dynamic; }
            set
            {
                // Normally written by CalcDynamic. A direct assignment does not rerun UpdateRisk,
                // so Risk keeps the old ratio until CurrMargin or one of the summed inputs
                // changes.
                if (value == this._Dynamic)
                    return;
                this._Dynamic = value;
                this.Notify("Dynamic");
            }
        }
        /// <summary>
        /// 風險度
        /// </summary>
        public string Risk
        {
            get { return this._Risk; }
            set
            {
                // Normally written by UpdateRisk as text ending in "%"; a direct assignment is
                // overwritten on the next recalculation.
                if (value == this._Risk)
                    return;
                this._Risk = value;
                this.Notify("Risk");
            }
        }
        /// <summary>
        /// 可用來換算台幣的匯率
        /// </summary>
        public string CurrencyToClient
        {
            get { return this._CurrencyToClient; }
            set
            {
                if (value == this._CurrencyToClient)
                    return;
                this._CurrencyToClient = value;
                this.Notify("CurrencyToClient");
            }
        }
        /// <summary>
        /// 交易幣別(目前無用)
        /// </summary>
        public string AccountType
        {
            get { return this._AccountType; }
            set
            {
                if (value == this._AccountType)
                    return;
                this._AccountType = value;
                this.Notify("AccountType");
            }
        }
        /// <summary>
        /// 入金(目前無用)
        /// </summary>
        public string CashIn
        {
            get { return this._CashIn; }
            set
            {
                if (value == this._CashIn)
                    return;
                this._CashIn = value;
                this.Notify("CashIn");
            }
        }
        /// <summary>
        /// A plain bool flag, stored and notified like the other properties; nothing in this class
        /// reads it.
        /// </summary>
        public bool ChkStatus
        {
            get { return this._ChkStatus; }
            set
            {
                if (value == this._ChkStatus)
                    return;
                this._ChkStatus = value;
                this.Notify("ChkStatus");
            }
        }
    }
}
