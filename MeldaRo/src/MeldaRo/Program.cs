using System;
using System.Reflection;
using System.Windows.Forms;

namespace MeldaRo
{
    static class Program
    {
        /// <summary>
        /// The file version of MeldaRo.exe, written into each saved result.
        /// </summary>
        public static string AssemblyFileVersion
        {
            get
            {
                var attribute = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute));
                // A missing attribute gives an empty string rather than null.
                return attribute == null ? "" : attribute.Version;
            }
        }

        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        /// <summary>
        /// Windows Forms requires the UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before the first window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
