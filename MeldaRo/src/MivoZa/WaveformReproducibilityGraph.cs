using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZedGraph;

namespace MivoZa
{
    /// <summary>
    /// Overlaid pulse waveforms with an anchor: a point, marked with a circle and a dashed line at
    /// its level, that the user drags with the mouse. Dragging it enables the anchor and reports
    /// each new position through CursorMove, in data units. Clicking a curve picks it: it is drawn
    /// in red and selectedWaveformChanged is raised.
    /// </summary>
    public class WaveformReproducibilityGraph : CursorGraph
    {
        public delegate void SelectedWaveformHandler();

        public event SelectedWaveformHandler selectedWaveformChanged;

        public event EventHandler<CursorEventArgs> CursorMove;

        /// <summary>
        /// Index in the curve list of the picked curve, -1 for none.
        /// </summary>
        public int selectedIndexsROI = -1;

        private const int anchorRadius = 6;
        private bool anchorVisible;
        private double anchorX;
        private double anchorY;
        private bool movingAnchor;
        private Point mouseDownPosition;

        public WaveformReproducibilityGraph()
        {
            GraphPane.XAxis.Title.IsVisible = false;
            GraphPane.YAxis.Title.IsVisible = false;
            GraphPane.XAxis.MajorGrid.IsVisible = true;
            GraphPane.YAxis.MajorGrid.IsVisible = true;
            MouseDownEvent += onMouseDown;
            MouseMoveEvent += onMouseMove;
            MouseUpEvent += onMouseUp;
        }

        /// <summary>
        /// True once the user has moved the anchor: the curves are then aligned on it.
        /// </summary>
        public bool IsAnchorEnabled { get; set; }

        public bool AnchorVisible
        {
            get { return anchorVisible; }
            set
            {
                anchorVisible = value;
                Invalidate();
            }
        }

        /// <summary>
        /// An anchor the user has placed stays where it is. Otherwise it goes to the highest point
        /// of the curves shown.
        /// </summary>
        public void ResetAnchorPosition()
        {
            if (!IsAnchorEnabled)
            {
                double max = double.MinValue;
                foreach (CurveItem curve in GraphPane.CurveList)
                {
                    for (int i = 0; i < curve.Points.Count; i++)
                    {
                        if (curve.Points[i].Y > max)
                        {
                            max = curve.Points[i].Y;
                            anchorX = curve.Points[i].X;
                            anchorY = max;
                        }
                    }
                }
            }
            Invalidate();
        }

        private PointF AnchorPixel
        {
            get { return GraphPane.GeneralTransform(anchorX, anchorY, CoordType.AxisXYScale); }
        }

        private bool onMouseDown(ZedGraphControl sender, MouseEventArgs e)
        {
            mouseDownPosition = e.Location;
            PointF anchor = AnchorPixel;
            movingAnchor = e.Button == MouseButtons.Left && anchorVisible && GraphPane.CurveList.Count > 0 &&
                Math.Abs(e.X - anchor.X) <= anchorRadius + 2 && Math.Abs(e.Y - anchor.Y) <= anchorRadius + 2;
            IsMouseDownEventProcessed = movingAnchor;
            return movingAnchor;
        }

        private bool onMouseMove(ZedGraphControl sender, MouseEventArgs e)
        {
            IsMouseMoveEventProcessed = movingAnchor;
            if (!movingAnchor)
            {
                return false;
            }
            GraphPane.ReverseTransform(e.Location, out anchorX, out anchorY);
            IsAnchorEnabled = true;
            Invalidate();
            if (CursorMove != null)
            {
                CursorMove(this, new CursorEventArgs(anchorX, anchorY));
            }
            return true;
        }

        /// <summary>
        /// Ends an anchor drag; a release where the press was picks the curve under the mouse.
        /// </summary>
        private bool onMouseUp(ZedGraphControl sender, MouseEventArgs e)
        {
            IsMouseUpEventProcessed = movingAnchor;
            if (movingAnchor)
            {
                movingAnchor = false;
                return true;
            }
            CurveItem curve;
            int index;
            if (e.Button == MouseButtons.Left && e.Location == mouseDownPosition &&
                GraphPane.FindNearestPoint(e.Location, out curve, out index))
            {
                selectedIndexsROI = GraphPane.CurveList.IndexOf(curve);
                Invalidate();
                if (selectedWaveformChanged != null)
                {
                    selectedWaveformChanged();
                }
            }
            return false;
        }

        protected override void DrawOverlay(Graphics g)
        {
            if (selectedIndexsROI >= 0 && selectedIndexsROI < GraphPane.CurveList.Count)
            {
                IPointList points = GraphPane.CurveList[selectedIndexsROI].Points;
                if (points.Count > 1)
                {
                    var pixels = new PointF[points.Count];
                    for (int i = 0; i < points.Count; i++)
                    {
                        pixels[i] = GraphPane.GeneralTransform(points[i].X, points[i].Y, CoordType.AxisXYScale);
                    }
                    using (var pen = new Pen(Color.Red, 2))
                    {
                        g.DrawLines(pen, pixels);
                    }
                }
            }

            if (anchorVisible && GraphPane.CurveList.Count > 0)
            {
                RectangleF chart = GraphPane.Chart.Rect;
                PointF anchor = AnchorPixel;
                using (var level = new Pen(Color.DarkOrange) { DashStyle = DashStyle.Dash })
                using (var pen = new Pen(Color.DarkOrange, 2))
                {
                    g.DrawLine(level, chart.Left, anchor.Y, chart.Right, anchor.Y);
                    if (IsAnchorEnabled)
                    {
                        g.FillEllipse(Brushes.DarkOrange, anchor.X - anchorRadius, anchor.Y - anchorRadius, anchorRadius * 2, anchorRadius * 2);
                    }
                    g.DrawEllipse(pen, anchor.X - anchorRadius, anchor.Y - anchorRadius, anchorRadius * 2, anchorRadius * 2);
                }
            }
        }
    }
}
