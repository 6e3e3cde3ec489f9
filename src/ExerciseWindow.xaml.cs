/*
 * Lets the user pick one open position that has an exercise marker and send an exercise or give-up
 * request for a chosen quantity through the shared trade API. The constructor stores the starting
 * position. Loaded fills the combo box from Common.positionDatas and selects that position, which
 * raises SelectionChanged. That handler replaces `data`, rebinds the DataContext, prefills the
 * quantity and enables or disables the two action buttons. Each action button builds a query from
 * `data` and the quantity, sends and logs it, then closes the window even if sending threw; errors
 * are only logged.
 */
using I4Framework;
using System;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using I4Framework.Utilities;
using Xceed.Wpf.Toolkit;

namespace Order
{
    /// <summary>
    /// ExerciseWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ExerciseWindow : Window
    {
        /// <summary>
        /// Position the requests are sent for: the constructor's argument at first, then whatever
        /// entry the combo box selects.
        /// </summary>
        private PositionData data;

        public ExerciseWindow(PositionData pd)
        {
            InitializeComponent();
            // Tying the dialog to the main window keeps it above that window; the main window's
            // icon is copied later in ExerciseWindow_Loaded.
            this.Owner = Application.Current.MainWindow;
            data = pd;
            this.Loaded += ExerciseWindow_Loaded;
            this.btn_ok.Click += btn_ok_Click;
            this.btn_giveUp.Click += btn_giveUp_Click;
            this.btn_cancel.Click += btn_cancel_Click;
            // The selection handler is attached here, before Loaded runs, so selecting the
            // starting entry in ExerciseWindow_Loaded already sets up the buttons and quantity.
            this.combobox_position.SelectionChanged += combobox_position_SelectionChanged;
        }

        //放棄履約
        void btn_giveUp_Click(object sender, RoutedEventArgs e)
        {
            // An empty quantity box sends nothing and keeps the window open, with the box to fill.
            if (this.intUpDown_qty.Value == null)
                return;
            try
            {
                int qty = this.intUpDown_qty.Value.Value;
                if (ToggleButtons.TradeAPI != null)
                {
                    // ACTIONTYPE=2 is what this button sends; btn_ok_Click sends 1. For example,
                    // symbol S and quantity 3 give "SYMBOL=S&VOLUME=3&ACTIONTYPE=2", sent for the
                    // target "BrokerID:Account". When TradeAPI is null nothing is sent or logged.
                    ToggleButtons.TradeAPI.GeneralQuery(0, "ExecEtfOptExercise", "SYMBOL=" + data.Symbol + "&VOLUME=" + qty + "&ACTIONTYPE=2", 1, data.BrokerID + ":" + data.Account);
                    Func.SystemLogger(Define.LogStatus.DEBUG, this, "TradeAPI.GeneralQuery ExecEtfOptExercise SYMBOL=" + data.Symbol + " VOLUME=" + qty + " ACTIONTYPE=2 BrokerID=" + data.BrokerID + " Account=" + data.Account);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                // Closing in finally means the window also closes after an exception or when
                // TradeAPI was null.
                this.Close();
            }
        }

        void combobox_position_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBoxItem cbi = this.combobox_position.SelectedItem as ComboBoxItem;
                // Tag holds the PositionData that ExerciseWindow_Loaded attached to the item.
                PositionData pd = cbi.Tag as PositionData;
                this.data = pd;
                this.DataContext = this.data;
                // The full position quantity is the default; the user can edit it before pressing
                // a button.
                this.intUpDown_qty.Value = data.Qty;

                // Content is an optional "+" followed by QtyString and the product (see
                // ExerciseWindow_Loaded), so a leading "-" can only come from QtyString. This test
                // runs first and overrides the OptionStyle checks below.
                if (cbi.Content.ToString().StartsWith("-"))
                {
                    btn_ok.IsEnabled = false;
                    btn_giveUp.IsEnabled = false;
                    text_msg.Visibility = Visibility.Collapsed;
                    text_msg2.Visibility = Visibility.Visible;
                }
                else if (pd.OptionStyle == "0") //股票選擇權的話，控制可選按鈕
                {
                    // Only LeftDay exactly 1 enables the buttons here; any other value, such as 0
                    // or 2, disables them and shows text_msg.
                    if (pd.LeftDay == 1)
                    {
                        btn_ok.IsEnabled = true;
                        btn_giveUp.IsEnabled = true;
                        text_msg.Visibility = Visibility.Collapsed;
                        text_msg2.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        btn_ok.IsEnabled = false;
                        btn_giveUp.IsEnabled = false;
                        text_msg.Visibility = Visibility.Visible;
                        text_msg2.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Every other OptionStyle value enables both buttons and hides both messages.
                    btn_ok.IsEnabled = true;
                    btn_giveUp.IsEnabled = true;
                    text_msg.Visibility = Visibility.Collapsed;
                    text_msg2.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // On an exception the buttons keep whatever state they had before.
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        void ExerciseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = -1;
                foreach (PositionData p in Common.positionDatas)
                {
                    // A position is listed only if at least one of its four exercise-visibility
                    // flags is Visible.
                    if (p.ExerciseVisibility1 == Visibility.Visible || p.ExerciseVisibility2 == Visibility.Visible || p.ExerciseVisibility3 == Visibility.Visible || p.ExerciseVisibility4 == Visibility.Visible)
                    {
                        ComboBoxItem cbi = new ComboBoxItem();
                        cbi.Tag = p;
                        // "+" is added only when Side is 1. For example, Side 1, QtyString "2" and
                        // Product P give "+2 P"; any other Side shows QtyString unchanged.
                        cbi.Content = (p.Side == 1 ? "+" : "") + p.QtyString + " " + p.Product;
                        this.combobox_position.Items.Add(cbi);
                        // Remembers where the starting position landed in the combo box, so it can
                        // be selected after the loop.
                        if (p == data)
                        {
                            index = this.combobox_position.Items.Count - 1;
                        }
                    }
                }
                // If the starting position was not listed, nothing is selected: `data` stays the
                // constructor's value and the buttons keep their XAML state.
                if (index >= 0)
                {
                    this.combobox_position.SelectedIndex = index;
                }

                this.Icon = Application.Current.MainWindow.Icon;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // An empty quantity box behaves as in btn_giveUp_Click.
            if (this.intUpDown_qty.Value == null)
                return;
            try
            {
                // The quantity is read once, after the null check, and is used for both the
                // request and the log line.
                int qty = this.intUpDown_qty.Value.Value;
                if (this.checkBox_autoExercise.IsChecked == true)
                {
                    if (ToggleButtons.TradeAPI != null)
                    {
                        // Sends ACTIONTYPE=1 in the same symbol, volume and "BrokerID:Account"
                        // format as the give-up request.
                        ToggleButtons.TradeAPI.GeneralQuery(0, "ExecEtfOptExercise", "SYMBOL=" + data.Symbol + "&VOLUME=" + qty + "&ACTIONTYPE=1", 1, data.BrokerID + ":" + data.Account);
                        Func.SystemLogger(Define.LogStatus.DEBUG, this, "TradeAPI.GeneralQuery ExecEtfOptExercise SYMBOL=" + data.Symbol + " VOLUME=" + qty + " ACTIONTYPE=1BrokerID=" + data.BrokerID + " Account=" + data.Account);
                    }
                }
                else
                {
                    if (ToggleButtons.TradeAPI != null)
                    {
                        ToggleButtons.TradeAPI.GeneralQuery(0, "ExecEtfOptExercise", "SYMBOL=" + data.Symbol + "&VOLUME=" + qty + "&ACTIONTYPE=1", 1, data.BrokerID + ":" + data.Account);
                        Func.SystemLogger(Define.LogStatus.DEBUG, this, "TradeAPI.GeneralQuery ExecEtfOptExercise SYMBOL=" + data.Symbol + " VOLUME=" + qty + " ACTIONTYPE=1BrokerID=" + data.BrokerID + " Account=" + data.Account);
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                // As in btn_giveUp_Click, the window closes whether or not the request went out.
                this.Close();
            }
        }

        //加入template功能所需引用
        public override void OnApplyTemplate()
        {
            try
            {
                // Both template parts are optional; the null checks skip wiring when the style
                // lacks them.
                var closeBtn = this.GetTemplateChild("PART_Close") as System.Windows.Controls.Button;
                if (closeBtn != null)
                {
                    closeBtn.Click += new RoutedEventHandler(btn_close_Click);
                }

                var dragBar = this.GetTemplateChild("PART_TITLEBAR") as System.Windows.Controls.Border;
                if (dragBar != null)
                {
                    dragBar.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(bdr_MouseLeftButtonDown);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void bdr_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left button is down, which is why it runs from
            // MouseLeftButtonDown on the title bar border.
            this.DragMove();
        }

        //關閉視窗
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // The template close button just closes the window, the same as cancel.
            this.Close();
        }
    }
}
