/*
 * Holds one sampled waveform as an array of voltages, together with its ADC sample rate and two
 * integer settings, OutputMethod and Signal. Clone gives a deep copy of the samples, and IsValid
 * tells whether any samples are present.
 */
using System;

namespace MeldaRo
{
    public class WaveformRawData : ICloneable
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public WaveformRawData()
        {
        }

        /// <summary>
        /// Only sampleRate and data are stored, and the array is kept by reference, not copied.
        /// </summary>
        public WaveformRawData(double sampleRate, double[] data, double[] dc)
        {
            SampleRate = sampleRate;
            Data = data;
        }

        /// <summary>
        /// Raw data in voltage
        /// </summary>
        public double[] Data { get; set; }
        /// <summary>
        /// sample rate of ADC in Hz
        /// </summary>
        public double SampleRate { get; set; }
        /// <summary>
        /// True only for a non-null, non-empty Data array.
        /// </summary>
        public bool IsValid { get { return Data != null && Data.Length > 0; } }

        public object Clone()
        {
            WaveformRawData clone = new WaveformRawData();
            // An invalid source gives a fresh object whose SampleRate, OutputMethod and Signal
            // keep their defaults.
            if (!IsValid)
            {
                return clone;
            }
            clone.Data = new double[Data.Length];
            // Copying the array keeps later edits to either object's samples from reaching the
            // other.
            Array.Copy(this.Data, clone.Data, this.Data.Length);
            clone.SampleRate = this.SampleRate;
            clone.OutputMethod = this.OutputMethod;
            clone.Signal = this.Signal;
            return clone;
        }

        public int OutputMethod { get; set; }
        public int Signal { get; set; }
    }
}
