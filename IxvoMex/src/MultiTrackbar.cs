/*
 * A Windows Forms user control that draws a track bar with several thumbs sharing one Min–Max
 * range, laid out either vertically or horizontally, and lets the user drag one thumb with the
 * left mouse button. The control owns a Values collection of ValueItem objects. Each item clamps
 * and rounds its own value, and when that value changes it calls back into Values, which raises
 * ValueChanged and invalidates the control so onPaint redraws. Mouse down stores the index of the
 * nearest enabled thumb in movingPin, and mouse move converts the pointer position into a value
 * for that thumb. The Min and Max setters push the new range into every item.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxvoMex
{
	public partial class MultiTrackbar : UserControl
	{
        #region Variables
		/// <summary>
		/// Pixel padding between the control edge and the bar; the vertical painter recomputes it
		/// from the label height on each paint, and the mouse handlers and step methods use
		/// whatever value it last had.
		/// </summary>
		private int margin = 10;
		/// <summary>
		/// Index of the thumb being moved; set on mouse down, read by the step methods and by the
		/// horizontal painter to choose the selected image.
		/// </summary>
		private int movingPin = 0;
		/// <summary>
		/// Starts with no items; thumbs exist only after ThumbValues.Length is set.
		/// </summary>
		private Values values = null;
		private double min = 0;
		private double max = 100;
		private int decimalPoint = 0;
		private bool showMinMaxText = true;
		private Bitmap barFigure;
		private Bitmap selectedFigure;
		private Bitmap notSelectedFigure;

		public event EventHandler ValueChanged;
        #endregion
        #region Attribute
		/// <summary>
		/// Digits used to round Min, Max and pointer values and to format the vertical labels;
		/// setting it does not re-round the stored range.
		/// </summary>
		public int DecimalPoint
		{
			get
			{
				return decimalPoint;
			}
			set
			{
				decimalPoint = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Setting Length on the returned collection replaces every thumb with a new one at Min.
		/// </summary>
		public MultiTrackbar.Values ThumbValues
		{
			get
			{
				return values;
			}
		}

		public double Min
		{
			get
			{
				return min;
			}
			set
			{
				// Rounded before being pushed to each item, which raises its own value if it is
				// below the new minimum; with DecimalPoint 1, setting 2.34 stores 2.3.
				min = Math.Round(value, decimalPoint);
				if (values == null) return;
				for (int i = 0; i < values.Length; i++)
					values[i].Min = min;
				Invalidate();
			}
		}

		public double Max
		{
			get
			{
				return max;
			}
			set
			{
				// Any item above the new maximum is pulled down through its Value setter, so
				// ValueChanged can fire from here.
				max = Math.Round(value, decimalPoint);
				if (values == null) {
					Invalidate();
					return;
				}
				for (int i = 0; i < values.Length; i++)
					values[i].Max = max;
				Invalidate();
			}
		}

		public bool ShowMinMaxText
		{
			get
			{
				return showMinMaxText;
			}
			// Does not invalidate, so the change appears at the next repaint.
			set
			{
				showMinMaxText = value;
			}
		}

        /// <summary>
        /// Selects both the painter and the axis the mouse handlers read; Unit is appended to the
        /// min and max labels.
        /// </summary>
        public bool Vertical { get; set; }
        public String Unit { get; set; }
        #endregion
        /// <summary>
        /// Initialize() multiTrackbar component 
        /// </summary>
		public MultiTrackbar()
		{
			InitializeComponent();
            InitControls(1);

			// These bitmaps are drawn only by the horizontal painter.
			barFigure = Properties.Resources.bar;
			selectedFigure = Properties.Resources.selected;
			notSelectedFigure = Properties.Resources.not_selected;
		}

		private void InitControls(int count)
		{
			// Together these flags paint off-screen, which avoids flicker while a thumb is
			// dragged.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			Paint += new PaintEventHandler(this.onPaint);
			MouseDown += new MouseEventHandler(this.onMouseDown);
			MouseMove += new MouseEventHandler(this.onMouseMove);

			values = new Values(this);
		}

		private void DoPaintVertical(object sender, PaintEventArgs e)
		{
			string formatStr = string.Format("F{0}", DecimalPoint);

			string maxStr = Max.ToString(formatStr) + Unit;
			string minStr = Min.ToString(formatStr) + Unit;

            SizeF maxSf = e.Graphics.MeasureString(maxStr, this.Font);
            SizeF minSf = e.Graphics.MeasureString(minStr, this.Font);
			Brush brush = new SolidBrush(Color.FromArgb(0, 58, 103));

			// The bar starts just below the max label; a label 15.3 px high gives a margin of 16,
			// which the mouse handlers then use.
			margin = (int)Math.Max(maxSf.Height, minSf.Height) + 1;

			if (showMinMaxText)
			{
				e.Graphics.DrawString(maxStr, this.Font, brush, (this.ClientRectangle.Width - maxSf.Width)/2, 0);
				e.Graphics.DrawString(minStr, this.Font, brush, (this.ClientRectangle.Width - minSf.Width)/2, this.ClientRectangle.Bottom - margin);
			}
			brush.Dispose();
			
			RectangleF barRect = new RectangleF((this.ClientRectangle.Width - 4) / 2f, margin, 4, this.ClientRectangle.Height - maxSf.Height - minSf.Height);
            using (Brush barBrush = new SolidBrush(Color.FromArgb(214, 214, 214)))
                e.Graphics.FillRectangle(barBrush, barRect);
            

			// The inner white strip is inset 1 px, and thumb positions are computed against this
			// rectangle.
			barRect = new RectangleF((this.ClientRectangle.Width - 4) / 2f + 1, margin + 1, 2, this.ClientRectangle.Height - (margin << 1) - 2);
            e.Graphics.FillRectangle(Brushes.White, barRect);

			float x = (this.ClientRectangle.Width - 4) / 2f - 3;
			Brush disabledBrush = new SolidBrush(Color.FromArgb(160, 160, 160));
			for (int i = 0; i < values.Length; i++)
			{
				// Maps the value from the top (Max) down; with range 0–100, top 17 and height 100,
				// a value of 25 gives y = 17 + 0.75·100 = 92.
				int y = (int)(barRect.Top + (1 - (values[i].Value - Min) / (Max - Min)) * barRect.Height);

				PointF[] points = null;
				// On the positive side the triangle tip sits at x and points left, with the label
				// to its right; otherwise the tip points right and the label is drawn to its left.
				if (values[i].PositiveSide == true)	// +
				{
					points = new PointF[] { new PointF(x, y), new PointF(x + 10, y - 5), new PointF(x + 10, y + 5) };
				}
				else	// -
				{
					points = new PointF[] { new PointF(x + 10, y), new PointF(x, y - 5), new PointF(x, y + 5) };
				}

				// The thumb and its label turn grey when either the control or the item is
				// disabled.
				Brush triangleBrush = Enabled && values[i].Enabled ? values[i].ItemBrush : disabledBrush;
				e.Graphics.FillPolygon(triangleBrush, points, FillMode.Winding);

                SizeF itemStrSize = e.Graphics.MeasureString(values[i].Text, this.Font);
				if (values[i].PositiveSide == true)
				{
					e.Graphics.DrawString(values[i].Text, this.Font, triangleBrush, x + 10, y - itemStrSize.Height / 2);
				}
				else
				{
					e.Graphics.DrawString(values[i].Text, this.Font, triangleBrush, x - itemStrSize.Width, y - itemStrSize.Height / 2);
				}
			}
			disabledBrush.Dispose();
		}

		private void DoPaintHorizontal(object sender, PaintEventArgs e)
		{
            int descend = 0;
            // Unlike the vertical painter, these labels are not formatted with DecimalPoint.
            string maxStr = Max.ToString()+Unit;
            string minStr = Min.ToString()+Unit;
            Brush brush = new SolidBrush(Color.FromArgb(0, 58, 103));
            SizeF maxSf = e.Graphics.MeasureString(maxStr, this.Font);
			SizeF minSf = e.Graphics.MeasureString(minStr, this.Font);
            // The bar, thumbs and labels are placed relative to the height of the min and max
            // text.
            descend = (int)Math.Max(maxSf.Height, minSf.Height);

            if (showMinMaxText)
			{
                e.Graphics.DrawString(maxStr, this.Font, brush, this.ClientRectangle.Right-maxSf.Width, 0);
                e.Graphics.DrawString(minStr, this.Font, brush, 0, 0);
			}
            brush.Dispose();
			
            Rectangle barRect = new Rectangle(this.ClientRectangle.Left + margin + 1, descend - 8, this.ClientRectangle.Width - margin * 2, 20);
            // barRect maps values to pixels, while length_Bar is 12 px wider and only sizes the
            // bar image.
            Rectangle length_Bar = new Rectangle(this.ClientRectangle.Left + margin + 1, descend - 8, this.ClientRectangle.Width - margin * 2+12,20);

            e.Graphics.DrawImage(barFigure, length_Bar);
            int Bar_minLimit = 0;
            int Bar_maxLimit = 0;
            Brush spanBrush = new SolidBrush(Color.FromArgb(68, 122, 226));
            for (int i = 0; i < values.Length; i++)
			{
                  // With Width 201, margin 10, range 0–100 and value 50, x = (int)(181·0.5) + 11 =
                  // 101.
                  int x = (int)(barRect.Width * (values[i].Value - Min) / (Max - Min)) + barRect.Left;
                  // The selected thumb's image position goes to Bar_minLimit; every other thumb
                  // overwrites Bar_maxLimit, so the last unselected thumb is the one kept.
                  if (i == movingPin) // bar is selected
                  {
                      e.Graphics.DrawImage(selectedFigure, new Point(x - 9, descend -10));
                      Bar_minLimit = x-9;
                  }
                  else
                  {
                      e.Graphics.DrawImage(notSelectedFigure, new Point(x - 9, descend -10));
                      Bar_maxLimit = x-9;
                  }
                // A label uses the item's brush only when ChangeColor is set and both the control
                // and the item are enabled.
                Brush triangleBrush = values[i].ChangeColor && Enabled && values[i].Enabled ? values[i].ItemBrush : spanBrush;
                SizeF itemStrSize = e.Graphics.MeasureString(values[i].Text, this.Font);
                // The label is centred under the thumb but moved left so it does not run past the
                // right edge.
                int txt = (int)Math.Min(x - itemStrSize.Width / 2, this.ClientRectangle.Right - itemStrSize.Width);
                e.Graphics.DrawString(values[i].Text, this.Font, triangleBrush, txt, descend+14);
            }
            // Fills the span between the two recorded thumb positions, shifted right by margin + 7
            // and shortened by 13 px.
            Rectangle Color_Bar = new Rectangle(Math.Min(Bar_minLimit,Bar_maxLimit) + this.ClientRectangle.Left + (int)margin+7,descend-2,Math.Abs(Bar_minLimit-Bar_maxLimit)-13,7);
            e.Graphics.FillRectangle(spanBrush, Color_Bar);
            spanBrush.Dispose();
		}
//////////////////////////////////////////////////////////////////////////

		public class ValueItem
		{
			private double max, min;
			private double value = 0;
            public string text = "";
			private int decimalPoint = 0;
			/// <summary>
			/// Replaced by ItemBrush; onMouseMove sets it to Brushes.Blue.
			/// </summary>
			private Brush brush = new SolidBrush(Color.FromArgb(75, 172, 198));

			public delegate void ValueItemChanged(object sender);
			/// <summary>
			/// A single delegate field; Values assigns its own handler, so assignment replaces any
			/// earlier subscriber.
			/// </summary>
			public ValueItemChanged ItemChanged = null;

			public ValueItem(double maxValue, double minValue, int points)
			{
				// Note that the arguments are ordered max, then min; the value starts at the
				// minimum.
				value = minValue;
				max = maxValue;
				min = minValue;
				decimalPoint = points;

                PositiveSide = true;
                Enabled = true;
                ChangeColor = false;
			}

			public double Value
			{
				get
				{
					return value;
				}
				set
				{
					double aimedValue;
					// Out-of-range values are clamped without rounding; in-range values get one
					// digit more than decimalPoint, so with 0 digits 42.37 becomes 42.4.
					if (value > max) aimedValue = max;
					else if (value < min) aimedValue = min;
					else aimedValue = Math.Round(value, decimalPoint + 1);

					bool isChanged = this.value != aimedValue;
					// The callback fires only when the stored value actually changes.
					if (false == isChanged) return;

					this.value = aimedValue;
					if (isChanged && ItemChanged != null)
						ItemChanged(this);
				}
			}

			public double Max
			{
				get
				{
					return max;
				}
				set
				{
					max = Math.Round(value, decimalPoint);
					// Going through Value rather than the field lets the change callback fire.
					if (this.value > max) Value = max;
				}
			}

			public double Min
			{
				get
				{
					return min;
				}
				set
				{
					min = Math.Round(value, decimalPoint);
					if (this.value < min) Value = min;
				}
			}

			public string Text
			{
				get
				{
					return text;
				}
				set
				{
					text = value;
				}
			}

			public Brush ItemBrush
			{
				get
				{
					return brush;
				}
				set
				{
					brush = value;
				}
			}

			/// <summary>
			/// PositiveSide matters only when vertical; disabled items are skipped by the hit test;
			/// ChangeColor colours horizontal labels.
			/// </summary>
			public bool PositiveSide { get; set; }
			public bool Enabled { get; set; }
			public bool ChangeColor { get; set; }
		}
//////////////////////////////////////////////////////////////////////////
        
		public class Values
		{
			/// <summary>
			/// Back-reference used to read the range and to raise the control's ValueChanged.
			/// </summary>
			readonly MultiTrackbar trackbar;
			private ValueItem[] items;

			internal Values(MultiTrackbar track, int count = 0)
			{
				this.trackbar = track;
				ReAllocateItems(count);
			}

			public int Length
			{
				get
				{
					if(null == items) return 0;
					return items.Length;
				}

				set
				{
					ReAllocateItems(value);
				}
			}

			public ValueItem this[int index]
			{
				get
				{
					// An index at or past the end returns a fresh ValueItem that is not stored, so
					// changes made to it never reach the control.
					if (null == items || items.Length <= index) return new ValueItem(trackbar.max, trackbar.min, trackbar.decimalPoint);
					return items[index];
				}
			}

			private void ReAllocateItems(int count)
			{
				if (0 == count) items = null;
				else
				{
					items = new ValueItem[count];
					for (int i = 0; i < count; i++)
					{
						items[i] = new ValueItem(trackbar.max, trackbar.min, trackbar.decimalPoint);
						// Set before ItemChanged is wired, so creating items raises no events.
						items[i].Value = trackbar.Min;
						items[i].ItemChanged = this.ValueItemChanged;
					}
				}
			}

			private void ValueItemChanged(object sender)
			{
				// Sender is the trackbar and the EventArgs are null.
				if (null != trackbar.ValueChanged) trackbar.ValueChanged(trackbar, null);
				trackbar.Invalidate();
			}
		}

		private void onPaint(object sender, PaintEventArgs e)
		{
			if (Vertical) DoPaintVertical(sender, e);
            else DoPaintHorizontal(sender, e);
		}

		/// <summary>
		/// Ties keep the lower index because the comparison is strict, and a search that finds
		/// nothing leaves thumb 0; the thumb then moves at once through onMouseMove.
		/// </summary>
		private void onMouseDown(object sender, MouseEventArgs e)
		{
			movingPin = 0;
			double aimedValue;
			if (Vertical)
			{
				// With Height 120 and margin 16, a click at e.Y 16 maps to Max.
				aimedValue = Max - (double)(e.Y - margin) / (this.Height - (margin << 1)) * (Max - Min);
			}
			else
			{
				// With Width 201, margin 10 and range 0–100, e.X 100 maps to 90·100/181 ≈ 49.7.
				aimedValue = (e.X - margin) * (Max - Min) / (this.Width - (margin << 1)) + Min;
			}

			double distance = Max - Min;
			for (int i = 0; i < values.Length; i++)
			{
				double temp = Math.Abs(values[i].Value - aimedValue);
				if (values[i].Enabled && temp < distance)
				{
					distance = temp;
					movingPin = i;
				}
			}

			onMouseMove(sender, e);
		}

		private void onMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			double aimedValue;
			if (Vertical)
			{
				aimedValue = Max - (double)(e.Y - margin) / (this.Height - (margin << 1)) * (Max - Min);
			}
			else
			{
				aimedValue = (e.X - margin) * (Max - Min) / (this.Width - (margin << 1)) + Min;
			}

			// Rounded and clamped here, then rounded again by the item's Value setter.
			double value = Math.Round(aimedValue, DecimalPoint);
			value = Math.Max(Min, Math.Min(Max, value));
			values[movingPin].Value = value;
            // Only the moving thumb keeps ChangeColor, so only its horizontal label uses the blue
            // brush.
            values[movingPin].ItemBrush = Brushes.Blue;
            for (int i = 0; i < values.Length; i++)
            {
                if (i == movingPin)
                {
                    values[movingPin].ChangeColor = true;
                }
                else
                {
                    values[i].ChangeColor = false;
                }
            }
		}
        /// <summary>
        /// Steps by the value of one horizontal pixel: range 0–100 and Width 201 give 100/181 ≈
        /// 0.55, so with 0 digits, 50 becomes 49.4 after the item rounds it.
        /// </summary>
        public void selectedMoveLeft()
        {
            values[movingPin].Value -= (Max - Min) / (Width - (margin << 1));
        }
        public void selectedMoveRight()
        {
            values[movingPin].Value += (Max - Min) / (Width - (margin << 1));
        }

	}
}
