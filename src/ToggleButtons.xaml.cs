/*
 * Shows one toggle button per trading account and per account group, and keeps shared caches of
 * orders, positions, margins, exercise status and closed positions filled from a trade API. On the
 * first load it starts the shared CTCTradeAPIEx on a background thread, subscribes to its
 * callbacks and asks for the group and plain account lists. TradeAPI_OnAccountUpdate then handles
 * each reply by data type: it rebuilds the Common maps and posts UI work to the Dispatcher. The
 * accounts chosen for display live in Common.dict_groupID_showAcc under groupID. Button clicks,
 * the ChangeAccount message and the Show* methods change that list, and each change is announced
 * to other views through Func.SendMessage. Execution reports pass through SendMessageToUC2 into
 * the report caches, positions through SendMessageToUC4 and SendMessageToUC5, and closed positions
 * are totalled per symbol in CreateClosedPositionSummary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TCTradeWrapperAPILib;
using Newtonsoft.Json;
using I4Framework;
using static I4Framework.Define;
using TCoreAPI;
using TCoreService;
using System.Windows.Controls.Primitives;
using System.Threading;
using CommonControl;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Order;
using TCQuoteWrapperAPILib;

namespace Order
{
    /// <summary>
    /// ToggleButtons.xaml 的互動邏輯
    /// </summary>
    public partial class ToggleButtons : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set by Init, so when several instances exist it refers to the one constructed last.
        /// </summary>
        public static ToggleButtons self = null;
        /// <summary>
        /// Shared by every instance and created once, by the first Loaded handler that finds it
        /// null. Every query and report fetch in this class goes through it. The callbacks
        /// subscribed in InitTradeAPI are bound to the instance that created it, so that instance's
        /// groupID, panels and Dispatcher handle all replies.
        /// </summary>
        public static CTCTradeAPIEx TradeAPI = null;
        public static Dictionary<string, List<string>> dict_orderTypeMatrix = new Dictionary<string, List<string>>();
        /// <summary>
        /// Holds a "BrokerID-Account" key. When it is non-empty, the account-update handlers and
        /// AddBtn check and show only this account among the accounts they see, instead of checking
        /// all plain accounts.
        /// </summary>
        private string default_BrokerAccount = "";//特定帳號
        /// <summary>
        /// Key into Common.dict_groupID_showAcc for the list of accounts this control shows. It
        /// stays "" in the code here, so every selection change made by this control edits the ""
        /// entry.
        /// </summary>
        public string groupID = "";
        /// <summary>
        /// Parsed from the control's Tag on the first Loaded. It is static, so the last parsed
        /// value applies to every instance.
        /// </summary>
        public static int productType = 0;

        /// <summary>
        /// ExecType classification sets that SendMessageToUC2 compares. One code can belong to
        /// several sets: 6 is in sets 1, 2 and 6, 13 is in sets 1 and 4, and 3 is only in set 2. If
        /// a report's old and new ExecType fall into different sets, a regroup message is sent.
        /// </summary>
        public static int[] list_execType1 = { 0, 1, 2, 4, 6, 11, 13, 14, 15, 16 };
        public static int[] list_execType2 = { 3, 4, 5, 6, 7 };
        public static int[] list_execType3 = { 8, 9, 10, 12, 18 };
        public static int[] list_execType4 = { 13, 14, 15, 16, 20 };
        public static int[] list_execType6 = { 0, 1, 2, 6 };//新挂单
        public static int[] list_execType7 = { 8, 9 };//执行失败
        public static int[] list_execType8 = { 10, 12, 18 };
        public static int[] list_execType9 = { 20 };

        /// <summary>
        /// Leaves default_BrokerAccount empty, so every plain account button starts checked.
        /// </summary>
        public ToggleButtons()
        {
            Init();
        }

        /// <param name="acc">group = BrokerID + "-" + Account</param>
        public ToggleButtons(string acc = "")
        {
            // acc becomes default_BrokerAccount; passing "" means all plain accounts start
            // selected.
            Init(acc);
        }

        /// <param name="acc">group = BrokerID + "-" + Account</param>
        private void Init(string acc = "")
        {
            // The XAML elements, including wrapPanel and wrapPanel_Group, must exist before any
            // callback builds buttons, so they are created before the API is started or any
            // message is registered.
            InitializeComponent();

            self = this;
            default_BrokerAccount = acc;
            List<string> list = new List<string>();
            // Replaces whatever list was stored under groupID with a new empty one. Because
            // groupID is still "" here, a new instance resets the selection list it shares with
            // any earlier instance that uses the same key.
            Common.dict_groupID_showAcc[groupID] = list;
            Common.DispatcherHelper.Initialize();

            // Each group name registered here has a matching case in OnFrameworkMessageEx. Adding
            // a new message needs both a registration here and a case there, or it is never
            // delivered or never handled.
            Func.RegisterMessage(this, "OrderManager_ListType");
            Func.RegisterMessage(this, "ReloadPositionData");
            Func.RegisterMessage(this, "ReloadMarginData");
            Func.RegisterMessage(this, "OrderComponentReady");
            Func.RegisterMessage(this, "ChangeAccountPositionPL");
            Func.RegisterMessage(this, "OrderManager_ChangeAccount");
            Func.RegisterMessage(this, "TCoreAPI_OnSymbolLookupUpdate");
        }

        //UserControl Load事件
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first instance that loads while the shared API is null does this setup.
                // Later instances skip the API start, the Tag parsing, the splitter hook and the
                // row restore entirely.
                if (TradeAPI == null)
                {
                    //新增一個執行緒，並且初始化此執行緒
                    new Thread(delegate ()
                    {
                        // InitTradeAPI runs off the UI thread; the handlers it subscribes post
                        // their UI changes through this control's Dispatcher.
                        InitTradeAPI();
                    }).Start();

                    if (this.Tag != null)
                    {
                        // int.Parse throws on a non-numeric Tag. The outer catch logs the error,
                        // and the splitter hook and row restore below are then skipped for this
                        // load.
                        productType = int.Parse(this.Tag.ToString());
                    }

                    //當分割線拖動時，寫入分割線的高度值
                    GridSplitter splitter = Prop.MainPage.FindName("splitter2") as GridSplitter;
                    // The splitter and the grid are found by name on Prop.MainPage. If either is
                    // missing, row sizes are neither saved nor restored, and nothing else is
                    // affected.
                    if (splitter != null)
                    {
                        splitter.DragCompleted += new DragCompletedEventHandler(splitter_DragCompleted);
                    }
                    // Applies the saved row weights once, on the instance that did the setup.
                    RestoreGridRowSize();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //初始化交易API
        private void InitTradeAPI()
        {
            try
            {
                // TradeAPI is assigned first, which narrows the time in which another panel's
                // Loaded still sees it null. The handlers are attached before the queries, and the
                // group and plain account lists come back through TradeAPI_OnAccountUpdate.
                TradeAPI = new CTCTradeAPIEx();
                TradeAPI.OnInstrumentInfoUpdate += TradeAPI_OnInstrumentInfoUpdate;
                TradeAPI.OnAccountUpdate += TradeAPI_OnAccountUpdate;
                TradeAPI.OnExecutionReport += TradeAPI_OnExecutionReport;
                TradeAPI.OnReportReset += TradeAPI_OnReportReset;
                TradeAPI.OnExecTCReport += TradeAPI_OnExecTCReport;
                TradeAPI.QueryAccountData(CTCTradeAPIEx.ACCOUNT_DATA_TYPE_GROUP_ACCOUNT, "", "");
                TradeAPI.QueryAccountData(CTCTradeAPIEx.ACCOUNT_DATA_TYPE_ACCOUNT, "", "");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //當分割線拖動時，寫入分割線的高度值
        void splitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Saves after every completed drag, so the stored values always match the last drag
            // and not any intermediate position.
            SaveGridRowSize();
        }

        //當分割線拖動時，寫入分割線的高度值
        private void SaveGridRowSize()
        {
            try
            {
                Grid grid = Prop.MainPage.FindName("OM_MainGrid") as Grid;
                if (grid != null)
                {
                    // Stores the actual pixel heights of rows 1 and 2 of OM_MainGrid as
                    // "row1,row2", for example "300,150", under the key that RestoreGridRowSize
                    // reads back.
                    double row1 = grid.RowDefinitions[1].ActualHeight;
                    double row2 = grid.RowDefinitions[2].ActualHeight;
                    Func.SetAppCommonProperty("OrderManager_RowHeightRatio", row1 + "," + row2);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //當reload時，如果有分割線的高度值則讀出來
        private void RestoreGridRowSize()
        {
            try
            {
                // The default "1,1" gives the two rows equal shares when nothing has been saved
                // yet.
                var value = Func.GetAppCommonProperty("OrderManager_RowHeightRatio", "1,1").ToString();
                string[] ratios = value.Split(',');

                //讀出之前的對應分割線的高度值並設定
                Grid grid = Prop.MainPage.FindName("OM_MainGrid") as Grid;
                if (grid != null)
                {
                    double ratio1 = 1;
                    double ratio2 = 1;
                    // The saved pixel heights are reused as star weights, so only their proportion
                    // matters: "300,150" gives row 1 twice the share of row 2 at any window size.
                    // Text that fails to parse sets its weight to 0, which collapses that row. A
                    // stored value without a comma makes ratios[1] throw before any height is set;
                    // the catch logs it and the grid keeps its XAML sizes.
                    double.TryParse(ratios[0], out ratio1);
                    double.TryParse(ratios[1], out ratio2);
                    grid.RowDefinitions[1].Height = new GridLength(ratio1, GridUnitType.Star);
                    grid.RowDefinitions[2].Height = new GridLength(ratio2, GridUnitType.Star);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //註冊交易事件-產品清單更新完成
        private void TradeAPI_OnInstrumentInfoUpdate()
        {
            try
            {
                Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnInstrumentInfoUpdate]" });
                //重新計算每個產品的Multiplier
                foreach (PositionData posData in Common.positionDatas)
                {
                    // Recalculates every cached position, including rows hidden with IsShow false.
                    // The loop runs on the thread that raises this event, not through the
                    // Dispatcher.
                    posData.CalcCost();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //註冊交易事件-帳號更新
        private void TradeAPI_OnAccountUpdate(int dataType, string AccMask, int itemCount)
        {
            // Receives every account-data reply. dataType selects the kind of reply. AccMask is
            // compared below with "BrokerID-Account" keys. itemCount is the number of rows; the
            // position and margin cases also check negative values as status codes.
            Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnAccountUpdate] dataType=" + dataType + " AccMask=" + AccMask + " itemCount=" + itemCount });
            try
            {
                // A data type that matches no case is only logged above and changes nothing.
                switch (dataType)
                {
                    //查詢群組帳號
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_GROUP_ACCOUNT:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_GROUP_ACCOUNT " + itemCount + " " + AccMask });
                        //拿掉快取群組帳號所下同帳號
                        foreach (var acc in Common.dict_groupID_showAcc[groupID].ToList())
                        {
                            if (Common.accountGroupDetail.ContainsKey(acc))
                            {
                                Common.dict_groupID_showAcc[groupID].Remove(acc);
                            }
                        }

                        // Both group maps are rebuilt from scratch, so a group that is missing
                        // from this reply is gone afterwards.
                        Common.accountGroupMap.Clear();
                        Common.accountGroupDetail.Clear();

                        for (int i = 0; i < itemCount; i++)
                        {
                            ADIAccount outData = new ADIAccount();

                            // Rows are read by index 0 to itemCount-1, each into a new ADIAccount,
                            // because that object is stored in the map and must not be reused.
                            TradeAPI.GetAccountData(dataType, i, "", outData);
                            // Keys join BrokerID and Account with '-': broker "B1" and account
                            // "100" give "B1-100". dict_accountName is shared by groups and plain
                            // accounts, so a group and a plain account with the same key would
                            // overwrite each other's name.
                            Common.accountGroupMap[outData.BrokerID + "-" + outData.Account] = outData;
                            Common.dict_accountName[outData.BrokerID + "-" + outData.Account] = outData.AccountName;
                            Func.SystemLogger(LogStatus.Info, this, new[] { "(Group) Account=" + outData.Account + " AccountName=" + outData.AccountName + " AccountType=" + outData.AccountType });
                            int itemCount2 = outData.GetSubAccountCount();
                            List<string> subAccList = new List<string>();
                            for (int j = 0; j < itemCount2; j++)
                            {
                                // Each sub-account string is kept as returned. tBtn_Click later
                                // splits it on ':' and uses the first two parts as broker and
                                // account, so "B1:100" becomes "B1-100".
                                string strSubAccData = outData.GetSubAccountData(j);
                                subAccList.Add(strSubAccData);
                            }
                            Common.accountGroupDetail[outData.BrokerID + "-" + outData.Account] = subAccList;
                        }

                        //顯示群組帳號按鈕
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            // Runs later on the UI thread and reads the map as rebuilt above. The
                            // panel is emptied first because AddBtn skips any tag that is already
                            // present, so old buttons would block new ones.
                            wrapPanel_Group.Children.Clear();
                            foreach (var key in Common.accountGroupMap.Keys.ToList())
                            {
                                try
                                {
                                    ADIAccount acc = Common.accountGroupMap[key];
                                    // isGroupAccount true gives the red style and a label without
                                    // the account name. It also checks every plain button that
                                    // already exists and adds it to the shown list.
                                    AddBtn(acc, true);
                                    Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnAccountUpdate] (Group) Account=" + acc.Account + " AccountName=" + acc.AccountName + " LoginID=" + acc.LoginID + " Status=" + acc.Status });

                                    // Any account with BrokerType "1" switches the settlement
                                    // button on. This handler never switches it off;
                                    // ShowMarginData and the ChangeAccount message can.
                                    if (acc.GetStringItem("BrokerType") == "1" && UserControl1.self != null)
                                    {
                                        try
                                        {
                                            UserControl1.self.btn_settlement.IsEnabled = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                        }
                                    }

                                    // With a default account set, the shared list ends up
                                    // containing that account and none of the other accounts seen
                                    // here. For example, default "B1-100" with groups "B1-100" and
                                    // "B1-200" keeps "B1-100" and removes "B1-200".
                                    if (default_BrokerAccount != "")
                                    {
                                        string broker_account = acc.BrokerID + "-" + acc.Account;
                                        if (broker_account == default_BrokerAccount)
                                        {
                                            if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                                            {
                                                Common.dict_groupID_showAcc[groupID].Add(broker_account);
                                            }
                                        }
                                        else
                                        {
                                            if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                                            {
                                                Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                }
                            }
                        }));

                        // Sent at once, without waiting for the button rebuild posted above, so
                        // receivers may run before the new buttons exist.
                        Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshData");
                        break;
                    //查詢帳號
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_ACCOUNT:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_ACCOUNT " + itemCount + " " + AccMask });

                        //拿掉未訂用帳號所下同帳號
                        foreach (var acc in Common.dict_groupID_showAcc[groupID].ToList())
                        {
                            // Keeps only entries that are keys in the current group map. Every
                            // plain account is removed here and comes back through AddBtn or the
                            // default-account check when the buttons are rebuilt. ToList takes a
                            // copy so removal during the loop is allowed.
                            if (!Common.accountGroupDetail.ContainsKey(acc))
                            {
                                Common.dict_groupID_showAcc[groupID].Remove(acc);
                            }
                        }

                        // Only the plain-account map is reset; the group maps built from the other
                        // reply stay as they are.
                        Common.accountMap.Clear();
                        for (int i = 0; i < itemCount; i++)
                        {
                            ADIAccount outData = new ADIAccount();

                            TradeAPI.GetAccountData(dataType, i, "", outData);
                            // Same key format as the group maps. Repeated keys within one reply
                            // keep the last row read.
                            Common.accountMap[outData.BrokerID + "-" + outData.Account] = outData;
                            Common.dict_accountName[outData.BrokerID + "-" + outData.Account] = outData.AccountName;
                            Func.SystemLogger(LogStatus.Info, this, new[] { "Account=" + outData.Account + " AccountName=" + outData.AccountName + " AccountType=" + outData.AccountType });
                        }

                        //顯示帳號按鈕
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            // The buttons are rebuilt from the whole accountMap on the UI thread.
                            // Any plain button for an account missing from this reply disappears.
                            wrapPanel.Children.Clear();
                            foreach (var key in Common.accountMap.Keys.ToList())
                            {
                                try
                                {
                                    ADIAccount acc = Common.accountMap[key];

                                    // Only accounts whose Status text is "2" get a button. The
                                    // others stay in accountMap, so GetMarginData and
                                    // GetPositionData can still match and query them.
                                    if (acc.Status.ToString() == "2")
                                    {
                                        AddBtn(acc, false);
                                        Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnAccountUpdate] Account=" + acc.Account + " AccountName=" + acc.AccountName + " LoginID=" + acc.LoginID + " Status=" + acc.Status });

                                        if (acc.GetStringItem("BrokerType") == "1" && UserControl1.self != null)
                                        {
                                            try
                                            {
                                                UserControl1.self.btn_settlement.IsEnabled = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                            }
                                        }

                                        // Applies the same default-account rule as the group case:
                                        // only the default key is kept among the accounts seen.
                                        if (default_BrokerAccount != "")
                                        {
                                            string broker_account = acc.BrokerID + "-" + acc.Account;
                                            if (broker_account == default_BrokerAccount)
                                            {
                                                if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                                                {
                                                    Common.dict_groupID_showAcc[groupID].Add(broker_account);
                                                }
                                            }
                                            else
                                            {
                                                if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                                                {
                                                    Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                }
                            }
                        }));

                        // Also sent without waiting for the posted rebuild.
                        Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshData");
                        break;
                    //查詢保證金狀態
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_MARGIN:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_MARGIN " + itemCount + " " + AccMask });

                        // An empty AccMask ends the call before any cache is touched.
                        if (AccMask == "")
                        {
                            return;
                        }

                        //每個幣別一筆
                        for (int i = 0; i < itemCount; i++)
                        {
                            // There is one row per currency. The currency is appended to the key
                            // with no separator: "B1-100" plus "USD" gives "B1-100USD".
                            ADIMargin outData = new ADIMargin();

                            TradeAPI.GetAccountData(dataType, i, AccMask, outData);
                            Func.SystemLogger(LogStatus.Info, this, new[] { "margin Account=" + outData.Account + " CurrencyToSystem=" + outData.CurrencyToSystem + " CurrencyToClient=" + outData.CurrencyToClient });

                            string product = outData.CurrencyToClient;

                            //先刪除保證金快取
                            foreach (string key in Common.marginMap.Keys.ToList())
                            {
                                // marginMap loses only the exact key for this currency.
                                // dict_marginData loses every key that begins with
                                // BrokerID-Account, which covers all currencies of the account.
                                // The UI pass below adds the dict_marginData entries back for each
                                // currency still in marginMap.
                                if (key == outData.BrokerID + "-" + outData.Account + product)
                                {
                                    Common.marginMap.Remove(key);
                                }
                            }
                            foreach (string key in Common.dict_marginData.Keys.ToList())
                            {
                                if (key.StartsWith(outData.BrokerID + "-" + outData.Account))
                                {
                                    Common.dict_marginData.Remove(key);
                                }
                            }

                            // The deletions above run first, so a row with an empty Account still
                            // removes entries. Its dict_marginData prefix is just "B1-", and every
                            // account of broker B1 starts with that.
                            if (outData.Account == "")
                            {
                                continue;
                            }

                            Common.marginMap[outData.BrokerID + "-" + outData.Account + product] = outData;
                        }

                        // ContextIdle lets pending UI work run first. The pass rebuilds display
                        // rows for every entry in marginMap, not just for this account's entries.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
                        {
                            try
                            {
                                //將資料填到MarginData
                                foreach (ADIMargin outData in Common.marginMap.Values.ToList())
                                {
                                    try
                                    {
                                        MarginData mData = null;
                                        // An existing row is matched on BrokerID, Account and
                                        // CurrencyToClient and updated in place, so the same
                                        // MarginData object stays in Common.marginData. A new row
                                        // is appended only when no match exists.
                                        foreach (MarginData data in Common.marginData)
                                        {
                                            if (data.BrokerID == outData.BrokerID && data.Account == outData.Account && data.CurrencyToClient == outData.CurrencyToClient)
                                            {
                                                mData = data;
                                                break;
                                            }
                                        }
                                        if (mData == null)
                                        {
                                            mData = new MarginData(outData.AccountName, outData.LoginID, outData.BrokerID, outData.Account, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", outData.CurrencyToClient, "");
                                            Common.marginData.Add(mData);
                                        }

                                        //新增保證金快取
                                        Common.dict_marginData[outData.BrokerID + "-" + outData.Account + outData.CurrencyToClient] = mData;

                                        long longBeginningBalance = outData.BeginningBalance;
                                        long longPreCredit = outData.PreCredit;
                                        long longPreMortgage = outData.PreMortgage;
                                        long longMortgage = outData.Mortgage;
                                        long longDeposit = outData.Deposit;
                                        long longWithdraw = outData.Withdraw;
                                        long longEndingBalance = outData.EndingBalance;
                                        long longGrossPL = outData.GrossPL;
                                        long longGrossOptionPL = 0;
                                        // These two values come from item strings. A missing or
                                        // non-numeric string makes TryParse yield 0, so the column
                                        // shows zero rather than a blank.
                                        long.TryParse(outData.GetItemData("GrossOptionPL"), out longGrossOptionPL);
                                        long longCommission = 0;
                                        long.TryParse(outData.GetItemData("Commissions"), out longCommission);
                                        long longCurrMargin = outData.CurrMargin;
                                        long longFrozenMargin = outData.FrozenMargin;
                                        long longFrozenCommission = outData.FrozenCommission;
                                        long longOptionPremium = outData.OptionPremium;
                                        long longFrozenCash = outData.FrozenCash;
                                        long longCredit = outData.Credit;
                                        long longExcessEquity = outData.ExcessEquity;
                                        long longReserveBalance = outData.ReserveBalance;
                                        long longWithdrawQuota = outData.WithdrawQuota;
                                        long longPreMargin = outData.PreMargin;
                                        long longCashIn = outData.CashIn;
                                        string strCurrencyToClient = outData.CurrencyToClient;

                                        mData.CurrencyToClient = strCurrencyToClient;
                                        // Each amount is blank when the raw value is
                                        // long.MinValue. Otherwise it is divided by 1,000,000 and
                                        // formatted with the "N" format of the current culture:
                                        // 123456789 becomes 123.456789, shown as "123.46" under a
                                        // culture that uses two decimals.
                                        mData.BeginningBalance = longBeginningBalance == long.MinValue ? "" : ((decimal)longBeginningBalance / 1000000M).ToString("N");
                                        mData.PreCredit = longPreCredit == long.MinValue ? "" : ((decimal)longPreCredit / 1000000M).ToString("N");
                                        mData.PreMortgage = longPreMortgage == long.MinValue ? "" : ((decimal)longPreMortgage / 1000000M).ToString("N");
                                        mData.Mortgage = longMortgage == long.MinValue ? "" : ((decimal)longMortgage / 1000000M).ToString("N");
                                        mData.Deposit = longDeposit == long.MinValue ? "" : ((decimal)longDeposit / 1000000M).ToString("N");
                                        mData.Withdraw = longWithdraw == long.MinValue ? "" : ((decimal)longWithdraw / 1000000M).ToString("N");
                                        mData.EndingBalance = longEndingBalance == long.MinValue ? "" : ((decimal)longEndingBalance / 1000000M).ToString("N");
                                        mData.GrossPL = longGrossPL == long.MinValue ? "" : ((decimal)longGrossPL / 1000000M).ToString("N");
                                        mData.GrossOptionPL = longGrossOptionPL == long.MinValue ? "" : ((decimal)longGrossOptionPL / 1000000M).ToString("N");
                                        mData.Commission = longCommission == long.MinValue ? "" : ((decimal)longCommission / 1000000M).ToString("N");
                                        mData.CurrMargin = longCurrMargin == long.MinValue ? "" : ((decimal)longCurrMargin / 1000000M).ToString("N");
                                        mData.FrozenMargin = longFrozenMargin == long.MinValue ? "" : ((decimal)longFrozenMargin / 1000000M).ToString("N");
                                        mData.FrozenCommission = longFrozenCommission == long.MinValue ? "" : ((decimal)longFrozenCommission / 1000000M).ToString("N");
                                        mData.OptionPremium = longOptionPremium == long.MinValue ? "" : ((decimal)longOptionPremium / 1000000M).ToString("N");
                                        mData.FrozenCash = longFrozenCash == long.MinValue ? "" : ((decimal)longFrozenCash / 1000000M).ToString("N");
                                        mData.Credit = longCredit == long.MinValue ? "" : ((decimal)longCredit / 1000000M).ToString("N");
                                        mData.ExcessEquity = longExcessEquity == long.MinValue ? "" : ((decimal)longExcessEquity / 1000000M).ToString("N");
                                        mData.ReserveBalance = longReserveBalance == long.MinValue ? "" : ((decimal)longReserveBalance / 1000000M).ToString("N");
                                        mData.WithdrawQuota = longWithdrawQuota == long.MinValue ? "" : ((decimal)longWithdrawQuota / 1000000M).ToString("N");
                                        mData.PreMargin = longPreMargin == long.MinValue ? "" : ((decimal)longPreMargin / 1000000M).ToString("N");
                                        mData.CashIn = longCashIn == long.MinValue ? "" : ((decimal)longCashIn / 1000000M).ToString("N");

                                        //看裡頭有沒有浮動損益的數據
                                        if (Common.m_dict_AccPL.ContainsKey(mData.BrokerID + "-" + mData.Account))
                                        {
                                            // The open P&L for the whole account comes from the
                                            // ChangeAccountPositionPL message and is applied to
                                            // every currency row of that account. If no such
                                            // message has arrived, OpenTradeEquity keeps its
                                            // earlier value.
                                            decimal openPL = Common.m_dict_AccPL[mData.BrokerID + "-" + mData.Account];
                                            mData.OpenTradeEquity = openPL.ToString("N");//返回浮動損益值
                                        }

                                        // itemCount is the count from this reply. A negative count
                                        // therefore suppresses the per-account update messages for
                                        // every row in this pass, including rows of other
                                        // accounts.
                                        if (itemCount >= 0)
                                        {
                                            Func.SendMessage(this, MSG_TYPE.StringData, outData.BrokerID + "-" + outData.Account, "OrderManager_AccountMarginUpdate");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                    }
                                }

                                // -200 opens the margin-failure window; any other negative count
                                // sends neither message.
                                if (itemCount >= 0)
                                {
                                    Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_MarginReloadOK");
                                }
                                else if (itemCount == -200)
                                {
                                    Func.SendMessage(this, MSG_TYPE.StringData, (int)DialogType.MarginRequirementFail, "OrderManager_ShowQueryMarginFailMsgWindow");
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }
                        }));


                        break;
                    //查詢即時部位
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_REALTIME_POSITION:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_REALTIME_POSITION itemCount=" + itemCount + " AccMash=" + AccMask });

                        if (AccMask == "")
                        {
                            return;
                        }

                        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
                        {
                            try
                            {
                                for (int i = 0; i < itemCount; i++)
                                {
                                    ADIPosition outData = new ADIPosition();
                                    // GetAccountData is called inside the UI-thread delegate, so
                                    // the rows are read when the delegate runs rather than when
                                    // the event fired.
                                    TradeAPI.GetAccountData(dataType, i, AccMask, outData);

                                    // A row with any positive quantity updates the first cached
                                    // position that has the same BrokerID, Account and Symbol. A
                                    // row that is not cached yet is not added here; only the
                                    // POSITION reply adds rows.
                                    if (outData.Quantity > 0 || outData.SumLongQty > 0 || outData.SumShortQty > 0)
                                    {
                                        foreach (PositionData posData in Common.positionDatas)
                                        {
                                            if (posData.BrokerID == outData.BrokerID && posData.Account == outData.Account && posData.Symbol == outData.Symbol)
                                            {
                                                // Net quantity from yesterday: YdLongQty 5 and
                                                // YdShortQty 2 give 3.
                                                posData.YQty = outData.YdLongQty - outData.YdShortQty;
                                                posData.YdLongQty = outData.YdLongQty;
                                                posData.YdShortQty = outData.YdShortQty;
                                                posData.Qty = 0;
                                                posData.Qty = outData.Quantity;
                                                posData.SumLongQty = outData.SumLongQty;
                                                posData.SumShortQty = outData.SumShortQty;
                                                posData.TQty = 0;
                                                posData.TQty = outData.TQty;
                                                posData.TodayLongQty = outData.TodayLongQty;
                                                posData.TodayShortQty = outData.TodayShortQty;
                                                // long.MinValue marks a missing price: the long and
                                                // short averages become blank and AvgPrice becomes
                                                // 0.
                                                posData.LongAvgPrice = outData.LongAvgPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.LongAvgPrice);
                                                posData.ShortAvgPrice = outData.ShortAvgPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.ShortAvgPrice);
                                                posData.AvgPrice = outData.AvgPrice == long.MinValue ? 0 : outData.AvgPrice;
                                                posData.FrozenAmount = outData.FrozenAmount;
                                                posData.LongFrozen = outData.LongFrozen;
                                                posData.ShortFrozen = outData.ShortFrozen;
                                                posData.Covered = outData.Covered;
                                                posData.WorkingLong = outData.WorkingLong;
                                                posData.WorkingShort = outData.WorkingShort;
                                                posData.Lock_ExecFrozen = outData.Lock_ExecFrozen;
                                                posData.LongAvailable = outData.LongAvailable;
                                                posData.ShortAvailable = outData.ShortAvailable;
                                                posData.TodayBuyQty = outData.TdBuyQty;
                                                posData.TodaySellQty = outData.TdSellQty;
                                                posData.TodayTotalQty = outData.TdTotalQty;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // All three quantities are zero or less: the matching
                                        // cached row has its quantities zeroed and keeps every
                                        // other field. The row is not hidden.
                                        foreach (PositionData posData in Common.positionDatas)
                                        {
                                            if (posData.BrokerID == outData.BrokerID && posData.Account == outData.Account && posData.Symbol == outData.Symbol)
                                            {
                                                posData.Qty = 0;
                                                posData.SumLongQty = 0;
                                                posData.SumShortQty = 0;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }
                        }));

                        break;
                    //查詢部位
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_POSITION:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_POSITION itemCount=" + itemCount + " AccMash=" + AccMask });

                        if (AccMask == "")
                        {
                            return;
                        }

                        // -100 only shows the loading indicator, and only when no position is
                        // cached yet; no rows are read.
                        if (itemCount == -100)
                        {
                            if (Common.positionDatas.Count == 0)//資料>0不顯示推送條
                            {
                                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_ShowLoadingPosition");
                            }
                            return;
                        }

                        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
                        {
                            try
                            {
                                string BrokerID = "";
                                string Account = "";

                                // Collects the symbols in this reply. After the loop, cached rows
                                // of AccMask whose symbol is not in this list are hidden.
                                List<string> symbolList = new List<string>();
                                for (int i = 0; i < itemCount; i++)
                                {
                                    try
                                    {
                                        ADIPosition outData = new ADIPosition();
                                        TradeAPI.GetAccountData(dataType, i, AccMask, outData);

                                        BrokerID = outData.BrokerID;
                                        Account = outData.Account;

                                        // A row with an empty symbol still updates BrokerID and
                                        // Account above, but it is neither cached nor added to
                                        // symbolList.
                                        if (outData.Symbol == "")
                                        {
                                            continue;
                                        }
                                        symbolList.Add(outData.Symbol);

                                        string productName = "";
                                        try
										{
                                            // A failed name lookup is logged and leaves
                                            // productName empty. The name set by the constructor
                                            // is then kept.
                                            productName = ((ITCQuoteAPIEx)ConnectChecker.QuoteAPI).GetSymbolName(outData.Symbol);
                                        }
                                        catch (Exception ex)
                                        {
                                            Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                        }

                                        string productExtName = "";
                                        if (productExtName == "")
                                        {
                                            productExtName = TCoreAPI.Util.GetProductShowName(outData.Symbol);
                                        }

                                        string strTransactTime = "";
                                        try
                                        {
                                            // TransactTime is an HHMMSS integer: 93015 splits into
                                            // 9, 30 and 15 and is formatted as "09:30:15". No
                                            // time-zone conversion is done here, unlike the report
                                            // and closed-position paths.
                                            strTransactTime = String.Format("{0:00}:{1:00}:{2:00}", (outData.TransactTime / 10000) % 100, (outData.TransactTime / 100) % 100, outData.TransactTime % 100);
                                        }
                                        catch (Exception)
                                        {
                                            strTransactTime = "";
                                        }

                                        // Amounts here are divided by 10,000,000,000, so
                                        // 25000000000 becomes 2.5. Prices go through
                                        // ConvertToDisplay, and long.MinValue becomes blank text
                                        // or 0. The two arguments after Quantity are today's net
                                        // quantity and yesterday's net quantity, each computed as
                                        // long minus short.
                                        PositionData posData = new PositionData(
                                            outData.Account,
                                            productExtName,
                                            outData.Side.ToString(),
                                            outData.Quantity,
                                            outData.TodayLongQty - outData.TodayShortQty,
                                            outData.YdLongQty - outData.YdShortQty,
                                            outData.SumLongQty,
                                            outData.SumShortQty,
                                            outData.AvgPrice == long.MinValue ? 0 : outData.AvgPrice,
                                            outData.LongAvgPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.LongAvgPrice),
                                            outData.ShortAvgPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.ShortAvgPrice),
                                            outData.UnrealizedPL == long.MinValue ? 0 : (decimal)outData.UnrealizedPL / 10000000000M,
                                            outData.BrokerID,
                                            outData.Symbol,
                                            outData.CurrencyToSystem,
                                            outData.AccountName,
                                            outData.UsedMargin == long.MinValue ? "" : ((decimal)outData.UsedMargin / 10000000000M).ToString("N"),
                                            outData.Commission == long.MinValue ? "" : ((decimal)outData.Commission / 10000000000M).ToString("N"),
                                            outData.StrikePrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.StrikePrice),
                                            outData.CallPut,
                                            outData.SettlementPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.SettlementPrice),
                                            outData.PrevSettlementPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.PrevSettlementPrice),
                                            "", "", "", 0, true,
                                            0,
                                            outData.LongFrozen,
                                            outData.ShortFrozen,
                                            outData.LongFrozenAmount == long.MinValue ? 0 : (int)outData.LongFrozenAmount,
                                            outData.ShortFrozenAmount == long.MinValue ? 0 : (int)outData.ShortFrozenAmount,
                                            outData.OpenVolume,
                                            outData.CloseVolume,
                                            outData.PositionCost == long.MinValue ? "" : ((decimal)outData.PositionCost / 10000000000M).ToString("N"),
                                            outData.OpenCost == long.MinValue ? "" : ((decimal)outData.OpenCost / 10000000000M).ToString("N"),
                                            outData.OpenAmount == long.MinValue ? "" : ((decimal)outData.OpenAmount / 10000000000M).ToString("N"),
                                            outData.CloseAmount == long.MinValue ? "" : ((decimal)outData.CloseAmount / 10000000000M).ToString("N"),
                                            outData.CloseProfitByDate == long.MinValue ? "" : ((decimal)outData.CloseProfitByDate / 10000000000M).ToString("N"),
                                            outData.CloseProfitByTrade == long.MinValue ? "" : ((decimal)outData.CloseProfitByTrade / 10000000000M).ToString("N"),
                                            outData.PreMargin == long.MinValue ? "" : ((decimal)outData.PreMargin / 10000000000M).ToString("N"),
                                            outData.FrozenCash == long.MinValue ? "" : ((decimal)outData.FrozenCash / 10000000000M).ToString("N"),
                                            outData.CashIn == long.MinValue ? "" : ((decimal)outData.CashIn / 10000000000M).ToString("N"),
                                            outData.StrikeFrozen,
                                            outData.StrikeFrozenAmount == long.MinValue ? "" : ((decimal)outData.StrikeFrozenAmount / 10000000000M).ToString("N"),
                                            outData.AbandonFrozen,
                                            outData.CombPosition,
                                            outData.CombLongFrozen,
                                            outData.CombShortFrozen,
                                            outData.Covered,
                                            outData.TodayLongQty,
                                            outData.TodayShortQty,
                                            outData.YdLongQty,
                                            outData.YdShortQty,
                                            outData.WorkingLong,
                                            outData.WorkingShort,
                                            strTransactTime,
                                            outData.Lock_ExecFrozen,
                                            outData.LongAvailable,
                                            outData.ShortAvailable,
                                            outData.TdBuyQty,
                                            outData.TdSellQty,
                                            outData.TdTotalQty
                                        );

                                        // Sell rows get a negative PositionCost and a negated
                                        // OpenCost. "1,234.00" becomes "-1,234.00" in both
                                        // columns, but an OpenCost of "-50.00" becomes "50.00". A
                                        // blank cost parses as 0.
                                        if (outData.Side == TC_TRADE_TYPE.TC_TRD_SIDE_SELL)
                                        {
                                            decimal posCost = 0;
                                            decimal openCost = 0;
                                            decimal.TryParse(posData.PositionCost, out posCost);
                                            decimal.TryParse(posData.OpenCost, out openCost);
                                            posData.PositionCost = (-Math.Abs(posCost)).ToString("N");
                                            posData.OpenCost = (-openCost).ToString("N");
                                        }

                                        if (productName != "")
                                        {
                                            posData.ProductName = productName;
                                        }

                                        // CurrencyToClient comes from the instrument info for the
                                        // symbol, not from the position row.
                                        posData.CurrencyToClient = TCoreAPI.Util.GetInstrumentInfo(outData.Symbol).Currency;
                                        posData.dataobj = posData;

                                        //期貨或證券的Delta預設為1
                                        if (posData.Symbol.StartsWith("TC.F.") || posData.Symbol.StartsWith("TC.S."))
                                        {
                                            // Common.frac_Delta sets the number of decimals: with
                                            // 2, the text is "1.00". Other symbol prefixes keep
                                            // the Delta set by the constructor.
                                            posData.Delta = String.Format("{0:F" + Common.frac_Delta + "}", 1);
                                        }

                                        // With true, an existing cached row with the same Account
                                        // and Symbol gets only its quantity and price fields
                                        // refreshed from posData, and posData itself is not
                                        // stored. The cost and P&L values built above reach the
                                        // view only for a symbol that was not cached yet.
                                        SendMessageToUC4(posData, true);
                                        // Runs after SendMessageToUC4, so a newly added row is
                                        // already in Common.positionDatas and can be mirrored into
                                        // the strategy list.
                                        SendMessageToUC5(posData);
                                    }
                                    catch (Exception ex)
                                    {
                                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                    }
                                }

                                //刪除快取裡沒有的
                                foreach (PositionData data in Common.positionDatas)
                                {
                                    // Rows of AccMask that are missing from this reply are hidden
                                    // rather than removed. They reappear when a later reply
                                    // includes the symbol again, because SendMessageToUC4 sets
                                    // IsShow back to true.
                                    if (data.BrokerID + "-" + data.Account == AccMask && !symbolList.Contains(data.Symbol))
                                    {
                                        data.IsShow = false;
                                    }
                                }
                                Func.SendMessage(this, MSG_TYPE.StringData, "", "OrderManager_UpdatePosition");
                                Func.SystemLogger(LogStatus.Info, this, new[] { "send message OrderManager_UpdatePosition" });

                                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshPositionData");
                                Func.SendMessage(this, MSG_TYPE.StringData, AccMask, "OrderManager_ReCalcPL");
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }

                            // Outside the try, so it runs even if the loop above threw. -200 opens
                            // the position-failure window.
                            if (itemCount >= 0)
                            {
                                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_PositionReloadOK");
                            }
                            else if (itemCount == -200)
                            {
                                Func.SendMessage(this, MSG_TYPE.StringData, (int)DialogType.OpenPositionFail, "OrderManager_ShowQueryPositionFailMsgWindow");
                            }
                        }));

                        break;
                    //查詢行使狀態
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_EXERCISE_STATUS:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_EXERCISE_STATUS itemCount=" + itemCount + " AccMash=" + AccMask });

                        if (AccMask == "")
                        {
                            return;
                        }

                        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
                        {
                            try
                            {
                                //可能因為訂閱帳號多次,導致資料重複
                                try
                                {
                                    // Cast<ExerciseData>().ToList() takes a copy so entries can be
                                    // removed inside the loop. The removal has its own try, so a
                                    // failure there still lets the refill below run.
                                    foreach (ExerciseData data in Common.exerciseDatas.Cast<ExerciseData>().ToList())
                                    {
                                        if (data.BrokerID + "-" + data.Account == AccMask)
                                        {
                                            Common.exerciseDatas.Remove(data);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                }

                                for (int i = 0; i < itemCount; i++)
                                {
                                    try
                                    {
                                        ADIExerciseStatus outData = new ADIExerciseStatus();
                                        TradeAPI.GetAccountData(dataType, i, AccMask, outData);

                                        string LoginID = outData.GetItemData("LoginID");
                                        string UserName = outData.GetItemData("UserName");
                                        string BrokerID = outData.GetItemData("BrokerID");
                                        string BrokerName = outData.GetItemData("BrokerName");
                                        string Account = outData.GetItemData("Account");
                                        string AccountName = outData.GetItemData("AccountName");
                                        string Symbol = outData.GetItemData("Symbol");
                                        string Volume = outData.GetItemData("Volume");
                                        string OffsetFlag = outData.GetItemData("OffsetFlag");
                                        string HedgeFlag = outData.GetItemData("HedgeFlag");
                                        string ActionType = outData.GetItemData("ActionType");
                                        string PosiDirection = outData.GetItemData("PosiDirection");
                                        string ReservePositionFlag = outData.GetItemData("ReservePositionFlag");
                                        string CloseFlag = outData.GetItemData("CloseFlag");
                                        string RequestID = outData.GetItemData("RequestID");
                                        string ExchangeID = outData.GetItemData("ExchangeID");
                                        string ExchangeInstID = outData.GetItemData("ExchangeInstID");
                                        string TradingDay = outData.GetItemData("TradingDay");
                                        string SettlementID = outData.GetItemData("SettlementID");
                                        string InsertDate = outData.GetItemData("InsertDate");
                                        string InsertTime = outData.GetItemData("InsertTime");
                                        string CancelTime = outData.GetItemData("CancelTime");
                                        string ExecResult = outData.GetItemData("ExecResult");
                                        string StatusMsg = outData.GetItemData("StatusMsg");
                                        string ExecOrderSysID = outData.GetItemData("ExecOrderSysID");
                                        string ExecStatus = outData.GetItemData("ExecStatus");

                                        //只有數字時做轉換
                                        if (InsertTime != "" && InsertTime.Length <= 6 && InsertTime.IndexOf(':') < 0)
                                        {
                                            // Only short, digit-only times are reformatted:
                                            // "93015" becomes "09:30:15", and text that already
                                            // contains ':' is kept. Any other non-digit text makes
                                            // int.Parse throw, and the catch below skips that row.
                                            int old = int.Parse(InsertTime);
                                            InsertTime = String.Format("{0:00}:{1:00}:{2:00}", (old / 10000) % 100, (old / 100) % 100, old % 100);
                                        }

                                        Func.SystemLogger(LogStatus.Info, this, new[] { String.Format("Account={0},Symbol={1},Volume={2},ExecResult={3}", Account, Symbol, Volume, ExecResult) });
                                        // Rows without a symbol are logged above but not stored.
                                        if (Symbol == "")
                                        {
                                            continue;
                                        }

                                        ExerciseData newData = new ExerciseData(
                                            LoginID,
                                            UserName,
                                            BrokerID,
                                            BrokerName,
                                            Account,
                                            AccountName,
                                            Symbol,
                                            Volume,
                                            OffsetFlag,
                                            HedgeFlag,
                                            ActionType,
                                            PosiDirection,
                                            ReservePositionFlag,
                                            CloseFlag,
                                            RequestID,
                                            ExchangeID,
                                            ExchangeInstID,
                                            TradingDay,
                                            SettlementID,
                                            InsertDate,
                                            InsertTime,
                                            CancelTime,
                                            ExecResult,
                                            StatusMsg,
                                            ExecOrderSysID,
                                            ExecStatus
                                        );

                                        // Every row read is appended. Duplicates from repeated
                                        // subscriptions are avoided by the removal above.
                                        SendMessageToExerciseStatus(newData);
                                    }
                                    catch (Exception ex)
                                    {
                                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }
                        }));

                        break;
                    //查詢平倉部位資料
                    case CTCTradeAPIEx.ACCOUNT_DATA_TYPE_FUTURE_CLOSED:
                        Func.SystemLogger(LogStatus.Info, this, new[] { ".............ACCOUNT_DATA_TYPE_FUTURE_CLOSED itemCount=" + itemCount + " AccMash=" + AccMask });

                        if (AccMask == "")
                        {
                            return;
                        }

                        this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
                        {
                            try
                            {
                                try
                                {
                                    // All closed rows of AccMask are removed first, so each reply
                                    // replaces the account's list instead of adding to it.
                                    foreach (ClosedPositionData data in Common.closedPositionDatas.ToList())
                                    {
                                        if (data.BrokerID + "-" + data.Account == AccMask)
                                        {
                                            Common.closedPositionDatas.Remove(data);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                }

                                for (int i = 0; i < itemCount; i++)
                                {
                                    try
                                    {
                                        ADIFutureClosedPosition outData = new ADIFutureClosedPosition();
                                        TradeAPI.GetAccountData(dataType, i, AccMask, outData);

                                        string Account = outData.Account;
                                        string AccountName = outData.AccountName;
                                        string BrokerID = outData.BrokerID;
                                        string BrokerName = outData.BrokerName;
                                        // Prices use ConvertToDisplay and amounts are divided by
                                        // 10,000,000,000; long.MinValue becomes blank.
                                        string ClosePrice = outData.ClosePrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.ClosePrice);
                                        string CloseProfitByDate = outData.CloseProfitByDate == long.MinValue ? "" : ((decimal)outData.CloseProfitByDate / 10000000000M).ToString("N");
                                        string CloseProfitByTrade = outData.CloseProfitByTrade == long.MinValue ? "" : ((decimal)outData.CloseProfitByTrade / 10000000000M).ToString("N");
                                        string Fee = outData.Fee == long.MinValue ? "" : ((decimal)outData.Fee / 10000000000M).ToString("N");
                                        string OpenPrice = outData.OpenPrice == long.MinValue ? "" : TCoreAPI.Util.ConvertToDisplay(outData.Symbol, outData.OpenPrice);
                                        string OrderID = outData.OrderID;
                                        string OrgOrderID = outData.OrgOrderID;
                                        int Side = outData.Side;
                                        string Symbol = outData.Symbol;
                                        string Tax = outData.Tax == long.MinValue ? "" : ((decimal)outData.Tax / 10000000000M).ToString("N");
                                        int TradingDay = outData.TradingDay;
                                        string CloseVolume = outData.GetItemData("CloseVolume");
                                        int CloseQuantity = outData.CloseQuantity;

                                        // OpenDate is a yyyymmdd integer. A positive value with 8
                                        // or more digits becomes yyyy/mm/dd, a positive value with
                                        // fewer digits stays as plain digits, and 0 or less
                                        // becomes blank.
                                        string OpenDate = outData.OpenDate.ToString();
                                        if (outData.OpenDate > 0)
                                        {
                                            try
                                            {
                                                if (OpenDate.Length >= 8)
                                                {
                                                    OpenDate = OpenDate.Substring(0, 4) + "/" + OpenDate.Substring(4, 2) + "/" + OpenDate.Substring(6, 2);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                OpenDate = "";
                                            }
                                        }
                                        else
                                        {
                                            OpenDate = "";
                                        }

                                        string TransactDate = outData.TransactDate.ToString();
                                        string TransactTime = "";


                                        try
                                        {
                                            if (TransactDate.Length >= 8)
                                            {
                                                TransactDate = TransactDate.Substring(0, 4) + "/" + TransactDate.Substring(4, 2) + "/" + TransactDate.Substring(6, 2);
                                            }

                                            // The date and time are read as UTC and converted to
                                            // local time, which can move the date past midnight.
                                            // If parsing fails, TransactTime is blank and
                                            // TransactDate keeps whatever text it had reached.
                                            TransactTime = String.Format("{0:00}:{1:00}:{2:00}", (outData.TransactTime / 10000) % 100, (outData.TransactTime / 100) % 100, outData.TransactTime % 100);

                                            var dt = DateTime.SpecifyKind(DateTime.Parse(TransactDate + " " + TransactTime), DateTimeKind.Utc);
                                            var local = dt.ToLocalTime();
                                            TransactDate = local.ToString("yyyy/MM/dd");
                                            TransactTime = local.ToString("HH:mm:ss");
                                        }
                                        catch (Exception)
                                        {
                                            TransactTime = "";
                                        }
                                        // Both rows built from this record share one timestamp.
                                        // The Index suffix " 0" marks the opening row and " 1" the
                                        // closing row.
                                        string strNowTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
                                        //平倉筆的買賣方向與開倉相反
                                        ClosedPositionData newData1 = new ClosedPositionData();
                                        // newData1 is the closing row: it carries the close price,
                                        // profits, fee and tax, and leaves the open price and open
                                        // date blank.
                                        newData1.Account = Account;
                                        newData1.AccountName = AccountName;
                                        newData1.BrokerID = BrokerID;
                                        newData1.BrokerName = BrokerName;
                                        newData1.ClosePrice = ClosePrice;
                                        newData1.CloseProfitByDate = CloseProfitByDate;
                                        newData1.CloseProfitByTrade = CloseProfitByTrade;
                                        newData1.CloseVolume = CloseQuantity;
                                        newData1.Fee = Fee;
                                        newData1.OpenPrice = "";
                                        newData1.OrderID = OrderID;
                                        newData1.OrgOrderID = OrgOrderID;
                                        // The side is reversed: SELL becomes BUY, and any other
                                        // value becomes SELL.
                                        newData1.Side = Side == TC_TRADE_TYPE.TC_TRD_SIDE_SELL ? TC_TRADE_TYPE.TC_TRD_SIDE_BUY : TC_TRADE_TYPE.TC_TRD_SIDE_SELL;
                                        newData1.Symbol = Symbol;
                                        newData1.Tax = Tax;
                                        newData1.TradingDay = TradingDay;
                                        newData1.OpenDate = "";
                                        newData1.TransactDate = TransactDate;
                                        newData1.TransactTime = TransactTime;
                                        newData1.Index = strNowTime + " 1";
                                        int newData1_colorCloseProfitByDate = 0;
                                        // Color codes follow the sign: 0 for zero, 1 for positive
                                        // and 2 for negative, so a raw value of -5 gives 2.
                                        if (outData.CloseProfitByDate == 0)
                                        {
                                            newData1_colorCloseProfitByDate = 0;
                                        }
                                        else if (outData.CloseProfitByDate > 0)
                                        {
                                            newData1_colorCloseProfitByDate = 1;
                                        }
                                        else if (outData.CloseProfitByDate < 0)
                                        {
                                            newData1_colorCloseProfitByDate = 2;
                                        }
                                        newData1.ColorCloseProfitByDate = newData1_colorCloseProfitByDate;

                                        int newData1_colorCloseProfitByTrade = 0;
                                        if (outData.CloseProfitByTrade == 0)
                                        {
                                            newData1_colorCloseProfitByTrade = 0;
                                        }
                                        else if (outData.CloseProfitByTrade > 0)
                                        {
                                            newData1_colorCloseProfitByTrade = 1;
                                        }
                                        else if (outData.CloseProfitByTrade < 0)
                                        {
                                            newData1_colorCloseProfitByTrade = 2;
                                        }
                                        newData1.ColorCloseProfitByTrade = newData1_colorCloseProfitByTrade;

                                        // newData2 is the opening row: it keeps the original side,
                                        // the open price and the open date, with profit, fee and
                                        // tax blank.
                                        ClosedPositionData newData2 = new ClosedPositionData();
                                        newData2.Account = Account;
                                        newData2.AccountName = AccountName;
                                        newData2.BrokerID = BrokerID;
                                        newData2.BrokerName = BrokerName;
                                        newData2.ClosePrice = "";
                                        newData2.CloseProfitByDate = "";
                                        newData2.CloseProfitByTrade = "";
                                        newData2.CloseVolume = CloseQuantity;
                                        newData2.Fee = "";
                                        newData2.OpenPrice = OpenPrice;
                                        newData2.OrderID = OrderID;
                                        newData2.OrgOrderID = OrgOrderID;
                                        newData2.Side = Side;
                                        newData2.Symbol = Symbol;
                                        newData2.Tax = "";
                                        newData2.TradingDay = TradingDay;
                                        newData2.OpenDate = OpenDate;
                                        newData2.TransactDate = TransactDate;
                                        newData2.TransactTime = TransactTime;
                                        newData2.Index = strNowTime + " 0";

                                        // The opening row is added before the closing row, so each
                                        // pair sits next to each other in
                                        // Common.closedPositionDatas.
                                        Common.closedPositionDatas.Add(newData2);
                                        Common.closedPositionDatas.Add(newData1);
                                    }
                                    catch (Exception ex)
                                    {
                                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                    }
                                }

                                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshClosedPositionData");
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }

                            // Outside the try, so the per-symbol summary is rebuilt even when the
                            // refresh above failed. It reads the rows just added, in the same UI
                            // pass.
                            CreateClosedPositionSummary(AccMask);
                        }));

                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //平倉部位-合計-依id
        private void CreateClosedPositionSummary(string AccMask)
        {
            try
            {
                // The summary rows of AccMask are rebuilt from scratch each time, so repeated
                // replies do not double the totals.
                foreach (ClosedPositionData data in Common.closedPositionSummary.ToList())
                {
                    if (data.BrokerID + "-" + data.Account == AccMask)
                    {
                        Common.closedPositionSummary.Remove(data);
                    }
                }

                foreach (ClosedPositionData data in Common.closedPositionDatas)
                {
                    ClosedPositionData record = null;

                    if (data.BrokerID + "-" + data.Account == AccMask)
                    {
                        foreach (ClosedPositionData summary in Common.closedPositionSummary)
                        {
                            // There is one summary row per Symbol within the account. Opening and
                            // closing rows of that symbol both feed the same summary row.
                            if (summary.BrokerID + "-" + summary.Account == AccMask && summary.Symbol == data.Symbol)
                            {
                                record = summary;
                                break;
                            }
                        }
                        // A new summary row is added to the collection before its totals are set.
                        // Its amount strings start from the object's defaults, and a null or blank
                        // string parses as 0.
                        if (record == null)
                        {
                            record = new ClosedPositionData();
                            Common.closedPositionSummary.Add(record);

                            record.Account = data.Account;
                            record.AccountName = data.AccountName;
                            record.BrokerID = data.BrokerID;
                            record.BrokerName = data.BrokerName;
                            record.Symbol = data.Symbol;
                        }

                        decimal oldCloseProfitByDate = 0, CloseProfitByDate = 0;
                        // The amount strings are parsed back into decimals. Blank text on opening
                        // rows parses as 0 and adds nothing; closing rows of "10.00" and "-4.00"
                        // sum to "6.00".
                        decimal.TryParse(record.CloseProfitByDate, out oldCloseProfitByDate);
                        decimal.TryParse(data.CloseProfitByDate, out CloseProfitByDate);

                        decimal oldCloseProfitByTrade = 0, CloseProfitByTrade = 0;
                        decimal.TryParse(record.CloseProfitByTrade, out oldCloseProfitByTrade);
                        decimal.TryParse(data.CloseProfitByTrade, out CloseProfitByTrade);

                        record.CloseProfitByDate = (oldCloseProfitByDate + CloseProfitByDate).ToString("N");
                        record.CloseProfitByTrade = (oldCloseProfitByTrade + CloseProfitByTrade).ToString("N");
                        record.LongLots += data.LongLots;
                        record.ShortLots += data.ShortLots;

                        decimal oldFee = 0, Fee = 0;
                        decimal.TryParse(record.Fee, out oldFee);
                        decimal.TryParse(data.Fee, out Fee);
                        record.Fee = (oldFee + Fee).ToString("N");

                        decimal oldTax = 0, Tax = 0;
                        decimal.TryParse(record.Tax, out oldTax);
                        decimal.TryParse(data.Tax, out Tax);
                        // Tax is written with plain ToString, not "N", so it has no thousands
                        // separators and keeps the decimal's own scale.
                        record.Tax = (oldTax + Tax).ToString();

                        // Prices are converted back to trade units, and only a positive result is
                        // averaged in.
                        long open = TCoreAPI.Util.ConvertToTrade(data.Symbol, data.OpenPrice);
                        long close = TCoreAPI.Util.ConvertToTrade(data.Symbol, data.ClosePrice);
                        // The average is taken pair by pair with the running value, not over all
                        // rows. Opens of 100, 110 and 120 give (100+110)/2 = 105, then (120+105)/2
                        // = 112 after integer division.
                        if (open > 0)
                        {
                            long recordOpen = TCoreAPI.Util.ConvertToTrade(record.Symbol, record.OpenPrice);
                            if (recordOpen > 0)
                            {
                                record.OpenPrice = TCoreAPI.Util.ConvertToDisplay(record.Symbol, (long)((open + recordOpen) / 2));
                            }
                            else
                            {
                                record.OpenPrice = TCoreAPI.Util.ConvertToDisplay(record.Symbol, open);
                            }
                        }

                        if (close > 0)
                        {
                            long recordClose = TCoreAPI.Util.ConvertToTrade(record.Symbol, record.ClosePrice);
                            if (recordClose > 0)
                            {
                                record.ClosePrice = TCoreAPI.Util.ConvertToDisplay(record.Symbol, (long)((close + recordClose) / 2));
                            }
                            else
                            {
                                record.ClosePrice = TCoreAPI.Util.ConvertToDisplay(record.Symbol, close);
                            }
                        }

                        //如果正負為0不顯示紅黑,大於0紅色,小於0黑色
                        int newData1_colorCloseProfitByDate = 0;
                        // The color uses the new running totals, with the same 0/1/2 sign rule as
                        // the detail rows.
                        if (oldCloseProfitByDate + CloseProfitByDate == 0)
                        {
                            newData1_colorCloseProfitByDate = 0;
                        }
                        else if (oldCloseProfitByDate + CloseProfitByDate > 0)
                        {
                            newData1_colorCloseProfitByDate = 1;
                        }
                        else if (oldCloseProfitByDate + CloseProfitByDate < 0)
                        {
                            newData1_colorCloseProfitByDate = 2;
                        }
                        record.ColorCloseProfitByDate = newData1_colorCloseProfitByDate;

                        int newData1_colorCloseProfitByTrade = 0;
                        if (oldCloseProfitByTrade + CloseProfitByTrade == 0)
                        {
                            newData1_colorCloseProfitByTrade = 0;
                        }
                        else if (oldCloseProfitByTrade + CloseProfitByTrade > 0)
                        {
                            newData1_colorCloseProfitByTrade = 1;
                        }
                        else if (oldCloseProfitByTrade + CloseProfitByTrade < 0)
                        {
                            newData1_colorCloseProfitByTrade = 2;
                        }
                        record.ColorCloseProfitByTrade = newData1_colorCloseProfitByTrade;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //委託成交回報狀態
        private void TradeAPI_OnExecutionReport(string recReportID)
        {
            string reportID = recReportID;
            try
            {
                RPTExecutionReport report = new RPTExecutionReport();
                // Mode 0 fetches one execution report by ID. Any result other than 1 removes the
                // ID from the cache.
                int result = TradeAPI.GetReportData(0, reportID, report);
                if (result == 1)
                {
                    // reportMap keeps the latest report for each ID. The ListType and
                    // OrderComponentReady messages replay it.
                    Common.reportMap[reportID] = report;//存入最新快取
                    try
                    {
                        // Normal priority, so live reports are shown ahead of background work
                        // queued at ContextIdle.
                        SendMessageToUC2(report, true, DispatcherPriority.Normal);
                    }
                    catch (Exception ex)
                    {
                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                    }
                }
                else
                {
                    // Removing the cached report does not remove its display row from
                    // Common.reportDatas.
                    if (Common.reportMap.ContainsKey(reportID))
                    {
                        Common.reportMap.Remove(reportID);//從快取刪除
                    }
                    Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnExecutionReport] (" + result + ") ReportID = " + recReportID });
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //歷程回報訊息重置情況
        private void TradeAPI_OnReportReset()
        {
            try
            {
                if (TradeAPI == null)
                {
                    return;
                }

                RPTReports reports = new RPTReports();
                // Mode 3 fills reports with the full list of report IDs that the loop below walks.
                TradeAPI.GetReportData(3, "", reports);
                Common.reportMap.Clear();
                Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnReportReset] reports.Count = " + reports.Count });

                //在UI Thread把Common.reportDatas移除
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        // The UI-thread clear is awaited with Wait, so the rows re-added below
                        // cannot land in the list that is about to be cleared.
                        Common.reportDatas.Clear();
                        // Any code that still holds a reference to the old collection keeps the
                        // emptied one and does not see the rows added below.
                        Common.reportDatas = new ObservableCollection<ReportData>();
                        // Both messages are sent from inside the UI-thread delegate, before the
                        // replay starts.
                        Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_ShowLoadingReport");

                        //刪除View
                        Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_DeleteView");
                    }
                    catch (Exception ex)
                    {
                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                    }
                })).Wait();

                //把資料顯示出來
                for (int i = reports.Count - 1; i >= 0; i--)
                {
                    // Walks the list from last to first and appends without the Dispatcher, so
                    // index Count-1 becomes the first row. The rows are added on this callback's
                    // thread. CreateView is sent only after every row is in.
                    string reportID = reports.GetReportID(i);
                    RPTExecutionReport report = new RPTExecutionReport();
                    int result = TradeAPI.GetReportData(0, reportID, report);

                    if (result == 1)
                    {
                        Common.reportMap[reportID] = report;//存入最新快取
                        SendMessageToUC2(report, false, DispatcherPriority.ContextIdle);
                    }
                }
                Func.SystemLogger(LogStatus.Info, this, new[] { "[TradeAPI_OnReportReset] end" });

                //建立View
                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_CreateView");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        private void TradeAPI_OnExecTCReport(string ReportID)
        {
        }

        //動態按鈕區
        public void AddBtn(ADIAccount acc, bool isGroupAccount)
        {
            try
            {
                // A hidden control builds no buttons, so it also adds nothing to the shared
                // selection list.
                if (this.Visibility != Visibility.Visible)
                {
                    return;
                }

                // Checks for duplicates by Tag. Every child is cast to ToggleButton, so a child of
                // another type throws an invalid cast that the catch below logs, and no button is
                // added.
                bool isExist = false;
                if (isGroupAccount)
                {
                    foreach (ToggleButton child in wrapPanel_Group.Children)
                    {
                        if (child.Tag.ToString() == acc.BrokerID + "-" + acc.Account)
                        {
                            isExist = true;
                        }
                    }
                }
                else
                {
                    foreach (ToggleButton child in wrapPanel.Children)
                    {
                        if (child.Tag.ToString() == acc.BrokerID + "-" + acc.Account)
                        {
                            isExist = true;
                        }
                    }
                }

                if (isExist)
                {
                    return;
                }

                //為每個AccountType加入分隔符號(依身份別加按鈕)
                string accType = System.Text.RegularExpressions.Regex.Replace(acc.AccountType, ".{1}", "$0/").Trim();
                // The regex appends '/' after each character ("SF" becomes "S/F/"), and the last
                // '/' is cut off, giving "S/F". Each letter is then replaced by its localized
                // name, for example "Stock/Future". An empty AccountType makes Substring throw, so
                // no button is added for that account.
                accType = accType.Substring(0, accType.Length - 1);
                accType = accType.Replace("S", Func.GetResource("AccountType.S", "Stock").ToString());
                accType = accType.Replace("F", Func.GetResource("AccountType.F", "Future").ToString());
                accType = accType.Replace("O", Func.GetResource("AccountType.O", "Option").ToString());

                ToggleButton Obj = new ToggleButton();
                // The Tag is the "BrokerID-Account" key that every click, selection and lookup
                // path uses.
                Obj.Tag = acc.BrokerID + "-" + acc.Account;
                Obj.Click += new RoutedEventHandler(tBtn_Click);


                if (isGroupAccount)
                {
                    // Group buttons show the type and account only; plain buttons also show the
                    // account name in parentheses.
                    Obj.Content = String.Format("{0} {1}", accType, acc.Account);
                    Obj.Style = Func.GetResource("MyToggleButtonRedStyle") as Style;
                }
                else
                {
                    Obj.Content = String.Format("{0} {1} ({2})", accType, acc.Account, acc.AccountName);
                    Obj.Style = Func.GetResource("MyToggleButtonStyle") as Style;
                }

                //依新增順序
                if (!isGroupAccount)
                {
                    // With a default account, only its button starts checked. The default key is
                    // added to the list even before its own button exists.
                    if (default_BrokerAccount != "")
                    {
                        Obj.IsChecked = (default_BrokerAccount == acc.BrokerID + "-" + acc.Account);

                        if (!Common.dict_groupID_showAcc[groupID].Contains(default_BrokerAccount))
                        {
                            Common.dict_groupID_showAcc[groupID].Add(default_BrokerAccount);
                        }
                    }
                    else
                    {
                        // Without a default account, every plain account starts checked and is
                        // added to the shown list.
                        Obj.IsChecked = true;

                        string broker_account = acc.BrokerID + "-" + acc.Account;
                        if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                        {
                            Common.dict_groupID_showAcc[groupID].Add(broker_account);
                        }
                    }
                }
                else
                {
                    // A new group button checks every existing plain button and adds each one to
                    // the shared list. The group key itself is not added here.
                    foreach (ToggleButton child in wrapPanel.Children)
                    {
                        child.IsChecked = true;
                        if (!Common.dict_groupID_showAcc[groupID].Contains(child.Tag.ToString()))
                        {
                            Common.dict_groupID_showAcc[groupID].Add(child.Tag.ToString());
                        }
                    }
                }

                if (isGroupAccount)
                {
                    wrapPanel_Group.Children.Add(Obj);
                }
                else
                {
                    wrapPanel.Children.Add(Obj);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //按鈕Click事件
        private void tBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ToggleButton btn = sender as ToggleButton;
                string tag = btn.Tag.ToString();

                List<string> acclistOld = new List<string>();
                List<string> acclistNew = new List<string>();
                // A snapshot of the selection before this click. The list itself changes only
                // through the Show* calls below.
                acclistOld = Common.dict_groupID_showAcc[groupID].ToList();

                //如果是群組帳號,就馬上取消所有非點選的帳號
                if (Common.accountGroupMap.ContainsKey(tag))
                {
                    // WPF has already toggled the clicked button when this runs. Clicking a group
                    // clears every plain button and every other group, so at most one group stays
                    // checked. Unchecking the active group leaves nothing checked, and every shown
                    // account is hidden.
                    foreach (ToggleButton child in wrapPanel.Children)
                    {
                        child.IsChecked = false;
                    }

                    //取消所有其他群組帳號
                    foreach (ToggleButton child in wrapPanel_Group.Children)
                    {
                        if (child != btn) child.IsChecked = false;
                    }

                }
                else
                {
                    //點選一般帳號時,取消所有群組帳號
                    foreach (ToggleButton child in wrapPanel_Group.Children)
                    {
                        // Clicking a plain account clears all groups but leaves the other plain
                        // buttons as they were, so several plain accounts can be combined.
                        child.IsChecked = false;
                    }
                }

                // The new selection is the tags of the checked plain buttons plus the sub-accounts
                // of the checked groups.
                foreach (ToggleButton child in wrapPanel.Children)
                {
                    if (child.IsChecked == true)
                    {
                        string strTag = child.Tag.ToString();
                        acclistNew.Add(strTag);
                    }
                }
                foreach (ToggleButton child in wrapPanel_Group.Children)
                {
                    if (child.IsChecked == true)
                    {
                        string strTag = child.Tag.ToString();
                        // A group tag that is missing from accountGroupDetail throws KeyNotFound.
                        // The catch below logs it, and no selection change is made.
                        List<string> list = Common.accountGroupDetail[strTag];
                        foreach (string data in list)
                        {
                            // Entries without ':' are skipped; "B1:100" adds "B1-100".
                            string[] dataArr = data.Split(':');
                            if (dataArr.Length > 1)
                            {
                                string accBrokerID = dataArr[0];
                                string accID = dataArr[1];
                                acclistNew.Add(accBrokerID + "-" + accID);
                            }
                        }
                    }
                }

                //比較新舊的list
                List<string> acclistOnlyInOld = new List<string>();
                List<string> acclistOnlyInNew = new List<string>();

                // Compares old and new: old [A, B] and new [B, C] hide A and show C, and leave B
                // untouched.
                foreach (string acc in acclistOld)
                {
                    if (!acclistNew.Contains(acc))
                    {
                        acclistOnlyInOld.Add(acc);
                    }
                }

                foreach (string acc in acclistNew)
                {
                    if (!acclistOld.Contains(acc))
                    {
                        acclistOnlyInNew.Add(acc);
                    }
                }

                foreach (string change in acclistOnlyInOld)
                {
                    // All five Show* calls edit the same shared list and each sends its own
                    // refresh message. The first call makes the change, and the other four only
                    // refresh their views.
                    ShowMarginData(false, change);
                    ShowReportData(false, change);
                    ShowPositionData(false, change);
                    ShowExerciseData(false, change);
                    ShowClosedPositionData(false, change);
                }

                foreach (string change in acclistOnlyInNew)
                {
                    ShowMarginData(true, change);
                    ShowReportData(true, change);
                    ShowPositionData(true, change);
                    ShowExerciseData(true, change);
                    ShowClosedPositionData(true, change);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        #region 顯示委託與持倉
        //動態按鈕區
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs the same five calls as the toggle-button path, for a CheckBox whose Tag is
                // the account key. IsChecked null counts as unchecked.
                CheckBox cb = sender as CheckBox;
                string tag = cb.Tag.ToString();

                ShowMarginData(cb.IsChecked == true, tag);
                ShowReportData(cb.IsChecked == true, tag);
                ShowPositionData(cb.IsChecked == true, tag);
                ShowExerciseData(cb.IsChecked == true, tag);
                ShowClosedPositionData(cb.IsChecked == true, tag);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //單一控制帳號的保證金data
        public void ShowMarginData(bool show, string broker_account)
        {
            try
            {
                // Adding an existing key and removing an absent one both leave the list unchanged,
                // so a call that repeats the current state only sends the refresh.
                if (show)
                {
                    if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Add(broker_account);
                    }
                }
                else
                {
                    if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                    }
                }

                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshMarginData");

                // Settlement is enabled when any shown entry resolves to an account with
                // BrokerType "1". Plain accounts are matched by key prefix in accountMap first,
                // and group keys exactly in accountGroupMap. With nothing shown, the button is
                // disabled.
                if (UserControl1.self != null)
                {
                    bool isSettlement = false;
                    foreach (var key in Common.dict_groupID_showAcc[groupID].ToList())
                    {
                        ADIAccount acc = null;
                        foreach (string key2 in Common.accountMap.Keys.ToList())
                        {
                            // Prefix match: the first accountMap key that starts with the entry is
                            // used, so entry "B1-10" can match a key such as "B1-100".
                            if (key2.StartsWith(key))
                            {
                                acc = Common.accountMap[key2];
                                break;
                            }
                        }

                        if (acc == null)
                        {
                            if (Common.accountGroupMap.ContainsKey(key))
                            {
                                acc = Common.accountGroupMap[key];
                            }
                        }

                        if (acc != null)
                        {
                            string brokerType = acc.GetStringItem("BrokerType");
                            if (brokerType == "1")
                            {
                                isSettlement = true;
                                break;
                            }
                        }
                    }

                    UserControl1.self.btn_settlement.IsEnabled = isSettlement;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //單一控制帳號的報單data
        public void ShowReportData(bool show, string broker_account)
        {
            try
            {
                // Makes the same list change as ShowMarginData, without the settlement check.
                if (show)
                {
                    if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Add(broker_account);
                    }
                }
                else
                {
                    if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                    }
                }

                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshReportData");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //單一控制帳號的持倉data
        public void ShowPositionData(bool show, string broker_account)
        {
            try
            {
                if (show)
                {
                    if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Add(broker_account);
                    }
                }
                else
                {
                    if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                    }
                }

                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshPositionData");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //單一控制帳號的行使data
        public void ShowExerciseData(bool show, string broker_account)
        {
            try
            {
                if (show)
                {
                    if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Add(broker_account);
                    }
                }
                else
                {
                    if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                    }
                }

                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshExerciseData");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //單一控制帳號的平倉data
        public void ShowClosedPositionData(bool show, string broker_account)
        {
            try
            {
                if (show)
                {
                    if (!Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Add(broker_account);
                    }
                }
                else
                {
                    if (Common.dict_groupID_showAcc[groupID].Contains(broker_account))
                    {
                        Common.dict_groupID_showAcc[groupID].Remove(broker_account);
                    }
                }

                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshClosedPositionData");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }
        #endregion 顯示委託與持倉

        /// <summary>
        /// Handles the messages registered in Init. Group is the message name and MsgData its
        /// payload. The ListType and OrderComponentReady cases replay reports on a new thread and
        /// send only the list clears to the UI thread.
        /// </summary>
        public void OnFrameworkMessageEx(object sender, I4Framework.Define.MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                // A group name that matches no case is ignored.
                switch (Group.ToString())
                {
                    case "TCoreAPI_OnSymbolLookupUpdate":
                        //由於TC Code要到有查過產品,才會有商品的中文名稱，所以以下程式放在這
                        foreach (ReportData data in Common.reportDatas.ToList())
                        {
                            // Names that were missing when a report arrived are filled in once a
                            // symbol lookup completes. Rows that already have a name are left
                            // alone.
                            if (data.ProductName == "")
                            {
                                data.ProductName = ((ITCQuoteAPIEx)TCoreService.ConnectChecker.QuoteAPI).GetSymbolName(data.Symbol);
                            }
                        }
                        foreach (ReportData data in Common.groupReportDatas.ToList())
                        {
                            if (data.ProductName == "")
                            {
                                data.ProductName = ((ITCQuoteAPIEx)TCoreService.ConnectChecker.QuoteAPI).GetSymbolName(data.Symbol);
                            }
                        }
                        break;
                    case "OrderManager_ListType":
                        //重建委託回報資料
                        Thread listTypeThread = new Thread(delegate ()
                        {
                            try
                            {
                                // The clear is awaited, so replayed reports cannot be inserted
                                // into a list that is about to be cleared.
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    try
                                    {
                                        //清空資料
                                        Common.reportDatas.Clear();
                                        Common.dict_reportData.Clear();
                                    }
                                    catch (Exception ex)
                                    {
                                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                    }

                                })).Wait();

                                // dict_reportData was cleared too, so each cached report counts as
                                // new. It is inserted at the top through the Dispatcher, which
                                // puts the last one replayed first.
                                foreach (var obj in Common.reportMap.Values)
                                {
                                    SendMessageToUC2(obj, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }

                        });
                        listTypeThread.SetApartmentState(ApartmentState.MTA);
                        listTypeThread.Start();
                        break;
                    case "ReloadPositionData":
                        // Sends position queries for the shown accounts again; the replies arrive
                        // in TradeAPI_OnAccountUpdate.
                        GetPositionData();
                        break;
                    case "ReloadMarginData":
                        // Sends margin queries for the shown accounts again; the replies arrive in
                        // the MARGIN case.
                        GetMarginData();
                        break;
                    case "OrderComponentReady":
                        //重建委託回報資料
                        Thread readyThread = new Thread(delegate ()
                        {
                            try
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    try
                                    {
                                        //清空資料
                                        Common.reportDatas.Clear();
                                        Common.dict_reportData.Clear();
                                        Common.groupReportDatas.Clear();
                                        Common.dict_groupReportData.Clear();
                                    }
                                    catch (Exception ex)
                                    {
                                        Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                                    }

                                })).Wait();

                                foreach (var obj in Common.reportMap.Values)
                                {
                                    SendMessageToUC2(obj, true);
                                }

                                foreach (var obj in Common.groupReportMap.Values)
                                {
                                    // reportType 1 sends group reports into groupReportDatas and
                                    // dict_groupReportData, kept apart from the account reports.
                                    SendMessageToUC2(obj, true, DispatcherPriority.ContextIdle, 1);
                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }

                        });
                        readyThread.SetApartmentState(ApartmentState.MTA);
                        readyThread.Start();
                        break;
                    case "ChangeAccountPositionPL":
                        try
                        {
                            // MsgData must be a List<string> holding [account key, P&L text]. A
                            // wrong type or a shorter list throws and is logged. P&L text that is
                            // not a number stores 0.
                            List<string> list = (List<string>)MsgData;
                            string broker_acc = list[0];
                            string pl = list[1];
                            decimal value = 0;
                            decimal.TryParse(pl, out value);

                            // Stored so that the next margin pass applies it to all currency rows
                            // of the account. Here only the first MarginData row of the account is
                            // updated at once.
                            Common.m_dict_AccPL[broker_acc] = value;
                            foreach (MarginData data in Common.marginData)
                            {
                                if (data.BrokerID + "-" + data.Account == broker_acc)
                                {
                                    data.OpenTradeEquity = value.ToString("N");
                                    Func.SendMessage(this, MSG_TYPE.StringData, broker_acc, "OrderManager_AccountMarginUpdate");
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                        }
                        break;
                    case "OrderManager_ChangeAccount":
                        Func.SystemLogger(LogStatus.Info, this, new[] { "[OnFrameworkMessageEx] Group=OrderManager_ChangeAccount MsgData=" + ((MsgData == null) ? "null" : MsgData.ToString()) });

                        string msgData = "";
                        string fromUC = "";
                        if (MsgData != null)
                        {
                            // A payload with a comma is split into a target group id and one
                            // account: "G1,B1-100" gives fromUC "G1" and msgData "B1-100", and any
                            // later token is not read. Without a comma, the whole text is the
                            // account and this control's groupID is the target.
                            if (MsgData.ToString().IndexOf(",") >= 0)
                            {
                                string[] strArr = MsgData.ToString().Split(',');
                                fromUC = strArr[0];
                                msgData = strArr[1];
                            }
                            else
                            {
                                msgData = MsgData.ToString();
                            }
                        }

                        //依帳號清單設定按鈕狀態
                        // A button is checked when its Tag is one of msgData's comma-separated
                        // accounts.
                        string[] checkedAccounts = msgData.Split(',');
                        foreach (ToggleButton child in wrapPanel.Children)
                        {
                            child.IsChecked = checkedAccounts.Contains(child.Tag.ToString());
                        }
                        foreach (ToggleButton child in wrapPanel_Group.Children)
                        {
                            child.IsChecked = checkedAccounts.Contains(child.Tag.ToString());
                        }

                        // The target list is emptied or created before it is refilled, so the
                        // message replaces the selection instead of adding to it. An empty msgData
                        // leaves the list empty; because "".Split gives one empty entry, only a
                        // button whose Tag is "" would stay checked.
                        if (fromUC != "")
                        {
                            if (Common.dict_groupID_showAcc.ContainsKey(fromUC))
                            {
                                Common.dict_groupID_showAcc[fromUC].Clear();
                            }
                            else
                            {
                                List<string> list = new List<string>();
                                Common.dict_groupID_showAcc[fromUC] = list;
                            }
                        }
                        else
                        {
                            if (Common.dict_groupID_showAcc.ContainsKey(groupID))
                            {
                                Common.dict_groupID_showAcc[groupID].Clear();
                            }
                            else
                            {
                                List<string> list = new List<string>();
                                Common.dict_groupID_showAcc[groupID] = list;
                            }
                        }

                        if (msgData != "")
                        {
                            foreach (string str in checkedAccounts)
                            {
                                if (fromUC != "")
                                {
                                    if (!Common.dict_groupID_showAcc[fromUC].Contains(str))
                                    {
                                        Common.dict_groupID_showAcc[fromUC].Add(str);
                                    }
                                }
                                else
                                {
                                    if (!Common.dict_groupID_showAcc[groupID].Contains(str))
                                    {
                                        Common.dict_groupID_showAcc[groupID].Add(str);
                                    }
                                }

                                // The settlement button follows each listed account in turn, using
                                // the first accountMap key that starts with it. When several
                                // accounts are listed, the last match decides.
                                foreach (string key2 in Common.accountMap.Keys.ToList())
                                {
                                    if (key2.StartsWith(str))
                                    {
                                        ADIAccount acc = Common.accountMap[key2];
                                        if (UserControl1.self == null)
                                        {
                                            break;
                                        }

                                        if (acc.GetStringItem("BrokerType") == "1")
                                        {
                                            UserControl1.self.btn_settlement.IsEnabled = true;
                                        }
                                        else
                                        {
                                            UserControl1.self.btn_settlement.IsEnabled = false;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        // The refresh carries the id of the group whose list changed.
                        if (fromUC != "")
                        {
                            Func.SystemLogger(LogStatus.Info, this, new[] { "[OnFrameworkMessageEx] dict_showAcc contains " + string.Join(",", Common.dict_groupID_showAcc[fromUC].ToArray()) });
                            Func.SendMessage(this, MSG_TYPE.StringData, fromUC, "OrderManager_RefreshData");
                        }
                        else
                        {
                            Func.SystemLogger(LogStatus.Info, this, new[] { "[OnFrameworkMessageEx] dict_showAcc contains " + string.Join(",", Common.dict_groupID_showAcc[groupID].ToArray()) });
                            Func.SendMessage(this, MSG_TYPE.StringData, groupID, "OrderManager_RefreshData");
                        }
                        Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_UpdatePosition");
                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //發送訊息至UC2-委託
        private void SendMessageToUC2(RPTExecutionReport report, bool useDispatcher, DispatcherPriority priority = DispatcherPriority.ContextIdle, int reportType = 0)
        {
            try
            {
                //0=新挂单, 1=取消挂单, 2=修改订单(改价), 3=成交, 4=部分成交, 5=已撤单, 6=部分成交已撤单, 7=完全成交, 8=执行宣告, 9=执行失败, 10=放弃执行, 11=撤单失败
                //12=改单失败
                //20=询价

                string date = report.TransactDate.ToString();
                string time = "";

                try
                {
                    // TransactDate (yyyymmdd) and TransactTime (HHMMSS) are read as UTC and shown
                    // in local time. A TransactTime of 93015 is first formatted as "09:30:15" UTC
                    // and then converted. If parsing fails, the time is blank and the date keeps
                    // its slash-formatted or raw text.
                    if (date.Length >= 8)
                    {
                        date = date.Substring(0, 4) + "/" + date.Substring(4, 2) + "/" + date.Substring(6, 2);
                    }

                    time = String.Format("{0:00}:{1:00}:{2:00}", (report.TransactTime / 10000) % 100, (report.TransactTime / 100) % 100, report.TransactTime % 100);

                    DateTime utctime = DateTime.SpecifyKind(DateTime.Parse(date + " " + time), DateTimeKind.Utc);
                    DateTime local = utctime.ToLocalTime();
                    date = local.ToString("yyyy/MM/dd");
                    time = local.ToString("HH:mm:ss");
                }
                catch (Exception)
                {
                    time = "";
                }

                string COND = "";
                // Only order types 5 and 6 carry a COND value, the trailing amount; every other
                // type leaves it blank.
                if (report.OrderType == 5 || report.OrderType == 6)
                {
                    if (COND != "")
                    {
                        COND += ",";
                    }
                    COND += report.TrailingAmount.ToString();
                }

                ReportData data = null;
                bool isOldData = false;

                // reportType 0 uses the account report caches and 1 the group report caches. Any
                // other value builds no row, and nothing is added below.
                if (reportType == 0)
                {
                    // A report ID that is already cached updates its existing row in place; no new
                    // row is inserted for it later.
                    if (Common.dict_reportData.ContainsKey(report.ReportID))
                    {
                        isOldData = true;
                        data = Common.dict_reportData[report.ReportID];

                        // ExecType 12 only replaces the text and keeps the row's previous status,
                        // prices and ExecType.
                        if (report.ExecType == 12/*改价失败*/)
                        {
                            data.ExecTypeText = report.ExecTypeText;
                        }
                        else
                        {
                            // groupType lists every set the old ExecType belongs to, always in the
                            // order 9 down to 1, so equal memberships produce equal strings. An
                            // old ExecType 4 gives "2,1," and a new ExecType 3 gives "2,".
                            string groupType = "";
                            if (list_execType9.Contains(data.ExecType))
                            {
                                groupType += "9,";
                            }
                            if (list_execType8.Contains(data.ExecType))
                            {
                                groupType += "8,";
                            }
                            if (list_execType7.Contains(data.ExecType))
                            {
                                groupType += "7,";
                            }
                            if (list_execType6.Contains(data.ExecType))
                            {
                                groupType += "6,";
                            }
                            if (list_execType4.Contains(data.ExecType))
                            {
                                groupType += "4,";
                            }
                            if (list_execType3.Contains(data.ExecType))
                            {
                                groupType += "3,";
                            }
                            if (list_execType2.Contains(data.ExecType))
                            {
                                groupType += "2,";
                            }
                            if (list_execType1.Contains(data.ExecType))
                            {
                                groupType += "1,";
                            }

                            string groupTypeAfter = "";
                            if (list_execType9.Contains(report.ExecType))
                            {
                                groupTypeAfter += "9,";
                            }
                            if (list_execType8.Contains(report.ExecType))
                            {
                                groupTypeAfter += "8,";
                            }
                            if (list_execType7.Contains(report.ExecType))
                            {
                                groupTypeAfter += "7,";
                            }
                            if (list_execType6.Contains(report.ExecType))
                            {
                                groupTypeAfter += "6,";
                            }
                            if (list_execType4.Contains(report.ExecType))
                            {
                                groupTypeAfter += "4,";
                            }
                            if (list_execType3.Contains(report.ExecType))
                            {
                                groupTypeAfter += "3,";
                            }
                            if (list_execType2.Contains(report.ExecType))
                            {
                                groupTypeAfter += "2,";
                            }
                            if (list_execType1.Contains(report.ExecType))
                            {
                                groupTypeAfter += "1,";
                            }

                            bool isGroupTypeChanged = false;
                            // A change of membership is sent as "before,after", for example
                            // "2,1,,2,", at ContextIdle.
                            if (groupType != groupTypeAfter)
                            {
                                isGroupTypeChanged = true;
                            }

                            data.PositionEffect = report.PositionEffect;
                            data.ExecType = report.ExecType;
                            data.Date = date;
                            data.Time = time;
                            data.Account = report.Account;
                            data.ReportID = report.ReportID;
                            data.Status = report.ExecType + ": " + TCoreAPI.Trade.GetExecTypeText(report.ExecType);
                            // Negative quantities show as 0 and negative prices as blank. AvgPrice
                            // is shown only once CumQty is positive.
                            data.OrderQty = report.OrderQty < 0 ? 0 : report.OrderQty;
                            data.CumQty = report.CumQty < 0 ? 0 : report.CumQty;
                            data.StopPrice = report.StopPrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StopPrice);
                            data.OrderPrice = report.Price < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.Price);
                            data.AvgPrice = report.CumQty > 0 ? TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.AvgPrice) : "";
                            data.C13 = report.ExecType.ToString();
                            data.ExecTypeText = report.ExecTypeText;
                            data.Trader = report.UserKey1;
                            data.OrderType = report.OrderType;
                            data.TimeInForce = report.TimeInForce;
                            data.OrderID = report.OrderID;
                            data.COND = COND;
                            data.ItsOdSeq = report.GetItemData("ItsOdSeq");
                            data.LeavesQty = report.LeavesQty;
                            // Strike price and call/put are kept only for symbols that start with
                            // "TC.O."; other symbols get blanks.
                            data.StrikePrice = report.Symbol.StartsWith("TC.O.") ? (report.StrikePrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StrikePrice)) : "";
                            data.CallPut = report.Symbol.StartsWith("TC.O.") ? report.CallPut : "";
                            data.Symbol = report.Symbol;
                            data.Group = report.Group;
                            if (isGroupTypeChanged)
                            {
                                Func.SendMessage(this, MSG_TYPE.StringData, groupType + "," + groupTypeAfter, DispatcherPriority.ContextIdle, "OrderManager_RefreshReportDataByGroupType");
                            }
                        }
                    }
                    else
                    {
                        // For a new report, the product column starts from GetProductShowName and
                        // is replaced by the quote API's symbol name when that name is not empty.
                        data = new ReportData(
                        date,
                        time,
                        report.BrokerID,
                        report.Account,
                        report.ReportID,
                        TCoreAPI.Util.GetProductShowName(report.Symbol),
                        report.Side.ToString(),
                        report.PositionEffect,
                        report.ExecType + ": " + TCoreAPI.Trade.GetExecTypeText(report.ExecType),
                        report.OrderQty < 0 ? 0 : report.OrderQty,
                        report.CumQty < 0 ? 0 : report.CumQty,
                        report.StopPrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StopPrice),
                        report.Price < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.Price),
                        report.CumQty > 0 ? TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.AvgPrice) : "",
                        report.ExecType.ToString(),
                        report.ExecTypeText,
                        report.UserKey1,
                        report.OrderType,
                        report.TimeInForce,
                        report.OrderID,
                        COND,
                        report.GetItemData("ItsOdSeq"),
                        report.ExecType,
                        report.LeavesQty,
                        report.Symbol.StartsWith("TC.O.") ? (report.StrikePrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StrikePrice)) : "",
                        report.Symbol.StartsWith("TC.O.") ? report.CallPut : "",
                        report.Symbol,
                        report.Group
                        );

                        string productName = "";
                        try
                        {
                            productName = ((ITCQuoteAPIEx)TCoreService.ConnectChecker.QuoteAPI).GetSymbolName(report.Symbol);
                        }
                        catch (Exception ex)
                        {
                            Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                        }

                        if (productName != "")
                        {
                            data.ProductName = productName;
                        }

                        //放到新增的數據快取
                        Common.dict_reportData[report.ReportID] = data;
                    }
                }
                else if (reportType == 1)
                {
                    // Applies the same merge as reportType 0, against dict_groupReportData.
                    if (Common.dict_groupReportData.ContainsKey(report.ReportID))
                    {
                        isOldData = true;
                        data = Common.dict_groupReportData[report.ReportID];

                        if (report.ExecType == 12/*改價失敗*/)
                        {
                            data.ExecTypeText = report.ExecTypeText;
                        }
                        else
                        {
                            string groupType = "";
                            if (list_execType9.Contains(data.ExecType))
                            {
                                groupType += "9,";
                            }
                            if (list_execType8.Contains(data.ExecType))
                            {
                                groupType += "8,";
                            }
                            if (list_execType7.Contains(data.ExecType))
                            {
                                groupType += "7,";
                            }
                            if (list_execType6.Contains(data.ExecType))
                            {
                                groupType += "6,";
                            }
                            if (list_execType4.Contains(data.ExecType))
                            {
                                groupType += "4,";
                            }
                            if (list_execType3.Contains(data.ExecType))
                            {
                                groupType += "3,";
                            }
                            if (list_execType2.Contains(data.ExecType))
                            {
                                groupType += "2,";
                            }
                            if (list_execType1.Contains(data.ExecType))
                            {
                                groupType += "1,";
                            }

                            string groupTypeAfter = "";
                            if (list_execType9.Contains(report.ExecType))
                            {
                                groupTypeAfter += "9,";
                            }
                            if (list_execType8.Contains(report.ExecType))
                            {
                                groupTypeAfter += "8,";
                            }
                            if (list_execType7.Contains(report.ExecType))
                            {
                                groupTypeAfter += "7,";
                            }
                            if (list_execType6.Contains(report.ExecType))
                            {
                                groupTypeAfter += "6,";
                            }
                            if (list_execType4.Contains(report.ExecType))
                            {
                                groupTypeAfter += "4,";
                            }
                            if (list_execType3.Contains(report.ExecType))
                            {
                                groupTypeAfter += "3,";
                            }
                            if (list_execType2.Contains(report.ExecType))
                            {
                                groupTypeAfter += "2,";
                            }
                            if (list_execType1.Contains(report.ExecType))
                            {
                                groupTypeAfter += "1,";
                            }

                            bool isGroupTypeChanged = false;
                            if (groupType != groupTypeAfter)
                            {
                                isGroupTypeChanged = true;
                            }

                            data.PositionEffect = report.PositionEffect;
                            data.ExecType = report.ExecType;
                            data.Date = date;
                            data.Time = time;
                            data.Account = report.Account;
                            data.ReportID = report.ReportID;
                            data.Status = report.ExecType + ": " + TCoreAPI.Trade.GetExecTypeText(report.ExecType);
                            data.OrderQty = report.OrderQty < 0 ? 0 : report.OrderQty;
                            data.CumQty = report.CumQty < 0 ? 0 : report.CumQty;
                            data.StopPrice = report.StopPrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StopPrice);
                            data.OrderPrice = report.Price < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.Price);
                            data.AvgPrice = report.CumQty > 0 ? TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.AvgPrice) : "";
                            data.C13 = report.ExecType.ToString();
                            data.ExecTypeText = report.ExecTypeText;
                            data.Trader = report.UserKey1;
                            data.OrderType = report.OrderType;
                            data.TimeInForce = report.TimeInForce;
                            data.OrderID = report.OrderID;
                            data.COND = COND;
                            data.ItsOdSeq = report.GetItemData("ItsOdSeq");
                            data.LeavesQty = report.LeavesQty;
                            data.StrikePrice = report.Symbol.StartsWith("TC.O.") ? (report.StrikePrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StrikePrice)) : "";
                            data.CallPut = report.Symbol.StartsWith("TC.O.") ? report.CallPut : "";
                            data.Symbol = report.Symbol;
                            data.Group = report.Group;
                            if (isGroupTypeChanged)
                            {
                                Func.SendMessage(this, MSG_TYPE.StringData, groupType + "," + groupTypeAfter, DispatcherPriority.ContextIdle, "OrderManager_RefreshReportDataByGroupType");
                            }
                        }
                    }
                    else
                    {
                        data = new ReportData(
                        date,
                        time,
                        report.BrokerID,
                        report.Account,
                        report.ReportID,
                        TCoreAPI.Util.GetProductShowName(report.Symbol),
                        report.Side.ToString(),
                        report.PositionEffect,
                        report.ExecType + ": " + TCoreAPI.Trade.GetExecTypeText(report.ExecType),
                        report.OrderQty < 0 ? 0 : report.OrderQty,
                        report.CumQty < 0 ? 0 : report.CumQty,
                        report.StopPrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StopPrice),
                        report.Price < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.Price),
                        report.CumQty > 0 ? TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.AvgPrice) : "",
                        report.ExecType.ToString(),
                        report.ExecTypeText,
                        report.UserKey1,
                        report.OrderType,
                        report.TimeInForce,
                        report.OrderID,
                        COND,
                        report.GetItemData("ItsOdSeq"),
                        report.ExecType,
                        report.LeavesQty,
                        report.Symbol.StartsWith("TC.O.") ? (report.StrikePrice < 0 ? "" : TCoreAPI.Util.ConvertToDisplay(report.Symbol, report.StrikePrice)) : "",
                        report.Symbol.StartsWith("TC.O.") ? report.CallPut : "",
                        report.Symbol,
                        report.Group
                        );

                        string productName = "";
                        try
                        {
                            productName = ((ITCQuoteAPIEx)TCoreService.ConnectChecker.QuoteAPI).GetSymbolName(report.Symbol);
                        }
                        catch (Exception ex)
                        {
                            Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                        }

                        if (productName != "")
                        {
                            data.ProductName = productName;
                        }

                        //放到新增的數據快取
                        Common.dict_groupReportData[report.ReportID] = data;
                    }
                }

                // With the Dispatcher, only new rows are inserted, at index 0 and at the given
                // priority, followed by a refresh message. Without it, the row is appended on the
                // calling thread whether it is new or cached, and no refresh is sent.
                // OnReportReset uses this path to refill the list in bulk.
                if (useDispatcher)
                {
                    if (!isOldData)
                    {
                        this.Dispatcher.BeginInvoke(priority, new ThreadStart(delegate
                        {
                            try
                            {
                                if (reportType == 0)
                                {
                                    Common.reportDatas.Insert(0, data);
                                }
                                else if (reportType == 1)
                                {
                                    Common.groupReportDatas.Insert(0, data);
                                }

                                Func.SendMessage(this, MSG_TYPE.StringData, null, DispatcherPriority.ContextIdle, "OrderManager_RefreshReportData");
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                            }
                        }));
                    }
                }
                else
                {
                    if (reportType == 0)
                    {
                        Common.reportDatas.Add(data);
                    }
                    else if (reportType == 1)
                    {
                        Common.groupReportDatas.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //發送訊息至UC4-部分委託試算
        private void SendMessageToUC4(PositionData pdata, bool isRealTime)
        {
            try
            {
                //快取裡計算要放的部分
                int replaceIndex = -1;
                // Matches on Account and Symbol only, not BrokerID, and does not stop at the first
                // match. Every matching row is marked shown and updated, and replaceIndex keeps
                // the index of the last one.
                foreach (PositionData tempData in Common.positionDatas.Cast<PositionData>().ToList())
                {
                    if (pdata.Account == tempData.Account && pdata.Symbol == tempData.Symbol)
                    {
                        replaceIndex = Common.positionDatas.IndexOf(tempData);
                        tempData.IsShow = true;

                        // isRealTime true copies the quantity and average-price fields; false
                        // copies product, side, cost, margin and P&L fields. The POSITION reply
                        // calls this with true.
                        if (isRealTime)
                        {
                            tempData.YQty = pdata.YQty;
                            tempData.YdLongQty = pdata.YdLongQty;
                            tempData.YdShortQty = pdata.YdShortQty;

                            tempData.Time = pdata.Time;
                            tempData.Qty = 0;
                            tempData.Qty = pdata.Qty;
                            tempData.SumLongQty = pdata.SumLongQty;
                            tempData.SumShortQty = pdata.SumShortQty;
                            tempData.TQty = pdata.TQty;
                            tempData.TodayLongQty = pdata.TodayLongQty;
                            tempData.TodayShortQty = pdata.TodayShortQty;
                            tempData.LongAvgPrice = pdata.LongAvgPrice;
                            tempData.ShortAvgPrice = pdata.ShortAvgPrice;
                            tempData.AvgPrice = pdata.AvgPrice;
                            tempData.FrozenAmount = pdata.FrozenAmount;
                            tempData.LongFrozen = pdata.LongFrozen;
                            tempData.ShortFrozen = pdata.ShortFrozen;
                            tempData.Covered = pdata.Covered;
                            tempData.WorkingLong = pdata.WorkingLong;
                            tempData.WorkingShort = pdata.WorkingShort;
                            tempData.Lock_ExecFrozen = pdata.Lock_ExecFrozen;
                            tempData.LongAvailable = pdata.LongAvailable;
                            tempData.ShortAvailable = pdata.ShortAvailable;
                            tempData.TodayBuyQty = pdata.TodayBuyQty;
                            tempData.TodaySellQty = pdata.TodaySellQty;
                            tempData.TodayTotalQty = pdata.TodayTotalQty;
                        }
                        else
                        {
                            tempData.Product = pdata.Product;
                            tempData.Side = pdata.Side;
                            tempData.Commission = pdata.Commission;
                            tempData.StrikePrice = pdata.StrikePrice;
                            tempData.CallPut = pdata.CallPut;
                            tempData.UsedMargin = pdata.UsedMargin;
                            tempData.DayPL = pdata.DayPL;
                            tempData.OpenPL = pdata.OpenPL;
                            tempData.ColorSide = pdata.ColorSide;
                            tempData.ColorQty = pdata.ColorQty;
                            tempData.ColorAvgPrice = pdata.ColorAvgPrice;
                            tempData.PositionCost = pdata.PositionCost;
                            tempData.OpenCost = pdata.OpenCost;
                            tempData.OpenAmount = pdata.OpenAmount;
                            tempData.CloseAmount = pdata.CloseAmount;
                            tempData.CloseProfitByDate = pdata.CloseProfitByDate;
                            tempData.CloseProfitByTrade = pdata.CloseProfitByTrade;
                            tempData.PreMargin = pdata.PreMargin;
                            tempData.FrozenCash = pdata.FrozenCash;
                            tempData.CashIn = pdata.CashIn;
                            tempData.StrikeFrozen = pdata.StrikeFrozen;
                            tempData.StrikeFrozenAmount = pdata.StrikeFrozenAmount;
                            tempData.AbandonFrozen = pdata.AbandonFrozen;
                            tempData.CombPosition = pdata.CombPosition;
                            tempData.CombLongFrozen = pdata.CombLongFrozen;
                            tempData.CombShortFrozen = pdata.CombShortFrozen;
                        }
                    }
                }
                // pdata is added only when nothing matched, so an existing row object is never
                // replaced.
                if (replaceIndex < 0)
                {
                    Common.positionDatas.Add(pdata);
                }

                TCoreAPI.Util.InstrumentInfo instrInfo = TCoreAPI.Util.GetInstrumentInfo(pdata.Symbol);
                string pv = instrInfo.PointValue;
                // Without a PointValue, both P&L columns show the "No multiplier" text with color
                // 0. This is set on pdata, which is the cached row only when it was just added.
                if (pv == "")
                {
                    pdata.DayPL = Func.GetResource("PositionReport.k00", "No multiplier").ToString();
                    pdata.ColorDayPL = 0;
                    pdata.OpenPL = Func.GetResource("PositionReport.k00", "No multiplier").ToString();
                    pdata.ColorOpenPL = 0;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //發送訊息至UC4-行使狀態
        private void SendMessageToExerciseStatus(ExerciseData edata)
        {
            try
            {
                //快取裡計算要放的部分
                int replaceIndex = -1;
                if (replaceIndex < 0)
                {
                    // The EXERCISE_STATUS case removes the account's entries before refilling, so
                    // appending each entry here does not duplicate a repeated reply.
                    Common.exerciseDatas.Add(edata);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Maps each pair of strategy codes to one localized name: "5" and "12" both give the
        /// Strategy.k02 resource. Any other code, including null, gives "".
        /// </summary>
        public static string GetStrategyName(string strategyNo)
        {
            string nameStrategy = "";
            switch (strategyNo)
            {
                case "1":
                case "3":
                    nameStrategy = Func.GetResource("Strategy.k00", "作沖").ToString();
                    break;
                case "2":
                case "4":
                    nameStrategy = Func.GetResource("Strategy.k01", "當沖").ToString();
                    break;
                case "5":
                case "12":
                    nameStrategy = Func.GetResource("Strategy.k02", "TWAP").ToString();
                    break;
                case "6":
                case "11":
                    nameStrategy = Func.GetResource("Strategy.k03", "VWAP").ToString();
                    break;
                case "7":
                case "10":
                    nameStrategy = Func.GetResource("Strategy.k04", "ICEBERG").ToString();
                    break;
                case "8":
                case "9":
                    nameStrategy = Func.GetResource("Strategy.k05", "价差合约").ToString();
                    break;
            }
            return nameStrategy;
        }

        //發送訊息至UC5-損益查詢
        private void SendMessageToUC5(PositionData pdata)
        {
            try
            {
                // The strategy view lists the same row objects that the position cache keeps
                // for this account and symbol, so one update reaches both views.
                foreach (PositionData data in Common.positionDatas)
                {
                    if (data.Account == pdata.Account && data.Symbol == pdata.Symbol && !Common.positionDatas2.Contains(data))
                    {
                        Common.positionDatas2.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //向主機重取保證金資料
        private void GetMarginData()
        {
            try
            {
                // The display rows are dropped before querying. The margin reply's UI pass
                // recreates them from marginMap, which still holds every earlier reply, including
                // accounts that are no longer shown.
                Common.marginData.Clear();

                //連接中...
                Func.SendMessage(this, MSG_TYPE.StringData, null, DispatcherPriority.ContextIdle, "OrderManager_ShowLoadingMargin");

                // Sends one query per shown entry, for the first accountMap key that starts with
                // it. An entry that no accountMap key starts with gets no query.
                foreach (string key in Common.dict_groupID_showAcc[groupID].ToList())
                {
                    foreach (string key2 in Common.accountMap.Keys.ToList())
                    {
                        if (key2.StartsWith(key))
                        {
                            ADIAccount acc = Common.accountMap[key2];
                            // The replies arrive in the MARGIN case of TradeAPI_OnAccountUpdate
                            // and replace this account's cache entries there.
                            TradeAPI.QueryAccountData(CTCTradeAPIEx.ACCOUNT_DATA_TYPE_MARGIN, acc.BrokerID, acc.Account);

                            Func.SystemLogger(LogStatus.Info, this, new[] { "[GetMarginData] account=" + key2 });
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //向主機重取部位資料
        private void GetPositionData()
        {
            try
            {
                // The rows of shown accounts are hidden first. The POSITION reply marks rows that
                // still exist as shown again, so positions missing from the reply stay hidden.
                foreach (PositionData data in Common.positionDatas)
                {
                    if (Common.dict_groupID_showAcc[groupID].Contains(data.BrokerID + "-" + data.Account))
                    {
                        data.IsShow = false;
                    }
                }

                Func.SendMessage(this, MSG_TYPE.StringData, null, "OrderManager_RefreshPositionData");

                //連接中...
                Func.SendMessage(this, MSG_TYPE.StringData, null, DispatcherPriority.ContextIdle, "OrderManager_ShowLoadingPosition");

                foreach (string key in Common.dict_groupID_showAcc[groupID].ToList())
                {
                    foreach (string key2 in Common.accountMap.Keys.ToList())
                    {
                        if (key2.StartsWith(key))
                        {
                            ADIAccount acc = Common.accountMap[key2];
                            // Each reply arrives in the POSITION case with AccMask set to that
                            // account, which limits the hiding and refilling to it.
                            TradeAPI.QueryAccountData(CTCTradeAPIEx.ACCOUNT_DATA_TYPE_POSITION, acc.BrokerID, acc.Account);

                            Func.SystemLogger(LogStatus.Info, this, new[] { "[GetPositionData] BrokerID=" + acc.BrokerID + " Account=" + acc.Account });

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        //清除所有快取資料
        private void ClearTradeData()
        {
            try
            {
                // Clears the account, report and margin caches and both button panels. It touches
                // the panels, so it must run on the UI thread. The position, exercise and
                // closed-position caches and the selection lists are left as they are.
                Common.marginData.Clear();
                Common.dict_marginData.Clear();
                wrapPanel.Children.Clear();
                wrapPanel_Group.Children.Clear();
                Common.reportDatas.Clear();
                Common.groupReportDatas.Clear();
                Common.dict_reportData.Clear();
                Common.dict_groupReportData.Clear();
                Common.accountMap.Clear();
                Common.reportMap.Clear();
                Common.groupReportMap.Clear();
                Common.marginMap.Clear();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }
    }
}
