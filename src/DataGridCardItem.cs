/*
 * Defines two bindable data classes for grid rows and related flags. ClosedPositionData holds one
 * closed-position row as string, int and double properties. Its setters skip unchanged values and
 * raise PropertyChanged with the property's name. The Side and CloseVolume setters also recompute
 * LongLots and ShortLots, so the two lot counts follow the latest Side and volume pair. A row can
 * hold child rows of the same type in DetailData, and a few display properties are computed on
 * each read. SOData holds two bool flags with the same notify pattern.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using System.Windows.Media.Effects;
using TCoreAPI;
using CommonControl;
using type_def = CommonControl.CommonDatatype.type_def;
using I4Framework;

namespace Order
{
    #region ClosedPositionData
        /// <summary>
        /// The constructor writes backing fields directly, so no notifications fire during
        /// construction. LongLots and ShortLots stay 0 until Side or CloseVolume is changed through
        /// its property.
        /// </summary>
        public class ClosedPositionData : INotifyPropertyChanged
        {
            //需實作InotifyPropertyChanged介面，並宣告PropertyChanged事件
            public event PropertyChangedEventHandler PropertyChanged;
            //define 屬性propName 告知被綁定的元件，資料有變動
            protected void Notify(string propName)
            {
                // PropertyChanged is raised only when at least one handler is attached; with no
                // subscriber this does nothing.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }

            //define field 作為綁定屬性
            private ObservableCollection<ClosedPositionData> _DetailData = new ObservableCollection<ClosedPositionData>();

            public ClosedPositionData()
            {
                // dataobj starts as a reference to this same instance. Its setter can replace it
                // later without notifying.
                this._dataobj = this;
                //預設初始值
                this._Account = "";
                this._AccountName = "";
                this._BrokerID = "";
                this._BrokerName = "";
                this._ClosePrice = "";
                this._CloseProfitByDate = "";
                this._CloseProfitByTrade = "";
                this._CloseVolume = 0;
                this._Fee = "";
                this._OpenPrice = "";
                this._OrderID = "";
                this._OrgOrderID = "";
                // Side starts as the Buy code, so a volume set afterwards counts as long lots
                // until Side changes.
                this._Side = Convert.ToInt32(DefConst.Buy);
                this._Symbol = "";
                this._Tax = "";
                this._TradingDay = 0;
                this._OpenDate = "";
                this._TransactDate = "";
                this._TransactTime = "";
                this._ColorCloseProfitByDate = 0;
                this._ColorCloseProfitByTrade = 0;
                // Row-detail height starts from the shared Common.ColsedPositionHeight value.
                this._RowDetailsMaxHeight = Common.ColsedPositionHeight;
            }
            /// <summary>
            /// RowTitle always reads as an empty string and discards any assignment.
            /// </summary>
            public string RowTitle
            {
                get { return ""; }
                set { }
            }

            private string _Index;

            public string Index
            {
                get { return this._Index; }
                set
                {
                    // Every setter in this class uses this equality guard: assigning the current
                    // value raises no PropertyChanged, so bound cells are not refreshed
                    // needlessly.
                    if (this._Index == value) return;
                    this._Index = value;
                    Notify("Index");
                }
            }
            
            private string _Account;

            public string Account
            {
                get { return this._Account; }
                set
                {
                    if (this._Account == value) return;
                    this._Account = value;
                    Notify("Account");
                }
            }
            
            private string _AccountName;

            public string AccountName
            {
                get { return this._AccountName; }
                set
                {
                    if (this._AccountName == value) return;
                    this._AccountName = value;
                    Notify("AccountName");
                }
            }

            private string _BrokerID;

            public string BrokerID
            {
                get { return this._BrokerID; }
                set
                {
                    if (this._BrokerID == value) return;
                    this._BrokerID = value;
                    Notify("BrokerID");
                }
            }

            private string _BrokerName;

            public string BrokerName
            {
                get { return this._BrokerName; }
                set
                {
                    if (this._BrokerName == value) return;
                    this._BrokerName = value;
                    Notify("BrokerName");
                }
            }

            private string _ClosePrice;

            public string ClosePrice
            {
                get { return this._ClosePrice; }
                set
                {
                    if (this._ClosePrice == value) return;
                    this._ClosePrice = value;
                    Notify("ClosePrice");
                }
            }

            /// <summary>
            /// Profit values are held as text. Their integer color codes are kept separately in
            /// ColorCloseProfitByDate and ColorCloseProfitByTrade.
            /// </summary>
            private string _CloseProfitByDate;

            public string CloseProfitByDate
            {
                get { return this._CloseProfitByDate; }
                set
                {
                    if (this._CloseProfitByDate == value) return;
                    this._CloseProfitByDate = value;
                    Notify("CloseProfitByDate");
                }
            }

            private string _CloseProfitByTrade;

            public string CloseProfitByTrade
            {
                get { return this._CloseProfitByTrade; }
                set
                {
                    if (this._CloseProfitByTrade == value) return;
                    this._CloseProfitByTrade = value;
                    Notify("CloseProfitByTrade");
                }
            }

            private int _CloseVolume;

            public int CloseVolume
            {
                get { return this._CloseVolume; }
                set
                {
                    // When the volume is unchanged, this early return also skips the lot split
                    // below.
                    if (this._CloseVolume == value) return;
                    this._CloseVolume = value;
                    Notify("CloseVolume");

                    // Splits the volume by side. With Side equal to Buy and CloseVolume 3,
                    // LongLots becomes 3 and ShortLots 0. Any Side other than Buy, not only Sell,
                    // puts the 3 into ShortLots instead. Each lot setter notifies only if its own
                    // value changed.
                    if (Convert.ToInt32(this.Side) == Convert.ToInt32(DefConst.Buy))
                    {
                        this.LongLots = this.CloseVolume;
                        this.ShortLots = 0;
                    }
                    else
                    {
                        this.LongLots = 0;
                        this.ShortLots = this.CloseVolume;
                    }
                }
            }

            private string _Fee;

            public string Fee
            {
                get { return this._Fee; }
                set
                {
                    if (this._Fee == value) return;
                    this._Fee = value;
                    Notify("Fee");
                }
            }

            private string _OpenPrice;

            public string OpenPrice
            {
                get { return this._OpenPrice; }
                set
                {
                    if (this._OpenPrice == value) 
                        return;

                    this._OpenPrice = value;
                    Notify("OpenPrice");
                }
            }
            
            private string _OrderID;

            public string OrderID
            {
                get { return this._OrderID; }
                set
                {
                    if (this._OrderID == value) 
                        return;

                    this._OrderID = value;
                    Notify("OrderID");
                }
            }
            
            private string _OrgOrderID;

            public string OrgOrderID
            {
                get { return this._OrgOrderID; }
                set
                {
                    if (this._OrgOrderID == value) return;
                    this._OrgOrderID = value;
                    Notify("OrgOrderID");
                }
            }
            
            private int _Side;

            public int Side
            {
                get { return this._Side; }
                set
                {
                    if (this._Side == value) return;
                    this._Side = value;
                    Notify("Side");

                    // Repeats the CloseVolume split so that changing Side alone moves the existing
                    // volume between the lot counts. For example, switching from Buy to another
                    // side with volume 3 turns LongLots 3 and ShortLots 0 into 0 and 3. Because
                    // both setters recompute, Side and CloseVolume can be assigned in either
                    // order.
                    if (Convert.ToInt32(this.Side) == Convert.ToInt32(DefConst.Buy))
                    {
                        this.LongLots = this.CloseVolume;
                        this.ShortLots = 0;
                    }
                    else
                    {
                        this.LongLots = 0;
                        this.ShortLots = this.CloseVolume;
                    }
                }
            }
            
            private string _Symbol;
            
            public string Symbol
            {
                get { return this._Symbol; }
                set
                {
                    if (this._Symbol == value) return;
                    this._Symbol = value;
                    Notify("Symbol");
                }
            }
            
            private string _Tax;
            
            public string Tax
            {
                get { return this._Tax; }
                set
                {
                    if (this._Tax == value) return;
                    this._Tax = value;
                    Notify("Tax");
                }
            }
            
            private int _TradingDay;
            
            public int TradingDay
            {
                get { return this._TradingDay; }
                set
                {
                    if (this._TradingDay == value) return;
                    this._TradingDay = value;
                    Notify("TradingDay");
                }
            }
           
            private string _OpenDate;
            
            public string OpenDate
            {
                get { return this._OpenDate; }
                set
                {
                    if (this._OpenDate == value) return;
                    this._OpenDate = value;
                    Notify("OpenDate");
                }
            }
            
            private string _TransactDate;
            
            public string TransactDate
            {
                get { return this._TransactDate; }
                set
                {
                    if (this._TransactDate == value) return;
                    this._TransactDate = value;
                    Notify("TransactDate");
                }
            }
            
            private string _TransactTime;
            
            public string TransactTime
            {
                get { return this._TransactTime; }
                set
                {
                    if (this._TransactTime == value) return;
                    this._TransactTime = value;
                    Notify("TransactTime");
                }
            }

            /// <summary>
            /// The caller sets this integer code separately; nothing here derives it from the
            /// CloseProfitByDate text.
            /// </summary>
            private int _ColorCloseProfitByDate;

            public int ColorCloseProfitByDate
            {
                get { return this._ColorCloseProfitByDate; }
                set
                {
                    if (this._ColorCloseProfitByDate == value) return;
                    this._ColorCloseProfitByDate = value;
                    Notify("ColorCloseProfitByDate");
                }
            }

            private int _ColorCloseProfitByTrade;

            public int ColorCloseProfitByTrade
            {
                get { return this._ColorCloseProfitByTrade; }
                set
                {
                    if (this._ColorCloseProfitByTrade == value) return;
                    this._ColorCloseProfitByTrade = value;
                    Notify("ColorCloseProfitByTrade");
                }
            }

            private double _RowDetailsMaxHeight;

            public double RowDetailsMaxHeight
            {
                get { return this._RowDetailsMaxHeight; }
                set
                {
                    if (this._RowDetailsMaxHeight == value) return;
                    this._RowDetailsMaxHeight = value;
                    Notify("RowDetailsMaxHeight");
                }
            }

            /// <summary>
            /// 商品
            /// </summary>
            public string Product
            {
                // Computed on every read from Symbol through TCoreAPI.Util.GetProductShowName. The
                // empty setter discards assignments.
                get { return TCoreAPI.Util.GetProductShowName(this.Symbol); }
                set { }
            }

            /// <summary>
            /// 帳號
            /// </summary>
            public string ShowAccount
            {
                // Returns the Account backing field on every read and ignores assignments, so
                // changes must go through Account.
                get { return this._Account; }
                set { }
            }  

            /// <summary>
            /// 多方口數
            /// </summary>
            private int _LongLots;

            /// <summary>
            /// The Side and CloseVolume setters overwrite this, so a direct assignment lasts only
            /// until one of those two changes.
            /// </summary>
            public int LongLots
            {
                get { return this._LongLots; }
                set
                {
                    if (this._LongLots == value)
                        return;

                    this._LongLots = value;
                    Notify("LongLots");
                }
            }

            /// <summary>
            /// 空方口數
            /// </summary>
            private int _ShortLots;

            public int ShortLots
            {
                get { return this._ShortLots; }
                set
                {
                    if (this._ShortLots == value) return;
                    this._ShortLots = value;
                    Notify("ShortLots");
                }
            }

            /// <summary>
            /// Child rows of the same type, starting as an empty collection. Replacing the
            /// collection notifies DetailData, while the ObservableCollection itself signals added
            /// or removed items.
            /// </summary>
            public ObservableCollection<ClosedPositionData> DetailData
            {
                get { return _DetailData; }
                set
                {
                    if (this._DetailData == value) return;
                    this._DetailData = value;
                    Notify("DetailData");
                }
            }

            private object _dataobj;

            /// <summary>
            /// Unlike the other properties, this one has no equality check and raises no
            /// notification.
            /// </summary>
            public object dataobj
            {
                get { return _dataobj; }
                set { _dataobj = value; }
            }
        }
    #endregion

        /// <summary>
        /// Two bool flags for binding. Both are false after construction and follow the same
        /// skip-if-equal notify pattern as ClosedPositionData.
        /// </summary>
        public class SOData : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            //define 屬性propName 告知被綁定的元件，資料有變動
            protected void Notify(string propName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }

            public SOData()
            {
                //預設初始值
                this._IsAnalysisAll = false;
                this._EnableAnalysisAll = false;
            }

            private bool _IsAnalysisAll;

            public bool IsAnalysisAll
            {
                get { return this._IsAnalysisAll; }
                set
                {
                    if (this._IsAnalysisAll == value) return;
                    this._IsAnalysisAll = value;
                    Notify("IsAnalysisAll");
                }
            }

            private bool _EnableAnalysisAll;

            public bool EnableAnalysisAll
            {
                get { return this._EnableAnalysisAll; }
                set
                {
                    if (this._EnableAnalysisAll == value) return;
                    this._EnableAnalysisAll = value;
                    Notify("EnableAnalysisAll");
                }
            }
        }
}
