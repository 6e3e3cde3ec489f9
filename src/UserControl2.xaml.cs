/*
 * Shows order and trade reports in a WPF DataGrid through a ListCollectionView built over a shared
 * report collection. Rows are filtered by the selected list-type button, the product type, the
 * account group and symbol lists. Framework messages drive the lifecycle: a CreateView message
 * builds the view, groups it and installs the filter, a DeleteView message drops it, and the
 * various Refresh messages re-run the filter. Clicking a filled row expands its detail pane and
 * loads that order's fill records on a worker thread, adding each one back through the dispatcher.
 * Column visibility and order are saved to app properties under one key set for list type "2" and
 * another for all other types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using I4Framework;
using Utilities = I4Framework.Utilities;
using TCTradeWrapperAPILib;
using TCoreAPI;
using TCoreService;
using CommonControl;

namespace Order
{
    /// <summary>
    /// 交易回報UserControl
    /// </summary>
    public partial class UserControl2 : UserControl
    {
        /// <summary>
        /// Guards the one-time setup in RegisterUC. Both the Loaded event and a hidden-to-visible
        /// change call RegisterUC, so this flag makes the setup run once, on whichever call comes
        /// first.
        /// </summary>
        bool firstLoad = true;
        bool isConnected;
        /// <summary>
        /// The view bound to the grid. It stays null until an OrderManager_CreateView or
        /// CreateViewGroup message arrives, and DeleteView sets it back to null. SetGroup,
        /// SetFilter and the refresh handlers do nothing while it is null.
        /// </summary>
        ListCollectionView view;
        /// <summary>
        /// The active list-type code. It is first read from the Tag parameter and then replaced by
        /// the checked radio button's Tag. The filter predicate reads it each time it runs, so a
        /// change takes effect only at the next view.Refresh(). It also picks which column-layout
        /// keys SaveColumnSetting and RestoreColumnSetting use.
        /// </summary>
        string listType;
        bool isVisible;
        bool havdSendReady;

        /// <summary>
        /// Chooses between Common.reportMap/reportDatas and Common.groupReportMap/groupReportDatas.
        /// It also chooses which create/delete/loading message names RegisterUC registers. It is
        /// parsed from the Tag in RegisterUC, so it keeps its default 0 until the first load.
        /// </summary>
        int reportType; //0=order 1=group

        /// <summary>
        /// Restores the saved column layout before any handlers are attached, so that restore does
        /// not trigger a save. The constructor then wires the UI events and registers the framework
        /// messages that OnFrameworkMessageEx dispatches on by name. The frozen-column count comes
        /// from a saved property whose default "0" means no frozen column.
        /// </summary>
        public UserControl2()
        {
            InitializeComponent();
            Common.RestoreDataGridColumnInfo(myDataGrid, "OrderManager_ReportColumnIndex", this);

            btn_group.Click += new RoutedEventHandler(btn_group_Click);
            this.IsVisibleChanged += UserControl2_IsVisibleChanged;

            radioBtn0.Checked += radioBtn_Checked;
            radioBtn1.Checked += radioBtn_Checked;
            radioBtn2.Checked += radioBtn_Checked;
            radioBtn3.Checked += radioBtn_Checked;
            radioBtn4.Checked += radioBtn_Checked;

            btn_allcancel.Click += new RoutedEventHandler(btn_allcancel_Click);
            btn_test.Click += new RoutedEventHandler(btn_test_Click);
            btn_test2.Click += new RoutedEventHandler(btn_test2_Click);

            myDataGrid.MouseRightButtonUp += myDataGrid_MouseRightButtonUp;

            this.IsVisibleChanged += UserControl2_IsVisibleChanged;

            // These names do not depend on reportType, so they are registered here. The
            // create/delete/loading names depend on reportType and are registered later in
            // RegisterUC, after the Tag has been parsed.
            Func.RegisterMessage(this, "OrderManager_RefreshReportDataByGroupType");
            Func.RegisterMessage(this, "OrderManager_RefreshReportData");
            Func.RegisterMessage(this, "OrderManager_RefreshData");
            Func.RegisterMessage(this, "OrderManager_ChangeProductType");
            Func.RegisterMessage(this, "OrderManager_SetFilter");
            Func.RegisterMessage(this, "OrderManager_ReportFreezeColumn");
            Func.RegisterMessage(this, "OrderManager_ReportColumnIndex");
            Func.RegisterMessage(this, "OrderManager_BindingReportData");
            Func.RegisterMessage(this, "OrderManager_ChangeDisplayIndex");
            Func.RegisterMessage(this, "OrderManager_FilterPositionSymbol");
            Func.RegisterMessage(this, "OrderManager_UpdateExtraSymbolFilter");
            myDataGrid.ColumnDisplayIndexChanged += myDataGrid_ColumnDisplayIndexChanged;
            myDataGrid.FrozenColumnCount = int.Parse(Func.GetAppCommonProperty("OrderManager_ReportFrozenColumn", "0").ToString());

            myDataGrid.MouseDoubleClick += myDataGrid_MouseDoubleClick;
            myDataGrid.SelectionChanged += myDataGrid_SelectionChanged;
            myDataGrid.PreviewMouseLeftButtonDown += myDataGrid_PreviewMouseLeftButtonDown;
            myDataGrid.MouseLeftButtonUp += myDataGrid_MouseLeftButtonUp;
        }

        /// <summary>
        /// When a row is selected, collapses the inline change-price/quantity panel on every other
        /// row in Common.reportDatas. This leaves the editor possibly open only on the selected
        /// row. It always walks the order collection, even when this control shows group reports.
        /// </summary>
        private void myDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ReportData curData = myDataGrid.SelectedItem as ReportData;
                if (curData != null)
                {
                    foreach (var item in Common.reportDatas)
                    {
                        if (curData != item)
                        {
                            item.ChangePriceQtyVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// The grid row under the cursor, captured by PreviewMouseLeftButtonDown so that
        /// MouseLeftButtonUp knows which row's details to toggle. It is null when the press was not
        /// over a row.
        /// </summary>
        DataGridRow rowobj;

        /// <summary>
        /// Toggles the details pane of the clicked row and, the first time a given report is
        /// expanded, fills its DetailData with fill records. Sub-orders and fills are fetched
        /// through ToggleButtons.TradeAPI.GetReportData. Fills are converted on a worker thread and
        /// appended on the UI thread.
        /// </summary>
        private void myDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ReportData selectItem = myDataGrid.SelectedItem as ReportData;
                if (selectItem != null)
                {
                    // A row with no cumulative filled quantity has no fills to show, so clicking
                    // it neither expands nor loads anything.
                    if (selectItem.CumQty <= 0)
                    {
                        return;
                    }

                    if (rowobj == null)
                    {
                        return;
                    }
                    // A click on an already expanded row only collapses it. The early return means
                    // collapsing never reloads or clears DetailData.
                    if (rowobj.DetailsVisibility == System.Windows.Visibility.Visible)
                    {
                        rowobj.DetailsVisibility = System.Windows.Visibility.Collapsed;
                        return;
                    }
                    else
                    {
                        rowobj.DetailsVisibility = System.Windows.Visibility.Visible;
                    }

                    // The report is looked up in the map that matches reportType. If the ID is
                    // missing, the method returns with the details pane already set to visible but
                    // with nothing loaded.
                    if (reportType == 0 ? !Common.reportMap.ContainsKey(selectItem.ReportID) : !Common.groupReportMap.ContainsKey(selectItem.ReportID))
                    {
                        return;
                    }

                    RPTExecutionReport report = reportType == 0 ? Common.reportMap[selectItem.ReportID] : Common.groupReportMap[selectItem.ReportID];

                    // reportID_old remembers the last report whose details were requested. Trace:
                    // click A loads A; click A again collapses it; click A a third time expands it
                    // and returns here, keeping the rows already loaded. Clicking B and then A
                    // clears and reloads A.
                    if (reportID_old == report.ReportID)
                    {
                        return;
                    }

                    reportID_old = report.ReportID;

                    // For a report that has sub-orders, each sub-order report is requested by its
                    // ID into a new RPTExecutionReport object inside this loop. This branch adds
                    // nothing to DetailData.
                    if (report.SubOrdersCount > 0)
                    {
                        for (int i = 0; i < report.SubOrdersCount; i++)
                        {
                            var subOrderReportID = report.GetSubOrderReportID(i);
                            var rptReport = new RPTExecutionReport();
                            var ec = ToggleButtons.TradeAPI.GetReportData((int)AP3.ReportTarget.RT_REQUEST_REPORT_ID, subOrderReportID, rptReport);
                        }
                    }
                    else
                    {
                        // The fill count is read and DetailData is cleared on the UI thread before
                        // the worker starts. Rows the worker adds later therefore land in an empty
                        // collection.
                        int count = report.FilledOrdersCount;

                        selectItem.DetailData.Clear();

                        // The per-fill GetReportData calls run off the UI thread so the grid stays
                        // responsive. Each finished row is posted back to the dispatcher, because
                        // DetailData is bound to the grid and must be changed on the UI thread.
                        var th = new Thread(() =>
                        {
                            try
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    var rptFilledOrder = new RptFilledOrder();
                                    var tempRptID = report.GetFilledOrderReportID(i);
                                    // A return value of 1 counts as success. A fill that returns
                                    // anything else is skipped, and the loop goes on to the next
                                    // index.
                                    if (ToggleButtons.TradeAPI.GetReportData((int)AP3.ReportTarget.RT_REQUEST_FILLED_ORDER, tempRptID, rptFilledOrder) == 1)
                                    {
                                        // TransactDate arrives as digits in YYYYMMDD form and
                                        // becomes YYYY/MM/DD. TransactTime is HHMMSS packed in an
                                        // int: 93015 gives hh = 93015/10000%100 = 9, mm = 930%100
                                        // = 30, ss = 15, formatted as "09:30:15".
                                        string dt = rptFilledOrder.TransactDate.ToString();
                                        string tm = "";
                                        try
                                        {
                                            if (dt.Length >= 8)
                                            {
                                                dt = dt.Substring(0, 4) + "/" + dt.Substring(4, 2) + "/" + dt.Substring(6, 2);
                                            }

                                            int hh = rptFilledOrder.TransactTime / 10000 % 100;
                                            int mm = rptFilledOrder.TransactTime / 100 % 100;
                                            int ss = rptFilledOrder.TransactTime % 100;
                                            tm = string.Format("{0:00}:{1:00}:{2:00}", hh, mm, ss);
                                            
                                            // The composed date and time are treated as UTC and
                                            // shown in local time. If parsing fails, for example
                                            // when the date had fewer than 8 digits and was left
                                            // unformatted, the catch empties tm and dt keeps its
                                            // last value.
                                            DateTime utcDt = DateTime.SpecifyKind(DateTime.Parse(dt + " " + tm), DateTimeKind.Utc);
                                            DateTime localDt = utcDt.ToLocalTime();
                                            dt = localDt.ToString("yyyy/MM/dd");
                                            tm = localDt.ToString("HH:mm:ss");

                                        }
                                        catch (Exception)
                                        {
                                            tm = "";
                                        }

                                        // For order types 5 and 6, modPrice carries the parent
                                        // report's TrailingAmount. For every other type it is
                                        // passed as an empty string.
                                        string modPrice = "";
                                        if (report.OrderType == 5 || report.OrderType == 6)
                                        {
                                            if (modPrice != "")
                                            {
                                                modPrice += ",";
                                            }
                                            modPrice += report.TrailingAmount;
                                        }


                                        // The fill row mixes fields from the parent report
                                        // (broker, account, order type, time in force, exec type)
                                        // with fields from the fill. The matched price is shown
                                        // only when it is non-negative. The second price field is
                                        // filled only when MatchedQty > 0. Strike and call/put are
                                        // set only for symbols containing "TC.O.".
                                        ReportData reportDetail = new ReportData(
                                            dt, tm, report.BrokerID, report.Account, rptFilledOrder.ReportID, "",
                                            rptFilledOrder.Side.ToString(), rptFilledOrder.PositionEffect, "", 0, rptFilledOrder.MatchedQty, "",
                                            rptFilledOrder.MatchedPrice < 0 ? "" : Util.ConvertToDisplay(rptFilledOrder.Symbol, rptFilledOrder.MatchedPrice),
                                            rptFilledOrder.MatchedQty > 0 ? Util.ConvertToDisplay(rptFilledOrder.Symbol, rptFilledOrder.MatchedPrice) : "", "", "",
                                            rptFilledOrder.UserKey1, report.OrderType, report.TimeInForce, rptFilledOrder.OrderID, modPrice, rptFilledOrder.GetItemData("ItsOdSeq"),
                                            report.ExecType, 0,
                                            rptFilledOrder.Symbol.Contains("TC.O.") ? (rptFilledOrder.StrikePrice < 0 ? "" : Util.ConvertToDisplay(rptFilledOrder.Symbol, report.StrikePrice)) : "",
                                            rptFilledOrder.Symbol.Contains("TC.O.") ? rptFilledOrder.CallPut : "",
                                            rptFilledOrder.Symbol, "");

                                        // The symbol name comes from the quote API through an
                                        // interface cast. Any failure is logged and leaves
                                        // productName empty. A non-empty name is assigned to the
                                        // parent row selectItem, not to the detail row.
                                        string productName = "";
                                        try
                                        {
                                            productName = ((TCQuoteWrapperAPILib.ITCQuoteAPIEx)TCoreService.ConnectChecker.QuoteAPI).GetSymbolName(reportDetail.Symbol);
                                        }
                                        catch (Exception ex)
                                        {
                                            Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
                                        }

                                        if (productName != "")
                                        {
                                            selectItem.ProductName = productName;
                                        }

                                        // reportDetail is declared inside the loop, so each queued
                                        // delegate captures its own row. ContextIdle priority lets
                                        // the additions run after more urgent UI work.
                                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() => { selectItem.DetailData.Add(reportDetail); }));
                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
                            }



                        });
                        th.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Hit-tests the press position to find the DataGridRow under the mouse. A press on a
        /// header or empty space stores null, which makes MouseLeftButtonUp return.
        /// </summary>
        private void myDataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            rowobj = Utilities.TreeHelper.TryFindFromPoint<DataGridRow>((UIElement)sender, e.GetPosition(myDataGrid));
        }

        /// <summary>
        /// A double-click on a cell opens the edit dialog for the selected row. In list type "2"
        /// double-clicks are ignored. Clicks that do not land on a cell also do nothing.
        /// </summary>
        private void myDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (listType == "2")
                {
                    return;
                }

                DataGridCell ltvi_instance = Utilities.TreeHelper.TryFindFromPoint<DataGridCell>((UIElement)sender, e.GetPosition(myDataGrid));
                if (ltvi_instance == null)
                {
                    return;
                }
                ShowChangeQtyPriceWindow();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens EditOrderWindow as a modal dialog owned by the hosting window, only for a selected
        /// ReportData whose ChangeBtnEnable is true. Grid double-clicks and Button_Click both use
        /// it.
        /// </summary>
        private void ShowChangeQtyPriceWindow()
        {
            try
            {
                if (myDataGrid.SelectedItem != null)
                {
                    ReportData selectItem = myDataGrid.SelectedItem as ReportData;
                    if (selectItem != null)
                    {
                        if (selectItem.ChangeBtnEnable)
                        {
                            EditOrderWindow changeQtyPriceWin = new EditOrderWindow(selectItem);
                            changeQtyPriceWin.Owner = Window.GetWindow(this);
                            changeQtyPriceWin.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// After the user drags a column, the new layout is saved. Only if the save succeeds is
        /// OrderManager_ChangeDisplayIndex broadcast, which makes registered controls reapply the
        /// saved layout through RestoreColumnSetting.
        /// </summary>
        private void myDataGrid_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            bool isSuccess = SaveColumnSetting();
            if (isSuccess)
            {
                Func.SendMessage(this, Define.MessageType.OnSentCmd, null, "OrderManager_ChangeDisplayIndex");
            }
        }

        /// <summary>
        /// Display index of the column that was last right-clicked, or -1 if none. The freeze menu
        /// item sets FrozenColumnCount to this value plus one.
        /// </summary>
        int frozenColumnIndex = -1;
        /// <summary>
        /// Walks up the visual tree from the click source until it reaches a cell or a column
        /// header, then records that column's DisplayIndex. A right-click on neither leaves
        /// frozenColumnIndex unchanged.
        /// </summary>
        private void myDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DependencyObject result = (DependencyObject)e.OriginalSource;
                while (result != null && !(result is DataGridCell || result is System.Windows.Controls.Primitives.DataGridColumnHeader))
                {
                    result = VisualTreeHelper.GetParent(result);
                }

                if (result == null)
                {
                    return;
                }

                if (result is System.Windows.Controls.Primitives.DataGridColumnHeader)
                {
                    System.Windows.Controls.Primitives.DataGridColumnHeader columnHeader = result as System.Windows.Controls.Primitives.DataGridColumnHeader;
                    frozenColumnIndex = columnHeader.DisplayIndex;
                }
                else if (result is DataGridCell)
                {
                    DataGridCell cell = result as DataGridCell;
                    frozenColumnIndex = cell.Column.DisplayIndex;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends OrderManager_ChangeAccount with a fixed account string as the payload.
        /// </summary>
        private void btn_test2_Click(object sender, RoutedEventArgs e)
        {
            Func.SendMessage(this, Define.MessageType.OnSentCmd, "9999_9-0000001", "OrderManager_ChangeAccount");
        }

        /// <summary>
        /// Opens an OrderReport for a fixed account string in a non-modal window owned by the main
        /// window. Errors are logged.
        /// </summary>
        private void btn_test_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OrderReport uc = new OrderReport("9999_9-0000002");

                Window win = new Window
                {
                    Owner = Application.Current.MainWindow,
                    Content = uc
                };
                win.Show();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// isVisible records the last known visibility, so only real transitions are acted on. Each
        /// hidden-to-visible change calls RegisterUC, which does its setup only on the first call.
        /// </summary>
        private void UserControl2_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!isVisible && (bool)e.NewValue == true)//從不顯示轉換成顯示時
                {
                    isVisible = true;
                    RegisterUC();

                    if (!havdSendReady)
                    {
                        havdSendReady = true;
                    }
                }
                else if (isVisible && (bool)e.NewValue == false)//從顯示轉換成不顯示時
                {
                    isVisible = false;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loaded also calls RegisterUC, so setup happens whether the control first becomes visible
        /// or first loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterUC();
        }

        /// <summary>
        /// One-time setup driven by the Tag string in the form
        /// "reportType,listType:panelFlags:columnFlags". With no Tag the default "0,0:1,1,0" is
        /// used. Trace of the default: reportType 0, listType "0", no column flags. panelFlags
        /// "1,1,0" keeps the cancel-all button and the type panel, and hides the group button and
        /// text.
        /// </summary>
        private void RegisterUC()
        {
            try
            {
                if (firstLoad)
                {
                    firstLoad = false;

                    // On first setup the view is normally still null, because it is built by the
                    // CreateView message. The Clear, SetGroup and SetFilter calls here therefore
                    // only have an effect if a view already exists.
                    if (view != null)
                    {
                        view.GroupDescriptions.Clear();
                    }

                    string para = "";
                    if (this.Tag != null)
                    {
                        para = this.Tag.ToString();
                    }
                    else
                    {
                        para = "0,0:1,1,0";
                    }
                    string[] arr = para.Split(':');
                    string[] typeArr = arr[0].Split(',');
                    // int.Parse runs after firstLoad has been set to false. A non-numeric type
                    // therefore lands in the catch, and the rest of the setup is skipped for good.
                    reportType = int.Parse(typeArr[0]);
                    listType = typeArr[1];

                    // Order and group controls listen to different create/delete/loading message
                    // names, so the two kinds of report can be rebuilt independently. Any other
                    // reportType value registers neither set.
                    if (reportType == (int)Define.ReportType.Order)
                    {
                        Func.RegisterMessage(this, "OrderManager_CreateView");
                        Func.RegisterMessage(this, "OrderManager_DeleteView");
                        Func.RegisterMessage(this, "OrderManager_ShowLoadingReport");
                    }
                    else if (reportType == (int)Define.ReportType.Group)
                    {
                        Func.RegisterMessage(this, "OrderManager_CreateViewGroup");
                        Func.RegisterMessage(this, "OrderManager_DeleteViewGroup");
                        Func.RegisterMessage(this, "OrderManager_ShowLoadingReportGroup");
                    }


                    //--------group by
                    List<string> myGroupList = new List<string>();
                    myGroupList.Add("ShowAccount");

                    List<string> showGroupList = new List<string>();
                    showGroupList.Add(Func.GetResource("TradeReport.k14", "Account").ToString());

                    SetGroup(myGroupList, showGroupList);
                    //--------filter


                    string targetSymbolList = (Func.GetAppCommonProperty("TargetSymbolList", "")).ToString();
                    if (targetSymbolList == "")
                    {
                        SetFilter();
                    }
                    else
                    {
                        List<string> list = targetSymbolList.Split(',').ToList<string>();
                        SetFilter(list);
                    }

                    // The third segment holds column flags by position: "0" collapses the column
                    // at that index, so "1,0,1" hides column 1. A "0" in position zero also hides
                    // the cancel-all button. RestoreColumnSetting runs at the end and overrides
                    // these flags when saved visibility exists.
                    if (arr.Count() > 2)
                    {
                        string[] arrCol = arr[2].Split(',');
                        for (int i = 0; i < arrCol.Count(); i++)
                        {
                            if (arrCol[i] == "0")
                            {
                                if (i < myDataGrid.Columns.Count)
                                {
                                    myDataGrid.Columns[i].Visibility = Visibility.Collapsed;
                                }

                                if (i == 0)
                                {
                                    btn_allcancel.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }
                        }
                    }

                    // A second segment with commas holds up to three flags: the cancel-all button,
                    // the list-type radio panel, and the group button with its text. A bare "0"
                    // instead collapses the whole second grid row.
                    if (arr.Count() > 1)
                    {
                        if (arr[1].IndexOf(',') >= 0)
                        {
                            var arr2 = arr[1].Split(',');

                            if (arr2.Length > 0)
                            {
                                if (arr2[0] == "0")
                                {
                                    btn_allcancel.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }

                            if (arr2.Length > 1)
                            {
                                if (arr2[1] == "0")
                                {
                                    statkPanel_type.Visibility = Visibility.Collapsed;
                                }
                            }

                            if (arr2.Length > 2)
                            {
                                if (arr2[2] == "0")
                                {
                                    btn_group.Visibility = Visibility.Collapsed;
                                    txt_group.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                        else if (arr[1] == "0")
                        {
                            myGrid.RowDefinitions[1].Height = new GridLength(0);
                        }
                    }

                    // When the radio panel is shown, radioBtn0 is checked and listType becomes its
                    // Tag, replacing the listType parsed from the Tag parameter. Setting IsChecked
                    // also raises radioBtn_Checked.
                    if (statkPanel_type.Visibility == System.Windows.Visibility.Visible)
                    {
                        radioBtn0.IsChecked = true;
                        listType = radioBtn0.Tag.ToString();
                        SetFilter();
                    }

                    // The context menu is built once. ContextMenuOpening relabels its first item
                    // to match the current frozen state. RestoreColumnSetting comes last because
                    // it reads listType, which is final only at this point.
                    myDataGrid.ContextMenu = CreateContentMenu();
                    myDataGrid.ContextMenuOpening += new ContextMenuEventHandler(myDataGrid_ContextMenuOpening);
                    RestoreColumnSetting();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets isConnected when a connect-type command message reports LoginIniOK. All other
        /// message types and codes are ignored.
        /// </summary>
        private void TradeAPI_OnCommandMsg(int MsgType, int MsgCode, string MsgString)
        {
            try
            {
                if (MsgType == (int)Define.CmdType.Connect)//連線
                {
                    if (MsgCode == (int)ctlTCoreAPI.LoginStatusEnum.LoginIniOK)
                    {
                        isConnected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Switches the list type to the clicked radio button's Tag and re-runs the existing
        /// filter, which reads listType on each evaluation.
        /// </summary>
        private void radioBtn_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton radio = sender as RadioButton;
                listType = radio.Tag.ToString();

                myDataGrid.SelectedIndex = -1; //因為會顯示Detail, 所以使用selectitem; 先隱藏

                if (view != null)
                {
                    view.Refresh();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 先SetGroup再SetFilter，因為需要GroupName
        /// </summary>
        /// <param name="list_symbol"></param>
        private void SetFilter(List<string> list_symbol = null)
        {
            // The work is posted to the dispatcher at Normal priority, so it runs after the
            // current call returns. If the view already has a filter, it is kept and list_symbol
            // is ignored. A new symbol list only takes effect after DeleteView clears the filter
            // and CreateView installs a new one.
            if (view != null)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new
                    ThreadStart(delegate()
                    {
                        try
                        {
                            if (view.Filter != null)
                            {
                                return;
                            }

                            // The predicate works in three stages. First, listType and ExecType
                            // give a provisional result. Second, the position and extra symbol
                            // lists can reject the row outright. Third, the account group and
                            // product type decide whether that provisional result is returned. A
                            // row that matches no return path is hidden.
                            view.Filter = item =>
                            {
                                ReportData rDate = item as ReportData;
                                if (rDate != null)
                                {
                                    bool executetype = false;
                                    // "0" accepts every exec type. "1" and "6" also need LeavesQty
                                    // > 0. "2" needs CumQty > 0. "5" accepts exec types 3 to 7
                                    // only when CumQty > 0. The other codes check only their
                                    // ToggleButtons list. An unknown code leaves executetype
                                    // false, so the group stage can only return false.
                                    if (listType == "0")
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "1" && ToggleButtons.list_execType1.Contains(rDate.ExecType) && rDate.LeavesQty > 0)
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "2" && ToggleButtons.list_execType2.Contains(rDate.ExecType) && rDate.CumQty > 0)
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "3" && ToggleButtons.list_execType3.Contains(rDate.ExecType))
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "4" && ToggleButtons.list_execType4.Contains(rDate.ExecType))
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "5")
                                    {
                                        //Open Order
                                        if (rDate.ExecType == 3 || rDate.ExecType == 4 || rDate.ExecType == 5 || rDate.ExecType == 6 || rDate.ExecType == 7)
                                        {
                                            if (rDate.CumQty > 0)
                                            {
                                                executetype = true;
                                            }
                                        }
                                    }
                                    else if (listType == "6" && ToggleButtons.list_execType6.Contains(rDate.ExecType) && rDate.LeavesQty > 0)
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "7" && ToggleButtons.list_execType7.Contains(rDate.ExecType))
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "8" && ToggleButtons.list_execType8.Contains(rDate.ExecType))
                                    {
                                        executetype = true;
                                    }
                                    else if (listType == "9" && ToggleButtons.list_execType9.Contains(rDate.ExecType))
                                    {
                                        executetype = true;
                                    }


                                    //----- 在帳務表點選時，logs和委回報里面要同步該帳號下的合約代號 -------------------------------
                                    if (enablePositionFilter)
                                    {
                                        // An empty position list means no restriction. Otherwise
                                        // the row's symbol must appear in it exactly.
                                        if (Common.list_filter_position_symbol.Count > 0 && !Common.list_filter_position_symbol.Contains(rDate.Symbol))
                                        {
                                            return false;
                                        }
                                    }

                                    // The extra symbol list works the same way: empty means no
                                    // restriction, otherwise only an exact symbol match passes.
                                    if (list_extra_symbol_filter.Count > 0)
                                    {
                                        if (!list_extra_symbol_filter.Contains(rDate.Symbol))
                                        {
                                            return false;
                                        }
                                    }

                                    //---------- 分群 ---------------------------------

                                    if (Common.dict_groupID_showAcc.ContainsKey(groupID))
                                    {
                                        if (Common.dict_groupID_showAcc[groupID].Contains(rDate.BrokerID + "-" + rDate.Account))
                                        {
                                            // Product type 0 accepts every symbol. Type 1 needs
                                            // "TC.S." in the symbol and type 2 needs "TC.F.". A
                                            // stock row under type 2 fails its check and drops
                                            // into the later branches, which return false unless
                                            // type is 3 or 4.
                                            if (ToggleButtons.productType == 0)
                                            {
                                                return executetype;
                                            }
                                            else if (ToggleButtons.productType == 1 && rDate.Symbol.Contains("TC.S."))
                                            {
                                                return executetype;
                                            }
                                            else if (ToggleButtons.productType == 2 && rDate.Symbol.Contains("TC.F."))
                                            {
                                                return executetype;
                                            }
                                            else if (list_symbol == null || list_symbol.Count == 0) //目標商品為空時
                                            {
                                                // With no target list, type 3 accepts symbols
                                                // containing "TC.O.", "TC.F." or "TC.S.". Type 4
                                                // matches nothing here and ends at the final return
                                                // false.
                                                if (ToggleButtons.productType == 3 && (rDate.Symbol.Contains("TC.O.") || rDate.Symbol.Contains("TC.F.") || rDate.Symbol.Contains("TC.S.")))
                                                {
                                                    return executetype;
                                                }
                                            }
                                            else
                                            {
                                                // With a target list, the symbol is cut into
                                                // dot-separated parts and compared by its first four
                                                // and first three parts. For example, "A.B.C.D.E" is
                                                // tested as "A.B.C.D" and "A.B.C". Type 3 also
                                                // accepts any "TC.O." symbol. Type 4 accepts only
                                                // listed prefixes.
                                                var tempArrOfSymbol = rDate.Symbol.Split('.');

                                                if (tempArrOfSymbol.Length < 4) //避免小於4的情況                          
                                                {
                                                    return false;
                                                }

                                                string tempSymbol1 = string.Format("{0}.{1}.{2}.{3}", tempArrOfSymbol[0], tempArrOfSymbol[1], tempArrOfSymbol[2], tempArrOfSymbol[3]);
                                                string tempSymbol2 = string.Format("{0}.{1}.{2}", tempArrOfSymbol[0], tempArrOfSymbol[1], tempArrOfSymbol[2]);

                                                if (ToggleButtons.productType == 3)
                                                {
                                                    if (rDate.Symbol.Contains("TC.O.") || list_symbol.Contains(tempSymbol1) || list_symbol.Contains(tempSymbol2))
                                                    {
                                                        return executetype;
                                                    }
                                                }
                                                else if (ToggleButtons.productType == 4)
                                                {
                                                    if (list_symbol.Contains(tempSymbol1) || list_symbol.Contains(tempSymbol2))
                                                    {
                                                        return executetype;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //------ 分群 ------------    
                                }

                                return false;
                            };
                            // Refresh applies the new predicate at once. Later refresh messages
                            // reuse it with the current listType and lists.
                            view.Refresh();
                        }
                        catch (Exception ex)
                        {
                            Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }));
            }
        }

        /// <summary>
        /// Dispatches each registered message by comparing the Group name. A payload that a branch
        /// parses, such as a null or non-numeric MsgData, throws into the outer catch and is
        /// logged.
        /// </summary>
        public void OnFrameworkMessageEx(object sender, Define.MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                if (Group.ToString() == "OrderManager_FilterPositionSymbol")
                {
                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                else if (Group.ToString() == "OrderManager_ShowLoadingReport" || Group.ToString() == "OrderManager_ShowLoadingReportGroup")
                {
                    // Shows the loading spinner with a GIF loaded through a siteoforigin pack URI
                    // under the app dictionary path. The CreateView branch hides it again once the
                    // view is built.
                    stackPanel_loading.Visibility = System.Windows.Visibility.Visible;

                    string relPath = I4Framework.Prop.AppDictionariesRPath;
                    image_loading.GifSource = @"pack://siteoforigin:,,,/" + relPath + @"Images/loading.gif";
                }
                else if (Group.ToString() == "OrderManager_DeleteView" || Group.ToString() == "OrderManager_DeleteViewGroup")
                {
                    // ItemsSource is detached before the view is dropped, so the grid holds no
                    // stale view. The filter is set to null so that the next CreateView installs a
                    // new predicate using the current target symbol list.
                    myDataGrid.ItemsSource = null;
                    if (view != null)
                    {
                        view.Filter = null;
                        view = null;
                    }
                }
                else if (Group.ToString() == "OrderManager_CreateView" || Group.ToString() == "OrderManager_CreateViewGroup")
                {
                    // A view is built only when none exists, so repeated create messages are
                    // ignored until a DeleteView arrives. Grouping is reapplied here only when the
                    // control's account group holds more than one account.
                    if (view == null)
                    {
                        Func.SystemLogger(Define.LogStatus.Info, this, "create view start " + this.GetHashCode());
                        if (reportType == (int)Define.ReportType.Order)
                        {
                            view = new ListCollectionView(Common.reportDatas);
                        }
                        else if (reportType == (int)Define.ReportType.Group)
                        {
                            view = new ListCollectionView(Common.groupReportDatas);
                        }

                        if (Common.dict_groupID_showAcc.ContainsKey(groupID))
                        {
                            if (Common.dict_groupID_showAcc[groupID].Count > 1)
                            {
                                List<string> myGroupList = new List<string>();
                                myGroupList.Add("ShowAccount");

                                List<string> showGroupList = new List<string>();
                                showGroupList.Add(Func.GetResource("TradeReport.k14", "Account").ToString());

                                SetGroup(myGroupList, showGroupList);
                            }
                        }

                        // ItemsSource is null after DeleteView or on first creation. In those
                        // cases the grid is bound to the new view.
                        if (myDataGrid.ItemsSource == null)
                        {
                            myDataGrid.ItemsSource = view;
                        }

                        // A new view has no filter, so SetFilter always installs one here, reading
                        // TargetSymbolList again. The filter is installed through the dispatcher,
                        // so it applies shortly after this handler returns.
                        if (view.Filter == null)
                        {
                            string targetSymbolList = (Func.GetAppCommonProperty("TargetSymbolList", "")).ToString();
                            if (targetSymbolList == "")
                            {
                                SetFilter();
                            }
                            else
                            {
                                List<string> list = targetSymbolList.Split(',').ToList<string>();
                                SetFilter(list);
                            }
                        }


                        stackPanel_loading.Visibility = System.Windows.Visibility.Collapsed;
                        Func.SystemLogger(Define.LogStatus.Info, this, "end view start");
                    }


                }
                else if (Group.ToString() == "OrderManager_ChangeDisplayIndex")
                {
                    RestoreColumnSetting();
                }
                else if (Group.ToString() == "OrderManager_BindingReportData")
                {
                    // 收到這個通知代表 已經完成將 Report 物件轉換成前端可用的 ReportData
                } else if(Group.ToString() == "OrderManager_SetFilter")
                    {
                    // MsgData is a comma-separated symbol list, and an empty string means no list.
                    // Because SetFilter keeps an existing predicate, this message only has an
                    // effect when the view has no filter yet.
                    string targetSymbolList = MsgData.ToString();
                    if (targetSymbolList == "")
                    {
                        SetFilter();
                    }
                    else
                    {
                        List<string> list = targetSymbolList.Split(',').ToList<string>();
                        SetFilter(list);
                    }
                }
                else if (Group.ToString() == "OrderManager_RefreshReportDataByGroupType")
                {
                    // MsgData lists the list-type codes that changed. The view is refreshed once
                    // if the current listType is one of them. For example, "1,6" refreshes a
                    // control showing "6". Empty entries never match.
                    string[] arr = MsgData.ToString().Split(',');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i] != "" && listType == arr[i])
                        {
                            if (view != null)
                            {
                                view.Refresh();
                            }

                            break;
                        }
                    }
                }
                else if (Group.ToString() == "OrderManager_RefreshReportData")
                {
                    // A control with a groupID reacts only to messages whose payload equals that
                    // ID. A control with groupID "" refreshes on every such message.
                    if (groupID != "")
                    {
                        if (MsgData == null || MsgData.ToString() == "")
                        {
                            return;
                        }

                        string groupID_data = MsgData.ToString();
                        if (groupID_data != groupID)
                        {
                            return;
                        }
                    }

                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                else if (Group.ToString() == "OrderManager_RefreshData" || Group.ToString() == "OrderManager_UpdateExtraSymbolFilter")
                {
                    // Uses the same group check as OrderManager_RefreshReportData. The refresh
                    // re-runs the predicate, which reads the current list_extra_symbol_filter, so
                    // an update to that list shows up here.
                    if (groupID != "")
                    {
                        if (MsgData == null || MsgData.ToString() == "")
                        {
                            return;
                        }

                        string groupID_data = MsgData.ToString();
                        if (groupID_data != groupID)
                        {
                            return;
                        }
                    }

                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                else if (Group.ToString() == "OrderManager_ChangeProductType") //0:all 1:stock 2:future 3:option
                {
                    // Sets the static ToggleButtons.productType shared by every instance. No
                    // refresh happens here, so the new type is applied at the next refresh message
                    // or radio change.
                    int type_data = int.Parse(MsgData.ToString());
                    ToggleButtons.productType = type_data;
                }
                else if (Group.ToString() == "OrderManager_ReportFreezeColumn")
                {
                    // Applies a frozen-column count sent by another instance. This keeps all
                    // report grids in step with the value saved in subitem_Click.
                    myDataGrid.FrozenColumnCount = int.Parse(MsgData.ToString());
                }
                else if (Group.ToString() == "OrderManager_ReportColumnIndex")
                {
                    // The display-index handler is detached while the saved layout is reapplied.
                    // Otherwise each moved column would trigger SaveColumnSetting and a new
                    // ChangeDisplayIndex broadcast.
                    myDataGrid.ColumnDisplayIndexChanged -= myDataGrid_ColumnDisplayIndexChanged;
                    Common.RestoreDataGridColumnInfo(myDataGrid, "OrderManager_ReportColumnIndex", this);
                    myDataGrid.ColumnDisplayIndexChanged += myDataGrid_ColumnDisplayIndexChanged;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        //下拉設定
        public List<string> group_list = new List<string>();
        /// <summary>
        /// ID of the account group this control shows. It is the key into
        /// Common.dict_groupID_showAcc in the filter and is compared with the payloads of refresh
        /// messages.
        /// </summary>
        public string groupID = "";
        /// <summary>
        /// Extra exact-match symbol restriction applied by the filter. Empty means no restriction.
        /// </summary>
        public List<string> list_extra_symbol_filter = new List<string>();
        /// <summary>
        /// When false, the filter ignores Common.list_filter_position_symbol.
        /// </summary>
        public bool enablePositionFilter = true;
        /// <summary>
        /// ReportID whose details were last requested. MouseLeftButtonUp uses it to skip reloading
        /// the same report.
        /// </summary>
        string reportID_old = "";

        /// <summary>
        /// Replaces the view's grouping with one PropertyGroupDescription per property name in
        /// list, and uses grouplist as display labels. For example, ["Account","Symbol"] sets the
        /// text to "（Account &gt; Symbol）". An empty label list shows the fallback resource text.
        /// The GroupStyle is added only once. With no view, nothing changes, including the text.
        /// </summary>
        public void SetGroup(List<string> list, List<string> grouplist)
        {
            try
            {
                if (view == null)
                {
                    return;
                }

                view.GroupDescriptions.Clear();

                for (int i = 0; i < list.Count; i++)
                {
                    view.GroupDescriptions.Add(new PropertyGroupDescription(list[i]));
                }

                group_list.Clear();
                if (grouplist.Count == 0)
                {
                    txt_group.Text = Func.GetResource("TradeReport.k43", null).ToString();
                }
                else
                {
                    if (myDataGrid.GroupStyle.Count == 0)
                    {
                        GroupStyle gs = new GroupStyle();
                        gs.ContainerStyleSelector = this.FindResource("groupItemStyleSelector") as GroupItemStyleSelector;
                        myDataGrid.GroupStyle.Add(gs);
                    }

                    txt_group.Text = "（";

                    for (int j = 0; j < grouplist.Count; j++)
                    {
                        if (j > 0)
                        {
                            txt_group.Text += " > ";
                        }

                        txt_group.Text += grouplist[j];
                        group_list.Add(grouplist[j]);
                    }

                    txt_group.Text += "）";

                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 全部取消
        /// </summary>
        private void btn_allcancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Iterates myDataGrid.Items, which holds only the rows that passed the current
                // filter, and cancels each row whose BtnEnable is true. CancelReport catches its
                // own errors, so one failed cancel does not stop the loop.
                foreach (ReportData item in myDataGrid.Items)
                {
                    if (item.BtnEnable)
                    {
                        string reportID = item.ReportID;
                        CancelReport(reportID);
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        /// <summary>
        /// The button's Tag carries the ReportID to cancel. A button without a Tag does nothing.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn.Tag != null)
                {
                    string reportID = btn.Tag.ToString();
                    CancelReport(reportID);
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        /// <summary>
        /// Reuses the SetGroupWindow.self instance when one exists, otherwise creates a new window.
        /// In both cases the dialog's parent is pointed at this control before it is shown modally.
        /// </summary>
        private void btn_group_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SetGroupWindow.self == null)
                {
                    SetGroupWindow setGroupWindow = new SetGroupWindow();
                    setGroupWindow.Owner = Prop.MainWindow;
                    setGroupWindow.parent = this;
                    setGroupWindow.ShowDialog();
                }
                else
                {
                    SetGroupWindow.self.parent = this;
                    SetGroupWindow.self.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancels through ToggleButtons.TradeAPI when it is available and logs the returned code.
        /// Otherwise it sends the reportID as an Order.UserControl2.CancelReport message so that
        /// some other registered handler can cancel it.
        /// </summary>
        private void CancelReport(string reportID)
        {
            try
            {
                if (ToggleButtons.TradeAPI != null)
                {
                    int ec = ToggleButtons.TradeAPI.CancelOrder(reportID, "");
                    Func.SystemLogger(Define.LogStatus.Info, this, "[CancelReport] reportID=" + reportID + " return=" + ec);
                }
                else
                {
                    Func.SendMessage(this, Define.MessageType.OnSentCmd, reportID, "Order.UserControl2.CancelReport");
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds three menu items whose Tags 1, 2 and 3 are dispatched by subitem_Click: freeze,
        /// column settings and CSV export. ContextMenuOpening expects the freeze item at index 0.
        /// If building fails partway, the menu is returned with the items added so far.
        /// </summary>
        public ContextMenu CreateContentMenu()
        {
            ContextMenu menu = new ContextMenu();

            try
            {
                MenuItem subitem = new MenuItem();
                subitem.Header = Func.GetResource("TradeReport.k60", "").ToString();
                subitem.Tag = 1;
                subitem.FontSize = 14;
                subitem.Click += new RoutedEventHandler(subitem_Click);
                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img.Source = Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + @"Images/column_lock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                img.Height = 18;
                img.Width = 18;
                subitem.Icon = img;
                menu.Items.Add(subitem);

                subitem = new MenuItem();
                subitem.Header = Func.GetResource("ColumnSettingWindow.k0100", "Column Setting").ToString();
                subitem.Tag = 2;
                subitem.FontSize = 14;
                subitem.Click += new RoutedEventHandler(subitem_Click);
                img = new System.Windows.Controls.Image();
                img.Source = Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + @"Images/tool.png", System.Drawing.Imaging.ImageFormat.Png, true);
                img.Height = 18;
                img.Width = 18;
                subitem.Icon = img;
                menu.Items.Add(subitem);

                subitem = new MenuItem();
                subitem.Header = Func.GetResource("TradeReport.k62", "Column Setting").ToString();
                subitem.Tag = 3;
                subitem.FontSize = 14;
                subitem.Click += new RoutedEventHandler(subitem_Click);
                img = new System.Windows.Controls.Image();
                img.Source = Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + @"Images/csv.png", System.Drawing.Imaging.ImageFormat.Png, true);
                img.Height = 18;
                img.Width = 18;
                subitem.Icon = img;
                menu.Items.Add(subitem);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return menu;
        }

        private void subitem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem mi = sender as MenuItem;


                // The Tag set in CreateContentMenu selects the action.
                switch (int.Parse(mi.Tag.ToString()))
                {
                    case 1:

                        // This item toggles freezing. If any column is frozen, frozenColumnIndex
                        // is reset to -1, giving a count of 0, which unfreezes. Otherwise the
                        // count becomes the last right-clicked display index plus one, so a
                        // right-click on display index 2 freezes 3 columns. The value is saved and
                        // broadcast to the other grids.
                        if (myDataGrid.FrozenColumnCount > 0)
                        {
                            frozenColumnIndex = -1;
                        }

                        myDataGrid.FrozenColumnCount = frozenColumnIndex + 1;


                        Func.SetAppCommonProperty("OrderManager_ReportFrozenColumn", myDataGrid.FrozenColumnCount.ToString());
                        Func.SendMessage(this, Define.MessageType.OnSentCmd, myDataGrid.FrozenColumnCount, "OrderManager_ReportFreezeColumn");
                        break;
                    case 2:
                        ShowSettingWindow();
                        break;
                    case 3: //匯出 CSV
                        // Exports the grid through Common.ExportCsv with the localized report
                        // name.
                        Common.ExportCsv(myDataGrid, Func.GetResource("TradeReport.k622", "Report").ToString(), 1);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the column-settings dialog modally with this control as its argument.
        /// ModifyColumnSetting is public and applies the choices that dialog stores in
        /// ColumnSettingWindow.colDatas.
        /// </summary>
        private void ShowSettingWindow()
        {
            try
            {
                ColumnSettingWindow csw = new ColumnSettingWindow(this);
                csw.ShowDialog();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Matches each text or template column to an entry in ColumnSettingWindow.colDatas by
        /// header text and sets its visibility from Check. A text column with an empty header
        /// matches the localized K-Bar entry. Columns with no matching entry keep their visibility.
        /// The result is then saved.
        /// </summary>
        public void ModifyColumnSetting()
        {
            try
            {
                foreach (var column in myDataGrid.Columns)
                {
                    var tempColumn = column as DataGridTextColumn;
                    if (tempColumn != null)
                    {
                        foreach (var item in ColumnSettingWindow.colDatas)
                        {
                            if (tempColumn.Header.ToString() == item.Name)
                            {
                                tempColumn.Visibility = item.Check == true ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                            else if (tempColumn.Header.ToString() == "" && item.Name == Func.GetResource("Quote.k19", "K-Bar").ToString())
                            {
                                tempColumn.Visibility = item.Check == true ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                        }
                    }
                    else
                    {
                        var tempTemplateColumn = column as DataGridTemplateColumn;
                        if (tempTemplateColumn != null)
                        {
                            foreach (var item in ColumnSettingWindow.colDatas)
                            {
                                if (tempTemplateColumn.Header.ToString() == item.Name)
                                {
                                    tempTemplateColumn.Visibility = item.Check == true ? Visibility.Visible : Visibility.Collapsed;
                                    break;
                                }
                            }
                        }
                    }
                }

                SaveColumnSetting();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds two lists in Columns order, holding each text or template column's visibility
        /// flag (1 or 0) and its DisplayIndex, and saves them under keys chosen by listType. For
        /// example, three columns with the first two swapped and the middle one hidden save "1,0,1"
        /// and "1,0,2". A repeated DisplayIndex returns false without saving. An exception is
        /// logged and still returns true.
        /// </summary>
        private bool SaveColumnSetting()
        {
            try
            {
                List<int> visibileList = new List<int>();
                List<int> displayList = new List<int>();
                foreach (var column in myDataGrid.Columns)
                {
                    var tempColumn = column as DataGridTextColumn;
                    if (tempColumn != null)
                    {
                        visibileList.Add(tempColumn.Visibility == Visibility.Visible ? 1 : 0);

                        if (displayList.Contains(tempColumn.DisplayIndex))
                        {
                            return false;
                        }

                        displayList.Add(tempColumn.DisplayIndex);
                    }
                    else
                    {
                        var tempTemplateColumn = column as DataGridTemplateColumn;
                        if (tempTemplateColumn != null)
                        {
                            visibileList.Add(tempTemplateColumn.Visibility == Visibility.Visible ? 1 : 0);
                            if (displayList.Contains(tempTemplateColumn.DisplayIndex))
                            {
                                return false;
                            }

                            displayList.Add(tempTemplateColumn.DisplayIndex);
                        }
                    }
                }

                // The filled list ("2") keeps its own column layout. All other list types share
                // the "New" keys, so switching between them reuses one layout.
                if (listType == "2") //已成交  
                {
                    Func.SetAppCommonProperty("OrderManager_ReportColumnVisibleCum", string.Join(",", visibileList.ToArray()));
                    Func.SetAppCommonProperty("OrderManager_ReportColumnIndexCum", string.Join(",", displayList.ToArray()));
                }
                else
                {
                    Func.SetAppCommonProperty("OrderManager_ReportColumnVisibleNew", string.Join(",", visibileList.ToArray()));
                    Func.SetAppCommonProperty("OrderManager_ReportColumnIndexNew", string.Join(",", displayList.ToArray()));
                }

                return true;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return true;
        }

        private void RestoreColumnSetting()
        {
            // The handler is detached for the whole restore, so setting DisplayIndex does not save
            // and rebroadcast. It is reattached after the try, so it comes back even when the
            // restore fails.
            myDataGrid.ColumnDisplayIndexChanged -= myDataGrid_ColumnDisplayIndexChanged;
            try
            {
                string tempProperty = Func.GetAppCommonProperty("OrderManager_ReportColumnVisibleNew", "").ToString();
                string src_displayindex = Func.GetAppCommonProperty("OrderManager_ReportColumnIndexNew", "").ToString();
                if (listType == "2") //成交
                {
                    tempProperty = Func.GetAppCommonProperty("OrderManager_ReportColumnVisibleCum", "").ToString();
                    src_displayindex = Func.GetAppCommonProperty("OrderManager_ReportColumnIndexCum", "").ToString();
                }

                if (tempProperty != "")
                {
                    string[] src_visiblearr = tempProperty.Split(',');
                    List<string> src_visiblelist = new List<string>(src_visiblearr);
                    // When fewer visibility flags are saved than there are columns, the missing
                    // ones are padded as hidden and given trailing display indexes. For example, 5
                    // saved entries and 7 columns add two "0" flags and ",5,6". This padding only
                    // happens when saved visibility exists.
                    if (src_visiblelist.Count < myDataGrid.Columns.Count)
                    {
                        for (int i = 1; i <= myDataGrid.Columns.Count - src_visiblearr.Length; i++)
                        {
                            src_visiblelist.Add("0");
                            src_displayindex += "," + (src_visiblearr.Length - 1 + i);
                        }
                    }

                    foreach (var column in myDataGrid.Columns)
                    {
                        var tempColumn = column as DataGridTextColumn;
                        if (tempColumn != null)
                        {
                            // A visibility flag is matched to a column by its position in Columns,
                            // the same order SaveColumnSetting used. Columns past the end of the
                            // list keep their current visibility.
                            int index = myDataGrid.Columns.IndexOf(tempColumn);
                            if (src_visiblelist.Count > index)
                            {
                                if (src_visiblelist[index] == "0")
                                {
                                    tempColumn.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    tempColumn.Visibility = Visibility.Visible;
                                }
                            }
                        }
                        else
                        {
                            var tempTemplateColumn = column as DataGridTemplateColumn;
                            if (tempTemplateColumn != null)
                            {
                                int index = myDataGrid.Columns.IndexOf(tempTemplateColumn);
                                if (src_visiblelist.Count > index)
                                {
                                    tempTemplateColumn.Visibility = src_visiblelist[index] == "0" ? Visibility.Collapsed : Visibility.Visible;
                                }
                            }
                        }
                    }
                }

                if (src_displayindex != "")
                {
                    // The saved string gives each column's DisplayIndex in Columns order. It is
                    // inverted into myarr[displayIndex] = columnPosition, then assigned in display
                    // order. For "1,0,2", myarr becomes [1,0,2], so Columns[1] moves to 0,
                    // Columns[0] to 1 and Columns[2] to 2. A value at or beyond the array length
                    // throws into the catch.
                    var display_arr = src_displayindex.Split(',');
                    int[] myarr = new int[display_arr.Length];
                    for (int i = 0; i < display_arr.Length; i++)
                    {
                        myarr[int.Parse(display_arr[i])] = i;
                    }

                    for (int i = 0; i < myarr.Length; i++)
                    {
                        myDataGrid.Columns[myarr[i]].DisplayIndex = i;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
            myDataGrid.ColumnDisplayIndexChanged += myDataGrid_ColumnDisplayIndexChanged;
        }

        /// <summary>
        /// Before the menu opens, relabels the first item as release or freeze, with a matching
        /// icon, depending on whether any column is frozen now. The same item is used both ways,
        /// and subitem_Click decides the action from the same FrozenColumnCount test.
        /// </summary>
        private void myDataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    if (myDataGrid.FrozenColumnCount > 0)
                    {
                        MenuItem mi = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        mi.Header = Func.GetResource("TradeReport.k61", "Release Column").ToString();

                        System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                        img.Source = Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + @"Images/column_unlock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                        img.Height = 18;
                        img.Width = 18;
                        mi.Icon = img;
                    }
                    else
                    {
                        MenuItem mi = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        mi.Header = Func.GetResource("TradeReport.k60", "Freeze Column").ToString();

                        System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                        img.Source = Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + @"Images/column_lock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                        img.Height = 18;
                        img.Width = 18;
                        mi.Icon = img;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        private void Button_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks the double-click handled, which stops its routing at the button.
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same edit dialog as a cell double-click, subject to the same
            // ChangeBtnEnable check.
            ShowChangeQtyPriceWindow();
        }

        /// <summary>
        /// Shows or hides the inline change-price/quantity panel for the row whose ReportID is in
        /// the TextBlock's Tag. The panel is hidden for exec types 3, 5, 7, 8, 10 and 11, for order
        /// types 5 and 6, and for OTO/OCO groups. The search covers Common.reportDatas only and
        /// stops at the first match.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock txtBlock = sender as TextBlock;
                string reportID = txtBlock.Tag.ToString();


                int[] list_icebergstopexectype = { 3, 5, 7, 8, 10, 11 };
                foreach (var item in Common.reportDatas)
                {
                    if (item.ReportID == reportID)
                    {
                        //冰山、OTO、OCO 無法改價
                        if (list_icebergstopexectype.Contains(item.ExecType) || item.OrderType == 5 || item.OrderType == 6 || item.Group.Contains("OTO") || item.Group.Contains("OCO") || item.Group.Contains("OTOCO"))
                        {
                            item.ChangePriceQtyVisibility = System.Windows.Visibility.Collapsed;
                            break;
                        }
                        item.ChangePriceQtyVisibility = System.Windows.Visibility.Visible;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Submits the inline edit for the row whose ReportID is in the button's Tag, provided the
        /// button is visible. It compares the edited fields with the current ones to choose a
        /// change type, then calls EditOrderWindow.ChangeOrderPriceVolume. The inline panel is
        /// collapsed afterwards, whether or not a change was sent.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                ReportData btnReport = null;
                if (btn.Visibility == Visibility.Visible)
                {
                    string reportID = btn.Tag.ToString();

                    foreach (var item in Common.reportDatas)
                    {
                        if (item.ReportID == reportID)
                        {
                            btnReport = item;
                            break;
                        }
                    }
                }

                if (btnReport == null)
                {
                    return;
                }

                //改用委託價格決定改量、改價、或改量價
                int type = -1;
                // The quantity argument is LeavesQty minus OrderQty_Change. For example, 10 leaves
                // and an edited quantity of 6 pass 4.
                int leavesQty = btnReport.LeavesQty - btnReport.OrderQty_Change;
                long toPrice = 0;
                long toStopPrice = 0;
                switch (btnReport.OrderType)
                {
                    // A market order can only change quantity. A price edit leaves type at -1.
                    case (int)TCTradeWrapperAPILib.PriceType.PT_MARKET: //市價單
                        if (btnReport.LeavesQty != btnReport.OrderQty_Change) //異動數量
                        {
                            type = (int)Define.DealType.ChangeQty; // 1;
                        }

                        break;
                    case (int)TCTradeWrapperAPILib.PriceType.PT_LIMIT: //限價
                        // The edited limit price is converted to trade units even when unchanged.
                        // A price and quantity change together gives ChangePriceQty, a quantity
                        // change alone gives ChangeQty, and a price change alone gives
                        // ChangePrice.
                        toPrice = Util.ConvertToTrade(btnReport.Symbol, btnReport.OrderPrice_Change);
                        if (btnReport.OrderPrice != btnReport.OrderPrice_Change && btnReport.LeavesQty != btnReport.OrderQty_Change) //異動價格與數量
                        {
                            type = (int)Define.DealType.ChangePriceQty; // 2;
                        }
                        else if (btnReport.LeavesQty != btnReport.OrderQty_Change) //異動數量
                        {
                            type = (int)Define.DealType.ChangeQty; // 1;
                        }
                        else if (btnReport.OrderPrice != btnReport.OrderPrice_Change) //異動價格
                        {
                            type = (int)Define.DealType.ChangePrice; // 0;
                        }

                        break;
                    case (int)TCTradeWrapperAPILib.PriceType.PT_STOP:
                    case (int)TCTradeWrapperAPILib.PriceType.PT_CONTINGENT: //停損單、停損限價單
                        // Stop and contingent orders compare the stop (trigger) price instead of
                        // the order price, using the same priority of combined, then quantity,
                        // then price.
                        toStopPrice = Util.ConvertToTrade(btnReport.Symbol, btnReport.StopPrice_Change);
                        if (btnReport.StopPrice != btnReport.StopPrice_Change && btnReport.LeavesQty != btnReport.OrderQty_Change) //異動觸發價與數量
                        {
                            type = (int)Define.DealType.ChangePriceQty; // 2;
                        }
                        else if (btnReport.LeavesQty != btnReport.OrderQty_Change) //異動數量
                        {
                            type = (int)Define.DealType.ChangeQty; // 1;
                        }
                        else if (btnReport.StopPrice != btnReport.StopPrice_Change) //異動觸發價
                        {
                            type = (int)Define.DealType.ChangePrice; // 0;
                        }

                        break;
                    case (int)TCTradeWrapperAPILib.PriceType.PT_LIMIT_STOP: //限價停損
                    case 8:
                        // Limit-stop orders and order type 8 send both converted prices. A change
                        // to either price counts as a price change.
                        toPrice = Util.ConvertToTrade(btnReport.Symbol, btnReport.OrderPrice_Change);
                        toStopPrice = Util.ConvertToTrade(btnReport.Symbol, btnReport.StopPrice_Change);
                        if ((btnReport.OrderPrice != btnReport.OrderPrice_Change || btnReport.StopPrice != btnReport.StopPrice_Change) && btnReport.LeavesQty != btnReport.OrderQty_Change)
                        {
                            type = (int)Define.DealType.ChangePriceQty; // 2;
                        }
                        else if (btnReport.LeavesQty != btnReport.OrderQty_Change)
                        {
                            type = (int)Define.DealType.ChangeQty; // 1;
                        }
                        else if (btnReport.OrderPrice != btnReport.OrderPrice_Change || btnReport.StopPrice != btnReport.StopPrice_Change)
                        {
                            type = (int)Define.DealType.ChangePrice; // 0;
                        }

                        break;
                }

                // A type of -1 means nothing changed, or the order type is not listed above. In
                // that case no request is sent.
                if (type >= 0)
                {
                    EditOrderWindow.ChangeOrderPriceVolume(type, btnReport.ReportID, leavesQty, toPrice, toStopPrice);
                }

                btnReport.ChangePriceQtyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Warning, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Orders ReportData items in descending order by Date, then Time, then ReportID, using
        /// each property's CompareTo. Swapping the operands (p2 against p1) is what makes the order
        /// descending. Items that are not ReportData come through as null and throw.
        /// </summary>
        public class CustomerSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                ReportData p1 = x as ReportData;
                ReportData p2 = y as ReportData;

                int dt = p2.Date.CompareTo(p1.Date);
                int t = p2.Time.CompareTo(p1.Time);
                int rs = p2.ReportID.CompareTo(p1.ReportID);

                if (dt == 0)
                {
                    if (t == 0)
                    {
                        return rs;
                    }
                    else
                    {
                        return t;
                    }
                }
                else
                {
                    return dt;
                }
            }
        }
    }
}
