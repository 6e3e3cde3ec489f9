/*
 * Holds application-wide static state and shared helpers. The state is observable collections,
 * lookup dictionaries and CSV digit settings, all shared by every window. DispatcherHelper runs
 * actions on the UI thread; its Initialize must run on that thread before any CheckBeginInvokeOnUI
 * call. ExportCsv writes a grid's visible text columns in on-screen order to a CSV file the user
 * picks. SaveDataGridColumnInfo and RestoreDataGridColumnInfo store and reapply each column's
 * DisplayIndex as a comma-separated application property, pairing values with columns by
 * collection index. getColorType sorts a value into one of five codes by comparing it with a
 * reference and optional upper and lower limits.
 */
using I4Framework;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using TCTradeWrapperAPILib;

namespace Order
{
    public static class Common
    {
        /// <summary>
        /// ObservableCollection raises change notifications for bound controls. Because these
        /// fields are static, every window that binds them sees the same items.
        /// </summary>
        public static ObservableCollection<ReportData> reportDatas = new ObservableCollection<ReportData>();
        public static ObservableCollection<ReportData> groupReportDatas = new ObservableCollection<ReportData>();
        public static ObservableCollection<PositionData> positionDatas = new ObservableCollection<PositionData>();
        public static ObservableCollection<PositionData> positionDatas2 = new ObservableCollection<PositionData>();
        public static ObservableCollection<ExerciseData> exerciseDatas = new ObservableCollection<ExerciseData>();
        public static ObservableCollection<MarginData> marginData = new ObservableCollection<MarginData>();
        public static ObservableCollection<ClosedPositionData> closedPositionDatas = new ObservableCollection<ClosedPositionData>();
        public static ObservableCollection<ClosedPositionData> closedPositionSummary = new ObservableCollection<ClosedPositionData>();

        public static Dictionary<string, string> dict_accountName = new Dictionary<string, string>();
        public static Dictionary<string, List<string>> dict_groupID_showAcc = new Dictionary<string, List<string>>();
        // export csv fractionDigits
        public static int frac_Delta = 4;
        public static int frac_Gamma = 4;
        public static int frac_Theta = 4;
        public static int frac_Vega = 4;
        public static int frac_Rho = 4;
        public static int frac_IV = 2;

        /// <summary>
        /// These three maps are ConcurrentDictionary and allow access from several threads without
        /// external locking. The plain Dictionary fields below give no such guarantee.
        /// </summary>
        public static ConcurrentDictionary<string, ADIAccount> accountMap = new ConcurrentDictionary<string, ADIAccount>();
        public static ConcurrentDictionary<string, ADIAccount> accountGroupMap = new ConcurrentDictionary<string, ADIAccount>();
        public static ConcurrentDictionary<string, List<string>> accountGroupDetail = new ConcurrentDictionary<string, List<string>>();

        public static Dictionary<string, RPTExecutionReport> reportMap = new Dictionary<string, RPTExecutionReport>();
        public static Dictionary<string, RPTExecutionReport> groupReportMap = new Dictionary<string, RPTExecutionReport>();
        public static Dictionary<string, ADIMargin> marginMap = new Dictionary<string, ADIMargin>();
        public static Dictionary<string, decimal> m_dict_AccPL = new Dictionary<string, decimal>();
        public static Dictionary<string, ReportData> dict_reportData = new Dictionary<string, ReportData>();
        public static Dictionary<string, ReportData> dict_groupReportData = new Dictionary<string, ReportData>();
        public static Dictionary<string, MarginData> dict_marginData = new Dictionary<string, MarginData>();

        public static List<string> list_filter_position_symbol = new List<string>();

        public static double ColsedPositionHeight = 90d;

        public static class DispatcherHelper
        {
            /// <summary>
            /// Null until Initialize runs. CheckBeginInvokeOnUI dereferences it, so Initialize must
            /// come first.
            /// </summary>
            public static Dispatcher UIDispatcher { get; private set; }

            /// <summary>
            /// On the UI thread, the action runs at once and synchronously. From any other thread
            /// it is queued with BeginInvoke, and this call returns before the action has run.
            /// </summary>
            public static void CheckBeginInvokeOnUI(Action action)
            {
                if (UIDispatcher.CheckAccess())
                    action();
                else
                    UIDispatcher.BeginInvoke(action);
            }

