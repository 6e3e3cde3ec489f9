/*
 * A window for choosing the fields the parent's order list is grouped by, drawn as an indented
 * tree of toggle buttons. `grouplist` holds the chosen display names in order. It is reloaded from
 * parent.group_list each time the window becomes visible and changed by the add and delete
 * buttons, which rebuild the stackPanel rows. Submit maps each name to a property name by its row
 * position in fData and passes both lists to parent.SetGroup. The window hides rather than closes,
 * so one instance is reused. FieldData is the one-column row type, which raises PropertyChanged
 * when C1 changes.
 */
using I4Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using I4Framework.Utilities;
using System.Collections.ObjectModel;

namespace Order
{
    public partial class SetGroupWindow : System.Windows.Window
    {
        /// <summary>
        /// Set to the most recently constructed instance.
        /// </summary>
        public static SetGroupWindow self;
        /// <summary>
        /// Ten rows in a fixed order. btn_submit_Click maps row positions to property names, so
        /// reordering these Add calls changes what gets submitted.
        /// </summary>
        private ObservableCollection<FieldData> fData;
        /// <summary>
        /// Must be assigned before the window first becomes visible, because the visibility handler
        /// reads parent.group_list and submit calls parent.SetGroup.
        /// </summary>
        public UserControl2 parent;
        List<string> grouplist = new List<string>();
        /// <summary>
        /// Scratch list used only inside btn_del_Click and cleared there after each use.
        /// </summary>
        List<string> dellist = new List<string>();

