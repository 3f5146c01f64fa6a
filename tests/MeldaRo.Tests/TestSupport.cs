using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The forms share MainForm.Instance and one device stand-in: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldaRo.Tests
{
    static class TestSupport
    {
        /// <summary>
        /// Runs the message loop until the condition holds (callbacks from the device stand-in
        /// arrive through BeginInvoke), or fails after the timeout.
        /// </summary>
        public static void PumpUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out waiting");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Presses Start and waits for the test's result to be shown and saved; returns the
        /// files the test wrote (data and metadata).
        /// </summary>
        public static string[] RunTest(MainForm form)
        {
            var before = ResultFiles();
            Find<SpliteButton>(form, "btnStart").PerformClick();
            Assert.NotEqual(-1, form.testState);
            PumpUntil(() => form.testState == -1, 30000);
            return ResultFiles().Except(before).ToArray();
        }

        static string[] ResultFiles()
        {
            return new[] { MivoZa.Utils.DataFolder, MivoZa.Utils.MetaFolder }
                .Where(Directory.Exists)
                .SelectMany(folder => Directory.GetFiles(folder, "*", SearchOption.AllDirectories)).ToArray();
        }

        /// <summary>
        /// Removes what the tests saved beside the test program.
        /// </summary>
        public static void DeleteResults()
        {
            foreach (var folder in new[] { MivoZa.Utils.DataFolder, MivoZa.Utils.MetaFolder })
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            if (File.Exists(PassRange.FilePath)) File.Delete(PassRange.FilePath);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A MainForm shown and connected to the device stand-in.
        /// </summary>
        public static MainForm ConnectedMainForm()
        {
            var form = new MainForm();
            form.Show();
            PumpUntil(() => form.Connected);
            return form;
        }
    }
}
