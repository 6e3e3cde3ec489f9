/*
 * Keeps one position row as an observable object whose setters recompute the figures that depend
 * on them. The constructor copies its many arguments into backing fields. It derives the side,
 * available amount, button state, strategy name, underlying and month, then runs CalcCost and
 * UpdateExerciseVisibility. Later updates arrive through setters. Qty, Side and AvgPrice rerun the
 * cost math, and Qty and Side also rerun the market-value math. DayPL and Commission rebuild
 * NetPL, PositionCost refreshes both percentages, and EndDate or FutureTradingPrice reset the
 * exercise and expiry flags. Most string figures have a Sort_ twin that parses them to decimals,
 * and IsFilter and IsExpand reach outside the row through a shared static symbol list and
 * framework messages.
 */
namespace Order
{
    using CommonControl;
    using I4Framework;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Implements INotifyPropertyChanged by hand. Nearly every setter compares against its backing
    /// field first, then calls Notify with one or more property names. Figures are mostly held as
    /// display strings, where "-" or "" mark a value that is not available. The derived members
    /// (percentages, colors, Mid, Liquidation, AvailableAmount, the exercise flags) are recomputed
    /// from those strings whenever a source setter fires or a getter is read.
    /// </summary>
    public class PositionData : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged. The add and remove accessors replace it with
        /// compare-and-swap, and Notify reads it once per call.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private bool _IsShow;
        private string _Account;
        private string _AccountName;
        private string _Product;
        private string _ProductName;
        private string _Underlying;
        private string _LongShort;
        /// <summary>
        /// Quantity of the row. CalcCost multiplies it directly, and Side chooses the sign.
        /// AvailableAmount and the constructor use only its absolute value.
        /// </summary>
        private int _Qty;
        private int _YQty;
        private int _TQty;
        private int _SumLongQty;
        private int _SumShortQty;
        /// <summary>
        /// Average price as a scaled long. CalcCost divides it by 10,000,000,000 before use.
        /// AvgPriceString treats long.MinValue as "no price", and any negative value makes CalcCost
        /// show "-".
        /// </summary>
        private long _AvgPrice;
        private string _AvgPriceString;
        private string _LongAvgPrice;
        private string _ShortAvgPrice;
        private string _OpenPL;
        private string _OpenPLPercent;
        private string _DayPL;
        private string _DayPLPercent;
        private string _NetPL;
        private string _NetPLPercent;
        private bool _BtnEnable;
        private string _BrokerID;
        /// <summary>
        /// Numeric side parsed from the constructor's side string. The value 1 selects the positive
        /// cost branch and Ask for liquidation, and 2 negates market value and available amount.
        /// The code distinguishes no other values, apart from ColorQty.
        /// </summary>
        private int _Side;
        private string _Symbol;
        private string _CurrencyToSystem;
        private string _CallPut;
        private string _EndDate;
        private string _HV20;
        private string _IV;
        private string _BIV;
        private string _SIV;
        private string _PIV;
        private string _Delta;
        private string _Gamma;
        private string _Theta;
        private string _Vega;
        private string _Rho;
        private int _BidVolume;
        private int _AskVolume;
        private string _StrikePrice;
        private string _Month;
        private string _RealValue;
        private string _PositionCost;
        private string _TradingPrice;
        private string _UpperLimitPrice;
        private string _LowerLimitPrice;
        private string _ReferencePrice;
        private string _Change;
        private string _MarketValue;
        private string _Bid;
        private string _Ask;
        private string _Mid;
        private string _Theory;
        private string _Liquidation;
        private string _PrevSettlementPrice;
        private string _SettlementPrice;
        private string _SettlementPriceChange;
        private string _SettlementPriceChangePercent;
        private string _Future;
        private string _FutureName;
        private string _FutureTradingPrice;
        private string _FutureChange;
        private string _FutureChangePercent;
        private string _UsedMargin;
        private string _Commission;
        private string _OpenPrice;
        private string _PLMark;
        private string _PLTrading;
        private string _MarksChg;
        private string _MarksMargin;
        private string _IVChg;
        private string _SL;
        private string _TP;
        private string _CurrencyToClient;
        private int _ColorTrade;
        private int _ColorUpper;
        private int _ColorLower;
        private int _ColorChange;
        private int _ColorValue;
        private int _ColorDayPL;
        private int _ColorOpenPL;
        private int _ColorNetPL;
        private int _ColorCost;
        private int _ColorSide;
        private int _ColorQty;
        private int _ColorTheory;
        private int _ColorMid;
        private int _ColorBid;
        private int _ColorAsk;
        private int _ColorAvgPrice;
        private int _ColorSettlementPrice;
        private int _ColorFuture;
        private bool _IsAnalysis;
        private bool _EnableAnalysis;
        private bool _IsFilter;
        private bool _IsExpand;
        private bool _IsDetail;
        private string _UID;
        private string _StrategyNo;
        private string _Strategy;
        private string _GroupPrice;
        private int _GroupQty;
        private Visibility _ExpanderVisibility;
        private Visibility _ExerciseVisibility1;
        private Visibility _ExerciseVisibility2;
        private Visibility _ExerciseVisibility3;
        private Visibility _ExerciseVisibility4;
        private Visibility _TimeCloseVisibility;
        private string _SecurityName;
        private int _LeftDay;
        private int _FrozenAmount;
        /// <summary>
        /// Cached result of the AvailableAmount getter. The getter overwrites it from Qty and
        /// FrozenAmount on every read, so it never holds an independent value after construction.
        /// </summary>
        private int _AvailableAmount;
        private int _LongFrozen;
        private int _ShortFrozen;
        private int _LongFrozenAmount;
        private int _ShortFrozenAmount;
        private int _OpenVolume;
        private int _CloseVolume;
        private string _OpenAmount;
        private string _CloseAmount;
        private string _OpenCost;
        private string _CloseProfitByDate;
        private string _CloseProfitByTrade;
        private string _PreMargin;
        private string _FrozenCash;
        private string _CashIn;
        private int _StrikeFrozen;
        private string _StrikeFrozenAmount;
        private int _AbandonFrozen;
        private int _CombPosition;
        private int _CombLongFrozen;
        private int _CombShortFrozen;
        private int _Covered;
        private int _TodayLongQty;
        private int _TodayShortQty;
        private int _YdLongQty;
        private int _YdShortQty;
        private int _WorkingLong;
        private int _WorkingShort;
        private string _Time;
        private int _Lock_ExecFrozen;
        private int _LongAvailable;
        private int _ShortAvailable;
        private int _TodayBuyQty;
        private int _TodaySellQty;
        private int _TodayTotalQty;
        private string _OptionStyle;
        /// <summary>
        /// Set to the instance itself in the constructor and handed out through dataobj. Nothing
        /// else in this class reads it.
        /// </summary>
        private object _dataobj;
        private object _QuoteData;
        private object _QuoteDataGreeks;

