/*
 * Tests MultiTrackbar through a subclass that fixes its size and range and can press the bar at a
 * given value by calling the protected OnMouseDown. The checks cover which thumb a press moves,
 * stepping the pressed thumb by one pixel's worth, clamping and rounding of set values, skipping
 * disabled thumbs, and when ValueChanged fires.
 */
using System.Drawing;
using System.Windows.Forms;
using IxvoMex;
using Xunit;

namespace MeldaRo.Tests
{
    public class MultiTrackbarTests
    {
        /// <summary>
        /// Horizontal, 0..100 over 220 px: the bar runs from x = 10 to 210, 2 px a unit.
        /// </summary>
        private class PressableTrackbar : MultiTrackbar
        {
            public PressableTrackbar(params double[] thumbs)
            {
                Size = new Size(220, 50);
                Min = 0;
                Max = 100;
                // The thumb array is sized first, then each thumb given its starting value.
                ThumbValues.Length = thumbs.Length;
                for (int i = 0; i < thumbs.Length; i++)
                    ThumbValues[i].Value = thumbs[i];
            }

            public void PressAt(double value)
            {
                // x is 10 + 2 × value, so pressing at 60 hits x = 130; y = 25 is the middle of the
                // 50 px height.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, (int)(10 + value * 2), 25, 0));
            }
        }

        [Fact]
        public void PressOnTheShownTrackbarMovesTheNearestThumbAndRaisesValueChanged()
        {
            using (var form = new Form())
            {
                var bar = new PressableTrackbar(20, 80);
                form.Controls.Add(bar);
                form.Show();
                Application.DoEvents();
                int changes = 0;
                bar.ValueChanged += (sender, e) => changes++;

                // Thumbs at 20 and 80: 60 is 40 from the first and 20 from the second, so only the
                // second moves, and the event fires once.
                bar.PressAt(60);

                Assert.Equal(20, bar.ThumbValues[0].Value);
                Assert.Equal(60, bar.ThumbValues[1].Value);
                Assert.Equal(1, changes);

                // The pressed thumb steps by one pixel's worth of value.
                bar.selectedMoveRight();
                // 100 units over 200 px make one pixel 0.5, so one step right gives 60.5 and two
                // steps left 59.5.
                Assert.Equal(60.5, bar.ThumbValues[1].Value);
                bar.selectedMoveLeft();
                bar.selectedMoveLeft();
                Assert.Equal(59.5, bar.ThumbValues[1].Value);
            }
        }

        /// <summary>
        /// 150 and -5 are pulled to Max 100 and Min 0; 3.46 comes back as 3.5, rounded to one
        /// decimal.
        /// </summary>
        [Theory]
        [InlineData(150, 100)]
        [InlineData(-5, 0)]
        [InlineData(3.46, 3.5)]
        public void ValueClampsToMinMaxAndKeepsOneMoreDecimal(double set, double expected)
        {
            var bar = new PressableTrackbar(10);

            bar.ThumbValues[0].Value = set;

            Assert.Equal(expected, bar.ThumbValues[0].Value);
        }

        [Fact]
        public void PressSkipsADisabledThumbEvenWhenItIsNearer()
        {
            var bar = new PressableTrackbar(20, 80);
            bar.ThumbValues[1].Enabled = false;

            // 70 is 10 from the disabled thumb at 80 and 50 from the one at 20, yet only the
            // enabled one moves.
            bar.PressAt(70);

            Assert.Equal(70, bar.ThumbValues[0].Value);
            Assert.Equal(80, bar.ThumbValues[1].Value);
        }

        [Fact]
        public void ValueChangedOnlyOnARealChange()
        {
            var bar = new PressableTrackbar(20);
            int changes = 0;
            bar.ValueChanged += (sender, e) => changes++;

            // Setting the value a thumb already holds raises no event.
            bar.ThumbValues[0].Value = 20;
            Assert.Equal(0, changes);
            bar.ThumbValues[0].Value = 30;
            Assert.Equal(1, changes);
            // Shrinking the range pulls the value in: a change too.
            bar.Max = 25;
            Assert.Equal(25, bar.ThumbValues[0].Value);
            Assert.Equal(2, changes);
        }
    }
}
