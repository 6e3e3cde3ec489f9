/*
 * Holds one order-report row as a bindable object that raises PropertyChanged whenever a setter
 * changes a stored value. The constructor copies the raw report fields into backing fields and
 * then derives display state from them: the bracketed part of the status text, the shown ID,
 * colour codes for side and execution type, and the enable flags for the row's buttons. Later
 * updates go through the property setters, which keep these derived values in step. ExecType is
 * the main trigger, because its setter recomputes the colour and the button state. Several string
 * properties only read and format the stored codes, and their setters ignore the value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;
using I4Framework;
using TCoreAPI;

namespace Order
{
    public class ReportData : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged handler

        /// <summary>
        /// Raised with the property's name as a plain string, so each Notify call must match the
        /// property name exactly or bound views will not refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing while no handler is attached. This is why the constructor can assign
        /// BtnEnable and ChangeBtnEnable through their properties before any view has bound to the
        /// row.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        /// <summary>
        /// Child rows of the same type. It starts as an empty collection, so DetailData is never
        /// null unless a caller assigns null.
        /// </summary>
        ObservableCollection<ReportData> _DetailData = new ObservableCollection<ReportData>();

        /// <summary>
        /// The parameters are positional and their order differs from the order of the assignments,
        /// with stopprice before orderprice and exectype and leavesqty near the end, so callers
        /// must match this exact signature. Fields are written directly here, so no change
        /// notifications fire during construction.
        /// </summary>
        public ReportData(string date,string time,string brokerID,string account,string reportID,string product,string buysell, int positioneffect,string c8, int orderqty,int cumqty, string stopprice, string orderprice, string avgprice,string c13,string exectypetext, string trader, int ordertype, int timeinforce,string orderID,string cond, string itsodseq, int exectype,int leavesqty,string strikeprice,string callput,string symbol,string group)
        {
            _Date = date;
            _Time = time;
            _BrokerID = brokerID;
            _Account = account;
            _ReportID = reportID;
            _Product = product;
            _BuySell = buysell;
            _PositionEffect = positioneffect;
            _Status = c8;
            _OrderQty = orderqty;
            _CumQty = cumqty;
            _OrderPrice = orderprice;
            _AvgPrice = avgprice;
            _C13 = c13;
            _StopPrice = stopprice;
            _ExecTypeText = exectypetext;
            _Trader = trader;
            _OrderType = ordertype;
            _TimeInForce = timeinforce;
            _OrderID = orderID;
            _StrikePrice = strikeprice;
            _CallPut = callput;
            _Symbol = symbol;
            _Group = group;
            // The editable copies start equal to the current values. The quantity copy takes
            // leavesqty, not orderqty, so a change dialog opens with the remaining quantity.
            _OrderPrice_Change = orderprice;
            _StopPrice_Change = stopprice;
            _OrderQty_Change = leavesqty;
            // These start as empty strings so bindings show blanks. GroupID and, in most cases,
            // C14 are not set and stay null.
            _UID = "";
            _StrategyNo = "";
            _GroupQty = 0;
            _GroupPrice = "";
            _Strategy = "";
            _ProductName = "";

            // Keeps only the text after the first '[' and drops one trailing ']'. For example,
            // "Order[New]" becomes "New", "A[B[C]" becomes "B", "A[B]C" stays "B]C", and any text
            // without '[' becomes "".
            if (_ExecTypeText.Contains("["))
            {
                string[] splittext = _ExecTypeText.Split('[');
                if (splittext.Length > 1)
                {
                    _ExecTypeText = splittext[1].Trim();
                    if (_ExecTypeText.EndsWith("]"))
                        _ExecTypeText = _ExecTypeText.Substring(0, _ExecTypeText.Length - 1);
                }
            }
            else
                _ExecTypeText = "";

            // Logs only when the input had a bracket but nothing usable was inside it, such as
            // "abc[]" or "abc[ ]". Text with no bracket at all is cleared without logging.
            if (_ExecTypeText == "" && exectypetext != "" && exectypetext.Contains("["))
            {
                I4Framework.Func.SystemLogger(I4Framework.Define.LogStatus.錯誤, this, "OrderID=" + orderID + " ReportID=" + reportID + " ExecTypeText=" + exectypetext);
            }




            _COND = cond;
            _ItsOdSeq = itsodseq;
            _ExecType = exectype;
            _LeavesQty = leavesqty;

            // An empty OrderID falls back to ReportID, so ShowID always holds whichever identifier
            // is present. The ReportID and OrderID setters repeat this rule.
            if (_OrderID == "")
                _ShowID = _ReportID;
            else
                _ShowID = _OrderID;

            // Symbols that start with "TC.S." are excluded. PositionEffectString blanks out for
            // the same prefix.
            if (!_Symbol.StartsWith("TC.S.") && _PositionEffect == 3)//組合單:註記成新倉
            {
                _C14 = "Y";
            }

            // Compares the raw field because the BuySell getter returns localized text, never "1".
            // Any value other than "1", including an empty string, gets colour code 4. The BuySell
            // setter does not recompute ColorSide.
            if (_BuySell == "1")
            {
                _ColorSide = 3;       //買
            }
            else
            {
                _ColorSide = 4;
            }

            // Maps each ExecType to one of four colour codes. Codes 2, 7, 10 and 12 share code 0,
            // and every value not listed falls into code 3. The ExecType setter repeats the same
            // mapping.
            if (_ExecType == 2 || _ExecType == 7 || _ExecType == 10 || _ExecType == 12)   //成交
            {
                _ColorExecType = 0;
            }
            else if (_ExecType == 0)   //委託
            {
                _ColorExecType = 1;
            }
            else if (_ExecType == 3)   //取消
            {
                _ColorExecType = 2;
            }
            else //刪單 拒絕
            {
                _ColorExecType = 3;
            }
            // Must run after every assignment above, because it reads ExecType, OrderQty,
            // OrderType and Group. A null Group would throw at its Contains calls.
            SetBtnEnable();

            // Starts collapsed whatever ChangeBtnEnable works out to. The two are set
            // independently.
            _ChangePriceQtyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Recomputes both button flags from the current values. The constructor calls it, and so
        /// does the ExecType setter. A change to OrderQty, OrderType or Group alone does not call
        /// it, so the flags stay as they were until ExecType changes.
        /// </summary>
        private void SetBtnEnable()
        {
            // ExecType codes that disable BtnEnable. ExecType 3 gives false, and ExecType 0 gives
            // true.
            int[] array = new int[] { 3, 5, 7, 8, 10, 11, 12, 15 };
            if (array.Contains(this.ExecType))
                this.BtnEnable = false;
            else
                this.BtnEnable = true;

            // Only writes a trace line for grouped orders and has no effect on the flags.
            if (this.Group.Contains("OTO") || this.Group.Contains("OCO") || this.Group.Contains("OTOCO"))
            {
                Trace.WriteLine(Group + " " + this.ReportID);
            }

            //更改價量按鈕是否顯示
            string showchangepriceqty = Func.GetAppCommonProperty("OrderManager_ShowChangePriceQtyButton","1").ToString();
            // The setting is read as a string with "1" as its default. Any other value disables
            // the change button for every row.
            if (showchangepriceqty == "1")
            {
                //無效單不顯示 沒剩餘數量不顯示
                if (this.OrderQty <= 0)
                {
                    this.ChangeBtnEnable = false;
                    return;
                }

                //取消 有效 過濾價過濾量過濾IOC 正式改單後的委託  OTO ,OCO,OTOCO不能更改
                int[] arrayChange = new int[] { 3, 5, 7, 8, 10, 11 };

                // The list matches the BtnEnable list minus 12 and 15. With ExecType 12 and
                // OrderQty 5 in an ungrouped row whose OrderType is not 5 or 6, BtnEnable is false
                // but ChangeBtnEnable is true. Any Group text containing "OTO" or "OCO" blocks the
                // change button.
                if (arrayChange.Contains(this.ExecType) || this.OrderType == 5 || this.OrderType == 6 || this.Group.Contains("OTO") || this.Group.Contains("OCO") || this.Group.Contains("OTOCO"))
                {
                    this.ChangeBtnEnable = false;
                    return;
                }

                this.ChangeBtnEnable = true;
                return;
            }
            this.ChangeBtnEnable = false;   //不用顯示
        }
        #region 共用

        /// <summary>
        /// 解決key重複無法展現之問題
        /// </summary>
        public string RowTitle
        {
            // Always returns "" and the setter discards input, so every row gives the same value
            // for this column.
            get
            {
                return "";
            }
            set { }
        }

        /// <summary>
        /// 日期
        /// </summary>
        string _Date;
        /// <summary>
        /// All the simple setters below share one pattern. They return early when the value is
        /// equal, so no event fires, and otherwise they store the value and notify under the
        /// property's own name.
        /// </summary>
        public string Date
        {
            set
            {
                if (_Date == value) return;
                _Date = value;
                Notify("Date");
            }
            get { return _Date; }
        }

        /// <summary>
        /// 時間
        /// </summary>
        string _Time;
        public string Time
        {
            set
            {
                if (_Time == value) return;
                _Time = value;
                Notify("Time");
            }
            get { return _Time; }
        }

        /// <summary>
        /// 期貨商代號
        /// </summary>
        string _BrokerID;
        public string BrokerID
        {
            set
            {
                if (_BrokerID == value) return;
                _BrokerID = value;
                Notify("BrokerID");
            }
            get { return _BrokerID; }
        }

        /// <summary>
        /// 帳號
        /// </summary>
        string _Account;
        public string Account
        {
            set
            {
                if (_Account == value) return;
                _Account = value;
                Notify("Account");
            }
            get { return _Account; }
        }

        /// <summary>
        /// 帳號名稱
        /// </summary>
        public string AccountName
        {
            get
            {
                // Looks up the shared name table with a key built as BrokerID, a hyphen, then
                // Account. For example, BrokerID "A" and Account "123" give "A-123". A missing key
                // returns "" instead of throwing.
                if (!Common.dict_accountName.ContainsKey(BrokerID + "-" + Account))
                    return "";
                return Common.dict_accountName[BrokerID + "-" + Account];
            }
            set { }
        }

        public string ShowAccount
        {
            set { }
            get
            {
                // Passes Account through unchanged, and the setter is a no-op, so only the Account
                // setter can change what is shown.
                return Account;
            }
        }
      

        /// <summary>
        /// 報價
        /// </summary>
        string _Product;
        public string Product
        {
            set
            {
                if (_Product == value) return;
                _Product = value;
                Notify("Product");
            }
            get { return _Product; }
        }

        string _ProductName;
        public string ProductName
        {
            set
            {
                if (_ProductName == value) return;
                _ProductName = value;
                Notify("ProductName");
            }
            get { return _ProductName; }
        }

        /// <summary>
        /// 買賣(買 \u3000賣)
        /// </summary>
        string _BuySell;
        /// <summary>
        /// The setter stores the raw code, while the getter returns localized text. "1" yields the
        /// buy label followed by an ideographic space, "2" yields a leading ideographic space then
        /// the sell label, and anything else yields "". The padding shifts the two labels apart so
        /// they line up in a column.
        /// </summary>
        public string BuySell    //1=買，2=賣
        {
            set
            {
                if (_BuySell == value) return;
                _BuySell = value;
                Notify("BuySell");
            }
            get
            {
                if (_BuySell=="1")
                    return Func.GetResource("TradeReport.k30").ToString() + "\u3000"; //買 \u3000
                else if (_BuySell=="2")
                    return "\u3000" + Func.GetResource("TradeReport.k31").ToString(); //賣
                else
                    return "";
            }
        }

        /// <summary>
        /// 開平倉(O:新倉 C:平倉)
        /// </summary>
        int _PositionEffect;
        public int PositionEffect          //0=新倉，1=平倉
        {
            set
            {
                if (_PositionEffect == value) return;
                _PositionEffect = value;
                // Can set C14 to "Y" but never clears it. Switching away from 3 leaves the earlier
                // mark in place.
                if (!_Symbol.StartsWith("TC.S.") && _PositionEffect == 3)//組合單:註記成新倉
                {
                    _C14 = "Y";
                    Notify("C14");
                }
                Notify("PositionEffect");
                // PositionEffectString is computed, so it is notified whenever its source changes.
                Notify("PositionEffectString");
            }
            get { return _PositionEffect; }
        }

        public string PositionEffectString
        {
            get
            {
                if (_Symbol.StartsWith("TC.S."))
                    return "";
                else
                {
                    string res = "-";
                    // Builds the resource key from the number, for example 1 gives
                    // "PositionEffect.k1", and also passes the number itself to GetResource. A
                    // negative value shows "-".
                    if (PositionEffect >= 0)
                        res = Func.GetResource("PositionEffect.k" + PositionEffect, PositionEffect).ToString();
                    return res;
                }
            }
            set { }
        }

        /// <summary>
        /// 狀態
        /// </summary>
        string _Status;
        public string Status
        {
            set
            {
                if (_Status == value) return;
                _Status = value;
                Notify("Status");
            }
            get { return _Status; }
        }

        /// <summary>
        /// 新量
        /// </summary>
        int _OrderQty;
        public int OrderQty
        {
            set
            {
                if (_OrderQty == value) return;
                _OrderQty = value;
                Notify("OrderQty");
                // OrderQtyString is derived from this field, so both names are notified.
                Notify("OrderQtyString");
            }
            get { return _OrderQty; }
        }

        public string OrderQtyString
        {
            get
            {
                // Zero is shown as a blank cell, not "0".
                if (_OrderQty != 0)
                    return _OrderQty.ToString();
                else
                    return "";
            }
            set { }
        }

        /// <summary>
        /// 新量
        /// </summary>
        int _OrderQty_Change;
        /// <summary>
        /// Editable quantity for the change-price/quantity action. It is seeded from leavesqty in
        /// the constructor and kept separate from OrderQty so edits do not alter the reported
        /// value.
        /// </summary>
        public int OrderQty_Change
        {
            set
            {
                if (_OrderQty_Change == value) return;
                _OrderQty_Change = value;
                Notify("OrderQty_Change");
            }
            get { return _OrderQty_Change; }
        }

        /// <summary>
        /// 已成交量
        /// </summary>
        int _CumQty;
        public int CumQty
        {
            set
            {
                if (_CumQty == value) return;
                _CumQty = value;
                Notify("CumQty");
            }
            get { return _CumQty; }
        }

        /// <summary>
        /// 新價
        /// </summary>
        string _OrderPrice;
        public string OrderPrice
        {
            set
            {
                if (_OrderPrice == value) return;
                _OrderPrice = value;
                Notify("OrderPrice");
            }
            get
            {
                return _OrderPrice;
            }
        }


        /// <summary>
        /// 新價
        /// </summary>
        string _OrderPrice_Change;
        /// <summary>
        /// Editable price seeded from the reported order price. Editing it does not alter
        /// OrderPrice.
        /// </summary>
        public string OrderPrice_Change
        {
            set
            {
                if (_OrderPrice_Change == value) return;
                _OrderPrice_Change = value;
                Notify("OrderPrice_Change");
            }
            get { return _OrderPrice_Change; }
        }

        /// <summary>
        /// 成交均價
        /// </summary>
        string _AvgPrice;
        public string AvgPrice
        {
            set
            {
                if (_AvgPrice == value) return;
                _AvgPrice = value;
                Notify("AvgPrice");
            }
            get { return _AvgPrice; }
        }

        /// <summary>
        /// 證券公司代號
        /// </summary>
        string _C13;
        public string C13
        {
            set
            {
                if (_C13 == value) return;
                _C13 = value;
                Notify("C13");
            }
            get { return _C13; }
        }

        /// <summary>
        /// 開平倉註記
        /// </summary>
        string _C14;
        public string C14
        {
            set
            {
                if (_C14 == value) return;
                _C14 = value;
                Notify("C14");
            }
            get { return _C14; }
        }

        /// <summary>
        /// 停損價
        /// </summary>
        string _StopPrice;
        public string StopPrice
        {
            set
            {
                if (_StopPrice == value) return;
                _StopPrice = value;
                Notify("StopPrice");
            }
            get { return _StopPrice; }
        }

        /// <summary>
        /// 停損價
        /// </summary>
        string _StopPrice_Change;
        /// <summary>
        /// Editable stop price seeded from the reported stop price. It is independent of StopPrice
        /// after construction.
        /// </summary>
        public string StopPrice_Change
        {
            set
            {
                if (_StopPrice_Change == value) return;
                _StopPrice_Change = value;
                Notify("StopPrice_Change");
            }
            get { return _StopPrice_Change; }
        }

        /// <summary>
        /// 委託狀態文字敘述
        /// </summary>
        string _ExecTypeText;
        public string ExecTypeText
        {
            set
            {
                // Compares the incoming raw text with the stored, already extracted value. Setting
                // the same raw text twice can therefore parse and notify again, because the stored
                // form usually differs from the raw form.
                if (_ExecTypeText == value) return;
                _ExecTypeText = value;
                // Uses the same bracket extraction as the constructor. For example, "X[Filled]"
                // becomes "Filled" and text without '[' becomes "".
                if (_ExecTypeText.Contains("["))
                {
                    string[] splittext = _ExecTypeText.Split('[');
                    if (splittext.Length > 1)
                    {
                        _ExecTypeText = splittext[1].Trim();
                        if (_ExecTypeText.EndsWith("]"))
                            _ExecTypeText = _ExecTypeText.Substring(0, _ExecTypeText.Length - 1);
                    }
                }
                else
                    _ExecTypeText = "";

                // Checks the raw value, not the extracted field, so it logs only when the brackets
                // held nothing. Unlike the constructor, it reads OrderID and ReportID through the
                // properties.
                if (_ExecTypeText == "" && value != "" && value.Contains("["))
                {
                    I4Framework.Func.SystemLogger(I4Framework.Define.LogStatus.錯誤, this, "OrderID=" + OrderID + " ReportID=" + ReportID + " ExecTypeText=" + value);
                }

                Notify("ExecTypeText");
            }
            get {
                return _ExecTypeText;
            }
        }

        /// <summary>
        /// 營業員
        /// </summary>
        string _Trader;
        public string Trader
        {
            set
            {
                if (_Trader == value) return;
                _Trader = value;
                Notify("Trader");
            }
            get { return _Trader; }
        }

        /// <summary>
        /// 傳票類型
        /// </summary>
        int _OrderType;
        public int OrderType          
        {
            set
            {
                if (_OrderType == value) return;
                _OrderType = value;
                Notify("OrderType");
                // OrderTypeString depends on this field, so both names are notified.
                Notify("OrderTypeString");
            }
            get
            {
                return _OrderType;
            }
        }
        public string OrderTypeString
        {
            get
            {
                string res = "-";
                // Zero shows "-". Any other number is turned into text by Util.GetOrderTypeText.
                if (OrderType != 0)
                    res = Util.GetOrderTypeText(OrderType);
                return res;
            }
            set { }
        }
        /// <summary>
        /// 委託條件
        /// </summary>
        int _TimeInForce;
        public int TimeInForce
        {
            set
            {
                if (_TimeInForce == value) return;
                _TimeInForce = value;
                Notify("TimeInForce");
            }
            get
            {
                return _TimeInForce;                
            }
        }

        public string TimeInForceString
        {
            get
            {
                // The key is "TradeReport.k53" followed by the number, so 1 gives
                // "TradeReport.k531" and 0 gives "TradeReport.k530". The setter for TimeInForce
                // does not notify this name.
                return Func.GetResource("TradeReport.k53"+_TimeInForce, _TimeInForce.ToString()).ToString();
            }
            set { }
        }

        /// <summary>
        /// 刪單btn
        /// </summary>
        bool _BtnEnable;
        /// <summary>
        /// Set only by SetBtnEnable in the shown code, from the ExecType list there.
        /// </summary>
        public bool BtnEnable
        {
            set
            {
                if (_BtnEnable == value) return;
                _BtnEnable = value;
                Notify("BtnEnable");
            }
            get { return _BtnEnable; }
        }
        /// <summary>
        /// 更改btn
        /// </summary>
        bool _ChangeBtnEnable;
        /// <summary>
        /// Set only by SetBtnEnable. It is false whenever the app setting is not "1" or OrderQty is
        /// zero or less.
        /// </summary>
        public bool ChangeBtnEnable
        {
            set
            {
                if (_ChangeBtnEnable == value) return;
                _ChangeBtnEnable = value;
                Notify("ChangeBtnEnable");
            }
            get { return _ChangeBtnEnable; }
        }

        /// <summary>
        /// ReportID
        /// </summary>
        string _ReportID;
        public string ReportID
        {
            set
            {
                if (_ReportID == value) return;
                _ReportID = value;
                Notify("ReportID");
                // ShowID is kept in step here because it depends on both ReportID and OrderID.
                this._ShowID = this._OrderID == "" ? this._ReportID : this._OrderID;
                Notify("ShowID");
            }
            get { return _ReportID; }
        }

        /// <summary>
        /// 策略單號
        /// </summary>
        string _OrderID;
        public string OrderID
        {
            set
            {
                if (_OrderID == value) return;
                _OrderID = value;
                Notify("OrderID");
                // With a non-empty OrderID, ShowID takes it. Clearing OrderID to "" makes ShowID
                // fall back to ReportID.
                this._ShowID = this._OrderID == "" ? this._ReportID : this._OrderID;
                Notify("ShowID");
            }
            get { return _OrderID; }
        }

        /// <summary>
        /// 顯示單號(策略單號ReportID)
        /// </summary>
        string _ShowID;
        public string ShowID
        {
            set
            {
                // Ignores the assigned value and only recomputes from OrderID and ReportID, so
                // ShowID cannot be set directly.
                _ShowID = this._OrderID == "" ? this._ReportID : this._OrderID;
                Notify("ShowID");
            }
            get { return _ShowID; }
        }

        /// <summary>
        /// COND
        /// </summary>
        string _COND;
        public string COND
        {
            set
            {
                if (_COND == value) return;
                _COND = value;
                Notify("COND");
            }
            get { return _COND; }
        }

        /// <summary>
        /// ItsOdSeq
        /// </summary>
        string _ItsOdSeq;
        public string ItsOdSeq
        {
            set
            {
                if (_ItsOdSeq == value) return;
                _ItsOdSeq = value;
                Notify("ItsOdSeq");
            }
            get { return _ItsOdSeq; }
        }

        /// <summary>
        /// ExecType 執行種類匯報
        /// </summary>
        int _ExecType;
        public int ExecType
        {
            set
            {
                if (_ExecType == value) return;
                _ExecType = value;
                Notify("ExecType");
                if (_ExecType == 2 || _ExecType == 7 || _ExecType == 10 || _ExecType == 12)   //成交
                {
                    // Assigns through the ColorExecType property, not the field, so bindings on
                    // the colour are notified. If the code did not change, no event is raised.
                    ColorExecType = 0;
                }
                else if (_ExecType == 0)   //委託
                {
                    ColorExecType = 1;
                }
                else if (_ExecType == 3)   //取消
                {
                    ColorExecType = 2;
                }
                else //刪單 拒絕
                {
                    ColorExecType = 3;
                }
                // Reruns the button rules because they depend mainly on ExecType.
                SetBtnEnable();
            }
            get { return _ExecType; }
        }

        /// <summary>
        /// 剩餘量
        /// </summary>
        int _LeavesQty;
        public int LeavesQty
        {
            set
            {
                if (_LeavesQty == value) return;
                _LeavesQty = value;
                Notify("LeavesQty");
                Notify("LeavesQtyString");
            }
            get { return _LeavesQty; }
        }

        public string LeavesQtyString
        {
            get
            {
                // Returns "" only when both Product is empty and the quantity is zero. A real
                // product with zero remaining shows "0".
                if (Product == "" && _LeavesQty == 0)
                    return "";
                return _LeavesQty.ToString();
            }
            set { }
        }

        /// <summary>
        /// 履約價
        /// </summary>
        string _StrikePrice;
        public string StrikePrice
        {
            set
            {
                if (_StrikePrice == value) return;
                _StrikePrice = value;
                Notify("StrikePrice");
            }
            get { return _StrikePrice; }
        }

        /// <summary>
        /// 買賣權
        /// </summary>
        string _CallPut;
        public string CallPut
        {
            set
            {
                if (_CallPut == value) return;
                _CallPut = value;
                Notify("CallPut");
            }
            get { return _CallPut; }
        }

        /// <summary>
        /// symbol
        /// </summary>
        string _Symbol;
        public string Symbol
        {
            set
            {
                if (_Symbol == value) return;
                _Symbol = value;
                Notify("Symbol");
            }
            get { return _Symbol; }
        }

        /// <summary>
        /// Group
        /// </summary>
        string _Group;
        public string Group
        {
            set
            {
                if (_Group == value) return;
                _Group = value;
                Notify("Group");
            }
            get { return _Group; }
        }

        /// <summary>
        /// GroupID
        /// </summary>
        string _GroupID;
        public string GroupID
        {
            set
            {
                if (_GroupID == value) return;
                _GroupID = value;
                Notify("GroupID");
            }
            get { return _GroupID; }
        }

        /// <summary>
        /// StrategyNo
        /// </summary>
        string _StrategyNo;
        public string StrategyNo
        {
            set
            {
                if (_StrategyNo == value) return;
                _StrategyNo = value;
                Notify("StrategyNo");
            }
            get { return _StrategyNo; }
        }

        /// <summary>
        /// Strategy
        /// </summary>
        string _Strategy;
        public string Strategy
        {
            set
            {
                if (_Strategy == value) return;
                _Strategy = value;
                Notify("Strategy");
            }
            get { return _Strategy; }
        }

        /// <summary>
        /// GroupQty
        /// </summary>
        int _GroupQty;
        /// <summary>
        /// Starts at 0 from the constructor, while the other strategy and group strings start as ""
        /// and GroupID stays null.
        /// </summary>
        public int GroupQty
        {
            set
            {
                if (_GroupQty == value) return;
                _GroupQty = value;
                Notify("GroupQty");
            }
            get { return _GroupQty; }
        }

        /// <summary>
        /// UID
        /// </summary>
        string _UID;
        public string UID
        {
            set
            {
                if (_UID == value) return;
                _UID = value;
                Notify("UID");
            }
            get { return _UID; }
        }

        /// <summary>
        /// GroupPrice
        /// </summary>
        string _GroupPrice;
        public string GroupPrice
        {
            set
            {
                if (_GroupPrice == value) return;
                _GroupPrice = value;
                Notify("GroupPrice");
            }
            get { return _GroupPrice; }
        }

        /// <summary>
        /// 買賣方文字顏色
        /// </summary>
        int _ColorSide;
        /// <summary>
        /// Set once in the constructor from the raw BuySell code: 3 for "1", 4 otherwise.
        /// </summary>
        public int ColorSide
        {
            set
            {
                if (_ColorSide == value) return;
                _ColorSide = value;
                Notify("ColorSide");
            }
            get { return _ColorSide; }
        }

        /// <summary>
        /// 回補狀態文字顏色
        /// </summary>
        int _ColorExecType;
        /// <summary>
        /// One of four codes, 0 to 3, derived from ExecType in the constructor and in the ExecType
        /// setter.
        /// </summary>
        public int ColorExecType
        {
            set
            {
                if (_ColorExecType == value) return;
                _ColorExecType = value;
                Notify("ColorExecType");
            }
            get { return _ColorExecType; }
        }

        /// <summary>
        /// 改價改量按鈕是否顯示
        /// </summary>
        Visibility _ChangePriceQtyVisibility;
        /// <summary>
        /// Starts Collapsed, and the shown code never changes it except through this setter.
        /// </summary>
        public Visibility ChangePriceQtyVisibility
        {
            set
            {
                if (_ChangePriceQtyVisibility == value) return;
                _ChangePriceQtyVisibility = value;
                Notify("ChangePriceQtyVisibility");
            }
            get { return _ChangePriceQtyVisibility; }
        }

        public ObservableCollection<ReportData> DetailData
        {
            set
            {
                // Compares references, so assigning the same collection instance does nothing.
                // Changes to the collection's contents are reported by the collection's own
                // events, not by this property.
                if (this._DetailData == value) return;
                this._DetailData = value;
                Notify("DetailData");
            }
            get { return _DetailData; }
        }
        #endregion
    }


}
