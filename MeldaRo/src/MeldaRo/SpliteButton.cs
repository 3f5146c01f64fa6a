/*
 * Draws a button with a dropdown-arrow zone on its right edge and opens an attached
 * ContextMenuStrip when that zone is clicked. OnPaint draws a gray divider and the arrow image,
 * then records the arrow rectangle. OnMouseDown tests the press against that rectangle, and
 * OnMouseUp shows the menu below the button instead of doing the normal click handling. Closing
 * the menu moves focus to the parent and repaints the button. The arrow rectangle is set only by
 * painting, so before the first paint no point counts as the arrow zone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace MeldaRo
{
    public class SpliteButton : Button
    {
        /// <summary>
        /// Width in pixels of the arrow zone at the right edge; ArrowPadding insets the divider
        /// line.
        /// </summary>
        private const int ArrowWidth = 16;
        private const int ArrowPadding = 2;
        private ContextMenuStrip _dropDownMenu;
        private Rectangle _arrowRectangle;
        private bool _isArrowClicked;
        private Image _dropDownArrowImage;
        private IContainer components = null;
        public SpliteButton()
        {
            this.InitializeComponent();
            this.AutoSize = true;
            this.TextAlign = ContentAlignment.MiddleLeft;
            this._dropDownArrowImage = Properties.Resources.arrow_drop_down_16dp_00263D;
        }

        /// <summary>
        /// A null assignment is ignored, so the menu cannot be cleared. Each non-null assignment
        /// attaches the Closed handler, so assigning the same menu twice attaches it twice.
        /// </summary>
        public ContextMenuStrip DropDown
        {
            get
            {
                return _dropDownMenu;
            }
            set
            {
                if (value == null)
                    return;
                this._dropDownMenu = value;
                this._dropDownMenu.Closed += new ToolStripDropDownClosedEventHandler(onDropDownMenuClosed);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            Rectangle r = this.ClientRectangle;

            // X of the divider: for a 100-pixel-wide client area it is 100 - 16 - 2 = 82, and the
            // line stops 4 pixels short of the top and bottom.
            int imageWidth = r.Width - ArrowWidth - ArrowPadding;
            graphics.DrawLine(Pens.Gray,
                              imageWidth,
                              r.Y + ArrowPadding + ArrowPadding,
                              imageWidth,
                              r.Bottom - ArrowPadding - ArrowPadding);

            // image
            if (this.DropDownArrowImage != null)
            {
                // The image is drawn 16 pixels wide at its own height, centred vertically; for a
                // 30-pixel-high button and a 16-pixel image, arrowY = (30 - 16) / 2 = 7.
                int arrowX = r.Width - ArrowWidth - 1;
                int arrowY = r.Y +
                                (r.Height - this.DropDownArrowImage.Height) / 2;

                graphics.DrawImage(DropDownArrowImage,
                                   arrowX,
                                   arrowY,
                                   ArrowWidth, this.DropDownArrowImage.Height);
            }
            // Recorded at paint time for hit testing; it spans the last 16 pixels, for example x
            // 84 to 99 at a 100-pixel width.
            _arrowRectangle = new Rectangle(r.Width - ArrowWidth,
                                            r.Y,
                                            ArrowWidth,
                                            r.Height);
        }
        public Image DropDownArrowImage
        {
            get { return _dropDownArrowImage; }
            // Invalidating repaints the button, which also refreshes the arrow rectangle.
            set { _dropDownArrowImage = value; this.Invalidate(); }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Right or middle presses, and presses outside the zone, clear the flag.
            if (_arrowRectangle.Contains(e.Location) && e.Button == MouseButtons.Left)
            {
                _isArrowClicked = true;
                return;
            }
            _isArrowClicked = false;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // When the menu opens, base OnMouseUp is skipped, so the button's Click is not raised
            // for an arrow click. With no menu or an empty menu, the release falls through as a
            // normal click.
            if (_isArrowClicked && e.Button == MouseButtons.Left && this._dropDownMenu != null && this._dropDownMenu.Items.Count > 0)
            {
                // Anchors the menu's top-left corner at the bottom edge, where the arrow zone
                // starts, converted to screen coordinates.
                Point menuPos = PointToScreen(new Point(this.ClientRectangle.Width - this._arrowRectangle.Width, this.ClientRectangle.Height));

                _dropDownMenu.Show(menuPos);

                _isArrowClicked = false;
                return;
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Attached by the DropDown setter; redraws the button once the menu has closed.
        /// </summary>
        private void onDropDownMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.Parent != null)
            {
                this.Parent.Focus();
            }
            this.Invalidate();
        }
        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResumeLayout(false);

        }
        #endregion
    }
}
