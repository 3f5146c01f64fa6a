/*
 * Drives full test runs through a connected MainForm, with the device's waveform and energy chosen
 * through the DFS_STUB_WAVEFORM and DFS_STUB_JOULE environment variables. The constructor and
 * Dispose both delete saved results and reset those variables, so each test starts on the BTE
 * waveform with the energy variable cleared and leaves no files behind. The tests read back the
 * written files, the graph's text label and the pass label, and compare them with values taken
 * from the device through DFS400. The theory calls StartTestEx directly and collects the result
 * through callbacks, to check that each waveform type is decoded and given its graph handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using PelbeNor;
using Xunit;
using ZedGraph;

namespace MeldaRo.Tests
{
    /// <summary>
    /// Running a test, and the voltage/current display.
    /// </summary>
    public class TestRunTests : IDisposable
    {
        public TestRunTests()
        {
            TestSupport.DeleteResults();
            Environment.SetEnvironmentVariable("DFS_STUB_WAVEFORM", "BTE");
            Environment.SetEnvironmentVariable("DFS_STUB_JOULE", null);
        }

        public void Dispose()
        {
            TestSupport.DeleteResults();
            Environment.SetEnvironmentVariable("DFS_STUB_WAVEFORM", null);
            Environment.SetEnvironmentVariable("DFS_STUB_JOULE", null);
        }

        static string PulseText(MainForm form)
        {
            var graph = TestSupport.Find<ReceivedWaveformGraph>(form, "receivedWaveformGraph").graph;
            // Single throws unless the graph holds exactly one TextObj, so this also checks that
            // one result label is drawn.
            return graph.GraphPane.GraphObjList.OfType<TextObj>().Single().Text;
        }

        static string PassText(MainForm form)
        {
            return TestSupport.Find<System.Windows.Forms.Label>(form, "labelPass").Text;
        }

        [Fact]
        public void ATestSavesItsFourFilesWithTheMeasuredValuesAndShowsThem()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                string[] files = TestSupport.RunTest(form);

                // The summary CSV is the one .csv file that is not .raw.csv; its base name is
                // shared by the raw, JSON and JPG files.
                string csv = files.Single(f => f.EndsWith(".csv") && !f.EndsWith(".raw.csv"));
                string name = Path.GetFileNameWithoutExtension(csv);
                Assert.Equal(Path.Combine(MivoZa.Utils.DataFolder, DateTime.Now.ToString("yyyyMMdd")), Path.GetDirectoryName(csv));
                Assert.Contains(files, f => f == Path.ChangeExtension(csv, ".jpg"));
                string raw = files.Single(f => f.EndsWith(name + ".raw.csv"));
                string json = files.Single(f => f.EndsWith(name + ".json"));
                // The JSON goes to the metadata folder, while the other three files go to the
                // day's data folder.
                Assert.StartsWith(MivoZa.Utils.MetaFolder, json);

                var report = JObject.Parse(File.ReadAllText(json));
                Assert.Equal("Biphasic Truncated Exponential", (string)report["Defibrillation Waveform"]);
                Assert.Equal("NSR", (string)report["ECG Waveform Type"]);
                double joule = double.Parse(((string)report["Joule"]).Split(' ')[0], CultureInfo.InvariantCulture);

                // The energy of the saved samples (volts) into the load is the reported energy.
                int sampleRate = DFS400.GetSampleRate(form.DeviceHandle);
                double resistance = DFS400.GetResistance(form.DeviceHandle);
                // Energy is the sum of v²/R over the samples, divided by the sample rate. At 1000
                // samples/s and 50 Ω, two samples of 100 V give (200 + 200) / 1000 = 0.4 J.
                // Skip(1) drops the header, and column 2 is Voltage.
                double energy = File.ReadAllLines(raw).Skip(1)
                    .Select(line => double.Parse(line.Split(',')[2], CultureInfo.InvariantCulture))
                    .Sum(v => v * v / resistance) / sampleRate;
                // The computed energy must lie within ±3% of the joules written in the JSON.
                Assert.InRange(energy, joule * 0.97, joule * 1.03);

                Assert.Contains("V1max", PulseText(form));
                // The shown pass label must follow the Joule Criteria flag saved in the JSON.
                Assert.Equal((bool)report["Joule Criteria"] ? "PASS" : "FAIL", PassText(form));
            }
        }

        [Fact]
        public void CurrentDisplayDividesTheShownValuesByTheResistance()
        {
            using (var form = TestSupport.ConnectedMainForm())
            {
                TestSupport.RunTest(form);
                string voltageText = PulseText(form);
                var curve = TestSupport.Find<ReceivedWaveformGraph>(form, "receivedWaveformGraph").graph.GraphPane.CurveList[0];
                // The peak plotted Y in volts, taken before the display is switched.
                double peakVoltage = Enumerable.Range(0, curve.Points.Count).Max(i => curve.Points[i].Y);

                // Checking the radio button switches form.Display, and with it the label text and
                // the plotted curve.
                TestSupport.Find<RadioButton>(form, "radioCurrent").Checked = true;

                Assert.Equal(ShockDisplay.ShockDisplayCurrent, form.Display);
                string currentText = PulseText(form);
                Assert.Contains("I1max", currentText);
                Assert.DoesNotContain("V1max", currentText);
                double resistance = DFS400.GetResistance(form.DeviceHandle);
                double voltage = double.Parse(voltageText.Split(new[] { "V1max:" }, StringSplitOptions.None)[1].Trim().Split(' ')[0], CultureInfo.InvariantCulture);
                double current = double.Parse(currentText.Split(new[] { "I1max:" }, StringSplitOptions.None)[1].Trim().Split(' ')[0], CultureInfo.InvariantCulture);
                // Compared to two decimal places, since the label text is rounded; for example, a
                // 1500 V peak over 50 Ω must show 30 A.
                Assert.Equal(voltage / resistance, current, 2);
                // Fetched again after the switch so the check sees the redrawn curve, whose peak
                // must equal the voltage peak over the resistance to six decimals.
                curve = TestSupport.Find<ReceivedWaveformGraph>(form, "receivedWaveformGraph").graph.GraphPane.CurveList[0];
                Assert.Equal(peakVoltage / resistance, Enumerable.Range(0, curve.Points.Count).Max(i => curve.Points[i].Y), 6);
            }
        }

        [Fact]
        public void ThePassCheckIncludesBothEndsOfTheRange()
        {
            // The stand-in fires a pulse of exactly this energy; the criteria are integers.
            Environment.SetEnvironmentVariable("DFS_STUB_JOULE", "180.5");
            using (var form = TestSupport.ConnectedMainForm())
            {
                // The criteria are stored per load resistance, at the index of the device's load
                // resistance in form.resistanceValue.
                int index = Array.IndexOf(form.resistanceValue, DFS400.GetLoadResistance(form.DeviceHandle));
                // With a pulse of 180.5 J, the range 180–181 contains it and passes, while 181–190
                // and 170–180 exclude it and must fail.
                foreach (var range in new[] { new { Min = 180, Max = 181, Pass = "PASS" }, new { Min = 181, Max = 190, Pass = "FAIL" }, new { Min = 170, Max = 180, Pass = "FAIL" } })
                {
                    // SetRange takes the maximum before the minimum.
                    form.passRange.SetRange(index, EnergyMeasurementRange.Adult, range.Max, range.Min, 0, 0);
                    TestSupport.RunTest(form);
                    Assert.Equal(range.Pass, PassText(form));
                }
            }
        }

        /// <summary>
        /// RBW shares the BTE handler; every other type maps to its own.
        /// </summary>
        static readonly Dictionary<string, string> handlerOfType = new Dictionary<string, string>
        {
            { "MDP", "PulseGraphMDPHandler" }, { "MUD", "PulseGraphMUDHandler" }, { "MTE", "PulseGraphMTEHandler" },
            { "BTE", "PulseGraphBTEHandler" }, { "RBW", "PulseGraphBTEHandler" }, { "PBW", "PulseGraphPBWHandler" },
            { "ABW", "PulseGraphABWHandler" }, { "SAW", "PulseGraphSAWHandler" },
        };

        [Theory]
        [InlineData("MDP", "T50")]
        [InlineData("MUD", "V2max")]
        [InlineData("MTE", "Tilt")]
        [InlineData("BTE", "T1-T2")]
        [InlineData("RBW", "Charge Ratio")]
        [InlineData("PBW", "DutyCycle")]
        [InlineData("ABW", "Slope1")]
        [InlineData("SAW", "Duration")]
        public void EachWaveformTypeIsReadFromItsLayoutAndPicksItsHandler(string type, string key)
        {
            Environment.SetEnvironmentVariable("DFS_STUB_WAVEFORM", type);
            using (var form = TestSupport.ConnectedMainForm())
            {
                PulseTestResult testResult = null;
                TestResultCallback resultCb = result => { testResult = PulseTestResult.ConvertTo(result); return true; };
                OutputSignalCallback outputCb = (time, amplitude) => { };
                // Energy 60000 and a sine ECG pattern are passed straight to the device; the
                // result arrives later through resultCb.
                Assert.True(DFS400.StartTestEx(form.DeviceHandle, (int)ECGPattern.ECGPatternSine, 60000, outputCb, resultCb));
                TestSupport.PumpUntil(() => testResult != null, 30000);
                // Keeps both delegates reachable until after the result has arrived, so the device
                // never calls back into a collected delegate.
                GC.KeepAlive(resultCb);
                GC.KeepAlive(outputCb);

                Assert.Equal("PulseWaveform" + type, ((PulseWaveformType)testResult.TestResult.WaveformType).ToString());
                Assert.True(testResult.TestResult.J > 0);
                // The result's size field must equal the length of the decoded sample array.
                Assert.Equal(testResult.Data.Length, (int)testResult.TestResult.size);
                var handler = PulseGraphHandler.CreateHandler(testResult);
                Assert.Equal(handlerOfType[type], handler.GetType().Name);
                // Each description line reads "key, value unit". Only the number before the first
                // space is parsed, so "T50, 1.00 ms" yields 1.00, and 0 shows that the type's
                // field was not decoded from its layout.
                var description = handler.GetResultDescription().ToDictionary(line => line.Split(',')[0], line => line.Split(',')[1].Trim());
                double value = double.Parse(description[key].Split(' ')[0], CultureInfo.InvariantCulture);
                Assert.True(value != 0, key + " is read as 0");
            }
        }
    }
}
