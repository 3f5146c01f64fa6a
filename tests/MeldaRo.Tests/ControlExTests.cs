using System.Linq;
using System.Windows.Forms;
using FormControlEx;
using Win32Ex;
using Xunit;

namespace MeldaRo.Tests
{
    public class ControlExTests
    {
        [Theory]
        [InlineData(2.25, -1, 2.3)]    // rounds to the control's one decimal, half away from zero
        [InlineData(2.255, 2, 2.26)]   // decimalPlaces overrides the control's
        [InlineData(10.06, -1, 10)]    // rounds to 10.1, then clamps to Maximum
        [InlineData(-0.5, -1, 0)]      // clamps to Minimum
        public void SafeSetValueRoundsThenClamps(double value, int decimalPlaces, double expected)
        {
            var box = new NumericUpDown { Minimum = 0, Maximum = 10, DecimalPlaces = 1 };

            box.SafeSetValue((decimal)value, decimalPlaces);

            Assert.Equal((decimal)expected, box.Value);
        }

        private static string[] Rows(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
        }

        [Fact]
        public void SwapRowsMovesTheRowAndIgnoresIndexesOutOfRange()
        {
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("name", "name");
            foreach (var name in new[] { "a", "b", "c", "d" })
                grid.Rows.Add(name);

            grid.SwapRows(1, 3);
            Assert.Equal(new[] { "a", "c", "d", "b" }, Rows(grid));

            grid.SwapRows(0, 4);
            Assert.Equal(new[] { "a", "c", "d", "b" }, Rows(grid));
        }

        [Fact]
        public void InsertShortKeyInsertsAtTheCaretAndPutsTheCaretAfterIt()
        {
            var box = new TextBox { Text = "DFS_001" };
            box.SelectionStart = 4;

            box.InsertShortKey("{N}");

            Assert.Equal("DFS_{N}001", box.Text);
            Assert.Equal(7, box.SelectionStart);
        }

        [Fact]
        public void ModifyStyleExAddsThenRemovesExtendedStyleBits()
        {
            const int WS_EX_CLIENTEDGE = 0x200, WS_EX_TOOLWINDOW = 0x80, WS_EX_LAYERED = 0x80000;
            using (var control = new Control())
            {
                int gwlExStyle = (int)WindowAPI.WindowLongType.GWL_EXSTYLE;
                control.ModifyStyleEx(0, WS_EX_CLIENTEDGE);

                // A bit given in both lists ends up cleared.
                control.ModifyStyleEx(WS_EX_CLIENTEDGE | WS_EX_LAYERED, WS_EX_TOOLWINDOW | WS_EX_LAYERED);

                Assert.Equal(WS_EX_TOOLWINDOW, WindowAPI.GetWindowLong(control.Handle, gwlExStyle) & (WS_EX_CLIENTEDGE | WS_EX_TOOLWINDOW | WS_EX_LAYERED));
            }
        }
    }
}
