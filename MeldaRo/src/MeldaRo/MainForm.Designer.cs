namespace MeldaRo
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTop = new System.Windows.Forms.Panel();
            this.btnStart = new MeldaRo.SpliteButton();
            this.menuPattern = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnStop = new MeldaRo.RoundButton();
            this.radioVoltage = new System.Windows.Forms.RadioButton();
            this.radioCurrent = new System.Windows.Forms.RadioButton();
            this.btnECGEditor = new System.Windows.Forms.Button();
            this.btnAnalysis = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.labelTemperature = new System.Windows.Forms.Label();
            this.labelPass = new System.Windows.Forms.Label();
            this.outputSignalGraph = new MeldaRo.OutputSignalGraph();
            this.panelRecords = new System.Windows.Forms.Panel();
            this.dateFrom = new System.Windows.Forms.DateTimePicker();
            this.dateTo = new System.Windows.Forms.DateTimePicker();
            this.gridRecords = new MeldaRo.CheckboxDataGridView();
            this.receivedWaveformGraph = new MeldaRo.ReceivedWaveformGraph();
            this.timerCheckTemp = new System.Windows.Forms.Timer(this.components);
            this.panelTop.SuspendLayout();
            this.panelRecords.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridRecords)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.btnStart);
            this.panelTop.Controls.Add(this.btnStop);
            this.panelTop.Controls.Add(this.radioVoltage);
            this.panelTop.Controls.Add(this.radioCurrent);
            this.panelTop.Controls.Add(this.btnECGEditor);
            this.panelTop.Controls.Add(this.btnAnalysis);
            this.panelTop.Controls.Add(this.btnOptions);
            this.panelTop.Controls.Add(this.labelStatus);
            this.panelTop.Controls.Add(this.labelTemperature);
            this.panelTop.Controls.Add(this.labelPass);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(1000, 44);
            this.panelTop.TabIndex = 0;
            // 
            // btnStart
            // 
            this.btnStart.AutoSize = false;
            this.btnStart.DropDown = this.menuPattern;
            this.btnStart.Location = new System.Drawing.Point(8, 8);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(150, 28);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start: NSR";
            this.btnStart.Click += new System.EventHandler(this.onStartClick);
            // 
            // menuPattern
            // 
            this.menuPattern.Name = "menuPattern";
            this.menuPattern.Size = new System.Drawing.Size(61, 4);
            this.menuPattern.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.onPatternClicked);
            // 
            // btnStop
            // 
            this.btnStop.BackColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.btnStop.ForeColor = System.Drawing.Color.White;
            this.btnStop.NormalBkColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.btnStop.HoverBkColor = System.Drawing.Color.FromArgb(224, 0, 0);
            this.btnStop.PressBkColor = System.Drawing.Color.FromArgb(128, 0, 0);
            this.btnStop.Location = new System.Drawing.Point(166, 8);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(80, 28);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.onStopClick);
            // 
            // radioVoltage
            // 
            this.radioVoltage.Checked = true;
            this.radioVoltage.Location = new System.Drawing.Point(256, 12);
            this.radioVoltage.Size = new System.Drawing.Size(72, 20);
            this.radioVoltage.Name = "radioVoltage";
            this.radioVoltage.TabIndex = 2;
            this.radioVoltage.Text = "Voltage";
            this.radioVoltage.CheckedChanged += new System.EventHandler(this.onDisplayChanged);
            // 
            // radioCurrent
            // 
            this.radioCurrent.Location = new System.Drawing.Point(330, 12);
            this.radioCurrent.Size = new System.Drawing.Size(72, 20);
            this.radioCurrent.Name = "radioCurrent";
            this.radioCurrent.TabIndex = 3;
            this.radioCurrent.Text = "Current";
            // 
            // btnECGEditor
            // 
            this.btnECGEditor.Location = new System.Drawing.Point(410, 8);
            this.btnECGEditor.Name = "btnECGEditor";
            this.btnECGEditor.Size = new System.Drawing.Size(140, 28);
            this.btnECGEditor.TabIndex = 4;
            this.btnECGEditor.Text = "ECG Waveform Editor";
            this.btnECGEditor.Click += new System.EventHandler(this.onECGEditorClick);
            // 
            // btnAnalysis
            // 
            this.btnAnalysis.Location = new System.Drawing.Point(556, 8);
            this.btnAnalysis.Name = "btnAnalysis";
            this.btnAnalysis.Size = new System.Drawing.Size(100, 28);
            this.btnAnalysis.TabIndex = 5;
            this.btnAnalysis.Text = "R&&R Analysis";
            this.btnAnalysis.Click += new System.EventHandler(this.onAnalysisClick);
            // 
            // btnOptions
            // 
            this.btnOptions.Location = new System.Drawing.Point(662, 8);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(80, 28);
            this.btnOptions.TabIndex = 6;
            this.btnOptions.Text = "Options";
            this.btnOptions.Click += new System.EventHandler(this.onOptionsClick);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatus.Location = new System.Drawing.Point(816, 6);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(176, 16);
            this.labelStatus.TabIndex = 7;
            this.labelStatus.Text = "Disconnected";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTemperature
            // 
            this.labelTemperature.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTemperature.ForeColor = System.Drawing.Color.Red;
            this.labelTemperature.Location = new System.Drawing.Point(816, 24);
            this.labelTemperature.Name = "labelTemperature";
            this.labelTemperature.Size = new System.Drawing.Size(176, 16);
            this.labelTemperature.TabIndex = 8;
            this.labelTemperature.Text = "Over temperature!";
            this.labelTemperature.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelTemperature.Visible = false;
            // 
            // labelPass
            // 
            this.labelPass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPass.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelPass.Location = new System.Drawing.Point(750, 12);
            this.labelPass.Name = "labelPass";
            this.labelPass.Size = new System.Drawing.Size(60, 20);
            this.labelPass.TabIndex = 9;
            this.labelPass.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // outputSignalGraph
            // 
            this.outputSignalGraph.Dock = System.Windows.Forms.DockStyle.Top;
            this.outputSignalGraph.Location = new System.Drawing.Point(0, 44);
            this.outputSignalGraph.Name = "outputSignalGraph";
            this.outputSignalGraph.Size = new System.Drawing.Size(1000, 110);
            this.outputSignalGraph.TabIndex = 1;
            // 
            // panelRecords
            // 
            this.panelRecords.Controls.Add(this.gridRecords);
            this.panelRecords.Controls.Add(this.dateFrom);
            this.panelRecords.Controls.Add(this.dateTo);
            this.panelRecords.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelRecords.Location = new System.Drawing.Point(0, 154);
            this.panelRecords.Name = "panelRecords";
            this.panelRecords.Size = new System.Drawing.Size(380, 546);
            this.panelRecords.TabIndex = 2;
            // 
            // dateFrom
            // 
            this.dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateFrom.Location = new System.Drawing.Point(8, 8);
            this.dateFrom.Name = "dateFrom";
            this.dateFrom.Size = new System.Drawing.Size(120, 22);
            this.dateFrom.TabIndex = 0;
            this.dateFrom.ValueChanged += new System.EventHandler(this.onDateRangeChanged);
            // 
            // dateTo
            // 
            this.dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTo.Location = new System.Drawing.Point(136, 8);
            this.dateTo.Name = "dateTo";
            this.dateTo.Size = new System.Drawing.Size(120, 22);
            this.dateTo.TabIndex = 1;
            this.dateTo.ValueChanged += new System.EventHandler(this.onDateRangeChanged);
            // 
            // gridRecords
            // 
            this.gridRecords.AllowUserToAddRows = false;
            this.gridRecords.AllowUserToDeleteRows = false;
            this.gridRecords.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRecords.Location = new System.Drawing.Point(8, 38);
            this.gridRecords.MultiSelect = false;
            this.gridRecords.Name = "gridRecords";
            this.gridRecords.RowHeadersVisible = false;
            this.gridRecords.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridRecords.Size = new System.Drawing.Size(364, 500);
            this.gridRecords.TabIndex = 2;
            this.gridRecords.SelectionChanged += new System.EventHandler(this.onRecordSelectionChanged);
            // 
            // receivedWaveformGraph
            // 
            this.receivedWaveformGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.receivedWaveformGraph.Location = new System.Drawing.Point(380, 154);
            this.receivedWaveformGraph.Name = "receivedWaveformGraph";
            this.receivedWaveformGraph.Size = new System.Drawing.Size(620, 546);
            this.receivedWaveformGraph.TabIndex = 3;
            // 
            // timerCheckTemp
            // 
            this.timerCheckTemp.Interval = 1000;
            this.timerCheckTemp.Tick += new System.EventHandler(this.onCheckTempTimer);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.receivedWaveformGraph);
            this.Controls.Add(this.panelRecords);
            this.Controls.Add(this.outputSignalGraph);
            this.Controls.Add(this.panelTop);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MeldaRo";
            this.Load += new System.EventHandler(this.onMainFormLoad);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelRecords.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridRecords)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelTop;
        private MeldaRo.SpliteButton btnStart;
        private System.Windows.Forms.ContextMenuStrip menuPattern;
        private MeldaRo.RoundButton btnStop;
        private System.Windows.Forms.RadioButton radioVoltage;
        private System.Windows.Forms.RadioButton radioCurrent;
        private System.Windows.Forms.Button btnECGEditor;
        private System.Windows.Forms.Button btnAnalysis;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelTemperature;
        private System.Windows.Forms.Label labelPass;
        private MeldaRo.OutputSignalGraph outputSignalGraph;
        private System.Windows.Forms.Panel panelRecords;
        private System.Windows.Forms.DateTimePicker dateFrom;
        private System.Windows.Forms.DateTimePicker dateTo;
        private MeldaRo.CheckboxDataGridView gridRecords;
        private MeldaRo.ReceivedWaveformGraph receivedWaveformGraph;
        private System.Windows.Forms.Timer timerCheckTemp;
    }
}
