using System;
using System.Globalization;
using System.Windows.Forms;
using FormControlEx;
using PelbeNor;

namespace MeldaRo
{
    /// <summary>
    /// Enters a licence key into the device (16 bytes, typed as 32 hex digits). OK only when the
    /// device reports the licence after the key is written; the trial choice grants nothing and
    /// closes it as Cancel.
    /// </summary>
    public partial class ActivateLicenseForm : Form
    {
        public bool TrialEnabled
        {
            get { return btnTrial.Visible; }
            set { btnTrial.Visible = value; }
        }

        public ActivateLicenseForm(bool trialExpired)
        {
            InitializeComponent();
            this.UpdateFormIcon();
        }

        private void onActivateClick(object sender, EventArgs e)
        {
            string text = textBoxKey.Text.Replace("-", "").Replace(" ", "");
            byte[] key = new byte[16];
            if (text.Length != key.Length * 2)
            {
                labelStatus.Text = "The key has 32 hexadecimal digits.";
                return;
            }
            for (int i = 0; i < key.Length; i++)
            {
                if (!byte.TryParse(text.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out key[i]))
                {
                    labelStatus.Text = "The key has 32 hexadecimal digits.";
                    return;
                }
            }

            if (DFS400.WriteLicenseKey(MainForm.Instance.DeviceHandle, key) && Licence.SupportBarcode)
                DialogResult = DialogResult.OK;
            else
                labelStatus.Text = "The device did not accept this licence key.";
        }
    }
}
