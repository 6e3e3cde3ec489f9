/*
 * Shows a small modal message window whose text and buttons depend on an integer DialogType code
 * passed to the constructor. The constructor wires the OK and Cancel handlers and can hide the
 * whole button panel. It then chooses where the window opens from the main window's state. Finally
 * it fills up to three text lines and the button captions from resources. OK sets DialogResult to
 * true and Cancel sets it to false; the caller reads this result after ShowDialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


using TCoreAPI;
using CommonControl;
using I4Framework;
using System.Windows.Resources;

using DG = System.Drawing;
using System.Threading;


namespace Order
{
    /// <summary>
    /// DialogWindow.xaml 的互動邏輯
    /// </summary>
    public partial class DialogWindow : Window
    {
        /// <summary>
        /// Holds the DialogType code given to the constructor; only the constructor reads it.
        /// </summary>
        private int m_type;
        /// <summary>
        /// Application.Current.MainWindow must be set, because its state is read below. A type
        /// value matching none of the branches leaves the texts and buttons as declared in XAML.
        /// </summary>
        public DialogWindow(int type, bool showButton = true, string appName = "", string param1 = "")
        {
            InitializeComponent();
            m_type = type;

            this.btn_ok.Click += new RoutedEventHandler(btn_ok_Click);
            this.btn_cancel.Click += new RoutedEventHandler(btn_cancel_Click);

            // Collapsing the panel hides OK and Cancel together and overrides the per-type button
            // setup below. The dialog must then be closed by some means other than these buttons.
            if (!showButton)
            {
                this.stackPanel_buttons.Visibility = System.Windows.Visibility.Collapsed;
            }

            // 主視窗最小化或隱藏時以螢幕置中顯示
            if (System.Windows.Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else if (System.Windows.Application.Current.MainWindow.Visibility == System.Windows.Visibility.Hidden)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                // CenterOwner positions the window relative to its Owner, which this constructor
                // does not set.
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;            
            }

            // Pending-orders confirmation: one message line with OK and Cancel, and OK styled with
            // the RedButton resource.
            if (m_type == (int)DialogType.PendingOrders)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k03", "").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k02", "").ToString();
                // This direct cast throws if the RedButton resource exists but is not a Style,
                // unlike the as casts in the converters.
                this.btn_ok.Style = ((Style)I4Framework.Func.GetResource("RedButton"));
            }
            else if (m_type == (int)DialogType.MarginRequirement)
            {
                // Margin requirement is the only type that fills all three text lines. It keeps
                // both buttons and the red OK style.
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k04", "").ToString();
                this.text2.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k05", "").ToString();
                this.text3.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k06", "").ToString();
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k02", "").ToString();
                this.btn_ok.Style = ((Style)I4Framework.Func.GetResource("RedButton"));
            }
            else if (m_type == (int)DialogType.OrderSpeedTimeout)
            {
                // From here on, every type is an OK-only notice: one message line, with text2,
                // text3 and Cancel collapsed. These lookups pass English text as the second
                // argument, while the first two types pass an empty string.
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k07", "Change Price/Quantity Fail").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_type == (int)DialogType.MarginRequirementFail)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k08", "Margin Query Fail").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_type == (int)DialogType.OpenPositionFail)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k09", "Position Query Fail").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_type == (int)DialogType.ExecTimeOut)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k13", "Execution Timeout").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_type == (int)DialogType.MarginRequirementOutOfTime)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k10", "Margin Query Timeout").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_type == (int)DialogType.OpenPositionOutOfTime)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k11", "Position Query Timeout").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_type == (int)DialogType.ShortSideCannotExercise)
            {
                this.text1.Text = I4Framework.Func.GetResource("OrderManager.DialogWindow.k12", "Short side cannot exercise").ToString();
                this.text2.Visibility = System.Windows.Visibility.Collapsed;
                this.text3.Visibility = System.Windows.Visibility.Collapsed;
                this.btn_ok.Content = I4Framework.Func.GetResource("OrderManager.DialogWindow.k01", "").ToString();
                this.btn_cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Public string fields with empty defaults, except force_update, which starts as "0". The
        /// constructor does not set them.
        /// </summary>
        public String ExeFileName = "";
        public String appId = "";
        public String appName = "";
        public String appCate = "";
        public String statusCode = "";
        public String timeStamp = "";
        public String force_update = "0";

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return false. On a window opened with Show, WPF throws
            // InvalidOperationException instead.
            this.DialogResult = false;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Works like Cancel, except that ShowDialog returns true.
            this.DialogResult = true;
        }
    }
}
