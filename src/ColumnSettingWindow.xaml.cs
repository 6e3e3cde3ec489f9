/*
 * Lets the user choose which columns of a parent control's data grid are shown, working from a
 * copy of that grid's column headers and visibility. The constructor reads the parent's columns
 * into two index-aligned lists, one of headers and one of visibility flags. When the window's
 * Loaded event fires, ReloadColumns copies those lists into the static colDatas collection, which
 * this window's own grid displays. Each checkbox click first makes sure at least one row is still
 * checked, then calls ModifyColumnSetting on the parent. ColumnData is the row type, and it raises
 * change notifications for the bound grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using I4Framework;
using System.ComponentModel;

namespace Order
{
    /// <summary>
    /// ColumnSettingWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ColumnSettingWindow : Window
    {
        /// <summary>
        /// The control whose columns are read at construction and whose ModifyColumnSetting runs on
        /// each click. Only UserControl1, UserControl2, UserControl4, ExerciseStatus and
        /// ClosedPosition are handled; a parent of any other type leaves both lists empty.
        /// </summary>
        private UserControl parent = null;
        /// <summary>
        /// Headers in the order of the parent grid's Columns collection, not its display order.
        /// Entry j pairs with entry j of list_column.
        /// </summary>
        public List<string> list_column_order = new List<string>();
        /// <summary>
        /// True when the column at the same index is Visible. Hidden and Collapsed both give false.
        /// </summary>
        public List<bool> list_column = new List<bool>();

        /// <summary>
        /// Owner and Icon come from the application's main window, so that window must exist before
        /// construction. The lists are filled here, but colDatas is only refilled once Loaded
        /// fires.
        /// </summary>
        public ColumnSettingWindow(UserControl p)
        {
            InitializeComponent();
            parent = p;
            Owner = Application.Current.MainWindow;
            Icon = Application.Current.MainWindow.Icon;
            // colDatas is static, so until ReloadColumns runs the grid shows whatever rows were
            // last put there.
            myDataGrid.ItemsSource = colDatas;
            Loaded += ColumnSettingWindow_Loaded;

            // Each branch walks the parent's myDataGrid.Columns and appends a header and its flag
            // together, so the two lists always have the same length.
            if (parent is UserControl1)
            {
                foreach (var item in (parent as UserControl1).myDataGrid.Columns)
                {
                    // Text columns are always listed. Other column kinds are listed only under the
                    // template rules in some branches below.
                    DataGridTextColumn col = item as DataGridTextColumn;
                    if (col != null)
                    {
                        list_column_order.Add(col.Header.ToString());
                        if (col.Visibility == Visibility.Visible)
                        {
                            list_column.Add(true);
                        }
                        else
                        {
                            list_column.Add(false);
                        }
                    }
                }
            }
            else if (parent is UserControl2)
            {
                foreach (var item in (parent as UserControl2).myDataGrid.Columns)
                {
                    DataGridTextColumn col = item as DataGridTextColumn;
                    if (col != null)
                    {
                        list_column_order.Add(col.Header.ToString());
                        if (col.Visibility == Visibility.Visible)
                        {
                            list_column.Add(true);
                        }
                        else
                        {
                            list_column.Add(false);
                        }
                    }
                    else
                    {
                        // A template column is listed only when its header text equals one of the
                        // two strings that Func.GetResource returns for these keys. Every other
                        // template column is left out of the settings.
                        DataGridTemplateColumn col2 = item as DataGridTemplateColumn;
                        if (col2 != null)
                        {
                            if (col2.Header.ToString() == Func.GetResource("TradeReport.k20", "").ToString() || col2.Header.ToString() == Func.GetResource("TradeReport.k22", "").ToString())
                            {
                                list_column_order.Add(col2.Header.ToString());
                                if (col2.Visibility == Visibility.Visible)
                                {
                                    list_column.Add(true);
                                }
                                else
                                {
                                    list_column.Add(false);
                                }
                            }
                        }
                    }
                }
            }
            else if (parent is UserControl4)
            {
                foreach (var item in (parent as UserControl4).myDataGrid.Columns)
                {
                    DataGridTextColumn col = item as DataGridTextColumn;
                    if (col != null)
                    {
                        list_column_order.Add(col.Header.ToString());
                        if (col.Visibility == Visibility.Visible)
                        {
                            list_column.Add(true);
                        }
                        else
                        {
                            list_column.Add(false);
                        }
                    }
                    else
                    {
                        // A template column is listed only when its header equals the string that
                        // Func.GetResource returns for this key, with "Exercise" passed as the
                        // default.
                        DataGridTemplateColumn col2 = item as DataGridTemplateColumn;
                        if (col2 != null)
                        {
                            if (col2.Header.ToString() == Func.GetResource("PositionReport.k43", "Exercise").ToString())
                            {
                                list_column_order.Add(col2.Header.ToString());
                                if (col2.Visibility == Visibility.Visible)
                                {
                                    list_column.Add(true);
                                }
                                else
                                {
                                    list_column.Add(false);
                                }
                            }
                        }
                    }
                }
            }
            else if (parent is ExerciseStatus)
            {
                // Only text columns are read for this parent, so template columns never appear in
                // its settings.
                foreach (var item in (parent as ExerciseStatus).myDataGrid.Columns)
                {
                    DataGridTextColumn col = item as DataGridTextColumn;
                    if (col != null)
                    {
                        list_column_order.Add(col.Header.ToString());
                        if (col.Visibility == Visibility.Visible)
                        {
                            list_column.Add(true);
                        }
                        else
                        {
                            list_column.Add(false);
                        }
                    }
                }
            }
            else if (parent is ClosedPosition)
            {
                foreach (var item in (parent as ClosedPosition).myDataGrid.Columns)
                {
                    DataGridTextColumn col = item as DataGridTextColumn;
                    if (col != null)
                    {
                        list_column_order.Add(col.Header.ToString());
                        if (col.Visibility == Visibility.Visible)
                        {
                            list_column.Add(true);
                        }
                        else
                        {
                            list_column.Add(false);
                        }
                    }
                    else
                    {
                        // Uses the same template-column rule as the UserControl4 branch.
                        DataGridTemplateColumn col2 = item as DataGridTemplateColumn;
                        if (col2 != null)
                        {
                            if (col2.Header.ToString() == Func.GetResource("PositionReport.k43", "Exercise").ToString())
                            {
                                list_column_order.Add(col2.Header.ToString());
                                if (col2.Visibility == Visibility.Visible)
                                {
                                    list_column.Add(true);
                                }
                                else
                                {
                                    list_column.Add(false);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ColumnSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ReloadColumns();
        }

        /// <summary>
        /// Rebuilds colDatas by clearing it, then adding one ColumnData per list index. For
        /// example, headers ["Qty","Price"] with flags [true,false] give the rows (Qty, checked)
        /// and (Price, unchecked). An exception is logged, and colDatas keeps only the rows added
        /// before it.
        /// </summary>
        private void ReloadColumns()
        {
            try
            {
                // colDatas is shared by every instance of this window, so it is cleared first;
                // otherwise rows from an earlier window or an earlier reload would pile up.
                ColumnSettingWindow.colDatas.Clear();
                for(int j = 0; j < list_column_order.Count; j++)
                {
                    var item = list_column_order[j];
                    var item2 = list_column[j];
                    ColumnSettingWindow.colDatas.Add(new ColumnData(item, item2));
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ELog, this, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        #region 視窗事件
        /// <summary>
        /// Hooks the close button and the title bar from the window's control template. A part that
        /// is missing, or is not of the expected type, is skipped, and the window then cannot be
        /// closed or dragged through it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            var close = this.GetTemplateChild("PART_Close") as Button;
            if (close != null)
            {
                close.Click += btn_close_Click;
            }

            var move = this.GetTemplateChild("PART_TITLEBAR") as Border;
            if (move != null)
            {
                move.MouseLeftButtonDown += bdr_MouseLeftButtonDown;
            }
        }
        
        /// <summary>
        /// 可讓視窗的位置可以移動
        /// </summary>
        private void bdr_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be held down, which is guaranteed because
            // this runs from MouseLeftButtonDown.
            DragMove();
        }

        /// <summary>
        /// 關閉視窗
        /// </summary>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// The check scans colDatas, not list_column. If no row is still checked, the clicked box
        /// is forced back to checked and the parent is left alone, so at least one column always
        /// stays selected. Otherwise the matching parent type's ModifyColumnSetting is called.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            bool hasTrue = false;
            foreach (ColumnData cd in colDatas)
            {
                if (cd.Check == true)
                {
                    hasTrue = true;
                    break;
                }
            }
            if (hasTrue == false)
            {
                // Setting IsChecked in code does not raise Click again, so this handler is not
                // re-entered.
                cb.IsChecked = true;
                return;
            }

            // This type dispatch mirrors the one in the constructor. A parent of any other type
            // gets no call.
            if (parent is UserControl1)
            {
                UserControl1 uc = parent as UserControl1;
                uc.ModifyColumnSetting();
            }
            else if (parent is UserControl2)
            {
                UserControl2 uc = parent as UserControl2;
                uc.ModifyColumnSetting();
            }
            else if (parent is UserControl4)
            {
                UserControl4 uc = parent as UserControl4;
                uc.ModifyColumnSetting();
            }
            else if (parent is ExerciseStatus)
            {
                ExerciseStatus uc = parent as ExerciseStatus;
                uc.ModifyColumnSetting();
            }
            else if (parent is ClosedPosition)
            {
                ClosedPosition uc = parent as ClosedPosition;
                uc.ModifyColumnSetting();
            }
        }

        /// <summary>
        /// Static and public, so all instances of this window share one set of rows, and code
        /// outside the class can read it.
        /// </summary>
        public static ObservableCollection<ColumnData> colDatas = new ObservableCollection<ColumnData>();
    }

    /// <summary>
    /// Row model for the settings grid. Its setters notify only on an actual change, so bound
    /// controls see no redundant updates.
    /// </summary>
    public class ColumnData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        /// <summary>
        /// Writes the backing fields directly, so no PropertyChanged is raised during construction.
        /// The second argument becomes Check.
        /// </summary>
        public ColumnData(string name, bool call)
        {
            _Name = name;
            _Check = call;
        }

        /// <summary>
        /// Always reads as an empty string and discards any value assigned to it.
        /// </summary>
        public string RowTitle
        {
            set { }
            get
            {
                return "";
            }
        }

        bool _Check;

        public bool Check
        {
            set
            {
                // Assigning the current value returns early without raising PropertyChanged.
                if (_Check == value) return;
                _Check = value;
                Notify("Check");
            }
            get
            {
                return _Check;
            }
        }
        string _Name;
        public string Name
        {
            set
            {
                if (_Name == value) return;
                _Name = value;
                Notify("Name");
            }
            get
            {
                return _Name;
            }
        }
    }
}
