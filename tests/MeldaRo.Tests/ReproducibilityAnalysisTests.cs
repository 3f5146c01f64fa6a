using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MivoZa;
using Xunit;
using ZedGraph;

namespace MeldaRo.Tests
{
    public class ReproducibilityAnalysisTests
    {
        /// <summary>
        /// A mouse press, move or release, handled as the control handles the real one.
        /// </summary>
        static void Mouse(Control control, string what, PointF at)
        {
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0) });
        }

        static PointF Pixel(ZedGraphControl graph, double x, double y)
        {
            return graph.GraphPane.GeneralTransform(x, y, CoordType.AxisXYScale);
        }

        /// <summary>
        /// Presses on the trend point of one record and releases on another's.
        /// </summary>
        static void SelectRange(JouleAnalysisGraph trend, int from, int to)
        {
            IPointList points = trend.GraphPane.CurveList[0].Points;
            PointF end = Pixel(trend, points[to].X, points[to].Y);
            Mouse(trend, "Down", Pixel(trend, points[from].X, points[from].Y));
            Mouse(trend, "Move", end);
            Mouse(trend, "Up", end);
        }

        /// <summary>
        /// Where a curve first rises through the level, between its two samples around it.
        /// </summary>
        static double RisingCrossing(IPointList curve, double level)
        {
            for (int i = 0; i < curve.Count - 1; i++)
            {
                if (curve[i].Y <= level && level < curve[i + 1].Y)
                    return curve[i].X + (level - curve[i].Y) / (curve[i + 1].Y - curve[i].Y) * (curve[i + 1].X - curve[i].X);
            }
            return double.NaN;
        }

        [Fact]
        public void TheCheckedRecordsAreAnalysedAndTheirCurvesAlignOnTheDraggedAnchor()
        {
            using (var day = new SavedDay())
            using (var form = TestSupport.ConnectedMainForm())
            {
                // The same pulse, 0.3 ms later in each record.
                double[] pulse = { 0, 20, 60, 100, 80, 60, 40, 20, 0 };
                for (int k = 0; k < 3; k++)
                {
                    string name = "r" + k;
                    day.Raw(name, Enumerable.Repeat(0.0, 3 * k).Concat(pulse).Concat(Enumerable.Repeat(0.0, 6 - 3 * k)).ToArray());
                    day.Csv(name, "Defibrillation Waveform, Monophasic Damped", "Joule, 100.00 J");
                    day.Json(name, "Defibrillation Waveform", "Monophasic Damped", "Joule", (100 + k) + ".00 J", "Start Position", "0", "End Position", "15");
                }
                TestSupport.Find<DateTimePicker>(form, "dateFrom").Value = SavedDay.Day;
                TestSupport.Find<DateTimePicker>(form, "dateTo").Value = SavedDay.Day;
                foreach (DataGridViewRow row in TestSupport.Find<CheckboxDataGridView>(form, "gridRecords").Rows)
                    row.Cells[0].Value = true;
                TestSupport.Find<Button>(form, "btnAnalysis").PerformClick();

                using (var analysis = Application.OpenForms.OfType<WaveformReproducibilityAnalysisForm>().Single())
                {
                    Application.DoEvents();
                    var trend = TestSupport.Find<JouleAnalysisGraph>(analysis, "graphJoule");
                    var waveforms = TestSupport.Find<WaveformReproducibilityGraph>(analysis, "graphWaveform");
                    Assert.Equal(3, trend.GraphPane.CurveList[0].Points.Count);
                    SelectRange(trend, 0, 2);
                    Assert.Equal(3, waveforms.GraphPane.CurveList.Count);

                    // The anchor starts on the peak of the first curve and is dragged down to half
                    // height on that curve's rising edge.
                    IPointList first = waveforms.GraphPane.CurveList[0].Points;
                    PointPair peak = Enumerable.Range(0, first.Count).Select(i => first[i]).First(p => p.Y == 100);
                    Mouse(waveforms, "Down", Pixel(waveforms, peak.X, peak.Y));
                    PointF target = Pixel(waveforms, RisingCrossing(first, 50), 50);
                    double anchorX, anchorY;
                    waveforms.GraphPane.ReverseTransform(new PointF((float)Math.Round(target.X), (float)Math.Round(target.Y)), out anchorX, out anchorY);
                    Mouse(waveforms, "Move", target);
                    Mouse(waveforms, "Up", target);

                    Assert.True(waveforms.IsAnchorEnabled);
                    foreach (CurveItem curve in waveforms.GraphPane.CurveList)
                        Assert.Equal(anchorX, RisingCrossing(curve.Points, anchorY), 4);
                }
            }
        }

        [Fact]
        public void TheRangeMovesOnlyWhileBothEndsStayOnRecords()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                var records = Enumerable.Range(0, 4).Select(i => new PulseRecord
                {
                    Joule = (100 + i) + " J",
                    Voltage = new[] { new PointF(0, 0), new PointF(0.1f, 100), new PointF(0.2f, 0) },
                }).ToArray();
                using (var analysis = new WaveformReproducibilityAnalysisForm(records))
                {
                    analysis.Show();
                    Application.DoEvents();
                    var trend = TestSupport.Find<JouleAnalysisGraph>(analysis, "graphJoule");
                    SelectRange(trend, 0, 2);

                    // Pressed on the middle record, inside the range; the range follows by whole
                    // point spacings.
                    IPointList points = trend.GraphPane.CurveList[0].Points;
                    PointF middle = Pixel(trend, points[1].X, points[1].Y);
                    float spacing = (float)trend.disPoint2Point;
                    Mouse(trend, "Down", middle);
                    Mouse(trend, "Move", new PointF(middle.X + 2.5f * spacing, middle.Y));
                    Assert.Equal(new[] { 0, 2 }, trend.selectedIndexs);
                    Mouse(trend, "Move", new PointF(middle.X + 1.5f * spacing, middle.Y));
                    Assert.Equal(new[] { 1, 3 }, trend.selectedIndexs);
                    Mouse(trend, "Up", new PointF(middle.X + 1.5f * spacing, middle.Y));
                }
            }
        }
    }
}
