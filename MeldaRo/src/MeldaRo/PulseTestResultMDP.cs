/*
 * Holds a monophasic damped result as TEST_RESULT_MDP: the peak voltage plus T10, T50 and Tr
 * times, along with the common header. Both constructors let the base fill the header first, then
 * swap testResult for the MDP structure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultMDP : PulseTestResult
    {
        private PulseTestResultMDP()
        {
        }

        public PulseTestResultMDP(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type)
            : base(dictionary, type)
        {
            PelbeNor.TEST_RESULT_MDP mdpPulseInfo = new PelbeNor.TEST_RESULT_MDP();
            // The header is copied out of the base's testResult before that field is overwritten.
            // All four keys below are required, and a missing one throws KeyNotFoundException.
            mdpPulseInfo.TestResult = (PelbeNor.TEST_RESULT)testResult;

            Double.TryParse(StringWithoutUnit(dictionary["Vmax"]), out mdpPulseInfo.VMax);
            Double.TryParse(StringWithoutUnit(dictionary["T10"]), out mdpPulseInfo.T10);
            Double.TryParse(StringWithoutUnit(dictionary["T50"]),out mdpPulseInfo.T50);
            Double.TryParse(StringWithoutUnit(dictionary["Tr"]), out mdpPulseInfo.Tr);

            testResult = mdpPulseInfo;
        }

        /// <summary>
        /// Marshals the full MDP structure from the same pointer the base already read.
        /// </summary>
        public PulseTestResultMDP(IntPtr result)
            : base(result)
        {
            PelbeNor.TEST_RESULT_MDP mdpPulseInfo =
                (PelbeNor.TEST_RESULT_MDP)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_MDP));
            testResult = mdpPulseInfo;
        }

        /// <summary>
        /// Returns the embedded header, because testResult holds a TEST_RESULT_MDP and cannot be
        /// unboxed as a bare TEST_RESULT.
        /// </summary>
        public override PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                PelbeNor.TEST_RESULT_MDP mdpPulseInfo = (PelbeNor.TEST_RESULT_MDP)testResult;
                return mdpPulseInfo.TestResult;
            }
        }

        public override string PulseTypeText
        {
            get
            {
                return "Monophasic Damped";
            }
        }
    }
}
