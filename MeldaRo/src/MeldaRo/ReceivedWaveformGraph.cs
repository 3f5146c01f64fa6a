using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZedGraph;

namespace MeldaRo
{
	/// <summary>
	/// The received defibrillator pulse: one curve of samples and the measured values drawn as text
	/// in the chart, so that the saved image carries them too.
	/// </summary>
	public class ReceivedWaveformGraph : UserControl
	{
		public ZedGraphControl graph;
		private IContainer components;
		private TextObj pulseText;

		public ReceivedWaveformGraph()
		{
			InitializeComponent();

			graph = new ZedGraphControl();
			this.Controls.Add(graph);
			graph.Dock = DockStyle.Fill;
			graph.IsShowContextMenu = false;

			GraphPane myPane = graph.GraphPane;
			myPane.IsFontsScaled = false;
			myPane.Title.IsVisible = false;
			myPane.Legend.IsVisible = false;
			myPane.XAxis.Title.Text = "Sample";
			myPane.YAxis.Title.IsVisible = false;
			myPane.XAxis.MajorGrid.IsVisible = true;
			myPane.YAxis.MajorGrid.IsVisible = true;

			LineItem curve = myPane.AddCurve(null, new PointPairList(), Color.Blue, SymbolType.None);
			curve.Line.IsAntiAlias = true;

			// Top-right corner of the chart, the text hanging down from it.
			pulseText = new TextObj("", 1, 0, CoordType.ChartFraction, AlignH.Right, AlignV.Top);
			pulseText.FontSpec.Family = "Courier New";
			pulseText.FontSpec.Size = 10;
			pulseText.FontSpec.StringAlignment = StringAlignment.Near;
			pulseText.FontSpec.Border.IsVisible = false;
			pulseText.FontSpec.Fill.IsVisible = false;
			pulseText.IsClippedToChartRect = true;
			myPane.GraphObjList.Add(pulseText);

			graph.AxisChange();
		}

		public void Clear()
		{
			(graph.GraphPane.CurveList[0] as LineItem).Clear();
			graph.AxisChange();
			graph.Invalidate();
		}

		/// <summary>
		/// Appends the samples from sample number start on.
		/// </summary>
		public void AddPoints(int start, double[] values)
		{
			LineItem curve = graph.GraphPane.CurveList[0] as LineItem;
			for (int i = 0; i < values.Length; i++)
				curve.AddPoint(start + i, values[i]);
			graph.AxisChange();
			graph.Invalidate();
		}

		public void UpdatePulseText(string text)
		{
			pulseText.Text = text;
			graph.Invalidate();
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
