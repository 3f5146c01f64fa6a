using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FormControlEx;
using MivoZa;
using PelbeNor;

namespace MeldaRo
{
    public enum ShockDisplay
    {
        ShockDisplayVoltage,
        ShockDisplayCurrent
    }

    /// <summary>
    /// Model series from the generation number in the device information; 0 before a device is
    /// known.
    /// </summary>
    public enum ModelSeries
    {
        DFS200 = 2,
        DFS300 = 3,
        DFS400 = 4
    }

    public partial class MainForm : Form
    {
        public static MainForm Instance;

        public ModelSeries modelSeries;
        public DEMO_SETTING DemoSetting;
        public bool Connected;
        public IntPtr DeviceHandle;
        public ECGWaveform[] variableWaveform;
        public ShockDisplay Display = ShockDisplay.ShockDisplayVoltage;
        public string patternName = "";
        public Color focusColor = Color.FromArgb(0, 0x26, 0x3D);
        public int[] resistanceValue = { 25, 50, 75, 100, 125, 150, 175, 200 };
        public int testState = -1;

        public PassRange passRange;

        // Kept referenced: the driver calls them for as long as the device lives.
        private ConnectedCallback connectedCb;
        private OutputSignalCallback outputSignalCb;
        private TestResultCallback testResultCb;

        private int patternNumber = (int)ECGPattern.ECGPatternNSR;
        private int outputPoints;
        // Draws the shown pulse again, in the unit of Display.
        private Action redrawPulse;

        public bool CheckTempTimerEnabled
        {
            get { return timerCheckTemp.Enabled; }
            set { timerCheckTemp.Enabled = value; }
        }

        public MainForm()
        {
            Instance = this;
            InitializeComponent();
            this.UpdateFormIcon();
            connectedCb = new ConnectedCallback(onDeviceConnected);
            outputSignalCb = new OutputSignalCallback(onOutputSignal);
            testResultCb = new TestResultCallback(onTestResult);
            passRange = new PassRange(resistanceValue.Length);
            patternName = ECGPattern.ECGPatternNSR.ToString().Replace("ECGPattern", "");
            UpdateAutoListText();
        }

        /// <summary>
        /// The device is started once the window exists, so its callbacks can be invoked on it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DeviceHandle = DFS400.Init(connectedCb);
        }

        /// <summary>
        /// The driver calls this from its own thread; the work is done on the UI thread.
        /// </summary>
        private void onDeviceConnected(bool connected)
        {
            if (InvokeRequired)
            {
                BeginInvoke(connectedCb, connected);
                return;
            }

            Connected = connected;
            if (connected)
            {
                MODEL_INFORMATION modelInfo;
                if (DFS400.GetDeviceInformation(DeviceHandle, out modelInfo))
                    modelSeries = (ModelSeries)modelInfo.GenerationNumber;
                DFS400.GetDemoMode(DeviceHandle, out DemoSetting);
                labelStatus.Text = string.Format("{0} S/N: {1}", modelSeries, DFS400.GetSerialNumber(DeviceHandle));
                variableWaveform = DFS400.GetVariableECGWaveform(DeviceHandle, false, null);
                UpdateAutoListText();
            }
            else
            {
                labelStatus.Text = "Disconnected";
            }
            CheckTempTimerEnabled = connected;
        }

        private void onCheckTempTimer(object sender, EventArgs e)
        {
            bool over = DFS400.IsOverTemperature(DeviceHandle);
            labelTemperature.Visible = over;
        }

