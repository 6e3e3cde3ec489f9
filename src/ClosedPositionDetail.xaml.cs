using I4Framework;
using static I4Framework.Define;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Order
{
    /// <summary>
    /// ClosedPositionDetail.xaml 的互動邏輯
    /// </summary>
    public partial class ClosedPositionDetail : UserControl, IComponentConnector
    {
        public string groupID = "";
        /// <summary>
        /// Owns the rows shown in this panel. It is refilled on each show message and is changed
        /// only on the UI thread.
        /// </summary>
        ObservableCollection<ClosedPositionData> DetailData = new ObservableCollection<ClosedPositionData>();
        /// <summary>
        /// Counts the show messages, so that adds queued for an earlier one are dropped.
        /// </summary>
        int showCount = 0;
        public ClosedPositionDetail()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ClosedPositionDetail_Loaded);
            this.myDataGrid.ItemsSource = DetailData;
        }
        void ClosedPositionDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // The key includes groupID, so groupID has to be set before Loaded fires. A change
            // made after that point does not re-register the panel.
            Func.RegisterMessage(this, "OrderManager_ShowClosedPositionDetail"+groupID, false);
        }

        #region OnFrameworkMessageEx
        public void OnFrameworkMessageEx(object sender, MessageType MsgType, object MsgData, object Group)
        {
            try
            {
                if (Group.ToString() == "OrderManager_ShowClosedPositionDetail" + groupID)
                {
                    // The panel is cleared even when the data is not a ClosedPositionData, so a
                    // message like that leaves it empty.
                    DetailData.Clear();
                    int show = ++showCount;
                    if (MsgData is ClosedPositionData)
                    {
                        ClosedPositionData data = MsgData as ClosedPositionData;
                        // Taken here on the UI thread, which is where the closings are changed.
                        List<ClosedPositionData> closings = Common.closedPositionDatas.ToList();
                        new Thread(() =>
                        {
                            try
                            {
                                // The panel is filled with every closing that matches BrokerID,
                                // Account and Symbol. Each match is added through the dispatcher
                                // at ContextIdle, so the rows appear gradually rather than all at
                                // once. An add queued before a later show message is dropped.
                                foreach (ClosedPositionData data_detail in closings)
                                {
                                    if (data_detail.BrokerID == data.BrokerID && data_detail.Account == data.Account && data_detail.Symbol == data.Symbol)
                                    {
                                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(() =>
                                        {
                                            if (show == showCount)
                                                DetailData.Add(data_detail);
                                        }));
                                    }
                                }
                            }
                            catch (Exception ee)
                            {
                                Func.SystemLogger(LogStatus.ERROR, this, ee.Message + Environment.NewLine + ee.StackTrace);
                            }
                        }).Start();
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
