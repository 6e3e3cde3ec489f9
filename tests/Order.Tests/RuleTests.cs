using System.Collections.Generic;
using Order;
using Xunit;

namespace Order.Tests
{
    public class ColorTypeTests
    {
        /// <summary>
        /// Type 0 only compares with the reference: 1 above, 2 below, 0 equal. Type 1 adds the
        /// limits: 3 at the upper limit, 4 beyond the lower one. An upper limit of 0 or
        /// long.MinValue falls back to the plain comparison, so 160 against 100 gives 1.
        /// </summary>
        [Theory]
        [InlineData(0, long.MinValue, 100, 150, 50, 0)] // no value
        [InlineData(0, 0, 100, 150, 50, 0)]             // zero is neutral
        [InlineData(0, 100, 100, 150, 50, 0)]           // at reference
        [InlineData(0, 120, 100, 150, 50, 1)]           // above reference
        [InlineData(0, 80, 100, 150, 50, 2)]            // below reference
        [InlineData(1, 150, 100, 150, 50, 3)]           // at the upper limit
        [InlineData(1, 40, 100, 150, 50, 4)]            // beyond the lower limit
        [InlineData(1, 120, 100, 150, 50, 1)]           // between reference and upper limit
        [InlineData(1, 60, 100, 150, 50, 2)]            // between lower limit and reference
        [InlineData(1, 160, 100, 0, 50, 1)]             // upper limit 0: plain comparison
        [InlineData(1, 120, 100, long.MinValue, 50, 1)] // upper limit with no value: plain comparison
        [InlineData(2, 120, 100, 150, 50, 0)]           // other types are neutral
        public void getColorType_codes_the_price_against_reference_and_limits(int type, long value, long reference, long upper, long lower, int expected)
        {
            Assert.Equal(expected, Common.getColorType(type, value, reference, upper, lower));
        }
    }

    public class MarginDataTests
    {
        private static MarginData Row()
        {
            return new MarginData("Alice Chen", "alice", "B01", "1000001");
        }

        [Fact]
        public void Dynamic_follows_each_equity_input()
        {
            MarginData row = Row();
            // Each input is set in turn, and Dynamic is checked after each one. The last check
            // traces 100000 + 2500 - 1000 + 500 - 300 = 101700, so commission is the only input
            // subtracted.
            row.EndingBalance = 100000m.ToString("N");
            Assert.Equal(100000m.ToString("N"), row.Dynamic);
            row.GrossPL = 2500m.ToString("N");
            Assert.Equal(102500m.ToString("N"), row.Dynamic);
            row.GrossOptionPL = (-1000m).ToString("N");
            Assert.Equal(101500m.ToString("N"), row.Dynamic);
            row.OpenTradeEquity = 500m.ToString("N");
            Assert.Equal(102000m.ToString("N"), row.Dynamic);
            row.Commission = 300m.ToString("N");
            Assert.Equal(101700m.ToString("N"), row.Dynamic);
        }

        [Fact]
        public void Risk_is_current_margin_over_Dynamic()
        {
            MarginData row = Row();
            row.EndingBalance = 100000m.ToString("N");
            // 0.29645 is rounded to four places first, to even: 29.64%, not 29.65%.
            row.CurrMargin = 29645m.ToString("N");
            Assert.Equal(29.64m.ToString("F2") + "%", row.Risk);
            // GrossPL -50000 brings Dynamic to 50000. 29645 / 50000 is exactly 0.5929, which shows
            // as 59.29%.
            row.GrossPL = (-50000m).ToString("N");
            Assert.Equal(59.29m.ToString("F2") + "%", row.Risk);
        }

        [Fact]
        public void Text_that_does_not_parse_counts_as_zero_and_zero_equity_gives_zero_risk()
        {
            MarginData row = Row();
            row.CurrMargin = 500m.ToString("N");
            // "abc" counts as 0, so Dynamic is 0, and Risk gives 0.00% rather than dividing by
            // zero. Setting GrossPL later gives Dynamic 100, which shows that the unparsed balance
            // still counts as 0.
            row.EndingBalance = "abc";
            Assert.Equal(0m.ToString("N"), row.Dynamic);
            Assert.Equal(0m.ToString("F2") + "%", row.Risk);
            row.GrossPL = 100m.ToString("N");
            Assert.Equal(100m.ToString("N"), row.Dynamic);
        }
    }

    public class ExerciseDataTests
    {
        private static ExerciseData Row(string symbol, string actionType, string execStatus)
        {
            return new ExerciseData("bob", "", "B01", "", "1000002", "Bob Lin", symbol, "5", "", "", actionType, "", "", "", "", "", "", "20261214", "", "20261214", "09:30:00", "", "", "", "EX000001", execStatus);
        }

        /// <summary>
        /// Cancel is enabled only when the action type is "1" or "2" and the exec status is "0".
        /// </summary>
        [Theory]
        [InlineData("1", "0", true)]   // a declared exercise
        [InlineData("2", "0", true)]   // a give-up
        [InlineData("1", "-1", false)] // already cancelled
        [InlineData("0", "0", false)]  // other actions
        public void Only_live_declarations_and_give_ups_may_be_cancelled(string actionType, string execStatus, bool expected)
        {
            Assert.Equal(expected, Row("TC.O.SSE.510050.202612.P.2900", actionType, execStatus).BtnEnable);
        }

        [Fact]
        public void Product_name_comes_from_the_symbol_lookup()
        {
            ExerciseData row = Row("TC.O.SSE.510050.202612.P.2900", "1", "0");
            Assert.Equal("50 ETF Put Dec26 2.900", row.ProductName);
            // Product is GetProductShowName's output: the symbol's parts after the third, joined
            // with spaces. ProductName is the name field from SymbolLookup, and it stays null when
            // no instrument matches.
            Assert.Equal("510050 202612 P 2900", row.Product);
            Assert.Null(Row("TC.O.SSE.UNKNOWN", "1", "0").ProductName);
        }

        [Fact]
        public void A_status_change_refreshes_the_shown_status_text()
        {
            ExerciseData row = Row("TC.O.SSE.510050.202612.P.2900", "1", "0");
            List<string> changed = new List<string>();
            row.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // The shown status text depends on ExecStatus, so changing ExecStatus has to raise a
            // change for ExecStatusString as well.
            row.ExecStatus = "-1";
            Assert.Contains("ExecStatusString", changed);
        }
    }

    public class DialogTypeTests
    {
        [Fact]
        public void Codes_sent_as_numbers_open_their_dialogs()
        {
            // These codes arrive as plain numbers, so the enum values must stay fixed.
            // OrderSpeedTimeout must also equal NO_SERVER_CONECTION in the other enum.
            Assert.Equal(4, (int)DialogType.MarginRequirementFail);
            Assert.Equal(5, (int)DialogType.OpenPositionFail);
            Assert.Equal(7, (int)DialogType.MarginRequirementOutOfTime);
            Assert.Equal((int)DialogType.OrderSpeedTimeout, (int)DIALOG.NO_SERVER_CONECTION);
        }
    }
}
