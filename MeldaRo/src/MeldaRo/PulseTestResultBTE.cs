/*
 * Holds a biphasic truncated exponential result as TEST_RESULT_BTE. It has two phase records,
 * duration, a T1-T2 delta and an optional charge ratio. RBW and SAW derive from it and reuse the
 * same structure. The dictionary constructor's extra flag lets a subclass stop once the header is
 * copied and parse the fields itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultBTE : PulseTestResult
    {
        protected PulseTestResultBTE()
        {
        }

        public PulseTestResultBTE(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type, bool other=false)
            : base(dictionary, type)
        {
            PelbeNor.TEST_RESULT_BTE btePulseInfo = new PelbeNor.TEST_RESULT_BTE();
            // Takes the header from the base's testResult before that field is replaced.
            btePulseInfo.TestResult = (PelbeNor.TEST_RESULT)testResult;

            // With other set, testResult becomes a BTE structure holding only the header, with
            // Phase still null. PulseTestResultSAW relies on this and fills in the rest itself.
            if (other == true) { testResult = btePulseInfo; return; }

            Double.TryParse(StringWithoutUnit(dictionary["Duration"]), out btePulseInfo.Duration);
            // The charge ratio is optional and stays 0 when missing, which the graph handler shows
            // as no ratio. Duration, T1-T2 and every phase key are required and throw
            // KeyNotFoundException when absent.
            if (dictionary.ContainsKey("Charge Ratio"))
            {
                Double.TryParse(StringWithoutUnit(dictionary["Charge Ratio"]), out btePulseInfo.ChargeRatio);
            }
            Double.TryParse(StringWithoutUnit(dictionary["T1-T2"]), out btePulseInfo.TDelta);

            // The array must exist before parsing, because each TryParse writes straight into an
            // element. Index 0 takes the keys ending in 1, and index 1 takes those ending in 2.
            btePulseInfo.Phase = new PelbeNor.PHASE_POINT[2];
            Double.TryParse(StringWithoutUnit(dictionary["V1max"]), out btePulseInfo.Phase[0].Max);
            Double.TryParse(StringWithoutUnit(dictionary["V1min"]), out btePulseInfo.Phase[0].Min);
            Double.TryParse(StringWithoutUnit(dictionary["V1avg"]), out btePulseInfo.Phase[0].Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time1"]), out btePulseInfo.Phase[0].Time);
            Double.TryParse(StringWithoutUnit(dictionary["Tilt1"]), out btePulseInfo.Phase[0].Tilt);
            Double.TryParse(StringWithoutUnit(dictionary["Slope1"]), out btePulseInfo.Phase[0].Slope);

            Double.TryParse(StringWithoutUnit(dictionary["V2max"]), out btePulseInfo.Phase[1].Max);
            Double.TryParse(StringWithoutUnit(dictionary["V2min"]), out btePulseInfo.Phase[1].Min);
            Double.TryParse(StringWithoutUnit(dictionary["V2avg"]), out btePulseInfo.Phase[1].Avg);
            Double.TryParse(StringWithoutUnit(dictionary["Time2"]), out btePulseInfo.Phase[1].Time);
            Double.TryParse(StringWithoutUnit(dictionary["Tilt2"]), out btePulseInfo.Phase[1].Tilt);
            Double.TryParse(StringWithoutUnit(dictionary["Slope2"]), out btePulseInfo.Phase[1].Slope);

            testResult = btePulseInfo;
        }

        /// <summary>
        /// Re-reads the pointer as a whole BTE structure after the base has read the header and
        /// sample data.
        /// </summary>
        public PulseTestResultBTE(IntPtr result)
            : base(result)
        {
            PelbeNor.TEST_RESULT_BTE btePulseInfo = 
                (PelbeNor.TEST_RESULT_BTE)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_BTE));
            testResult = btePulseInfo;
        }

        /// <summary>
        /// Unwraps the header from the BTE structure. RBW and SAW inherit this getter, since they
        /// store the same structure.
        /// </summary>
        public override PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                PelbeNor.TEST_RESULT_BTE btePulseInfo = (PelbeNor.TEST_RESULT_BTE)testResult;
                return btePulseInfo.TestResult;
            }
        }

        public override string PulseTypeText
        {
            get
            {
                return "Biphasic Truncated Exponential";
            }
        }
    }
}
