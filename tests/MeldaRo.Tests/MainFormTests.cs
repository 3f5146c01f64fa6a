/*
 * Checks that a MainForm opened through TestSupport is the shared Instance, holds a device handle,
 * reports the DFS400 series, shows the device's serial number in its status label and has the
 * temperature check timer running.
 */
using PelbeNor;
using System.Windows.Forms;
using Xunit;

namespace MeldaRo.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void StartConnectsToTheDeviceAndShowsItsSerialNumber()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                Assert.Same(form, MainForm.Instance);
                Assert.NotEqual(System.IntPtr.Zero, form.DeviceHandle);
                Assert.Equal(ModelSeries.DFS400, form.modelSeries);
                string serial = DFS400.GetSerialNumber(form.DeviceHandle);
                Assert.False(string.IsNullOrEmpty(serial));
                Assert.Contains(serial, TestSupport.Find<Label>(form, "labelStatus").Text);
                Assert.True(form.CheckTempTimerEnabled);
            }
        }
    }
}
