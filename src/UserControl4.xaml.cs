using I4Framework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    /// 持倉UserControl: the positions of the shown accounts, with the exercise and close-all
    /// windows of each row.
    /// </summary>
    public partial class UserControl4 : UserControl
    {
        public string groupID = "";
        private int frozenColumnIndex = -1;
        private ListCollectionView view = null;
        private System.Threading.Timer reloadTimer = null;

        public UserControl4()
        {
            InitializeComponent();
            // ColumnSettingWindow offers this template column by the same resource text.
            column_exercise.Header = Func.GetResource("PositionReport.k43", "Exercise").ToString();
            // The saved count is applied as is. Default "0" freezes no column, and text that is
            // not a number throws here.
            myDataGrid.FrozenColumnCount = int.Parse(Func.GetAppCommonProperty("OrderManager_PositionFrozenColumn", "0").ToString());
            // Visibility flags in Columns order, as ModifyColumnSetting saves them.
            string[] visibles = Func.GetAppCommonProperty("OrderManager_PositionColumnVisible", "").ToString().Split(',');
            // Bounded by both lengths, so a saved list shorter or longer than Columns never
            // indexes past either.
            for (int i = 0; i < visibles.Length && i < myDataGrid.Columns.Count; i++)
            {
                // Only "0" hides a column. With no saved flags, or any other text, the column
                // keeps its XAML visibility.
                if (visibles[i] == "0")
                {
                    myDataGrid.Columns[i].Visibility = Visibility.Collapsed;
                }
            }

            // Rows that the last position reply did not contain have IsShow false. The others
            // show when their BrokerID-Account is in this group's shown list.
            view = new ListCollectionView(Common.positionDatas);
            // Rows group by account first, then by symbol within each account.
            view.SortDescriptions.Add(new SortDescription("ShowAccount", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Symbol", ListSortDirection.Ascending));
            view.Filter = delegate (object item)
            {
                PositionData data = item as PositionData;
                // groupID is read at each filter pass, so a change to it shows only after Refresh.
                // A group with no entry in the dictionary shows no rows.
                return data != null && data.IsShow && Common.dict_groupID_showAcc.ContainsKey(groupID) && Common.dict_groupID_showAcc[groupID].Contains(data.BrokerID + "-" + data.Account);
            };
            myDataGrid.ItemsSource = view;

            myDataGrid.ContextMenu = CreateContentMenu();
            myDataGrid.ContextMenuOpening += myDataGrid_ContextMenuOpening;
            myDataGrid.MouseRightButtonUp += myDataGrid_MouseRightButtonUp;
            btn_reload.Click += btn_reload_Click;

            // These names are the Group values OnFrameworkMessageEx switches on.
            Func.RegisterMessage(this, "OrderManager_RefreshPositionData");
            Func.RegisterMessage(this, "OrderManager_UpdatePosition");
            Func.RegisterMessage(this, "OrderManager_ReCalcPL");
            Func.RegisterMessage(this, "OrderManager_ShowLoadingPosition");
            Func.RegisterMessage(this, "OrderManager_PositionReloadOK");
            Func.RegisterMessage(this, "OrderManager_ShowQueryPositionFailMsgWindow");
        }

        public void OnFrameworkMessageEx(object sender, Define.MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                switch (Group.ToString())
                {
                    case "OrderManager_ShowLoadingPosition":
                        border_loading.Visibility = Visibility.Visible;
                        // Setting GifSource again restarts the animation at its first frame.
                        image_loading.GifSource = "pack://siteoforigin:,,,/" + Prop.AppDictionariesRPath + "Images/loading.gif";
                        break;
                    case "OrderManager_PositionReloadOK":
                        // The timer goes first, so a timeout callback already queued finds
                        // reloadTimer null and shows no dialog.
                        StopReloadTimer();
                        EndReload();
                        break;
                    case "OrderManager_ShowQueryPositionFailMsgWindow":
                        // MsgData carries a DialogType code as text. Text that is not a number
                        // ends in the catch below.
                        ShowQueryFailMessageWindow(int.Parse(MsgData.ToString()));
                        break;
                    case "OrderManager_ReCalcPL":
                        // The account's floating P/L, the DayPL of its shown rows, goes to its margin rows.
                        string key = MsgData.ToString();
                        decimal sum = 0;
                        foreach (PositionData data in Common.positionDatas)
                        {
                            decimal pl = 0;
                            // Rows whose DayPL does not parse are left out of the sum. For
                            // example, "100", "-30.5" and "n/a" give 69.5.
                            if (data.IsShow && data.BrokerID + "-" + data.Account == key && decimal.TryParse(data.DayPL, out pl))
                            {
                                sum += pl;
                            }
                        }
                        Func.SendMessage(this, Define.MSG_TYPE.StringData, new List<string> { key, sum.ToString() }, "ChangeAccountPositionPL");
                        // Rows' P/L may have changed, so filter and sort run again.
                        view.Refresh();
                        break;
                    default:
                        // OrderManager_RefreshPositionData and OrderManager_UpdatePosition: rows
                        // were added, shown or hidden.
                        view.Refresh();
                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        void btn_reload_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until EndReload, so a second click cannot replace a timer
            // that is still running.
            btn_reload.IsEnabled = false;
            btn_reload.Content = Func.GetResource("Margin.k29", "Reloading...").ToString();
            // One-shot timer: without OrderManager_PositionReloadOK within 10 seconds the
            // timeout dialog is shown.
            reloadTimer = new System.Threading.Timer(ReloadTimeOut, null, 10000, 0);
            Func.SendMessage(this, Define.MessageType.I4_Log, "", "ReloadPositionData");
        }

        private void ReloadTimeOut(object state)
        {
            // On the UI thread, where OrderManager_PositionReloadOK stops the timer: a reply that
            // got there first stops the failure dialog.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // reloadTimer is set and cleared only on the UI thread, so this check sees whether
                // the reply has already arrived.
                if (reloadTimer != null)
                    ShowQueryFailMessageWindow((int)DialogType.OpenPositionOutOfTime);
            }));
        }

        private void StopReloadTimer()
        {
            if (reloadTimer != null)
            {
                reloadTimer.Dispose();
                reloadTimer = null;
            }
        }

        private void ShowQueryFailMessageWindow(int msg_type)
        {
            // Clearing the timer here keeps a later timeout callback from opening a second dialog.
            StopReloadTimer();
            // The dialog is queued to the UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                try
                {
                    DialogWindow dialog = new DialogWindow(msg_type, true, "", "");
                    dialog.Owner = Application.Current.MainWindow;
                    // ShowDialog blocks until the dialog closes. Only then does EndReload bring
                    // the button back.
                    dialog.ShowDialog();
                    EndReload();
                }
                catch (Exception ex)
                {
                    Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
                }
            }));
        }

        /// <summary>
        /// The reload button comes back and the loading overlay goes.
        /// </summary>
        private void EndReload()
        {
            btn_reload.IsEnabled = true;
            btn_reload.Content = Func.GetResource("Margin.k26", "Reload").ToString();
            border_loading.Visibility = Visibility.Collapsed;
        }

        private void btn_exercise_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button's Tag is its row. A sender that is not a Button throws, and the catch
                // logs it.
                ExerciseWindow win = new ExerciseWindow((sender as Button).Tag as PositionData);
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        private void btn_closeAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PositionData row = (sender as Button).Tag as PositionData;
                CloseAllPositionWindow win = new CloseAllPositionWindow(row);
                win.Owner = Window.GetWindow(this);
                // Placing the closing orders is not part of this module, so the choice made in
                // the window is where this ends.
                if (win.ShowDialog() == true)
                {
                    // Only the choice is logged. Nothing further happens after the window closes.
                    Func.SystemLogger(Define.LogStatus.Info, this, new[] { "[CloseAll] " + row.BrokerID + "-" + row.Account + " " + row.Symbol + " price_type=" + win.price_type + " tick=" + win.tick });
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }

        #region 右鍵選單
        private ContextMenu CreateContentMenu()
        {
            ContextMenu menu = new ContextMenu();
            // The Tags are the keys item_Click switches on; the opening handler relabels Items[0].
            menu.Items.Add(CreateMenuItem("1", Func.GetResource("TradeReport.k60", "Freeze Column").ToString(), "column_lock.png"));
            menu.Items.Add(CreateMenuItem("2", Func.GetResource("ColumnSettingWindow.k0100", "Column Setting").ToString(), "tool.png"));
            menu.Items.Add(CreateMenuItem("3", Func.GetResource("TradeReport.k62", "Export CSV").ToString(), "csv.png"));
            return menu;
        }

        private MenuItem CreateMenuItem(string tag, string header, string image)
        {
            MenuItem item = new MenuItem();
            item.Header = header;
            item.Tag = tag;
            // The icon is replaced on every opening, so the image follows the frozen state.
            item.FontSize = 14;
            item.Icon = CreateMenuIcon(image);
            item.Click += item_Click;
            return item;
        }

        private Image CreateMenuIcon(string image)
        {
            Image icon = new Image();
            icon.Source = Func.GetImageFromFile(this, Prop.AppDictionariesRPath + "Images/" + image, System.Drawing.Imaging.ImageFormat.Png, true);
            icon.Height = 18;
            icon.Width = 18;
            return icon;
        }

        private void myDataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Items[0] is the freeze item, as CreateContentMenu adds it first.
            MenuItem item = (MenuItem)myDataGrid.ContextMenu.Items[0];
            bool frozen = myDataGrid.FrozenColumnCount > 0;
            item.Header = frozen ? Func.GetResource("TradeReport.k61", "Release Column").ToString() : Func.GetResource("TradeReport.k60", "Freeze Column").ToString();
            item.Icon = CreateMenuIcon(frozen ? "column_unlock.png" : "column_lock.png");
        }

        /// <summary>
        /// Keeps the display index of the right-clicked header or cell for the freeze item.
        /// </summary>
        private void myDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject source = (DependencyObject)e.OriginalSource;
            // Walks up from the clicked element. A right-click outside headers and cells leaves
            // frozenColumnIndex as it was.
            while (source != null && !(source is DataGridCell) && !(source is DataGridColumnHeader))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            if (source is DataGridColumnHeader)
            {
                // DisplayIndex, not the Columns index, because FrozenColumnCount counts columns in
                // display order.
                frozenColumnIndex = (source as DataGridColumnHeader).DisplayIndex;
            }
            else if (source is DataGridCell)
            {
                frozenColumnIndex = (source as DataGridCell).Column.DisplayIndex;
            }
        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch ((sender as MenuItem).Tag.ToString())
                {
                    //凍結欄位
                    case "1":
                        // A toggle: frozen columns are released, otherwise the columns up to the
                        // right-clicked one are frozen.
                        if (myDataGrid.FrozenColumnCount > 0)
                        {
                            // Gives -1 + 1 = 0 below, which releases all frozen columns.
                            frozenColumnIndex = -1;
                        }
                        // A right-click on display index 2 freezes 3 columns. With no column
                        // clicked yet, this stays at 0.
                        myDataGrid.FrozenColumnCount = frozenColumnIndex + 1;
                        // Saved for the constructor to restore on the next start.
                        Func.SetAppCommonProperty("OrderManager_PositionFrozenColumn", myDataGrid.FrozenColumnCount.ToString(), false, null);
                        break;
                    //欄位設定
                    case "2":
                        ColumnSettingWindow win = new ColumnSettingWindow(this);
                        win.ShowDialog();
                        break;
                    //匯出 csv
                    case "3":
                        Common.ExportCsv(myDataGrid, Func.GetResource("TradeReport.k623", "Position").ToString(), 2);
                        break;
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }
        #endregion

        /// <summary>
        /// Shows each column whose header ColumnSettingWindow.colDatas checks, hides the ones it
        /// unchecks, and saves the flags.
        /// </summary>
        public void ModifyColumnSetting()
        {
            try
            {
                foreach (DataGridColumn column in myDataGrid.Columns)
                {
                    foreach (ColumnData data in ColumnSettingWindow.colDatas)
                    {
                        // Matched by header text. The exercise column's header is set in the
                        // constructor so that it matches here. A column with no matching entry
                        // keeps its visibility.
                        if (column.Header.ToString() == data.Name)
                        {
                            column.Visibility = data.Check ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        }
                    }
                }
                // Flags are saved in Columns order, for example "1,0,1", which is the order the
                // constructor reads them back in.
                Func.SetAppCommonProperty("OrderManager_PositionColumnVisible", string.Join(",", myDataGrid.Columns.Select(c => c.Visibility == Visibility.Visible ? 1 : 0)), false, null);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.Error, this, new[] { ex.Message + Environment.NewLine + ex.StackTrace });
            }
        }
    }
}
