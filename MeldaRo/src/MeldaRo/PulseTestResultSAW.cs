/*
 * Holds a sawtooth biphasic result in the BTE structure but parses a smaller key set, with no tilt
 * or slope per phase. From JSON, the factory passes other as true, so the BTE constructor keeps
 * only the header. This constructor then fills duration, T1-T2, the optional charge ratio, and
 * each phase's max, min, avg and time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultSAW : PulseTestResultBTE
    {
        private PulseTestResultSAW()
        {
        }
        public PulseTestResultSAW(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type, bool other)
            : base(dictionary, type, other)
        {
            PelbeNor.TEST_RESULT_BTE btePulseInfo = new PelbeNor.TEST_RESULT_BTE();
            // Reads the header through the BTE TestResult override, which unwraps the header-only
            // structure the base left in testResult. With other false, the base would first parse
            // every BTE key, including Tilt and Slope, which must then exist, and the result would
            // be overwritten here.
            btePulseInfo.TestResult = TestResult;
            Double.TryParse(StringWithoutUnit(dictionary["Duration"]), out btePulseInfo.Duration);
            if (dictionary.ContainsKey("Charge Ratio"))
            {
                Double.TryParse(StringWithoutUnit(dictionary["Charge Ratio"]), out btePulseInfo.ChargeRatio);
            }
            Double.TryParse(StringWithoutUnit(dictionary["T1-T2"]), out btePulseInfo.TDelta);

            // Tilt and Slope are never read for either phase and stay 0.
            btePulseInfo.Phase = new PelbeNor.PHASE_POINT[2];
            Double.TryParse(StringWithoutUnit(dictionary["V1max"]), out btePulseInfo.Phase[0].Max);
            Double.TryParse(StringWithoutUnit(dictionary["V1min"]), out btePulseInfo.Phase[0].Min);
            Double.TryParse(StringWithoutUnit(dictionary["V1avg"]), out btePulseInfo.Phase[0].Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time1"]), out btePulseInfo.Phase[0].Time);

            Double.TryParse(StringWithoutUnit(dictionary["V2max"]), out btePulseInfo.Phase[1].Max);
            Double.TryParse(StringWithoutUnit(dictionary["V2min"]), out btePulseInfo.Phase[1].Min);
            Double.TryParse(StringWithoutUnit(dictionary["V2avg"]), out btePulseInfo.Phase[1].Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time2"]), out btePulseInfo.Phase[1].Time);

            testResult = btePulseInfo;
        }

        /// <summary>
        /// The native path works as in BTE: after the base has read the pointer, the whole
        /// structure is read again.
        /// </summary>
        public PulseTestResultSAW(IntPtr result)
            : base(result)
        {
            PelbeNor.TEST_RESULT_BTE btePulseInfo =
                (PelbeNor.TEST_RESULT_BTE)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_BTE));
            testResult = btePulseInfo;
        }

        public override string PulseTypeText
        {
            get
            {
                return "Sawtooth Biphasic Waveform";
            }
        }
    }
}
