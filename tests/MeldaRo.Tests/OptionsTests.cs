/*
 * Exercises the Options dialog and what it leaves behind: pass criteria pages, file naming
 * plugins, language switching and the licence prompt for the BarcodeReader plugin. Each test
 * starts and ends with the pass range file, a copied BarcodeReader.dll and the data and meta
 * folders removed. Dispose also resets the selected plugin and the language to English, as both
 * live on shared singletons. Options opened modally from a button is handled by WhenShown timers
 * that act from inside its message loop, and RunTest starts a test on the connected form and pumps
 * until it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MivoZa;
using Xunit;

namespace MeldaRo.Tests
{
    /// <summary>
    /// Options (pass criteria, language) and result file naming by plugin.
    /// </summary>
    public class OptionsTests : IDisposable
    {
        public OptionsTests()
        {
            // Set for the whole test and removed in Dispose, so it does not carry over into other
            // test classes.
            Environment.SetEnvironmentVariable("DFS_STUB_PLAY_MS", "100");
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            Environment.SetEnvironmentVariable("DFS_STUB_PLAY_MS", null);
            PluginHandler.Instance.SelectedPluginIndex = -1;
            MultiLangHandler.Instance.Language = "English";
        }

        static void Cleanup()
        {
            // File.Delete needs no existence check for a missing file, while each folder is
            // checked first because Directory.Delete throws on a missing one.
            File.Delete(PassRange.FilePath);
            File.Delete(Path.Combine(PluginHandler.PluginFolder, "BarcodeReader.dll"));
            foreach (string folder in new[] { Utils.DataFolder, Utils.MetaFolder })
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        /// <summary>
        /// Runs act on the first shown form of type T, from the message loop of a modal dialog.
        /// </summary>
        static Timer WhenShown<T>(Action<T> act) where T : Form
        {
            // The timer disposes itself on the first match, so act runs once; the returned timer
            // lets a caller dispose it when the form may never appear.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
            return timer;
        }

        static void RunTest(MainForm form)
        {
            // testState is -1 when no test runs: the assertion right after the click shows a test
            // started, then PumpUntil waits, with 30000 as its limit, for it to return to -1.
            TestSupport.Find<Button>(form, "btnStart").PerformClick();
            Assert.NotEqual(-1, form.testState);
            TestSupport.PumpUntil(() => form.testState == -1, 30000);
        }

        static T Page<T>(Options options, int node, int child = -1) where T : Control
        {
            // Selecting a node swaps the page shown in panelOptionsMain, and Single requires
            // exactly one page of type T there; node 2 with child 1, for example, is the
            // children's pass criteria page.
            TreeView tree = TestSupport.Find<TreeView>(options, "treeViewOptions");
            tree.SelectedNode = child == -1 ? tree.Nodes[node] : tree.Nodes[node].Nodes[child];
            return TestSupport.Find<Panel>(options, "panelOptionsMain").Controls.OfType<T>().Single();
        }

        static PassCriteriaItem[] Items(PassCriteria page)
        {
            return page.Controls.OfType<PassCriteriaItem>().ToArray();
        }

        [Fact]
        public void CriteriaEditedInOptionsAreSavedLoadedAtStartAndJudgeATest()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                // Registered before the click, which does not return while Options is open; the
                // timer fills the pages from inside that loop, and OK closes it.
                WhenShown<Options>(options =>
                {
                    // The stand-in fires about 200 J into 50 ohm (item 1) in the adult range.
                    PassCriteriaItem item = Items(Page<PassCriteria>(options, 2, 0))[1];
                    // 300 with 10 percent gives the saved range 270 to 330.
                    TestSupport.Find<NumericUpDown>(item, "numValue").Value = 300;
                    TestSupport.Find<NumericUpDown>(item, "numPercent").Value = 10;
                    // Item 7 on the children's page gets 60 through SetValue and keeps its
                    // percent; the check below expects 15, giving 60 ± 9, so 51 to 69.
                    Items(Page<PassCriteria>(options, 2, 1))[7].SetValue(60);
                    TestSupport.Find<Button>(options, "btnOK").PerformClick();
                });
                TestSupport.Find<Button>(form, "btnOptions").PerformClick();
            }

            // Both forms are disposed by now, so a new PassRange of eight items is expected to get
            // these values from the file that OK wrote.
            var saved = new PassRange(8);
            Assert.Equal(new PassRange.ITEM { Max = 330, Min = 270, Bass = 300, Percent = 10 }, saved.data[1].Mode[(int)EnergyMeasurementRange.Adult]);
            Assert.Equal(new PassRange.ITEM { Max = 69, Min = 51, Bass = 60, Percent = 15 }, saved.data[7].Mode[(int)EnergyMeasurementRange.Child]);

            using (var form = TestSupport.ConnectedMainForm())
            {
                // A fresh form loads the criteria at start; the pulse, near 200 J per the comment
                // above, lies outside 270 to 330, so FAIL is expected.
                RunTest(form);
                Assert.Equal("FAIL", TestSupport.Find<Label>(form, "labelPass").Text);
            }
        }

        [Fact]
        public void TheSelectedPluginNamesTheResultFiles()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                WhenShown<Options>(options =>
                {
                    // Only switches the panel to the file naming page, so its combo exists to be
                    // found.
                    Page<FileNamingOptions>(options, 0);
                    TestSupport.Find<ComboBox>(options, "comboBoxNamingResult").SelectedItem = "AutoNumber";
                    TestSupport.Find<Button>(options, "btnOK").PerformClick();
                });
                TestSupport.Find<Button>(form, "btnOptions").PerformClick();
                // The first run under AutoNumber writes files numbered 0001, and the second, after
                // Options is opened and cancelled, 0002.
                RunTest(form);
                // Opening Options loads the chosen plugin again; the numbering goes on.
                WhenShown<Options>(options => TestSupport.Find<Button>(options, "btnCancel").PerformClick());
                TestSupport.Find<Button>(form, "btnOptions").PerformClick();
                RunTest(form);
            }

            // Results land in a folder named by the current date as yyyyMMdd under DataFolder,
            // with a .csv, a .jpg and a .raw.csv for each run.
            string folder = Path.Combine(Utils.DataFolder, DateTime.Now.ToString("yyyyMMdd"));
            Assert.Equal(new[] { "AutoNumber_0001.csv", "AutoNumber_0001.jpg", "AutoNumber_0001.raw.csv", "AutoNumber_0002.csv", "AutoNumber_0002.jpg", "AutoNumber_0002.raw.csv" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray());
        }

        [Fact]
        public void TheRangeKeepsInsideBasePlusMinusPercent()
        {
            var item = new PassCriteriaItem();
            // 50 ± 15% is 42.5 to 57.5; the expected 57 and 43 show both ends rounded inward,
            // staying inside the range.
            Assert.Equal(57, item.CalculateMax(50, 15));
            Assert.Equal(43, item.CalculateMin(50, 15));
        }

        [Fact]
        public void SyncCopiesItemOneToTheOthersAndLocksThem()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                var page = new PassCriteria(EnergyMeasurementRange.Adult, 600, 8, form.passRange);
                PassCriteriaItem[] items = Items(page);
                // With sync checked, a percent set on item 1 is expected to reach every item,
                // leave only item 1 enabled, and change item 7's maximum, checked against 240.
                TestSupport.Find<CheckBox>(page, "checkBoxSync").Checked = true;
                items[1].SetPercent(20);

                Assert.All(items, item => Assert.Equal(20, item.GetPercent()));
                Assert.Equal(new[] { 1 }, Enumerable.Range(0, 8).Where(i => items[i].Enabled));
                Assert.Equal(240, page.GetMax(7));
            }
        }

        [Fact]
        public void ModelsOtherThanDFS400EditOnlyItemOne()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                // The model is changed before the page is built, so the page sees a model other
                // than DFS400: sync is disabled and only item 1 stays editable.
                form.modelSeries = ModelSeries.DFS300;
                var page = new PassCriteria(EnergyMeasurementRange.Child, 600, 8, form.passRange);

                Assert.False(TestSupport.Find<CheckBox>(page, "checkBoxSync").Enabled);
                Assert.Equal(new[] { 1 }, Enumerable.Range(0, 8).Where(i => Items(page)[i].Enabled));
            }
        }

        [Fact]
        public void ALanguageSwitchRenamesTheTreeAndTheButtons()
        {
            using (var form = TestSupport.ConnectedMainForm())
            using (var options = new Options(form.passRange))
            {
                // Shown so that its controls are created; choosing Deutsch is expected to
                // retranslate the tree, its children and the buttons at once, without OK.
                options.Show();
                TestSupport.Find<ComboBox>(Page<LanguageOptions>(options, 1), "comboBoxLanguage").SelectedItem = "Deutsch";

                TreeView tree = TestSupport.Find<TreeView>(options, "treeViewOptions");
                Assert.Equal(new[] { "Dateibenennung", "Sprache", "Bestehenskriterien" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "Erwachsene", "Kinder" }, tree.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Abbrechen", TestSupport.Find<Button>(options, "btnCancel").Text);
                Assert.Equal("Sprache:", TestSupport.Find<Label>(options, "label").Text);
            }
        }

        [Fact]
        public void ARefusedLicenceKeepsTheBarcodeReaderUnselected()
        {
            // Copying AutoNumber.dll under the BarcodeReader name adds a plugin with that name
            // with no licence on the device; Cleanup deletes the copy.
            File.Copy(Path.Combine(PluginHandler.PluginFolder, "AutoNumber.dll"), Path.Combine(PluginHandler.PluginFolder, "BarcodeReader.dll"));
            using (var form = TestSupport.ConnectedMainForm())
            using (var naming = new FileNamingOptions())
            {
                string status = null;
                bool stayedOpen = false, trialShown = true;
                DialogResult trialResult = DialogResult.None;
                // Choosing Barcode Reader opens the licence dialog; this step records the trial
                // button's state, enters a key the check expects refused, reads the status, and
                // cancels.
                WhenShown<ActivateLicenseForm>(dialog =>
                {
                    trialShown = TestSupport.Find<Button>(dialog, "btnTrial").Visible;
                    trialResult = TestSupport.Find<Button>(dialog, "btnTrial").DialogResult;
                    TestSupport.Find<TextBox>(dialog, "textBoxKey").Text = "00112233445566778899AABBCCDDEEFF";
                    TestSupport.Find<Button>(dialog, "btnActivate").PerformClick();
                    status = TestSupport.Find<Label>(dialog, "labelStatus").Text;
                    // A DialogResult still at None after Activate means the refused key left the
                    // dialog open.
                    stayedOpen = dialog.DialogResult == DialogResult.None;
                    TestSupport.Find<Button>(dialog, "btnCancel").PerformClick();
                });
                ComboBox combo = TestSupport.Find<ComboBox>(naming, "comboBoxNamingResult");
                // Setting SelectedItem starts the combo's change handling, which waits in the
                // licence dialog until the timer cancels it.
                combo.SelectedItem = "Barcode Reader";

                Assert.False(trialShown);
                Assert.Equal(DialogResult.Cancel, trialResult);
                Assert.True(stayedOpen);
                Assert.Equal("The device did not accept this licence key.", status);
                // After cancelling, the combo falls back to entry 0 and no plugin stays selected.
                Assert.Equal(0, combo.SelectedIndex);
                Assert.Equal(-1, PluginHandler.Instance.SelectedPluginIndex);

                // The reader chosen while a licence was there: showing the page again opens no
                // licence dialog and shows the default entry.
                bool dialogShown = false;
                // using disposes the timer when no dialog appears, so it cannot fire later in
                // another test.
                using (WhenShown<ActivateLicenseForm>(dialog => { dialogShown = true; dialog.Close(); }))
                {
                    // The plugin is selected on the handler directly, bypassing the page, and
                    // UpdateText is expected to clear it without prompting.
                    PluginHandler.Instance.SelectedPluginIndex = PluginHandler.Instance.Plugins.FindIndex(p => p.Name == "BarcodeReader");
                    naming.UpdateText();
                }
                Assert.False(dialogShown);
                Assert.Equal(0, combo.SelectedIndex);
                Assert.Equal(-1, PluginHandler.Instance.SelectedPluginIndex);
            }
        }
    }
}
