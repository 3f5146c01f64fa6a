/*
 * xUnit tests for the FormControlEx extension methods: rounding then clamping a NumericUpDown
 * value, moving a DataGridView row, inserting text at a TextBox caret, centring a form over a
 * nested control, fitting a ComboBox drop-down to its widest item, and adding and removing
 * extended window style bits read back with GetWindowLong.
 */
using System.Drawing;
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

            // Decimal equality ignores trailing zeros, so a result of 2.30 still equals the
            // expected 2.3.
            Assert.Equal((decimal)expected, box.Value);
        }

        /// <summary>
        /// Reads the first cell of each row in display order.
        /// </summary>
        private static string[] Rows(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
        }

        [Fact]
        public void SwapRowsMovesTheRowAndIgnoresIndexesOutOfRange()
        {
            // With no new-row placeholder, Rows gives exactly the four names, with no trailing
            // null.
            var grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("name", "name");
            foreach (var name in new[] { "a", "b", "c", "d" })
                grid.Rows.Add(name);

            // Row 1 is moved to index 3, not exchanged with it: b is taken out and put after d, so
            // c and d move up; an exchange would give a, d, c, b.
            grid.SwapRows(1, 3);
            Assert.Equal(new[] { "a", "c", "d", "b" }, Rows(grid));

            // With four rows, index 4 is one past the last, so the grid keeps its order.
            grid.SwapRows(0, 4);
            Assert.Equal(new[] { "a", "c", "d", "b" }, Rows(grid));
        }

        [Fact]
        public void InsertShortKeyInsertsAtTheCaretAndPutsTheCaretAfterIt()
        {
            var box = new TextBox { Text = "DFS_001" };
            // Caret 4 sits between "DFS_" and "001".
            box.SelectionStart = 4;

            box.InsertShortKey("{N}");

            Assert.Equal("DFS_{N}001", box.Text);
            // 4 plus the three inserted characters gives 7.
            Assert.Equal(7, box.SelectionStart);
        }

        [Fact]
        public void CenterToCentresTheFormOverAControlInsideAContainer()
        {
            using (var host = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(200, 150), Size = new Size(500, 400) })
            using (var dialog = new Form { Size = new Size(200, 100) })
            {
                var panel = new Panel { Location = new Point(100, 80), Size = new Size(300, 200) };
                var button = new Button { Location = new Point(50, 40), Size = new Size(100, 30) };
                panel.Controls.Add(button);
                host.Controls.Add(panel);
                // Shown so the controls have windows and PointToScreen gives real screen
                // positions.
                host.Show();

                dialog.CenterTo(button);

                Point buttonOnScreen = panel.PointToScreen(button.Location);
                // The button's centre is 50 and 15 pixels from its corner and half the dialog is
                // 100 by 50, so the dialog's corner is 50 - 100 = -50 and 15 - 50 = -35 from the
                // button's corner.
                Assert.Equal(new Point(buttonOnScreen.X - 50, buttonOnScreen.Y - 35), dialog.Location);
            }
        }

        [Fact]
        public void AdjustDropDownWidthFitsTheWidestItemAndLeavesAnEmptyListAsItIs()
        {
            var combo = new ComboBox { DropDownWidth = 80 };
            ControlEx.AdjustDropDownWidth(combo);
            // An empty list leaves the width at 80.
            Assert.Equal(80, combo.DropDownWidth);

            combo.Items.AddRange(new object[] { "a", "a much longer item" });
            ControlEx.AdjustDropDownWidth(combo);
            // The width is exactly the measured width of the widest item in the combo's font; the
            // shorter "a" does not count.
            Assert.Equal(TextRenderer.MeasureText("a much longer item", combo.Font).Width, combo.DropDownWidth);
        }

        [Fact]
        public void ModifyStyleExAddsThenRemovesExtendedStyleBits()
        {
            const int WS_EX_CLIENTEDGE = 0x200, WS_EX_TOOLWINDOW = 0x80, WS_EX_LAYERED = 0x80000;
            using (var control = new Control())
            {
                int gwlExStyle = (int)WindowAPI.WindowLongType.GWL_EXSTYLE;
                // Sets only WS_EX_CLIENTEDGE, so the next call has a set bit to remove.
                control.ModifyStyleEx(0, WS_EX_CLIENTEDGE);

                // A bit given in both lists ends up cleared.
                control.ModifyStyleEx(WS_EX_CLIENTEDGE | WS_EX_LAYERED, WS_EX_TOOLWINDOW | WS_EX_LAYERED);

                // The mask keeps the three bits under test and drops any other extended bits the
                // window has; CLIENTEDGE is gone, TOOLWINDOW is set and LAYERED is clear.
                Assert.Equal(WS_EX_TOOLWINDOW, WindowAPI.GetWindowLong(control.Handle, gwlExStyle) & (WS_EX_CLIENTEDGE | WS_EX_TOOLWINDOW | WS_EX_LAYERED));
            }
        }
    }
}
