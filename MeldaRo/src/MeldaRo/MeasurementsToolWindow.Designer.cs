namespace MeldaRo
{
    partial class MeasurementsToolWindow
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
            this.listMeasurements = new System.Windows.Forms.ListView();
            this.columnKeyword = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listMeasurements
            // 
            this.listMeasurements.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnKeyword,
            this.columnValue});
            this.listMeasurements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listMeasurements.FullRowSelect = true;
            this.listMeasurements.GridLines = true;
            this.listMeasurements.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listMeasurements.Location = new System.Drawing.Point(0, 0);
            this.listMeasurements.Name = "listMeasurements";
            this.listMeasurements.Size = new System.Drawing.Size(264, 401);
            this.listMeasurements.TabIndex = 0;
            this.listMeasurements.View = System.Windows.Forms.View.Details;
            // 
            // columnKeyword
            // 
            this.columnKeyword.Text = "Measurement";
            this.columnKeyword.Width = 140;
            // 
            // columnValue
            // 
            this.columnValue.Text = "Value";
            this.columnValue.Width = 110;
            // 
            // MeasurementsToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 401);
            this.Controls.Add(this.listMeasurements);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "MeasurementsToolWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Measurements";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listMeasurements;
        private System.Windows.Forms.ColumnHeader columnKeyword;
        private System.Windows.Forms.ColumnHeader columnValue;
    }
}
