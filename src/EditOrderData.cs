/*
 * Holds the editable fields of one order for data binding. Each property setter stores a new value
 * and raises PropertyChanged with that property's name. When the new value equals the stored one,
 * the setter returns early, so assigning the same value again raises no event.
 */
using I4Framework;

namespace Order
{
    /// <summary>
    /// No constructor is declared, so every string starts as null and the three integers start at 0
    /// until a caller sets them.
    /// </summary>
    public class EditOrderData: System.ComponentModel.INotifyPropertyChanged
    {
        private string _StrikePrice;
        private string _Contract;
        private int _OrderType;
        private string _OrderTypeString;
        private int _TimeInForce;
        private string _TimeInForceString;
        private string _Price;
        private string _StopPrice;
        private int _Qty;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 欄位值變更通知
        /// </summary>
        /// <param name="propName"></param>
        protected void Notify(string propName)
        {
            // With no subscriber the event field is null, and the notification is skipped.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        public string StrikePrice { get { return _StrikePrice; } set { if (_StrikePrice == value) return; _StrikePrice = value; Notify("StrikePrice"); } }
        public string Contract { get { return _Contract; } set { if (_Contract == value) return; _Contract = value; Notify("Contract"); } }
        /// <summary>
        /// OrderType and OrderTypeString are stored independently, so setting one neither updates
        /// nor notifies the other; the same holds for TimeInForce and TimeInForceString.
        /// </summary>
        public int OrderType { get { return _OrderType; } set { if (_OrderType == value) return; _OrderType = value; Notify("OrderType"); } }
        public string OrderTypeString { get { return _OrderTypeString; } set { if (_OrderTypeString == value) return; _OrderTypeString = value; Notify("OrderTypeString"); } }
        public int TimeInForce { get { return _TimeInForce; } set { if (_TimeInForce == value) return; _TimeInForce = value; Notify("TimeInForce"); } }
        public string TimeInForceString { get { return _TimeInForceString; } set { if (_TimeInForceString == value) return; _TimeInForceString = value; Notify("TimeInForceString"); } }
        /// <summary>
        /// Prices are kept as text and compared by string value, so "10" and "10.0" count as
        /// different and both notify.
        /// </summary>
        public string Price { get { return _Price; } set { if (_Price == value) return; _Price = value; Notify("Price"); } }
        public string StopPrice { get { return _StopPrice; } set { if (_StopPrice == value) return; _StopPrice = value; Notify("StopPrice"); } }
        public int Qty { get { return _Qty; } set { if (_Qty == value) return; _Qty = value; Notify("Qty"); } }
    }
}
