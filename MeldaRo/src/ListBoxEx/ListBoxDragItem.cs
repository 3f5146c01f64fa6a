using System;
using System.Drawing;
using System.Windows.Forms;

namespace ListBoxEx
{
    /// <summary>
    /// A ListBox whose items can be dragged to another position when AllowItemDrag is set (the
    /// owner also sets AllowDrop). The dropped item stays selected.
    /// </summary>
    public class ListBoxDragItem : ListBox
    {
        public bool AllowItemDrag { get; set; }

        private int dragIndex = -1;
        private Rectangle dragBox = Rectangle.Empty;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragIndex = IndexFromPoint(e.Location);
            if (AllowItemDrag && e.Button == MouseButtons.Left && dragIndex != ListBox.NoMatches)
            {
                Size size = SystemInformation.DragSize;
                dragBox = new Rectangle(new Point(e.X - size.Width / 2, e.Y - size.Height / 2), size);
            }
            else
            {
                dragBox = Rectangle.Empty;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragBox = Rectangle.Empty;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The drag starts once the mouse leaves the drag box around the pressed point.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left && dragBox != Rectangle.Empty && !dragBox.Contains(e.Location))
            {
                dragBox = Rectangle.Empty;
                DoDragDrop(this, DragDropEffects.Move);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = (AllowItemDrag && e.Data.GetData(typeof(ListBoxDragItem)) == this) ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            if (!AllowItemDrag || e.Data.GetData(typeof(ListBoxDragItem)) != this || dragIndex == ListBox.NoMatches) return;

            // Dropped below the last item, the item goes to the end.
            int target = IndexFromPoint(PointToClient(new Point(e.X, e.Y)));
            if (target == ListBox.NoMatches) target = Items.Count - 1;
            if (target == dragIndex) return;

            object item = Items[dragIndex];
            Items.RemoveAt(dragIndex);
            Items.Insert(target, item);
            SelectedIndex = target;
            dragIndex = ListBox.NoMatches;
        }
    }
}
