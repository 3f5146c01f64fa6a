namespace MeldaRo
{
    /// <summary>
    /// One custom ECG waveform stored on the device; lists show its Name.
    /// </summary>
    public class ECGWaveform
    {
        public string Name { get; set; }
        public uint SampleRate { get; set; }
        public double[] Data { get; set; }

        public ECGWaveform(string name, uint sampleRate, double[] data)
        {
            Name = name;
            SampleRate = sampleRate;
            Data = data;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
