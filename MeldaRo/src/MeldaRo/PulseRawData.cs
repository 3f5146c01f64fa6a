namespace MeldaRo
{
    /// <summary>
    /// One sample: float time, voltage and current plus an integer ADC value.
    /// </summary>
    public class PulseRawData
    {
        public float Time { get; set; }
        public int ADC { get; set; }
        public float Voltage { get; set; }
        public float Current { get; set; }
    }
}
