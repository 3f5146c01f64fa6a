/*
 * Lets the user edit the waveform list kept on the connected device. Loading and saving run on a
 * worker thread. Each access is wrapped by AccessPreProcess and AccessPostProcess, which hand back
 * to the UI thread through BeginInvoke. A one-second timer shows progress in the title bar from
 * progressCounter, which the device callback keeps current. Every add or edit is first checked
 * with CheckUsage against the device's memory estimate and undone if it would reach 100%.
 * previousList holds the last loaded or saved list, so that closing the form can detect unsaved
 * changes.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MeldaRo
{
    /// <summary>
    /// Editor for the variable ECG waveform list stored on the device.
    /// </summary>
    public partial class ECGWaveformEditorForm : Form
	{
		/// <summary>
		/// Ticks once per second while an access runs, redrawing the title with progress and
		/// animated dots.
		/// </summary>
		private System.Windows.Forms.Timer progressTimer = new System.Windows.Forms.Timer();
        private string title;
		private int progressCounter;
		private int dotCounter;
		private PelbeNor.FlashAccessProgressCallback accessCb;
		private Thread accessThread;
		private string action;
        /// <summary>
        /// Add is disabled once the list holds this many waveforms.
        /// </summary>
        private int maxListLength = 50;
        private int usagePercent;
        /// <summary>
        /// Usage percent before the latest CheckUsage call, so a rejected add or edit can restore
        /// the old value.
        /// </summary>
        private int prePrecent;
        /// <summary>
        /// Baseline of waveform references as last loaded or saved, compared by reference in
        /// CheckListChanged.
        /// </summary>
        private List<ECGWaveform> previousList;
        /// <summary>
        /// Cleared by the closing path so that its programmatic save skips the confirmation prompt,
        /// and reset to true by onSaveClick.
        /// </summary>
        private bool showSaveDialog = true;

        public ECGWaveformEditorForm()
		{
			InitializeComponent();
			FormControlEx.ControlEx.UpdateFormIcon(this);

			title = this.Text;
			// Kept in a field so one delegate instance serves both the load and the save calls.
			accessCb = new PelbeNor.FlashAccessProgressCallback(FlashAccessProgressHandler);
            listWaveform.AllowDrop = true;
            listWaveform.AllowItemDrag = true;
            progressTimer.Interval = 1000;
            progressTimer.Tick += onProgressTimer;
            previousList = new List<ECGWaveform>();
            btnTeltevelFormat.normalImg = Properties.Resources.DFS400_Icon14px_Tips;
            btnTeltevelFormat.mouseOnImg = Properties.Resources.DFS400_Icon14px_Tips_mouseOn;
            btnTeltevelFormat.mouseDownImg = Properties.Resources.DFS400_Icon14px_Tips_mouseDown;
		}

		private void FlashAccessProgressHandler(IntPtr handle, uint bytes, uint totalBytes)
		{
			// Converts the reported byte count to a whole percent; for example, 512 of 2048 bytes
			// gives 25. The timer reads this value on its next tick.
			progressCounter = (int)((bytes * 100) / totalBytes);
		}

		/// <summary>
		/// Blocks further toolbar actions and pauses the main form's temperature polling while the
		/// device is busy.
		/// </summary>
		private void AccessPreProcess()
		{
			Cursor = Cursors.WaitCursor;
			progressTimer.Enabled = true;
			panelToolbar.Enabled = false;
			MainForm.Instance.CheckTempTimerEnabled = false;
			progressCounter = 0;
		}

		private void AccessPostProcess()
		{
			// Polling resumes only if the device is still connected.
			MainForm.Instance.CheckTempTimerEnabled = MainForm.Instance.Connected;
			panelToolbar.Enabled = true;
			progressTimer.Enabled = false;
            CheckUsage(null);
			Cursor = Cursors.Default;
			// Clearing the thread reference is what lets onFormClosing allow the form to close
			// again.
			accessThread = null;
		}

        /// <summary>
        /// Runs on the UI thread after a load and fills both the list box and the change baseline
        /// from the fetched array. Selecting index 0 fires the selection handler, which draws the
        /// first waveform.
        /// </summary>
        private void LoadPostProcess()
        {
            if (null != MainForm.Instance.variableWaveform)
            {
                for (int i = 0; i < MainForm.Instance.variableWaveform.Length; i++)
                {
                    listWaveform.Items.Add(MainForm.Instance.variableWaveform[i]);
                    previousList.Add(MainForm.Instance.variableWaveform[i]);
                }
                listWaveform.SelectedIndex = (MainForm.Instance.variableWaveform.Length == 0) ? -1 : 0;
            }
            btnAdd.Enabled = (listWaveform.Items.Count < maxListLength);
            CheckUsage(null);
            Text = String.Format("{0} (Memory usage: {1}%)", title, usagePercent.ToString());
        }

        /// <summary>
        /// Replaces the selected item with the dialog's result, then rolls back both the item and
        /// usagePercent if the device memory estimate reaches 100%.
        /// </summary>
        void EditWaveformItem()
        {
            if (listWaveform.SelectedIndex == -1) return;
            ECGWaveformEditorAddForm frm = new ECGWaveformEditorAddForm(listWaveform.Items[listWaveform.SelectedIndex] as ECGWaveform);
            if (DialogResult.OK == frm.ShowDialog())
            {
                ECGWaveform temp = listWaveform.Items[listWaveform.SelectedIndex] as ECGWaveform;
                listWaveform.Items[listWaveform.SelectedIndex] = frm.ECGWaveform;
                CheckUsage(null);
                if (usagePercent >= 100)
                {
                    usagePercent = prePrecent;
                    listWaveform.Items[listWaveform.SelectedIndex] = temp;
                    Program.ShowMessageBox(this, "Reach the length limit!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        /// <summary>
        /// Builds parallel length and sample-rate arrays from the current list, plus an optional
        /// candidate in the last slot, and asks the device library for a usage percent. For
        /// example, with 3 listed items and a candidate, count is 4, the loop fills slots 0 to 2
        /// and leaves i at 3 for the candidate. The title is updated only when the result is under
        /// 100, so callers can reject the change without the title showing an over-limit value.
        /// </summary>
        private void CheckUsage(ECGWaveform newWaveform)
        {
            ECGWaveform[] waveforms = new ECGWaveform[listWaveform.Items.Count];
            listWaveform.Items.CopyTo(waveforms, 0);
            int count = waveforms.Length;
            if (null != newWaveform) count++;

            int[] lengths = new int[count];
            int[] sampleRates = new int[count];
            int i = 0;
            for (i = 0; i < waveforms.Length; i++)
            {
                lengths[i] = waveforms[i].Data.Length;
                sampleRates[i] = (int)waveforms[i].SampleRate;
            }
            if (null != newWaveform)
            {
                lengths[i] = newWaveform.Data.Length;
                sampleRates[i] = (int)newWaveform.SampleRate;
            }
            prePrecent = usagePercent;
            usagePercent = PelbeNor.DFS400.GetVariableECGWaveformUsagePercent(MainForm.Instance.DeviceHandle, lengths, sampleRates);
            if (usagePercent < 100)
            {
                Text = String.Format("{0} (Memory usage: {1}%)", title, usagePercent.ToString());
            }
        }

        /// <summary>
        /// Any difference in count or order, or any item replaced by another object, counts as a
        /// change. Drag reordering and edits that return a new object therefore both count.
        /// </summary>
        bool CheckListChanged()
        {
            if (listWaveform.Items.Count != previousList.Count) return true;
            else
            {
                for (int i = 0; i < listWaveform.Items.Count; i++)
                {
                    if(listWaveform.Items[i] != previousList[i]) return true;
                }
            }
            return false;
        }

        void onFormLoad(object sender, EventArgs e)
        {
            action = "loading";
            AccessPreProcess();
            // Fetches on a worker thread. The two BeginInvoke calls queue AccessPostProcess and
            // then LoadPostProcess on the UI thread, in that order.
            accessThread = new Thread(() =>
            {
                MainForm.Instance.variableWaveform = PelbeNor.DFS400.GetVariableECGWaveform(MainForm.Instance.DeviceHandle, true, accessCb);
                BeginInvoke((MethodInvoker)AccessPostProcess);
                BeginInvoke((MethodInvoker)LoadPostProcess);
            }
            );
            accessThread.Start();
        }

        void onFormClosing(object sender, FormClosingEventArgs e)
        {
            // Answering Yes saves through the Save button with the prompt suppressed.
            if (CheckListChanged() && DialogResult.Yes == Program.ShowMessageBox(this, "Waveform list has been modified.\nDo you want to save waveform list?", "Unsaved Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                showSaveDialog = false;
                btnSave.PerformClick();
            }
            MainForm.Instance.UpdateAutoListText();
            // While a load or save thread is still running, closing is cancelled. A save started
            // just above sets accessThread, so the form stays open until it finishes and the user
            // closes again.
            if (null != accessThread)
            {
                e.Cancel = true;
            }
        }

        void onAddClick(object sender, EventArgs e)
        {
            ECGWaveformEditorAddForm frm = new ECGWaveformEditorAddForm();
            if (DialogResult.OK != frm.ShowDialog()) return;

            // Checks usage with the new waveform included before adding it, so an over-limit
            // waveform never enters the list.
            CheckUsage(frm.ECGWaveform);
            if (usagePercent >= 100)
            {
                usagePercent = prePrecent;
                Program.ShowMessageBox(this, "Reach the length limit!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Text = String.Format("{0} (Memory usage: {1}%)", title, usagePercent.ToString());
            listWaveform.SelectedIndex = listWaveform.Items.Add(frm.ECGWaveform);
            btnAdd.Enabled = (listWaveform.Items.Count < maxListLength);
            
        }

        void onRemoveClick(object sender, EventArgs e)
        {
            if (listWaveform.SelectedIndex == -1) return;

            // Remove selected item
            int index = listWaveform.SelectedIndex;
            listWaveform.Items.RemoveAt(index);
            btnAdd.Enabled = (listWaveform.Items.Count < maxListLength);
            if (listWaveform.Items.Count != 0)
            {
                // Select same index, clamped to the last item
                if (index >= listWaveform.Items.Count) index = listWaveform.Items.Count - 1;
                listWaveform.SelectedIndex = index;
            }
            CheckUsage(null);
        }
        
		void onEditClick(object sender, EventArgs e)
        {
			EditWaveformItem();
            // Refreshes the title even after a rejected edit, using the usagePercent that
            // EditWaveformItem restored.
            Text = String.Format("{0} (Memory usage: {1}%)", title, usagePercent.ToString());
		}

        void onWaveformDoubleClick(object sender, EventArgs e)
        {
            // Deferred so the modal edit dialog opens after the double-click event has finished
            // being handled.
            BeginInvoke((MethodInvoker)EditWaveformItem);
        }

        void onSaveClick(object sender, EventArgs e)
        {
            if (showSaveDialog && System.Windows.Forms.DialogResult.Yes != MessageBox.Show("Save to device?", "Save", MessageBoxButtons.YesNo, MessageBoxIcon.Question)) return;
            showSaveDialog = true;
            // The list is copied to an array on the UI thread so the worker never touches the list
            // box.
            ECGWaveform[] waveforms = new ECGWaveform[listWaveform.Items.Count];
			listWaveform.Items.CopyTo(waveforms, 0);

            // The baseline is updated before the device reports success, so a failed save is not
            // treated as unsaved on close.
            previousList.Clear();
            foreach (ECGWaveform w in listWaveform.Items)
            {
                previousList.Add(w);
            }

			action = "updating";
			AccessPreProcess();
			accessThread = new Thread(() =>
			{
				// The main form's cached list is replaced only when the device reports a
				// successful save.
				if (PelbeNor.DFS400.SaveVariableECGWaveform(MainForm.Instance.DeviceHandle, waveforms, accessCb))
					MainForm.Instance.variableWaveform = waveforms;
				BeginInvoke((MethodInvoker)AccessPostProcess);
			}
			);
			accessThread.Start();
			// Draws the progress title at once instead of waiting for the first one-second tick.
			onProgressTimer(null, null);
        }

		void onMivoZaFormatClick(object sender, EventArgs e)
        {
            MivoZa.HtmlHelpForm frm = new MivoZa.HtmlHelpForm("Help - MivoZa format", "help/mivoza-format.html");
            frm.ShowDialog(this);

        }

        void onWaveformSelectedIndexChanged(object sender, EventArgs e)
        {
            // Edit and Remove are usable only while an item is selected.
            btnEdit.Enabled = btnRemove.Enabled = (listWaveform.SelectedIndex != -1);

            if (listWaveform.SelectedIndex == -1)
            {
                ecgWaveformGraph.Clear();
                return;
            }
            ECGWaveform waveform = listWaveform.Items[listWaveform.SelectedIndex] as ECGWaveform;

            // Cleared first because UpdateGraph appends points to the existing curve.
            ecgWaveformGraph.Clear();
            ecgWaveformGraph.UpdateGraph(waveform.SampleRate, waveform.Data);
        }

		private void onProgressTimer(object sender, EventArgs e)
		{
			// The dot count cycles from 1 to 5 and is left-padded to width 5, so the percent does
			// not shift; for example, dotCounter 2 gives "..." followed by two spaces.
			Text = String.Format("{0} (Memory usage: {1}%) ({2}{3,-5}{4}%)", title, usagePercent.ToString(), action, new string('.', dotCounter + 1), progressCounter);
			dotCounter = (dotCounter + 1) % 5;
		}
	}
}
