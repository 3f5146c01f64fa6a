using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZedGraph;

namespace MivoZa
{
    /// <summary>
    /// A graph with cursors that follow the mouse over the chart: a vertical X cursor and
    /// horizontal Y cursors, each labelled with its value in the axis' decimals and unit. With
    /// YOnlyOneCursor the Y cursor is the mouse height; otherwise there are two, at the lowest
    /// and the highest value the curves have at the X cursor.
    /// </summary>
    public class CursorGraph : ZedGraphControl
    {
        private int xAxisDecimalPoint;
        private int yAxisDecimalPoint;
        private Point mousePosition;
        private bool mouseInChart;

        public CursorGraph()
        {
            TextSize = 9;
            UnitX = "";
            UnitY = "";
            IsShowContextMenu = false;
            GraphPane.IsFontsScaled = false;
            GraphPane.Title.IsVisible = false;
            GraphPane.Legend.IsVisible = false;
        }

        /// <summary>
        /// Font size, in points, of the cursor labels.
        /// </summary>
        public int TextSize { get; set; }

        public bool XCursorEnabled { get; set; }

        public bool YCursorEnabled { get; set; }

        public bool YOnlyOneCursor { get; set; }

        /// <summary>
        /// Distance in pixels from the top of the chart to the X cursor's label.
        /// </summary>
        public int XCursorLeftTopY { get; set; }

        public string UnitX { get; set; }

        public string UnitY { get; set; }

        /// <summary>
        /// True when the graph itself took the last mouse down, move or up (dragging something
        /// of its own), so ZedGraph's zoom and pan did not see it.
        /// </summary>
        public bool IsMouseDownEventProcessed { get; set; }

        public bool IsMouseMoveEventProcessed { get; set; }

        public bool IsMouseUpEventProcessed { get; set; }

        /// <summary>
        /// Decimals of the X axis labels and of the X cursor's value.
        /// </summary>
        public int XAxisDecimalPoint
        {
            get { return xAxisDecimalPoint; }
            set
            {
                xAxisDecimalPoint = value;
                GraphPane.XAxis.Scale.Format = "F" + value;
                GraphPane.XAxis.Scale.MagAuto = false;
            }
        }

        /// <summary>
        /// Decimals of the Y axis labels and of the Y cursors' values.
        /// </summary>
        public int YAxisDecimalPoint
        {
            get { return yAxisDecimalPoint; }
            set
            {
                yAxisDecimalPoint = value;
                GraphPane.YAxis.Scale.Format = "F" + value;
                GraphPane.YAxis.Scale.MagAuto = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mousePosition = e.Location;
            mouseInChart = GraphPane.Chart.Rect.Contains(e.Location);
            if (XCursorEnabled || YCursorEnabled)
            {
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseInChart = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GraphicsState state = e.Graphics.Save();
            e.Graphics.SetClip(GraphPane.Chart.Rect);
            DrawOverlay(e.Graphics);
            if (mouseInChart)
            {
                DrawCursors(e.Graphics);
            }
            e.Graphics.Restore(state);
        }

        /// <summary>
        /// Drawn over the curves, under the cursors, clipped to the chart.
        /// </summary>
        protected virtual void DrawOverlay(Graphics g)
        {
        }

        private void DrawCursors(Graphics g)
        {
            RectangleF chart = GraphPane.Chart.Rect;
            double x, y;
            GraphPane.ReverseTransform(mousePosition, out x, out y);
            using (var pen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
            using (var font = new Font(Font.FontFamily, TextSize))
            {
                if (XCursorEnabled)
                {
                    g.DrawLine(pen, mousePosition.X, chart.Top, mousePosition.X, chart.Bottom);
                    g.DrawString(x.ToString("F" + XAxisDecimalPoint) + UnitX, font, Brushes.Black, mousePosition.X + 2, chart.Top + XCursorLeftTopY);
                }
                if (!YCursorEnabled)
                {
                    return;
                }
                if (YOnlyOneCursor)
                {
                    DrawYCursor(g, pen, font, y, mousePosition.Y - font.Height);
                    return;
                }

                double min = double.MaxValue;
                double max = double.MinValue;
                foreach (CurveItem curve in GraphPane.CurveList)
                {
                    int i = IndexAt(curve.Points, x);
                    if (i < 0)
                    {
                        continue;
                    }
                    min = Math.Min(min, curve.Points[i].Y);
                    max = Math.Max(max, curve.Points[i].Y);
                }
                if (min <= max)
                {
                    DrawYCursor(g, pen, font, max, GraphPane.GeneralTransform(x, max, CoordType.AxisXYScale).Y - font.Height);
                    DrawYCursor(g, pen, font, min, GraphPane.GeneralTransform(x, min, CoordType.AxisXYScale).Y);
                }
            }
        }

        private void DrawYCursor(Graphics g, Pen pen, Font font, double value, float labelTop)
        {
            RectangleF chart = GraphPane.Chart.Rect;
            float y = GraphPane.GeneralTransform(0, value, CoordType.AxisXYScale).Y;
            g.DrawLine(pen, chart.Left, y, chart.Right, y);
            g.DrawString(value.ToString("F" + YAxisDecimalPoint) + UnitY, font, Brushes.Black, chart.Left + 2, labelTop);
        }

        /// <summary>
        /// The last point at or before x in a curve whose X values rise, or -1 when x lies
        /// outside the curve.
        /// </summary>
        private static int IndexAt(IPointList points, double x)
        {
            if (points.Count == 0 || x < points[0].X || x > points[points.Count - 1].X)
            {
                return -1;
            }
            int low = 0;
            int high = points.Count - 1;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (points[middle].X <= x)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return low;
        }
    }
}
