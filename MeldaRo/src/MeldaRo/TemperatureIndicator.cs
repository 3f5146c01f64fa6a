/*
 * Draws a pill-shaped gauge, either horizontal or vertical, whose fill length and colour follow
 * Temperature. Setting Temperature repaints at once. OnPaint first fills the whole pill in
 * BackColor, then fills an inset pill scaled to the temperature's position between the lowest and
 * highest thresholds. GetBrushByTemperature picks the fill colour by finding the threshold band
 * the temperature falls in and blending linearly between that band's two colours with
 * GetGradientColors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace MeldaRo
{
	/// <summary>
	/// Description of TemperatureIndicator.
	/// </summary>
	public class TemperatureIndicator : UserControl
	{
		private IContainer components = null;
		private double temperature;
		
		#region Fields
		/// <summary>
		/// Thresholds run in descending order, and crTemp[i] is the colour at thrTemp[i]. The first
		/// and last entries also set the gauge's full-scale range, from 20 to 100.
		/// </summary>
		private double[] thrTemp = { 100, 80, 40, 30, 20 };
        private Color[] crTemp = { Color.FromArgb(0xDF, 0x32, 0x26), Color.FromArgb(0xDF, 0x32, 0x26), Color.FromArgb(0xF1, 0x91, 0x36), Color.FromArgb(0x5B, 0xBF, 0x3E), Color.FromArgb(0x5B, 0xBF, 0x3E) };
		#endregion
		
		public TemperatureIndicator()
		{
			InitializeComponent();
		}
		
        public bool IsVertical { get; set; }
        public double Temperature
        {
            get { return temperature; }
            set
            {
                temperature = value;
				Invalidate();
                // Invalidate followed by Update forces the repaint to happen now rather than on
                // the next idle paint.
                Update();
            }
        }

        private Brush GetBrushByTemperature()
        {
            // At or above the top threshold, and below the bottom one, the end colours are used
            // with no blending.
            if (temperature >= thrTemp[0]) return new SolidBrush(crTemp[0]);
            if (temperature < thrTemp[thrTemp.Length - 1]) return new SolidBrush(crTemp[crTemp.Length - 1]);

            for (int i = 0; i < thrTemp.Length - 1; i++)
            {
                if (temperature < thrTemp[i] && temperature >= thrTemp[i + 1])
                {
                    // For example, 35 falls in the band from 40 to 30 (i = 2), so the colour
                    // blends from crTemp[3] toward crTemp[2] halfway: red 91 + 15 × 5 = 166, green
                    // 191 − 4.6 × 5 = 168, blue 62 − 0.8 × 5 = 58.
                    return new SolidBrush(GetGradientColors(crTemp[i + 1], crTemp[i], temperature, thrTemp[i + 1], thrTemp[i]));
                }
            }

            // Reached when no comparison above holds, such as for NaN.
            return new SolidBrush(crTemp[crTemp.Length - 1]);
        }

        /// <summary>
        /// Moves each channel from start toward end in proportion to how far n lies past firstStep
        /// over the band width, clamping each channel to 0 to 255.
        /// </summary>
        public static Color GetGradientColors(Color start, Color end, double n, double firstStep, double lastStep)
        {
            double tempUnits = Math.Abs(firstStep - lastStep);
            double deltaA = (end.A - start.A) / tempUnits;
            double deltaR = (end.R - start.R) / tempUnits;
            double deltaG = (end.G - start.G) / tempUnits;
            double deltaB = (end.B - start.B) / tempUnits;
            
            n = n - firstStep;
            int a = Math.Max(0, Math.Min(255, (int)(start.A + deltaA * n)));
            int r = Math.Max(0, Math.Min(255, (int)(start.R + deltaR * n)));
            int g = Math.Max(0, Math.Min(255, (int)(start.G + deltaG * n)));
            int b = Math.Max(0, Math.Min(255, (int)(start.B + deltaB * n)));
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Builds a pill from two circles whose diameter equals the short side, one at each end,
        /// with a rectangle joining their centres.
        /// </summary>
        private void DrawEllipseRectangle(Graphics g, Brush brush, Rectangle rc)
        {
            if (IsVertical)
            {
                g.FillEllipse(brush, rc.Left, rc.Top, rc.Width, rc.Width);
                g.FillEllipse(brush, rc.Left, rc.Bottom - rc.Width - 1, rc.Width, rc.Width);
                g.FillRectangle(brush, rc.Left, rc.Top + rc.Width / 2 + 1, rc.Width, rc.Height - rc.Width);
            }
            else
            {
                g.FillEllipse(brush, rc.Left, rc.Top, rc.Height, rc.Height);
                g.FillEllipse(brush, rc.Right - rc.Height - 1, rc.Top, rc.Height, rc.Height);
                g.FillRectangle(brush, rc.Left + rc.Height / 2, rc.Top, rc.Width - rc.Height, rc.Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
            // The parent's colour fills the corners outside the rounded shape so they blend into
            // the parent.
            g.Clear(Parent.BackColor);
            Rectangle rc = ClientRectangle;
            using (Brush brush = new SolidBrush(BackColor))
                DrawEllipseRectangle(g, brush, rc);
            // Shrinking by 3 pixels leaves the BackColor pill visible as a border around the fill.
            rc.Inflate(-3, -3);

            // The temperature's offset above the bottom threshold, clamped to the 0 to 80 span.
            // For example, 60 gives 40, which is half the span. On the default 194 by 33 size, the
            // inset area is 188 wide, so the horizontal fill is 94 pixels.
            int tempToDraw = (int)Math.Max(0, Math.Min(thrTemp[0] - thrTemp[thrTemp.Length - 1], temperature - thrTemp[thrTemp.Length - 1]));

            if (IsVertical)
            {
                int height = (int)((tempToDraw / (thrTemp[0] - thrTemp[thrTemp.Length - 1])) * rc.Height);
                rc = new Rectangle(rc.Left, rc.Bottom - height, rc.Width, height);
            }
            else
            {
                int width = (int)((tempToDraw / (thrTemp[0] - thrTemp[thrTemp.Length - 1])) * rc.Width);
                rc = new Rectangle(rc.Left, rc.Top, width, rc.Height);
            }

            using (Brush brush = GetBrushByTemperature())
                DrawEllipseRectangle(g, brush, rc);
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
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TemperatureIndicator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "TemperatureIndicator";
			this.Size = new System.Drawing.Size(194, 33);
			this.ResumeLayout(false);
		}
		
	}
}
