/*
 * Lets the user pick the MultiLangHandler language from a combo box filled with its languages. A
 * pick sets the language, relabels this control, relabels the hosting Options form if there is
 * one, then raises languageChange.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MivoZa;

namespace MeldaRo
{
	/// <summary>
	/// Chooses the language of MultiLangHandler; languageChange tells the dialog to update its
	/// texts.
	/// </summary>
	public partial class LanguageOptions : UserControl
	{
		public delegate void LanguageChangeHandler(object sender, EventArgs e);

		public event LanguageChangeHandler languageChange;

		public LanguageOptions()
		{
			InitializeComponent();

			comboBoxLanguage.Items.AddRange(MultiLangHandler.Instance.Languages);
			comboBoxLanguage.SelectedItem = MultiLangHandler.Instance.Language;
			UpdateText();
			// Attached only after the initial selection, so setting SelectedItem above does not
			// count as a user change.
			comboBoxLanguage.SelectedIndexChanged += new EventHandler(onSelectedIndexChanged);
		}

		private void UpdateText()
		{
			label.Text = MultiLangHandler.Instance.GetText("OptionsLanguage") + ":";
			// Recomputed after each relabel: 5 pixels right of the label, 3 above its top.
			comboBoxLanguage.Location = new Point(label.Right + 5, label.Top - 3);
		}

		private void onSelectedIndexChanged(object sender, EventArgs e)
		{
			MultiLangHandler.Instance.Language = comboBoxLanguage.SelectedItem.ToString();
			UpdateText();
			Options options = FindForm() as Options;
			if (options != null)
				options.UpdateCtrlLanguage(options);
			if (languageChange != null)
				languageChange(this, e);
		}
	}
}
