/*
 * Shows a label and a drop-down list for choosing which plugin PluginHandler uses, with a default
 * entry at the top. UpdateText rebuilds the list from PluginHandler.Instance.Plugins and shows the
 * current SelectedPluginIndex. onSelectedIndexChanged writes the user's choice back: list item n
 * stands for plugin n - 1, and the default entry stands for -1. Choosing the barcode entry without
 * a barcode licence first opens ActivateLicenseForm, and any accepted non-default choice ends with
 * PluginHandler.Instance.FormLoad.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MivoZa;

namespace MeldaRo
{
	public class FileNamingOptions : UserControl
	{
		private IContainer components;
		private ComboBox comboBoxNamingResult;
		private Label label;
		// True while the list is rebuilt: the selections made then are no user choice.
		private bool rebuildingList;

		public FileNamingOptions()
		{
			InitializeComponent();

			// The list can only be changed while MainForm's testState is -1; any other value locks
			// the plugin choice.
			if (MainForm.Instance.testState != -1)
				comboBoxNamingResult.Enabled = false;
			else
				comboBoxNamingResult.Enabled = true;

			PluginHandler.Instance.FindFolderDllFileName();
			UpdateText();
		}

		public void UpdateText()
		{
			label.Text = MultiLangHandler.Instance.GetText("OptionsPlugin") + ":";
			// The label sizes itself to its text, so the list is moved to 5 pixels past the
			// label's right edge each time the text changes language.
			comboBoxNamingResult.Location = new Point(label.Right + 5, label.Top - 3);

			rebuildingList = true;
			comboBoxNamingResult.Items.Clear();
			comboBoxNamingResult.Items.Add(MultiLangHandler.Instance.GetText("OptionsPluginDefault"));
			// Setting SelectedIndex here only shows the selected plugin: onSelectedIndexChanged
			// ignores it, so no licence dialog opens and FormLoad does not run again.
			foreach(var each in PluginHandler.Instance.Plugins.Select((value, i) => new { value, i }))
            {
				if (each.value.Name == "BarcodeReader")
					comboBoxNamingResult.Items.Add(MultiLangHandler.Instance.GetText("OptionsBarcodeReader"));
				else if (each.value.Name == "Manual Key-in")
					comboBoxNamingResult.Items.Add(MultiLangHandler.Instance.GetText("OptionsKeyIn"));
				else
					comboBoxNamingResult.Items.Add(each.value.Name);
				// Item 0 is the default entry, so plugin i sits at item i + 1; with
				// SelectedPluginIndex 2, item 3 is selected.
				if (PluginHandler.Instance.SelectedPluginIndex == each.i)
					comboBoxNamingResult.SelectedIndex = each.i + 1;
			}
			rebuildingList = false;
			// The barcode plugin without barcode support shows the default entry, which sets
			// SelectedPluginIndex to -1 through onSelectedIndexChanged.
			if (PluginHandler.Instance.SelectedPluginIndex == -1 || (PluginHandler.Instance.Plugins[PluginHandler.Instance.SelectedPluginIndex].Name == "BarcodeReader" && !Licence.SupportBarcode))
				comboBoxNamingResult.SelectedIndex = 0;
		}

		private void onSelectedIndexChanged(object sender, EventArgs e)
		{
			if (rebuildingList)
				return;
			if (comboBoxNamingResult.SelectedItem.ToString() == MultiLangHandler.Instance.GetText("OptionsPluginDefault"))
			{
				PluginHandler.Instance.SelectedPluginIndex = -1;
			}
			else
			{
				if(!Licence.SupportBarcode && comboBoxNamingResult.SelectedItem.ToString() == MultiLangHandler.Instance.GetText("OptionsBarcodeReader"))
                {
					var form = new ActivateLicenseForm(false);
					form.TrialEnabled = false;

					if (form.ShowDialog() == DialogResult.Cancel)
					{
						// This selection re-enters the handler with the rebuild flag off, so the
						// default branch sets SelectedPluginIndex to -1.
						comboBoxNamingResult.SelectedIndex = 0;
						return;
					}
                }

				// Reverses the mapping used in UpdateText, so item 3 becomes plugin 2.
				PluginHandler.Instance.SelectedPluginIndex = comboBoxNamingResult.SelectedIndex - 1;
				PluginHandler.Instance.FormLoad();
			}
		}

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
			this.comboBoxNamingResult = new System.Windows.Forms.ComboBox();
			this.label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// comboBoxNamingResult
			// 
			this.comboBoxNamingResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxNamingResult.FormattingEnabled = true;
			this.comboBoxNamingResult.Location = new System.Drawing.Point(80, 4);
			this.comboBoxNamingResult.Name = "comboBoxNamingResult";
			this.comboBoxNamingResult.Size = new System.Drawing.Size(121, 20);
			this.comboBoxNamingResult.TabIndex = 0;
			this.comboBoxNamingResult.SelectedIndexChanged += new System.EventHandler(this.onSelectedIndexChanged);
			// 
			// label
			// 
			this.label.AutoSize = true;
			this.label.Location = new System.Drawing.Point(11, 7);
			this.label.Margin = new System.Windows.Forms.Padding(0);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(65, 12);
			this.label.TabIndex = 1;
			this.label.Text = "File Naming;";
			// 
			// FileNamingOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label);
			this.Controls.Add(this.comboBoxNamingResult);
			this.Name = "FileNamingOptions";
			this.Size = new System.Drawing.Size(244, 35);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

}
