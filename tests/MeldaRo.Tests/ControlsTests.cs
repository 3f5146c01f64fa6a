/*
 * Tests for the TemperatureIndicator colour blend and partial repaint, for how ECGSignalGraph
 * wraps sample times into a new sweep, and for CheckboxDataGridView's numeric sort of columns 3
 * and 4 and its select-all check box.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace MeldaRo.Tests
{
    public class ControlsTests
    {
        [Theory]
        [InlineData(60, 232, 125)]   // halfway from 40 to 80
        [InlineData(0, 255, 0)]      // before the start: red runs above 255, green below 0
        public void GetGradientColorsBlendsLinearlyAndClampsEachChannel(double n, int red, int green)
        {
            // Blue is 100 at both ends. At 60 the blend is halfway, so red is 241 + (223 - 241) /
            // 2 = 232 and green 250 / 2 = 125; at 0 it is one span before 40, so red is 241 + 18 =
            // 259, clamped to 255, and green -250, clamped to 0.
            Color color = TemperatureIndicator.GetGradientColors(Color.FromArgb(241, 0, 100), Color.FromArgb(223, 250, 100), n, 40, 80);

            Assert.Equal(Color.FromArgb(red, green, 100), color);
        }

        /// <summary>
        /// Exposes the protected OnPaint so a paint limited to a chosen clip rectangle can be drawn
        /// into a bitmap.
        /// </summary>
        private class PaintedIndicator : TemperatureIndicator
        {
            public Bitmap PaintPart(Rectangle clip)
            {
                var bitmap = new Bitmap(Width, Height);
                using (var g = Graphics.FromImage(bitmap))
                    OnPaint(new PaintEventArgs(g, clip));
                return bitmap;
            }
        }

        [Fact]
        public void ARepaintOfPartOfTheIndicatorDrawsTheFillAtItsFullLength()
        {
            using (var panel = new Panel())
            {
                var indicator = new PaintedIndicator { Size = new Size(300, 20), BackColor = Color.White };
                panel.Controls.Add(indicator);
                indicator.Temperature = 60;

                // 60 degrees fills half of the 294 px inside the rim, to x = 150.
                var bitmap = indicator.PaintPart(new Rectangle(0, 0, 120, 20));
                Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
                // x = 140 lies outside the 120-pixel clip but before the fill's end at 150, so
                // matching x = 20 shows the fill is not cut at the clip edge.
                Assert.Equal(bitmap.GetPixel(20, 10), bitmap.GetPixel(140, 10));
            }
        }

        [Fact]
        public void ECGSignalGraphSamplingWrapsTheTimeAndStartsANewSweep()
        {
            using (var graph = new ECGSignalGraph(5, MivoZa.VoltageUnit.Unit10))
            {
                var curve = (LineItem)graph.GraphPane.CurveList[0];

                graph.Sampling(11.0, 1.0);
                graph.Sampling(12.0, 2.0);
                // Rounded to six places because the wrapped times are doubles: 11 becomes 1 and 12
                // becomes 2, as modulo 5.
                Assert.Equal(new[] { 1.0, 2.0 }, Enumerable.Range(0, curve.Points.Count).Select(i => System.Math.Round(curve.Points[i].X, 6)));

                // 16.5 wraps to 1.5, before the last time: the old trace goes.
                graph.Sampling(16.5, 3.0);
                // Only the new point is left.
                Assert.Equal(1, curve.Points.Count);
                Assert.Equal(1.5, curve.Points[0].X, 6);
            }
        }

        /// <summary>
        /// A shown grid as the main window lays it out: check box column 0, then four text columns.
        /// </summary>
        private static CheckboxDataGridView ShownGrid(Form form, CheckboxDataGridView grid, params string[][] rows)
        {
            // Without the new-row placeholder, each row in the grid is one of the given rows.
            grid.AllowUserToAddRows = false;
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(new DataGridViewCheckBoxColumn());
            for (int i = 1; i <= 4; i++)
                grid.Columns.Add("c" + i, "c" + i);
            foreach (var row in rows)
                grid.Rows.Add(new object[] { false }.Concat(row).ToArray());
            form.Controls.Add(grid);
            form.Show();
            grid.Init();
            return grid;
        }

        /// <summary>
        /// Mono's DataGridView sorts with its own comparer and never raises SortCompare, so the
        /// comparison is asked for here the way the grid asks for it on Windows.
        /// </summary>
        private class ComparingGrid : CheckboxDataGridView
        {
            public DataGridViewSortCompareEventArgs Compare(int column, string value1, string value2)
            {
                var e = new DataGridViewSortCompareEventArgs(Columns[column], value1, value2, 0, 1);
                // Raises SortCompare; the grid's own handling sets Handled and SortResult on the
                // same arguments.
                OnSortCompare(e);
                return e;
            }
        }

        [Theory]
        [InlineData(3, "9 J", "12.5 J", -1)]
        [InlineData(4, "100 J", "12.5 J", 1)]
        [InlineData(3, "n/a", "0.5", -1)]   // what does not parse sorts as 0
        public void CheckboxDataGridViewSortsColumns3And4ByNumber(int column, string value1, string value2, int sign)
        {
            using (var form = new Form())
            {
                var grid = (ComparingGrid)ShownGrid(form, new ComparingGrid());

                var e = grid.Compare(column, value1, value2);

                // 9 comes before 12.5 and 100 after it by number; compared as text, "9" would sort
                // after "12.5" and "100" before it.
                Assert.True(e.Handled);
                Assert.Equal(sign, System.Math.Sign(e.SortResult));
                Assert.False(grid.Compare(2, "9 J", "12.5 J").Handled);   // other columns: the grid's own order
            }
        }

        [Fact]
        public void CheckboxDataGridViewSelectAllChecksEveryRowAndClearsWhenOneIsUnchecked()
        {
            using (var form = new Form())
            {
                var grid = ShownGrid(form, new CheckboxDataGridView(), new[] { "a", "", "", "" }, new[] { "b", "", "", "" }, new[] { "c", "", "", "" });
                // Single fails unless the grid holds exactly one CheckBox after ShownGrid.
                var selectAll = grid.Controls.OfType<CheckBox>().Single();

                selectAll.Checked = true;
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.True((bool)r.Cells[0].Value));

                // Unchecking one row by setting its cell in code clears the header box, while rows
                // 0 and 2 stay checked.
                grid[0, 1].Value = false;
                Assert.False(selectAll.Checked);
                Assert.Equal(new[] { true, false, true }, grid.Rows.Cast<DataGridViewRow>().Select(r => (bool)r.Cells[0].Value));
            }
        }
    }
}
