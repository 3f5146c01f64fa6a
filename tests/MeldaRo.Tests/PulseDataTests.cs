/*
 * Checks PulseRecord down-sampling and the cloning of PulseRecord and WaveformRawData, where each
 * clone is expected to hold its own copy of the samples.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace MeldaRo.Tests
{
    public class PulseDataTests
    {
        private static PointF[] Points(int count)
        {
            // Point i is (i, 10i), so the index of each kept point can be read from its X.
            return Enumerable.Range(0, count).Select(i => new PointF(i, i * 10)).ToArray();
        }

        /// <summary>
        /// 1050 points at ratio 100 make ten full groups, keeping indices 0 to 900 and dropping the
        /// last 50; ratio 2.9 is cut to 2, so of 7 points 0, 2 and 4 stay and the lone 6 is
        /// dropped.
        /// </summary>
        [Theory]
        [InlineData(1050, 100, new[] { 0, 100, 200, 300, 400, 500, 600, 700, 800, 900 })]
        [InlineData(7, 2.9, new[] { 0, 2, 4 })]   // the ratio is cut to a whole number
        public void DownSamplingKeepsEveryRatioThPointAndDropsTheTail(int count, double ratio, int[] kept)
        {
            var record = new PulseRecord { Voltage = Points(count) };

            record.DownSampling(ratio);

            Assert.Equal(kept.Select(i => new PointF(i, i * 10)), record.Voltage);
        }

        [Fact]
        public void PulseRecordCloneCopiesTheVoltagePoints()
        {
            var record = new PulseRecord { PulseType = "BTE", Joule = "200", Resistance = "50", FileName = "f", ECGPlayed = "NSR", Voltage = Points(3) };

            var clone = record.Clone();
            // Writing into the clone's array must leave the original's points as they were.
            clone.Voltage[0] = new PointF(99, 99);

            Assert.Equal(Points(3), record.Voltage);
            Assert.Equal(new[] { "BTE", "200", "50", "f", "NSR" }, new[] { clone.PulseType, clone.Joule, clone.Resistance, clone.FileName, clone.ECGPlayed });
        }

        [Fact]
        public void WaveformRawDataCloneCopiesTheSamplesAndAnInvalidOneGivesAnEmptyClone()
        {
            var raw = new WaveformRawData(1000, new[] { 1.0, 2.0 }, null) { OutputMethod = 2, Signal = 3 };

            var clone = (WaveformRawData)raw.Clone();
            clone.Data[0] = 5;

            Assert.Equal(new[] { 1.0, 2.0 }, raw.Data);
            Assert.Equal(new[] { 1000.0, 2, 3 }, new[] { clone.SampleRate, clone.OutputMethod, clone.Signal });

            // A WaveformRawData with no samples clones to an empty object: null Data and
            // SampleRate 0, not 1000.
            var empty = (WaveformRawData)new WaveformRawData(1000, new double[0], null).Clone();
            Assert.Null(empty.Data);
            Assert.Equal(0, empty.SampleRate);
        }
    }
}
