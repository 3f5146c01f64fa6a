using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelbeNor;

namespace MeldaRo
{
    /// <summary>
    /// Adds or edits one custom ECG waveform: its name, and its samples read from a MivoZa format
    /// file between a start and an end time, fitted to the device's voltage range and previewed.
    /// </summary>
    public partial class ECGWaveformEditorAddForm : Form
    {
        private uint sampleRate;
        private double[] waveformData;
        private bool fillingChannels;

        /// <summary>
        /// The waveform entered, set when the dialog closes with OK; always a new object.
        /// </summary>
        public ECGWaveform ECGWaveform { get; private set; }

        public ECGWaveformEditorAddForm()
        {
            InitializeComponent();
            FormControlEx.ControlEx.UpdateFormIcon(this);
        }

        /// <summary>
        /// Edits a copy of waveform: its samples are kept unless another file is read.
        /// </summary>
        public ECGWaveformEditorAddForm(ECGWaveform waveform) : this()
        {
            Text = "Edit ECG Waveform";
            textName.Text = waveform.Name;
            ShowWaveform(waveform.SampleRate, waveform.Data);
        }

        private void ShowWaveform(uint rate, double[] data)
        {
            sampleRate = rate;
            waveformData = data;
            ecgWaveformGraph.Clear();
            if (null == data)
            {
                labelInfo.Text = "No waveform data.";
                return;
            }
            ecgWaveformGraph.UpdateGraph(rate, data);
            labelInfo.Text = String.Format("Sample rate: {0} Hz, {1} samples ({2:0.###} s)", rate, data.Length, (double)data.Length / rate);
        }

        /// <summary>
        /// Reads the chosen channel of the file between the start and end times (end 0 reads to
        /// the end of the file) and fits the samples to the device's output voltage range.
        /// </summary>
        private void ReadWaveformFile()
        {
            if (fillingChannels || textFile.Text.Length == 0) return;

            if (comboChannel.SelectedIndex != -1) ECGRaw.ConfigSignalChannel(comboChannel.Text);
            uint rate;
            double[] data = ECGRaw.GetWaveformRawData(RawFormat.MivoZa, textFile.Text, (double)numStart.Value, (double)numEnd.Value, out rate);
            if (null == data || data.Length == 0)
            {
                ShowWaveform(0, null);
                labelInfo.Text = "The file has no samples in this time range, or is not in MivoZa format.";
                return;
            }
            DFS400.VariableECGWaveformFitVoltageRange(MainForm.Instance.DeviceHandle, data, data.Length);
            ShowWaveform(rate, data);
        }

        /// <summary>
        /// The channel names are the header line's columns after Time.
        /// </summary>
        private void onFileTextChanged(object sender, EventArgs e)
        {
            fillingChannels = true;
            comboChannel.Items.Clear();
            if (File.Exists(textFile.Text))
            {
                string header = File.ReadLines(textFile.Text).FirstOrDefault();
                if (null != header) comboChannel.Items.AddRange(header.Split(',').Skip(1).Select(s => s.Trim()).ToArray());
            }
            if (comboChannel.Items.Count != 0) comboChannel.SelectedIndex = 0;
            fillingChannels = false;
            ReadWaveformFile();
        }

        private void onBrowseClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "MivoZa format (*.csv;*.txt)|*.csv;*.txt|All files (*.*)|*.*";
                if (DialogResult.OK == dlg.ShowDialog(this)) textFile.Text = dlg.FileName;
            }
        }

        private void onReadSettingChanged(object sender, EventArgs e)
        {
            ReadWaveformFile();
        }

        private void onOKClick(object sender, EventArgs e)
        {
            if (textName.Text.Trim().Length == 0)
            {
                Program.ShowMessageBox(this, "Please enter a name for the waveform.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (null == waveformData)
            {
                Program.ShowMessageBox(this, "Please choose a waveform file.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ECGWaveform = new ECGWaveform(textName.Text.Trim(), sampleRate, waveformData);
            DialogResult = DialogResult.OK;
        }
    }
}
