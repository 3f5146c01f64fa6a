/*
 * Presents a settings dialog with a tree of pages on the left, the selected page in the right-hand
 * panel, and OK and Cancel at the bottom. The constructor builds the four pages once: an adult and
 * a child PassCriteria page, a LanguageOptions page and a FileNamingOptions page. Selecting a tree
 * node swaps which page sits in the panel, so edits survive switching between pages. OK copies
 * every resistance row of both pass pages into the shared PassRange and saves it to JSON, while
 * Cancel closes without writing to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MivoZa;

namespace MeldaRo
{
	public class Options : Form
	{
		PassCriteria passCriteriaAdult;
		PassCriteria passCriteriaChild;
		PassRange passRange;
		/// <summary>
		/// Passed as the upper value limit to both pass pages when they are built; a later change
		/// does not reach those pages.
		/// </summary>
		public int maxValueJoule = 600;

		LanguageOptions language;
		FileNamingOptions naming;

		/// <summary>
		/// Read once from MainForm's resistance values, so both pass pages and the loop in
		/// onOKClick cover the same number of rows.
		/// </summary>
		int resistanceLength;

		private IContainer components;
		private TreeView treeViewOptions;
		private Panel panelOptionsMain;
		private Panel panel1;
		private Button btnCancel;
		private Button btnOK;
		private Panel panel2;

		public Options(PassRange passRange)
		{
			InitializeComponent();

			FormControlEx.ControlEx.UpdateFormIcon(this);
			treeViewOptions.BeginUpdate();
			// The order of these nodes matters, because onLanguageChanged renames them by
			// position: plugin, language and pass at 0 to 2, with adult and child under pass.
			treeViewOptions.Nodes.Add(MultiLangHandler.Instance.GetText("OptionsPlugin"));
			treeViewOptions.Nodes.Add(MultiLangHandler.Instance.GetText("OptionsLanguage"));
			treeViewOptions.Nodes.Add(MultiLangHandler.Instance.GetText("OptionsPass"));
			treeViewOptions.Nodes[2].Nodes.Add(MultiLangHandler.Instance.GetText("OptionsPassAdult"));
			treeViewOptions.Nodes[2].Nodes.Add(MultiLangHandler.Instance.GetText("OptionPassChild"));
			treeViewOptions.EndUpdate();

			treeViewOptions.ExpandAll();

			this.passRange = passRange;

			resistanceLength = MainForm.Instance.resistanceValue.Length;
			passCriteriaAdult = new PassCriteria(EnergyMeasurementRange.Adult, maxValueJoule, resistanceLength, passRange);
			passCriteriaChild = new PassCriteria(EnergyMeasurementRange.Child, maxValueJoule, resistanceLength, passRange);

			language = new LanguageOptions();
			language.languageChange += new LanguageOptions.LanguageChangeHandler(onLanguageChanged);

			naming = new FileNamingOptions();
		}

		/// <summary>
		/// Recurses only into Panels. Any other control gets the text keyed "Options" plus its
		/// Name, such as "OptionsbtnOK", and keeps its old text when that lookup is null or empty.
		/// </summary>
		public void UpdateCtrlLanguage(Control ctrl)
		{
			for (int i = 0; i < ctrl.Controls.Count; i++)
			{
				if (ctrl.Controls[i] is Panel)
					UpdateCtrlLanguage(ctrl.Controls[i]);
				else
				{
					string temp = MultiLangHandler.Instance.GetText("Options" + ctrl.Controls[i].Name);
					if (!String.IsNullOrEmpty(temp))
						ctrl.Controls[i].Text = temp;
				}
			}
		}

		private void onLanguageChanged(object sender, EventArgs e)
		{
			for (int i = 0; i < treeViewOptions.Nodes.Count; i++)
			{
				TreeNode node = treeViewOptions.Nodes[i];
				switch (i)
				{
					case 0:
						node.Text = MultiLangHandler.Instance.GetText("OptionsPlugin");
						break;
					case 1:
						node.Text = MultiLangHandler.Instance.GetText("OptionsLanguage");
						break;
					case 2:
						node.Text = MultiLangHandler.Instance.GetText("OptionsPass");

						for (int j = 0; j < node.Nodes.Count; j++)
						{
							TreeNode child = node.Nodes[j];
							if (j == 0)
								child.Text = MultiLangHandler.Instance.GetText("OptionsPassAdult");
							else if (j == 1)
								child.Text = MultiLangHandler.Instance.GetText("OptionPassChild");
						}
						break;
				}
			}
		}

		private void onTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			// Nodes are matched by their current translated text, which is why onLanguageChanged
			// must rename them; the pass node itself opens the adult page.
			if (e.Node.Text == MultiLangHandler.Instance.GetText("OptionsPass") ||
				e.Node.Text == MultiLangHandler.Instance.GetText("OptionsPassAdult"))
			{
				// Clearing detaches the shown page without disposing it, so its edits are kept for
				// later.
				panelOptionsMain.Controls.Clear();
				panelOptionsMain.Controls.Add(passCriteriaAdult);
				passCriteriaAdult.UpdateText();
			}
			else if (e.Node.Text == MultiLangHandler.Instance.GetText("OptionPassChild"))
			{
				panelOptionsMain.Controls.Clear();
				panelOptionsMain.Controls.Add(passCriteriaChild);
				passCriteriaChild.UpdateText();
			}
			else if (e.Node.Text == MultiLangHandler.Instance.GetText("OptionsLanguage"))
			{
				panelOptionsMain.Controls.Clear();
				panelOptionsMain.Controls.Add(language);
			}
			else if (e.Node.Text == MultiLangHandler.Instance.GetText("OptionsPlugin"))
			{
				panelOptionsMain.Controls.Clear();
				panelOptionsMain.Controls.Add(naming);
				naming.UpdateText();
			}
		}

		private void onCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void onOKClick(object sender, EventArgs e)
		{
			for (int i = 0; i < resistanceLength; i++)
            {
				// Each page works out max and min from the row's base and percent, and these are
				// stored alongside the base and percent.
				passRange.SetRange(i, EnergyMeasurementRange.Adult, passCriteriaAdult.GetMax(i), passCriteriaAdult.GetMin(i),
					passCriteriaAdult.GetBase(i), passCriteriaAdult.GetPercent(i));
				passRange.SetRange(i, EnergyMeasurementRange.Child, passCriteriaChild.GetMax(i), passCriteriaChild.GetMin(i), 
					passCriteriaChild.GetBase(i), passCriteriaChild.GetPercent(i));
			}

			// Saved once, after all rows of both ranges are set.
			passRange.SavetoJSON();

			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				// Only the page shown in the panel is a control of the form; the others go here.
				foreach (Control page in new Control[] { passCriteriaAdult, passCriteriaChild, language, naming })
					page.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
			this.treeViewOptions = new System.Windows.Forms.TreeView();
			this.panelOptionsMain = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewOptions
			// 
			this.treeViewOptions.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeViewOptions.Location = new System.Drawing.Point(0, 0);
			this.treeViewOptions.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.treeViewOptions.Name = "treeViewOptions";
			this.treeViewOptions.ShowRootLines = false;
			this.treeViewOptions.Size = new System.Drawing.Size(248, 450);
			this.treeViewOptions.TabIndex = 0;
			this.treeViewOptions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.onTreeViewAfterSelect);
			// 
			// panelOptionsMain
			// 
			this.panelOptionsMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelOptionsMain.Location = new System.Drawing.Point(248, 0);
			this.panelOptionsMain.Margin = new System.Windows.Forms.Padding(0);
			this.panelOptionsMain.Name = "panelOptionsMain";
			this.panelOptionsMain.Size = new System.Drawing.Size(463, 450);
			this.panelOptionsMain.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 450);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(711, 46);
			this.panel1.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(108, 11);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.onCancelClick);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(12, 11);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.onOKClick);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(511, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(200, 46);
			this.panel2.TabIndex = 2;
			// 
			// Options
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(711, 496);
			this.Controls.Add(this.panelOptionsMain);
			this.Controls.Add(this.treeViewOptions);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MinimumSize = new System.Drawing.Size(727, 535);
			this.Name = "Options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
