/*
 * Holds a monophasic truncated exponential result as TEST_RESULT_MTE, which is a header plus one
 * PHASE_POINT. It is built from JSON keys or from a native pointer, in both cases after the base
 * constructor has stored the common header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultMTE : PulseTestResult
    {
        private PulseTestResultMTE()
        {
        }

        public PulseTestResultMTE(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type)
            : base(dictionary, type)
        {
            PelbeNor.TEST_RESULT_MTE mtePulseInfo = new PelbeNor.TEST_RESULT_MTE();
            // Keeps the header the base parsed before testResult is replaced.
            mtePulseInfo.TestResult = (PelbeNor.TEST_RESULT)testResult;
            // There is one phase. Its tilt, time and slope keys carry no phase number, unlike the
            // biphasic types, while the voltage keys still use the V1 prefix. All six keys are
            // required.
            mtePulseInfo.Phase = new PelbeNor.PHASE_POINT();

            Double.TryParse(StringWithoutUnit(dictionary["V1max"]), out mtePulseInfo.Phase.Max);
            Double.TryParse(StringWithoutUnit(dictionary["V1min"]), out mtePulseInfo.Phase.Min);
            Double.TryParse(StringWithoutUnit(dictionary["V1avg"]), out mtePulseInfo.Phase.Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Tilt"]), out mtePulseInfo.Phase.Tilt);

            Double.TryParse(StringWithoutUnit(dictionary["Time"]), out mtePulseInfo.Phase.Time);
            Double.TryParse(StringWithoutUnit(dictionary["Slope"]), out mtePulseInfo.Phase.Slope);

            testResult = mtePulseInfo; 
        }

        public PulseTestResultMTE(IntPtr result)
            : base(result)
        {
            // Reads the whole MTE structure from the pointer the base has already read for the
            // header and samples.
            PelbeNor.TEST_RESULT_MTE mtePulseInfo =
                (PelbeNor.TEST_RESULT_MTE)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_MTE));
            testResult = mtePulseInfo;
        }

        /// <summary>
        /// Unwraps the embedded header. The base getter's direct cast would throw, because
        /// testResult now holds a TEST_RESULT_MTE.
        /// </summary>
        public override PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                PelbeNor.TEST_RESULT_MTE mtePulseInfo = (PelbeNor.TEST_RESULT_MTE)testResult;
                return mtePulseInfo.TestResult;
            }
        }

        public override string PulseTypeText
        {
            get
            {
                return "Monophasic Truncated Exponential";
            }
        }
    }
}
