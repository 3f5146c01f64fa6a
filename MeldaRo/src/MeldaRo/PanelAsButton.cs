using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeldaRo
{
    /// <summary>
    /// A panel used as an image button: its background shows normalImg, mouseOnImg while the
    /// mouse is over it and mouseDownImg while it is pressed.
    /// </summary>
    public class PanelAsButton : Panel
    {
        public Image normalImg;
        public Image mouseOnImg;
        public Image mouseDownImg;

        public PanelAsButton()
        {
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            BackgroundImage = mouseOnImg;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            BackgroundImage = normalImg;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) BackgroundImage = mouseDownImg;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            BackgroundImage = ClientRectangle.Contains(e.Location) ? mouseOnImg : normalImg;
            base.OnMouseUp(e);
        }
    }
}
