/*
 * Holds a monophasic under-damped result as TEST_RESULT_MUD: first and second peak voltages plus
 * T10, T50 and Tr times. The base constructor stores the header, then each constructor replaces
 * testResult with the MUD structure carrying that header.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultMUD : PulseTestResult
    {
        private PulseTestResultMUD()
        {
        }

        public PulseTestResultMUD(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type)
            : base(dictionary, type)
        {
            PelbeNor.TEST_RESULT_MUD mudPulseInfo = new PelbeNor.TEST_RESULT_MUD();
            // Keeps the header parsed by the base. V1max, V2max, T10, T50 and Tr are all required,
            // and an unparsable value leaves 0.
            mudPulseInfo.TestResult = (PelbeNor.TEST_RESULT)testResult;

            Double.TryParse(StringWithoutUnit(dictionary["V1max"]), out mudPulseInfo.V1Max);
            Double.TryParse(StringWithoutUnit(dictionary["V2max"]), out mudPulseInfo.V2Max);
            Double.TryParse(StringWithoutUnit(dictionary["T10"]), out mudPulseInfo.T10);
            Double.TryParse(StringWithoutUnit(dictionary["T50"]), out mudPulseInfo.T50);
            Double.TryParse(StringWithoutUnit(dictionary["Tr"]), out mudPulseInfo.Tr);

            testResult = mudPulseInfo;
        }

        public PulseTestResultMUD(IntPtr result)
            : base(result)
        {
            // Reads the full MUD structure from the pointer after the base has copied the header
            // and sample data.
            PelbeNor.TEST_RESULT_MUD mudPulseInfo =
                (PelbeNor.TEST_RESULT_MUD)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT_MUD));
            testResult = mudPulseInfo;
        }

        public override PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                // Unboxes the MUD structure and returns its header, since testResult no longer
                // holds a bare TEST_RESULT.
                PelbeNor.TEST_RESULT_MUD mudPulseInfo = (PelbeNor.TEST_RESULT_MUD)testResult;
                return mudPulseInfo.TestResult;
            }
        }

        public override string PulseTypeText
        {
            get
            {
                return "Monophasic Under-damped";
            }
        }
    }
}
