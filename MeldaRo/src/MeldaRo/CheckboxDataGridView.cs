/*
 * Extends a grid so its first column acts as a checkbox column driven by a header checkbox. Init
 * must run after the columns exist, because it places the header checkbox over column 0's header
 * cell and wires up the sort and cell-change handlers. Ticking the header writes its state into
 * column 0 of every row, with the cell-change handler detached so the per-row check does not run
 * on each write. Changing one column 0 cell runs that check, which unticks the header when any row
 * is unticked. Clicking column 0 on a selected row flips all selected rows together, and columns 3
 * and 4 sort by the number pulled from their text.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace MeldaRo
{
    public class CheckboxDataGridView : DataGridView
    {
        private CheckBox checkSelectAll;
        public CheckboxDataGridView()
        {

        }

        /// <summary>
        /// Reads column 0's header rectangle, so it needs columns in place; a second call adds
        /// another header checkbox and attaches each handler again.
        /// </summary>
        public void Init()
        {
            this.AddCheckboxToColumnHeader();
            this.SortCompare += new DataGridViewSortCompareEventHandler(dataGridView1_SortCompare);
            this.CellValueChanged += new DataGridViewCellEventHandler(onDataGridViewHistoryCellValueChanged);
        }

        public void UncheckSelectAll()
        {
            this.checkSelectAll.Checked = false;
        }
        private void AddCheckboxToColumnHeader()
        {
            //채크통 추가
            this.checkSelectAll = new CheckBox();
            //Get the column header cell bounds
            Rectangle rect = this.GetCellDisplayRectangle(0, -1, true);
            //modify its width if you wish
            using (Graphics g = this.CreateGraphics())
                this.checkSelectAll.Size = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            //Change the location of the CheckBox to make it stay on the header
            Point p = rect.Location;
            // Centres the glyph in the header cell: for a 100x24 header and a 13x13 glyph the
            // offset is ((100-13)/2, (24-13)/2) = (43, 5), with integer division dropping the
            // remainder.
            p.Offset((rect.Width - this.checkSelectAll.Size.Width) / 2, (rect.Height - this.checkSelectAll.Size.Height) / 2);
            this.checkSelectAll.Location = p;
            checkSelectAll.CheckedChanged += new EventHandler(onSelectAllCheckedChanged);
            // Added as a child control of the grid so it sits on top of the header cell.
            this.Controls.Add(checkSelectAll);
        }
        /// <summary>
        /// Acts only while the header box is ticked: it scans column 0 and unticks the header at
        /// the first false cell, and it never ticks the header. Each cell value must be a Boolean,
        /// because the unboxing cast throws on null or on another type.
        /// </summary>
        private void UpdateCheckSelectAllCheckedState()
        {
            if (checkSelectAll.Checked)
            {
                bool allRowsAreChecked = true;
                for (int i = 0; i < this.RowCount; i++)
                {
                    if ((Boolean)this[0, i].Value == false)
                    {
                        allRowsAreChecked = false;
                        break;
                    }
                }
                if (allRowsAreChecked == false)
                {
                    // Detaching around the assignment stops the untick from running
                    // onSelectAllCheckedChanged, which would clear every row's checkbox.
                    checkSelectAll.CheckedChanged -= new EventHandler(onSelectAllCheckedChanged);
                    checkSelectAll.Checked = false;
                    checkSelectAll.CheckedChanged += new EventHandler(onSelectAllCheckedChanged);
                }
            }
        }

        /// <summary>
        /// Keeps digits, and keeps dots only after at least one digit is kept, so "1,234.5 MB"
        /// becomes "1234.5" and ".5" becomes "5"; every later dot is kept.
        /// </summary>
        private string StringToInt(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c == '.' && sb.Length != 0)) sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// For columns 3 and 4 it compares the numbers extracted from both cells. TryParse leaves 0
        /// when the text does not parse, for example "1.2.3", so such cells sort as zero. Other
        /// columns leave Handled false and use the grid's default comparison.
        /// </summary>
        private void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column.Index == 3 || e.Column.Index == 4)
            {
                try
                {
                    float value1;
                    float.TryParse(StringToInt(e.CellValue1.ToString()), out value1);
                    float value2;
                    float.TryParse(StringToInt(e.CellValue2.ToString()), out value2);
                    e.SortResult = value1.CompareTo(value2);
                }
                catch (FormatException)
                {
                    Console.WriteLine("{0} {1}: Bad Format", e.CellValue1, e.CellValue2);
                }
                catch (OverflowException)
                {
                    Console.WriteLine("{0} {1}: Overflow", e.CellValue1, e.CellValue2);
                }
                // Tells the grid to use SortResult instead of its own comparison.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Omits the base call, so key presses skip the grid's own key handling and no KeyDown
        /// subscribers are raised.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Clicks outside column 0, clicks with no selection and clicks on a row outside the
        /// selection go to the grid as usual. A column 0 click on a selected row is consumed
        /// instead, and every selected row's checkbox is set to the inverse of the first selected
        /// row's value.
        /// </summary>
        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex != 0 || this.SelectedRows.Count == 0)
            {
                base.OnCellMouseDown(e);
                return;
            }
            // found stays true when the clicked row is not among the selected rows.
            bool found = true;
            foreach (DataGridViewRow row in this.SelectedRows)
            {
                if (e.RowIndex == row.Index)
                {
                    found = false;
                    break;
                }
            }
            if (found)
            {
                base.OnCellMouseDown(e);
                return;
            }

            // The first entry of SelectedRows decides the new value, so a mixed selection becomes
            // uniform.
            bool selectionValue = !(Boolean)this[0, this.SelectedRows[0].Index].Value;

            foreach (DataGridViewRow row in this.SelectedRows)
            {
                this[0, row.Index].Value = selectionValue;
            }
        }

        private void onDataGridViewHistoryCellValueChanged(Object sender, DataGridViewCellEventArgs e)
        {
            // Changes in the header row (index -1) are ignored.
            if (e.RowIndex == -1) return;
            if (e.ColumnIndex == 0)
            {
                UpdateCheckSelectAllCheckedState();
            }
        }
        private void onSelectAllCheckedChanged(Object sender, EventArgs e)
        {
            // Detached for the loop so that each write does not rerun the full column scan in
            // UpdateCheckSelectAllCheckedState.
            CellValueChanged -= new DataGridViewCellEventHandler(onDataGridViewHistoryCellValueChanged);

            for (int i = 0; i < this.RowCount; i++)
            {
                this[0, i].Value = checkSelectAll.Checked;

                // Reads the value back; if it did not stick, a tick is reversed on the header
                // without re-entering this handler, and an untick just stops the loop.
                if ((Boolean)this[0, i].Value != checkSelectAll.Checked)
                {
                    if (!checkSelectAll.Checked) break;
                    checkSelectAll.CheckedChanged -= new EventHandler(onSelectAllCheckedChanged);
                    checkSelectAll.Checked = !checkSelectAll.Checked;
                    checkSelectAll.CheckedChanged += new EventHandler(onSelectAllCheckedChanged);

                    break;
                }
            }
            // Commits any cell edit in progress before the value-change handler is attached again.
            EndEdit();
            CellValueChanged += new DataGridViewCellEventHandler(onDataGridViewHistoryCellValueChanged);
        }
    }
}
