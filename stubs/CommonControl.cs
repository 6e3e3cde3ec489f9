// Stand-in for CommonControl, the front end's shared control library: the side and order-kind
// codes that the module's converters compare with, and MainControl.
using System.Windows.Controls;

namespace CommonControl
{
    /// <summary>
    /// Side codes, the same as TC_TRADE_TYPE's.
    /// </summary>
    public enum DefConst { Null, Buy, Sell }

    /// <summary>
    /// Plain stand-in: the library's main control. The module creates one in the margin monitor
    /// and drops it; what the two flags select is not known from the module.
    /// </summary>
    public class MainControl : UserControl
    {
        public MainControl(bool first, bool second)
        {
        }
    }
}

namespace CommonControl.CommonDatatype
{
    public class type_def
    {
        /// <summary>
        /// 0 places an order, 1 deletes one, 2 changes one.
        /// </summary>
        public enum E_ORD_TYPE { E_O_TYPE_0, E_O_TYPE_1, E_O_TYPE_2 }
    }
}
