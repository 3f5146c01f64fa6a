/*
 * Drives the ECG waveform editor end to end against the device connected through TestSupport. Each
 * test starts from an empty variable waveform list on the device and its own temporary folder, and
 * Dispose empties the list again and deletes the folder. WriteFile builds channel files in that
 * folder, and AddFile fills in and confirms the add dialog. DialogDriver answers each modal dialog
 * in a queued order while the editor or MainForm waits in it. Checks read back what reached the
 * device through DFS400, and read private MainForm and editor fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PelbeNor;
using Xunit;

namespace MeldaRo.Tests
{
    public class ECGWaveformEditorTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps runs from sharing files; Dispose deletes the folder
        /// with everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ecg-editor-" + Guid.NewGuid().ToString("N"));
        private readonly MainForm main;

        public ECGWaveformEditorTests()
        {
            main = TestSupport.ConnectedMainForm();
            // Saving an empty array first puts the device in a known state, so the two waveforms
            // added later are the only ones read back.
            DFS400.SaveVariableECGWaveform(main.DeviceHandle, new ECGWaveform[0], null);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            DFS400.SaveVariableECGWaveform(main.DeviceHandle, new ECGWaveform[0], null);
            main.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A MivoZa format file: "Time,&lt;names&gt;", then one row per sample of each channel.
        /// </summary>
        private string WriteFile(string name, uint rate, params double[][] channels)
        {
            // The header names one column per array, as ch1, ch2 and so on.
            var text = new StringBuilder("Time," + string.Join(",", channels.Select((c, i) => "ch" + (i + 1))) + "\n");
            // The row count comes from the first channel only, so every other channel must be at
            // least as long; fileB passes alpha cut to 400 samples to match beta for this reason.
            for (int n = 0; n < channels[0].Length; n++)
                text.Append(((double)n / rate).ToString("0.######", CultureInfo.InvariantCulture) + "," + string.Join(",", channels.Select(c => c[n].ToString("R", CultureInfo.InvariantCulture))) + "\n");
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text.ToString());
            return path;
        }

        private static double[] Samples(int count, Func<int, double> f)
        {
            return Enumerable.Range(0, count).Select(f).ToArray();
        }

        /// <summary>
        /// The editor counts as ready once its title shows the memory usage and the toolbar panel
        /// is enabled again; steps and ShowEditor both wait on this before acting.
        /// </summary>
        private static bool Idle(ECGWaveformEditorForm editor)
        {
            return editor.Text.Contains("Memory usage") && TestSupport.Find<Panel>(editor, "panelToolbar").Enabled;
        }

        private static void Click(Form form, string button)
        {
            TestSupport.Find<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Returns a step for DialogDriver rather than acting at once, because the add dialog is
        /// modal and exists only while the editor waits on it; start and end stay at 0 unless
        /// given.
        /// </summary>
        private static Action<Form> AddFile(string name, string path, int channel = 0, decimal start = 0, decimal end = 0)
        {
            return f =>
            {
                TestSupport.Find<TextBox>(f, "textName").Text = name;
                TestSupport.Find<TextBox>(f, "textFile").Text = path;
                TestSupport.Find<ComboBox>(f, "comboChannel").SelectedIndex = channel;
                TestSupport.Find<NumericUpDown>(f, "numStart").Value = start;
                TestSupport.Find<NumericUpDown>(f, "numEnd").Value = end;
                Click(f, "btnOK");
            };
        }

        /// <summary>
        /// Shown modeless so the test keeps control; PumpUntil keeps messages flowing until the
        /// editor reports its usage.
        /// </summary>
        private ECGWaveformEditorForm ShowEditor()
        {
            var editor = new ECGWaveformEditorForm();
            editor.Show();
            TestSupport.PumpUntil(() => Idle(editor));
            return editor;
        }

        [Fact]
        public void WaveformsAddedAndSavedInTheEditorComeBackFromTheDevice()
        {
            // Alpha is 1000 samples at 500 Hz, two seconds; beta swings between -10 and 10, and
            // the check below expects every value halved.
            double[] alpha = Samples(1000, n => Math.Sin(n / 50.0));
            double[] beta = Samples(400, n => 10 * Math.Cos(n / 20.0));
            string fileA = WriteFile("a.csv", 500, alpha);
            string fileB = WriteFile("b.csv", 250, alpha.Take(400).ToArray(), beta);

            // Steps run strictly in order, and each waits for its own form, so the second Add
            // waits until the editor is idle again after the first file is loaded.
            using (var dialogs = new DialogDriver())
            {
                dialogs.On<ECGWaveformEditorForm>(Idle, f => Click(f, "btnAdd"));
                dialogs.On<ECGWaveformEditorAddForm>(f => true, AddFile("Alpha", fileA, 0, 0.2m, 1.0m));
                dialogs.On<ECGWaveformEditorForm>(Idle, f => Click(f, "btnAdd"));
                dialogs.On<ECGWaveformEditorAddForm>(f => true, AddFile("Beta", fileB, 1));
                // Save is pressed only once both waveforms are listed, so what is saved holds the
                // two additions.
                dialogs.On<ECGWaveformEditorForm>(f => Idle(f) && TestSupport.Find<ListBox>(f, "listWaveform").Items.Count == 2, f => Click(f, "btnSave"));
                // The save confirmation is a plain Form titled Save; setting DialogResult closes
                // it with that answer.
                dialogs.On<Form>(f => f.Text == "Save", f => f.DialogResult = DialogResult.Yes);
                dialogs.On<ECGWaveformEditorForm>(Idle, f => f.Close());
                // The click opens the editor from MainForm, and the driver's timer works through
                // the steps while it is open; Done then shows that every step ran, down to the
                // final close.
                TestSupport.Find<Button>(main, "btnECGEditor").PerformClick();
                Assert.True(dialogs.Done);
            }

            // With true the samples are read along with the names; 0.2 s at 500 Hz is sample 100
            // and 1.0 s is sample 500, so Alpha's expected data skips 100 and keeps 401, both ends
            // included.
            ECGWaveform[] saved = DFS400.GetVariableECGWaveform(main.DeviceHandle, true, null);
            Assert.Equal(new[] { "Alpha", "Beta" }, saved.Select(w => w.Name));
            Assert.Equal(new uint[] { 500, 250 }, saved.Select(w => w.SampleRate));
            // Alpha read from 0.2 s to 1.0 s at 500 Hz.
            Assert.Equal(alpha.Skip(100).Take(401), saved[0].Data);
            // Beta peaks at 10 mV: fitted to the device's range, the shape kept.
            Assert.Equal(beta.Select(v => v / 2), saved[1].Data, new Tolerance(1e-9));
            // The list as MainForm reads it, without the samples, goes to the device with none;
            // the device refuses it.
            Assert.False(DFS400.SaveVariableECGWaveform(main.DeviceHandle, DFS400.GetVariableECGWaveform(main.DeviceHandle, false, null), null));
            // menuPattern is private and read by reflection; its last two entries should be the
            // saved names, in order.
            var menu = (ContextMenuStrip)typeof(MainForm).GetField("menuPattern", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            Assert.Equal(new[] { "Alpha", "Beta" }, menu.Items.Cast<ToolStripItem>().Skip(menu.Items.Count - 2).Select(i => i.Text));

            // Beta chosen, then Alpha removed: Start plays Beta from its new place; once Beta is gone, NSR.
            // A click on a menu item raises the menu's ItemClicked (Mono's PerformClick does not).
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[menu.Items.Count - 1]) });
            // The menu click above chose Beta, the last item; Remove then acts on the editor's
            // selected entry, Alpha, and the save leaves Beta alone on the device.
            using (var dialogs = new DialogDriver())
            {
                dialogs.On<ECGWaveformEditorForm>(Idle, f => { Click(f, "btnRemove"); Click(f, "btnSave"); });
                dialogs.On<Form>(f => f.Text == "Save", f => f.DialogResult = DialogResult.Yes);
                dialogs.On<ECGWaveformEditorForm>(Idle, f => f.Close());
                TestSupport.Find<Button>(main, "btnECGEditor").PerformClick();
            }
            // patternNumber is private; with Alpha gone Beta is the first custom waveform, so
            // ECGPatternCustom1 is expected.
            FieldInfo pattern = typeof(MainForm).GetField("patternNumber", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal((int)ECGPattern.ECGPatternCustom1, pattern.GetValue(main));
            Assert.Equal("Start: Beta", TestSupport.Find<Button>(main, "btnStart").Text);
            // Emptying the list directly and calling UpdateAutoListText covers the case where the
            // chosen waveform no longer exists, without another editor round.
            main.variableWaveform = new ECGWaveform[0];
            main.UpdateAutoListText();
            Assert.Equal((int)ECGPattern.ECGPatternNSR, pattern.GetValue(main));
            Assert.Equal("Start: NSR", TestSupport.Find<Button>(main, "btnStart").Text);
        }

        /// <summary>
        /// Run once per button: the same refusal is expected whether the big file comes through Add
        /// or through Edit.
        /// </summary>
        [Theory]
        [InlineData("btnAdd")]
        [InlineData("btnEdit")]
        public void AWaveformThatFillsTheMemoryIsRefusedAndTheUsageKept(string button)
        {
            // 1000 samples at 10 Hz are expected to show as 10% in the title, against the full
            // memory that 1000 samples at 1 Hz would take.
            var small = new ECGWaveform("Small", 10, Samples(1000, n => 1));
            DFS400.SaveVariableECGWaveform(main.DeviceHandle, new[] { small }, null);
            // 1000 samples at 1 Hz take the whole memory.
            string big = WriteFile("big.csv", 1, Samples(1000, n => 1));

            using (var editor = ShowEditor())
            using (var dialogs = new DialogDriver())
            {
                var list = TestSupport.Find<ListBox>(editor, "listWaveform");
                // The loaded item and the title are kept to compare after the refused attempt.
                ECGWaveform loaded = (ECGWaveform)list.Items[0];
                string title = editor.Text;
                Assert.EndsWith("(Memory usage: 10%)", title);

                dialogs.On<ECGWaveformEditorAddForm>(f => true, AddFile("Big", big));
                // The refusal shows a form titled Warning; OK dismisses it, after which the list,
                // the title and usagePercent must all be as before.
                dialogs.On<Form>(f => f.Text == "Warning", f => f.DialogResult = DialogResult.OK);
                // The editor here is modeless, so the button is clicked directly; PumpUntil then
                // keeps messages flowing until both queued dialogs are answered.
                Click(editor, button);
                TestSupport.PumpUntil(() => dialogs.Done);

                Assert.Equal(new object[] { loaded }, list.Items.Cast<object>());
                Assert.Equal(title, editor.Text);
                // usagePercent is private and read by reflection, so the stored value is checked
                // and not only the title.
                Assert.Equal(10, typeof(ECGWaveformEditorForm).GetField("usagePercent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor));
            }
        }

        [Fact]
        public void RemoveSelectsTheItemInTheRemovedPlaceOrNoneWhenEmpty()
        {
            DFS400.SaveVariableECGWaveform(main.DeviceHandle, new[] { "A", "B", "C" }.Select(n => new ECGWaveform(n, 100, Samples(100, i => i))).ToArray(), null);
            using (var editor = ShowEditor())
            {
                var list = TestSupport.Find<ListBox>(editor, "listWaveform");
                // With A, B, C and B selected: removing B selects C, now at index 1; removing C,
                // the last, selects A; removing A empties the list and leaves nothing selected,
                // with Edit and Remove disabled.
                list.SelectedIndex = 1;
                Click(editor, "btnRemove");
                Assert.Equal("C", list.SelectedItem.ToString());
                Click(editor, "btnRemove");
                Assert.Equal("A", list.SelectedItem.ToString());
                Click(editor, "btnRemove");
                Assert.Equal(-1, list.SelectedIndex);
                Assert.False(TestSupport.Find<Button>(editor, "btnEdit").Enabled);
                Assert.False(TestSupport.Find<Button>(editor, "btnRemove").Enabled);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosingAsksToSaveOnlyWhenTheListOrderChanged(bool reorder)
        {
            DFS400.SaveVariableECGWaveform(main.DeviceHandle, new[] { "A", "B" }.Select(n => new ECGWaveform(n, 100, Samples(100, i => i))).ToArray(), null);
            using (var editor = ShowEditor())
            using (var dialogs = new DialogDriver())
            {
                var list = TestSupport.Find<ListBox>(editor, "listWaveform");
                // Moving the first item to the end changes only the order, not the contents; the
                // prompt on close is expected only in this case.
                if (reorder)
                {
                    object first = list.Items[0];
                    list.Items.RemoveAt(0);
                    list.Items.Add(first);
                }
                bool asked = false;
                // No lets the close go ahead without saving, so the editor is then expected to be
                // disposed.
                dialogs.On<Form>(f => f.Text == "Unsaved Changes", f => { asked = true; f.DialogResult = DialogResult.No; });
                // The timer answers the prompt from inside its message loop while Close waits.
                editor.Close();
                Assert.True(editor.IsDisposed);
                Assert.Equal(reorder, asked);
            }
        }

        /// <summary>
        /// Counts two doubles equal when they differ by at most the tolerance; GetHashCode returns
        /// 0 for every value so that values equal within the tolerance never hash apart.
        /// </summary>
        private class Tolerance : IEqualityComparer<double>
        {
            private readonly double tolerance;
            public Tolerance(double tolerance) { this.tolerance = tolerance; }
            public bool Equals(double x, double y) { return Math.Abs(x - y) <= tolerance; }
            public int GetHashCode(double obj) { return 0; }
        }

        /// <summary>
        /// Answers modal dialogs while the code under test waits in them: each step waits until
        /// the topmost open form matches, then acts on it once (posted, so the step may open the
        /// next dialog).
        /// </summary>
        private class DialogDriver : IDisposable
        {
            /// <summary>
            /// Pairs of a match test and an action, consumed front to back; Done is true once all
            /// are consumed.
            /// </summary>
            private readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
            /// <summary>
            /// A WinForms timer ticks on the UI thread, including inside modal message loops, which
            /// lets steps run while a ShowDialog call blocks the test.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 50 };

            public DialogDriver()
            {
                timer.Tick += onTick;
                timer.Start();
            }

            public bool Done { get { return steps.Count == 0; } }

            public void On<T>(Func<T, bool> when, Action<T> act) where T : Form
            {
                steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T && when((T)f), f => act((T)f)));
            }

            /// <summary>
            /// Only the head step is tried, so a later step never runs before an earlier one
            /// matches; a step whose form never shows stalls all that follow and leaves Done false.
            /// </summary>
            private void onTick(object sender, EventArgs e)
            {
                if (steps.Count == 0) return;
                // The last visible entry of OpenForms is taken as the dialog currently on top.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null || !steps.Peek().Key(top)) return;
                // Dequeued before acting, so a tick that fires while the action is pending cannot
                // run it twice.
                Action<Form> act = steps.Dequeue().Value;
                // BeginInvoke posts the action instead of running it in the tick, so an action
                // that opens a modal dialog blocks in that dialog's loop, not inside the timer
                // handler.
                top.BeginInvoke((MethodInvoker)(() => act(top)));
            }

            public void Dispose()
            {
                // Stops the ticks; any steps still queued are dropped.
                timer.Dispose();
            }
        }
    }
}
