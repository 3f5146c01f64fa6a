/*
 * A pulse record keeps descriptive text fields, two arrays of feature point strings and a voltage
 * curve stored as points. Clone builds a copy that has its own voltage array, and DownSampling
 * thins that curve in place.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MeldaRo
{
    public class PulseRecord
    {
        /// <summary>
        /// 脈衝類型
        /// </summary>
        public string PulseType { get; set; }

        /// <summary>
        /// 脈衝能量
        /// </summary>
        public string Joule { get; set; }

        /// <summary>
        /// 脈衝阻抗
        /// </summary>
        public string Resistance { get; set; }

        /// <summary>
        /// 電壓資訊
        /// </summary>
        public PointF[] Voltage { get; set; }
        public string[] FeaturePoints;
        public string[] FeaturePointsKeyword;
        public string StartPosition { get; set; }
        public string EndPosition { get; set; }
        public string FileName { get; set; }
        public string ECGPlayed { get; set; }
        public string APVersion { get; set; }

        public PulseRecord Clone()
        {
            var result = new PulseRecord();
            result.PulseType = PulseType;
            result.Joule = Joule;
            result.Resistance = Resistance;
            // The feature point arrays are shared with the original rather than copied, so element
            // changes show in both records.
            result.FeaturePointsKeyword = FeaturePointsKeyword;
            result.FeaturePoints = FeaturePoints;
            // Voltage must not be null here, or reading Length throws.
            result.Voltage = new PointF[Voltage.Length];
            result.StartPosition = StartPosition;
            result.EndPosition = EndPosition;
            result.FileName = FileName;
            result.ECGPlayed = ECGPlayed;
            result.APVersion = APVersion;
            Voltage.CopyTo(result.Voltage, 0);
            return result;
        }

        public void DownSampling(double ratio = 100)
        {
            PointF[] tmp = Voltage;
            // The ratio is truncated to an int and the length rounds down: 1050 points at ratio
            // 100 give 10 points, from indices 0, 100, …, 900, and the last 150 are dropped.
            Voltage = new PointF[tmp.Length / (int)ratio];
            for (var i = 0; i < Voltage.Length; i++)
            {
                // A ratio below 1 truncates to 0 and throws on the division above.
                Voltage[i] = tmp[i * (int)ratio];
            }
        }

    }
}
