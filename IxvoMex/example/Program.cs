/*
 * Builds a window with two MultiTrackbar controls, one horizontal with two thumbs and one vertical
 * with one thumb, and runs it. Watch records each thumb's starting value, then on every
 * ValueChanged compares the current values with that record to find which thumbs moved, updating
 * their Text and writing them to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxvoMex;

namespace IxvoMexExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            var form = new Form { Text = "IxvoMex MultiTrackbar", ClientSize = new Size(420, 260) };

            // Horizontal, two thumbs.
            var horizontal = new MultiTrackbar { Location = new Point(10, 10), Size = new Size(300, 50), Min = 0, Max = 100 };
            horizontal.ThumbValues.Length = 2;   // Values starts empty; Length creates the thumbs.
            horizontal.ThumbValues[0].Value = 20;
            horizontal.ThumbValues[1].Value = 80;

            // Vertical, one thumb.
            var vertical = new MultiTrackbar { Location = new Point(330, 10), Size = new Size(70, 240), Vertical = true, Min = -10, Max = 10, DecimalPoint = 1, Unit = " V" };
            vertical.ThumbValues.Length = 1;
            vertical.ThumbValues[0].Value = 2.5;

            // Watch must come after Length is set, because it sizes its record from the thumb
            // count at this moment.
            Watch("horizontal", horizontal);
            Watch("vertical", vertical);
            form.Controls.Add(horizontal);
            form.Controls.Add(vertical);
            Application.Run(form);
        }

        // ValueChanged does not say which thumb moved, so compare with the last seen values.
        static void Watch(string name, MultiTrackbar bar)
        {
            var last = new double[bar.ThumbValues.Length];
            for (int i = 0; i < last.Length; i++)
            {
                last[i] = bar.ThumbValues[i].Value;
                // Labels show the starting values before any thumb moves.
                bar.ThumbValues[i].Text = last[i].ToString();
            }
            bar.ValueChanged += (sender, e) =>
            {
                for (int i = 0; i < last.Length; i++)
                {
                    double now = bar.ThumbValues[i].Value;
                    // Unmoved thumbs are skipped: if horizontal thumb 1 goes from 80 to 75, only
                    // "horizontal thumb 1: 75" is printed.
                    if (now == last[i]) continue;
                    last[i] = now;
                    bar.ThumbValues[i].Text = now.ToString();
                    Console.WriteLine("{0} thumb {1}: {2}", name, i, now);
                }
            };
        }
    }
}
