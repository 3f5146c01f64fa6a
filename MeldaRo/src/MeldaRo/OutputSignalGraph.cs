/*
 * Draws a single black line in a ZedGraph control as a scrolling strip chart. Titles, axes, grids,
 * legend, borders, zoom, pan and the context menu are all turned off. The y range stays fixed from
 * -0.1 to 5.0, while AddPoint slides a 10-unit x window so the newest point sits 0.5 units from
 * the right edge. The oldest point is dropped once it falls out of view. Clear empties the line
 * and restores the starting window of -10 to 0.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ZedGraph;

using MivoZa;

namespace MeldaRo
{
	public class OutputSignalGraph : UserControl
	{
		public ZedGraphControl graph;
		private IContainer components;

		public OutputSignalGraph()
		{
			InitializeComponent();

			graph = new ZedGraphControl();
			this.Controls.Add(graph);
			graph.Dock = DockStyle.Fill;

			// graph boundary settings 
			graph.ScrollGrace = 0;
			graph.ScrollMaxX = 0;
			graph.ScrollMaxY = 0;
			graph.ScrollMaxY2 = 0;
			graph.ScrollMinX = 0;
			graph.ScrollMinY = 0;
			graph.ScrollMinY2 = 0;

			graph.GraphPane.Title.IsVisible = false;
			graph.IsEnableVPan = false;
			graph.IsEnableVZoom = false;
			graph.IsEnableWheelZoom = false;
			graph.IsEnableZoom = false;
			graph.IsShowContextMenu = false;

			GraphPane myPane = graph.GraphPane;
			myPane.IsFontsScaled = false;
			myPane.XAxis.Title.IsVisible = false;
			myPane.YAxis.Title.IsVisible = false;
			myPane.Margin.All = 0;
			myPane.Legend.IsVisible = false;
			myPane.Legend.Position = LegendPos.InsideTopLeft;
			myPane.Title.IsVisible = false;
			myPane.XAxis.IsVisible = false;
			myPane.YAxis.IsVisible = false;
			myPane.Border.IsVisible = false;
			myPane.Chart.Border.IsVisible = false;

			XAxis xAxis = graph.GraphPane.XAxis;
			xAxis.Scale.MinAuto = false;
			xAxis.Scale.MaxAuto = false;
			xAxis.MinorGrid.IsVisible = false;
			xAxis.MajorGrid.IsVisible = false;
			// Turn off the MajorGrid x=0 line when IsZeroLine is true.
			xAxis.MajorGrid.IsZeroLine = false;
			xAxis.Scale.Min = -10;
			xAxis.Scale.Max = 0;

			YAxis yAxis = graph.GraphPane.YAxis;
			yAxis.IsAxisSegmentVisible = false;
			yAxis.Scale.MinAuto = false;
			yAxis.Scale.MaxAuto = false;
			yAxis.MinorGrid.IsVisible = false;
			yAxis.MajorGrid.IsVisible = false;
			// Turn off the MajorGrid y=0 line when IsZeroLine is true.
			yAxis.MajorGrid.IsZeroLine = false;
			yAxis.Scale.Min = -0.1;
			yAxis.Scale.Max = 5.0;

			// Clear and AddPoint treat CurveList[0] as this curve, so it must stay the first curve
			// added.
			LineItem curve = graph.GraphPane.AddCurve(null, new PointPairList(), Color.Black, SymbolType.None);
			curve.Line.IsAntiAlias = true;

			graph.AxisChange();
			graph.Invalidate();
		}

		public void Clear()
		{
			(graph.GraphPane.CurveList[0] as LineItem).Clear();

			graph.GraphPane.XAxis.Scale.Min = -10;
			graph.GraphPane.XAxis.Scale.Max = 0;
			graph.AxisChange();
			graph.Invalidate();
		}

		public void AddPoint(double x, double y, bool update = false)
		{
			(graph.GraphPane.CurveList[0] as LineItem).AddPoint(x, y);

			// For x = 20, the window becomes 10.5 to 20.5, and a first point at x = 10 is removed
			// below.
			graph.GraphPane.XAxis.Scale.Min = x - 9.5;
			graph.GraphPane.XAxis.Scale.Max = x + 0.5;

			// At most the single oldest point is removed per call.
			if((graph.GraphPane.CurveList[0] as LineItem).Points != null && (graph.GraphPane.CurveList[0] as LineItem).Points[0].X < graph.GraphPane.XAxis.Scale.Min)
            {
				(graph.GraphPane.CurveList[0] as LineItem).RemovePoint(0);
			}

			// Redrawing only on request lets a caller add several points and repaint once.
			if(update)
            {
				graph.AxisChange();
				graph.Invalidate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