        /// <summary>
        /// The event is stored in the plain delegate field propertyChanged. Add and remove are
        /// lock-free, so handlers can subscribe from any thread without a lock.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The field is read once before the loop. Each retry reuses the value
                // CompareExchange returned instead of reading the field again.
                PropertyChangedEventHandler current = this.propertyChanged;
                while (true)
                {
                    PropertyChangedEventHandler snapshot = current;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler) Delegate.Combine(snapshot, value);
                    // Publish only if no other thread swapped the field since the snapshot. If one
                    // did, current receives the field's value and the loop retries against it.
                    current = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, updated, snapshot);
                    // Same reference means our combined delegate was stored. Otherwise another add
                    // or remove got in first, and the loop recombines from that newer list, so no
                    // concurrent subscription is lost.
                    if (ReferenceEquals(current, snapshot))
                    {
                        return;
                    }
                }
            }
            // Mirrors add but uses Delegate.Remove. Removing the only handler stores null, and
            // removing a handler that is not in the list stores an equal list and still exits
            // through the same reference check.
            remove
            {
                PropertyChangedEventHandler current = this.propertyChanged;
                while (true)
                {
                    PropertyChangedEventHandler snapshot = current;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler) Delegate.Remove(snapshot, value);
                    current = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, updated, snapshot);
                    if (ReferenceEquals(current, snapshot))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged for one property name on the calling thread. Every setter in this
        /// class funnels through here, so a handler runs synchronously inside the setter that
        /// changed the value.
        /// </summary>
        protected void Notify(string propName)
        {
            // Copying to a local means a concurrent unsubscribe that sets the field to null
            // between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Computes a signed market value string from the first usable price, the instrument's
        /// point value and Qty. Qty and Side setters call it after CalcCost. For symbols that fail
        /// the check below, MarketValue is left as it was.
        /// </summary>
        public void CalcMarketValue()
        {
            // Only symbols containing this text get a computed market value here. For every other
            // symbol this method has no effect.
            if (this.Symbol.Contains("6A"))
            {
                TCoreAPI.Util.InstrumentInfo info = TCoreAPI.Util.GetInstrumentInfo(this.Symbol);
                decimal pointValue = 0M;
                decimal marketValue = 0M;
                // PointValue comes from the instrument info as text. If it does not parse, the row
                // shows "-" and none of the price fields are read.
                if (decimal.TryParse(info.PointValue, out pointValue))
                {
                    decimal price = 0M;
                    // Price fallback: SettlementPrice first, then TradingPrice, then
                    // ReferencePrice, each used only if the previous one parsed to zero or less.
                    // An unparseable or null string counts as 0, so if all three fail the value is
                    // 0.
                    decimal.TryParse(this.SettlementPrice, out price);
                    if (price <= 0M)
                    {
                        decimal.TryParse(this.TradingPrice, out price);
                    }
                    if (price <= 0M)
                    {
                        decimal.TryParse(this.ReferencePrice, out price);
                    }
                    // Example: SettlementPrice "" gives 0, TradingPrice "50" gives 50, PointValue
                    // "10" and Qty 3 give 50 × 10 × 3 = 1500.
                    marketValue = price * pointValue * this.Qty;
                    // Side 2 flips the sign, so the same example shows -1500. Other sides keep it
                    // positive.
                    if (this.Side == 2)
                    {
                        marketValue = -marketValue;
                    }
                    // Converted to double before "N" formatting, which adds group separators and
                    // the culture's default decimals, for example "1,500.00".
                    this.MarketValue = ((double) marketValue).ToString("N");
                }
                else
                {
                    this.MarketValue = "-";
                }
            }
        }

        /// <summary>
        /// Recomputes PositionCost from AvgPrice, Qty and the instrument point value, then sets the
        /// cost, side and quantity colors. It runs from the constructor and from the Qty, Side and
        /// AvgPrice setters. Assigning PositionCost triggers that setter, which in turn refreshes
        /// DayPLPercent and NetPLPercent.
        /// </summary>
        public void CalcCost()
        {
            try
            {
                // Example: AvgPrice 1,234,500,000,000 divided by 10,000,000,000 gives 123.45.
                decimal avgPrice = this.AvgPrice / 10000000000M;
                // Any negative scaled price, including the long.MinValue "no price" marker, skips
                // the calculation and shows "-".
                if (avgPrice >= 0M)
                {
                    decimal pointValue = 0M;
                    string pointValueText = TCoreAPI.Util.GetInstrumentInfo(this.Symbol).PointValue;
                    if (decimal.TryParse(pointValueText, out pointValue))
                    {
                        // Side 1 keeps the product positive, and any other side negates Qty.
                        // Example: 123.45 × 2 × 50 gives "12,345.00" for side 1 and "-12,345.00"
                        // otherwise.
                        if (this.Side == 1)
                        {
                            this.PositionCost = ((double) ((avgPrice * this.Qty) * pointValue)).ToString("N");
                        }
                        else
                        {
                            this.PositionCost = ((double) (((avgPrice * -this.Qty) * pointValue))).ToString("N");
                        }
                        // The formatted text is parsed back to pick a color: 1 for positive, 2 for
                        // negative. A zero cost leaves ColorCost at its previous value, which is 0
                        // after construction.
                        if (decimal.Parse(this.PositionCost) > 0M)
                        {
                            this.ColorCost = 1;
                        }
                        else if (decimal.Parse(this.PositionCost) < 0M)
                        {
                            this.ColorCost = 2;
                        }
                    }
                    else
                    {
                        this.PositionCost = "-";
                    }
                }
                else
                {
                    this.PositionCost = "-";
                }
                // Side 1 maps to ColorSide 3, and every other side to 4.
                if (this.Side == 1)
                {
                    this.ColorSide = 3;
                }
                else
                {
                    this.ColorSide = 4;
                }
                // Unlike ColorSide, this has a third case: sides other than 1 and 2, such as 0,
                // give ColorQty 0.
                if (this.Side == 1)
                {
                    this.ColorQty = 1;
                }
                else if (this.Side == 2)
                {
                    this.ColorQty = 2;
                }
                else
                {
                    this.ColorQty = 0;
                }
            }
            catch (Exception exception)
            {
                // Any failure, such as a throwing instrument lookup, skips the remaining steps,
                // including the side and quantity colors. Only the stack trace is logged.
                Func.SystemLogger(I4Framework.Define.LogStatus.LOG_ERROR, this, new string[] { exception.StackTrace });
            }
        }

        /// <summary>
        /// Builds a row from one set of position values. Most arguments go straight into backing
        /// fields without raising notifications. A few values are derived, and CalcCost and
        /// UpdateExerciseVisibility then run through their setters. Preconditions: side must parse
        /// as an int and symbol must be non-null, or the constructor throws. The positioncost
        /// argument is replaced whenever CalcCost can compute a cost.
        /// </summary>
        public PositionData(string account, string product, string side, int qty, int tqty, int yqty, int sumlongqty, int sumshortqty, long avgprice, string longavgprice, string shortavgprice, decimal day_pl, string brokerid, string symbol, string currencytosystem, string accountname, string usedmargin, string commission, string strikeprice, string callput, string settlementprice, string prevsettlementprice, string uid, string strategyno, string groupprice, int groupqty, bool isdetail, int frozenamount, int longfrozen, int shortfrozen, int longfrozenamount, int shortfrozenamount, int openvolume, int closevolume, string positioncost, string opencost, string openamount, string closeamount, string closeprofitbydate, string closeprofitbytrade, string premargin, string frozencash, string cashin, int strikefrozen, string strikefrozenamount, int abandonfrozen, int combposition, int comblongfrozen, int combshortfrozen, int covered, int todaylongqty, int todayshortqty, int ydlongqty, int ydshortqty, int workinglong, int workingshort, string time, int lockexecfrozen, int longavailable, int shortavailable, int todaybuyqty, int todaysellqty, int todaytotalqty)
        {
            // The row exposes itself through dataobj from the start.
            this._dataobj = this;
            this._Future = "";
            this._Account = account;
            this._Product = product;
            this._LongShort = side;
            this._Qty = qty;
            this._TQty = tqty;
            this._YQty = yqty;
            this._SumLongQty = sumlongqty;
            this._SumShortQty = sumshortqty;
            this._AvgPrice = avgprice;
            this._LongAvgPrice = longavgprice;
            this._ShortAvgPrice = shortavgprice;
            this._AccountName = accountname;
            this._UsedMargin = usedmargin;
            this._Commission = commission;
            this._StrikePrice = strikeprice;
            this._CallPut = callput;
            this._SettlementPrice = settlementprice;
            this._PrevSettlementPrice = prevsettlementprice;
            this._FrozenAmount = frozenamount;
            this._LongFrozen = longfrozen;
            this._ShortFrozen = shortfrozen;
            this._LongFrozenAmount = longfrozenamount;
            this._ShortFrozenAmount = shortfrozenamount;
            this._OpenVolume = openvolume;
            this._CloseVolume = closevolume;
            this._PositionCost = positioncost;
            this._OpenCost = opencost;
            this._OpenAmount = openamount;
            this._CloseAmount = closeamount;
            this._CloseProfitByDate = closeprofitbydate;
            this._CloseProfitByTrade = closeprofitbytrade;
            this._PreMargin = premargin;
            this._FrozenCash = frozencash;
            this._CashIn = cashin;
            this._StrikeFrozen = strikefrozen;
            this._StrikeFrozenAmount = strikefrozenamount;
            this._AbandonFrozen = abandonfrozen;
            this._CombPosition = combposition;
            this._CombLongFrozen = comblongfrozen;
            this._CombShortFrozen = combshortfrozen;
            this._Covered = covered;
            this._TodayLongQty = todaylongqty;
            this._TodayShortQty = todayshortqty;
            this._YdLongQty = ydlongqty;
            this._YdShortQty = ydshortqty;
            this._WorkingLong = workinglong;
            this._WorkingShort = workingshort;
            this._Time = time;
            this._Lock_ExecFrozen = lockexecfrozen;
            this._LongAvailable = longavailable;
            this._ShortAvailable = shortavailable;
            this._TodayBuyQty = todaybuyqty;
            this._TodaySellQty = todaysellqty;
            this._TodayTotalQty = todaytotalqty;
            // OptionStyle starts as "0" and ProductName as empty, because neither comes from the
            // arguments.
            this._OptionStyle = "0";
            this._ProductName = "";
            // Available amount is |qty| minus |frozen|. Example: qty -5 and frozen 2 give 5 - 2 =
            // 3. Math.Abs on int.MinValue throws OverflowException, which is caught and logged,
            // leaving the amount at 0.
            try
            {
                decimal absQty = Math.Abs(this._Qty);
                decimal absFrozen = Math.Abs((decimal) this._FrozenAmount);
                this._AvailableAmount = (int) (absQty - absFrozen);
            }
            catch (Exception exception)
            {
                Func.SystemLogger(I4Framework.Define.LogStatus.LOG_ERROR, this, new string[] { exception.Message + Environment.NewLine + exception.StackTrace });
            }
            // Side "2" negates the amount, so the example becomes -3. int.Parse sits outside any
            // try, so a non-numeric side aborts construction with FormatException.
            if (int.Parse(side) == 2)
            {
                this._AvailableAmount = -this._AvailableAmount;
            }
            this._Side = int.Parse(side);
            this._IsExpand = false;
            this._IsDetail = isdetail;
            // Summary rows (isdetail false) get a visible expander, and detail rows get Hidden.
            // Hidden still reserves layout space, unlike the Collapsed values used for the
            // exercise flags.
            if (!this._IsDetail)
            {
                this._ExpanderVisibility = Visibility.Visible;
            }
            else
            {
                this._ExpanderVisibility = Visibility.Hidden;
            }
            this._UID = uid;
            this._StrategyNo = strategyno;
            this._GroupPrice = groupprice;
            this._GroupQty = groupqty;
            // Any StrategyNo other than the empty string, including null, is looked up through
            // ToggleButtons.GetStrategyName. The name is fixed here, and setting StrategyNo later
            // does not refresh it.
            if (this._StrategyNo != "")
            {
                this._Strategy = ToggleButtons.GetStrategyName(this._StrategyNo);
            }
            else
            {
                this._Strategy = "";
            }
            this._Symbol = symbol;
            // The decimal is compared with long.MinValue, which acts as a "no value" marker and
            // shows as an empty DayPL. Because the field is written directly, the DayPL setter's
            // NetPL and percentage logic does not run at this point.
            if (day_pl == long.MinValue)
            {
                this._DayPL = "";
            }
            else
            {
                this._DayPL = day_pl.ToString();
            }
            this._BrokerID = brokerid;
            // For symbols with this prefix, the button follows the available amount (enabled only
            // above 0, so a negated side-2 amount keeps it disabled). For other symbols, any
            // non-zero long or short sum enables it. Symbol must be non-null here.
            if (this._Symbol.StartsWith("TC.S."))
            {
                if (this._AvailableAmount > 0)
                {
                    this._BtnEnable = true;
                }
                else
                {
                    this._BtnEnable = false;
                }
            }
            else if ((this._SumLongQty != 0) || (this._SumShortQty != 0))
            {
                this._BtnEnable = true;
            }
            else
            {
                this._BtnEnable = false;
            }
            this._CurrencyToSystem = currencytosystem;
            this._IsAnalysis = false;
            this._EnableAnalysis = false;
            this._IsFilter = false;
            this._ColorCost = 0;
            this._IsShow = true;
            // The symbol is split on dots. With at least four segments the fourth becomes
            // Underlying, and with five the fifth becomes Month. Example: "A.B.C.D.E" gives
            // Underlying "D" and Month "E", while "A.B.C" sets neither.
            if ((symbol != null) && (symbol != ""))
            {
                string[] strArray = symbol.Split(new char[] { '.' });
                if (strArray.Length >= 4)
                {
                    this._Underlying = strArray[3];
                }
                if (strArray.Length >= 5)
                {
                    this._Month = strArray[4];
                }
            }
            // Runs after _DayPL is set, so the PositionCost setter it triggers can compute
            // DayPLPercent from that value. NetPL is still null at this point and parses to 0, so
            // NetPLPercent starts as "0%" or "0.00%".
            this.CalcCost();
            // All five flags start Collapsed before the update. For symbols without the option
            // prefix the update does nothing, so they stay collapsed. EndDate and
            // FutureTradingPrice are still null here, so a prefixed symbol takes the missing-price
            // branch.
            this._ExerciseVisibility1 = Visibility.Collapsed;
            this._ExerciseVisibility2 = Visibility.Collapsed;
            this._ExerciseVisibility3 = Visibility.Collapsed;
            this._ExerciseVisibility4 = Visibility.Collapsed;
            this._TimeCloseVisibility = Visibility.Collapsed;
            this.UpdateExerciseVisibility();
        }

        /// <summary>
        /// Recomputes the expiry countdown and picks which of the four exercise flags to show, for
        /// symbols with the option prefix only. It runs at construction and again whenever EndDate
        /// or FutureTradingPrice changes. At most two flags change to Visible here:
        /// TimeCloseVisibility, plus one of ExerciseVisibility1 to 4.
        /// </summary>
        private void UpdateExerciseVisibility()
        {
            if (this.Symbol.StartsWith("TC.O."))
            {
                int leftDay = -1;
                try
                {
                    // Formatting and reparsing DateTime.Now drops the time of day, so the
                    // subtraction counts whole calendar days.
                    DateTime today = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd"));
                    DateTime endDate = Convert.ToDateTime(this.EndDate);
                    // The +1 counts today. An EndDate six days after today gives 7, an EndDate
                    // equal to today gives 1, and a past date gives 0 or less.
                    leftDay = endDate.Subtract(today).Days + 1;
                    this.LeftDay = leftDay;
                }
                catch (Exception)
                {
                }
                // The countdown shows only from 7 days left down to 1. Example: 8 days or -1 after
                // a failed parse both give Collapsed.
                if ((leftDay > 0) && (leftDay <= 7))
                {
                    this.TimeCloseVisibility = Visibility.Visible;
                }
                else
                {
                    this.TimeCloseVisibility = Visibility.Collapsed;
                }
                decimal futurePrice = 0M;
                decimal strikePrice = 0M;
                // Missing or unparseable prices become 0, which selects the first branch below.
                decimal.TryParse(this.FutureTradingPrice, out futurePrice);
                decimal.TryParse(this.StrikePrice, out strikePrice);
                int netQty = 0;
                // The net quantity comes from QtyString, the long sum minus the short sum, or "0"
                // when Qty is 0. Only a strictly positive result picks the odd-numbered flag. Zero
                // or negative picks the even one.
                int.TryParse(this.QtyString, out netQty);
                // Without both prices, flags 1 and 2 are hidden and 3 or 4 is shown by sign.
                // Example: netQty 4 shows flag 3, and netQty 0 shows flag 4.
                if ((futurePrice == 0M) || (strikePrice == 0M))
                {
                    this.ExerciseVisibility1 = Visibility.Collapsed;
                    this.ExerciseVisibility2 = Visibility.Collapsed;
                    if (netQty > 0)
                    {
                        this.ExerciseVisibility3 = Visibility.Visible;
                        this.ExerciseVisibility4 = Visibility.Collapsed;
                    }
                    else
                    {
                        this.ExerciseVisibility3 = Visibility.Collapsed;
                        this.ExerciseVisibility4 = Visibility.Visible;
                    }
                }
                else if (this.CallPut == "C")
                {
                    if (futurePrice > strikePrice)
                    {
                        this.ExerciseVisibility3 = Visibility.Collapsed;
                        this.ExerciseVisibility4 = Visibility.Collapsed;
                        if (netQty > 0)
                        {
                            this.ExerciseVisibility1 = Visibility.Visible;
                            this.ExerciseVisibility2 = Visibility.Collapsed;
                        }
                        else
                        {
                            this.ExerciseVisibility1 = Visibility.Collapsed;
                            this.ExerciseVisibility2 = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.ExerciseVisibility1 = Visibility.Collapsed;
                        this.ExerciseVisibility2 = Visibility.Collapsed;
                        if (netQty > 0)
                        {
                            this.ExerciseVisibility3 = Visibility.Visible;
                            this.ExerciseVisibility4 = Visibility.Collapsed;
                        }
                        else
                        {
                            this.ExerciseVisibility3 = Visibility.Collapsed;
                            this.ExerciseVisibility4 = Visibility.Visible;
                        }
                    }
                }
                else if (this.CallPut == "P")
                {
                    if (futurePrice < strikePrice)
                    {
                        this.ExerciseVisibility3 = Visibility.Collapsed;
                        this.ExerciseVisibility4 = Visibility.Collapsed;
                        if (netQty > 0)
                        {
                            this.ExerciseVisibility1 = Visibility.Visible;
                            this.ExerciseVisibility2 = Visibility.Collapsed;
                        }
                        else
                        {
                            this.ExerciseVisibility1 = Visibility.Collapsed;
                            this.ExerciseVisibility2 = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.ExerciseVisibility1 = Visibility.Collapsed;
                        this.ExerciseVisibility2 = Visibility.Collapsed;
                        if (netQty > 0)
                        {
                            this.ExerciseVisibility3 = Visibility.Visible;
                            this.ExerciseVisibility4 = Visibility.Collapsed;
                        }
                        else
                        {
                            this.ExerciseVisibility3 = Visibility.Collapsed;
                            this.ExerciseVisibility4 = Visibility.Visible;
                        }
                    }
                }
            }
        }

        public Hashtable hash_reportid_qty = new Hashtable();

        public string RowTitle
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Like the other notifying setters, it returns early when the value is unchanged, so
        /// assigning the same value raises no PropertyChanged.
        /// </summary>
        public bool IsShow
        {
            get
            {
                return this._IsShow;
            }
            set
            {
                if (this._IsShow != value)
                {
                    this._IsShow = value;
                    this.Notify("IsShow");
                }
            }
        }

        /// <summary>
        /// Account and AccountName both notify "ShowAccount" rather than their own names, so
        /// bindings to Account itself are not told about changes.
        /// </summary>
        public string Account
        {
            get
            {
                return this._Account;
            }
            set
            {
                if (this._Account != value)
                {
                    this._Account = value;
                    this.Notify("ShowAccount");
                }
            }
        }

        public string AccountName
        {
            get
            {
                return this._AccountName;
            }
            set
            {
                if (this._AccountName != value)
                {
                    this._AccountName = value;
                    this.Notify("ShowAccount");
                }
            }
        }

        /// <summary>
        /// Returns only the account code. AccountName is stored but not part of this text, and the
        /// setter ignores assignments.
        /// </summary>
        public string ShowAccount
        {
            get
            {
                return this._Account;
            }
            set
            {
            }
        }

        public string Product
        {
            get
            {
                return this._Product;
            }
            set
            {
                if (this._Product != value)
                {
                    this._Product = value;
                    this.Notify("Product");
                }
            }
        }

        public string ProductName
        {
            get
            {
                return this._ProductName;
            }
            set
            {
                if (this._ProductName != value)
                {
                    this._ProductName = value;
                    this.Notify("ProductName");
                }
            }
        }

        public string Underlying
        {
            get
            {
                return this._Underlying;
            }
            set
            {
                if (this._Underlying != value)
                {
                    this._Underlying = value;
                    this.Notify("Underlying");
                }
            }
        }

        /// <summary>
        /// The getter turns the stored code into a localized label: "1" gives the buy text followed
        /// by an ideographic space (U+3000), "2" gives the sell text preceded by one, and anything
        /// else gives "". The setter stores raw codes, so callers must assign "1" or "2", not a
        /// label. Side is not updated from it.
        /// </summary>
        public string LongShort
        {
            get
            {
                if (this._LongShort == "1")
                {
                    return (Func.GetResource("TradeReport.k49", "Buy").ToString() + "\x3000");
                }
                if (this._LongShort == "2")
                {
                    return ("\x3000" + Func.GetResource("TradeReport.k50", "Sell").ToString());
                }
                return "";
            }
            set
            {
                if (this._LongShort != value)
                {
                    this._LongShort = value;
                    this.Notify("LongShort");
                }
            }
        }

        /// <summary>
        /// Changing the long sum also refreshes QtyString and its sort key, which subtract the
        /// short sum. For symbols without the TC.S. prefix a positive sum enables the button.
        /// Nothing here ever disables it.
        /// </summary>
        public int SumLongQty
        {
            get
            {
                return this._SumLongQty;
            }
            set
            {
                if (this._SumLongQty != value)
                {
                    this._SumLongQty = value;
                    this.Notify("SumLongQty");
                    this.Notify("SumLongQtyString");
                    this.Notify("QtyString");
                    this.Notify("Sort_QtyString");
                    if (!this.Symbol.StartsWith("TC.S.") && (this._SumLongQty > 0))
                    {
                        this.BtnEnable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only display copy of the long sum. The empty setter lets two-way bindings write
        /// without effect.
        /// </summary>
        public string SumLongQtyString
        {
            get
            {
                return this._SumLongQty.ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// Symmetric with SumLongQty: notifies the same derived quantity names and can only enable
        /// the button, never disable it.
        /// </summary>
        public int SumShortQty
        {
            get
            {
                return this._SumShortQty;
            }
            set
            {
                if (this._SumShortQty != value)
                {
                    this._SumShortQty = value;
                    this.Notify("SumShortQty");
                    this.Notify("SumShortQtyString");
                    this.Notify("QtyString");
                    this.Notify("Sort_QtyString");
                    if (!this.Symbol.StartsWith("TC.S.") && (this._SumShortQty > 0))
                    {
                        this.BtnEnable = true;
                    }
                }
            }
        }

        public string SumShortQtyString
        {
            get
            {
                return this._SumShortQty.ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// Plain quantity counter, notified together with its string and sort forms. It is
        /// independent of TodayLongQty and TodayShortQty.
        /// </summary>
        public int TQty
        {
            get
            {
                return this._TQty;
            }
            set
            {
                if (this._TQty != value)
                {
                    this._TQty = value;
                    this.Notify("TQty");
                    this.Notify("TQtyString");
                    this.Notify("Sort_TQtyString");
                }
            }
        }

        public string TQtyString
        {
            get
            {
                return this._TQty.ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// Sort keys follow one pattern: the display string with "%" removed is parsed to a
        /// decimal, and null or unparseable text sorts as 0. Example: "12.50%" gives 12.50. The
        /// setter ignores writes.
        /// </summary>
        public decimal Sort_TQtyString
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.TQtyString == null) ? "" : this.TQtyString.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public int YQty
        {
            get
            {
                return this._YQty;
            }
            set
            {
                if (this._YQty != value)
                {
                    this._YQty = value;
                    this.Notify("YQty");
                    this.Notify("YQtyString");
                    this.Notify("Sort_YQtyString");
                }
            }
        }

        public string YQtyString
        {
            get
            {
                return this._YQty.ToString();
            }
            set
            {
            }
        }

        public decimal Sort_YQtyString
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.YQtyString == null) ? "" : this.YQtyString.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Changing Qty refreshes AvailableAmount and reruns CalcCost and CalcMarketValue. This
        /// updates PositionCost, its percentages and colors in one step. QtyString is not notified
        /// here, only from the sum setters.
        /// </summary>
        public int Qty
        {
            get
            {
                return this._Qty;
            }
            set
            {
                if (this._Qty != value)
                {
                    this._Qty = value;
                    this.Notify("Qty");
                    this.Notify("AvailableAmount");
                    this.CalcCost();
                    this.CalcMarketValue();
                }
            }
        }

        /// <summary>
        /// A zero Qty forces "0". Otherwise the value is the long sum minus the short sum, not Qty
        /// itself. Example: Qty 3, longs 5, shorts 2 give "3", and Qty 0 with the same sums gives
        /// "0".
        /// </summary>
        public string QtyString
        {
            get
            {
                if (this.Qty == 0)
                {
                    return "0";
                }
                return (this.SumLongQty - this.SumShortQty).ToString();
            }
            set
            {
            }
        }

        public decimal Sort_QtyString
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.QtyString == null) ? "" : this.QtyString.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// A new scaled average price reruns CalcCost, which refreshes PositionCost and through it
        /// DayPLPercent and NetPLPercent. The market value is not recomputed here.
        /// </summary>
        public long AvgPrice
        {
            get
            {
                return this._AvgPrice;
            }
            set
            {
                if (this._AvgPrice != value)
                {
                    this._AvgPrice = value;
                    this.Notify("AvgPrice");
                    this.Notify("Sort_AvgPrice");
                    this.Notify("AvgPriceString");
                    this.CalcCost();
                }
            }
        }

        /// <summary>
        /// Converts the scaled long to display text through the symbol's instrument rules, and
        /// returns "" for the long.MinValue marker.
        /// </summary>
        public string AvgPriceString
        {
            get
            {
                if (this._AvgPrice != long.MinValue)
                {
                    return TCoreAPI.Util.ConvertToDisplay(this.Symbol, this._AvgPrice);
                }
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Sorts by the raw scaled long, so no string conversion is needed and the long.MinValue
        /// marker sorts below every real price.
        /// </summary>
        public decimal Sort_AvgPrice
        {
            get
            {
                return this._AvgPrice;
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting the open P/L also rebuilds its percentage against |OpenCost|. "-" or "" gives
        /// "-", a zero or unparseable OpenCost gives "0%", and an unparseable OpenPL counts as 0.
        /// </summary>
        public string OpenPL
        {
            get
            {
                return this._OpenPL;
            }
            set
            {
                if (this._OpenPL != value)
                {
                    this._OpenPL = value;
                    this.Notify("OpenPL");
                    this.Notify("Sort_OpenPL");
                    if ((this._OpenPL == "-") || (this._OpenPL == ""))
                    {
                        this.OpenPLPercent = "-";
                    }
                    else
                    {
                        decimal openPL = 0M;
                        decimal.TryParse(this._OpenPL, out openPL);
                        decimal openCost = 0M;
                        decimal.TryParse(this.OpenCost, out openCost);
                        if (openCost == 0M)
                        {
                            this.OpenPLPercent = "0%";
                        }
                        else
                        {
                            // Example: OpenPL "250" and OpenCost "-5000" give 250 / 5000 × 100 =
                            // "5.00%". Taking the absolute cost keeps the sign of the P/L.
                            this.OpenPLPercent = string.Format("{0:F2}%", (openPL / Math.Abs(openCost)) * 100M);
                        }
                    }
                }
            }
        }

        public decimal Sort_OpenPL
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.OpenPL == null) ? "" : this.OpenPL.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string OpenPLPercent
        {
            get
            {
                return this._OpenPLPercent;
            }
            set
            {
                if (this._OpenPLPercent != value)
                {
                    this._OpenPLPercent = value;
                    this.Notify("OpenPLPercent");
                    this.Notify("Sort_OpenPLPercent");
                }
            }
        }

        public decimal Sort_OpenPLPercent
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.OpenPLPercent == null) ? "" : this.OpenPLPercent.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting the day P/L drives NetPL (minus Commission) and DayPLPercent (against
        /// |PositionCost|). NetPL's setter then recomputes ColorNetPL and NetPLPercent, so one
        /// assignment updates five bound values.
        /// </summary>
        public string DayPL
        {
            get
            {
                return this._DayPL;
            }
            set
            {
                if (this._DayPL != value)
                {
                    this._DayPL = value;
                    this.Notify("DayPL");
                    this.Notify("Sort_DayPL");
                    // An unavailable day P/L marks both NetPL and DayPLPercent as "-" instead of
                    // computing them.
                    if ((this._DayPL == "-") || (this._DayPL == ""))
                    {
                        this.NetPL = "-";
                        this.DayPLPercent = "-";
                    }
                    else
                    {
                        decimal dayPL = 0M;
                        decimal.TryParse(this._DayPL, out dayPL);
                        decimal commission = 0M;
                        decimal.TryParse(this.Commission, out commission);
                        // Example: DayPL "1200" and Commission "15" give NetPL "1,185.00". An
                        // unparseable Commission counts as 0.
                        this.NetPL = (dayPL - commission).ToString("N");
                        decimal positionCost = 0M;
                        decimal.TryParse(this.PositionCost, out positionCost);
                        if (positionCost == 0M)
                        {
                            this.DayPLPercent = "0%";
                        }
                        else
                        {
                            // Example: PositionCost "-24,000.00" parses to -24000, because the
                            // default number style allows group separators. Then 1200 / 24000 ×
                            // 100 gives "5.00%".
                            this.DayPLPercent = string.Format("{0:F2}%", (dayPL / Math.Abs(positionCost)) * 100M);
                        }
                    }
                }
            }
        }

        public decimal Sort_DayPL
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.DayPL == null) ? "" : this.DayPL.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string DayPLPercent
        {
            get
            {
                return this._DayPLPercent;
            }
            set
            {
                if (this._DayPLPercent != value)
                {
                    this._DayPLPercent = value;
                    this.Notify("DayPLPercent");
                    this.Notify("Sort_DayPLPercent");
                }
            }
        }

        public decimal Sort_DayPLPercent
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.DayPLPercent == null) ? "" : this.DayPLPercent.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Assigning NetPL sets its color and percentage. The value is parsed once, and an
        /// unparseable "-" counts as 0 for the color.
        /// </summary>
        public string NetPL
        {
            get
            {
                return this._NetPL;
            }
            set
            {
                if (this._NetPL != value)
                {
                    this._NetPL = value;
                    this.Notify("NetPL");
                    this.Notify("Sort_NetPL");
                    decimal netPL = 0M;
                    decimal.TryParse(this._NetPL, out netPL);
                    // Color 1 for a gain, 2 for a loss, 0 for zero or unparseable text. Example:
                    // "1,185.00" gives 1, "-" gives 0.
                    if (netPL > 0M)
                    {
                        this.ColorNetPL = 1;
                    }
                    else if (netPL < 0M)
                    {
                        this.ColorNetPL = 2;
                    }
                    else
                    {
                        this.ColorNetPL = 0;
                    }
                    // "-" or "" propagates to the percentage. Otherwise the percentage uses
                    // |PositionCost| the same way DayPLPercent does, with a zero cost giving "0%".
                    if ((this._NetPL == "-") || (this._NetPL == ""))
                    {
                        this.NetPLPercent = "-";
                    }
                    else
                    {
                        decimal positionCost = 0M;
                        decimal.TryParse(this.PositionCost, out positionCost);
                        if (positionCost == 0M)
                        {
                            this.NetPLPercent = "0%";
                        }
                        else
                        {
                            this.NetPLPercent = string.Format("{0:F2}%", (netPL / Math.Abs(positionCost)) * 100M);
                        }
                    }
                }
            }
        }

        public decimal Sort_NetPL
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.NetPL == null) ? "" : this.NetPL.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string NetPLPercent
        {
            get
            {
                return this._NetPLPercent;
            }
            set
            {
                if (this._NetPLPercent != value)
                {
                    this._NetPLPercent = value;
                    this.Notify("NetPLPercent");
                    this.Notify("Sort_NetPLPercent");
                }
            }
        }

        public decimal Sort_NetPLPercent
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.NetPLPercent == null) ? "" : this.NetPLPercent.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Button state is written by the constructor, both sum setters (which only enable it) and
        /// the AvailableAmount getter (for TC.S. symbols only). The setter itself has no rules.
        /// </summary>
        public bool BtnEnable
        {
            get
            {
                return this._BtnEnable;
            }
            set
            {
                if (this._BtnEnable != value)
                {
                    this._BtnEnable = value;
                    this.Notify("BtnEnable");
                }
            }
        }

        public string BrokerID
        {
            get
            {
                return this._BrokerID;
            }
            set
            {
                if (this._BrokerID != value)
                {
                    this._BrokerID = value;
                    this.Notify("BrokerID");
                }
            }
        }

        /// <summary>
        /// A side change reruns CalcCost and CalcMarketValue, which flips signs and colors.
        /// LongShort, Liquidation and ColorLiquidation are not notified, and the stored available
        /// amount refreshes on its next read.
        /// </summary>
        public int Side
        {
            get
            {
                return this._Side;
            }
            set
            {
                if (this._Side != value)
                {
                    this._Side = value;
                    this.Notify("Side");
                    this.CalcCost();
                    this.CalcMarketValue();
                }
            }
        }

        /// <summary>
        /// Changing the symbol only notifies. Underlying, Month, BtnEnable, cost and market value
        /// keep the values derived from the old symbol until something else recomputes them.
        /// </summary>
        public string Symbol
        {
            get
            {
                return this._Symbol;
            }
            set
            {
                if (this._Symbol != value)
                {
                    this._Symbol = value;
                    this.Notify("Symbol");
                }
            }
        }

        public string CurrencyToSystem
        {
            get
            {
                return this._CurrencyToSystem;
            }
            set
            {
                if (this._CurrencyToSystem != value)
                {
                    this._CurrencyToSystem = value;
                    this.Notify("CurrencyToSystem");
                }
            }
        }

        /// <summary>
        /// A new cost recomputes DayPLPercent and NetPLPercent against its absolute value. Unlike
        /// the DayPL and NetPL setters, it does not check for "-", so an unparseable DayPL or NetPL
        /// counts as 0 and gives a numeric percentage.
        /// </summary>
        public string PositionCost
        {
            get
            {
                return this._PositionCost;
            }
            set
            {
                if (this._PositionCost != value)
                {
                    this._PositionCost = value;
                    this.Notify("PositionCost");
                    this.Notify("Sort_PositionCost");
                    decimal positionCost = 0M;
                    decimal.TryParse(this.PositionCost, out positionCost);
                    decimal dayPL = 0M;
                    decimal.TryParse(this.DayPL, out dayPL);
                    if (positionCost == 0M)
                    {
                        this.DayPLPercent = "0%";
                    }
                    else
                    {
                        this.DayPLPercent = string.Format("{0:F2}%", (dayPL / Math.Abs(positionCost)) * 100M);
                    }
                    decimal netPL = 0M;
                    decimal.TryParse(this.NetPL, out netPL);
                    if (positionCost == 0M)
                    {
                        this.NetPLPercent = "0%";
                    }
                    else
                    {
                        this.NetPLPercent = string.Format("{0:F2}%", (netPL / Math.Abs(positionCost)) * 100M);
                    }
                }
            }
        }

        public decimal Sort_PositionCost
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.PositionCost == null) ? "" : this.PositionCost.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// When a strike is known, a new trade price recomputes RealValue as the payoff for a call
        /// ("c") or put ("p"), in either case. CallPut must be non-null once StrikePrice is set,
        /// because ToLower is called on it. An empty strike passes the check and counts as 0.
        /// </summary>
        public string TradingPrice
        {
            get
            {
                return this._TradingPrice;
            }
            set
            {
                if (this._TradingPrice != value)
                {
                    this._TradingPrice = value;
                    this.Notify("TradingPrice");
                    this.Notify("Sort_TradingPrice");
                    if ((this.StrikePrice != null) && (this.StrikePrice != "-"))
                    {
                        decimal tradingPrice = 0M;
                        decimal.TryParse(this.TradingPrice, out tradingPrice);
                        decimal strikePrice = 0M;
                        decimal.TryParse(this.StrikePrice, out strikePrice);
                        if (this.CallPut.ToLower() == "c")
                        {
                            // Example: trade 105, strike 100 gives "5.00" for a call. For a put
                            // the same prices give max(100 - 105, 0) = "0.00". Any other CallPut
                            // leaves RealValue unchanged.
                            this.RealValue = Math.Max(tradingPrice - strikePrice, 0M).ToString("N");
                        }
                        else if (this.CallPut.ToLower() == "p")
                        {
                            this.RealValue = Math.Max(strikePrice - tradingPrice, 0M).ToString("N");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other sort keys, it parses TradingPrice without stripping "%". Null or
        /// unparseable text still sorts as 0.
        /// </summary>
        public decimal Sort_TradingPrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse(this.TradingPrice, out result);
                return result;
            }
            set
            {
            }
        }

        public string UpperLimitPrice
        {
            get
            {
                return this._UpperLimitPrice;
            }
            set
            {
                if (this._UpperLimitPrice != value)
                {
                    this._UpperLimitPrice = value;
                    this.Notify("UpperLimitPrice");
                    this.Notify("Sort_UpperLimitPrice");
                }
            }
        }

        public decimal Sort_UpperLimitPrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.UpperLimitPrice == null) ? "" : this.UpperLimitPrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string LowerLimitPrice
        {
            get
            {
                return this._LowerLimitPrice;
            }
            set
            {
                if (this._LowerLimitPrice != value)
                {
                    this._LowerLimitPrice = value;
                    this.Notify("LowerLimitPrice");
                    this.Notify("Sort_LowerLimitPrice");
                }
            }
        }

        public decimal Sort_LowerLimitPrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.LowerLimitPrice == null) ? "" : this.LowerLimitPrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Change
        {
            get
            {
                return this._Change;
            }
            set
            {
                if (this._Change != value)
                {
                    this._Change = value;
                    this.Notify("Change");
                    this.Notify("Sort_Change");
                }
            }
        }

        /// <summary>
        /// Change text may carry "▼" or "▲" as well as "%". All three are removed before parsing,
        /// so "▲1.25%" sorts as 1.25 and "▼1.25" also sorts as 1.25, because the arrow's direction
        /// is not kept.
        /// </summary>
        public decimal Sort_Change
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Change == null) ? "" : this.Change.Replace("%", "").Replace("▼", "").Replace("▲", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Written by CalcMarketValue for matching symbols. Its sort key parses the "N" text, so
        /// "-1,500.00" sorts as -1500 and "-" as 0.
        /// </summary>
        public string MarketValue
        {
            get
            {
                return this._MarketValue;
            }
            set
            {
                if (this._MarketValue != value)
                {
                    this._MarketValue = value;
                    this.Notify("MarketValue");
                    this.Notify("Sort_MarketValue");
                }
            }
        }

        public decimal Sort_MarketValue
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.MarketValue == null) ? "" : this.MarketValue.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Bid and Ask setters also notify Liquidation, whose getter returns one of them by side,
        /// so bound liquidation cells refresh without a separate assignment.
        /// </summary>
        public string Bid
        {
            get
            {
                return this._Bid;
            }
            set
            {
                if (this._Bid != value)
                {
                    this._Bid = value;
                    this.Notify("Bid");
                    this.Notify("Sort_Bid");
                    this.Notify("Liquidation");
                }
            }
        }

        public decimal Sort_Bid
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Bid == null) ? "" : this.Bid.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Ask
        {
            get
            {
                return this._Ask;
            }
            set
            {
                if (this._Ask != value)
                {
                    this._Ask = value;
                    this.Notify("Ask");
                    this.Notify("Sort_Ask");
                    this.Notify("Liquidation");
                }
            }
        }

        public decimal Sort_Ask
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Ask == null) ? "" : this.Ask.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// The getter ignores the stored _Mid and derives the midpoint from Bid and Ask on every
        /// read. When both are null it returns "" and resets ColorMid. Reading it can therefore
        /// raise a ColorMid notification.
        /// </summary>
        public string Mid
        {
            get
            {
                if ((this.Bid != null) && (this.Ask != null))
                {
                    decimal bid = 0M;
                    decimal ask = 0M;
                    decimal.TryParse(this.Bid, out bid);
                    decimal.TryParse(this.Ask, out ask);
                    // Unparseable sides count as 0. Example: "10.5" and "10.7" give "10.6", "10"
                    // and "11" give "10.5", and "-" and "10" give "5".
                    string mid = string.Format("{0}", (bid + ask) / 2M);
                    // When the reference and both limit prices are known, the midpoint and those
                    // three are converted to trade units through the symbol. Common.getColorType
                    // then chooses ColorMid from them.
                    if (((mid != null) && (this.ReferencePrice != null)) && ((this.UpperLimitPrice != null) && (this.LowerLimitPrice != null)))
                    {
                        long midPrice = TCoreAPI.Util.ConvertToTrade(this.Symbol, mid);
                        long reference = TCoreAPI.Util.ConvertToTrade(this.Symbol, this.ReferencePrice);
                        long upper = TCoreAPI.Util.ConvertToTrade(this.Symbol, this.UpperLimitPrice);
                        long lower = TCoreAPI.Util.ConvertToTrade(this.Symbol, this.LowerLimitPrice);
                        this.ColorMid = Common.getColorType(1, midPrice, reference, upper, lower);
                    }
                    return mid;
                }
                this.ColorMid = 0;
                return "";
            }
            // Assignments only update the stored field and notify. Bindings that read Mid back
            // still get the value computed from Bid and Ask.
            set
            {
                if (this._Mid != value)
                {
                    this._Mid = value;
                    this.Notify("Mid");
                    this.Notify("Sort_Mid");
                }
            }
        }

        /// <summary>
        /// Before notifying, ColorTheory is computed the same way Mid computes ColorMid. This runs
        /// only when the new value and the reference and limit prices are all non-null, so the
        /// color notification comes before the Theory one.
        /// </summary>
        public string Theory
        {
            get
            {
                return this._Theory;
            }
            set
            {
                if (this._Theory != value)
                {
                    this._Theory = value;
                    if (((this._Theory != null) && (this.ReferencePrice != null)) && ((this.UpperLimitPrice != null) && (this.LowerLimitPrice != null)))
                    {
                        long theory = TCoreAPI.Util.ConvertToTrade(this.Symbol, this._Theory);
                        long reference = TCoreAPI.Util.ConvertToTrade(this.Symbol, this.ReferencePrice);
                        long upper = TCoreAPI.Util.ConvertToTrade(this.Symbol, this.UpperLimitPrice);
                        long lower = TCoreAPI.Util.ConvertToTrade(this.Symbol, this.LowerLimitPrice);
                        this.ColorTheory = Common.getColorType(1, theory, reference, upper, lower);
                    }
                    this.Notify("Theory");
                    this.Notify("Sort_Theory");
                }
            }
        }

        public decimal Sort_Theory
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Theory == null) ? "" : this.Theory.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// Side 1 reads Ask, and every other side reads Bid. The setter's stored value is never
        /// returned, so Bid and Ask changes are what move this column.
        /// </summary>
        public string Liquidation
        {
            get
            {
                if (this.Side == 1)
                {
                    return this.Ask;
                }
                return this.Bid;
            }
            set
            {
                if (this._Liquidation != value)
                {
                    this._Liquidation = value;
                    this.Notify("Liquidation");
                    this.Notify("Sort_Liquidation");
                }
            }
        }

        public string RealValue
        {
            get
            {
                return this._RealValue;
            }
            set
            {
                if (this._RealValue != value)
                {
                    this._RealValue = value;
                    this.Notify("RealValue");
                    this.Notify("Sort_RealValue");
                }
            }
        }

        public decimal Sort_RealValue
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.RealValue == null) ? "" : this.RealValue.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string UsedMargin
        {
            get
            {
                return this._UsedMargin;
            }
            set
            {
                if (this._UsedMargin != value)
                {
                    this._UsedMargin = value;
                    this.Notify("UsedMargin");
                    this.Notify("Sort_UsedMargin");
                }
            }
        }

        public decimal Sort_UsedMargin
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.UsedMargin == null) ? "" : this.UsedMargin.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        /// <summary>
        /// A new commission rebuilds NetPL as DayPL minus commission. This path does not check
        /// DayPL for "-" or "", so an unavailable DayPL counts as 0. Example: DayPL "-" and
        /// Commission "15" give NetPL "-15.00".
        /// </summary>
        public string Commission
        {
            get
            {
                return this._Commission;
            }
            set
            {
                if (this._Commission != value)
                {
                    this._Commission = value;
                    this.Notify("Commission");
                    this.Notify("Sort_Commission");
                    decimal dayPL = 0M;
                    decimal.TryParse(this.DayPL, out dayPL);
                    decimal commission = 0M;
                    decimal.TryParse(this.Commission, out commission);
                    this.NetPL = (dayPL - commission).ToString("N");
                }
            }
        }

        public decimal Sort_Commission
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Commission == null) ? "" : this.Commission.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Future
        {
            get
            {
                return this._Future;
            }
            set
            {
                if (this._Future != value)
                {
                    this._Future = value;
                    this.Notify("Future");
                }
            }
        }

        public string FutureName
        {
            get
            {
                return this._FutureName;
            }
            set
            {
                if (this._FutureName != value)
                {
                    this._FutureName = value;
                    this.Notify("FutureName");
                }
            }
        }

        /// <summary>
        /// The exercise flags are refreshed before the price is announced. Listeners to
        /// FutureTradingPrice therefore see visibilities that already reflect the new price.
        /// </summary>
        public string FutureTradingPrice
        {
            get
            {
                return this._FutureTradingPrice;
            }
            set
            {
                if (this._FutureTradingPrice != value)
                {
                    this._FutureTradingPrice = value;
                    this.UpdateExerciseVisibility();
                    this.Notify("FutureTradingPrice");
                    this.Notify("Sort_FutureTradingPrice");
                }
            }
        }

        public decimal Sort_FutureTradingPrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.FutureTradingPrice == null) ? "" : this.FutureTradingPrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string FutureChange
        {
            get
            {
                return this._FutureChange;
            }
            set
            {
                if (this._FutureChange != value)
                {
                    this._FutureChange = value;
                    this.Notify("FutureChange");
                    this.Notify("Sort_FutureChange");
                }
            }
        }

        public decimal Sort_FutureChange
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.FutureChange == null) ? "" : this.FutureChange.Replace("%", "").Replace("▼", "").Replace("▲", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string FutureChangePercent
        {
            get
            {
                return this._FutureChangePercent;
            }
            set
            {
                if (this._FutureChangePercent != value)
                {
                    this._FutureChangePercent = value;
                    this.Notify("FutureChangePercent");
                    this.Notify("Sort_FutureChangePercent");
                }
            }
        }

        public decimal Sort_FutureChangePercent
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.FutureChangePercent == null) ? "" : this.FutureChangePercent.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string ReferencePrice
        {
            get
            {
                return this._ReferencePrice;
            }
            set
            {
                if (this._ReferencePrice != value)
                {
                    this._ReferencePrice = value;
                    this.Notify("ReferencePrice");
                    this.Notify("Sort_ReferencePrice");
                }
            }
        }

        public decimal Sort_ReferencePrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.ReferencePrice == null) ? "" : this.ReferencePrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string PrevSettlementPrice
        {
            get
            {
                return this._PrevSettlementPrice;
            }
            set
            {
                if (this._PrevSettlementPrice != value)
                {
                    this._PrevSettlementPrice = value;
                    this.Notify("PrevSettlementPrice");
                    this.Notify("Sort_PrevSettlementPrice");
                }
            }
        }

        public decimal Sort_PrevSettlementPrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.PrevSettlementPrice == null) ? "" : this.PrevSettlementPrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string SettlementPrice
        {
            get
            {
                return this._SettlementPrice;
            }
            set
            {
                if (this._SettlementPrice != value)
                {
                    this._SettlementPrice = value;
                    this.Notify("SettlementPrice");
                    this.Notify("Sort_SettlementPrice");
                }
            }
        }

        public decimal Sort_SettlementPrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.SettlementPrice == null) ? "" : this.SettlementPrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string SettlementPriceChange
        {
            get
            {
                return this._SettlementPriceChange;
            }
            set
            {
                if (this._SettlementPriceChange != value)
                {
                    this._SettlementPriceChange = value;
                    this.Notify("SettlementPriceChange");
                    this.Notify("Sort_SettlementPriceChange");
                }
            }
        }

        public decimal Sort_SettlementPriceChange
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.SettlementPriceChange == null) ? "" : this.SettlementPriceChange.Replace("%", "").Replace("▼", "").Replace("▲", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string SettlementPriceChangePercent
        {
            get
            {
                return this._SettlementPriceChangePercent;
            }
            set
            {
                if (this._SettlementPriceChangePercent != value)
                {
                    this._SettlementPriceChangePercent = value;
                    this.Notify("SettlementPriceChangePercent");
                    this.Notify("Sort_SettlementPriceChangePercent");
                }
            }
        }

        public decimal Sort_SettlementPriceChangePercent
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.SettlementPriceChangePercent == null) ? "" : this.SettlementPriceChangePercent.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string OpenPrice
        {
            get
            {
                return this._OpenPrice;
            }
            set
            {
                if (this._OpenPrice != value)
                {
                    this._OpenPrice = value;
                    this.Notify("OpenPrice");
                }
            }
        }

        /// <summary>
        /// Color codes are plain ints whose meaning belongs to the bound views. In this class
        /// ColorCost, ColorSide, ColorQty, ColorNetPL, ColorMid and ColorTheory are computed.
        /// ColorTrade, ColorUpper and the other color properties are only stored for outside
        /// writers.
        /// </summary>
        public int ColorTrade
        {
            get
            {
                return this._ColorTrade;
            }
            set
            {
                if (this._ColorTrade != value)
                {
                    this._ColorTrade = value;
                    this.Notify("ColorTrade");
                }
            }
        }

        public int ColorUpper
        {
            get
            {
                return this._ColorUpper;
            }
            set
            {
                if (this._ColorUpper != value)
                {
                    this._ColorUpper = value;
                    this.Notify("ColorUpper");
                }
            }
        }

        public int ColorLower
        {
            get
            {
                return this._ColorLower;
            }
            set
            {
                if (this._ColorLower != value)
                {
                    this._ColorLower = value;
                    this.Notify("ColorLower");
                }
            }
        }

        public int ColorChange
        {
            get
            {
                return this._ColorChange;
            }
            set
            {
                if (this._ColorChange != value)
                {
                    this._ColorChange = value;
                    this.Notify("ColorChange");
                }
            }
        }

        public int ColorValue
        {
            get
            {
                return this._ColorValue;
            }
            set
            {
                if (this._ColorValue != value)
                {
                    this._ColorValue = value;
                    this.Notify("ColorValue");
                }
            }
        }

        public int ColorOpenPL
        {
            get
            {
                return this._ColorOpenPL;
            }
            set
            {
                if (this._ColorOpenPL != value)
                {
                    this._ColorOpenPL = value;
                    this.Notify("ColorOpenPL");
                }
            }
        }

        public int ColorDayPL
        {
            get
            {
                return this._ColorDayPL;
            }
            set
            {
                if (this._ColorDayPL != value)
                {
                    this._ColorDayPL = value;
                    this.Notify("ColorDayPL");
                }
            }
        }

        public int ColorNetPL
        {
            get
            {
                return this._ColorNetPL;
            }
            set
            {
                if (this._ColorNetPL != value)
                {
                    this._ColorNetPL = value;
                    this.Notify("ColorNetPL");
                }
            }
        }

        public int ColorCost
        {
            get
            {
                return this._ColorCost;
            }
            set
            {
                if (this._ColorCost != value)
                {
                    this._ColorCost = value;
                    this.Notify("ColorCost");
                }
            }
        }

        public int ColorSide
        {
            get
            {
                return this._ColorSide;
            }
            set
            {
                if (this._ColorSide != value)
                {
                    this._ColorSide = value;
                    this.Notify("ColorSide");
                }
            }
        }

        public int ColorQty
        {
            get
            {
                return this._ColorQty;
            }
            set
            {
                if (this._ColorQty != value)
                {
                    this._ColorQty = value;
                    this.Notify("ColorQty");
                }
            }
        }

        public int ColorTheory
        {
            get
            {
                return this._ColorTheory;
            }
            set
            {
                if (this._ColorTheory != value)
                {
                    this._ColorTheory = value;
                    this.Notify("ColorTheory");
                }
            }
        }

        public int ColorMid
        {
            get
            {
                return this._ColorMid;
            }
            set
            {
                if (this._ColorMid != value)
                {
                    this._ColorMid = value;
                    this.Notify("ColorMid");
                }
            }
        }

        /// <summary>
        /// ColorBid and ColorAsk also notify ColorLiquidation, whose getter selects one of them by
        /// Side.
        /// </summary>
        public int ColorBid
        {
            get
            {
                return this._ColorBid;
            }
            set
            {
                if (this._ColorBid != value)
                {
                    this._ColorBid = value;
                    this.Notify("ColorBid");
                    this.Notify("ColorLiquidation");
                }
            }
        }

        public int ColorAsk
        {
            get
            {
                return this._ColorAsk;
            }
            set
            {
                if (this._ColorAsk != value)
                {
                    this._ColorAsk = value;
                    this.Notify("ColorAsk");
                    this.Notify("ColorLiquidation");
                }
            }
        }

        /// <summary>
        /// Side 1 shows the ask color, and any other side the bid color. This matches which price
        /// Liquidation shows.
        /// </summary>
        public int ColorLiquidation
        {
            get
            {
                if (this.Side == 1)
                {
                    return this.ColorAsk;
                }
                return this.ColorBid;
            }
            set
            {
            }
        }

        public int ColorAvgPrice
        {
            get
            {
                return this._ColorAvgPrice;
            }
            set
            {
                if (this._ColorAvgPrice != value)
                {
                    this._ColorAvgPrice = value;
                    this.Notify("ColorAvgPrice");
                }
            }
        }

        public int ColorSettlementPrice
        {
            get
            {
                return this._ColorSettlementPrice;
            }
            set
            {
                if (this._ColorSettlementPrice != value)
                {
                    this._ColorSettlementPrice = value;
                    this.Notify("ColorSettlementPrice");
                }
            }
        }

        public int ColorFuture
        {
            get
            {
                return this._ColorFuture;
            }
            set
            {
                if (this._ColorFuture != value)
                {
                    this._ColorFuture = value;
                    this.Notify("ColorFuture");
                }
            }
        }

        public bool IsAnalysis
        {
            get
            {
                return this._IsAnalysis;
            }
            set
            {
                if (this._IsAnalysis != value)
                {
                    this._IsAnalysis = value;
                    this.Notify("IsAnalysis");
                }
            }
        }

        public bool EnableAnalysis
        {
            get
            {
                return this._EnableAnalysis;
            }
            set
            {
                if (this._EnableAnalysis != value)
                {
                    this._EnableAnalysis = value;
                    this.Notify("EnableAnalysis");
                }
            }
        }

        /// <summary>
        /// Toggling the filter flag keeps the static Common.list_filter_position_symbol in step and
        /// then broadcasts a message so listeners can reapply the filter. The list holds each
        /// symbol at most once, so two rows with the same symbol share one entry, and clearing
        /// either row removes it for both.
        /// </summary>
        public bool IsFilter
        {
            get
            {
                return this._IsFilter;
            }
            set
            {
                if (this._IsFilter != value)
                {
                    this._IsFilter = value;
                    this.Notify("IsFilter");
                    if (this._IsFilter)
                    {
                        // The Contains check keeps duplicates out when several rows for one symbol
                        // are flagged.
                        if (!Common.list_filter_position_symbol.Contains(this.Symbol))
                        {
                            Common.list_filter_position_symbol.Add(this.Symbol);
                        }
                    }
                    else if (Common.list_filter_position_symbol.Contains(this.Symbol))
                    {
                        Common.list_filter_position_symbol.Remove(this.Symbol);
                    }
                    // Sent on every real change, in either direction, with no payload.
                    Func.SendMessage(this, I4Framework.Define.MessageType.ALL, null, "OrderManager_FilterPositionSymbol");
                }
            }
        }

        public string CallPut
        {
            get
            {
                return this._CallPut;
            }
            set
            {
                if (this._CallPut != value)
                {
                    this._CallPut = value;
                    this.Notify("CallPut");
                }
            }
        }

        /// <summary>
        /// A new expiry date reruns UpdateExerciseVisibility, which recomputes LeftDay, the
        /// countdown visibility and the exercise flags. This only happens for symbols with the
        /// option prefix.
        /// </summary>
        public string EndDate
        {
            get
            {
                return this._EndDate;
            }
            set
            {
                if (this._EndDate != value)
                {
                    this._EndDate = value;
                    this.Notify("EndDate");
                    this.UpdateExerciseVisibility();
                }
            }
        }

        public string HV20
        {
            get
            {
                return this._HV20;
            }
            set
            {
                if (this._HV20 != value)
                {
                    this._HV20 = value;
                    this.Notify("HV20");
                }
            }
        }

        public string IV
        {
            get
            {
                return this._IV;
            }
            set
            {
                if (this._IV != value)
                {
                    this._IV = value;
                    this.Notify("IV");
                    this.Notify("Sort_IV");
                }
            }
        }

        /// <summary>
        /// The Greeks and IV share the sort-key pattern of stripping "%" and parsing. HV20, BIV,
        /// SIV and PIV have no sort key and only notify their own name.
        /// </summary>
        public decimal Sort_IV
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.IV == null) ? "" : this.IV.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string BIV
        {
            get
            {
                return this._BIV;
            }
            set
            {
                if (this._BIV != value)
                {
                    this._BIV = value;
                    this.Notify("BIV");
                }
            }
        }

        public string SIV
        {
            get
            {
                return this._SIV;
            }
            set
            {
                if (this._SIV != value)
                {
                    this._SIV = value;
                    this.Notify("SIV");
                }
            }
        }

        public string PIV
        {
            get
            {
                return this._PIV;
            }
            set
            {
                if (this._PIV != value)
                {
                    this._PIV = value;
                    this.Notify("PIV");
                }
            }
        }

        public string Delta
        {
            get
            {
                return this._Delta;
            }
            set
            {
                if (this._Delta != value)
                {
                    this._Delta = value;
                    this.Notify("Delta");
                    this.Notify("Sort_Delta");
                }
            }
        }

        public decimal Sort_Delta
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Delta == null) ? "" : this.Delta.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Gamma
        {
            get
            {
                return this._Gamma;
            }
            set
            {
                if (this._Gamma != value)
                {
                    this._Gamma = value;
                    this.Notify("Gamma");
                    this.Notify("Sort_Gamma");
                }
            }
        }

        public decimal Sort_Gamma
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Gamma == null) ? "" : this.Gamma.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Theta
        {
            get
            {
                return this._Theta;
            }
            set
            {
                if (this._Theta != value)
                {
                    this._Theta = value;
                    this.Notify("Theta");
                    this.Notify("Sort_Theta");
                }
            }
        }

        public decimal Sort_Theta
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Theta == null) ? "" : this.Theta.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Vega
        {
            get
            {
                return this._Vega;
            }
            set
            {
                if (this._Vega != value)
                {
                    this._Vega = value;
                    this.Notify("Vega");
                    this.Notify("Sort_Vega");
                }
            }
        }

        public decimal Sort_Vega
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Vega == null) ? "" : this.Vega.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Rho
        {
            get
            {
                return this._Rho;
            }
            set
            {
                if (this._Rho != value)
                {
                    this._Rho = value;
                    this.Notify("Rho");
                    this.Notify("Sort_Rho");
                }
            }
        }

        public decimal Sort_Rho
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.Rho == null) ? "" : this.Rho.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public int BidVolume
        {
            get
            {
                return this._BidVolume;
            }
            set
            {
                if (this._BidVolume != value)
                {
                    this._BidVolume = value;
                    this.Notify("BidVolume");
                }
            }
        }

        public int AskVolume
        {
            get
            {
                return this._AskVolume;
            }
            set
            {
                if (this._AskVolume != value)
                {
                    this._AskVolume = value;
                    this.Notify("AskVolume");
                }
            }
        }

        /// <summary>
        /// A strike change only notifies. RealValue and the exercise flags use the new strike the
        /// next time TradingPrice, FutureTradingPrice or EndDate changes.
        /// </summary>
        public string StrikePrice
        {
            get
            {
                return this._StrikePrice;
            }
            set
            {
                if (this._StrikePrice != value)
                {
                    this._StrikePrice = value;
                    this.Notify("StrikePrice");
                    this.Notify("Sort_StrikePrice");
                }
            }
        }

        public decimal Sort_StrikePrice
        {
            get
            {
                decimal result = 0M;
                decimal.TryParse((this.StrikePrice == null) ? "" : this.StrikePrice.Replace("%", ""), out result);
                return result;
            }
            set
            {
            }
        }

        public string Month
        {
            get
            {
                return this._Month;
            }
            set
            {
                if (this._Month != value)
                {
                    this._Month = value;
                    this.Notify("Month");
                }
            }
        }

        public string PLMark
        {
            get
            {
                return this._PLMark;
            }
            set
            {
                if (this._PLMark != value)
                {
                    this._PLMark = value;
                    this.Notify("PLMark");
                }
            }
        }

        public string PLTrading
        {
            get
            {
                return this._PLTrading;
            }
            set
            {
                if (this._PLTrading != value)
                {
                    this._PLTrading = value;
                    this.Notify("PLTrading");
                }
            }
        }

        public string MarksChg
        {
            get
            {
                return this._MarksChg;
            }
            set
            {
                if (this._MarksChg != value)
                {
                    this._MarksChg = value;
                    this.Notify("MarksChg");
                }
            }
        }

        public string MarksMargin
        {
            get
            {
                return this._MarksMargin;
            }
            set
            {
                if (this._MarksMargin != value)
                {
                    this._MarksMargin = value;
                    this.Notify("MarksMargin");
                }
            }
        }

        public string IVChg
        {
            get
            {
                return this._IVChg;
            }
            set
            {
                if (this._IVChg != value)
                {
                    this._IVChg = value;
                    this.Notify("IVChg");
                }
            }
        }

        public string SL
        {
            get
            {
                return this._SL;
            }
            set
            {
                if (this._SL != value)
                {
                    this._SL = value;
                    this.Notify("SL");
                }
            }
        }

        public string TP
        {
            get
            {
                return this._TP;
            }
            set
            {
                if (this._TP != value)
                {
                    this._TP = value;
                    this.Notify("TP");
                }
            }
        }

        public string CurrencyToClient
        {
            get
            {
                return this._CurrencyToClient;
            }
            set
            {
                if (this._CurrencyToClient != value)
                {
                    this._CurrencyToClient = value;
                    this.Notify("CurrencyToClient");
                }
            }
        }

        /// <summary>
        /// Expanding or collapsing a row broadcasts a message with an empty payload so listeners
        /// can rebuild their filtering, in addition to the normal notification.
        /// </summary>
        public bool IsExpand
        {
            get
            {
                return this._IsExpand;
            }
            set
            {
                if (this._IsExpand != value)
                {
                    this._IsExpand = value;
                    this.Notify("IsExpand");
                    Func.SendMessage(this, I4Framework.Define.MessageType.ALL, "", "OrderManager_SetFilter");
                }
            }
        }

        /// <summary>
        /// Changing IsDetail does not recompute ExpanderVisibility. That was chosen from the flag
        /// only in the constructor.
        /// </summary>
        public bool IsDetail
        {
            get
            {
                return this._IsDetail;
            }
            set
            {
                if (this._IsDetail != value)
                {
                    this._IsDetail = value;
                    this.Notify("IsDetail");
                }
            }
        }

        /// <summary>
        /// StrategyNo and Strategy are independent after construction. Setting the number does not
        /// look up a new name.
        /// </summary>
        public string StrategyNo
        {
            get
            {
                return this._StrategyNo;
            }
            set
            {
                if (this._StrategyNo != value)
                {
                    this._StrategyNo = value;
                    this.Notify("StrategyNo");
                }
            }
        }

        public string Strategy
        {
            get
            {
                return this._Strategy;
            }
            set
            {
                if (this._Strategy != value)
                {
                    this._Strategy = value;
                    this.Notify("Strategy");
                }
            }
        }

        public int GroupQty
        {
            get
            {
                return this._GroupQty;
            }
            set
            {
                if (this._GroupQty != value)
                {
                    this._GroupQty = value;
                    this.Notify("GroupQty");
                }
            }
        }

        public string UID
        {
            get
            {
                return this._UID;
            }
            set
            {
                if (this._UID != value)
                {
                    this._UID = value;
                    this.Notify("UID");
                }
            }
        }

        public string GroupPrice
        {
            get
            {
                return this._GroupPrice;
            }
            set
            {
                if (this._GroupPrice != value)
                {
                    this._GroupPrice = value;
                    this.Notify("GroupPrice");
                }
            }
        }

        /// <summary>
        /// Set in the constructor from IsDetail. The setter lets callers override it without
        /// touching IsDetail.
        /// </summary>
        public Visibility ExpanderVisibility
        {
            get
            {
                return this._ExpanderVisibility;
            }
            set
            {
                if (this._ExpanderVisibility != value)
                {
                    this._ExpanderVisibility = value;
                    this.Notify("ExpanderVisibility");
                }
            }
        }

        /// <summary>
        /// Written by UpdateExerciseVisibility. Flags 1 and 2 come from the favorable price
        /// comparison, and 3 and 4 from the rest. Odd numbers go with positive net quantity.
        /// </summary>
        public Visibility ExerciseVisibility1
        {
            get
            {
                return this._ExerciseVisibility1;
            }
            set
            {
                if (this._ExerciseVisibility1 != value)
                {
                    this._ExerciseVisibility1 = value;
                    this.Notify("ExerciseVisibility1");
                }
            }
        }

        public Visibility ExerciseVisibility2
        {
            get
            {
                return this._ExerciseVisibility2;
            }
            set
            {
                if (this._ExerciseVisibility2 != value)
                {
                    this._ExerciseVisibility2 = value;
                    this.Notify("ExerciseVisibility2");
                }
            }
        }

        public Visibility ExerciseVisibility3
        {
            get
            {
                return this._ExerciseVisibility3;
            }
            set
            {
                if (this._ExerciseVisibility3 != value)
                {
                    this._ExerciseVisibility3 = value;
                    this.Notify("ExerciseVisibility3");
                }
            }
        }

        public Visibility ExerciseVisibility4
        {
            get
            {
                return this._ExerciseVisibility4;
            }
            set
            {
                if (this._ExerciseVisibility4 != value)
                {
                    this._ExerciseVisibility4 = value;
                    this.Notify("ExerciseVisibility4");
                }
            }
        }

        public Visibility TimeCloseVisibility
        {
            get
            {
                return this._TimeCloseVisibility;
            }
            set
            {
                if (this._TimeCloseVisibility != value)
                {
                    this._TimeCloseVisibility = value;
                    this.Notify("TimeCloseVisibility");
                }
            }
        }

        public string SecurityName
        {
            get
            {
                return this._SecurityName;
            }
            set
            {
                if (this._SecurityName != value)
                {
                    this._SecurityName = value;
                    this.Notify("SecurityName");
                }
            }
        }

        /// <summary>
        /// Days to expiry from UpdateExerciseVisibility, counted inclusively. The setter also
        /// notifies LeftDayString so the labelled text follows.
        /// </summary>
        public int LeftDay
        {
            get
            {
                return this._LeftDay;
            }
            set
            {
                if (this._LeftDay != value)
                {
                    this._LeftDay = value;
                    this.Notify("LeftDay");
                    this.Notify("LeftDayString");
                }
            }
        }

        /// <summary>
        /// Combines the localized label (with an English fallback) and the stored day count.
        /// Example: 5 days gives "Left Day: 5" when the resource is missing.
        /// </summary>
        public string LeftDayString
        {
            get
            {
                return (Func.GetResource("PositionReport.k46", "Left Day: ").ToString() + this._LeftDay);
            }
            set
            {
            }
        }

        /// <summary>
        /// FrozenAmount is the only frozen counter that feeds AvailableAmount, so its setter
        /// notifies that property for recomputation.
        /// </summary>
        public int FrozenAmount
        {
            get
            {
                return this._FrozenAmount;
            }
            set
            {
                if (this._FrozenAmount != value)
                {
                    this._FrozenAmount = value;
                    this.Notify("FrozenAmount");
                    this.Notify("AvailableAmount");
                }
            }
        }

        /// <summary>
        /// Recomputed on every read as |Qty| minus |FrozenAmount|, negated for side 2. Example: Qty
        /// 10, frozen 4, side 1 gives 6. For TC.S. symbols the getter also sets BtnEnable, so a
        /// binding's read can raise a BtnEnable notification. Math.Abs on int.MinValue throws here,
        /// and nothing catches it.
        /// </summary>
        public int AvailableAmount
        {
            get
            {
                this._AvailableAmount = Math.Abs(this.Qty) - Math.Abs(this._FrozenAmount);
                if (this.Side == 2)
                {
                    this._AvailableAmount = -this._AvailableAmount;
                }
                if (this.Symbol.StartsWith("TC.S."))
                {
                    if (this._AvailableAmount > 0)
                    {
                        this.BtnEnable = true;
                    }
                    else
                    {
                        this.BtnEnable = false;
                    }
                }
                return this._AvailableAmount;
            }
            set
            {
            }
        }

        /// <summary>
        /// LongFrozen, ShortFrozen and their amount counterparts are plain stored counters from the
        /// constructor. They are not used in AvailableAmount or any other calculation in this
        /// class.
        /// </summary>
        public int LongFrozen
        {
            get
            {
                return this._LongFrozen;
            }
            set
            {
                if (this._LongFrozen != value)
                {
                    this._LongFrozen = value;
                    this.Notify("LongFrozen");
                }
            }
        }

        public int ShortFrozen
        {
            get
            {
                return this._ShortFrozen;
            }
            set
            {
                if (this._ShortFrozen != value)
                {
                    this._ShortFrozen = value;
                    this.Notify("ShortFrozen");
                }
            }
        }

        public int LongFrozenAmount
        {
            get
            {
                return this._LongFrozenAmount;
            }
            set
            {
                if (this._LongFrozenAmount != value)
                {
                    this._LongFrozenAmount = value;
                    this.Notify("LongFrozenAmount");
                }
            }
        }

        public int ShortFrozenAmount
        {
            get
            {
                return this._ShortFrozenAmount;
            }
            set
            {
                if (this._ShortFrozenAmount != value)
                {
                    this._ShortFrozenAmount = value;
                    this.Notify("ShortFrozenAmount");
                }
            }
        }

        /// <summary>
        /// Open and close volumes and amounts are stored and notified only. No other member reads
        /// them.
        /// </summary>
        public int OpenVolume
        {
            get
            {
                return this._OpenVolume;
            }
            set
            {
                if (this._OpenVolume != value)
                {
                    this._OpenVolume = value;
                    this.Notify("OpenVolume");
                }
            }
        }

        public int CloseVolume
        {
            get
            {
                return this._CloseVolume;
            }
            set
            {
                if (this._CloseVolume != value)
                {
                    this._CloseVolume = value;
                    this.Notify("CloseVolume");
                }
            }
        }

        public string OpenAmount
        {
            get
            {
                return this._OpenAmount;
            }
            set
            {
                if (this._OpenAmount != value)
                {
                    this._OpenAmount = value;
                    this.Notify("OpenAmount");
                }
            }
        }

        public string CloseAmount
        {
            get
            {
                return this._CloseAmount;
            }
            set
            {
                if (this._CloseAmount != value)
                {
                    this._CloseAmount = value;
                    this.Notify("CloseAmount");
                }
            }
        }

        /// <summary>
        /// OpenCost is read by the OpenPL setter as the percentage base. Changing OpenCost alone
        /// does not recompute OpenPLPercent; it takes effect at the next OpenPL change.
        /// </summary>
        public string OpenCost
        {
            get
            {
                return this._OpenCost;
            }
            set
            {
                if (this._OpenCost != value)
                {
                    this._OpenCost = value;
                    this.Notify("OpenCost");
                }
            }
        }

        /// <summary>
        /// The close-profit, margin, cash and strike or abandon frozen values that follow are
        /// display-only fields. They are set from the constructor and by later assignments, and no
        /// calculation here uses them.
        /// </summary>
        public string CloseProfitByDate
        {
            get
            {
                return this._CloseProfitByDate;
            }
            set
            {
                if (this._CloseProfitByDate != value)
                {
                    this._CloseProfitByDate = value;
                    this.Notify("CloseProfitByDate");
                }
            }
        }

        public string CloseProfitByTrade
        {
            get
            {
                return this._CloseProfitByTrade;
            }
            set
            {
                if (this._CloseProfitByTrade != value)
                {
                    this._CloseProfitByTrade = value;
                    this.Notify("CloseProfitByTrade");
                }
            }
        }

        public string PreMargin
        {
            get
            {
                return this._PreMargin;
            }
            set
            {
                if (this._PreMargin != value)
                {
                    this._PreMargin = value;
                    this.Notify("PreMargin");
                }
            }
        }

        public string FrozenCash
        {
            get
            {
                return this._FrozenCash;
            }
            set
            {
                if (this._FrozenCash != value)
                {
                    this._FrozenCash = value;
                    this.Notify("FrozenCash");
                }
            }
        }

        public string CashIn
        {
            get
            {
                return this._CashIn;
            }
            set
            {
                if (this._CashIn != value)
                {
                    this._CashIn = value;
                    this.Notify("CashIn");
                }
            }
        }

        public int StrikeFrozen
        {
            get
            {
                return this._StrikeFrozen;
            }
            set
            {
                if (this._StrikeFrozen != value)
                {
                    this._StrikeFrozen = value;
                    this.Notify("StrikeFrozen");
                }
            }
        }

        public string StrikeFrozenAmount
        {
            get
            {
                return this._StrikeFrozenAmount;
            }
            set
            {
                if (this._StrikeFrozenAmount != value)
                {
                    this._StrikeFrozenAmount = value;
                    this.Notify("StrikeFrozenAmount");
                }
            }
        }

        public int AbandonFrozen
        {
            get
            {
                return this._AbandonFrozen;
            }
            set
            {
                if (this._AbandonFrozen != value)
                {
                    this._AbandonFrozen = value;
                    this.Notify("AbandonFrozen");
                }
            }
        }

        /// <summary>
        /// Combination counters and Covered are stored and notified only.
        /// </summary>
        public int CombPosition
        {
            get
            {
                return this._CombPosition;
            }
            set
            {
                if (this._CombPosition != value)
                {
                    this._CombPosition = value;
                    this.Notify("CombPosition");
                }
            }
        }

        public int CombLongFrozen
        {
            get
            {
                return this._CombLongFrozen;
            }
            set
            {
                if (this._CombLongFrozen != value)
                {
                    this._CombLongFrozen = value;
                    this.Notify("CombLongFrozen");
                }
            }
        }

        public int CombShortFrozen
        {
            get
            {
                return this._CombShortFrozen;
            }
            set
            {
                if (this._CombShortFrozen != value)
                {
                    this._CombShortFrozen = value;
                    this.Notify("CombShortFrozen");
                }
            }
        }

        public int Covered
        {
            get
            {
                return this._Covered;
            }
            set
            {
                if (this._Covered != value)
                {
                    this._Covered = value;
                    this.Notify("Covered");
                }
            }
        }

        /// <summary>
        /// The today and yesterday long or short quantities are separate from TQty, YQty, Qty and
        /// the sum fields. Nothing here keeps them consistent with each other.
        /// </summary>
        public int TodayLongQty
        {
            get
            {
                return this._TodayLongQty;
            }
            set
            {
                if (this._TodayLongQty != value)
                {
                    this._TodayLongQty = value;
                    this.Notify("TodayLongQty");
                }
            }
        }

        public int TodayShortQty
        {
            get
            {
                return this._TodayShortQty;
            }
            set
            {
                if (this._TodayShortQty != value)
                {
                    this._TodayShortQty = value;
                    this.Notify("TodayShortQty");
                }
            }
        }

        public int YdLongQty
        {
            get
            {
                return this._YdLongQty;
            }
            set
            {
                if (this._YdLongQty != value)
                {
                    this._YdLongQty = value;
                    this.Notify("YdLongQty");
                }
            }
        }

        public int YdShortQty
        {
            get
            {
                return this._YdShortQty;
            }
            set
            {
                if (this._YdShortQty != value)
                {
                    this._YdShortQty = value;
                    this.Notify("YdShortQty");
                }
            }
        }

        /// <summary>
        /// Per-side average prices are kept as preformatted strings. They are independent of the
        /// scaled AvgPrice that CalcCost uses.
        /// </summary>
        public string LongAvgPrice
        {
            get
            {
                return this._LongAvgPrice;
            }
            set
            {
                if (this._LongAvgPrice != value)
                {
                    this._LongAvgPrice = value;
                    this.Notify("LongAvgPrice");
                }
            }
        }

        public string ShortAvgPrice
        {
            get
            {
                return this._ShortAvgPrice;
            }
            set
            {
                if (this._ShortAvgPrice != value)
                {
                    this._ShortAvgPrice = value;
                    this.Notify("ShortAvgPrice");
                }
            }
        }

        /// <summary>
        /// Working order counts are stored and notified only.
        /// </summary>
        public int WorkingLong
        {
            get
            {
                return this._WorkingLong;
            }
            set
            {
                if (this._WorkingLong != value)
                {
                    this._WorkingLong = value;
                    this.Notify("WorkingLong");
                }
            }
        }

        public int WorkingShort
        {
            get
            {
                return this._WorkingShort;
            }
            set
            {
                if (this._WorkingShort != value)
                {
                    this._WorkingShort = value;
                    this.Notify("WorkingShort");
                }
            }
        }

        /// <summary>
        /// Stored as text exactly as given. It is not parsed or compared anywhere in this class.
        /// </summary>
        public string Time
        {
            get
            {
                return this._Time;
            }
            set
            {
                if (this._Time != value)
                {
                    this._Time = value;
                    this.Notify("Time");
                }
            }
        }

        public int Lock_ExecFrozen
        {
            get
            {
                return this._Lock_ExecFrozen;
            }
            set
            {
                if (this._Lock_ExecFrozen != value)
                {
                    this._Lock_ExecFrozen = value;
                    this.Notify("Lock_ExecFrozen");
                }
            }
        }

        /// <summary>
        /// LongAvailable and ShortAvailable are stored as given. They do not feed or reflect the
        /// computed AvailableAmount.
        /// </summary>
        public int LongAvailable
        {
            get
            {
                return this._LongAvailable;
            }
            set
            {
                if (this._LongAvailable != value)
                {
                    this._LongAvailable = value;
                    this.Notify("LongAvailable");
                }
            }
        }

        public int ShortAvailable
        {
            get
            {
                return this._ShortAvailable;
            }
            set
            {
                if (this._ShortAvailable != value)
                {
                    this._ShortAvailable = value;
                    this.Notify("ShortAvailable");
                }
            }
        }

        /// <summary>
        /// Today's buy, sell and total quantities are stored separately. TodayTotalQty is not
        /// derived from the other two.
        /// </summary>
        public int TodayBuyQty
        {
            get
            {
                return this._TodayBuyQty;
            }
            set
            {
                if (this._TodayBuyQty != value)
                {
                    this._TodayBuyQty = value;
                    this.Notify("TodayBuyQty");
                }
            }
        }

        public int TodaySellQty
        {
            get
            {
                return this._TodaySellQty;
            }
            set
            {
                if (this._TodaySellQty != value)
                {
                    this._TodaySellQty = value;
                    this.Notify("TodaySellQty");
                }
            }
        }

        public int TodayTotalQty
        {
            get
            {
                return this._TodayTotalQty;
            }
            set
            {
                if (this._TodayTotalQty != value)
                {
                    this._TodayTotalQty = value;
                    this.Notify("TodayTotalQty");
                }
            }
        }

        /// <summary>
        /// Defaults to "0" in the constructor. Nothing in this class reads it.
        /// </summary>
        public string OptionStyle
        {
            get
            {
                return this._OptionStyle;
            }
            set
            {
                if (this._OptionStyle != value)
                {
                    this._OptionStyle = value;
                    this.Notify("OptionStyle");
                }
            }
        }

        /// <summary>
        /// dataobj, QuoteData and QuoteDataGreeks are plain object slots without change
        /// notification, so bindings are not told when they are replaced.
        /// </summary>
        public object dataobj
        {
            get
            {
                return this._dataobj;
            }
            set
            {
                this._dataobj = value;
            }
        }

        public object QuoteData
        {
            get
            {
                return this._QuoteData;
            }
            set
            {
                this._QuoteData = value;
            }
        }

        public object QuoteDataGreeks
        {
            get
            {
                return this._QuoteDataGreeks;
            }
            set
            {
                this._QuoteDataGreeks = value;
            }
        }
    }
}
