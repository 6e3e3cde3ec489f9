/*
 * Shows the shared position list Common.positionDatas2 in a sortable, groupable grid and keeps
 * each row's quote fields current from a quote feed. One static ListCollectionView wraps that
 * list. The constructor sets the view's sort order and grid binding and registers for two
 * framework messages. On first Loaded, the static quote API handlers are attached on a worker
 * thread. QuoteAPI_OnQuoteData then writes prices, market value, change text, color codes and
 * option theoretical values into every row whose Symbol matches the incoming quote, while combo
 * boxes switch grouping and visible columns and framework messages reset the filter or refresh the
 * view.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft;
using Microsoft.Win32;
using I4Framework;

using System.Windows.Threading;

using Util = TCoreAPI.Util;
using TCQuoteWrapperAPILib;

using TCTradeWrapperAPILib;
using Xceed.Wpf.Toolkit;

using Define = I4Framework.Define;
using System.ComponentModel;

namespace Order
{
    /// <summary>
    /// UserControl5.xaml 的互動邏輯
    /// </summary>
    public partial class UserControl5 : UserControl
    {
        /// <summary>
        /// Static, so every instance of this control shares one quote API reference; it stays null
        /// until the first Loaded handler's worker thread assigns it, and the null check in Loaded
        /// keeps later loads from attaching the handlers again.
        /// </summary>
        static public TCQuoteAPIEx QuoteAPI = null;
        #region == 參數 ==
        /// <summary>
        /// Guards the one-time filter setup in UserControl5_Loaded, since Loaded can be raised
        /// again each time the control re-enters the visual tree.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Static view over the shared position collection; sorting, grouping, filtering and
        /// refreshes all act on this one view, so every instance that binds it sees the same
        /// arrangement.
        /// </summary>
        static public ListCollectionView view = new ListCollectionView(Common.positionDatas2);
        public string groupID = "";
        static public List<string> m_subSymbolList = new List<string>();
        /// <summary>
        /// UIDs of rows the user has expanded; Button_Click adds a UID when a row is expanded and
        /// removes it when the row is collapsed.
        /// </summary>
        private List<string> list_expand_group = new List<string>();
        #endregion

        #region == 初始 ==

        #region == 建構子 ==
        /// <summary>
        /// Sets up the shared view and binds it to the grid before Loaded runs; the quote
        /// subscription is deferred to the Loaded handler.
        /// </summary>
        public UserControl5()
        {
            InitializeComponent();

            // Sort keys apply in the order added: Account ascending is the primary key, then
            // StrategyNo and UID descending, then Symbol and LongShort ascending to break
            // remaining ties.
            view.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("StrategyNo", ListSortDirection.Descending));
            view.SortDescriptions.Add(new SortDescription("UID", ListSortDirection.Descending));
            view.SortDescriptions.Add(new SortDescription("Symbol", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("LongShort", ListSortDirection.Ascending));

            GroupStyle groupStyle = new GroupStyle();
            // The selector comes from this control's resources and picks a container style for
            // each group; the GroupStyle only takes effect once SetGroup adds a GroupDescription.
            groupStyle.ContainerStyleSelector = this.FindResource("groupItemStyleSelector") as GroupItemStyleSelector;
            myDataGrid.GroupStyle.Add(groupStyle);

            myDataGrid.ItemsSource = view;

            this.Loaded += UserControl5_Loaded;

            //訊息
            Func.RegisterMessage(this, "OrderManager_SetFilter", false);
            // Both registered names are matched as strings in OnFrameworkMessageEx, so a name
            // changed here must be changed there too.
            Func.RegisterMessage(this, "OrderManager_RefreshPositionData", false);
        }
        #endregion

        #region == Loaded ==
        /// <summary>
        /// Runs on every Loaded, but only the first run applies the filter, and the quote handlers
        /// are only attached while the static QuoteAPI is still null.
        /// </summary>
        private void UserControl5_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isFirstLoad)
                {
                    isFirstLoad = false;

                    // Reads the app-wide TargetSymbolList property, with an empty string as the
                    // default, and converts it to text for SetFilter.
                    string TargetSymbolList = Func.GetAppCommonProperty("TargetSymbolList", "").ToString();
                    SetFilter(TargetSymbolList);
                }

                if (QuoteAPI == null)
                {
                    // Fetching the API and attaching the handlers happens on a new thread so the
                    // Loaded handler returns at once; any failure there is logged from that thread
                    // and does not reach the outer catch.
                    new Thread(() =>
                    {
                        try
                        {
                            // The host creates the quote API; the first panel subscribes to it.
                            QuoteAPI = TCoreService.ConnectChecker.QuoteAPI;
                            QuoteAPI.OnQuoteData += QuoteAPI_OnQuoteData;
                            QuoteAPI.OnCommandMsg += QuoteAPI_OnCommandMsg;
                        }
                        catch (Exception ex)
                        {
                            // If this fails after QuoteAPI was assigned, QuoteAPI is no longer
                            // null, so later loads will not retry the subscription.
                            Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }).Start();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #endregion

        #endregion

        #region == 事件 ==

        #region == 報價 ==
        /// <summary>
        /// Command messages from the quote API are received but not acted on.
        /// </summary>
        private void QuoteAPI_OnCommandMsg(int MsgType, int MsgCode, string MsgString)
        {
        }

        /// <summary>
        /// Handles two kinds of data. Greeks for options set the Theory text of matching rows.
        /// Quotes for stocks, futures and options are unpacked into the locals below and then
        /// written into every row whose Symbol matches. Any other data type or security type leaves
        /// the rows untouched.
        /// </summary>
        private void QuoteAPI_OnQuoteData(int SecurityType, int DataType, object QuoteData)
        {
            //報價事件
            try
            {
                if (DataType == (int)TCQuoteWrapperAPILib.EN_DATA_TYPE.DT_GREEKS)
                {
                    switch (SecurityType)
                    {
                        case (int)TCQuoteWrapperAPILib.EN_SECURITY_TYPE.ST_OPTION:
                            {
                                #region == Option ==
                                // The cast assumes that greeks data for an option is an
                                // OptionGreeks object; if it is not, the outer catch logs the
                                // exception.
                                TCQuoteWrapperAPILib.OptionGreeks pData = (TCQuoteWrapperAPILib.OptionGreeks)QuoteData;

                                // long.MinValue is treated as an absent theoretical value and
                                // becomes an empty string, so no row is updated; any other value
                                // is divided by the fixed divisor into a decimal before being
                                // shown as text.
                                string strTv = (pData.TheoVal != long.MinValue) ? ((decimal)pData.TheoVal / 10000000000).ToString() : "";

                                if (strTv != "")
                                {
                                    //Why: 商品規格不同
                                    Util.InstrumentInfo info = Util.GetInstrumentInfo(pData.Symbol);
                                    // Precision falls back to 0 when the tick size text does not
                                    // parse as a double.
                                    double tickSize = 0;
                                    int precision = -1;
                                    if (double.TryParse(info.TickSize, out tickSize))
                                    {
                                        string strTickSize = tickSize.ToString();
                                        // The decimal places are counted from the tick size text.
                                        // For "0.05", Length is 4 and the '.' is at index 1, so 4
                                        // - 1 - 1 = 2 places. A whole tick such as "5" has none.
                                        precision = strTickSize.IndexOf('.') < 0 ? 0 : strTickSize.Length - strTickSize.IndexOf('.') - 1;
                                    }
                                    else
                                    {
                                        precision = 0;
                                    }

                                    // Rounds half away from zero to the tick's number of decimals;
                                    // with a tick of 0.05 (2 places), 12.345 becomes 12.35 and is
                                    // written as "12.35".
                                    strTv = string.Format("{0:F" + precision + "}", Math.Round(decimal.Parse(strTv), precision, MidpointRounding.AwayFromZero));

                                    #region == 更新結算 ==
                                    // Every row holding this symbol receives the same formatted
                                    // value, so separate positions in one option all show the same
                                    // theory price.
                                    foreach (var dt in Common.positionDatas2)
                                    {
                                        //如果同一個商品
                                        if (dt.Symbol == pData.Symbol)
                                        {
                                            dt.Theory = strTv;
                                        }
                                    }
                                    #endregion
                                }
                                #endregion
                            }
                            break;
                    }
                }
                else if (DataType == (int)EN_DATA_TYPE.DT_QUOTE)
                {
                    #region == Variable ==
                    // Defaults for fields a given security type does not supply: a stock quote
                    // leaves Month, endDate, puttCall, strikePrice and both settlement prices at
                    // these empty or zero values, and those defaults are still written to the
                    // matching rows.
                    string Month = "";
                    string Symbol = "";
                    long TradingPrice = 0;
                    long ReferencePrice = 0;
                    long UpperLimitPrice = 0;
                    long LowerLimitPrice = 0;
                    long Bid = 0;
                    long Ask = 0;
                    long Change = 0;
                    long SettlementPrice = 0;
                    long PrevSettlementPrice = 0;
                    long OpenPrice = 0;
                    string puttCall = "";
                    string endDate = "";
                    int BidVolume = 0;
                    int AskVolume = 0;
                    string strikePrice = "";
                    #endregion

                    switch (SecurityType)
                    {
                        case (int)EN_SECURITY_TYPE.ST_STOCK:
                            {
                                try
                                {
                                    #region == Stock ==
                                    // If this cast or a field read throws, the catch logs the
                                    // error and processing continues with whatever locals were
                                    // already set; Symbol is read after Exchange and Security, so
                                    // an early failure leaves it empty and no row is updated.
                                    TCQuoteWrapperAPILib.QuoteDataStock quote = (TCQuoteWrapperAPILib.QuoteDataStock)QuoteData;
                                    short Exchange = quote.Exchange;
                                    string Security = quote.Security;
                                    Symbol = quote.Symbol;
                                    TradingPrice = quote.TradingPrice;
                                    ReferencePrice = quote.ReferencePrice;
                                    UpperLimitPrice = quote.UpperLimitPrice;
                                    LowerLimitPrice = quote.LowerLimitPrice;
                                    Bid = quote.Bid;
                                    Ask = quote.Ask;
                                    Change = quote.Change;
                                    BidVolume = quote.BidVolume;
                                    AskVolume = quote.AskVolume;
                                    #endregion
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                                }
                            }
                            break;
                        case (int)EN_SECURITY_TYPE.ST_FUTURE:
                            {
                                try
                                {
                                    #region == Future ==
                                    TCQuoteWrapperAPILib.QuoteDataFuture quote = (TCQuoteWrapperAPILib.QuoteDataFuture)QuoteData;
                                    short Exchange = quote.Exchange;
                                    string Security = quote.Security;
                                    Month = quote.Month;
                                    Symbol = quote.Symbol;
                                    TradingPrice = quote.TradingPrice;
                                    ReferencePrice = quote.ReferencePrice;
                                    UpperLimitPrice = quote.UpperLimitPrice;
                                    LowerLimitPrice = quote.LowerLimitPrice;
                                    Bid = quote.Bid;
                                    Ask = quote.Ask;
                                    Change = quote.Change;
                                    BidVolume = quote.BidVolume;
                                    AskVolume = quote.AskVolume;
                                    // An EndDate of 0 means no date; otherwise the digits are
                                    // split as yyyyMMdd into yyyy/MM/dd, and a value shorter than
                                    // eight digits throws at Substring, leaving the remaining
                                    // locals at their defaults.
                                    if (quote.EndDate == 0)
                                    {
                                        endDate = "";
                                    }
                                    else
                                    {
                                        endDate = quote.EndDate.ToString().Substring(0, 4) + "/" + quote.EndDate.ToString().Substring(4, 2) + "/" + quote.EndDate.ToString().Substring(6, 2);
                                    }

                                    Month = quote.Month;
                                    SettlementPrice = quote.SettlementPrice;
                                    // The previous settlement is taken from the quote's
                                    // ReferencePrice, so the rows' ReferencePrice and
                                    // PrevSettlementPrice get the same number.
                                    PrevSettlementPrice = quote.ReferencePrice;
                                    #endregion
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                                }
                            }
                            break;
                        case (int)EN_SECURITY_TYPE.ST_OPTION:
                            {
                                try
                                {
                                    #region == Option ==
                                    TCQuoteWrapperAPILib.QuoteDataOption quote = (TCQuoteWrapperAPILib.QuoteDataOption)QuoteData;
                                    short Exchange = quote.Exchange;
                                    string Security = quote.Security;
                                    Month = quote.Month;
                                    Symbol = quote.Symbol;
                                    TradingPrice = quote.TradingPrice;
                                    ReferencePrice = quote.ReferencePrice;
                                    UpperLimitPrice = quote.UpperLimitPrice;
                                    LowerLimitPrice = quote.LowerLimitPrice;
                                    Bid = quote.Bid;
                                    Ask = quote.Ask;
                                    Change = quote.Change;
                                    BidVolume = quote.BidVolume;
                                    AskVolume = quote.AskVolume;
                                    if (quote.EndDate == 0)
                                    {
                                        endDate = "";
                                    }
                                    else
                                    {
                                        // Same yyyyMMdd to yyyy/MM/dd split as for futures, with 0
                                        // meaning no date.
                                        endDate = quote.EndDate.ToString().Substring(0, 4) + "/" + quote.EndDate.ToString().Substring(4, 2) + "/" + quote.EndDate.ToString().Substring(6, 2);
                                    }
                                    puttCall = quote.CallPut;
                                    // long.MinValue marks a missing strike and gives an empty
                                    // string; otherwise Util.ConvertToDisplay formats the raw
                                    // strike for this symbol.
                                    strikePrice = quote.StrikePrice == long.MinValue ? "" : Util.ConvertToDisplay(quote.Symbol, quote.StrikePrice);
                                    Month = quote.Month;
                                    SettlementPrice = quote.SettlementPrice;
                                    PrevSettlementPrice = quote.ReferencePrice;
                                    long future = quote.Future;
                                    #endregion
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                                }
                            }
                            break;
                        // Security types other than stock, future and option leave every row as it
                        // is.
                        default: return;
                    }
                    // Symbol stays empty when unpacking failed before it was read, so nothing is
                    // updated.
                    if (Symbol != "")
                    {
                        #region == 更新庫存 ==
                        // Index loop over the shared collection; each row has its own try so a
                        // failure on one row is logged and the rest are still updated.
                        for (int i = 0; i < Common.positionDatas2.Count; i++)
                        {
                            try
                            {
                                var dt = Common.positionDatas2[i];
                                //如果同一個商品
                                if (dt.Symbol == Symbol)
                                {
                                    // Written first and overwritten just below when the quote has
                                    // no trade price.
                                    dt.TradingPrice = Util.ConvertToDisplay(dt.Symbol, TradingPrice);

                                    //沒有成交價
                                    if (TradingPrice == long.MinValue)
                                    {
                                        // The local is replaced too, so later matching rows in
                                        // this loop and the trade color computed below use the
                                        // reference price.
                                        TradingPrice = ReferencePrice;
                                        dt.TradingPrice = Util.ConvertToDisplay(dt.Symbol, ReferencePrice);
                                    }
                                    dt.UpperLimitPrice = Util.ConvertToDisplay(dt.Symbol, UpperLimitPrice);
                                    dt.LowerLimitPrice = Util.ConvertToDisplay(dt.Symbol, LowerLimitPrice);
                                    dt.ReferencePrice = Util.ConvertToDisplay(dt.Symbol, ReferencePrice);
                                    dt.OpenPrice = Util.ConvertToDisplay(dt.Symbol, OpenPrice);
                                    dt.SettlementPrice = Util.ConvertToDisplay(dt.Symbol, SettlementPrice);
                                    dt.PrevSettlementPrice = Util.ConvertToDisplay(dt.Symbol, PrevSettlementPrice);
                                    //算市值

                                    TCoreAPI.Util.InstrumentInfo no = TCoreAPI.Util.GetInstrumentInfo(Symbol);
                                    decimal pointV = 0;
                                    decimal market = 0;
                                    // Market value needs the instrument's point value as a number;
                                    // if it does not parse, the cell shows "-" and market stays 0,
                                    // which also gives color 0.
                                    if (decimal.TryParse(no.PointValue, out pointV))
                                    {
                                        decimal tradingPrice = 0;
                                        // The price is re-read from the display string just
                                        // written; a price that is zero, negative or unparsable
                                        // falls back to the displayed reference price.
                                        decimal.TryParse(dt.TradingPrice, out tradingPrice);
                                        if (tradingPrice <= 0)
                                        {
                                            decimal.TryParse(dt.ReferencePrice, out tradingPrice);
                                        }
                                        // For example, a price of 100.5, point value 50 and Qty 2
                                        // give 10050.
                                        market = tradingPrice * pointV * dt.Qty;

                                        // Side 2 negates the value, so the example becomes -10050,
                                        // shown by "N" as -10,050.00 in a culture that uses commas
                                        // for grouping.
                                        if (dt.Side == 2)
                                        {
                                            market = market * -1;
                                        }
                                        dt.MarketValue = ((double)market).ToString("N");
                                    }
                                    else
                                    {
                                        dt.MarketValue = "-";
                                    }

                                    // The sign of market picks the color code; zero, including the
                                    // failed point value case, leaves 0.
                                    int colorStatus = 0;
                                    if (market > 0)
                                    {
                                        //紅色
                                        colorStatus = 1;
                                    }
                                    else if (market < 0)
                                    {
                                        //綠色
                                        colorStatus = 2;
                                    }
                                    dt.ColorValue = colorStatus;

                                    //漲跌
                                    string sChange = "";
                                    // long.MinValue means no change value and leaves the text
                                    // empty; a negative change shows ▼ with its absolute value, a
                                    // positive one ▲ with the value, and zero shows nothing.
                                    if (Change != long.MinValue)
                                    {
                                        sChange = (Change < 0 ? string.Format("▼{0}", Util.ConvertToDisplay(Symbol, Math.Abs(Change))) :
                                            (Change > 0 ? string.Format("▲{0}", Util.ConvertToDisplay(Symbol, Change)) : "")
                                            );
                                    }
                                    dt.Change = sChange;
                                    #region -------- Color Status --------
                                    //0-黑色, 1-紅色, 2-綠色, 3-紫色, 4-天藍色
                                    int colorTypeBid = 0;
                                    // When the bid is missing, the row keeps its previous Bid text
                                    // but its color is reset to 0.
                                    if (Bid != long.MinValue)
                                    {
                                        dt.Bid = Util.ConvertToDisplay(dt.Symbol, Bid);
                                        // Common.getColorType compares the price against the
                                        // reference and the limit prices to choose a color code.
                                        colorTypeBid = Common.getColorType(1, Bid, ReferencePrice, UpperLimitPrice, LowerLimitPrice);
                                    }
                                    dt.ColorBid = colorTypeBid;

                                    int colorTypeAsk = 0;
                                    // As with the bid, a missing ask keeps the old text and resets
                                    // ColorAsk to 0.
                                    if (Ask != long.MinValue)
                                    {
                                        dt.Ask = Util.ConvertToDisplay(dt.Symbol, Ask);
                                        colorTypeAsk = Common.getColorType(1, Ask, ReferencePrice, UpperLimitPrice, LowerLimitPrice);
                                    }
                                    dt.ColorAsk = colorTypeAsk;

                                    // Uses TradingPrice after the fallback above, so a quote with
                                    // no trade is colored by its reference price.
                                    int colorTypeTrade = Common.getColorType(1, TradingPrice, ReferencePrice, UpperLimitPrice, LowerLimitPrice);
                                    dt.ColorTrade = colorTypeTrade;

                                    dt.ColorUpper = (int)EN_COLOR_TYPE.CT_UPPERLIMIT;
                                    dt.ColorLower = (int)EN_COLOR_TYPE.CT_LOWERLIMIT;
                                    long avgPrice = dt.AvgPrice;
                                    // The row's stored average price is colored against the same
                                    // reference and limits as the live prices.
                                    int colorTypeAverPrice = Common.getColorType(1, avgPrice, ReferencePrice, UpperLimitPrice, LowerLimitPrice);
                                    dt.ColorAvgPrice = colorTypeAverPrice;
                                    #endregion

                                    dt.CallPut = puttCall;
                                    // EndDate is filled only while the row has none, so a later
                                    // quote never changes an end date already set.
                                    if (dt.EndDate == null || dt.EndDate == "")
                                    {
                                        dt.EndDate = endDate;

                                        //透過UI執行緒來更新交易列表
                                        Action action = () =>
                                        {
                                            try
                                            {
                                                if (view != null)
                                                    view.Refresh();
                                            }
                                            catch (Exception ex)
                                            {
                                                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                                            }
                                        };

                                        // BeginInvoke queues the refresh on the control's UI
                                        // thread at Background priority and returns without
                                        // waiting.
                                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
                                    }
                                    dt.BidVolume = BidVolume;
                                    dt.AskVolume = AskVolume;
                                    dt.StrikePrice = strikePrice;
                                    dt.Month = Month;
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                            }
                        }
                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        #endregion

        #region == 取消 ==
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region == 表格group by的選擇 ==

        /// <summary>
        /// Clears any grouping first, so an unknown tag leaves the grid ungrouped; tags "1", "2"
        /// and "3" group by Underlying, EndDate and Strategy.
        /// </summary>
        private void SetGroup(string type)
        {
            view.GroupDescriptions.Clear();
            switch (type)
            {
                case "1":
                    view.GroupDescriptions.Add(new PropertyGroupDescription("Underlying"));
                    break;
                case "2":
                    view.GroupDescriptions.Add(new PropertyGroupDescription("EndDate"));
                    break;
                case "3":
                    view.GroupDescriptions.Add(new PropertyGroupDescription("Strategy"));
                    break;
            }
        }

        /// <summary>
        /// The selected ComboBoxItem's Tag holds the group code passed to SetGroup.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                ComboBoxItem comboBoxItem = comboBox.SelectedItem as ComboBoxItem;
                if (comboBoxItem != null)
                {
                    SetGroup(comboBoxItem.Tag.ToString());
                }
            }
        }
        #endregion

        #region == 表格欄位的選擇 ==
        /// <summary>
        /// Shows one of grid columns 5 to 8 at star width and hides the other three at zero width;
        /// the indexes follow the column order in the XAML.
        /// </summary>
        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can be raised while the XAML is still loading, before myDataGrid is
            // assigned.
            if (myDataGrid == null)
            {
                return;
            }
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                ComboBoxItem comboBoxItem = comboBox.SelectedItem as ComboBoxItem;
                if (comboBoxItem != null)
                {
                    switch (comboBoxItem.Tag.ToString())
                    {
                        case "1":
                            myDataGrid.Columns[5].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            myDataGrid.Columns[6].Width = new DataGridLength(0);
                            myDataGrid.Columns[7].Width = new DataGridLength(0);
                            myDataGrid.Columns[8].Width = new DataGridLength(0);
                            break;
                        case "2":
                            myDataGrid.Columns[6].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            myDataGrid.Columns[5].Width = new DataGridLength(0);
                            myDataGrid.Columns[7].Width = new DataGridLength(0);
                            myDataGrid.Columns[8].Width = new DataGridLength(0);
                            break;
                        case "3":
                            myDataGrid.Columns[7].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            myDataGrid.Columns[5].Width = new DataGridLength(0);
                            myDataGrid.Columns[6].Width = new DataGridLength(0);
                            myDataGrid.Columns[8].Width = new DataGridLength(0);
                            break;
                        case "4":
                            myDataGrid.Columns[8].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            myDataGrid.Columns[5].Width = new DataGridLength(0);
                            myDataGrid.Columns[6].Width = new DataGridLength(0);
                            myDataGrid.Columns[7].Width = new DataGridLength(0);
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Copies quote and color fields into pd from another row of the same symbol that already
        /// has a trading price; if several rows match, the last one in the collection wins, and
        /// with no match pd is left as it was.
        /// </summary>
        private void SetQuoteData(PositionData pd)
        {
            foreach (var result in Common.positionDatas2)
            {
                if (result != pd && result.Symbol == pd.Symbol && result.TradingPrice != null && result.TradingPrice != "")
                {
                    pd.Bid = result.Bid;
                    pd.Ask = result.Ask;
                    pd.TradingPrice = result.TradingPrice;
                    pd.Mid = result.Mid;
                    pd.Liquidation = result.Liquidation;
                    pd.Theory = result.Theory;
                    pd.EndDate = result.EndDate;
                    pd.ColorBid = result.ColorBid;
                    pd.ColorAsk = result.ColorAsk;
                    pd.ColorTrade = result.ColorTrade;
                    pd.ColorMid = result.ColorMid;
                    pd.ColorLiquidation = result.ColorLiquidation;
                    pd.ColorTheory = result.ColorTheory;
                }
            }
        }

        /// <summary>
        /// Installs a predicate that accepts every row and then refreshes, so all positions are
        /// shown.
        /// </summary>
        private void SetFilter(string symbol = "")
        {
            if (view != null)
            {
                view.Filter = x =>
                {
                    return true;
                };
                view.Refresh();
            }
        }

        /// <summary>
        /// Toggles the expand state of the row bound to the clicked button's Tag and records
        /// expanded rows by UID in list_expand_group.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            var ss = button.Tag as PositionData;

            if (ss != null)
            {
                // Expanding adds the UID and returns; collapsing removes the UID only when it is
                // in the list, and always clears IsExpand.
                if (!ss.IsExpand)
                {
                    list_expand_group.Add(ss.UID);
                    ss.IsExpand = true;
                    return;
                }
                else
                {
                    if (list_expand_group.Contains(ss.UID))
                    {
                        list_expand_group.Remove(ss.UID);
                    }
                    ss.IsExpand = false;
                }
            }
        }

        #endregion

        #region == 訊息 == 
        /// <summary>
        /// Called for the messages registered in the constructor; Group is compared by its string
        /// form, and any exception, such as a null Group, is caught and logged.
        /// </summary>
        public void OnFrameworkMessageEx(object sender, Define.MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                if (Group.ToString() == "OrderManager_SetFilter")
                {
                    // Called with no argument, so the symbol defaults to an empty string and the
                    // filter again accepts every row.
                    SetFilter();
                }
                else if (Group.ToString() == "OrderManager_RefreshPositionData")
                {
                    // Re-applies sorting, grouping and the filter to the shared view after the
                    // position data has changed.
                    if (view != null)
                        view.Refresh();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #endregion
    }
}
