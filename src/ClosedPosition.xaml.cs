/*
 * Shows the closed-position summary in a grid through a view over Common.closedPositionSummary,
 * sorted by AccountName then Symbol and filtered by the group's shown accounts,
 * ToggleButtons.productType and an optional symbol list. Clicking a row lists its matching
 * closings, either as row details filled from a worker thread or by sending the row to a detail
 * panel of the same group. The symbol list comes from a stored property on first load and later
 * from the OrderManager_SetFilter message. Column visibility, display order and the frozen-column
 * count are stored in common properties and read back on first load, and a right-click records
 * which column the freeze menu item acts on.
 */
using I4Framework;
using static I4Framework.Define;
using I4Framework.Utilities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Order
{
    /// <summary>
    /// ClosedPosition.xaml 的互動邏輯
    /// </summary>
    public partial class ClosedPosition : UserControl, IComponentConnector
    {
        /// <summary>
        /// The grid binds to this view rather than to the collection itself, so sorting and
        /// filtering leave Common.closedPositionSummary unchanged; SetFilter replaces its Filter
        /// and refreshes come from Loaded and the refresh messages.
        /// </summary>
        ListCollectionView view = null;
        /// <summary>
        /// Loaded fires again whenever the control re-enters the visual tree; this flag limits
        /// filter, column and menu setup to the first load, and later loads only refresh.
        /// </summary>
        bool isFirstLoad = true;
        public int showDetailType = 0;//0:expand detail, 1:open ClosedPositionDetail
        /// <summary>
        /// Row under the pointer at the last left-button press, or null when the press was not over
        /// a row, in which case the button-up handler does nothing.
        /// </summary>
        private DataGridRow rowobj_temp = null;
        /// <summary>
        /// Suffix of the detail-panel message name and the key into Common.dict_groupID_showAcc;
        /// when it is not empty, refresh messages must carry this same id.
        /// </summary>
        public string groupID = "";
        /// <summary>
        /// Display index of the column last right-clicked, or -1; the freeze item freezes display
        /// positions 0 through this index, so -1 gives a count of 0.
        /// </summary>
        int frozenColumnIndex = -1;
        public ClosedPosition()
        {
            InitializeComponent();
            Loaded += ClosedPosition_Loaded;
            this.myDataGrid.ColumnDisplayIndexChanged += myDataGrid_ColumnDisplayIndexChanged;
            // The stored count is read under the same key that the freeze menu item writes, with
            // "0" as the default; a value that is not an integer makes int.Parse throw here.
            int frozenCount = int.Parse(Func.GetAppCommonProperty("OrderManager_ClosedPositionFrozenColumn", "0").ToString());
            this.myDataGrid.FrozenColumnCount = frozenCount;
            this.myDataGrid.MouseRightButtonUp += myDataGrid_MouseRightButtonUp;
            this.myDataGrid.MouseLeftButtonUp += myDataGrid_MouseLeftButtonUp;
            this.myDataGrid.PreviewMouseLeftButtonDown += myDataGrid_PreviewMouseLeftButtonDown;
            view = new ListCollectionView(Common.closedPositionSummary);
            view.SortDescriptions.Add(new SortDescription("AccountName", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Symbol", ListSortDirection.Ascending));
            this.myDataGrid.ItemsSource = view;


            // Only the three names handled in OnFrameworkMessageEx are registered; the
            // detail-panel name is sent from this control, not received.
            Func.RegisterMessage(this, "OrderManager_RefreshClosedPositionData", false);
            Func.RegisterMessage(this, "OrderManager_RefreshData", false);
            Func.RegisterMessage(this, "OrderManager_SetFilter", false);
        }
        private void myDataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The hit test uses the press point relative to myDataGrid, and its result is kept
            // until the next press so that the button-up handler toggles the row that was pressed.
            this.rowobj_temp = TreeHelper.TryFindFromPoint<DataGridRow>((UIElement)sender, e.GetPosition(this.myDataGrid));
        }
        private void myDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The data comes from SelectedItem while the row to expand comes from rowobj_temp,
                // so the details shown belong to the selected item.
                if (myDataGrid.SelectedItem is ClosedPositionData)
                {
                    ClosedPositionData data = myDataGrid.SelectedItem as ClosedPositionData;
                    if (rowobj_temp == null)
                        return;
                    // With showDetailType 0 the details open inline under the row; any other value
                    // hands the data to a detail panel listening under this groupID.
                    if (showDetailType == 0)
                    {
                        // Collapsing only hides the details and leaves data.DetailData as it was;
                        // every expand builds it again below.
                        if (rowobj_temp.DetailsVisibility == System.Windows.Visibility.Visible)
                            rowobj_temp.DetailsVisibility = System.Windows.Visibility.Collapsed;
                        else
                        {
                            rowobj_temp.DetailsVisibility = System.Windows.Visibility.Visible;
                            // The matches are gathered on a worker thread, while each Add is
                            // posted back to the UI thread, since the observable collection is
                            // bound to the row's details. Each expand binds a new collection, so
                            // adds still queued for an earlier expand go to the old one and
                            // repeated expands don't duplicate the closings. The closings are
                            // copied here on the UI thread, which is where they are changed.
                            ObservableCollection<ClosedPositionData> details = data.DetailData = new ObservableCollection<ClosedPositionData>();
                            List<ClosedPositionData> closings = Common.closedPositionDatas.ToList();
                            new Thread(() =>
                            {
                                try
                                {
                                    // Closings match a summary only when BrokerID, Account and
                                    // Symbol are all equal; a summary with no closings leaves the
                                    // details empty.
                                    foreach (ClosedPositionData data_detail in closings)
                                    {
                                        if (data_detail.BrokerID == data.BrokerID && data_detail.Account == data.Account && data_detail.Symbol == data.Symbol)
                                        {
                                            // ContextIdle ranks below input and rendering, so a
                                            // long list of closings fills in gradually without
                                            // blocking the UI.
                                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(() =>
                                            {
                                                details.Add(data_detail);
                                            }));
                                        }
                                    }
                                }
                                catch (Exception ee)
                                {
                                    // The exception is logged inside the worker, since an
                                    // exception escaping a thread's delegate would end the
                                    // process.
                                    Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
                                }
                            }).Start();
                        }
                    }
                    else
                    {
                        // Appending groupID to the message name routes the data to the detail
                        // panel of this group only.
                        Func.SendMessage(this, MessageType.DATA, data, "OrderManager_ShowClosedPositionDetail" + groupID);//open detail panel
                    }
                }
                
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        private void myDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up the visual tree from the clicked element to the nearest cell or column
                // header; a right-click on neither, such as on a scrollbar, leaves
                // frozenColumnIndex unchanged.
                DependencyObject obj = (DependencyObject)e.OriginalSource;
                while (obj != null && !(obj is DataGridCell) && !(obj is DataGridColumnHeader))
                    obj = VisualTreeHelper.GetParent(obj);
                if (obj == null)
                    return;
                // Both branches store the display index, not the position in Columns, because
                // FrozenColumnCount counts columns in display order.
                if (obj is DataGridColumnHeader)
                {
                    DataGridColumnHeader columnHeader = obj as DataGridColumnHeader;
                    this.frozenColumnIndex = columnHeader.DisplayIndex;
                }
                else if (obj is DataGridCell)
                {
                    DataGridCell cell = obj as DataGridCell;
                    this.frozenColumnIndex = cell.Column.DisplayIndex;
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        private void myDataGrid_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            // Saving on every move makes a header drag persist at once; setting DisplayIndex in
            // RestoreColumnSetting also raises this event, so restoring writes the settings back
            // too.
            this.SaveColumnSetting();
        }
        void ClosedPosition_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // TargetSymbolList holds comma-separated symbols; an empty value means no
                    // list, which SetFilter treats the same as null.
                    string target_symbol = Func.GetAppCommonProperty("TargetSymbolList", "").ToString();
                    if (target_symbol == "")
                    {
                        SetFilter(null);
                    }
                    else
                    {
                        // Entries are kept exactly as split, without trimming, and must equal the
                        // symbol prefixes that the filter builds.
                        List<string> list_symbol = target_symbol.Split(',').ToList();
                        SetFilter(list_symbol);
                    }

                    //column visible
                    try
                    {
                        // Tag holds comma-separated positions in Columns to show; for example
                        // "0,2" shows columns 0 and 2 and collapses every other column. With no
                        // Tag, visibility is left to the XAML and the stored setting.
                        if (Tag != null)
                        {
                            string tag_str = Tag.ToString();
                            string[] visible_columns = tag_str.Split(',');
                            for (int i = 0; i < this.myDataGrid.Columns.Count; i++)
                            {
                                if (visible_columns.Contains(i.ToString()))
                                {
                                    this.myDataGrid.Columns[i].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.myDataGrid.Columns[i].Visibility = Visibility.Collapsed;
                                }
                            }
                        }

                        // The menu is built once; myDataGrid_ContextMenuOpening updates its first
                        // item each time it opens.
                        this.myDataGrid.ContextMenu = this.CreateContentMenu();
                        this.myDataGrid.ContextMenuOpening += myDataGrid_ContextMenuOpening;

                        // Restored after the Tag pass, so stored visibility wins over the Tag for
                        // each text column that the stored list covers.
                        this.RestoreColumnSetting();
                    }
                    catch (Exception ee)
                    {
                        Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
                    }
                }

                // Runs on every load, so the rows are filtered again when the control is shown
                // again.
                if (view != null)
                {
                    view.Refresh();
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        /// <summary>
        /// The assignment goes through the dispatcher, so the view is filtered again on the UI
        /// thread even when the caller is not on it. The closure captures list_symbol and keeps it
        /// in force until the next call.
        /// </summary>
        private void SetFilter(List<string> list_symbol = null)
        {
            if (view != null)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        // A row must first have its BrokerID-Account key in this group's shown
                        // accounts. ToggleButtons.productType is read each time the filter runs: 0
                        // keeps every row, 1 keeps symbols containing "TC.S." and 2 keeps symbols
                        // containing "TC.F.", so a change of type takes effect at the next
                        // refresh.
                        view.Filter = (item) =>
                        {
                            if (item is ClosedPositionData)
                            {
                                ClosedPositionData data = item as ClosedPositionData;
                                // A groupID with no entry in the dictionary hides every row.
                                if (Common.dict_groupID_showAcc.ContainsKey(groupID) && Common.dict_groupID_showAcc[groupID].Contains(data.BrokerID + "-" + data.Account))//確認有在target
                                {
                                    if (ToggleButtons.productType == 0)//all
                                    {
                                        return true;
                                    }
                                    else if (ToggleButtons.productType == 1)//security 
                                    {
                                        if (data.Symbol.Contains("TC.S."))
                                            return true;
                                    }
                                    else if (ToggleButtons.productType == 2)//future 
                                    {
                                        if (data.Symbol.Contains("TC.F."))
                                            return true;
                                    }
                                    else//option or security for order/position
                                    {
                                        // Without a symbol list, type 3 keeps symbols containing
                                        // "TC.O." or "TC.F.", and type 4 or higher keeps nothing.
                                        if (list_symbol == null || list_symbol.Count == 0)
                                        {
                                            if (ToggleButtons.productType == 3 && (data.Symbol.Contains("TC.O.") || data.Symbol.Contains("TC.F.")))
                                            {
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            // With a list, the symbol is cut to its first four and
                                            // first three dot-separated parts; "TC.F.TWF.FITX.HOT"
                                            // gives "TC.F.TWF.FITX" and "TC.F.TWF", and the row
                                            // passes if the list holds either. A symbol with fewer
                                            // than four parts is dropped.
                                            string[] symbol_array = data.Symbol.Split('.');
                                            if (symbol_array.Length >= 4)//確認有符合選擇的商品 TC.F.TWF.FITX.HOT
                                            {
                                                string symbol = string.Format("{0}.{1}.{2}.{3}", symbol_array[0], symbol_array[1], symbol_array[2], symbol_array[3]);
                                                string symbol2 = string.Format("{0}.{1}.{2}", symbol_array[0], symbol_array[1], symbol_array[2]);
                                                // Type 3 also keeps any option even if it is not
                                                // listed, type 4 keeps only listed symbols, and
                                                // higher types fall through to false.
                                                if (ToggleButtons.productType == 3)//Option Position: 選擇權或是在list裡的商品
                                                {
                                                    if (data.Symbol.Contains("TC.O.") || list_symbol.Contains(symbol) || list_symbol.Contains(symbol2))
                                                    {
                                                        return true;
                                                    }
                                                }
                                                else if (ToggleButtons.productType == 4)//Security&Future Position
                                                {
                                                    if (list_symbol.Contains(symbol) || list_symbol.Contains(symbol2))
                                                    {
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            // Reached by items that are not ClosedPositionData, by accounts
                            // outside the group, and by every case above that does not match.
                            return false;
                        };
                    }
                    catch (Exception ee)
                    {
                        Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
                    }
                }));
            }
        }

        #region setting menu

        /// <summary>
        /// Builds three items whose Tag selects the action in subitem_Click: 1 freeze, 2 column
        /// setting, 3 CSV export. The freeze item must stay first, because
        /// myDataGrid_ContextMenuOpening finds it at Items[0]. On failure the error is logged and
        /// the items built so far are returned.
        /// </summary>
        public ContextMenu CreateContentMenu()
        {
            ContextMenu contentMenu = new ContextMenu();
            try
            {
                MenuItem menuItem = new MenuItem();
                menuItem.Header = Func.GetResource("TradeReport.k60", "").ToString();
                menuItem.Tag = 1;
                menuItem.FontSize = 14;
                menuItem.Click += subitem_Click;
                Image image = new Image();
                image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/column_lock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                image.Height = 18;
                image.Width = 18;
                menuItem.Icon = image;
                contentMenu.Items.Add(menuItem);

                menuItem = new MenuItem();
                menuItem.Header = Func.GetResource("ColumnSettingWindow.k0100", "Column Setting").ToString();
                menuItem.Tag = 2;
                menuItem.FontSize = 14;
                menuItem.Click += subitem_Click;
                image = new Image();
                image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/tool.png", System.Drawing.Imaging.ImageFormat.Png, true);
                image.Height = 18;
                image.Width = 18;
                menuItem.Icon = image;
                contentMenu.Items.Add(menuItem);

                MenuItem menuItem3 = new MenuItem();
                menuItem3.Header = Func.GetResource("TradeReport.k62", "Column Setting").ToString();
                menuItem3.Tag = 3;
                menuItem3.FontSize = 14;
                menuItem3.Click += subitem_Click;
                image = new Image();
                image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/csv.png", System.Drawing.Imaging.ImageFormat.Png, true);
                image.Height = 18;
                image.Width = 18;
                menuItem3.Icon = image;
                contentMenu.Items.Add(menuItem3);
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
            return contentMenu;
        }

        void subitem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                // Tag is parsed back from its string form, so each menu item must carry an integer
                // Tag.
                switch (int.Parse(menuItem.Tag.ToString()))
                {
                    case 1:
                        // With columns already frozen, the item releases them: the index is reset
                        // to -1 and the count becomes 0. Otherwise the count is the right-clicked
                        // display index plus one; a right-click on display index 2 freezes 3
                        // columns, and with no right-click the count is -1 + 1 = 0.
                        if (this.myDataGrid.FrozenColumnCount > 0)
                        {
                            this.frozenColumnIndex = -1;
                        }

                        this.myDataGrid.FrozenColumnCount = this.frozenColumnIndex + 1;

                        // Stored under the key the constructor reads, then broadcast under the
                        // same name for any listener.
                        Func.SetAppCommonProperty("OrderManager_ClosedPositionFrozenColumn", this.myDataGrid.FrozenColumnCount.ToString(), false, null);
                        Func.SendMessage(this, MessageType.DATA, this.myDataGrid.FrozenColumnCount, "OrderManager_ClosedPositionFrozenColumn");
                        break;
                    case 2:
                        this.ShowSettingWindow();
                        break;
                    case 3:
                        Common.ExportCsv(this.myDataGrid, Func.GetResource("OrderManagerPage.k10", "Closed Positions").ToString(), 2);
                        break;
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }

        private void ShowSettingWindow()
        {
            try
            {
                // The window receives this control, and ShowDialog blocks until the user closes
                // it.
                ColumnSettingWindow colSettingWindow = new ColumnSettingWindow(this);
                colSettingWindow.ShowDialog();
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }

        void myDataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                DataGrid dg = sender as DataGrid;
                if (dg != null)
                {
                    // The first item's label and icon are switched to match what subitem_Click
                    // case 1 will do: release when columns are frozen, freeze otherwise.
                    if (myDataGrid.FrozenColumnCount > 0)
                    {
                        MenuItem menuItem = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        menuItem.Header = Func.GetResource("TradeReport.k61", "Release Column").ToString();
                        Image image = new Image();
                        image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/column_unlock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                        image.Height = 18;
                        image.Width = 18;
                        menuItem.Icon = image;
                    }
                    else
                    {
                        MenuItem menuItem = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        menuItem.Header = Func.GetResource("TradeReport.k60", "Freeze Column").ToString();
                        Image image = new Image();
                        image.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/column_lock.png", System.Drawing.Imaging.ImageFormat.Png, true);
                        image.Height = 18;
                        image.Width = 18;
                        menuItem.Icon = image;
                    }
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }

        /// <summary>
        /// Matches each text column to ColumnSettingWindow.colDatas by header text, and the first
        /// match wins; a column with an empty header matches the entry named by the "Quote.k19"
        /// resource. Template columns and unmatched columns keep their visibility, and the result
        /// is saved.
        /// </summary>
        public void ModifyColumnSetting()
        {
            try
            {
                foreach (object column in this.myDataGrid.Columns)
                {
                    DataGridTextColumn col = column as DataGridTextColumn;
                    if (col != null)
                    {
                        foreach (ColumnData data in ColumnSettingWindow.colDatas)
                        {
                            if (col.Header.ToString() == data.Name)
                            {
                                col.Visibility = data.Check ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                            else if (col.Header.ToString() == "" && data.Name == Func.GetResource("Quote.k19", "K-Bar").ToString())
                            {
                                col.Visibility = data.Check ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                        }
                    }
                }

                SaveColumnSetting();
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        private void SaveColumnSetting()
        {
            try
            {
                // Two parallel lists in Columns order with one entry per text or template column;
                // three columns with the middle one hidden and the first two swapped give "1,0,1"
                // and "1,0,2". Columns of other types are skipped and get no entry.
                List<int> visible = new List<int>();
                List<int> index = new List<int>();
                foreach (object column in this.myDataGrid.Columns)
                {
                    DataGridTextColumn col = column as DataGridTextColumn;
                    if (col != null)
                    {
                        visible.Add(col.Visibility == Visibility.Visible ? 1 : 0);
                        index.Add(col.DisplayIndex);
                    }
                    else
                    {
                        DataGridTemplateColumn temp_col = column as DataGridTemplateColumn;
                        if (temp_col != null)
                        {
                            visible.Add(temp_col.Visibility == Visibility.Visible ? 1 : 0);
                            index.Add(temp_col.DisplayIndex);
                        }
                    }
                }
                Func.SetAppCommonProperty("OrderManager_ClosedPositionColumnVisible", string.Join(",", visible.ToArray()), false, null);
                Func.SetAppCommonProperty("OrderManager_ClosedPositionColumnIndex", string.Join(",", index.ToArray()), false, null);
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        /// <summary>
        /// Reads back the two lists written by SaveColumnSetting. Visibility is applied by position
        /// in Columns and only to text columns, and display order is applied afterwards.
        /// </summary>
        private void RestoreColumnSetting()
        {
            try
            {
                string visibilities = Func.GetAppCommonProperty("OrderManager_ClosedPositionColumnVisible", "").ToString();
                string indexes = Func.GetAppCommonProperty("OrderManager_ClosedPositionColumnIndex", "").ToString();
                if (visibilities != "")
                {
                    string[] visibilitiesString = visibilities.Split(',');

                    List<string> tempVisibilities = new List<string>(visibilitiesString);
                    // When the grid has more columns than were stored, each extra column is given
                    // "0" and a display index after the stored ones; with 3 stored entries and 5
                    // columns, visibilities gain "0","0" and indexes gain ",3,4", so the new
                    // columns start hidden at the end.
                    if (tempVisibilities.Count < myDataGrid.Columns.Count)
                    {
                        for (int i = 1; i <= (myDataGrid.Columns.Count - visibilitiesString.Length); i++)
                        {
                            tempVisibilities.Add("0");
                            indexes += "," + (visibilitiesString.Length - 1 + i);
                        }
                    }

                    foreach (object column in this.myDataGrid.Columns)
                    {
                        DataGridTextColumn col = column as DataGridTextColumn;
                        if (col != null)
                        {
                            // Looks up the position in Columns, not the display index, because the
                            // stored lists are in Columns order.
                            int index = myDataGrid.Columns.IndexOf(col);
                            if (tempVisibilities.Count > index)
                            {
                                if (tempVisibilities[index] == "0")
                                    col.Visibility = Visibility.Collapsed;
                                else
                                    col.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }

                if (indexes != "")
                {
                    // The stored list gives the display index of each column; inverting it gives
                    // the column at each display position. "1,0,2" gives tempIndex [1,0,2], so
                    // column 1 gets display index 0, column 0 gets 1 and column 2 gets 2, assigned
                    // in ascending display order.
                    string[] indexestring = indexes.Split(',');
                    int[] tempIndex = new int[indexestring.Length];
                    for (int i = 0; i < indexestring.Length; i++)
                    {
                        tempIndex[int.Parse(indexestring[i])] = i;
                    }
                    for (int i = 0; i < tempIndex.Length; i++)
                    {
                        // Entries naming a column beyond Columns.Count are skipped.
                        if (myDataGrid.Columns.Count > tempIndex[i])
                            myDataGrid.Columns[tempIndex[i]].DisplayIndex = i;
                    }
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }

        #endregion

        #region OnFrameworkMessageEx
        /// <summary>
        /// Both refresh names refresh the view. With groupID set, only messages whose MsgData
        /// equals groupID apply; with groupID empty, every refresh message applies whatever its
        /// data. OrderManager_SetFilter carries a comma-separated symbol list, where an empty
        /// string leaves only the account and product-type filtering; a null MsgData makes ToString
        /// throw, which the catch logs.
        /// </summary>
        public void OnFrameworkMessageEx(object sender, MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                if (Group.ToString() == "OrderManager_RefreshClosedPositionData" || Group.ToString() == "OrderManager_RefreshData")
                {
                    if (groupID != "")
                    {
                        if (MsgData == null || MsgData.ToString() == "")
                            return;

                        string id = MsgData.ToString();
                        if (id != groupID)
                            return;
                    }

                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                else if (Group.ToString() == "OrderManager_SetFilter")
                {
                    string target_symbol = MsgData.ToString();
                    if (target_symbol == "")
                    {
                        SetFilter(null);
                    }
                    else
                    {
                        List<string> list_symbol = target_symbol.Split(',').ToList();
                        SetFilter(list_symbol);
                    }
                }
            }
            catch (Exception ee)
            {
                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
            }
        }
        #endregion
    }
}
