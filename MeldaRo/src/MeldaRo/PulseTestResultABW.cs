/*
 * Holds an ActiBiphasic result as TEST_RESULT_ABW: one full first phase, the second phase's peak,
 * T10 and T50, and the T1-T2 delta. It can be built from a JSON dictionary or a native pointer.
 * Either way the base constructor runs first, and testResult ends up holding the ABW structure,
 * whose embedded header the TestResult override returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultABW:PulseTestResult
    {
        private PulseTestResultABW()
        {
        }

        public PulseTestResultABW(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type)
            :base(dictionary,type)
        {
            // Copies the header the base just stored before testResult is overwritten, so start
            // and end positions and energy survive.
            PelbeNor.TEST_RESULT_ABW abwPulseInfo = new PelbeNor.TEST_RESULT_ABW();
            abwPulseInfo.TestResult = (PelbeNor.TEST_RESULT)testResult;

            abwPulseInfo.PhaseOne = new PelbeNor.PHASE_POINT();
            // Every key read here is required and a missing one throws KeyNotFoundException. A
            // value that cannot be parsed leaves 0.
            Double.TryParse(StringWithoutUnit(dictionary["V1max"]), out abwPulseInfo.PhaseOne.Max);
            Double.TryParse(StringWithoutUnit(dictionary["V1min"]), out abwPulseInfo.PhaseOne.Min);
            Double.TryParse(StringWithoutUnit(dictionary["V1avg"]), out abwPulseInfo.PhaseOne.Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time1"]), out abwPulseInfo.PhaseOne.Time);
            Double.TryParse(StringWithoutUnit(dictionary["Tilt1"]), out abwPulseInfo.PhaseOne.Tilt);
            Double.TryParse(StringWithoutUnit(dictionary["Slope1"]), out abwPulseInfo.PhaseOne.Slope);

            Double.TryParse(StringWithoutUnit(dictionary["V2max"]), out abwPulseInfo.PhaseTwoMax);
            Double.TryParse(StringWithoutUnit(dictionary["T10"]), out abwPulseInfo.PhaseTwoT10);
            Double.TryParse(StringWithoutUnit(dictionary["T50"]), out abwPulseInfo.PhaseTwoT50);

            Double.TryParse(StringWithoutUnit(dictionary["T1-T2"]), out abwPulseInfo.TDelta);

            testResult = abwPulseInfo;
         }

        /// <summary>
        /// The pointer is read twice: the base reads the header and sample data, then the whole ABW
        /// structure replaces testResult.
        /// </summary>
        public PulseTestResultABW(IntPtr result)
            :base(result)
        {
            PelbeNor.TEST_RESULT_ABW abwPulseInfo =
                (PelbeNor.TEST_RESULT_ABW)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_ABW));
            testResult = abwPulseInfo;
        }

        /// <summary>
        /// Unwraps the embedded header. The base getter's direct cast would throw, because
        /// testResult no longer holds a bare TEST_RESULT.
        /// </summary>
        public override PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                PelbeNor.TEST_RESULT_ABW abwPulseInfo = (PelbeNor.TEST_RESULT_ABW)testResult;
                return abwPulseInfo.TestResult;
            }
        }

        public override string PulseTypeText
        {
            get
            {
                return "ActiBiphasic Waveform";
            }
        }
    }
}
