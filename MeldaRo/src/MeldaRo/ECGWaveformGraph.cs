/*
 * Wraps a ZedGraphControl docked to fill this control, with scrolling, zooming, panning, the
 * context menu and the titles turned off. The constructor creates exactly one black curve, and
 * both Clear and UpdateGraph work on CurveList[0]. UpdateGraph appends samples with x in seconds,
 * so callers clear first to replace a waveform. After every change AxisChange rescales the auto
 * axes and Invalidate repaints.
 */
using System;
using ZedGraph;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MeldaRo
{
    /// <summary>
    /// ECG Waveform graph.
    /// </summary>
    public class ECGWaveformGraph : UserControl
    {
		#region Fields
		/// <summary>
        /// Refers to the graph control
        /// </summary>
        public ZedGraphControl graph;

        private IContainer components = null;
		#endregion

        /// <summary>
        /// Constructs a graph windows form.
        /// </summary>
        public ECGWaveformGraph()
        {
			InitializeComponent();
			
			graph = new ZedGraphControl();
            Controls.Add(graph);
            graph.Dock = DockStyle.Fill;

            // Turn off scrollbar
            graph.ScrollGrace = 0;
            graph.ScrollMaxX = 0;
            graph.ScrollMaxY = 0;
            graph.ScrollMaxY2 = 0;
            graph.ScrollMinX = 0;
            graph.ScrollMinY = 0;
            graph.ScrollMinY2 = 0;
            // Turn off the title
            graph.GraphPane.Title.IsVisible = false;

            // Turn off zooming, panning, and wheel-zooming as those can mess up the scaling
            graph.IsEnableVPan = false;
            graph.IsEnableVZoom = false;
            graph.IsEnableWheelZoom = false;
            graph.IsEnableZoom = false;
            graph.IsShowContextMenu = false;
            // Set font size to be independent of the control size
            GraphPane gPane = graph.GraphPane;
            gPane.IsFontsScaled = false;

            gPane.XAxis.Title.IsVisible = false;
            gPane.YAxis.Title.IsVisible = false;

            #region X Axis
            XAxis xAxis = graph.GraphPane.XAxis;
            xAxis.Scale.Min = 0;
            xAxis.Scale.Max = 10;
            // With MinAuto and MaxAuto set to true, AxisChange recomputes the range from the data,
            // so the 0 to 10 range only applies until then.
            xAxis.Scale.MinAuto = true;
            xAxis.Scale.MaxAuto = true;
            
            xAxis.MinorGrid.IsVisible = false;
            xAxis.MinorGrid.Color = Color.Pink;

            xAxis.MajorGrid.IsVisible = false;
            xAxis.MajorGrid.Color = Color.Pink;
            #endregion
            #region Y Axis
            YAxis yAxis = graph.GraphPane.YAxis;
            yAxis.IsAxisSegmentVisible = false;
            yAxis.Scale.Min = 0;
            yAxis.Scale.Max = 5;
            yAxis.Scale.MinAuto = true;
            yAxis.Scale.MaxAuto = true;
            yAxis.MajorGrid.IsZeroLine = false;
            #endregion
            // This is the single curve at index 0 that Clear and UpdateGraph rely on.
            graph.GraphPane.AddCurve(null, new PointPairList(), Color.Black, SymbolType.None);

            graph.AxisChange();
            graph.Invalidate();
        }

        public void Clear()
        {
            if (null == graph) return;
            // Empties the points but keeps the curve, so a later UpdateGraph can still use index
            // 0.
            graph.GraphPane.CurveList[0].Clear();

            
            graph.AxisChange();
            graph.Invalidate();
        }

        public void UpdateGraph(uint sampleRate, double[] data)
        {
            if (null == graph || null == data) return;

            for (int i = 0; i < data.Length; i++)
            {
                // Sample index divided by the rate gives time in seconds; for example, at 250 Hz
                // sample 500 plots at x = 2.0.
                graph.GraphPane.CurveList[0].AddPoint((double)i / sampleRate, data[i]);
            }

            graph.AxisChange();
            graph.Invalidate();
        }

        void onSizeChanged(object sender, EventArgs e)
        {
            if (null == graph) return;

            // Rescales and repaints whenever the control is resized.
            graph.AxisChange();
            graph.Invalidate();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ECGWaveformGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ECGWaveformGraph";
			this.SizeChanged += new System.EventHandler(this.onSizeChanged);
            this.ResumeLayout(false);
        }
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
    }
}