        private void onPatternClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            patternNumber = (int)e.ClickedItem.Tag;
            patternName = e.ClickedItem.Text;
            btnStart.Text = "Start: " + patternName;
        }

        private void onStartClick(object sender, EventArgs e)
        {
            if (!Connected || testState != -1) return;
            outputSignalGraph.Clear();
            outputPoints = 0;
            testState = patternNumber;
            if (!DFS400.StartTestEx(DeviceHandle, patternNumber, 60000, outputSignalCb, testResultCb))
                testState = -1;
        }

        private void onStopClick(object sender, EventArgs e)
        {
            DFS400.StopTest(DeviceHandle);
            testState = -1;
        }

        /// <summary>
        /// The played ECG signal, from the driver's thread; the graph is redrawn every 25 points.
        /// </summary>
        private void onOutputSignal(double time, double amplitude)
        {
            bool update = (++outputPoints % 25) == 0;
            BeginInvoke((MethodInvoker)(() => outputSignalGraph.AddPoint(time, amplitude, update)));
        }

        /// <summary>
        /// The result is read before returning, while the driver's buffer is valid; it is shown
        /// and saved on the UI thread.
        /// </summary>
        private bool onTestResult(IntPtr result)
        {
            PulseTestResult testResult = PulseTestResult.ConvertTo(result);
            BeginInvoke((MethodInvoker)(() => ShowTestResult(testResult)));
            return true;
        }

        private void ShowTestResult(PulseTestResult testResult)
        {
            double gain, offset;
            DFS400.GetRawToVoltageCalibrationData(DeviceHandle, out gain, out offset);
            PulseGraphHandler handler = PulseGraphHandler.CreateHandler(testResult);
            handler.VolGain = gain;
            handler.VolOffset = offset;
            redrawPulse = () => handler.ShowToGraph(receivedWaveformGraph);
            redrawPulse();

            int range;
            DFS400.GetEnergyMeasurementRange(DeviceHandle, out range);
            PassRange.ITEM criteria = passRange.data[Array.IndexOf(resistanceValue, DFS400.GetLoadResistance(DeviceHandle))].Mode[range];
            bool pass = handler.Joule >= criteria.Min && handler.Joule <= criteria.Max;
            ShowPass(pass);

            string fileName = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
            if (PluginHandler.Instance.SelectedPluginIndex != -1)
            {
                string pluginFileName = PluginHandler.Instance.PulseReceived();
                if (!string.IsNullOrEmpty(pluginFileName))
                    fileName = pluginFileName;
            }
            string filePath = Path.Combine(Utils.DataFolder, DateTime.Now.ToString("yyyyMMdd"), fileName);
            handler.SaveResultToFile(receivedWaveformGraph, filePath, patternName, pass, criteria.Min, criteria.Max, gain);
            testState = -1;
            UpdateRecordList();
        }

        private void ShowPass(bool pass)
        {
            labelPass.Text = pass ? "PASS" : "FAIL";
            labelPass.ForeColor = pass ? Color.Green : Color.Red;
        }

        private void onOptionsClick(object sender, EventArgs e)
        {
            Options options = new Options(passRange);
            options.UpdateCtrlLanguage(options);
            options.ShowDialog(this);
        }

        /// <summary>
        /// The editor loads and saves the device's custom waveforms and, on closing, refreshes
        /// the Start menu through UpdateAutoListText.
        /// </summary>
        private void onECGEditorClick(object sender, EventArgs e)
        {
            using (ECGWaveformEditorForm frm = new ECGWaveformEditorForm())
            {
                frm.ShowDialog(this);
            }
        }

        private void onDisplayChanged(object sender, EventArgs e)
        {
            Display = radioVoltage.Checked ? ShockDisplay.ShockDisplayVoltage : ShockDisplay.ShockDisplayCurrent;
            if (redrawPulse != null) redrawPulse();
        }

        /// <summary>
        /// Rebuilds the Start menu: the ECG patterns, then the device's custom waveforms by name.
        /// A chosen custom waveform is found again by its name; when it is gone, NSR is chosen.
        /// </summary>
        public void UpdateAutoListText()
        {
            menuPattern.Items.Clear();
            foreach (ECGPattern pattern in Enum.GetValues(typeof(ECGPattern)))
            {
                if (pattern == ECGPattern.ECGPatternCustom1) continue;
                menuPattern.Items.Add(pattern.ToString().Replace("ECGPattern", "")).Tag = (int)pattern;
            }
            if (variableWaveform != null)
            {
                for (int i = 0; i < variableWaveform.Length; i++)
                    menuPattern.Items.Add(variableWaveform[i].Name).Tag = (int)ECGPattern.ECGPatternCustom1 + i;
            }
            if (patternNumber >= (int)ECGPattern.ECGPatternCustom1)
            {
                int index = variableWaveform == null ? -1 : Array.FindIndex(variableWaveform, w => w.Name == patternName);
                patternNumber = index == -1 ? (int)ECGPattern.ECGPatternNSR : (int)ECGPattern.ECGPatternCustom1 + index;
                if (index == -1) patternName = ECGPattern.ECGPatternNSR.ToString().Replace("ECGPattern", "");
                btnStart.Text = "Start: " + patternName;
            }
        }

        private RecordsParser recordsParser = new RecordsParser();
        // The record files listed, as RecordsParser found them; each row's Tag is its index here.
        private ArrayList recordFiles = new ArrayList();
        private bool fillingRecords;

        /// <summary>
        /// The list's columns: check box, time, waveform, joule, resistance (the grid sorts
        /// columns 3 and 4 as numbers). Done once the form is laid out, as the grid places its
        /// header check box then.
        /// </summary>
        private void onMainFormLoad(object sender, EventArgs e)
        {
            gridRecords.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "", Width = 30 });
            gridRecords.Columns.Add("columnTime", "Time");
            gridRecords.Columns.Add("columnWaveform", "Waveform");
            gridRecords.Columns.Add("columnJoule", "Joule");
            gridRecords.Columns.Add("columnResistance", "Resistance");
            for (int i = 1; i < gridRecords.Columns.Count; i++)
                gridRecords.Columns[i].ReadOnly = true;
            gridRecords.Init();
            UpdateRecordList();
        }

        private void onDateRangeChanged(object sender, EventArgs e)
        {
            UpdateRecordList();
        }

        /// <summary>
        /// Lists the results saved from dateFrom to dateTo (whole days), none selected.
        /// </summary>
        public void UpdateRecordList()
        {
            fillingRecords = true;
            recordsParser.LoadRecords(dateFrom.Value.Date, dateTo.Value.Date, out recordFiles);
            gridRecords.Rows.Clear();
            for (int i = 0; i < recordFiles.Count; i++)
            {
                Dictionary<string, string> record = recordsParser.GetSelectDictinary(i);
                int row = gridRecords.Rows.Add(false,
                    File.GetCreationTime((string)recordFiles[i]).ToString("yyyy/MM/dd HH:mm:ss"),
                    RecordValue(record, "Defibrillation Waveform", "PulseType"),
                    RecordValue(record, "Joule"),
                    RecordValue(record, "Load Resistance", "Resistance"));
                gridRecords.Rows[row].Tag = i;
            }
            gridRecords.ClearSelection();
            gridRecords.UncheckSelectAll();
            fillingRecords = false;
        }

        /// <summary>
        /// The value of the first key the record has (newer key names first), without the
        /// spaces a CSV record keeps after its commas.
        /// </summary>
        private static string RecordValue(Dictionary<string, string> record, params string[] keys)
        {
            foreach (string key in keys)
            {
                string value;
                if (record.TryGetValue(key, out value))
                    return value.Trim();
            }
            return "";
        }

        /// <summary>
        /// Also raised while the form is disposed (the grid drops its rows), when nothing is shown.
        /// </summary>
        private void onRecordSelectionChanged(object sender, EventArgs e)
        {
            if (fillingRecords || Disposing || gridRecords.SelectedRows.Count == 0) return;
            int index = (int)gridRecords.SelectedRows[0].Tag;
            string file = (string)recordFiles[index];
            Dictionary<string, string> record = recordsParser.GetSelectDictinary(index);
            redrawPulse = () => ShowRecord(file, record);
            redrawPulse();
        }

        /// <summary>
        /// Shows a saved result: its values through the handler of its waveform type, its pass
        /// state, and its samples as RecordsParser reads them (in the current unit) from its day.
        /// </summary>
        private void ShowRecord(string file, Dictionary<string, string> record)
        {
            PulseTestResult testResult = PulseTestResult.ConvertResultTo(record);
            PulseGraphHandler handler = PulseGraphHandler.CreateHandler(testResult, testResult.Resistance);
            handler.ShowToGraph(receivedWaveformGraph, fromJSON: true);
            ShowPass(testResult.Pass);

            DateTime day = DateTime.ParseExact(Path.GetFileName(Path.GetDirectoryName(file)), "yyyyMMdd", CultureInfo.InvariantCulture);
            ArrayList dayFiles;
            PulseRecord[] pulseRecords;
            new RecordsParser().LoadRecords(day, day, out dayFiles, out pulseRecords);
            PulseRecord pulseRecord = pulseRecords[dayFiles.IndexOf(file)];
            receivedWaveformGraph.Clear();
            receivedWaveformGraph.AddPoints(0, pulseRecord.Voltage.Select(p => (double)p.Y).ToArray());
        }

        /// <summary>
        /// Opens the R&R analysis over the checked records of the date range.
        /// </summary>
        private void onAnalysisClick(object sender, EventArgs e)
        {
            gridRecords.EndEdit();
            var checkedFiles = new List<string>();
            foreach (DataGridViewRow row in gridRecords.Rows)
            {
                if ((bool)row.Cells[0].Value)
                    checkedFiles.Add((string)recordFiles[(int)row.Tag]);
            }
            if (checkedFiles.Count == 0)
            {
                Program.ShowMessageBox(this, "Check the results to analyse in the list first.", "R&R Analysis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ArrayList files;
            PulseRecord[] pulseRecords;
            new RecordsParser().LoadRecords(dateFrom.Value.Date, dateTo.Value.Date, out files, out pulseRecords);
            var analysed = new List<PulseRecord>();
            for (int i = 0; i < files.Count; i++)
            {
                if (checkedFiles.Contains((string)files[i]))
                    analysed.Add(pulseRecords[i]);
            }
            new WaveformReproducibilityAnalysisForm(analysed.ToArray()).Show(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            CheckTempTimerEnabled = false;
            DFS400.StopTest(DeviceHandle);
            DFS400.Free(DeviceHandle);
            base.OnFormClosed(e);
        }
    }
}
