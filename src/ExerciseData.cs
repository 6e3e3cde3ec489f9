/*
 * Represents one exercise declaration record for display. The constructor copies every received
 * value into its field without raising events, and decides BtnEnable from ActionType and
 * ExecStatus. It then fills Product and ProductName by looking the symbol up through
 * TCoreAPI.Util. After construction, each public setter stores a changed value and raises
 * PropertyChanged, skipping values equal to the stored ones. ExecStatusString is rebuilt from
 * ExecStatus on every read, so the ExecStatus setter notifies both names.
 */
using System;
using System.Collections.Generic;
using I4Framework;

namespace Order
{
    /// <summary>
    /// Nearly every value, including Volume and the flags, is kept as a string exactly as passed
    /// in; nothing in this class parses or validates them.
    /// </summary>
    public class ExerciseData: System.ComponentModel.INotifyPropertyChanged
    {
        private string _LoginID;
        private string _UserName;
        private string _BrokerID;
        private string _BrokerName;
        private string _Account;
        private string _AccountName;
        private string _Symbol;
        /// <summary>
        /// _Product and _ProductName are not constructor parameters; they are filled only by the
        /// symbol lookups at the end of the constructor.
        /// </summary>
        private string _Product;
        private string _ProductName;
        private string _Volume;
        private string _OffsetFlag;
        private string _HedgeFlag;
        private string _ActionType;
        private string _PosiDirection;
        private string _ReservePositionFlag;
        private string _CloseFlag;
        private string _RequestID;
        private string _ExchangeID;
        private string _ExchangeInstID;
        private string _TradingDay;
        private string _SettlementID;
        private string _InsertDate;
        private string _InsertTime;
        private string _CancelTime;
        private string _ExecResult;
        private string _StatusMsg;
        /// <summary>
        /// Computed once in the constructor. Later changes to ActionType or ExecStatus through
        /// their setters do not recompute it, so a caller that changes either one must set
        /// BtnEnable itself to keep them in step.
        /// </summary>
        private bool _BtnEnable;
        private string _ExecOrderSysID;
        /// <summary>
        /// Also feeds ExecStatusString, which joins this value, a colon and the resource text found
        /// under the key "ExecStatus." plus this value. For "0", the key is "ExecStatus.0" and the
        /// result starts with "0:".
        /// </summary>
        private string _ExecStatus;
        #region 下單成功之後過來的物件
        /// <summary>
        /// Holds an arbitrary object; the constructor points it at this instance, and the public
        /// dataobj property can replace it.
        /// </summary>
        private object _dataobj;
        #endregion

