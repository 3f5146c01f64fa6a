/*
 * Writes hand-made result files for one fixed day into the program's data and metadata folders,
 * then checks how the results grid, RecordsParser and PulseTestResult read them back. SavedDay
 * creates the day's two folders in its constructor and removes them in Dispose, along with any
 * parent folder it had to create, so each test keeps its files inside a using block. Raw, Csv and
 * Json produce the three file kinds a record can have: raw samples, a comma-separated summary, and
 * a JSON summary in the metadata folder. The form tests set both date pickers to SavedDay.Day, and
 * the dictionary tests call ConvertResultTo directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MivoZa;
using PelbeNor;
using Xunit;
using ZedGraph;

namespace MeldaRo.Tests
{
    /// <summary>
    /// Saved results of one day long past, written where the program keeps them and removed
    /// afterwards.
    /// </summary>
    class SavedDay : IDisposable
    {
        /// <summary>
        /// Both ends of the listed range are set to this day, so the range covers just this one
        /// day.
        /// </summary>
        public static readonly DateTime Day = new DateTime(2001, 2, 3);
        /// <summary>
        /// Named in the yyyyMMdd form that a live run's data folder uses (TestRunTests checks it
        /// against DateTime.Now), so the program finds these files under Day.
        /// </summary>
        public readonly string DataDay = Path.Combine(Utils.DataFolder, "20010203");
        public readonly string MetaDay = Path.Combine(Utils.MetaFolder, "20010203");

        // The data and metadata folders, when this made them.
        readonly string[] made;

        public SavedDay()
        {
            // Finds which parent folders are absent before CreateDirectory makes them as a side
            // effect, so Dispose removes only the folders this instance added.
            made = new[] { Utils.DataFolder, Utils.MetaFolder }.Where(f => !Directory.Exists(f)).ToArray();
            Directory.CreateDirectory(DataDay);
            Directory.CreateDirectory(MetaDay);
        }

        /// <summary>
        /// Samples 0.1 ms apart, as SaveRawToFile writes them.
        /// </summary>
        public void Raw(string name, params double[] volts)
        {
            // Row i has time i × 0.0001 s, ADC volts × 10 truncated to int, and current volts /
            // 50. For example, volts 10 gives the row 0.000100,100,10.000,0.200, and 30 gives
            // 0.000200,300,30.000,0.600.
            var sb = new StringBuilder("Time,ADC,Voltage,Current\n");
            for (int i = 0; i < volts.Length; i++)
                sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000000},{1},{2:0.000},{3:0.000}\n", i * 0.0001, (int)(volts[i] * 10), volts[i], volts[i] / 50);
            File.WriteAllText(Path.Combine(DataDay, name + ".raw.csv"), sb.ToString());
        }

        public void Csv(string name, params string[] lines)
        {
            // Written as UTF-16 (Encoding.Unicode) with a byte-order mark, one "key, value" line
            // per argument.
            File.WriteAllLines(Path.Combine(DataDay, name + ".csv"), lines, Encoding.Unicode);
        }

        public void Json(string name, params string[] keysAndValues)
        {
            var pairs = new List<string>();
            // Arguments alternate key then value, so their count must be even.
            for (int i = 0; i < keysAndValues.Length; i += 2)
                pairs.Add(string.Format("  \"{0}\": \"{1}\"", keysAndValues[i], keysAndValues[i + 1]));
            // Values go in unescaped, so keys and values must not contain quotes or backslashes;
            // the result is a flat JSON object of strings.
            File.WriteAllText(Path.Combine(MetaDay, name + ".json"), "{\n" + string.Join(",\n", pairs) + "\n}\n");
        }

        public void Dispose()
        {
            foreach (string folder in new[] { DataDay, MetaDay })
            {
                // The files go first because Directory.Delete without the recursive flag throws on
                // a folder that is not empty.
                foreach (string file in Directory.GetFiles(folder))
                    File.Delete(file);
                Directory.Delete(folder);
            }
            // The parents are removed after the day folders inside them; Delete throws if anything
            // else was written into them in the meantime.
            foreach (string folder in made)
                Directory.Delete(folder);
        }
    }

    public class SavedResultsTests
    {
        /// <summary>
        /// Five key/value pairs flattened as key then value for Json; the Csv call in the first
        /// test rebuilds "key, value" lines from entries 2i and 2i+1.
        /// </summary>
        static readonly string[] Mdp = { "Vmax", "30.00 V", "Imax", "0.60 A", "T50", "1.00 ms", "T10", "2.00 ms", "Tr", "0.50 ms" };

        /// <summary>
        /// The test reads the grid right after this, relying on the form to reload its list when
        /// the picker values change.
        /// </summary>
        static void ShowDay(MainForm form)
        {
            TestSupport.Find<DateTimePicker>(form, "dateFrom").Value = SavedDay.Day;
            TestSupport.Find<DateTimePicker>(form, "dateTo").Value = SavedDay.Day;
        }

        [Fact]
        public void TheResultsOfTheRangeAreListedAndTheChosenOneIsShown()
        {
            using (var day = new SavedDay())
            {
                day.Raw("a", 0, 10, 30, 20, 0);
                // The CSV for a has no Load Resistance line, so the 50 Ω the grid shows for a can
                // only come from its JSON.
                day.Csv("a", "Defibrillation Waveform, Monophasic Damped", "Joule, 100.00 J");
                day.Json("a", new[] { "Defibrillation Waveform", "Monophasic Damped", "Joule", "100.00 J", "Load Resistance", "50 Ω" }.Concat(Mdp).ToArray());
                // Record b has no JSON, so its row is built from its CSV, which carries the load
                // resistance and all five Mdp pairs.
                day.Raw("b", 0, 40, 0);
                day.Csv("b", new[] { "Defibrillation Waveform, Monophasic Damped", "Joule, 120.00 J", "Load Resistance, 75 Ω" }.Concat(Enumerable.Range(0, 5).Select(i => Mdp[2 * i] + ", " + Mdp[2 * i + 1])).ToArray());

                using (var form = TestSupport.ConnectedMainForm())
                {
                    ShowDay(form);
                    var grid = TestSupport.Find<CheckboxDataGridView>(form, "gridRecords");
                    // Cells 2 to 4 hold waveform, energy and resistance; the rows are sorted
                    // before comparing because the test does not check the listing order.
                    Assert.Equal(new[] { "Monophasic Damped|100.00 J|50 Ω", "Monophasic Damped|120.00 J|75 Ω" },
                        grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value + "|" + r.Cells[3].Value + "|" + r.Cells[4].Value).OrderBy(s => s));

                    var graph = TestSupport.Find<ReceivedWaveformGraph>(form, "receivedWaveformGraph").graph.GraphPane;
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        // Selecting a row makes the graph show that record; energy 100.00 J
                        // identifies record a, and so which samples to expect.
                        row.Selected = true;
                        bool json = (string)row.Cells[3].Value == "100.00 J";
                        IPointList curve = graph.CurveList[0].Points;
                        // The expected Y values are exactly the Voltage column that Raw wrote for
                        // that record.
                        Assert.Equal(json ? new double[] { 0, 10, 30, 20, 0 } : new double[] { 0, 40, 0 }, Enumerable.Range(0, curve.Count).Select(i => curve[i].Y));
                        // Both records carry Vmax 30.00 V, a from its JSON and b from its CSV, so
                        // the label check is the same for either row.
                        Assert.Contains("Vmax: 30.00 V", ((TextObj)graph.GraphObjList[0]).Text);
                    }
                }
            }
        }

        [Fact]
        public void TheJsonSummaryIsPreferredAndARecordWithoutRawSamplesIsSkipped()
        {
            using (var day = new SavedDay())
            {
                day.Raw("a", 0, 1, 0);
                day.Csv("a", "Defibrillation Waveform, Monophasic Damped", "Joule, 100.00 J");
                day.Json("a", "Defibrillation Waveform", "Monophasic Damped", "Joule", "100.00 J");
                // Record b has a CSV but no raw samples.
                day.Csv("b", "Defibrillation Waveform, Monophasic Damped", "Joule, 100.00 J");

                ArrayList files;
                new RecordsParser().LoadRecords(SavedDay.Day, SavedDay.Day, out files);
                // The single expected path is a's JSON: a's CSV is not listed beside it, and b
                // contributes nothing.
                Assert.Equal(new[] { Path.Combine(day.MetaDay, "a.json") }, files.Cast<string>());
            }
        }

        [Fact]
        public void ARecordWhoseSamplesCannotBeReadLeavesNoSlotBehind()
        {
            using (var day = new SavedDay())
            {
                foreach (string name in new[] { "a", "b", "c" })
                {
                    day.Raw(name, 0, 1, 0);
                    day.Csv(name, "Defibrillation Waveform, Monophasic Damped", "Joule, 100.00 J");
                    day.Json(name, "Defibrillation Waveform", "Monophasic Damped", "Joule", "100.00 J");
                }

                ArrayList files;
                PulseRecord[] records;
                // Opening b's raw file with FileShare.None keeps it locked while LoadRecords runs,
                // so reading it fails; the lock is released when the using ends.
                using (File.Open(Path.Combine(day.DataDay, "b.raw.csv"), FileMode.Open, FileAccess.Read, FileShare.None))
                    new RecordsParser().LoadRecords(SavedDay.Day, SavedDay.Day, out files, out records);

                Assert.Equal(new[] { "a.json", "c.json" }, files.Cast<string>().Select(Path.GetFileName).OrderBy(f => f));
                // Files and records must stay aligned index for index; comparing them in load
                // order shows that no empty record is left where b would have been.
                Assert.Equal(files.Cast<string>().Select(Path.GetFileName), records.Select(r => r.FileName));
            }
        }

        [Fact]
        public void OldKeyNamesAreReadAndCurrentIsVoltageOverTheResistance()
        {
            using (var day = new SavedDay())
            using (var form = TestSupport.ConnectedMainForm())
            {
                day.Raw("a", 0, 50, 100);
                // Uses the older keys PulseType and Resistance in place of Defibrillation Waveform
                // and Load Resistance.
                day.Csv("a", "PulseType, Monophasic Damped", "Joule, 100.00 J");
                day.Json("a", "PulseType", "Monophasic Damped", "Joule", "100.00 J", "Resistance", "25 Ω");
                // The current display is chosen before loading, so the parser divides volts by the
                // record's resistance.
                TestSupport.Find<RadioButton>(form, "radioCurrent").Checked = true;

                ArrayList files;
                PulseRecord[] records;
                new RecordsParser().LoadRecords(SavedDay.Day, SavedDay.Day, out files, out records);
                Assert.Equal("Monophasic Damped", records[0].PulseType);
                Assert.Equal("25 Ω", records[0].Resistance);
                // Raw wrote volts 0, 50 and 100; divided by the JSON's 25 Ω they become 0, 2 and
                // 4, not the volts/50 current column in the file.
                Assert.Equal(new[] { 0f, 2f, 4f }, records[0].Voltage.Select(p => p.Y));
                // Times of 0.0001 s steps come back as 0.1 steps, that is, in milliseconds: 0.0002
                // s becomes 0.2.
                Assert.Equal(new[] { 0f, 0.1f, 0.2f }, records[0].Voltage.Select(p => (float)Math.Round(p.X, 4)));
            }
        }

        [Theory]
        [InlineData("Pass")]
        [InlineData("Joule Criteria")]
        [InlineData("Pass / Fail")]
        public void EachPassKeyGivesThePassState(string key)
        {
            // Each of the three keys sets Pass from its "True" or "False" text.
            Assert.False(PulseTestResult.ConvertResultTo(new Dictionary<string, string> { { "Joule", "1 J" }, { key, "False" } }).Pass);
            Assert.True(PulseTestResult.ConvertResultTo(new Dictionary<string, string> { { "Joule", "1 J" }, { key, "True" } }).Pass);
        }

        [Fact]
        public void LoadResistanceWinsOverResistance()
        {
            var result = PulseTestResult.ConvertResultTo(new Dictionary<string, string> { { "Joule", "1 J" }, { "Load Resistance", "50 Ω" }, { "Resistance", "25 Ω" } });
            // When both keys are present, the Load Resistance value of 50 is taken over the 25 of
            // Resistance.
            Assert.Equal(50, result.Resistance);
        }

        [Fact]
        public void AnUnknownWaveformGivesTheBaseResult()
        {
            // A waveform name matching no known type gives a plain PulseTestResult with type
            // unknown, while Joule still parses: "12.5 J" becomes 12.5.
            var result = PulseTestResult.ConvertResultTo(new Dictionary<string, string> { { "Joule", "12.5 J" }, { "Defibrillation Waveform", "Square Wave" } });
            Assert.Equal(typeof(PulseTestResult), result.GetType());
            Assert.Equal((int)PulseWaveformType.PulseWaveformUnknown, result.TestResult.WaveformType);
            Assert.Equal(12.5, result.TestResult.J);
        }
    }
}
