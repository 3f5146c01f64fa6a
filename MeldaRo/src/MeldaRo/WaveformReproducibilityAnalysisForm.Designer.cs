namespace MeldaRo
{
    partial class WaveformReproducibilityAnalysisForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaveformReproducibilityAnalysisForm));
            this.panelTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.graphJoule = new MivoZa.JouleAnalysisGraph();
            this.graphWaveform = new MivoZa.WaveformReproducibilityGraph();
            this.panelTableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTableLayout
            // 
            this.panelTableLayout.ColumnCount = 1;
            this.panelTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panelTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panelTableLayout.Controls.Add(this.graphJoule, 0, 1);
            this.panelTableLayout.Controls.Add(this.graphWaveform, 0, 0);
            this.panelTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTableLayout.Location = new System.Drawing.Point(0, 0);
            this.panelTableLayout.Name = "panelTableLayout";
            this.panelTableLayout.RowCount = 2;
            this.panelTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panelTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panelTableLayout.Size = new System.Drawing.Size(800, 450);
            this.panelTableLayout.TabIndex = 0;
            // 
            // graphJoule
            // 
            this.graphJoule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphJoule.IsEnableVPan = false;
            this.graphJoule.IsMouseDownEventProcessed = false;
            this.graphJoule.IsMouseMoveEventProcessed = false;
            this.graphJoule.IsMouseUpEventProcessed = false;
            this.graphJoule.Location = new System.Drawing.Point(3, 228);
            this.graphJoule.Name = "graphJoule";
            this.graphJoule.PointValueFormat = "0.000";
            this.graphJoule.ScrollGrace = 0D;
            this.graphJoule.ScrollMaxX = 0D;
            this.graphJoule.ScrollMaxY = 0D;
            this.graphJoule.ScrollMaxY2 = 0D;
            this.graphJoule.ScrollMinX = 0D;
            this.graphJoule.ScrollMinY = 0D;
            this.graphJoule.ScrollMinY2 = 0D;
            this.graphJoule.SelectedColor = System.Drawing.Color.Red;
            this.graphJoule.Size = new System.Drawing.Size(794, 219);
            this.graphJoule.TabIndex = 0;
            this.graphJoule.TextSize = 12;
            this.graphJoule.XAxisDecimalPoint = 0;
            this.graphJoule.XCursorEnabled = false;
            this.graphJoule.XCursorLeftTopY = 0;
            this.graphJoule.YAxisDecimalPoint = 0;
            this.graphJoule.YCursorEnabled = true;
            this.graphJoule.YOnlyOneCursor = true;
            // 
            // graphWaveform
            // 
            this.graphWaveform.AnchorVisible = true;
            this.graphWaveform.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphWaveform.IsAnchorEnabled = false;
            this.graphWaveform.IsEnableVPan = false;
            this.graphWaveform.IsEnableWheelZoom = false;
            this.graphWaveform.IsMouseDownEventProcessed = false;
            this.graphWaveform.IsMouseMoveEventProcessed = false;
            this.graphWaveform.IsMouseUpEventProcessed = false;
            this.graphWaveform.Location = new System.Drawing.Point(3, 3);
            this.graphWaveform.Name = "graphWaveform";
            this.graphWaveform.PointValueFormat = "0.00";
            this.graphWaveform.ScrollGrace = 0D;
            this.graphWaveform.ScrollMaxX = 0D;
            this.graphWaveform.ScrollMaxY = 0D;
            this.graphWaveform.ScrollMaxY2 = 0D;
            this.graphWaveform.ScrollMinX = 0D;
            this.graphWaveform.ScrollMinY = 0D;
            this.graphWaveform.ScrollMinY2 = 0D;
            this.graphWaveform.Size = new System.Drawing.Size(794, 219);
            this.graphWaveform.TabIndex = 1;
            this.graphWaveform.TextSize = 9;
            this.graphWaveform.XAxisDecimalPoint = 3;
            this.graphWaveform.XCursorEnabled = true;
            this.graphWaveform.XCursorLeftTopY = 25;
            this.graphWaveform.YAxisDecimalPoint = 3;
            this.graphWaveform.YCursorEnabled = true;
            this.graphWaveform.YOnlyOneCursor = false;
            // 
            // WaveformReproducibilityAnalysisForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panelTableLayout);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WaveformReproducibilityAnalysisForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "R & R Analysis";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.onFormClosed);
            this.Load += new System.EventHandler(this.onFormLoad);
            this.ClientSizeChanged += new System.EventHandler(this.onClientSizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            this.Move += new System.EventHandler(this.onFormMove);
            this.panelTableLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel panelTableLayout;
        private MivoZa.JouleAnalysisGraph graphJoule;
        private MivoZa.WaveformReproducibilityGraph graphWaveform;
    }
}
