/*
 * Shows margin rows from the shared Common.marginData collection in a DataGrid through a
 * ListCollectionView sorted by AccountString, and lets the user narrow the rows with an account
 * filter and a currency filter picked in a popup. A row is shown only when its "BrokerID-Account"
 * key is in the list that Common.dict_groupID_showAcc holds for this control's groupID and it
 * passes both filter lists. Framework messages registered in the constructor reach
 * OnFrameworkMessageEx and refresh the view, show or hide the loading overlay, finish a reload or
 * open a failure dialog. The reload button starts a 10-second one-shot timer, and whichever comes
 * first, the reload-OK message or the timeout, disposes it. Column visibility, display order and
 * the frozen column count are stored as app common properties: SaveColumnSetting writes them on
 * column changes and RestoreColumnSetting reads them back when the control loads.
 */
using CommonControl;
using I4Framework;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Order
{
    /// <summary>
    /// UserControl1.xaml 的互動邏輯
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Key into Common.dict_groupID_showAcc. The view filter and the settlement button use only
        /// the accounts listed under this key, so when the dictionary has no entry for it the grid
        /// shows no rows and settlement sends nothing.
        /// </summary>
        public string groupID = "";
        /// <summary>
        /// Display index of the column last right-clicked, set by myDataGrid_MouseRightButtonUp.
        /// The freeze menu item sets FrozenColumnCount to this plus one, so -1 gives a count of 0
        /// (nothing frozen).
        /// </summary>
        private int frozenColumnIndex = -1;

        /// <summary>
        /// Static handle to the most recently constructed instance; every construction overwrites
        /// it.
        /// </summary>
        public static UserControl1 self;

        /// <summary>
        /// Selected "BrokerID-Account" keys of the account filter; an empty list means no account
        /// filter. Popup checkbox clicks edit this list directly, before OK is pressed, and the
        /// filter delegate reads it on every view refresh.
        /// </summary>
        private List<string> list_filter_brokerAcc = new List<string>();
        /// <summary>
        /// Copy of list_filter_brokerAcc taken when the popup opens, so Cancel can put back the
        /// committed selection; OK and Clear empty it.
        /// </summary>
        private List<string> list_filter_brokerAcc_temp = new List<string>();
        /// <summary>
        /// Selected CurrencyToClient values of the currency filter, kept the same way as the
        /// account list: empty means no filter, edited live by the popup checkboxes.
        /// </summary>
        private List<string> list_filter_currency = new List<string>();
        private List<string> list_filter_currency_temp = new List<string>();

        /// <summary>
        /// View over the shared Common.marginData collection, so rows added to or removed from that
        /// collection appear here without rebinding; sort and filter live on this view only.
        /// </summary>
        private ListCollectionView view = null;
        /// <summary>
        /// Either "account" or "currency", taken from the Tag of the filter icon last clicked. It
        /// selects which list the popup checkboxes, OK, Clear and Cancel work on.
        /// </summary>
        private string filter_type = "";

        /// <summary>
        /// Non-null only while a reload waits for its reply. The reload-OK message and the timeout
        /// callback both dispose it and set it to null, and the timeout shows its dialog only if it
        /// still finds the timer set.
        /// </summary>
        private System.Threading.Timer reloadTimer = null;

        public UserControl1()
        {
            InitializeComponent();
            self = this;

            btn_reload.Click += btn_reload_Click;
            btn_clearFilter.Click += btn_clearFilter_Click;
            btn_dump.Click += btn_dump_Click;
            btn_settlement.Click += btn_settlement_Click;

            this.myDataGrid.ColumnDisplayIndexChanged += myDataGrid_ColumnDisplayIndexChanged;
            this.myDataGrid.MouseRightButtonUp += myDataGrid_MouseRightButtonUp;

            // The frozen column count saved by the freeze menu item is applied before the grid is
            // shown. The constructor has no try block, so a stored value that is not an integer
            // makes int.Parse throw out of the constructor.
            myDataGrid.FrozenColumnCount = int.Parse(Func.GetAppCommonProperty("OrderManager_MarginFrozenColumn", "0").ToString());
            // The view is created once here and kept for the life of the control; SetFilter later
            // installs its filter delegate on it.
            view = new ListCollectionView(Common.marginData);
            view.SortDescriptions.Add(new SortDescription("AccountString", ListSortDirection.Ascending));
            myDataGrid.ItemsSource = view;

            // Each group name registered here is handled by a matching branch in
            // OnFrameworkMessageEx.
            Func.RegisterMessage(this, "OrderManager_SetAccountFilter");
            Func.RegisterMessage(this, "OrderManager_RefreshData");
            Func.RegisterMessage(this, "OrderManager_RefreshMarginData");
            Func.RegisterMessage(this, "OrderManager_MarginReloadOK");
            Func.RegisterMessage(this, "OrderManager_ShowLoadingMargin");
            Func.RegisterMessage(this, "OrderManager_ShowQueryMarginFailMsgWindow");
            MainControl mc = new MainControl(true, true);

            // The popup centres itself on its PlacementTarget, which
            // image_filter_MouseLeftButtonDown sets to the clicked filter icon.
            floatingFilter.Placement = PlacementMode.Center;
        }

        void btn_clearFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes both the account and currency filters together with their Cancel
                // snapshots. With both lists now empty, the checks below take their plain
                // branches, so the account column (index 1) and the currency column get their
                // unfiltered header styles.
                list_filter_brokerAcc.Clear();
                list_filter_brokerAcc_temp.Clear();
                if (list_filter_brokerAcc.Count > 0)
                {
                    Style style = this.Resources["ShowAccountColumnHeaderStyle2"] as Style;
                    myDataGrid.Columns[1].HeaderStyle = style;
                }
                else
                {
                    Style style = this.Resources["ShowAccountColumnHeaderStyle"] as Style;
                    myDataGrid.Columns[1].HeaderStyle = style;
                }

                list_filter_currency.Clear();
                list_filter_currency_temp.Clear();
                if (list_filter_currency.Count > 0)
                {
                    foreach (var dgtxt in myDataGrid.Columns)
                    {
                        DataGridTextColumn c = dgtxt as DataGridTextColumn;
                        if (c != null)
                        {
                            // The currency column is found by comparing header text with the
                            // localized Margin.k28 resource; only text columns are checked and the
                            // loop stops at the first match.
                            if (c.Header.ToString() == Func.GetResource("Margin.k28").ToString())
                            {
                                Style style = this.Resources["CurrencyColumnHeaderStyle2"] as Style;
                                c.HeaderStyle = style;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var dgtxt in myDataGrid.Columns)
                    {
                        DataGridTextColumn c = dgtxt as DataGridTextColumn;
                        if (c != null)
                        {
                            if (c.Header.ToString() == Func.GetResource("Margin.k28").ToString())
                            {
                                Style style = this.Resources["CurrencyColumnHeaderStyle"] as Style;
                                c.HeaderStyle = style;
                                break;
                            }
                        }
                    }
                }

                // The view is refreshed so the filter delegate runs again with empty lists,
                // leaving group membership as the only test on each row.
                btn_clearFilter.Visibility = System.Windows.Visibility.Collapsed;
                if (view != null)
                {
                    view.Refresh();
                }
            }
            catch (Exception error)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { error.Message + Environment.NewLine + error.StackTrace });
            }
        }

        /// <summary>
        /// For every broker account listed for this group, takes the first accountMap key in
        /// enumeration order that starts with that account string, and broadcasts I4_ShowSettlement
        /// with "BrokerID-LoginID" only when that account's BrokerType is "1". The inner loop
        /// breaks after the first prefix match whatever its type, so at most one settlement message
        /// goes out per listed account. Keys are copied with ToList before the loop runs.
        /// </summary>
        void btn_settlement_Click(object sender, RoutedEventArgs e)
        {
            if (Common.dict_groupID_showAcc.ContainsKey(groupID))
            {
                foreach (var brokerAccount in Common.dict_groupID_showAcc[groupID])
                {
                    foreach (var pKey in Common.accountMap.Keys.ToList())
                    {
                        if (pKey.StartsWith(brokerAccount))
                        {
                            var account = Common.accountMap[pKey];
                            var brokerType = account.GetStringItem("BrokerType");
                            if (brokerType == "1")
                            {
                                Func.SendMessage(this, Define.MessageType.Broadcast, account.BrokerID + "-" + account.LoginID, "I4_ShowSettlement");
                            }
                            break;
                        }
                    }
                }
            }
        }

        // 欄位順序變更時，改變凍結欄位
        void myDataGrid_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            // DataGrid raises this for each column whose DisplayIndex changes, including changes
            // made in code, so RestoreColumnSetting's reordering also writes the settings again
            // while it runs.
            SaveColumnSetting();
        }

        // 除錯用
        void btn_dump_Click(object sender, RoutedEventArgs e)
        {
            object result = "";
            ToggleButtons.TradeAPI.DoSomething(31, 0, "", ref result);
        }

        void btn_reload_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until either the OrderManager_MarginReloadOK message
            // arrives or the timeout dialog is closed; both paths restore its text from
            // Margin.k26.
            btn_reload.IsEnabled = false;
            btn_reload.Content = Func.GetResource("Margin.k29", "Reloading...").ToString();
            // One-shot timer that fires after 10 seconds with no repeat (period 0). The
            // OrderManager_MarginReloadOK message disposes it first. The callback runs on a
            // thread-pool thread and hands its work to the Dispatcher.
            reloadTimer = new System.Threading.Timer(ReloadTimeOut, null, 10000, 0);
            // The reload request goes out as a framework message; this method does not wait for
            // it.
            Func.SendMessage(this, Define.MessageType.I4_Log, "", "ReloadMarginData");
        }

        private void ReloadTimeOut(object state)
        {
            // Runs on a thread-pool thread, so the timer is checked on the UI thread, where
            // MarginReloadOK clears it: a reply that got there first stops the failure dialog.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (reloadTimer != null)
                {
                    reloadTimer.Dispose();
                    reloadTimer = null;
                    // The timer is already disposed and cleared here, so a reload-OK message that
                    // comes later finds reloadTimer null and only resets the button and overlay.
                    ShowQueryFailMessageWindow((int)DialogType.MarginRequirementOutOfTime);
                }
            }));
        }

        /// <summary>
        /// Opens the modal failure dialog for a given dialog type. It is reached from the reload
        /// timeout and from the OrderManager_ShowQueryMarginFailMsgWindow message, whose data is
        /// parsed as the dialog type number.
        /// </summary>
        private void ShowQueryFailMessageWindow(int msg_type)
        {
            // All UI work is queued to the UI thread.
            // The reload button and the loading overlay are reset only after the modal dialog
            // closes.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                try
                {
                    DialogWindow dialog = new DialogWindow(msg_type, true, "", "");
                    // Owning the dialog by the main window keeps it above that window while it is
                    // open.
                    dialog.Owner = Application.Current.MainWindow;
                    // ShowDialog blocks this queued callback until the user closes the dialog,
                    // which is why the button and overlay reset come after it.
                    dialog.ShowDialog();

                    btn_reload.IsEnabled = true;
                    btn_reload.Content = Func.GetResource("Margin.k26", "Reload").ToString();
                    border_loading.Visibility = Visibility.Collapsed;
                }

                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
                }
            }));
        }

        /// <summary>
        /// Asks the framework to change components by sending a ChangeComponent message whose data
        /// is a dictionary holding the component name and grid name as strings.
        /// </summary>
        void btn_view_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("CName", "OM_UC2");
                data.Add("GName", "OM_MainGrid");
                Func.SendMessage(this, Define.MessageType.ObjectParameterString, data, "ChangeComponent");
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Handles a checkbox on a grid row. The checkbox Tag holds the account key used to find
        /// matching toggle buttons, while the row's MarginData supplies the "BrokerID-Account" key
        /// passed to the report and position areas.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox cb = sender as CheckBox;
                string broker_acc = cb.Tag.ToString();
                MarginData data = cb.DataContext as MarginData;
                // 下單區
                if (UserControl3.self != null)
                {
                    // Each matching toggle button in the order area copies the checkbox state,
                    // including null for an indeterminate checkbox. Iterating with the
                    // ToggleButton type casts every child, so a child of any other type throws and
                    // the exception is logged by the catch below.
                    foreach (ToggleButton toggleButton in UserControl3.self.wrapPanel.Children)
                    {
                        if (broker_acc == toggleButton.Tag.ToString())
                        {
                            toggleButton.IsChecked = cb.IsChecked;
                        }
                    }
                }

                // 下方報價區
                ToggleButtons.self.ShowReportData(cb.IsChecked == true, data.BrokerID + "-" + data.Account);
                // 上方倉位區
                ToggleButtons.self.ShowPositionData(cb.IsChecked == true, data.BrokerID + "-" + data.Account);
            }
            catch (Exception error)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { error.Message + Environment.NewLine + error.StackTrace });
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag is a comma-separated list of column indexes that should be visible; a "0" in
                // it also shows stackPanel. For example, Tag "0,2,3" shows the panel and columns
                // 0, 2 and 3, and collapses all others. With no Tag, the visibility from markup is
                // kept.
                if (Tag != null)
                {
                    string tagAll = Tag.ToString();
                    // Tag 包含 0 時，要顯示 stackPanel
                    if (tagAll.Split(',').Contains("0"))
                    {
                        stackPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        stackPanel.Visibility = Visibility.Collapsed;
                    }

                    var array1d = tagAll.Split(',');
                    for (int i = 0; i < myDataGrid.Columns.Count; i++)
                    {
                        if (array1d.Contains(i.ToString()))
                        {
                            myDataGrid.Columns[i].Visibility = Visibility.Visible;
                        }
                        else
                        {
                            myDataGrid.Columns[i].Visibility = Visibility.Collapsed;
                        }
                    }
                }
                // The menu item order built by CreateContentMenu matters:
                // myDataGrid_ContextMenuOpening relabels item 0 as the freeze or release entry.
                myDataGrid.ContextMenu = CreateContentMenu();
                //加入顯示下拉式選單對應的事件
                myDataGrid.ContextMenuOpening += myDataGrid_ContextMenuOpening;
                // Restore runs after the Tag-based visibility, so stored settings override it for
                // every column except index 0, which RestoreColumnSetting leaves as it is.
                RestoreColumnSetting();
                // The filter is installed only after load, so before this the view shows every row
                // of the shared collection.
                SetFilter();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Installs the view filter that decides which margin rows are shown. The delegate reads
        /// the filter lists and groupID each time it runs, so later changes to those lists take
        /// effect on the next Refresh without installing it again.
        /// </summary>
        private void SetFilter(string account = "")
        {
            try
            {
                if (view != null)
                {
                    // A row passes only if it is MarginData and all three tests hold: the account
                    // list is empty or holds its "BrokerID-Account" key, the currency list is
                    // empty or holds its CurrencyToClient, and this group's account list holds its
                    // key. For example, with the currency list set to "USD", a row in "TWD" is
                    // hidden even if its account belongs to the group.
                    view.Filter = delegate(object item)
                    {
                        MarginData data = item as MarginData;
                        if (data != null)
                        {
                            if (list_filter_brokerAcc.Count > 0 && !list_filter_brokerAcc.Contains(data.BrokerID + "-" + data.Account))
                            {
                                return false;
                            }

                            if (list_filter_currency.Count > 0 && !list_filter_currency.Contains(data.CurrencyToClient))
                            {
                                return false;
                            }

                            if (Common.dict_groupID_showAcc.ContainsKey(groupID) && Common.dict_groupID_showAcc[groupID].Contains(data.BrokerID + "-" + data.Account))
                            {
                                return true;
                            }
                        }

                        return false;
                    };
                    view.Refresh();
                }
            }
            catch (System.Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Handles the framework messages registered in the constructor, choosing a branch by
        /// comparing the group name. Any exception, such as a null Group or message data that does
        /// not parse as an integer, is caught and logged.
        /// </summary>
        public void OnFrameworkMessageEx(object sender, I4Framework.Define.MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                if (Group.ToString() == "OrderManager_ShowQueryMarginFailMsgWindow")
                {
                    // The message data is parsed as the dialog type number passed to DialogWindow.
                    int msg_type = int.Parse(MsgData.ToString());
                    ShowQueryFailMessageWindow(msg_type);
                }
                else if (Group.ToString() == "OrderManager_ShowLoadingMargin")
                {
                    border_loading.Visibility = Visibility.Visible;
                    string p = Prop.AppDictionariesRPath;
                    // The siteoforigin pack URI resolves the GIF relative to the application's
                    // launch location, under the AppDictionariesRPath folder.
                    image_loading.GifSource = "pack://siteoforigin:,,,/" + p + "Images/loading.gif";
                }
                else if (Group.ToString() == "OrderManager_MarginReloadOK")
                {
                    // Clearing the timer here stops a pending timeout from opening the failure
                    // dialog.
                    if (reloadTimer != null)
                    {
                        reloadTimer.Dispose();
                        reloadTimer = null;
                    }

                    btn_reload.IsEnabled = true;
                    btn_reload.Content = Func.GetResource("Margin.k26", "Reload").ToString();
                    border_loading.Visibility = Visibility.Collapsed;
                }
                else if (Group.ToString() == "OrderManager_SetAccountFilter")
                {
                    string account = MsgData.ToString();
                    // Installs the filter again and refreshes the view; the delegate does not read
                    // the account passed in.
                    SetFilter(account);
                }
                else if (Group.ToString() == "OrderManager_RefreshData")
                {
                    // Re-runs the filter and sort over the shared collection, so changes in the
                    // margin data or in group membership become visible.
                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                else if (Group.ToString() == "OrderManager_RefreshMarginData")
                {
                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Updates the first menu item to match the grid's state just before the menu shows: when
        /// columns are frozen it offers release with the unlock icon, otherwise freeze with the
        /// lock icon. The icon image is loaded again on every opening.
        /// </summary>
        private void myDataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                //根據觸發contextmenu的控件決定顯示menu顯示的資訊
                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    // This label follows the same test as case "1" in item_Click, which unfreezes
                    // when FrozenColumnCount is above zero.
                    if (myDataGrid.FrozenColumnCount > 0)
                    {
                        MenuItem item = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        item.Header = Func.GetResource("TradeReport.k61", "Release Column").ToString();
                        System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                        image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/column_unlock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                        image.Height = 18;
                        image.Width = 18;
                        item.Icon = image;
                    }
                    else
                    {
                        MenuItem item = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        item.Header = Func.GetResource("TradeReport.k60", "Freeze Column").ToString();
                        System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                        image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/column_lock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                        image.Height = 18;
                        image.Width = 18;
                        item.Icon = image;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Builds a three-item menu whose Tags "1", "2" and "3" are routed by item_Click to freeze
        /// or release columns, column settings and CSV export. The freeze item must stay first
        /// because the opening handler reaches it as Items[0]. If building fails part way, the
        /// error is logged and the menu is returned with the items added so far.
        /// </summary>
        public ContextMenu CreateContentMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                MenuItem item = new MenuItem();
                item.Header = Func.GetResource("TradeReport.k60").ToString();
                item.Tag = "1";
                item.FontSize = 14;
                item.Click += new RoutedEventHandler(item_Click);
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/column_lock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                image.Height = 18;
                image.Width = 18;
                item.Icon = image;
                contextMenu.Items.Add(item);

                item = new MenuItem();
                item.Header = Func.GetResource("ColumnSettingWindow.k0100", "Column Setting").ToString();
                item.Tag = "2";
                item.FontSize = 14;
                item.Click += new RoutedEventHandler(item_Click);
                image = new System.Windows.Controls.Image();
                image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/tool.png", System.Drawing.Imaging.ImageFormat.Png, true);
                image.Height = 18;
                image.Width = 18;
                item.Icon = image;
                contextMenu.Items.Add(item);

                //建立匯出 csv menuItem
                item = new MenuItem();
                item.Header = Func.GetResource("TradeReport.k62", "Column Setting").ToString();
                item.Tag = "3";
                item.FontSize = 14;
                item.Click += new RoutedEventHandler(item_Click);
                image = new System.Windows.Controls.Image();
                image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/csv.png", System.Drawing.Imaging.ImageFormat.Png, true);
                image.Height = 18;
                image.Width = 18;
                item.Icon = image;
                contextMenu.Items.Add(item);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
            return contextMenu;
        }

        /// <summary>
        /// Records which column was right-clicked, so the freeze item knows how far to freeze.
        /// </summary>
        void myDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalSource = (DependencyObject)e.OriginalSource;
                // Walks up the visual tree from the clicked element until it reaches a cell or a
                // column header. A right-click outside both ends with null and keeps the previous
                // index. GetParent throws for elements that are not visuals, and that case is
                // logged by the catch, again keeping the previous index.
                while (originalSource != null && !(originalSource is DataGridCell) && !(originalSource is DataGridColumnHeader))
                {
                    originalSource = VisualTreeHelper.GetParent(originalSource);
                }

                if (originalSource == null)
                {
                    return;
                }
                else if (originalSource is DataGridColumnHeader)
                {
                    DataGridColumnHeader colHeader = originalSource as DataGridColumnHeader;
                    // For example, a right-click in the third displayed column gives DisplayIndex
                    // 2, so freezing makes FrozenColumnCount 3 and fixes the first three displayed
                    // columns.
                    frozenColumnIndex = colHeader.DisplayIndex;
                }
                else if (originalSource is DataGridCell)
                {
                    DataGridCell cell = originalSource as DataGridCell;
                    frozenColumnIndex = cell.Column.DisplayIndex;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Routes menu clicks by the item Tag set in CreateContentMenu; any other tag does nothing.
        /// </summary>
        private void item_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem item = sender as MenuItem;
                switch (item.Tag.ToString())
                {
                    //凍結欄位
                    case "1":
                        // Acts as a toggle: when columns are already frozen the index is reset to
                        // -1, so the count becomes 0 and all columns are released. For example, a
                        // count of 3 becomes 0; a count of 0 with a right-clicked display index of
                        // 2 becomes 3.
                        if (myDataGrid.FrozenColumnCount > 0)
                        {
                            frozenColumnIndex = -1;
                        }
                        myDataGrid.FrozenColumnCount = frozenColumnIndex + 1;
                        // The same property is read by the constructor, so the frozen count
                        // carries over to the next time the control is created.
                        Func.SetAppCommonProperty("OrderManager_MarginFrozenColumn", myDataGrid.FrozenColumnCount.ToString(), false, null);
                        break;
                    //欄位設定
                    case "2":
                        ShowSettingWindow();
                        break;
                    //匯出 csv
                    case "3":
                        // Exports the grid's contents as CSV under the localized Margin name.
                        Common.ExportCsv(myDataGrid, Func.GetResource("TradeReport.k621", "Margin").ToString(), 0);  
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Opens the column setting dialog modally, passing this control; ModifyColumnSetting reads
        /// its static colDatas list.
        /// </summary>
        private void ShowSettingWindow()
        {
            try
            {
                ColumnSettingWindow win = new ColumnSettingWindow(this);
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Applies the choices held in ColumnSettingWindow.colDatas to the grid's text columns,
        /// then saves the result. Each column takes the Check value of the first entry whose Name
        /// equals its header text. A column with an empty header is matched to the entry named by
        /// the localized Quote.k19 resource instead. Template columns and columns with no matching
        /// entry keep their visibility.
        /// </summary>
        public void ModifyColumnSetting()
        {
            try
            {
                foreach (var dgtxt in myDataGrid.Columns)
                {
                    DataGridTextColumn column = dgtxt as DataGridTextColumn;
                    if (column != null)
                    {
                        foreach (ColumnData data in ColumnSettingWindow.colDatas)
                        {
                            if (column.Header.ToString() == data.Name)
                            {
                                column.Visibility = data.Check ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                            //K線
                            else if (column.Header.ToString() == "" && data.Name == Func.GetResource("Quote.k19", "K-Bar").ToString()) 
                            {
                                column.Visibility = data.Check ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                        }
                    }
                }

                SaveColumnSetting();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Stores two comma-separated lists in the order of the Columns collection, not display
        /// order: a visibility flag (1 or 0) and the current DisplayIndex for each column. For
        /// example, three columns where the second is hidden and the first two have been swapped
        /// give "1,0,1" and "1,0,2". Only DataGridTextColumn and DataGridTemplateColumn entries are
        /// recorded.
        /// </summary>
        private void SaveColumnSetting()
        {
            try
            {
                List<int> isVisibles = new List<int>();
                List<int> indexs = new List<int>();
                foreach (var dgtxt in myDataGrid.Columns)
                {
                    DataGridTextColumn c = dgtxt as DataGridTextColumn;
                    if (c != null)
                    {
                        isVisibles.Add(c.Visibility == Visibility.Visible ? 1 : 0);
                        indexs.Add(c.DisplayIndex);
                    }
                    else
                    {
                        DataGridTemplateColumn d = dgtxt as DataGridTemplateColumn;
                        if (d != null)
                        {
                            isVisibles.Add(d.Visibility == Visibility.Visible ? 1 : 0);
                            indexs.Add(d.DisplayIndex);
                        }
                    }
                }

                Func.SetAppCommonProperty("OrderManager_MarginColumnVisibleNew", string.Join(",", isVisibles.ToArray()), false, null);
                Func.SetAppCommonProperty("OrderManager_MarginColumnIndexNew", string.Join(",", indexs.ToArray()), false, null);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Reads the lists written by SaveColumnSetting, applies visibility first and then display
        /// order. Empty stored strings leave the grid as it is.
        /// </summary>
        private void RestoreColumnSetting()
        {
            try
            {
                string visibles = Func.GetAppCommonProperty("OrderManager_MarginColumnVisibleNew", "").ToString();
                string index = Func.GetAppCommonProperty("OrderManager_MarginColumnIndexNew", "").ToString();

                if (visibles != "")
                {
                    string[] tempVisibles = visibles.Split(',');
                    List<string> array = new List<string>(tempVisibles);
                    // When the grid has more columns than were saved, the extra columns are
                    // treated as hidden and given display indexes that continue after the saved
                    // ones. For example, stored "1,1" on a four-column grid becomes "1,1,0,0", and
                    // ",2,3" is appended to the index list.
                    if (array.Count < myDataGrid.Columns.Count)
                    {
                        for (int i = 1; i <= (myDataGrid.Columns.Count - tempVisibles.Length); i++)
                        {
                            array.Add("0");
                            index += "," + (tempVisibles.Length - 1 + i);
                        }
                    }
                    foreach (var dgtxt in myDataGrid.Columns)
                    {
                        DataGridTextColumn column = dgtxt as DataGridTextColumn;
                        if (column != null)
                        {
                            // 第一欄不隱藏
                            int nIndex = myDataGrid.Columns.IndexOf(column);
                            // The first column is never hidden by restore, and entries beyond the
                            // stored list are skipped.
                            if (nIndex != 0 && array.Count > nIndex)
                            {
                                if (array[nIndex] == "0")
                                {
                                    column.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    column.Visibility = Visibility.Visible;
                                }
                            }
                        }
                        else
                        {
                            DataGridTemplateColumn templateColumn = dgtxt as DataGridTemplateColumn;
                            if (templateColumn != null)
                            {
                                // 第一欄不隱藏
                                int nIndex = myDataGrid.Columns.IndexOf(templateColumn);
                                if (nIndex != 0 && array.Count > nIndex)
                                {
                                    templateColumn.Visibility = array[nIndex] == "0" ? Visibility.Collapsed : Visibility.Visible;
                                }
                            }
                        }
                    }
                }

                
                if (index != "")
                {
                    // Inverts the saved mapping from column to display index into display index to
                    // column. For example, stored "2,0,1" gives [1,2,0]: column 1 is displayed
                    // first, column 2 second and column 0 last. A stored value outside 0 to
                    // count-1 throws and is logged, leaving the visibility already applied.
                    string[] tempIndex = index.Split(',');
                    int[] tempArrayIndex = new int[tempIndex.Length];
                    for (int i = 0; i < tempIndex.Length; i++)
                    {
                        tempArrayIndex[int.Parse(tempIndex[i])] = i;
                    }

                    // 透過將 DisplayIndex 從一開始就設定 column 的 DisplayIndex
                    for (int i = 0; i < tempArrayIndex.Length; i++)
                    {
                        // Assigning display indexes in ascending order puts each column at its
                        // final slot: positions below i are already filled and the moved column
                        // comes from at or after i, so WPF's shifting of the other columns never
                        // disturbs the slots already set.
                        myDataGrid.Columns[tempArrayIndex[i]].DisplayIndex = i;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }

        }

        /// <summary>
        /// Fills the filter popup for the clicked icon, as chosen by its Tag. The currently
        /// selected values are listed first, sorted and checked. Values found in the margin rows of
        /// this group that are not selected follow, sorted and unchecked.
        /// </summary>
        private void image_filter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image image = sender as Image;
                floatingFilter.PlacementTarget = image;
                stackPanel_product.Children.Clear();
                if (image.Tag != null)
                {
                    filter_type = image.Tag.ToString();
                    if (filter_type == "account")
                    {
                        list_filter_brokerAcc.Sort();
                        // The unselected options; the _temp list keeps the cancel snapshot.
                        List<string> list_unselected_brokerAcc = new List<string>();
                        foreach (string str in list_filter_brokerAcc)
                        {
                            StackPanel stackPanel = new StackPanel();
                            stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                            CheckBox checkBox = new CheckBox();
                            checkBox.Tag = str;
                            checkBox.IsChecked = true;
                            checkBox.VerticalAlignment = VerticalAlignment.Center;
                            checkBox.Click += checkBox_Click;

                            TextBlock textBlock = new TextBlock();
                            textBlock.Text = str;

                            stackPanel.Children.Add(checkBox);
                            stackPanel.Children.Add(textBlock);

                            stackPanel_product.Children.Add(stackPanel);
                        }

                        #region foreach (MarginData margin in Common.marginData)
                        // Collects each group account key found in the margin rows once, skipping
                        // keys already selected. For example, with "B-2" selected, rows for A-1,
                        // B-2 and C-3, and a group holding A-1 and B-2, the popup shows B-2
                        // checked and A-1 unchecked, and C-3 is left out.
                        foreach (MarginData margin in Common.marginData)
                        {
                            string brokerAccount = margin.BrokerID + "-" + margin.Account;
                            // 不能跟原有的商品重複
                            if (!list_filter_brokerAcc.Contains(brokerAccount) &&
                                Common.dict_groupID_showAcc.ContainsKey(groupID) &&
                                Common.dict_groupID_showAcc[groupID].Contains(brokerAccount) &&
                                !list_unselected_brokerAcc.Contains(brokerAccount))
                            {
                                list_unselected_brokerAcc.Add(brokerAccount);
                            }
                        }
                        #endregion

                        list_unselected_brokerAcc.Sort();
                        foreach (string str in list_unselected_brokerAcc)
                        {
                            StackPanel stackPanel = new StackPanel();
                            stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                            CheckBox checkBox = new CheckBox();
                            checkBox.Tag = str;
                            checkBox.VerticalAlignment = VerticalAlignment.Center;
                            checkBox.Click += checkBox_Click;

                            TextBlock textBlock = new TextBlock();
                            textBlock.Text = str;

                            stackPanel.Children.Add(checkBox);
                            stackPanel.Children.Add(textBlock);

                            stackPanel_product.Children.Add(stackPanel);
                        }

                        // The snapshot of the committed filter is taken only when the popup first
                        // opens. Cancel restores it. Clicking the icon again while the popup is
                        // open keeps the snapshot from the first opening, while the option list
                        // is rebuilt.
                        if (!floatingFilter.IsOpen)
                        {
                            floatingFilter.IsOpen = true;
                            list_filter_brokerAcc_temp.Clear();
                            foreach (string str in list_filter_brokerAcc)
                            {
                                list_filter_brokerAcc_temp.Add(str);
                            }
                        }
                    }
                    else if (filter_type == "currency")
                    {
                        list_filter_currency.Sort();
                        // The unselected options; the _temp list keeps the cancel snapshot.
                        List<string> list_unselected_currency = new List<string>();
                        foreach (string str in list_filter_currency)
                        {
                            StackPanel stackPanel = new StackPanel();
                            stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                            CheckBox checkBox = new CheckBox();
                            checkBox.Tag = str;
                            checkBox.IsChecked = true;
                            checkBox.VerticalAlignment = VerticalAlignment.Center;
                            checkBox.Click += checkBox_Click;

                            TextBlock textBlock = new TextBlock();
                            textBlock.Text = str;

                            stackPanel.Children.Add(checkBox);
                            stackPanel.Children.Add(textBlock);

                            stackPanel_product.Children.Add(stackPanel);
                        }

                        #region foreach (MarginData margin in Common.marginData)
                        // Currency candidates come only from rows whose account belongs to this
                        // group, whatever the account filter currently selects; each currency is
                        // listed once.
                        foreach (MarginData margin in Common.marginData)
                        {
                            string Currency = margin.CurrencyToClient;
                            // 不能跟原有的商品重複
                            if (!list_filter_currency.Contains(Currency) &&
                                Common.dict_groupID_showAcc.ContainsKey(groupID) &&
                                Common.dict_groupID_showAcc[groupID].Contains(margin.BrokerID + "-" + margin.Account) &&
                                !list_unselected_currency.Contains(Currency))
                            {
                                list_unselected_currency.Add(Currency);
                            }
                        }
                        #endregion

                        list_unselected_currency.Sort();
                        foreach (string str in list_unselected_currency)
                        {
                            StackPanel stackPanel = new StackPanel();
                            stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                            CheckBox checkBox = new CheckBox();
                            checkBox.Tag = str;
                            checkBox.VerticalAlignment = VerticalAlignment.Center;
                            checkBox.Click += checkBox_Click;

                            TextBlock textBlock = new TextBlock();
                            textBlock.Text = str;

                            stackPanel.Children.Add(checkBox);
                            stackPanel.Children.Add(textBlock);

                            stackPanel_product.Children.Add(stackPanel);
                        }

                        if (!floatingFilter.IsOpen)
                        {
                            floatingFilter.IsOpen = true;
                            list_filter_currency_temp.Clear();
                            foreach (string str in list_filter_currency)
                            {
                                list_filter_currency_temp.Add(str);
                            }
                        }
                    }
                }
                // Marks the mouse-down handled so it does not bubble on to parent elements.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }


        /// <summary>
        /// Adds or removes the checkbox's Tag in the list chosen by filter_type, and the Contains
        /// checks keep that list free of duplicates. The view is not refreshed here, so the grid
        /// changes only when OK or Clear refreshes it, or when a refresh message arrives while the
        /// popup is open.
        /// </summary>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox.Tag != null)
                {
                    if (filter_type == "account")
                    {
                        string str = checkBox.Tag.ToString();
                        if (checkBox.IsChecked == true)
                        {
                            if (!list_filter_brokerAcc.Contains(str))
                            {
                                list_filter_brokerAcc.Add(str);
                            }
                        }
                        else
                        {
                            if (list_filter_brokerAcc.Contains(str))
                            {
                                list_filter_brokerAcc.Remove(str);
                            }
                        }
                    }
                    else if (filter_type == "currency")
                    {
                        string str = checkBox.Tag.ToString();
                        if (checkBox.IsChecked == true)
                        {
                            if (!list_filter_currency.Contains(str))
                            {
                                list_filter_currency.Add(str);
                            }
                        }
                        else
                        {
                            if (list_filter_currency.Contains(str))
                            {
                                list_filter_currency.Remove(str);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        private void floatingProductFilter_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Commits the popup edits: the snapshot is dropped, the header of the edited column
        /// switches to its "2" style when that filter is non-empty, and the view is refreshed so
        /// the grid uses the new lists. Only the header for the current filter_type is restyled.
        /// </summary>
        private void btn_filter_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                floatingFilter.IsOpen = false;

                if (filter_type == "account")
                {
                    list_filter_brokerAcc_temp.Clear();
                    if (list_filter_brokerAcc.Count > 0) // 有過濾條件
                    {
                        Style style = this.Resources["ShowAccountColumnHeaderStyle2"] as Style;
                        myDataGrid.Columns[1].HeaderStyle = style;
                    }
                    else
                    {
                        Style style = this.Resources["ShowAccountColumnHeaderStyle"] as Style;
                        myDataGrid.Columns[1].HeaderStyle = style;
                    }
                }
                else if (filter_type == "currency")
                {
                    list_filter_currency_temp.Clear();
                    if (list_filter_currency.Count > 0) // 有過濾條件
                    {
                        foreach (var dgtxt in myDataGrid.Columns)
                        {
                            DataGridTextColumn c = dgtxt as DataGridTextColumn;
                            if (c != null)
                            {
                                if (c.Header.ToString() == Func.GetResource("Margin.k28").ToString())
                                {
                                    Style style = this.Resources["CurrencyColumnHeaderStyle2"] as Style;
                                    c.HeaderStyle = style;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var dgtxt in myDataGrid.Columns)
                        {
                            DataGridTextColumn c = dgtxt as DataGridTextColumn;
                            if (c != null)
                            {
                                if (c.Header.ToString() == Func.GetResource("Margin.k28").ToString())
                                {
                                    Style style = this.Resources["CurrencyColumnHeaderStyle"] as Style;
                                    c.HeaderStyle = style;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The clear-all button is shown while either filter still has entries.
                if (list_filter_currency.Count == 0 && list_filter_brokerAcc.Count == 0)
                {
                    btn_clearFilter.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    btn_clearFilter.Visibility = System.Windows.Visibility.Visible;
                }

                if (view != null)
                {
                    view.Refresh();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Empties only the filter chosen by filter_type and its snapshot, and resets that column's
        /// header style. The other filter is kept, so when it still has entries the clear-all
        /// button stays visible; for example, clearing the currency filter with an account filter
        /// set leaves only the account filter.
        /// </summary>
        private void btn_filter_clear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                floatingFilter.IsOpen = false;

                if (filter_type == "account")
                {
                    list_filter_brokerAcc.Clear();
                    list_filter_brokerAcc_temp.Clear();
                    if (list_filter_brokerAcc.Count > 0) // 有過濾條件
                    {
                        Style style = this.Resources["ShowAccountColumnHeaderStyle2"] as Style;
                        myDataGrid.Columns[1].HeaderStyle = style;
                    }
                    else
                    {
                        Style style = this.Resources["ShowAccountColumnHeaderStyle"] as Style;
                        myDataGrid.Columns[1].HeaderStyle = style;
                    }
                }
                else if (filter_type == "currency")
                {
                    list_filter_currency.Clear();
                    list_filter_currency_temp.Clear();
                    if (list_filter_currency.Count > 0)
                    {
                        foreach (var dgtxt in myDataGrid.Columns)
                        {
                            DataGridTextColumn c = dgtxt as DataGridTextColumn;
                            if (c != null)
                            {
                                if (c.Header.ToString() == Func.GetResource("Margin.k28").ToString())
                                {
                                    Style style = this.Resources["CurrencyColumnHeaderStyle2"] as Style;
                                    c.HeaderStyle = style;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var dgtxt in myDataGrid.Columns)
                        {
                            DataGridTextColumn c = dgtxt as DataGridTextColumn;
                            if (c != null)
                            {
                                if (c.Header.ToString() == Func.GetResource("Margin.k28").ToString())
                                {
                                    Style style = this.Resources["CurrencyColumnHeaderStyle"] as Style;
                                    c.HeaderStyle = style;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (list_filter_currency.Count == 0 && list_filter_brokerAcc.Count == 0)
                {
                    btn_clearFilter.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    btn_clearFilter.Visibility = System.Windows.Visibility.Visible;
                }

                if (view != null)
                {
                    view.Refresh();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// Throws away the popup edits by copying the snapshot taken at opening back into the live
        /// list for the current filter_type. The view is not refreshed, because checkbox clicks
        /// never refreshed it; the grid still reflects the committed lists unless a refresh message
        /// arrived while the popup was open.
        /// </summary>
        private void btn_filter_cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (filter_type == "account")
                {
                    list_filter_brokerAcc.Clear();
                    foreach (string str in list_filter_brokerAcc_temp)
                    {
                        list_filter_brokerAcc.Add(str);
                    }
                }
                else if (filter_type == "currency")
                {
                    list_filter_currency.Clear();
                    foreach (string str in list_filter_currency_temp)
                    {
                        list_filter_currency.Add(str);
                    }
                }
                floatingFilter.IsOpen = false;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.FAIL, this, new string[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }
    }
}