            /// <summary>
            /// Only the first call has effect. Dispatcher.CurrentDispatcher returns the calling
            /// thread's dispatcher, creating one if needed, so the first call must be made on the
            /// UI thread.
            /// </summary>
            public static void Initialize()
            {
                if (UIDispatcher != null)
                    return;
                UIDispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        /// <summary>
        /// 輸出Csv檔案
        /// </summary>
        /// <param name="dataGrid">要輸出的DataGrid</param>
        /// <param name="name">檔名</param>
        public static void ExportCsv(DataGrid dataGrid, string name, int type)
        {
            // Builds every row in memory before asking for a file. type chooses how items are
            // read: 0 as MarginData, 1 as ReportData, 2 as any object; any other value writes only
            // separators, leaving the cells empty. Any exception is logged and no file is written,
            // including a binding path that is not a plain property name on the item.
            try
            {
                //開始寫資料
                string heading = "";                        //標題

                // Holds one string per grid item, filled column by column. Index j matches
                // dataGrid.Items[j].
                List<string> columnContent = new List<string>();
                int written = 0; // columns written so far
                for (int k = 0; k < dataGrid.Items.Count; k++)
                {
                    string row = ""; // get column content
                    columnContent.Add(row);
                }
                // For each display position i, the inner loop looks for the column whose
                // DisplayIndex is i, so output follows on-screen order. For example, Price at
                // display 1 and Qty at display 0 export as "Qty,Price".
                for (int i = 0; i < dataGrid.Columns.Count; i++)    //採用DisplayIndex的順序
                {
                    foreach (var column in dataGrid.Columns)
                    {
                        // Only DataGridTextColumn is exported. Template and other column kinds are
                        // never written, and neither is any column that is not Visible.
                        DataGridTextColumn column2 = column as DataGridTextColumn;
                        if (column2 != null)
                        {
                            if (column2.Visibility != Visibility.Visible)
                                continue;
                            if (column2.DisplayIndex != i)
                                continue;
                            // The comma follows the count written, not the display position, so a
                            // skipped column at position 0 leaves no leading comma. With visible
                            // columns at positions 1 and 2 only, the heading is "A,B".
                            if (written > 0)
                                heading += ",";
                            // The header object is concatenated through ToString, and a null
                            // header adds nothing.
                            heading += column2.Header;

                            // Appends this column's cell to every row, keeping rows aligned with
                            // the heading.
                            for (int j = 0; j < dataGrid.Items.Count; j++)
                            {
                                string row = columnContent[j];
                                if (written > 0)
                                    row += ",";
                                if (type == 0) //margin
                                {
                                    MarginData mData = dataGrid.Items[j] as MarginData;
                                    Binding binding = column2.Binding as Binding;
                                    if (binding != null && binding.Path != null)
                                    {
                                        // The binding path is used as a property name for
                                        // reflection on the item's runtime type. The raw property
                                        // value is read, so any converter or StringFormat on the
                                        // binding is not applied.
                                        string CellPath = binding.Path.Path;

                                        // Commas are stripped so a value such as "1,234.5" becomes
                                        // "1234.5" and cannot split into two CSV fields. A null
                                        // value leaves the cell empty.
                                        Object content = mData.GetType().GetProperty(CellPath).GetValue(mData, null);
                                        if (content != null)
                                            row += content.ToString().Replace(",", "");
                                        else
                                            row = row ?? "";
                                    }
                                    else
                                        row = row ?? "";
                                }
                                else if (type == 1)  //report
                                {
                                    ReportData rData = dataGrid.Items[j] as ReportData;
                                    Binding binding = column2.Binding as Binding;
                                    if (binding != null && binding.Path != null)
                                    {
                                        string CellPath = binding.Path.Path;

                                        Object content = rData.GetType().GetProperty(CellPath).GetValue(rData, null);
                                        if (content != null)
                                            row += content.ToString().Replace(",", "");
                                        else
                                            row = row ?? "";
                                    }
                                    else
                                        row = row ?? "";
                                }
                                else if (type == 2) //position
                                {
                                    // Position items are read as plain objects, so any item type
                                    // works as long as it has the bound property.
                                    object pData = dataGrid.Items[j];
                                    Binding binding = column2.Binding as Binding;
                                    if (binding != null && binding.Path != null)
                                    {
                                        string CellPath = binding.Path.Path;

                                        Object content = pData.GetType().GetProperty(CellPath).GetValue(pData, null);
                                        if (content != null)
                                            row += content.ToString().Replace(",", "");
                                        else
                                            row = row ?? "";
                                    }
                                    else
                                        row = row ?? "";
                                }

                                columnContent[j] = row;
                            }
                            // written drives the separator logic above. The break ensures at most
                            // one column is written for each display position.
                            written++;
                            break;
                        }
                    }
                }
                //先呼叫檔案儲存
                System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
                save.Filter = "CSV File|*.csv";
                // The dialog opens in the user's documents folder, lists .csv files and proposes
                // name plus ".csv".
                save.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                save.Title = Func.GetResource("TradeReport.k62", "Export CSV").ToString();
                save.FileName = name + ".csv";
                // Cancelling keeps the prefilled name, so the save is skipped on the dialog result.
                if (save.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                string filename = "";
                // An empty file name ends the export without writing.
                if (save.FileName != "")      // 當有指定路徑與檔名時儲存
                    filename = save.FileName;
                else
                    return;

                StreamWriter sw = null;
                try
                {
                    // FileMode.Create overwrites an existing file. A write failure is shown to the
                    // user and the writer is closed.
                    sw = new StreamWriter(new FileStream(filename, System.IO.FileMode.Create, FileAccess.ReadWrite), Encoding.UTF8);
                    // Writes the heading line first, then one line per item in Items order.
                    // Encoding.UTF8 makes the StreamWriter write a byte order mark at the start of
                    // the file.
                    sw.WriteLine(heading);

                    for (int i = 0; i < columnContent.Count; i++)
                    {
                        sw.WriteLine(columnContent[i]);
                    }
                    sw.Close();
                }
                catch (Exception exp)
                {
                    System.Windows.Forms.MessageBox.Show(exp.Message);
                    if (sw != null)
                        sw.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Logged with a null sender object, since this static method has no owner to pass.
                Func.SystemLogger(Define.LogStatus.ELog, null, ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 回復欄位順序
        /// </summary>
        public static void RestoreDataGridColumnInfo(DataGrid dg, string param, object obj)
        {
            // Reads a comma-separated list from the application property named param and applies
            // entry i as column i's DisplayIndex. For example, "2,0,1" asks for columns 0, 1 and 2
            // at positions 2, 0 and 1. An empty property splits into one empty entry, which is
            // skipped; entries beyond the column count are ignored. A non-numeric or out-of-range
            // entry throws; the error is logged, and only the entries before it stay applied.
            try
            {
                var setting = Func.GetAppCommonProperty(param, "").ToString().Split(',');
                for (int i = 0; i < setting.Length; i++)
                {
                    if (setting[i] != "" && i < dg.Columns.Count)
                    {
                        dg.Columns[i].DisplayIndex = int.Parse(setting[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ELog, obj, ex.Message);
                Func.SystemLogger(Define.LogStatus.ELog, obj, ex.StackTrace);
            }
        }

        /// <summary>
        /// 儲存欄位順序
        /// </summary>
        public static void SaveDataGridColumnInfo(DataGrid dg, string param, object obj)
        {
            try
            {
                // Collects DisplayIndex in Columns collection order, the same order Restore reads
                // back. Three columns shown at positions 2, 0 and 1 are stored as "2,0,1".
                List<int> DisplayIndex = new List<int>();
                foreach (var item in dg.Columns)
                {
                    DisplayIndex.Add(item.DisplayIndex);
                }
                Func.SetAppCommonProperty(param, string.Join(",", DisplayIndex.ToArray()), false, null);
                // After the value is stored, a ColumnSaveCancel message carrying param is sent for
                // obj.
                Func.SendMessage(obj, Define.MessageType.ColumnSaveCancel, null, param);
            }
            catch (Exception ex)
            {
                Func.SystemLogger(Define.LogStatus.ELog, obj, ex.Message);
                Func.SystemLogger(Define.LogStatus.ELog, obj, ex.StackTrace);
            }
            
        }

        /// <summary>
        /// Returns 0 to 4: 1 above reference, 2 below, 3 at or beyond upper, 4 at or beyond lower,
        /// 0 otherwise. For example, with reference 100, upper 110 and lower 90, type 1 maps 110→3,
        /// 105→1, 100→0, 95→2 and 90→4.
        /// </summary>
        public static int getColorType(int type, long value, long reference, long upper, long lower)
        {
            // long.MinValue as the value always gives 0, whatever the type.
            if (value == long.MinValue)
                return 0;

            // If either limit is 0 or long.MinValue, type is forced to 0, so the limit checks are
            // skipped.
            if (upper == 0 || lower == 0 || upper == long.MinValue || lower == long.MinValue)
                type = 0;

            if (type == 0)
            {
                // A value of 0 gives 0 before any comparison, including when the reference is
                // negative.
                if (value == 0)
                    return 0;
                if (value == reference)
                    return 0;
                if (value > reference)
                    return 1;
                else if (value < reference)
                    return 2;
                return 0;
            }
            else if (type == 1)
            {
                if (value == 0)
                    return 0;
                if (value == reference)
                    return 0;
                // The limits are tested before the reference. A value at or past a limit therefore
                // gets 3 or 4 rather than 1 or 2.
                if (value >= upper)
                    return 3;
                else if (value <= lower)
                    return 4;
                else if (value > reference)
                    return 1;
                else if (value < reference)
                    return 2;
                return 0;
            }
            else if (type == 2)
                return 0;
            else
                return 0;
        }
    }
}
