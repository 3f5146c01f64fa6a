using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using MeldaRo;
using ZedGraph;

namespace MivoZa
{
    /// <summary>
    /// The joule trend of a series of records: one point per record, numbered from 1, with a
    /// range chosen by its two ends. The range is shaded from half a point spacing before its
    /// left end to half a spacing after its right end, with a bar at each edge; the ends are
    /// marked, and so is the one pulse picked inside the range.
    /// </summary>
    public class JouleAnalysisGraph : CursorGraph
    {
        /// <summary>
        /// The record indexes at the two ends of the range, -1 when an end is not chosen.
        /// </summary>
        public int[] selectedIndexs = { -1, -1 };

        /// <summary>
        /// The record picked inside the range, -1 for none.
        /// </summary>
        public int selectedIndexsROI = -1;

        public JouleAnalysisGraph()
        {
            SelectedColor = Color.Red;
            GraphPane.XAxis.Title.Text = "Data Number";
            GraphPane.YAxis.Title.Text = "Joule (J)";
            GraphPane.XAxis.MajorGrid.IsVisible = true;
            GraphPane.YAxis.MajorGrid.IsVisible = true;
        }

        public Color SelectedColor { get; set; }

        /// <summary>
        /// Screen positions, in pixels, of the points at the two ends; an end that is not chosen
        /// gives (0, 0).
        /// </summary>
        public PointF[] selectedPoints
        {
            get
            {
                var points = new PointF[selectedIndexs.Length];
                if (GraphPane.CurveList.Count == 0)
                {
                    return points;
                }
                IPointList curve = GraphPane.CurveList[0].Points;
                for (int i = 0; i < selectedIndexs.Length; i++)
                {
                    int index = selectedIndexs[i];
                    if (index >= 0 && index < curve.Count)
                    {
                        points[i] = GraphPane.GeneralTransform(curve[index].X, curve[index].Y, CoordType.AxisXYScale);
                    }
                }
                return points;
            }
        }

        /// <summary>
        /// Pixels between two neighbouring points at the current zoom.
        /// </summary>
        public double disPoint2Point
        {
            get
            {
                return Math.Abs(GraphPane.GeneralTransform(2, 0, CoordType.AxisXYScale).X - GraphPane.GeneralTransform(1, 0, CoordType.AxisXYScale).X);
            }
        }

        /// <summary>
        /// Plots the energy of each record (the number in its Joule text, "150.00 J" gives 150)
        /// and clears the selection.
        /// </summary>
        public void Init(PulseRecord[] pulseRecords)
        {
            selectedIndexs[0] = selectedIndexs[1] = -1;
            selectedIndexsROI = -1;
            var points = new PointPairList();
            for (int i = 0; i < pulseRecords.Length; i++)
            {
                double joule;
                double.TryParse(Regex.Match(pulseRecords[i].Joule, @"-?[0-9]+(\.[0-9]+)?").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out joule);
                points.Add(i + 1, joule);
            }
            GraphPane.CurveList.Clear();
            LineItem curve = GraphPane.AddCurve("", points, Color.Blue, SymbolType.Circle);
            curve.Symbol.Fill = new Fill(Color.Blue);
            GraphPane.XAxis.Scale.Min = 0;
            GraphPane.XAxis.Scale.Max = pulseRecords.Length + 1;
            AxisChange();
            Invalidate();
        }

        protected override void DrawOverlay(Graphics g)
        {
            if (GraphPane.CurveList.Count == 0)
            {
                return;
            }
            RectangleF chart = GraphPane.Chart.Rect;
            PointF[] points = selectedPoints;
            using (var brush = new SolidBrush(SelectedColor))
            using (var pen = new Pen(SelectedColor, 2))
            {
                if (selectedIndexs[0] != -1 && selectedIndexs[1] != -1)
                {
                    float half = (float)(disPoint2Point / 2);
                    float left = Math.Min(points[0].X, points[1].X) - half;
                    float right = Math.Max(points[0].X, points[1].X) + half;
                    using (var shade = new SolidBrush(Color.FromArgb(60, SelectedColor)))
                    {
                        g.FillRectangle(shade, left, chart.Top, right - left, chart.Height);
                    }
                    g.DrawLine(pen, left, chart.Top, left, chart.Bottom);
                    g.DrawLine(pen, right, chart.Top, right, chart.Bottom);
                }
                for (int i = 0; i < selectedIndexs.Length; i++)
                {
                    if (selectedIndexs[i] != -1)
                    {
                        g.FillEllipse(brush, points[i].X - 5, points[i].Y - 5, 10, 10);
                    }
                }
                IPointList curve = GraphPane.CurveList[0].Points;
                if (selectedIndexsROI >= 0 && selectedIndexsROI < curve.Count)
                {
                    PointF p = GraphPane.GeneralTransform(curve[selectedIndexsROI].X, curve[selectedIndexsROI].Y, CoordType.AxisXYScale);
                    g.FillEllipse(brush, p.X - 5, p.Y - 5, 10, 10);
                    g.DrawEllipse(Pens.Black, p.X - 8, p.Y - 8, 16, 16);
                }
            }
        }
    }
}
