using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace MivoZa
{
    /// <summary>
    /// Scale of the ECG signal graph, in mm/mV.
    /// </summary>
    public enum VoltageUnit
    {
        Unit5,
        Unit10,
        Unit20
    }

    public static class Utils
    {
        /// <summary>
        /// Beside MeldaRo.exe. Result files: DataFolder\yyyyMMdd\name(.jpg .csv .raw.csv).
        /// </summary>
        public static string DataFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Utils).Assembly.Location), "data"); }
        }

        /// <summary>
        /// The .json of each result, in the same yyyyMMdd folder as its data.
        /// </summary>
        public static string MetaFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Utils).Assembly.Location), "metadata"); }
        }

        public static Image ResizeImage(Image image, int width, int height)
        {
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }
    }
}
