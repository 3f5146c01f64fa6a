using System;
using System.Diagnostics;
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
