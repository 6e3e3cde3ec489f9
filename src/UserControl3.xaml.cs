/*
 * Shows one toggle button per account in a wrap panel. Toggling a button updates the matching row
 * in UserControl1's data grid and asks ToggleButtons to show or hide that account's report and
 * position data. The view button sends an open-form message that names the component to switch in.
 */
namespace Order
{
    using I4Framework;
    using static I4Framework.Define;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class UserControl3 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Holds the most recently constructed instance, so other code can reach this control
        /// without a reference.
        /// </summary>
        public static UserControl3 self;

        public UserControl3()
        {
            this.InitializeComponent();
            self = this;
            btn_view.Click += new RoutedEventHandler(btn_view_Click);
        }

        void btn_view_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["CName"] = "OM_UC1";      //控件名字
            param["GName"] = "OM_MainGrid"; //切換控件的Grid名字
            param["GRowH"] = "5*";          //GRID RowHeight屬性值
            // The parameter dictionary and the "ChangeComponent" string are passed to
            // Func.SendMessage along with MT_OpenForm.
            Func.SendMessage(this, MessageType.MT_OpenForm, param, "ChangeComponent");
        }
        public void AddBtn(string accountName, string loginid, string account)
        {
            ToggleButton tBtn = new ToggleButton();
            // Tag keeps the account, which tBtn_Click matches against each row's Account.
            tBtn.Tag = account;
            // For example, loginid "u01" and accountName "Main" give the text "u01 (Main)".
            tBtn.Content = string.Format("{0} ({1})", loginid, accountName);
            tBtn.Style = (System.Windows.Style)Func.GetResource("MyToggleButtonStyle", null);
            tBtn.Click += new RoutedEventHandler(tBtn_Click);
            tBtn.IsChecked = true;
            this.wrapPanel.Children.Add(tBtn);
        }

        void tBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tBtn = sender as ToggleButton;
            // This needs UserControl1 to have been constructed already, since its static self is
            // read here.
            int cnt = UserControl1.self.myDataGrid.Items.Count;
            for (int i = 0; i < cnt; i++)
            {
                MarginData data = UserControl1.self.myDataGrid.Items[i] as MarginData;
                if (data.Account == tBtn.Tag.ToString())
                {
                    // An unchecked or indeterminate (null) state both map to false.
                    data.ChkStatus = tBtn.IsChecked == true ? true : false;
                    //uc2
                    ToggleButtons.self.ShowReportData(data.ChkStatus, data.BrokerID + "-" + data.Account);
                    //uc3
                    ToggleButtons.self.ShowPositionData(data.ChkStatus, data.BrokerID + "-" + data.Account);
                    // Only the first row with a matching account is updated.
                    break;
                }
            }
        }
    }
}
