using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MeldaRo
{
    /// <summary>
    /// Draws itself as a pill shape and swaps BackColor as the mouse enters, leaves, presses and
    /// releases.
    /// </summary>
    internal class RoundButton : Button
    {
        /// <summary>
        /// Set on enter and cleared on leave, so that mouse-up can tell whether to restore the
        /// hover or the normal color.
        /// </summary>
        private bool isHover;

        public Color NormalBkColor { get; set; }
        public Color HoverBkColor { get; set; }
        public Color PressBkColor { get; set; }

        public RoundButton()
        {
            this.MouseEnter += new System.EventHandler(onMouseEnterButton);
            this.MouseLeave += new System.EventHandler(onMouseLeaveButton);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(onMouseDownButton);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(onMouseUpButton);
        }

        /// <summary>
        /// Replaces the default button painting, since base.OnPaint is never called.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Clearing to the parent's color makes the corners outside the rounded ends blend with
            // the container.
            g.Clear(this.Parent.BackColor);
            Brush brush = new SolidBrush(this.BackColor);
            Rectangle rect = this.ClientRectangle;

            // Two end circles plus a middle band make the pill; for a 100x30 button, the circles
            // span x 0–30 and 69–99, and the band spans 15–85.
            g.FillEllipse(brush, rect.Left, rect.Top, rect.Height, rect.Height - 1);
            g.FillEllipse(brush, rect.Right - rect.Height - 1, rect.Top, rect.Height, rect.Height - 1);
            g.FillRectangle(brush, rect.Height / 2, rect.Top, rect.Width - rect.Height, rect.Height);

            SizeF textSize = g.MeasureString(Text, Font);
            brush.Dispose();
            brush = new SolidBrush(this.ForeColor);
            // Centers the text using the size measured above.
            g.DrawString(this.Text, this.Font, brush,
                (this.Width - textSize.Width) / 2,
                (this.Height - textSize.Height) / 2
            );
            brush.Dispose();

        }

        private void onMouseEnterButton(object sender, EventArgs e)
        {
            this.BackColor = HoverBkColor;
            isHover = true;
        }
        private void onMouseLeaveButton(object sender, EventArgs e)
        {
            this.BackColor = NormalBkColor;
            isHover = false;
        }
        private void onMouseDownButton(object sender, EventArgs e)
        {
            this.BackColor = PressBkColor;
        }
        private void onMouseUpButton(object sender, EventArgs e)
        {
            // Releasing the button outside its bounds leaves the normal color, because leave has
            // already cleared isHover.
            this.BackColor = isHover ? HoverBkColor : NormalBkColor;
        }
    }
}
