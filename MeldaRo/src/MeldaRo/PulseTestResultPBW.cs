/*
 * Holds a pulsed biphasic result as TEST_RESULT_PBW. It has two phase records without tilt, a
 * T1-T2 delta, duty cycle, frequency and an optional charge ratio. Construction follows the shared
 * pattern: the base header comes first, then the PBW structure replaces testResult, either parsed
 * from JSON strings or marshalled from native memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultPBW : PulseTestResult
    {
        private PulseTestResultPBW()
        {
        }

        public PulseTestResultPBW(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type)
            : base(dictionary, type)
        {
            PelbeNor.TEST_RESULT_PBW pbwPulseInfo = new PelbeNor.TEST_RESULT_PBW();
            pbwPulseInfo.TestResult = (PelbeNor.TEST_RESULT)testResult;

            // Charge Ratio is the only optional key and stays 0 when absent. Every other key here
            // throws KeyNotFoundException when missing.
            if (dictionary.ContainsKey("Charge Ratio"))
            {
                Double.TryParse(StringWithoutUnit(dictionary["Charge Ratio"]), out pbwPulseInfo.ChargeRatio);
            }

            Double.TryParse(StringWithoutUnit(dictionary["T1-T2"]), out pbwPulseInfo.TDelta);
            // Units are stripped before parsing, so "50 %" gives 50 and "2.5 kHz" gives 2.5. A
            // unit prefix is dropped, not applied.
            Double.TryParse(StringWithoutUnit(dictionary["DutyCycle"]), out pbwPulseInfo.DutyCycle);
            Double.TryParse(StringWithoutUnit(dictionary["Frequency"]), out pbwPulseInfo.Frequency);

            // The array is allocated first because each TryParse writes straight into an element.
            // Tilt is never set and stays 0 for both phases.
            pbwPulseInfo.Phase = new PelbeNor.PHASE_POINT[2];
            Double.TryParse(StringWithoutUnit(dictionary["V1max"]), out pbwPulseInfo.Phase[0].Max);
            Double.TryParse(StringWithoutUnit(dictionary["V1min"]), out pbwPulseInfo.Phase[0].Min);
            Double.TryParse(StringWithoutUnit(dictionary["V1avg"]), out pbwPulseInfo.Phase[0].Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time1"]), out pbwPulseInfo.Phase[0].Time);
            Double.TryParse(StringWithoutUnit(dictionary["Slope1"]), out pbwPulseInfo.Phase[0].Slope);

            Double.TryParse(StringWithoutUnit(dictionary["V2max"]), out pbwPulseInfo.Phase[1].Max);
            Double.TryParse(StringWithoutUnit(dictionary["V2min"]), out pbwPulseInfo.Phase[1].Min);
            Double.TryParse(StringWithoutUnit(dictionary["V2avg"]), out pbwPulseInfo.Phase[1].Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time2"]), out pbwPulseInfo.Phase[1].Time);
            Double.TryParse(StringWithoutUnit(dictionary["Slope2"]), out pbwPulseInfo.Phase[1].Slope);

            testResult = pbwPulseInfo;
        }

        /// <summary>
        /// Reads the pointer as a PBW structure after the base has read the header and sample data.
        /// </summary>
        public PulseTestResultPBW(IntPtr result)
            : base(result)
        {
            PelbeNor.TEST_RESULT_PBW pbwPulseInfo =
                (PelbeNor.TEST_RESULT_PBW)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_PBW));
            testResult = pbwPulseInfo;
        }

        /// <summary>
        /// Returns the header embedded in the PBW structure, as the base cast would fail on it.
        /// </summary>
        public override PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                PelbeNor.TEST_RESULT_PBW pbwPulseInfo = (PelbeNor.TEST_RESULT_PBW)testResult;
                return pbwPulseInfo.TestResult;
            }
        }

        public override string PulseTypeText
        {
            get
            {
                return "Pulsed Biphasic Waveform";
            }
        }
    }
}
