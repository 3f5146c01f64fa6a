using System.Windows.Forms;

namespace MeldaRo
{
    /// <summary>
    /// A small window listing the feature points of one record, keyword beside value. Empty
    /// slots of the two arrays are left out.
    /// </summary>
    public partial class MeasurementsToolWindow : Form
    {
        public MeasurementsToolWindow(string fileName, string[] keywords, string[] values)
        {
            InitializeComponent();
            this.Text = fileName;
            for (int i = 0; i < keywords.Length; i++)
            {
                if (keywords[i] == null)
                {
                    continue;
                }
                listMeasurements.Items.Add(new ListViewItem(new[] { keywords[i], values[i] }));
            }
        }
    }
}
