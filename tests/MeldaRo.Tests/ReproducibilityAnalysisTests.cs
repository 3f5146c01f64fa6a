/*
 * Tests the waveform reproducibility analysis by driving its ZedGraph graphs with mouse events at
 * pixel positions computed from data points. A range chosen on the joule trend graph, by pressing
 * on one record's point and releasing on another's, fills the waveform graph with one curve per
 * selected record. Dragging the anchor on that graph then aligns the curves on where each rises
 * through the anchor's level. The first test goes through saved files and MainForm's record grid;
 * the others build PulseRecord arrays and open the analysis form directly.
 */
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
            // Calls the protected OnMouseDown, OnMouseMove or OnMouseUp by reflection, with the
            // position rounded to whole pixels.
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0) });
        }

        static PointF Pixel(ZedGraphControl graph, double x, double y)
        {
            // GeneralTransform maps a point in axis units to a pixel position in the pane.
            return graph.GraphPane.GeneralTransform(x, y, CoordType.AxisXYScale);
        }

        /// <summary>
        /// Presses on the trend point of one record and releases on another's.
        /// </summary>
        static void SelectRange(JouleAnalysisGraph trend, int from, int to)
        {
            IPointList points = trend.GraphPane.CurveList[0].Points;
            // A move comes between the press and the release, as in a real drag.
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
            // Takes the first pair with curve[i].Y ≤ level < curve[i+1].Y and interpolates
            // linearly: for (1, 20) and (2, 60) at level 50 it gives 1 + 30/40 = 1.75; NaN when
            // the curve never rises through the level.
            for (int i = 0; i < curve.Count - 1; i++)
            {
                if (curve[i].Y <= level && level < curve[i + 1].Y)
                    return curve[i].X + (level - curve[i].Y) / (curve[i + 1].Y - curve[i].Y) * (curve[i + 1].X - curve[i].X);
            }
            return double.NaN;
        }

        static double PeakX(IPointList curve)
        {
            // Ties go to the first point with the highest Y, since OrderByDescending keeps the
            // original order among equal keys.
            return Enumerable.Range(0, curve.Count).Select(i => curve[i]).OrderByDescending(p => p.Y).First().X;
        }

        /// <summary>
        /// Drags the anchor from the peak of a curve, where it starts, down to the level on that
        /// curve's rising edge; returns where the anchor lands, in data units.
        /// </summary>
        static PointPair DragAnchor(WaveformReproducibilityGraph waveforms, IPointList curve, double level)
        {
            PointPair peak = Enumerable.Range(0, curve.Count).Select(i => curve[i]).OrderByDescending(p => p.Y).First();
            Mouse(waveforms, "Down", Pixel(waveforms, peak.X, peak.Y));
            // The target is rounded to whole pixels and mapped back before the drag, so the
            // returned anchor is where the integer mouse position puts it, not the exact crossing.
            PointF target = Pixel(waveforms, RisingCrossing(curve, level), level);
            double anchorX, anchorY;
            waveforms.GraphPane.ReverseTransform(new PointF((float)Math.Round(target.X), (float)Math.Round(target.Y)), out anchorX, out anchorY);
            Mouse(waveforms, "Move", target);
            Mouse(waveforms, "Up", target);
            return new PointPair(anchorX, anchorY);
        }

        [Fact]
        public void TheCheckedRecordsAreAnalysedAndTheirCurvesAlignOnTheDraggedAnchor()
        {
            using (var day = new SavedDay())
            using (var form = TestSupport.ConnectedMainForm())
            {
                // The same pulse, 0.1 ms later in each record.
                double[] pulse = { 0, 20, 60, 100, 80, 60, 40, 20, 0 };
                // Record k is the pulse after k zeros, padded with 6 − k zeros, so every record
                // has 15 samples and its peak sits at index 3 + k.
                for (int k = 0; k < 3; k++)
                {
                    string name = "r" + k;
                    day.Raw(name, Enumerable.Repeat(0.0, k).Concat(pulse).Concat(Enumerable.Repeat(0.0, 6 - k)).ToArray());
                    day.Csv(name, "Defibrillation Waveform, Monophasic Damped", "Joule, 100.00 J");
                    day.Json(name, "Defibrillation Waveform", "Monophasic Damped", "Joule", (100 + k) + ".00 J", "Start Position", "0", "End Position", "15");
                }
                // Both date pickers on the saved day, so the grid lists the three records, all of
                // which are then checked.
                TestSupport.Find<DateTimePicker>(form, "dateFrom").Value = SavedDay.Day;
                TestSupport.Find<DateTimePicker>(form, "dateTo").Value = SavedDay.Day;
                foreach (DataGridViewRow row in TestSupport.Find<CheckboxDataGridView>(form, "gridRecords").Rows)
                    row.Cells[0].Value = true;
                TestSupport.Find<Button>(form, "btnAnalysis").PerformClick();

                // The analysis form must be open after the click, and Single requires exactly one.
                using (var analysis = Application.OpenForms.OfType<WaveformReproducibilityAnalysisForm>().Single())
                {
                    Application.DoEvents();
                    var trend = TestSupport.Find<JouleAnalysisGraph>(analysis, "graphJoule");
                    var waveforms = TestSupport.Find<WaveformReproducibilityGraph>(analysis, "graphWaveform");
                    // One trend point per checked record.
                    Assert.Equal(3, trend.GraphPane.CurveList[0].Points.Count);
                    // From the first record's point to the third's selects all three.
                    SelectRange(trend, 0, 2);
                    Assert.Equal(3, waveforms.GraphPane.CurveList.Count);
                    // Before the anchor is moved, the curves line up on their peaks.
                    IPointList first = waveforms.GraphPane.CurveList[0].Points;
                    foreach (CurveItem curve in waveforms.GraphPane.CurveList)
                        Assert.Equal(PeakX(first), PeakX(curve.Points), 4);

                    // The anchor starts on the peak of the first curve and is dragged down to half
                    // height on that curve's rising edge.
                    PointPair anchor = DragAnchor(waveforms, first, 50);

                    // Every curve's rising crossing at the anchor's height must then fall on the
                    // anchor's X, to 4 decimal places.
                    Assert.True(waveforms.IsAnchorEnabled);
                    foreach (CurveItem curve in waveforms.GraphPane.CurveList)
                        Assert.Equal(anchor.X, RisingCrossing(curve.Points, anchor.Y), 4);
                }
            }
        }

        [Fact]
        public void EachCurveStaysWithItsRecordWhateverItsLengthOrTrigger()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                // A small pulse that never reaches the anchor's level, longer than the two others.
                double[][] volts = {
                    new double[] { 0, 5, 10, 20, 10, 5, 0, 0, 0, 0, 0, 0 },
                    new double[] { 0, 20, 60, 100, 60, 20, 0, 0, 0 },
                    new double[] { 0, 0, 20, 60, 100, 60, 20, 0, 0 },
                };
                // Record k gets Joule 100 + k J and samples spaced 0.1 apart in X.
                var records = volts.Select((v, k) => new PulseRecord
                {
                    Joule = (100 + k) + " J",
                    Voltage = v.Select((y, i) => new PointF(i * 0.1f, (float)y)).ToArray(),
                }).ToArray();
                using (var analysis = new WaveformReproducibilityAnalysisForm(records))
                {
                    analysis.Show();
                    Application.DoEvents();
                    var waveforms = TestSupport.Find<WaveformReproducibilityGraph>(analysis, "graphWaveform");
                    SelectRange(TestSupport.Find<JouleAnalysisGraph>(analysis, "graphJoule"), 0, 2);
                    // Before any drag each curve keeps all its samples, in record order.
                    Assert.Equal(new[] { 12, 9, 9 }, waveforms.GraphPane.CurveList.Select(c => c.Points.Count));

                    // Dragging on the second curve down to 50: the first curve peaks at 20 and
                    // never reaches 50, so it is expected to show no points while the other two
                    // keep theirs in place.
                    DragAnchor(waveforms, waveforms.GraphPane.CurveList[1].Points, 50);
                    Assert.Equal(new[] { 0, 9, 9 }, waveforms.GraphPane.CurveList.Select(c => c.Points.Count));
                }
            }
        }

        [Fact]
        public void TheRangeMovesOnlyWhileBothEndsStayOnRecords()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                // Four records with the same pulse; only their positions on the trend matter here.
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
                    // The selected range is records 0 to 2.
                    SelectRange(trend, 0, 2);

                    // Pressed on the middle record, inside the range; the range follows by whole
                    // point spacings.
                    IPointList points = trend.GraphPane.CurveList[0].Points;
                    PointF middle = Pixel(trend, points[1].X, points[1].Y);
                    // The drag distances below are multiples of disPoint2Point, read from the
                    // trend graph.
                    float spacing = (float)trend.disPoint2Point;
                    Mouse(trend, "Down", middle);
                    // 2.5 spacings would carry the range's end past record 3, the last, so it
                    // stays at 0 to 2; 1.5 spacings then shifts it by one whole step, to 1 to 3.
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
