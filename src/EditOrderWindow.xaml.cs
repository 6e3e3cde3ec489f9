/*
 * Shows a dialog for changing the quantity, price or stop price of an existing order, filled in
 * from a ReportData snapshot, and sends a replace request through the trade API when the user
 * confirms. The constructor copies the report into an EditOrderData object that serves as the
 * binding DataContext. It then sets quantity step rules and which price fields are shown for the
 * order type, and reads the instrument's tick size for the price spinners. On confirm, the edited
 * values are compared with the snapshot to choose a replace flag. ChangeOrderPriceVolume then
 * builds the request, logs it and reports a failed send with a dialog.
 */
using I4Framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TCTradeWrapperAPILib;
using TCoreAPI;

namespace Order
{
    /// <summary>
    /// EditOrderWindow.xaml 的互動邏輯
    /// </summary>
    public partial class EditOrderWindow : Window
    {
        /// <summary>
        /// Bound as the DataContext, so the controls read and write this object; the confirm
        /// handler compares it against the untouched report.
        /// </summary>
        EditOrderData editData = new EditOrderData();
        /// <summary>
        /// Snapshot of the order as reported, kept unchanged so the confirm handler can detect
        /// which fields the user edited.
        /// </summary>
        ReportData report;
        /// <summary>
        /// Price step parsed from the instrument's tick size; it stays 0 if parsing fails, and then
        /// both price spinners do nothing.
        /// </summary>
        decimal m_priceInterval;
        /// <summary>
        /// With a null report, no fields are prefilled and no visibility or step rules are applied,
        /// but the event handlers are still attached.
        /// </summary>
        public EditOrderWindow(ReportData rd)
        {
            InitializeComponent();
            this.DataContext = editData;
            this.Icon = I4Framework.Prop.MainWindow.Icon;
            report = rd;
            if (report != null)
            {
                editData.StrikePrice = report.StrikePrice;
                editData.Contract = report.Product;
                editData.OrderType = report.OrderType;
                editData.OrderTypeString = report.OrderTypeString;
                editData.TimeInForce = report.TimeInForce;
                editData.TimeInForceString = report.TimeInForceString;
                editData.StopPrice = report.StopPrice;
                editData.Price = report.OrderPrice;
                // The editable quantity starts at the order's remaining (leaves) quantity, not its
                // original quantity.
                editData.Qty = report.LeavesQty;
                // For symbols starting with "TC.S.", the minimum becomes 100 only when the current
                // quantity is at least 100. The increment then copies whatever minimum is in
                // effect, so the rounding handler below works in those steps.
                if (rd.Symbol.StartsWith("TC.S."))
                {
                    if (editData.Qty >= 100)
                    {
                        this.intUpDown_qty.Minimum = (int?)100;
                    }
                    this.intUpDown_qty.Increment = this.intUpDown_qty.Minimum;
                }
                else
                {
                    // Other symbols step by 1, which makes the ValueChanged handler return without
                    // rounding.
                    this.intUpDown_qty.Minimum = (int?)1;
                    this.intUpDown_qty.Increment = this.intUpDown_qty.Minimum;
                }
                // Market orders carry no price, so the price spinner and text box are disabled,
                // though not hidden.
                if (editData.OrderType == EnumOrderType.Market) //市價單
                {
                    this.buttonSpinner_price.IsEnabled = false;
                    this.text_price.IsEnabled = false;
                }
                // An empty strike price hides both the strike price label and its value.
                if (editData.StrikePrice == "")
                {
                    title_strikeprice.Visibility = Visibility.Collapsed;
                    text_strikeprice.Visibility = Visibility.Collapsed;
                }
                else
                {
                    title_strikeprice.Visibility = Visibility.Visible;
                    text_strikeprice.Visibility = Visibility.Visible;
                }
                Util.InstrumentInfo instr = Util.GetInstrumentInfo(this.report.Symbol);
                string tick_size = instr.TickSize;
                // The TryParse result is ignored; an unparsable tick size leaves m_priceInterval
                // at 0.
                decimal.TryParse(tick_size, out m_priceInterval);
                // The stop price row is shown for StopMarket and for the order type values 4, 7
                // and 8, and collapsed for every other type.
                if (report.OrderType == EnumOrderType.StopMarket ||
                (int)(report.OrderType) == 4 ||
                (int)(report.OrderType) == 7 ||
                (int)(report.OrderType) == 8)
                {
                    this.title_stopPrice.Visibility = Visibility.Visible;
                    this.buttonSpinner_stopPrice.Visibility = Visibility.Visible;
                }
                else
                {
                    this.title_stopPrice.Visibility = Visibility.Collapsed;
                    this.buttonSpinner_stopPrice.Visibility = Visibility.Collapsed;
                }
                // The limit price row is shown for Limit and for the order type values 4 and 8, so
                // for those two values both price rows are visible.
                if (report.OrderType == EnumOrderType.Limit ||
                    (int)(report.OrderType) == 4 ||
                    (int)(report.OrderType) == 8)
                {
                    this.title_price.Visibility = Visibility.Visible;
                    this.buttonSpinner_price.Visibility = Visibility.Visible;
                }
                else
                {
                    this.title_price.Visibility = Visibility.Collapsed;
                    this.buttonSpinner_price.Visibility = Visibility.Collapsed;
                }
            }
            this.intUpDown_qty.ValueChanged += new RoutedPropertyChangedEventHandler<object>(intUpDown_qty_ValueChanged);
            this.btn_edit.Click += new RoutedEventHandler(btn_edit_Click);
            this.btn_cancel.Click += new RoutedEventHandler(btn_cancel_Click);
            this.buttonSpinner_price.Spin += new EventHandler<Xceed.Wpf.Toolkit.SpinEventArgs>(buttonSpinner_price_Spin);
            this.buttonSpinner_stopPrice.Spin += new EventHandler<Xceed.Wpf.Toolkit.SpinEventArgs>(buttonSpinner_stopPrice_Spin);
        }
        /// <summary>
        /// Snaps the entered quantity to the nearest multiple of the increment, rounding halves
        /// upward, with the increment itself as the lowest result. For example, with increment 100:
        /// 250 gives 2.5, which rounds to 3 and becomes 300; 40 gives 0.4, which rounds to 0 and is
        /// raised to 100.
        /// </summary>
        void intUpDown_qty_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.intUpDown_qty.Increment == 1) { return; }
            // Setting Value below raises ValueChanged again, so the handler is detached first to
            // avoid re-entering itself.
            this.intUpDown_qty.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(intUpDown_qty_ValueChanged);
            try
            {
                // A null Value throws here; the catch logs it, and the handler is still reattached
                // afterwards.
                int q = this.intUpDown_qty.Value.Value;
                double d = (double)q / this.intUpDown_qty.Increment.Value;
                d = Math.Round(d, 0, MidpointRounding.AwayFromZero);
                q = (int)d * this.intUpDown_qty.Increment.Value; ;
                if (q <= this.intUpDown_qty.Increment) { q = this.intUpDown_qty.Increment.Value; }
                this.intUpDown_qty.Value = q;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
            // Reattached outside the try so that a failed rounding still leaves the handler active
            // for later edits.
            this.intUpDown_qty.ValueChanged += new RoutedPropertyChangedEventHandler<object>(intUpDown_qty_ValueChanged);
        }
        /// <summary>
        /// Moves the stop price by one tick up or down. The display text is converted to the trade
        /// integer form, the scaled tick is added, and the result is converted back for display.
        /// </summary>
        void buttonSpinner_stopPrice_Spin(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            try
            {
                int dir = 0;
                if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Increase)
                {
                    dir = 1;
                }
                else
                {
                    dir = -1;
                }
                // Returns when the tick size is unknown; a negative tick also falls through
                // without changing anything because of the check below.
                if (m_priceInterval == 0) { return; }
                if (m_priceInterval > 0)
                {
                    try
                    {
                        long p = Util.ConvertToTrade(report.Symbol, editData.StopPrice);
                        // Scales the tick by the fixed factor before adding it; for example, a
                        // tick of 0.5 gives a step of 5000000000.
                        long step_p = (long)(m_priceInterval * 10000000000);
                        p = p + (dir * step_p);
                        string s = Util.ConvertToDisplay(report.Symbol, p);
                        editData.StopPrice = s;
                    }
                    catch (Exception eee)
                    {
                        Func.SystemLogger(Define.LogStatus.ERROR, this, eee.Message + Environment.NewLine + eee.StackTrace);
                    }
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        /// <summary>
        /// Same stepping as the stop price spinner, applied to the limit price field.
        /// </summary>
        void buttonSpinner_price_Spin(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            try
            {
                int dir = 0;
                if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Increase)
                {
                    dir = 1;
                }
                else
                {
                    dir = -1;
                }
                if (m_priceInterval == 0) { return; }
                if (m_priceInterval > 0)
                {
                    try
                    {
                        long p = Util.ConvertToTrade(report.Symbol, editData.Price);
                        long step_p = (long)(m_priceInterval * 10000000000);
                        p = p + (dir * step_p);
                        string s = Util.ConvertToDisplay(report.Symbol, p);
                        editData.Price = s;
                    }
                    catch (Exception eee)
                    {
                        Func.SystemLogger(Define.LogStatus.ERROR, this, eee.Message + Environment.NewLine + eee.StackTrace);
                    }
                }
            }
            catch (Exception ee) 
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }

        void btn_cancel_Click(object sender, RoutedEventArgs e) 
        {
            this.Close();
        }
        /// <summary>
        /// Chooses a replace flag per order type from which fields differ from the report, sends
        /// the request if any did, and closes the window. If an exception occurs, it is logged and
        /// the window stays open.
        /// </summary>
        void btn_edit_Click(object sender, RoutedEventArgs e) 
        {
            try
            {
                // Stays -1 when nothing changed or the order type is not handled below; no request
                // is sent in that case, but the window still closes.
                int replaceFlag = -1;
                // The amount to remove from the remaining quantity, not the new quantity. For
                // example, 5 left edited to 3 sends 2; raising the quantity gives a negative
                // value.
                int diffQty = report.LeavesQty - editData.Qty;
                long price_long = 0;
                long stop_price_long = 0;

                // Prices are compared as display strings against the report, while the converted
                // integer values are what get sent.
                switch (report.OrderType)
                {
                    case EnumOrderType.Market:
                        if (report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Volume;
                        }
                        break;
                    case EnumOrderType.Limit:
                        // Converted even when only the volume changed; ChangeOrderPriceVolume
                        // ignores it unless the flag is Price or Both.
                        price_long = Util.ConvertToTrade(report.Symbol, editData.Price);

                        if (report.OrderPrice != editData.Price && report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Both;
                        }
                        else if (report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Volume;
                        }
                        else if (report.OrderPrice != editData.Price)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Price;
                        }
                        break;
                    case EnumOrderType.StopMarket:
                    case EnumOrderType.MIT:
                        stop_price_long = Util.ConvertToTrade(report.Symbol, editData.StopPrice);
                        if (report.StopPrice != editData.StopPrice && report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Both;
                        }
                        else if (report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Volume;
                        }
                        else if (report.StopPrice != editData.StopPrice)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Price;
                        }
                        break;
                    case EnumOrderType.StopLimit:
                    case EnumOrderType.LIT:
                        price_long = Util.ConvertToTrade(report.Symbol, editData.Price);
                        stop_price_long = Util.ConvertToTrade(report.Symbol, editData.StopPrice);
                        // A change to either the limit price or the stop price counts as a price
                        // change for these types.
                        if ((report.OrderPrice != editData.Price || report.StopPrice != editData.StopPrice) && report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Both;
                        }
                        else if (report.LeavesQty != editData.Qty)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Volume;
                        }
                        else if (report.OrderPrice != editData.Price || report.StopPrice != editData.StopPrice)
                        {
                            replaceFlag = (int)EnumReplaceFlag.Price;
                        }
                        break;
                }
                if (replaceFlag >= 0)
                {
                    ChangeOrderPriceVolume(replaceFlag, report.ReportID, diffQty, price_long, stop_price_long);
                }
                this.Close();
            }
            catch (Exception ex) 
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Static, so it can be called without opening the window. Quantity is set only for Volume
        /// or Both, and price only for Price or Both. The stop price is set whenever it is nonzero,
        /// whatever the flag.
        /// </summary>
        public static void ChangeOrderPriceVolume(int ReplaceExecType, string report_id, int qty, long price, long stop_price)
        {
            try
            {
                NOPReplaceOrder reqEditOrder = new NOPReplaceOrderClass();
                reqEditOrder.ReplaceExecType = ReplaceExecType;
                reqEditOrder.ReportID = report_id;
                if (ReplaceExecType == (int)EnumReplaceFlag.Volume ||
                    ReplaceExecType == (int)EnumReplaceFlag.Both)
                {
                    reqEditOrder.OrderQty = qty;
                }
                if (ReplaceExecType == (int)EnumReplaceFlag.Price ||
                    ReplaceExecType == (int)EnumReplaceFlag.Both)
                {
                    reqEditOrder.Price = price;
                }
                if (stop_price != 0)
                    reqEditOrder.StopPrice = stop_price;
                // A return code other than 1 is treated as a failed send and shown as the
                // no-connection dialog.
                int returncode = ToggleButtons.TradeAPI.ReplaceOrder(reqEditOrder);
                // Logged before the return code is checked, so attempts that fail are logged as
                // well.
                I4Framework.Func.SystemLogger(Define.LogStatus.NOTIFIER, Application.Current, "[ChangeOrderPriceVolume] ReportID=" + reqEditOrder.ReportID + " ReplaceExecType=" + reqEditOrder.ReplaceExecType + " OrderQty=" + reqEditOrder.OrderQty + " Price=" + reqEditOrder.Price);
                if (returncode != 1)
                {
                    // The dialog is owned by the main window and is modal, so the caller waits
                    // until it is dismissed.
                    DialogWindow db = new DialogWindow((int)DIALOG.NO_SERVER_CONECTION, true, "", "");
                    db.Owner = Application.Current.MainWindow;
                    db.ShowDialog();
                }
            }
            catch (System.Exception e)
            {
                I4Framework.Func.SystemLogger(Define.LogStatus.ERROR, Application.Current, e.Message + Environment.NewLine + e.StackTrace);
            }
        }
        /// <summary>
        /// Attaches close and drag behaviour to the custom template parts PART_Close and
        /// PART_TITLEBAR; each is skipped if the template lacks it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            try
            {
                Button closeButton = this.GetTemplateChild("PART_Close") as Button;
                if (closeButton != null)
                {
                    closeButton.Click += new RoutedEventHandler(btn_close_Click);
                }
                Border bdrTitleBar = this.GetTemplateChild("PART_TITLEBAR") as Border;
                if (bdrTitleBar != null)
                {
                    bdrTitleBar.MouseLeftButtonDown += new MouseButtonEventHandler(bdr_MouseLeftButtonDown);
                }
            }
            catch (Exception e)
            {
                I4Framework.Func.SystemLogger(Define.LogStatus.ERROR, this, e.Message + Environment.NewLine + e.StackTrace);
            }
        }
        /// <summary>
        /// Lets the window be dragged by its custom title bar. DragMove only works while the left
        /// mouse button is down, which this event guarantees.
        /// </summary>
        private void bdr_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