        /// <summary>
        /// Raised by Notify from every public setter except those of RowTitle, ExecStatusString and
        /// dataobj.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// 欄位值變更通知
        /// </summary>
        /// <param name="propName"></param>
        protected void Notify(string propName)
        {
            // With no subscriber the event field is null, so nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
        /// <summary>
        /// Parameters are assigned straight to the backing fields, bypassing the setters, so no
        /// PropertyChanged fires during construction. All parameters are strings, so a caller that
        /// swaps two arguments still compiles and silently fills the wrong fields.
        /// </summary>
        public ExerciseData(string loginID, string userName, string brokerID, string brokerName, string account, string accountName, string symbol,
            string volume, string offsetFlag, string hedgeFlag, string actionType, string posiDirection, string reservePositionFlag,
            string closeFlag, string requestID, string exchangeID, string exchangeInstID, string tradingDay, string settlementID,
            string insertDate, string insertTime, string cancelTime, string execResult, string statusMsg, string execOrderSysID, string execStatus)
        {
            // A consumer reading dataobj gets the record itself until something replaces it.
            this._dataobj = this;
            this._LoginID = loginID;
            this._UserName = userName;
            this._BrokerID = brokerID;
            this._BrokerName = brokerName;
            this._Account = account;
            this._AccountName = accountName;
            this._Symbol = symbol;
            this._Volume = volume;
            this._OffsetFlag = offsetFlag;
            this._HedgeFlag = hedgeFlag;
            this._ActionType = actionType;
            this._PosiDirection = posiDirection;
            this._ReservePositionFlag = reservePositionFlag;
            this._CloseFlag = closeFlag;
            this._RequestID = requestID;
            this._ExchangeID = exchangeID;
            this._ExchangeInstID = exchangeInstID;
            this._TradingDay = tradingDay;
            this._SettlementID = settlementID;
            this._InsertDate = insertDate;
            this._InsertTime = insertTime;
            this._CancelTime = cancelTime;
            this._ExecResult = execResult;
            this._StatusMsg = statusMsg;
            this._ExecOrderSysID = execOrderSysID;
            this._ExecStatus = execStatus;
            // 設定可否可以取消或修改，動作為1或2時，且執行狀態不為-1則可
            if (this._ActionType == "1" || this._ActionType == "2")
            {
                // Example: ActionType "1" or "2" with ExecStatus "0" enables the button, while
                // ActionType "2" with ExecStatus "-1", or ActionType "0" with any status, disables
                // it. The comparisons are exact string matches, so " 1" or a null ActionType
                // counts as disabled.
                if (this._ExecStatus != "-1")
                {
                    this._BtnEnable = true;
                }
                else
                {
                    this._BtnEnable = false;
                }
            }
            else
            {
                this._BtnEnable = false;
            }
            // 取得商品其他訊息
            this._Product = TCoreAPI.Util.GetProductShowName(this._Symbol);
            // GetProductShowName above runs outside this try, so an exception from it reaches the
            // caller; only the lookup below is guarded.
            try
            {
                // SymbolLookup is queried with the symbol-file id and this record's symbol, and
                // only the first returned entry is used.
                List<string> si = TCoreAPI.Util.SymbolLookup((int)TCoreService.Define.FILE_ID.File_Symbol, this._Symbol);
                // An empty list or a blank first entry leaves _ProductName null.
                if (si.Count > 0 && si[0].Trim() != "")
                {
                    // The entry is read as comma-separated text, and its second field becomes the
                    // product name; for an entry "A,B,C" that is "B". An entry with no comma makes
                    // index 1 out of range, which lands in the catch below.
                    this._ProductName = si[0].Split(',')[1];
                }
            }
            catch (Exception ex)
            {
                // Lookup failures, including a null list or a missing second field, are logged
                // with SYS_ERROR status and swallowed. Construction still succeeds, with
                // ProductName left unset.
                Func.SystemLogger(Define.LogStatus.SYS_ERROR, this, new string[] { ex.Message + System.Environment.NewLine + ex.StackTrace });
            }
        }

        /// <summary>
        /// 行物件識別碼
        /// </summary>
        public string RowTitle { get { return ""; } set { } }
        /// <summary>
        /// 登入帳號
        /// </summary>
        public string LoginID { get { return this._LoginID; } set { if (this._LoginID == value) return; this._LoginID = value; this.Notify("LoginID"); } }
        /// <summary>
        /// 登入名稱
        /// </summary>
        public string UserName { get { return this._UserName; } set { if (this._UserName == value) return; this._UserName = value; this.Notify("UserName"); } }
        /// <summary>
        /// 經紀商代號
        /// </summary>
        public string BrokerID { get { return this._BrokerID; } set { if (this._BrokerID == value) return; this._BrokerID = value; this.Notify("BrokerID"); } }
        /// <summary>
        /// 經紀商名稱
        /// </summary>
        public string BrokerName { get { return this._BrokerName; } set { if (this._BrokerName == value) return; this._BrokerName = value; this.Notify("BrokerName"); } }
        /// <summary>
        /// 交易帳號
        /// </summary>
        public string Account { get { return this._Account; } set { if (this._Account == value) return; this._Account = value; this.Notify("Account"); } }
        /// <summary>
        /// 交易帳號名稱
        /// </summary>
        public string AccountName { get { return this._AccountName; } set { if (this._AccountName == value) return; this._AccountName = value; this.Notify("AccountName"); } }
        /// <summary>
        /// 系統商品代號
        /// </summary>
        public string Symbol { get { return this._Symbol; } set { if (this._Symbol == value) return; this._Symbol = value; this.Notify("Symbol"); } }
        /// <summary>
        /// 顯示商品代號
        /// </summary>
        public string Product { get { return this._Product; } set { if (this._Product == value) return; this._Product = value; this.Notify("Product"); } }
        /// <summary>
        /// 顯示商品名稱
        /// </summary>
        public string ProductName { get { return this._ProductName; } set { if (this._ProductName == value) return; this._ProductName = value; this.Notify("ProductName"); } }
        /// <summary>
        /// 數量
        /// </summary>
        public string Volume { get { return this._Volume; } set { if (this._Volume == value) return; this._Volume = value; this.Notify("Volume"); } }
        /// <summary>
        /// 開平倉標記
        /// </summary>
        public string OffsetFlag { get { return this._OffsetFlag; } set { if (this._OffsetFlag == value) return; this._OffsetFlag = value; this.Notify("OffsetFlag"); } }
        /// <summary>
        /// 投機套利
        /// </summary>
        public string HedgeFlag { get { return this._HedgeFlag; } set { if (this._HedgeFlag == value) return; this._HedgeFlag = value; this.Notify("HedgeFlag"); } }
        /// <summary>
        /// 執行宣告動作
        /// Action:
        ///0-錄入
        ///1-撤單
        ///2-修改
        /// </summary>
        public string ActionType { get { return this._ActionType; } set { if (this._ActionType == value) return; this._ActionType = value; this.Notify("ActionType"); } }
        /// <summary>
        /// 持倉方向
        /// </summary>
        public string PosiDirection { get { return this._PosiDirection; } set { if (this._PosiDirection == value) return; this._PosiDirection = value; this.Notify("PosiDirection"); } }
        /// <summary>
        /// 保留持倉
        /// </summary>
        public string ReservePositionFlag { get { return this._ReservePositionFlag; } set { if (this._ReservePositionFlag == value) return; this._ReservePositionFlag = value; this.Notify("ReservePositionFlag"); } }
        /// <summary>
        /// 對沖平倉
        /// </summary>
        public string CloseFlag { get { return this._CloseFlag; } set { if (this._CloseFlag == value) return; this._CloseFlag = value; this.Notify("CloseFlag"); } }
        /// <summary>
        /// 自編單號
        /// </summary>
        public string RequestID { get { return this._RequestID; } set { if (this._RequestID == value) return; this._RequestID = value; this.Notify("RequestID"); } }
        /// <summary>
        /// 交易所
        /// </summary>
        public string ExchangeID { get { return this._ExchangeID; } set { if (this._ExchangeID == value) return; this._ExchangeID = value; this.Notify("ExchangeID"); } }
        /// <summary>
        /// 交易代號
        /// </summary>
        public string ExchangeInstID { get { return this._ExchangeInstID; } set { if (this._ExchangeInstID == value) return; this._ExchangeInstID = value; this.Notify("ExchangeInstID"); } }
        /// <summary>
        /// 交易日
        /// </summary>
        public string TradingDay { get { return this._TradingDay; } set { if (this._TradingDay == value) return; this._TradingDay = value; this.Notify("TradingDay"); } }
        /// <summary>
        /// 結算單號
        /// </summary>
        public string SettlementID { get { return this._SettlementID; } set { if (this._SettlementID == value) return; this._SettlementID = value; this.Notify("SettlementID"); } }
        /// <summary>
        /// 申報日期
        /// </summary>
        public string InsertDate { get { return this._InsertDate; } set { if (this._InsertDate == value) return; this._InsertDate = value; this.Notify("InsertDate"); } }
        /// <summary>
        /// 申報時間
        /// </summary>
        public string InsertTime { get { return this._InsertTime; } set { if (this._InsertTime == value) return; this._InsertTime = value; this.Notify("InsertTime"); } }
        /// <summary>
        /// 撤銷時間
        /// </summary>
        public string CancelTime { get { return this._CancelTime; } set { if (this._CancelTime == value) return; this._CancelTime = value; this.Notify("CancelTime"); } }
        /// <summary>
        /// 執行結果
        /// </summary>
        public string ExecResult { get { return this._ExecResult; } set { if (this._ExecResult == value) return; this._ExecResult = value; this.Notify("ExecResult"); } }
        /// <summary>
        /// 報單提示訊息
        /// </summary>
        public string StatusMsg { get { return this._StatusMsg; } set { if (this._StatusMsg == value) return; this._StatusMsg = value; this.Notify("StatusMsg"); } }
        /// <summary>
        /// 可否按鈕
        /// </summary>
        public bool BtnEnable { get { return this._BtnEnable; } set { if (this._BtnEnable == value) return; this._BtnEnable = value; this.Notify("BtnEnable"); } }
        /// <summary>
        /// 申報單號
        /// </summary>
        public string ExecOrderSysID { get { return this._ExecOrderSysID; } set { if (this._ExecOrderSysID == value) return; this._ExecOrderSysID = value; this.Notify("ExecOrderSysID"); } }
        /// <summary>
        /// 申報狀態
        /// </summary>
        public string ExecStatus { get { return this._ExecStatus; } set { if (this._ExecStatus == value) return; this._ExecStatus = value; this.Notify("ExecStatus"); this.Notify("ExecStatusString"); } }
        /// <summary>
        /// 取得申報狀態字串
        /// </summary>
        public string ExecStatusString { get { return this.ExecStatus + ":" + Func.GetResource("ExecStatus." + this.ExecStatus, "").ToString(); } set { } }
        #region 下單成功之後過來的物件
        /// <summary>
        /// Unlike the other properties, this setter neither checks for an equal value nor raises
        /// PropertyChanged, so bindings on dataobj are not refreshed by a write.
        /// </summary>
        public object dataobj { get { return this._dataobj; } set { this._dataobj = value; } }
        #endregion
    }
}