        public SetGroupWindow()
        {
            InitializeComponent();
            self = this;
            try
            {
                // If setting Owner throws, the window carries on without an owner.
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(SetGroupWindow_IsVisibleChanged);
            btn_submit.Click += new RoutedEventHandler(btn_submit_Click);
            btn_cancel.Click += new RoutedEventHandler(btn_cancel_Click);
            btn_add.Click += new RoutedEventHandler(btn_add_Click);
            btn_del.Click += new RoutedEventHandler(btn_del_Click);

            fData = new ObservableCollection<FieldData>();
            myDataGrid.ItemsSource = fData;

            // Rows hold localized display text; later matching against grouplist compares this
            // text.
            fData.Add(new FieldData(Func.GetResource("TradeReport.k12").ToString())); //委託日期
            fData.Add(new FieldData(Func.GetResource("TradeReport.k13").ToString())); //委託時間
            fData.Add(new FieldData(Func.GetResource("TradeReport.k14").ToString())); //帳號
            fData.Add(new FieldData(Func.GetResource("TradeReport.k16").ToString())); //商品
            fData.Add(new FieldData(Func.GetResource("TradeReport.k17").ToString())); //買賣別
            fData.Add(new FieldData(Func.GetResource("TradeReport.k18").ToString())); //開平倉
            fData.Add(new FieldData(Func.GetResource("TradeReport.k181").ToString())); //手動選擇權 //14 動作字串
            fData.Add(new FieldData(Func.GetResource("TradeReport.k19").ToString())); //委託單狀態
            fData.Add(new FieldData(Func.GetResource("TradeReport.k53").ToString())); //委託條件
            fData.Add(new FieldData(Func.GetResource("TradeReport.k59").ToString())); //委託類別
            grouplist.Clear();
        }

        void SetGroupWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both show and hide. The rows are rebuilt from the parent only on show, so
            // edits that were never submitted are dropped the next time the window opens.
            stackPanel.Children.Clear();
            grouplist.Clear();
            if ((bool)e.NewValue == true)
            {
                for (int i = 0; i < parent.group_list.Count; i++)
                {
                    SetGroupList(parent.group_list[i]);
                    grouplist.Add(parent.group_list[i]);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        void btn_del_Click(object sender, RoutedEventArgs e)
        {
            // Buttons are found by the Name that SetGroupList gave them; a name with no button
            // found is kept.
            for (int i = 0; i < grouplist.Count; i++)
            {
                System.Windows.Controls.Primitives.ToggleButton toggleButton = UIHelper.FindChild<System.Windows.Controls.Primitives.ToggleButton>(this, "toggleButton_" + grouplist[i]);
                if (toggleButton != null)
                {
                    if (toggleButton.IsChecked == true)
                    {
                        dellist.Add(grouplist[i]);
                    }
                }
            }
            // Removal happens in a second pass so grouplist is not shrunk while the loop above is
            // indexing it.
            for (int i = 0; i < dellist.Count; i++)
            {
                grouplist.Remove(dellist[i]);
            }
            dellist.Clear();

            // Rebuilding in order gives the remaining rows fresh indentation matching their new
            // depth.
            stackPanel.Children.Clear();
            for (int i = 0; i < grouplist.Count; i++)
            {
                SetGroupList(grouplist[i]);
            }
        }

        void btn_add_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected field and fewer than three rows; adding a field that is already
            // grouped does nothing.
            if (myDataGrid.SelectedIndex >= 0 && stackPanel.Children.Count < 3)
            {
                FieldData fd = fData[myDataGrid.SelectedIndex];
                if (grouplist.Contains(fd.C1))
                {
                    return;
                }
                SetGroupList(fd.C1);
                grouplist.Add(fd.C1);
            }
        }

        private void SetGroupList(string fieldName)
        {
            // Indentation depends on how many rows exist at call time, so rows must be added in
            // order after a clear. For example, with two rows present the new row gets two
            // full-width-space blocks, then "└", then its toggle; the first row gets a single
            // space block and no "└".
            StackPanel sp = new StackPanel();
            sp.Orientation = System.Windows.Controls.Orientation.Horizontal;

            for (int i = 0; i < stackPanel.Children.Count; i++)
            {
                TextBlock tb = new TextBlock();
                tb.Text = "　　";
                tb.Margin = new Thickness(0, 0, 0, 0);
                sp.Children.Add(tb);
            }

            if (stackPanel.Children.Count > 0)
            {
                TextBlock tb = new TextBlock();
                tb.Text = "└";
                tb.FontSize = 15;
                tb.Margin = new Thickness(0, 0, 0, 0);
                sp.Children.Add(tb);
            }
            else
            {
                TextBlock tb = new TextBlock();
                tb.Text = "　";
                tb.FontSize = 15;
                tb.Margin = new Thickness(0, 0, 0, 0);
                sp.Children.Add(tb);
            }
            System.Windows.Controls.Primitives.ToggleButton tBt = new System.Windows.Controls.Primitives.ToggleButton();
            tBt.Content = fieldName;
            tBt.Style = Func.GetResource("MyToggleButtonStyle") as Style;
            tBt.Width = 80;
            // btn_del_Click finds the button again by this Name.
            tBt.Name = "toggleButton_" + fieldName;
            sp.Children.Add(tBt);

            stackPanel.Children.Add(sp);
        }

        void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            List<string> list = new List<string>();
            // The outer loop keeps the group order. The inner loop finds the field's row position,
            // and the break below stops at the first match. For example, the TradeReport.k16 text
            // matches row 3 and adds "Product". A name with no match adds nothing.
            for (int j = 0; j < grouplist.Count; j++)
            {
                for (int k = 0; k < fData.Count; k++)
                {
                    FieldData fd = fData[k];
                    if (grouplist[j] == fd.C1)
                    {
                        switch (k)
                        {
                            case 0:
                                list.Add("Date");
                                break;
                            case 1:
                                list.Add("Time");
                                break;
                            case 2:
                                list.Add("Account");
                                break;
                            case 3:
                                list.Add("Product");
                                break;
                            case 4:
                                list.Add("BuySell");
                                break;
                            case 5:
                                list.Add("PositionEffectString");
                                break;
                            case 6:
                                list.Add("C14");
                                break;
                            case 7:
                                list.Add("Status");
                                break;
                            case 8:
                                list.Add("TimeInForceString");
                                break;
                            case 9:
                                list.Add("OrderTypeString");
                                break;
                            default: break;
                        }
                        break;
                    }
                }
            }
            // Passes the property names and the display names they came from.
            parent.SetGroup(list, grouplist);
            this.Hide();
        }

        void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Hiding discards nothing right away; the next show reloads from the parent.
            this.Hide();
        }
    }

    public class FieldData : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            // The event is raised only when there are subscribers.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        public FieldData(string c1)
        {
            this._C1 = c1;
        }

        private string _C1;
        public string C1
        {
            get { return this._C1; }
            set
            {
                this._C1 = value;
                this.Notify("C1");
            }
        }
    }
}
