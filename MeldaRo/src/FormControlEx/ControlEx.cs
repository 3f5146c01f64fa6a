using System;
using System.Linq;
using System.Windows.Forms;
using MeldaRo;
using System.Drawing;
using System.Windows;
using Win32Ex;

namespace FormControlEx
{
    /// <summary>
    /// 类名：ControlEx.cs
    /// 描  述：控件的扩展接口。
    /// </summary>
    public static class ControlEx
    {
        public static void Offset(this Control control, int x, int y)
        {
            control.Location = new System.Drawing.Point(control.Location.X + x, control.Location.Y + y);
        }

        public static void ModifyStyleEx(this Control ctrl, int remove, int add)
        {
            // The add bits are ORed in before the remove bits are masked out, so a bit given in
            // both ends up cleared.
            WindowAPI.SetWindowLong(ctrl.Handle, (int)WindowAPI.WindowLongType.GWL_EXSTYLE, ((WindowAPI.GetWindowLong(ctrl.Handle, (int)WindowAPI.WindowLongType.GWL_EXSTYLE) | add) & ~remove));
            // Windows caches the frame from the old extended style; SWP_FRAMECHANGED makes it
            // apply the new one, while NOSIZE and NOMOVE keep the size and position.
            WindowAPI.SetWindowPos(ctrl.Handle, IntPtr.Zero, 0, 0, 0, 0, (uint)(WindowAPI.SWP_NOSIZE | WindowAPI.SWP_NOMOVE | WindowAPI.SWP_FRAMECHANGED));
        }

        /// <summary>
        /// Update form's icon from Resources.resx
        /// </summary>
        /// <param name="form"></param>
        public static void UpdateFormIcon(this Form form)
        {
            form.Icon = MeldaRo.Properties.Resources.mivoza;
        }

        /// <summary>
        /// 把当前窗体的位置缺至控件的中心
        /// </summary>
        /// <param name="form"></param>
        /// <param name="ctrl"></param>
        public static void CenterTo(this Form form, Control ctrl)
        {
            // The offset centres the form on ctrl's size. It is then added to ctrl's position on
            // the screen: ctrl.Location is in the coordinates of ctrl's parent, if it has one.
            Point offset = new Point(ctrl.Size.Width / 2 - form.Size.Width / 2, ctrl.Size.Height / 2 - form.Size.Height / 2);
            Point loc = ctrl.Parent == null ? ctrl.Location : ctrl.Parent.PointToScreen(ctrl.Location);
            loc.Offset(offset);
            form.Location = loc;
        }

        /// <summary>
        /// 绘制分割线
        /// </summary>
        public static void DrawSeparatorLine(this Form form, Graphics g, Control anchor)
        {
            Point pt1 = new Point(10, anchor.Location.Y - 10);
            // The line spans the anchor's parent with a 10 px margin on each side, 10 px above the
            // anchor.
            Point pt2 = new Point(anchor.Parent.ClientRectangle.Width - 10, anchor.Location.Y - 10);
            g.DrawLine(SystemPens.ControlDark, pt1, pt2);
            // A white line one pixel below the dark line gives the etched separator look.
            pt1.Offset(0, 1);
            pt2.Offset(0, 1);
            g.DrawLine(Pens.White, pt1, pt2);
        }

        /// <summary>
        /// Using decimalPlace param to override the decimal places of the control.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="value"></param>
        /// <param name="decimalPlaces">-1 means using default decimal places.</param>
        public static void SafeSetValue(this NumericUpDown control, decimal value, int decimalPlaces = -1)
        {
            // 1. 针对Decimal 小数位进行处理
            if (decimalPlaces == -1)
            {
                // A value of -1 falls back to the control's own DecimalPlaces.
                decimalPlaces = control.DecimalPlaces;
            }
            // Rounding happens before the range check, so a value that rounds past Maximum or
            // Minimum is clamped to it.
            value = decimal.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);

            // 2. 避免超出Min/Max
            if (value > control.Maximum)
            {
                control.Value = control.Maximum;
                return;
            }
            else if (value < control.Minimum)
            {
                control.Value = control.Minimum;
                return;
            }
            control.Value = value;
        }

        /// <summary>
        /// RichtextBox 输入文字带有颜色
        /// </summary>
        /// <param name="box"></param>
        /// <param name="text"></param>
        /// <param name="color"></param>
        public static void AppendText(this RichTextBox box, string text, Color color)
        {
            // An empty selection at the end makes the colour apply only to the appended text.
            box.SelectionStart = box.TextLength;
            box.SelectionLength = 0;
            box.SelectionColor = color;
            box.AppendText(text);
            // Restoring the colour keeps later plain appends from inheriting the colour.
            box.SelectionColor = box.ForeColor;
        }

        public static void ScrollToRow(this DataGridView dataGridView,int row)
        {
            // This is the number of whole rows that fit below the header. It assumes every row has
            // the height of row 0 and throws when the grid has no rows. For example, (300 - 25) /
            // 22 = 12 rows.
            int disPlayRow = ( dataGridView.DisplayRectangle.Height-dataGridView.ColumnHeadersHeight )/ dataGridView.Rows[0].Height;
            
            // A row above the view becomes the first displayed row; a row already in view leaves
            // the scroll position unchanged.
            if (row < dataGridView.FirstDisplayedScrollingRowIndex)
                dataGridView.FirstDisplayedScrollingRowIndex = row;

            else if (row >= dataGridView.FirstDisplayedScrollingRowIndex + disPlayRow)
                dataGridView.FirstDisplayedScrollingRowIndex = Math.Max(0,row - disPlayRow) +1;
        }

        public static void SwapRows(this DataGridView dataGridView,int i, int j)
        {
            // Out-of-range indexes are ignored silently rather than throwing.
            if (i < 0 || j < 0 || i >= dataGridView.RowCount || j >= dataGridView.RowCount)
                return;
            DataGridViewRow Row = dataGridView.Rows[i];
            // The row is removed before it is inserted, so j is an index in the list without the
            // row. Moving row 2 to j = 3 leaves it at index 3.
            dataGridView.Rows.RemoveAt(i);
            dataGridView.Rows.Insert(j, Row);
        }

        public static void InsertShortKey(this TextBox textBox, string shortKey)
        {
            // The caret is saved first because setting Text resets the selection. The key is
            // inserted at the caret, and any selected text is kept.
            int cursorLocation = textBox.SelectionStart;
            textBox.Text = textBox.Text.Insert(textBox.SelectionStart, shortKey);
            textBox.SelectionStart = cursorLocation + shortKey.Length;
        }

        public static void AdjustDropDownWidth(ComboBox ctrl)
        {
            int maxWidth = 0;
            int temp = 0;

            foreach (var obj in ctrl.Items)
            {
                temp = TextRenderer.MeasureText(obj.ToString(), ctrl.Font).Width;
                if (temp > maxWidth)
                {
                    maxWidth = temp;
                }
            }
            // The drop-down is set to the widest item's text width. An empty list leaves it as it is.
            if (maxWidth > 0)
                ctrl.DropDownWidth = maxWidth;
        }
    }
}
