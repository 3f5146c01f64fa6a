using System;
using System.IO;
using System.Windows.Forms;

namespace MivoZa
{
    /// <summary>
    /// Shows a help page shipped beside the program; path is relative to the program folder.
    /// </summary>
    public partial class HtmlHelpForm : Form
    {
        public HtmlHelpForm(string title, string path)
        {
            InitializeComponent();
            FormControlEx.ControlEx.UpdateFormIcon(this);
            Text = title;
            webBrowser.Url = new Uri(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), path));
        }
    }
}
