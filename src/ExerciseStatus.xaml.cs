/*
 * Shows the shared exercise records in a sorted, filtered grid and lets the user freeze, hide,
 * reorder and export its columns, or cancel an exercise entry. The constructor wraps
 * Common.exerciseDatas in a ListCollectionView and registers for framework messages.
 * OnFrameworkMessageEx and the first Loaded event both feed SetFilter, which installs one
 * predicate combining account group, list type, product type and symbol list. The radio buttons
 * and refresh messages only call view.Refresh, so the same predicate is re-run against the current
 * listType and productType. Column visibility and display order are saved to application
 * properties on every change and restored once on first load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using CommonControl;
using I4Framework;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.Threading;
using TCoreService;

namespace Order
{
    /// <summary>
    /// ExerciseStatus.xaml 的互動邏輯
    /// </summary>
    public partial class ExerciseStatus : UserControl
    {
        /// <summary>
        /// Sorted, filtered wrapper over the shared Common.exerciseDatas collection; the grid binds
        /// to this view, never to the collection directly.
        /// </summary>
        private ListCollectionView view;
        /// <summary>
        /// Guards the one-time setup in ExerciseStatus_Loaded, since WPF raises Loaded again each
        /// time the control re-enters the visual tree.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Key into Common.dict_groupID_showAcc; the filter shows no rows while this key is absent
        /// from that dictionary.
        /// </summary>
        public string groupID = "";
        /// <summary>
        /// Set from the checked radio button's Tag: 0 shows every record, 1 shows only records with
        /// a non-empty ExecOrderSysID.
        /// </summary>
        private int listType = 0;
        /// <summary>
        /// Display index of the column last right-clicked; -1 means none, which makes a freeze
        /// request set FrozenColumnCount to 0.
        /// </summary>
        private int frozenColumnIndex = -1;
        public ExerciseStatus()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ExerciseStatus_Loaded);
            myDataGrid.ColumnDisplayIndexChanged += new EventHandler<DataGridColumnEventArgs>(myDataGrid_ColumnDisplayIndexChanged);
            // The stored count must parse as an integer or the constructor throws; a missing
            // property falls back to "0", meaning no frozen columns.
            int FrozenColumnCount = int.Parse(Func.GetAppCommonProperty("OrderManager_ExerciseFrozenColumn", "0").ToString());
            myDataGrid.FrozenColumnCount = FrozenColumnCount;
            myDataGrid.MouseRightButtonUp += new MouseButtonEventHandler(myDataGrid_MouseRightButtonUp);
            radioBtn0.Click += new RoutedEventHandler(radioBtn_Click);
            radioBtn1.Click += new RoutedEventHandler(radioBtn_Click);

            // Sorted by account name, then newest date first, then newest time first within a
            // date.
            view = new ListCollectionView(Common.exerciseDatas);
            view.SortDescriptions.Add(new SortDescription("AccountName", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("InsertDate", ListSortDirection.Descending));
            view.SortDescriptions.Add(new SortDescription("InsertTime", ListSortDirection.Descending));
            myDataGrid.ItemsSource = view;

            // These three groups are the only messages handled in OnFrameworkMessageEx.
            Func.RegisterMessage(this, "OrderManager_SetFilter");
            Func.RegisterMessage(this, "TCoreAPI_OnSymbolLookupUpdate");
            Func.RegisterMessage(this, "OrderManager_RefreshExerciseData");
        }

        private void myDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up the visual tree from the clicked element until it finds a cell or a
                // column header; clicks on anything else leave frozenColumnIndex unchanged.
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                while ((dep != null) && !(dep is DataGridCell) && !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }
                if (dep == null)
                {
                    return;
                }
                else
                {
                    // Uses DisplayIndex, not the column's position in Columns, because freezing
                    // counts columns in their on-screen order.
                    if (dep is System.Windows.Controls.Primitives.DataGridColumnHeader)
                    {
                        var datadridrow = dep as System.Windows.Controls.Primitives.DataGridColumnHeader;
                        frozenColumnIndex = datadridrow.DisplayIndex;
                    }
                    else if (dep is DataGridCell)
                    {
                        var currentColumn = dep as DataGridCell;
                        frozenColumnIndex = currentColumn.Column.DisplayIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void radioBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton btn = sender as RadioButton;
                if (btn != null)
                {
                    if (btn.IsChecked == true)
                    {
                        // The Tag must parse as an integer; the existing filter reads listType
                        // when evaluated, so a Refresh is enough to apply it.
                        listType = int.Parse(btn.Tag.ToString());
                        if (view != null)
                        {
                            view.Refresh();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void ExerciseStatus_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isFirstLoad == true)
                {
                    isFirstLoad = false;
                    // A comma-separated list of symbol prefixes; an empty value leaves the symbol
                    // list null, so products are filtered by productType alone.
                    string list_symbol_str = Func.GetAppCommonProperty("TargetSymbolList", "").ToString();
                    if (list_symbol_str == "")
                    {
                        SetFilter();
                    }
                    else
                    {
                        List<string> list_symbol = list_symbol_str.Split(',').ToList();
                        SetFilter(list_symbol);
                    }

                    try
                    {
                        // A Tag such as "0,2,5" shows only columns 0, 2 and 5 by their position in
                        // Columns and collapses the rest. RestoreColumnSetting runs after this and
                        // can override text-column visibility with the saved values.
                        if (this.Tag != null)
                        {
                            string Tag = this.Tag.ToString();
                            string[] TagArray = Tag.Split(',');
                            for (int i = 0; i < myDataGrid.Columns.Count; i++)
                            {
                                if (TagArray.Contains(i.ToString()))
                                {
                                    myDataGrid.Columns[i].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    myDataGrid.Columns[i].Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                        // The menu is built before its opening handler is attached; that handler
                        // relabels Items[0], so the freeze entry must stay first.
                        myDataGrid.ContextMenu = CreateContentMenu();
                        myDataGrid.ContextMenuOpening += new ContextMenuEventHandler(myDataGrid_ContextMenuOpening);
                        RestoreColumnSetting();
                    }
                    catch (Exception ex)
                    {
                        Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                    }
                }
                // Runs on every Loaded, so rows changed while the control was off-screen are
                // re-filtered and re-sorted.
                if (view != null)
                {
                    view.Refresh();
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void myDataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                DataGrid dg = sender as DataGrid;
                if (dg != null)
                {
                    // The first menu entry toggles: with any columns frozen it offers Release and
                    // the unlock icon, otherwise Freeze and the lock icon. subitem_Click makes the
                    // matching choice using the same FrozenColumnCount test.
                    if (myDataGrid.FrozenColumnCount > 0)
                    {
                        MenuItem subItem = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        subItem.Header = Func.GetResource("TradeReport.k61", "Release Column").ToString();

                        var img_Freeze = new System.Windows.Controls.Image();
                        img_Freeze.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + @"Images/column_unlock.png", ImageFormat.Png, true);
                        img_Freeze.Height = 18;
                        img_Freeze.Width = 18;
                        subItem.Icon = img_Freeze;
                    }
                    else
                    {
                        MenuItem subItem = (MenuItem)myDataGrid.ContextMenu.Items[0];
                        subItem.Header = Func.GetResource("TradeReport.k60", "Freeze Column").ToString();

                        var img_Freeze = new System.Windows.Controls.Image();
                        img_Freeze.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + @"Images/column_lock.png", ImageFormat.Png, true);
                        img_Freeze.Height = 18;
                        img_Freeze.Width = 18;
                        subItem.Icon = img_Freeze;
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        public ContextMenu CreateContentMenu()
        {
            // Each entry's Tag (1, 2, 3) selects the branch in subitem_Click; an exception while
            // building returns whatever entries were added so far.
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                //凍結欄位
                MenuItem subItem = new MenuItem();
                subItem.Header = Func.GetResource("TradeReport.k60", "").ToString();
                subItem.Tag = 1;
                subItem.FontSize = 14;
                subItem.Click += new RoutedEventHandler(subitem_Click);

                var img_Freeze = new System.Windows.Controls.Image();
                img_Freeze.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + @"Images/column_lock.png", ImageFormat.Png, true);
                img_Freeze.Height = 18;
                img_Freeze.Width = 18;
                subItem.Icon = img_Freeze;
                contextMenu.Items.Add(subItem);

                //欄位設定
                subItem = new MenuItem();
                subItem.Header = Func.GetResource("ColumnSettingWindow.k0100", "Column Setting").ToString();
                subItem.Tag = 2;
                subItem.FontSize = 14;
                subItem.Click += new RoutedEventHandler(subitem_Click);

                img_Freeze = new System.Windows.Controls.Image();
                img_Freeze.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + @"Images/tool.png", ImageFormat.Png, true);
                img_Freeze.Height = 18;
                img_Freeze.Width = 18;
                subItem.Icon = img_Freeze;
                contextMenu.Items.Add(subItem);

                //匯出CSV
                subItem = new MenuItem();
                subItem.Header = Func.GetResource("TradeReport.k62", "Column Setting").ToString();
                subItem.Tag = 3;
                subItem.FontSize = 14;
                subItem.Click += new RoutedEventHandler(subitem_Click);

                img_Freeze = new System.Windows.Controls.Image();
                img_Freeze.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + @"Images/csv.png", ImageFormat.Png, true);
                img_Freeze.Height = 18;
                img_Freeze.Width = 18;
                subItem.Icon = img_Freeze;
                contextMenu.Items.Add(subItem);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return contextMenu;
        }
        private void subitem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem btn = sender as MenuItem;
                // The Tag must parse as an integer; tags other than 1, 2 and 3 do nothing.
                switch (int.Parse(btn.Tag.ToString()))
                {
                    case 1:
                        // Freezing with columns already frozen releases them: the index resets to
                        // -1, giving a count of 0. Otherwise a right-click on the column at
                        // display index 2 freezes the first 3 columns.
                        if (myDataGrid.FrozenColumnCount > 0)
                        {
                            frozenColumnIndex = -1;
                        }
                        myDataGrid.FrozenColumnCount = frozenColumnIndex + 1;
                        // The new count is saved for the next start and broadcast as a user
                        // program event under the same name.
                        Func.SetAppCommonProperty("OrderManager_ExerciseFrozenColumn", myDataGrid.FrozenColumnCount.ToString());
                        Func.SendMessage(this, Define.MessageType.USER_PROGRAM_EVENT, myDataGrid.FrozenColumnCount, "OrderManager_ExerciseFrozenColumn");
                        break;
                    case 2:
                        //欄位設定
                        ShowSettingWindow();
                        break;
                    case 3:
                        // Hands the grid to the shared CSV exporter with a localized title.
                        Common.ExportCsv(myDataGrid, Func.GetResource("TradeReport.k624", "Exercise Status").ToString(),2);
                        break;
                }

            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void ShowSettingWindow()
        {
            try
            {
                // The window receives this control; the call blocks until the dialog closes.
                ColumnSettingWindow colWindow = new ColumnSettingWindow(this);
                colWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        public void ModifyColumnSetting() //實現UI欄位設定
        {
            try
            {
                // Each text column is matched against ColumnSettingWindow.colDatas by header text;
                // the first match sets its visibility. A text column with an empty header is
                // matched to the entry whose name equals the localized K-Bar label. Template
                // columns are not touched here.
                foreach (var col in myDataGrid.Columns)
                {
                    DataGridTextColumn _col = col as DataGridTextColumn;
                    if (_col != null)
                    {
                        foreach (var colData in ColumnSettingWindow.colDatas)
                        {
                            if (_col.Header.ToString() == colData.Name)
                            {
                                _col.Visibility = colData.Check == true ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                            else if (_col.Header.ToString() == "" && colData.Name == Func.GetResource("Quote.k19", "K-Bar").ToString())
                            {
                                _col.Visibility = colData.Check == true ? Visibility.Visible : Visibility.Collapsed;
                                break;
                            }
                        }
                    }
                }
                // Saving afterwards keeps the stored visibility in step with the dialog's choices.
                SaveColumnSetting();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #region OnFrameworkMessageEx
        public void OnFrameworkMessageEx(object sender, Define.MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                // Group names a message registered in the constructor; any other group is ignored.
                if (Group.ToString() == "OrderManager_RefreshExerciseData")
                {
                    if (view != null)
                    {
                        view.Refresh();
                    }
                }
                else if (Group.ToString() == "TCoreAPI_OnSymbolLookupUpdate")
                {
                    // Fills in product names only where still empty, using the quote API once
                    // symbol lookup data has arrived. Names already set are left alone.
                    foreach (var item in Common.exerciseDatas)
                    {
                        if (item.ProductName == "")
                        {
                            item.ProductName = ConnectChecker.QuoteAPI.GetSymbolName(item.Symbol);
                        }
                    }
                }
                else if (Group.ToString() == "OrderManager_SetFilter")
                {
                    // The payload uses the same comma-separated format as the TargetSymbolList
                    // property; an empty string clears the symbol list.
                    string list_symbol_str = MsgData.ToString();
                    if (list_symbol_str == "")
                    {
                        SetFilter();
                    }
                    else
                    {
                        List<string> list_symbol = list_symbol_str.Split(',').ToList();
                        SetFilter(list_symbol);
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void SetFilter(List<string> list_symbol = null)
        {
            if (view != null)
            {
                // The filter is assigned on the UI thread and asynchronously, since the view
                // belongs to the grid. Setting Filter makes the view re-evaluate every item.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            // The predicate captures list_symbol but reads groupID, listType and
                            // ToggleButtons.productType each time it runs. A record passes only if
                            // its "BrokerID-Account" is in the group's account list and it meets
                            // the list-type test. It must also pass the product test: type 0
                            // accepts everything, 1 needs "TC.S." and 2 needs "TC.F." in the
                            // symbol. Types 3 and 4 fall through to the symbol-list checks below.
                            view.Filter = (item) =>
                            {
                                ExerciseData data = item as ExerciseData;
                                if (data != null)
                                {
                                    if (Common.dict_groupID_showAcc.ContainsKey(groupID))
                                    {
                                        if (Common.dict_groupID_showAcc[groupID].Contains(data.BrokerID + "-" + data.Account))
                                        {
                                            bool ltRes = true;
                                            if (listType == 0)
                                            {
                                                ltRes = true;
                                            }
                                            else if (listType == 1)
                                            {
                                                if (data.ExecOrderSysID != "")
                                                {
                                                    ltRes = true;
                                                }
                                                else
                                                {
                                                    ltRes = false;
                                                }
                                            }

                                            if (ToggleButtons.productType == 0)
                                            {
                                                return ltRes;
                                            }
                                            else if (ToggleButtons.productType == 1 && data.Symbol.Contains("TC.S."))
                                            {
                                                return ltRes;
                                            }
                                            else if (ToggleButtons.productType == 2 && data.Symbol.Contains("TC.F."))
                                            {
                                                return ltRes;
                                            }
                                            else
                                            {
                                                // Without a symbol list, type 3 accepts symbols
                                                // containing "TC.O." or "TC.F.", and type 4 accepts
                                                // nothing.
                                                if (list_symbol == null || list_symbol.Count == 0)
                                                {
                                                    if (ToggleButtons.productType == 3 && (data.Symbol.Contains("TC.O.") || data.Symbol.Contains("TC.F.")))
                                                    {
                                                        return ltRes;
                                                    }
                                                }
                                                else
                                                {
                                                    // With a list, the symbol is cut to its first four
                                                    // and first three dot-separated parts. For example
                                                    // "A.B.C.D.E" gives "A.B.C.D" and "A.B.C", and
                                                    // either may match an entry. Symbols with fewer than
                                                    // four parts are rejected.
                                                    string[] symbol_array = data.Symbol.Split('.');
                                                    if (symbol_array.Length >= 4)
                                                    {
                                                        string symbol_1 = string.Format("{0}.{1}.{2}.{3}", symbol_array[0], symbol_array[1], symbol_array[2], symbol_array[3]);
                                                        string symbol_2 = string.Format("{0}.{1}.{2}", symbol_array[0], symbol_array[1], symbol_array[2]);
                                                        // Type 3 also accepts any "TC.O." symbol regardless
                                                        // of the list, while type 4 needs a list match.
                                                        if (ToggleButtons.productType == 3)
                                                        {
                                                            if (data.Symbol.Contains("TC.O.") || list_symbol.Contains(symbol_1) || list_symbol.Contains(symbol_2))
                                                            {
                                                                return ltRes;
                                                            }
                                                        }
                                                        else if (ToggleButtons.productType == 4)
                                                        {
                                                            if (list_symbol.Contains(symbol_1) || list_symbol.Contains(symbol_2))
                                                            {
                                                                return ltRes;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                                // Reached when no product rule matched, so the record is hidden.
                                return false;
                            };
                        }
                        catch (Exception ex)
                        {
                            Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }));
            }
        }
        #endregion
        #region 欄位設定
        private void myDataGrid_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            // Any drag-reorder of columns is persisted immediately.
            SaveColumnSetting();
        }
        private void SaveColumnSetting()
        {
            try
            {
                List<int> visList = new List<int>();
                List<int> indexList = new List<int>();
                // Only text and template columns are recorded, in Columns order. Each gets a 1 or
                // 0 for visibility and its current DisplayIndex. RestoreColumnSetting reads these
                // lists by position, so positions line up with Columns only when every column is
                // one of these two types.
                foreach (var col in myDataGrid.Columns)
                {
                    DataGridTextColumn _col = col as DataGridTextColumn;
                    if (_col != null)
                    {
                        visList.Add(_col.Visibility == Visibility.Visible ? 1 : 0);
                        indexList.Add(_col.DisplayIndex);
                    }
                    else
                    {
                        DataGridTemplateColumn _Tcol = col as DataGridTemplateColumn;
                        if (_Tcol != null)
                        {
                            visList.Add(_Tcol.Visibility == Visibility.Visible ? 1 : 0);
                            indexList.Add(_Tcol.DisplayIndex);
                        }
                    }
                }
                Func.SetAppCommonProperty("OrderManager_ExerciseColumnVisible", string.Join(",", visList.ToArray()));
                Func.SetAppCommonProperty("OrderManager_ExerciseColumnIndex", string.Join(",", indexList.ToArray()));
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        private void RestoreColumnSetting()
        {
            try
            {
                string visValue = Func.GetAppCommonProperty("OrderManager_ExerciseColumnVisible", "").ToString();
                string indexValue = Func.GetAppCommonProperty("OrderManager_ExerciseColumnIndex", "").ToString();

                // An empty stored value leaves visibility as set by the Tag or the XAML.
                if (visValue != "")
                {
                    string[] visValueArray = visValue.Split(',');

                    List<string> visList = new List<string>(visValueArray);
                    // When the grid has more columns than were saved, the extra ones are appended
                    // as hidden, each with its own position as its display index. For example, 3
                    // saved values and 5 columns add visibility "0,0" and indexes ",3,4".
                    if (visList.Count < myDataGrid.Columns.Count)
                    {

                        for (int i = 1; i <= myDataGrid.Columns.Count - visValueArray.Length; i++)
                        {
                            visList.Add("0");
                            indexValue = indexValue + "," + (visValueArray.Length - 1 + i);
                        }
                    }

                    // Only text columns take the stored visibility, looked up by their position in
                    // Columns.
                    foreach (var col in myDataGrid.Columns)
                    {
                        var _col = col as DataGridTextColumn;
                        if (_col != null)
                        {
                            int colIndex = myDataGrid.Columns.IndexOf(_col);
                            if (visList.Count > colIndex)
                            {
                                if (visList[colIndex] == "0")
                                {
                                    _col.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    _col.Visibility = Visibility.Visible;
                                }
                            }
                        }

                    }

                }
                if (indexValue != "")
                {
                    // The stored list gives each column's display index by column position, and is
                    // inverted into column-by-display-index. For example "2,0,1" gives index[2]=0,
                    // index[0]=1, index[1]=2. Applying these in display order puts column 1 first,
                    // column 2 second and column 0 third. Values must be integers below the list
                    // length, or an exception is logged and the rest is skipped.
                    string[] indexArray = indexValue.Split(',');
                    int[] index = new int[indexArray.Length];
                    for (int i = 0; i < indexArray.Length; i++)
                    {
                        index[int.Parse(indexArray[i])] = i;
                    }
                    for (int i = 0; i < index.Length; i++)
                    {
                        // Entries pointing past the grid's column count are skipped.
                        if (myDataGrid.Columns.Count > index[i])
                        {
                            myDataGrid.Columns[index[i]].DisplayIndex = i;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #endregion

        #region 取消指定
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked button's Tag must carry the row's ExerciseData.
                Button btn = sender as Button;
                ExerciseData data = btn.Tag as ExerciseData;
                // Sends an exercise request with ACTIONTYPE=3 and the record's ExecOrderSysID. The
                // account is given as "BrokerID:Account", not the dash form used by the filter.
                ToggleButtons.TradeAPI.GeneralQuery(0, "ExecEtfOptExercise", "SYMBOL=" + data.Symbol +"&VOLUME=" + data.Volume + "&ACTIONTYPE=3&ID=" + data.ExecOrderSysID, 1, data.BrokerID + ":" + data.Account);
                // Logs the symbol, volume, broker and account of the request just sent.
                Func.SystemLogger(Define.LogStatus.INFO, this, "TradeAPI.GeneralQuery ExecEtfOptExercise SYMBOL=" + data.Symbol + " VOLUME=" + data.Volume + " ACTIONTYPE=2"
                                                                    + "BrokerID=" + data.BrokerID +" Account=" + data.Account);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ERROR, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #endregion
    }
}
