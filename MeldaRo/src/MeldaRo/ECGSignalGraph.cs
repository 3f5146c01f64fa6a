/*
 * Plots one ECG trace as a sweeping display. Sampling folds each incoming time into a window of
 * XAxis.Scale.Max seconds, appends the point to the single curve, and clears the curve whenever
 * time wraps back to the start. The Y range comes from the voltage unit plus Baseline through
 * UpdateYAxis. Sampling, ResetGraph and OnPaint share pointsLock, so points are never changed
 * while the curve is being painted. Every method reads CurveList[0], which exists only because the
 * constructor adds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZedGraph;
using System.Windows.Forms;
using System.Threading;

namespace MeldaRo
{
	public partial class ECGSignalGraph : ZedGraphControl
	{
		private MivoZa.VoltageUnit volUnit;
		private double baseline;
		private double lastTime;
		// Held while the curve's points change or are drawn: Sampling may run on another thread.
		private readonly object pointsLock = new object();

		/// <summary>
		/// Read only in the constructor, so it must be set before a graph is created; changing it
		/// later leaves existing graphs as they are.
		/// </summary>
		public static float GraphSmoothLevel;

		public ECGSignalGraph():this(5,MivoZa.VoltageUnit.Unit10)
		{
			
		}
		public ECGSignalGraph(double timeMax = 5, MivoZa.VoltageUnit unit = MivoZa.VoltageUnit.Unit10)
		{
			InitializeComponent();
			this.volUnit = unit;
			this.ScrollGrace = 0;
			this.ScrollMaxX = 0;
			this.ScrollMaxY = 0;
			this.ScrollMaxY2 = 0;
			this.ScrollMinX = 0;
			this.ScrollMinY = 0;
			this.ScrollMinY2 = 0;

			//PaneBase標記x跟y座標
			GraphPane _graph = this.GraphPane;
			Axis xAxis = _graph.XAxis;
			Axis yAxis = _graph.YAxis;

			//----Graph setting--------
			_graph.AddCurve("", new PointPairList(), Color.Blue, SymbolType.None);
			_graph.Title.Text = "ECG";
			(_graph.CurveList[0] as LineItem).Line.IsSmooth = true;
			(_graph.CurveList[0] as LineItem).Line.SmoothTension = GraphSmoothLevel;

			//----------CanvasArea-------------
			xAxis.Title.Text = "Time (s)";
			xAxis.Scale.Max = timeMax;
			xAxis.Scale.MajorStep = 1;
			xAxis.Scale.FontSpec.Size = 20;
			xAxis.Scale.MinorStep = 0.2;
			xAxis.MinorGrid.IsVisible = true;
			xAxis.MinorGrid.DashOff = 1;
			xAxis.MinorGrid.DashOn = 5;
			xAxis.MinorGrid.Color = Color.Pink;
			xAxis.MajorGrid.IsVisible = true;
			xAxis.MajorGrid.DashOff = 0;
			xAxis.MajorGrid.DashOn = 10;
			xAxis.MajorGrid.Color = Color.Pink;

			//----------------Y Axis ---------------
			yAxis.Title.Text = "mV";
			yAxis.Scale.Max = 4;
			yAxis.Scale.Min = 0;
			yAxis.Scale.MajorStep = 1;
			yAxis.Scale.MinorStep = 0.5;
			yAxis.Scale.FontSpec.Size = 20;
			yAxis.IsAxisSegmentVisible = false;
			yAxis.MinorGrid.IsVisible = true;
			yAxis.MinorGrid.Color = Color.Pink;
			yAxis.MinorGrid.DashOff = 1;
			yAxis.MinorGrid.DashOn = 5;
			yAxis.MajorGrid.IsVisible = true;
			yAxis.MajorGrid.Color = Color.Pink;
			yAxis.MajorGrid.DashOff = 0;
			yAxis.MajorGrid.DashOn = 10;
			yAxis.MajorGrid.IsZeroLine = false;
			this.IsEnableVPan = false;
			this.IsEnableVZoom = false;
			this.IsEnableWheelZoom = false;
			this.IsEnableZoom = false;
			this.IsShowContextMenu = false;

			// Replaces the fixed 0 to 4 Y range set above with the range for the chosen unit.
			this.VoltageUnit = unit;

			this.ContextMenuBuilder+=CustomContextMenuBuilder;
		}

		public void ResetGraph()
		{
			lock (pointsLock)
				(this.GraphPane.CurveList[0] as LineItem).Clear();
			this.Invalidate();
		}

		public void Sampling(double time, double ac, bool redraw = true)
		{
			if (this.GraphPane == null)
				return;

			bool needToForceRedraw = false;
			double maxTime = this.GraphPane.XAxis.Scale.Max;
			// Wraps the time into one sweep window: with a 5 s window, time 12.3 becomes 2.3, and
			// with a 2.5 s window it becomes 2.3 too.
			time -= (int)(time/ maxTime) * maxTime;
			// Checks whether one more step of the same size would reach the window end. With a 5 s
			// window, lastTime 4.6 and time 4.8 give 5.0 >= 5, so a synchronous refresh is forced
			// before the wrap.
			if (time +(time - lastTime) >= maxTime)
			{
				redraw = true;
				needToForceRedraw = true;
			}
			
			lock (pointsLock)
			{
				// After a wrap the folded time is smaller than lastTime, so the finished sweep is
				// cleared and the new one starts from an empty curve.
				if (time < lastTime)
				{
					(this.GraphPane.CurveList[0] as LineItem).Clear();
					redraw = true;
				}
				(this.GraphPane.CurveList[0] as LineItem).AddPoint(time, ac);
			}

			// With redraw false, callers can add several samples and repaint only once.
			if (redraw)
			{
				this.Invalidate();
			}
			if (needToForceRedraw)
			{
				ForceRedraw();
			}

			// The folded time is stored, so the next comparison stays inside one window.
			lastTime = time;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			lock (pointsLock)
				base.OnPaint(e);
		}

		/// <summary>
		/// Write-only; each assignment recomputes the Y range.
		/// </summary>
		public MivoZa.VoltageUnit VoltageUnit
		{
			set
			{
				this.volUnit = value;
				UpdateYAxis();
			}
		}
		public double Baseline
		{
			get
			{
				return baseline;
			}
			set
			{
				this.baseline = value;
				UpdateYAxis();
			}
		}
		/// <summary>
		/// This is the sweep window, so changing it also changes where Sampling wraps.
		/// </summary>
		public double XWidth
		{
			get
			{
				return this.GraphPane.XAxis.Scale.Max;
			}
			set
			{
				this.GraphPane.XAxis.Scale.Max= value;
				this.Invalidate();
			}
		}

		private void UpdateYAxis()
		{
			Axis yAxis = this.GraphPane.YAxis;
			// Each unit sets a fixed span around Baseline. For example, Unit10 with Baseline 1
			// gives 0.5 to 4. A unit not listed leaves the axis as it was.
			switch (volUnit)
			{
				case MivoZa.VoltageUnit.Unit5:
					yAxis.Scale.Max = 6 + Baseline;
					yAxis.Scale.Min = -1 + Baseline;
					yAxis.Scale.MinorStep = 1;
					break;
				case MivoZa.VoltageUnit.Unit10:
					yAxis.Scale.Max = 3 + Baseline;
					yAxis.Scale.Min = -0.5 +Baseline;
					yAxis.Scale.MinorStep = 0.5;
					break;
				case MivoZa.VoltageUnit.Unit20:
					yAxis.Scale.Max = 1.75 + Baseline;
					yAxis.Scale.Min = -0.25 + Baseline;
					yAxis.Scale.MinorStep = 0.25;
					break;
			}
			this.Invalidate();
		}

		private void CustomContextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip,
					Point mousePt, ZedGraphControl.ContextMenuObjectState objState )
		{
			string[] tagsToRemove = {"copy", "print", "page_setup", "show_val", "save_as", "set_default"};
			
			
			// The break is needed because removing an item while enumerating Items would
			// invalidate the enumerator.
			foreach (var tagToRemove in tagsToRemove)
			{
				foreach (ToolStripMenuItem item in menuStrip.Items)
				{
					if ((string)item.Tag == tagToRemove)
					{
						menuStrip.Items.Remove(item);
						break;
					}
				}
			}
			
		}

		private void ForceRedraw()
		{
			// From a non-UI thread, the refresh is queued with BeginInvoke and the caller does not
			// wait for it to finish.
			if (this.InvokeRequired) {
				// It's on a different thread, so use Invoke
				this.BeginInvoke(new MethodInvoker (()=> 
						{
							System.GC.Collect();
							this.Refresh();
							return;
						}));
				Thread.Sleep(1);
			} else {
				// It's on the same thread, use directly
				this.Refresh();
			}
		}
	}
}
