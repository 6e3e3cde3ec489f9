// Example host: does the part of the host program that loads the Order module, and no more. It
// sets the framework's properties, creates the quote API, points the trade stand-in at its data
// file, fills the second account bar and answers the topics that the module sends to its host.
using I4Framework;
using Order;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TCoreService;
using TCQuoteWrapperAPILib;
using TCTradeWrapperAPILib;

namespace OrderHost
{
    public partial class MainWindow : Window
    {
        private readonly HashSet<string> accountButtons = new HashSet<string>();

        public MainWindow()
        {
            Prop.MainWindow = this;
            Prop.MainPage = this;
            // Images/ lies beside the program.
            Prop.AppDictionariesRPath = "";
            ConnectChecker.QuoteAPI = new TCQuoteAPIEx();
            CTCTradeAPIEx.DataFile = Path.Combine(AppContext.BaseDirectory, "standin-data.json");
            InitializeComponent();
            // The closed-position grid feeds the detail panel beside it.
            closedPosition.showDetailType = 1;

            Func.RegisterMessage(this, "OrderManager_RefreshData");
            Func.RegisterMessage(this, "ChangeComponent");
            Func.RegisterMessage(this, "I4_ShowSettlement");
        }

        public void OnFrameworkMessageEx(object sender, Define.MessageType MsgType, object MsgData, object Group)
        {
            switch (Group.ToString())
            {
                case "OrderManager_RefreshData":
                    // The account list has arrived: each shown account gets one button on the
                    // second account bar.
                    foreach (ADIAccount acc in Common.accountMap.Values.Where(a => a.Status == 2))
                    {
                        if (accountButtons.Add(acc.BrokerID + "-" + acc.Account))
                        {
                            accountBar2.AddBtn(acc.AccountName, acc.LoginID, acc.Account);
                        }
                    }
                    break;
                case "ChangeComponent":
                    // Brings the control named in CName into view in the grid named in GName: the
                    // tab that holds it is selected.
                    Dictionary<string, string> param = (Dictionary<string, string>)MsgData;
                    Grid grid = (Grid)FindName(param["GName"]);
                    FrameworkElement control = (FrameworkElement)grid.FindName(param["CName"]);
                    TabItem tab = control.Parent as TabItem;
                    if (tab != null)
                    {
                        tab.IsSelected = true;
                    }
                    control.BringIntoView();
                    break;
                case "I4_ShowSettlement":
                    // The settlement statement is a screen of the host program.
                    MessageBox.Show(this, "Settlement statement requested for " + MsgData, Title);
                    break;
            }
        }
    }
}
