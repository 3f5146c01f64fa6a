namespace MeldaRo
{
	partial class PassCriteriaItem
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.labelResistance = new System.Windows.Forms.Label();
			this.numValue = new System.Windows.Forms.NumericUpDown();
			this.labelJoule = new System.Windows.Forms.Label();
			this.labelPlusMinus = new System.Windows.Forms.Label();
			this.numPercent = new System.Windows.Forms.NumericUpDown();
			this.labelPercent = new System.Windows.Forms.Label();
			this.labelRange = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numPercent)).BeginInit();
			this.SuspendLayout();
			// 
			// labelResistance
			// 
			this.labelResistance.Location = new System.Drawing.Point(3, 7);
			this.labelResistance.Name = "labelResistance";
			this.labelResistance.Size = new System.Drawing.Size(55, 15);
			this.labelResistance.TabIndex = 0;
			this.labelResistance.Text = "50 Ω";
			this.labelResistance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numValue
			// 
			this.numValue.Location = new System.Drawing.Point(64, 4);
			this.numValue.Maximum = new decimal(new int[] { 600, 0, 0, 0 });
			this.numValue.Name = "numValue";
			this.numValue.Size = new System.Drawing.Size(60, 23);
			this.numValue.TabIndex = 1;
			this.numValue.ValueChanged += new System.EventHandler(this.onValueChanged);
			// 
			// labelJoule
			// 
			this.labelJoule.AutoSize = true;
			this.labelJoule.Location = new System.Drawing.Point(127, 7);
			this.labelJoule.Name = "labelJoule";
			this.labelJoule.Size = new System.Drawing.Size(12, 15);
			this.labelJoule.TabIndex = 2;
			this.labelJoule.Text = "J";
			// 
			// labelPlusMinus
			// 
			this.labelPlusMinus.AutoSize = true;
			this.labelPlusMinus.Location = new System.Drawing.Point(148, 7);
			this.labelPlusMinus.Name = "labelPlusMinus";
			this.labelPlusMinus.Size = new System.Drawing.Size(15, 15);
			this.labelPlusMinus.TabIndex = 3;
			this.labelPlusMinus.Text = "±";
			// 
			// numPercent
			// 
			this.numPercent.Location = new System.Drawing.Point(166, 4);
			this.numPercent.Name = "numPercent";
			this.numPercent.Size = new System.Drawing.Size(50, 23);
			this.numPercent.TabIndex = 4;
			this.numPercent.ValueChanged += new System.EventHandler(this.onPercentChanged);
			// 
			// labelPercent
			// 
			this.labelPercent.AutoSize = true;
			this.labelPercent.Location = new System.Drawing.Point(219, 7);
			this.labelPercent.Name = "labelPercent";
			this.labelPercent.Size = new System.Drawing.Size(17, 15);
			this.labelPercent.TabIndex = 5;
			this.labelPercent.Text = "%";
			// 
			// labelRange
			// 
			this.labelRange.ForeColor = System.Drawing.Color.White;
			this.labelRange.Location = new System.Drawing.Point(245, 4);
			this.labelRange.Name = "labelRange";
			this.labelRange.Size = new System.Drawing.Size(180, 23);
			this.labelRange.TabIndex = 6;
			this.labelRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PassCriteriaItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelResistance);
			this.Controls.Add(this.numValue);
			this.Controls.Add(this.labelJoule);
			this.Controls.Add(this.labelPlusMinus);
			this.Controls.Add(this.numPercent);
			this.Controls.Add(this.labelPercent);
			this.Controls.Add(this.labelRange);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "PassCriteriaItem";
			this.Size = new System.Drawing.Size(430, 31);
			((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numPercent)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label labelResistance;
		private System.Windows.Forms.NumericUpDown numValue;
		private System.Windows.Forms.Label labelJoule;
		private System.Windows.Forms.Label labelPlusMinus;
		private System.Windows.Forms.NumericUpDown numPercent;
		private System.Windows.Forms.Label labelPercent;
		private System.Windows.Forms.Label labelRange;
	}
}
