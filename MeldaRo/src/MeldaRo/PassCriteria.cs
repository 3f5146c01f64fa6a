/*
 * Edits the pass limits of one energy range, adult or child, with one PassCriteriaItem row per
 * resistance value stacked under a sync check box. Each row starts from the base and percent
 * stored in PassRange for its resistance index and this range. The Get methods read the rows back
 * and compute max and min from base and percent. While sync is on, every row other than row 1 is
 * disabled and, after a value or percent change, is set to row 1's base and percent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MeldaRo
{
	public class PassCriteria : UserControl
	{
		PassCriteriaItem[] passCriteriaItem;
		int mode;
		int resistanceLength;

		bool sync;

		private IContainer components;
		private CheckBox checkBoxSync;

		public PassCriteria(EnergyMeasurementRange mode, int maxValue, int resistanceLength, PassRange passRange)
		{
			InitializeComponent();

			// Used as the index into each data entry's Mode array, so passRange.data needs at
			// least resistanceLength entries.
			this.mode = (int)mode;
			this.resistanceLength = resistanceLength;

			passCriteriaItem = new PassCriteriaItem[resistanceLength];
			checkBoxSync.Location = new System.Drawing.Point(13, 6);

			for (int i = 0; i < resistanceLength; i++)
			{
				passCriteriaItem[i] = new PassCriteriaItem();
				passCriteriaItem[i].SetMaxValue(maxValue);
				passCriteriaItem[i].SetDefaultRangeBGColoer(MainForm.Instance.focusColor);
				passCriteriaItem[i].SetResistanceValue(MainForm.Instance.resistanceValue[i].ToString());

				passCriteriaItem[i].SetValue(passRange.data[i].Mode[this.mode].Bass);
				passCriteriaItem[i].SetPercent(passRange.data[i].Mode[this.mode].Percent);

				passCriteriaItem[i].numValueChange += new PassCriteriaItem.NumValueChangeHandler(ItemControlValueChange);
				passCriteriaItem[i].numPercentChange += new PassCriteriaItem.NumPercentChangeHandler(ItemControlPercentChange);

				Controls.Add(passCriteriaItem[i]);
				// The check box is Controls[0], so row i is Controls[i + 1]. The first row sits 15
				// pixels below the check box, and each later row sits its height plus 8 below the
				// previous row's top. For a check box bottom of 30 and rows 50 high, rows start at
				// y = 45, then 103.
				if (i == 0)
				{
					Controls[i + 1].Location = new System.Drawing.Point(5, checkBoxSync.Bottom + passCriteriaItem[i].Height * i + 15);
				}
				else
				{
					Controls[i + 1].Location = new System.Drawing.Point(5, passCriteriaItem[i - 1].Location.Y + 8 + passCriteriaItem[i].Height);
				}
			}

			// Outside the DFS400 series, the check box and every row except row 1 are disabled.
			if(MainForm.Instance.modelSeries != ModelSeries.DFS400)
            {
				checkBoxSync.Enabled = false;
				this.passCriteriaItem[0].Enabled = false;

				for (int i = 2; i < resistanceLength; i++)
					this.passCriteriaItem[i].Enabled = false;
			}
		}

		public void UpdateText()
		{
			checkBoxSync.Text = MivoZa.MultiLangHandler.Instance.GetText("OptionsPassSync");
		}

		public int GetBase(int index)
		{
			return passCriteriaItem[index].GetValue();
		}

		public int GetPercent(int index)
		{
			return passCriteriaItem[index].GetPercent();
		}

		public int GetMax(int index) 
		{
			return passCriteriaItem[index].CalculateMax(passCriteriaItem[index].GetValue(), passCriteriaItem[index].GetPercent());
		}

		public int GetMin(int index) 
		{
			return passCriteriaItem[index].CalculateMin(passCriteriaItem[index].GetValue(), passCriteriaItem[index].GetPercent());
		}

		private void SyncModeChange()
        {
			passCriteriaItem[0].SetValue(passCriteriaItem[1].GetValue());
			passCriteriaItem[0].SetPercent(passCriteriaItem[1].GetPercent());

			for (int i = 2; i < resistanceLength; i++)
			{
				passCriteriaItem[i].SetValue(passCriteriaItem[1].GetValue());
				passCriteriaItem[i].SetPercent(passCriteriaItem[1].GetPercent());
			}
		}

		private void ItemControlValueChange(object sender, EventArgs e)
        {
			if (sync)
				SyncModeChange();
		}

		private void ItemControlPercentChange(object sender, EventArgs e)
		{
			if (sync)
				SyncModeChange();
		}

		private void onSyncCheckedChanged(object sender, EventArgs e)
		{
			// Turning sync on only locks the other rows; they take row 1's values at the next
			// value or percent change.
			sync = checkBoxSync.Checked;

			passCriteriaItem[0].Enabled = !sync;
			for (int i = 2; i < resistanceLength; i++)
				passCriteriaItem[i].Enabled = !sync;
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PassCriteria));
			this.checkBoxSync = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// checkBoxSync
			// 
			resources.ApplyResources(this.checkBoxSync, "checkBoxSync");
			this.checkBoxSync.Name = "checkBoxSync";
			this.checkBoxSync.UseVisualStyleBackColor = true;
			this.checkBoxSync.CheckedChanged += new System.EventHandler(this.onSyncCheckedChanged);
			// 
			// PassCriteria
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBoxSync);
			this.Name = "PassCriteria";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
