/*
 * A host control that fixes a product type and, on its first load, adds a hidden ToggleButtons for
 * the account and broadcasts the type as a change message. The type is written to the static
 * ToggleButtons.productType, which every instance shares, so the most recent write applies to all.
 */
using Newtonsoft.Json.Linq;
using I4Framework;
using I4Framework.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Order
{
    public partial class OrderReport : System.Windows.Controls.UserControl
    {
        private string account = "";
        /// <summary>
        /// Loaded can fire more than once; this flag keeps the child and the message to the first
        /// load only.
        /// </summary>
        private bool isFirstLoad = true;
        private int productType = 0;

        public OrderReport(String acc = "", int product_type = 0)
        {
            Init(acc, product_type);
        }

        public OrderReport(String acc = "")
        {
            Init(acc, 0);
        }

        public OrderReport()
        {
            Init("", 0);
        }

        private void Init(String acc, int product_type)
        {
            InitializeComponent();
            account = acc;
            productType = product_type;
            this.Loaded += new RoutedEventHandler(OrderReport_Loaded);
            // Written here and again on first load, where a numeric Tag may replace it.
            ToggleButtons.productType = product_type;
        }

        private void OrderReport_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (isFirstLoad)
            {
                isFirstLoad = false;
                int val = productType;

                if (Tag != null)
                {
                    int n = 0;
                    if (int.TryParse(Tag.ToString(), out n))
                    {
                        val = n;
                    }
                }

                // A numeric Tag overrides the constructor's product_type; a missing or non-numeric
                // Tag keeps it.
                ToggleButtons.productType = val;

                ToggleButtons tb = new ToggleButtons(account);
                tb.Visibility = Visibility.Collapsed;
                // Added collapsed, so it is part of the tree without being shown.
                grid.Children.Add(tb);

                //用於切換下單內容
                Func.SendMessage(this, Define.MessageType.CHANGE, val, "OrderManager_ChangeProductType");
            }
        }

    }
}
