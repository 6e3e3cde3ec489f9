/*
 * Shows a dialog bound to one PositionData, where the user picks one of three price modes for
 * closing all positions and, for mode 2, a tick count. Each radio button sets price_type to 0, 1
 * or 2, and only mode 2 enables the tick spinner, whose value is copied into tick. OK and Cancel
 * set DialogResult, which leaves price_type and tick for the caller to read. OnApplyTemplate wires
 * up the template's own close button and title bar.
 */
using I4Framework;
using static I4Framework.Define;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Order
{
    /// <summary>
    /// CloseAllPositionWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CloseAllPositionWindow : Window
    {
        /// <summary>
        /// Starts at 1 and keeps its last value after the user leaves mode 2, because only the
        /// spinner writes it.
        /// </summary>
        public int tick = 1;
        public int price_type = 0;

        public CloseAllPositionWindow(PositionData pdata)
        {
            InitializeComponent();
            this.DataContext = pdata;
            this.Icon = Application.Current.MainWindow.Icon;
            this.btn_ok.Click += new RoutedEventHandler(btn_ok_Click);
            this.btn_cancel.Click += new RoutedEventHandler(btn_cancel_Click);
            this.radio1.Click += new RoutedEventHandler(radio1_Click);
            this.radio2.Click += new RoutedEventHandler(radio2_Click);
            this.radio3.Click += new RoutedEventHandler(radio3_Click);
            this.intUpDown_tick.ValueChanged += new RoutedPropertyChangedEventHandler<object>(intUpDown_tick_ValueChanged);
        }

        void intUpDown_tick_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The spinner value is nullable, so clearing the box leaves tick unchanged.
            if (intUpDown_tick.Value.HasValue)
            {
                this.tick = intUpDown_tick.Value.Value;
            }
        }
        void radio3_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so comparing with true treats null as unchecked.
            if (radio3.IsChecked == true)
            {
                price_type = 2;
                intUpDown_tick.IsEnabled = true;
            }
        }

        void radio2_Click(object sender, RoutedEventArgs e)
        {
            if (radio2.IsChecked == true)
            {
                price_type = 1;
                intUpDown_tick.IsEnabled = false;
            }
        }

        void radio1_Click(object sender, RoutedEventArgs e)
        {
            if (radio1.IsChecked == true)
            {
                price_type = 0;
                intUpDown_tick.IsEnabled = false;
            }
        }

        void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and returns this value
            // from it.
            this.DialogResult = true;
        }

        public override void OnApplyTemplate()
        {
            try
            {
                // The as-casts give null when the template lacks a part, so the window still works
                // without these parts.
                Button button_close = this.GetTemplateChild("PART_Close") as Button;
                if (button_close != null)
                {
                    button_close.Click += new RoutedEventHandler(btn_close_Click);
                }
                Border border_title_bar = this.GetTemplateChild("PART_TITLEBAR") as Border;
                if (border_title_bar != null)
                {
                    border_title_bar.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(bdr_MouseLeftButtonDown);
                }
            }
            catch (Exception e)
            {
                // Template errors are logged rather than thrown.
                I4Framework.Func.SystemLogger(LogStatus.Error, this, new string[] { e.Message + Environment.NewLine + e.StackTrace });
            }
        }

        void bdr_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this handler guarantees.
            this.DragMove();
        }

        void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, the same result
            // as Cancel.
            this.Close();

        }
    }
}
