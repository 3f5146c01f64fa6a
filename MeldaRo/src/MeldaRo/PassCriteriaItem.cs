using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeldaRo
{
	/// <summary>
	/// The pass criterion of one load resistance: a base energy in joules and a percent either
	/// side of it, with the Max/Min they give shown beside them.
	/// </summary>
	public partial class PassCriteriaItem : UserControl
	{
		public delegate void NumValueChangeHandler(object sender, EventArgs e);
		public delegate void NumPercentChangeHandler(object sender, EventArgs e);

		public event NumValueChangeHandler numValueChange;
		public event NumPercentChangeHandler numPercentChange;

		public PassCriteriaItem()
		{
			InitializeComponent();
			UpdateRange();
		}

		public void SetMaxValue(int maxValue)
		{
			numValue.Maximum = maxValue;
		}

		public void SetDefaultRangeBGColoer(Color color)
		{
			labelRange.BackColor = color;
		}

		public void SetResistanceValue(string resistance)
		{
			labelResistance.Text = resistance + " Ω";
		}

		public void SetValue(int value)
		{
			numValue.Value = value;
		}

		public int GetValue()
		{
			return (int)numValue.Value;
		}

		public void SetPercent(int percent)
		{
			numPercent.Value = percent;
		}

		public int GetPercent()
		{
			return (int)numPercent.Value;
		}

		/// <summary>
		/// Rounded down, so the range never reaches beyond value + percent.
		/// </summary>
		public int CalculateMax(int value, int percent)
		{
			return (int)Math.Floor(value * (100 + percent) / 100.0);
		}

		/// <summary>
		/// Rounded up, so the range never reaches below value - percent.
		/// </summary>
		public int CalculateMin(int value, int percent)
		{
			return (int)Math.Ceiling(value * (100 - percent) / 100.0);
		}

		private void UpdateRange()
		{
			labelRange.Text = string.Format("Max {0} J / Min {1} J", CalculateMax(GetValue(), GetPercent()), CalculateMin(GetValue(), GetPercent()));
		}

		private void onValueChanged(object sender, EventArgs e)
		{
			UpdateRange();
			if (numValueChange != null)
				numValueChange(this, e);
		}

		private void onPercentChanged(object sender, EventArgs e)
		{
			UpdateRange();
			if (numPercentChange != null)
				numPercentChange(this, e);
		}
	}
}
