namespace MeldaRo
{
    partial class ECGWaveformEditorAddForm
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
            this.panelInput = new System.Windows.Forms.Panel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.labelName = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            this.labelFile = new System.Windows.Forms.Label();
            this.textFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.labelChannel = new System.Windows.Forms.Label();
            this.comboChannel = new System.Windows.Forms.ComboBox();
            this.labelStart = new System.Windows.Forms.Label();
            this.numStart = new System.Windows.Forms.NumericUpDown();
            this.labelEnd = new System.Windows.Forms.Label();
            this.numEnd = new System.Windows.Forms.NumericUpDown();
            this.labelInfo = new System.Windows.Forms.Label();
            this.ecgWaveformGraph = new MeldaRo.ECGWaveformGraph();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEnd)).BeginInit();
            this.panelInput.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelInput
            // 
            this.panelInput.Controls.Add(this.labelName);
            this.panelInput.Controls.Add(this.textName);
            this.panelInput.Controls.Add(this.labelFile);
            this.panelInput.Controls.Add(this.textFile);
            this.panelInput.Controls.Add(this.btnBrowse);
            this.panelInput.Controls.Add(this.labelChannel);
            this.panelInput.Controls.Add(this.comboChannel);
            this.panelInput.Controls.Add(this.labelStart);
            this.panelInput.Controls.Add(this.numStart);
            this.panelInput.Controls.Add(this.labelEnd);
            this.panelInput.Controls.Add(this.numEnd);
            this.panelInput.Controls.Add(this.labelInfo);
            this.panelInput.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInput.Location = new System.Drawing.Point(12, 0);
            this.panelInput.Name = "panelInput";
            this.panelInput.Size = new System.Drawing.Size(616, 120);
            this.panelInput.TabIndex = 0;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnOK);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(12, 376);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(616, 44);
            this.panelButtons.TabIndex = 2;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(0, 15);
            this.labelName.Name = "labelName";
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(78, 12);
            this.textName.MaxLength = 63;
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(300, 22);
            this.textName.TabIndex = 1;
            // 
            // labelFile
            // 
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(0, 43);
            this.labelFile.Name = "labelFile";
            this.labelFile.TabIndex = 2;
            this.labelFile.Text = "File:";
            // 
            // textFile
            // 
            this.textFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textFile.Location = new System.Drawing.Point(78, 40);
            this.textFile.Name = "textFile";
            this.textFile.ReadOnly = true;
            this.textFile.Size = new System.Drawing.Size(456, 22);
            this.textFile.TabIndex = 3;
            this.textFile.TextChanged += new System.EventHandler(this.onFileTextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(540, 38);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(76, 26);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.onBrowseClick);
            // 
            // labelChannel
            // 
            this.labelChannel.AutoSize = true;
            this.labelChannel.Location = new System.Drawing.Point(0, 71);
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.TabIndex = 5;
            this.labelChannel.Text = "Channel:";
            // 
            // comboChannel
            // 
            this.comboChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboChannel.Location = new System.Drawing.Point(78, 68);
            this.comboChannel.Name = "comboChannel";
            this.comboChannel.Size = new System.Drawing.Size(160, 22);
            this.comboChannel.TabIndex = 6;
            this.comboChannel.SelectedIndexChanged += new System.EventHandler(this.onReadSettingChanged);
            // 
            // labelStart
            // 
            this.labelStart.AutoSize = true;
            this.labelStart.Location = new System.Drawing.Point(258, 71);
            this.labelStart.Name = "labelStart";
            this.labelStart.TabIndex = 7;
            this.labelStart.Text = "Start (s):";
            // 
            // numStart
            // 
            this.numStart.DecimalPlaces = 3;
            this.numStart.Location = new System.Drawing.Point(324, 68);
            this.numStart.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numStart.Name = "numStart";
            this.numStart.Size = new System.Drawing.Size(90, 22);
            this.numStart.TabIndex = 8;
            this.numStart.ValueChanged += new System.EventHandler(this.onReadSettingChanged);
            // 
            // labelEnd
            // 
            this.labelEnd.AutoSize = true;
            this.labelEnd.Location = new System.Drawing.Point(424, 71);
            this.labelEnd.Name = "labelEnd";
            this.labelEnd.TabIndex = 9;
            this.labelEnd.Text = "End (s, 0 = end):";
            // 
            // numEnd
            // 
            this.numEnd.DecimalPlaces = 3;
            this.numEnd.Location = new System.Drawing.Point(526, 68);
            this.numEnd.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numEnd.Name = "numEnd";
            this.numEnd.Size = new System.Drawing.Size(90, 22);
            this.numEnd.TabIndex = 10;
            this.numEnd.ValueChanged += new System.EventHandler(this.onReadSettingChanged);
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(0, 100);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.TabIndex = 11;
            this.labelInfo.Text = "No waveform data.";
            // 
            // ecgWaveformGraph
            // 
            this.ecgWaveformGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecgWaveformGraph.Location = new System.Drawing.Point(12, 120);
            this.ecgWaveformGraph.Name = "ecgWaveformGraph";
            this.ecgWaveformGraph.Size = new System.Drawing.Size(616, 256);
            this.ecgWaveformGraph.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(460, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.onOKClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(541, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ECGWaveformEditorAddForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.Controls.Add(this.ecgWaveformGraph);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelInput);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "ECGWaveformEditorAddForm";
            this.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add ECG Waveform";
            ((System.ComponentModel.ISupportInitialize)(this.numStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEnd)).EndInit();
            this.panelInput.ResumeLayout(false);
            this.panelInput.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelInput;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textName;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.TextBox textFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label labelChannel;
        private System.Windows.Forms.ComboBox comboChannel;
        private System.Windows.Forms.Label labelStart;
        private System.Windows.Forms.NumericUpDown numStart;
        private System.Windows.Forms.Label labelEnd;
        private System.Windows.Forms.NumericUpDown numEnd;
        private System.Windows.Forms.Label labelInfo;
        private MeldaRo.ECGWaveformGraph ecgWaveformGraph;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
