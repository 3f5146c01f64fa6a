/*
 * Treats a rectilinear biphasic result as a BTE result, reusing its structure, parsing and header
 * getter. It changes only the waveform name it reports.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResultRBW : PulseTestResultBTE
    {
        private PulseTestResultRBW()
        {
        }

        public PulseTestResultRBW(Dictionary<string, string> dictionary, PelbeNor.PulseWaveformType type)
            : base(dictionary, type) { }

        /// <summary>
        /// Marshals the pointer as TEST_RESULT_BTE again, after the BTE base constructor has
        /// already done the same.
        /// </summary>
        public PulseTestResultRBW(IntPtr result)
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
                return "Rectilinear Biphasic Waveform";
            }
        }
    }
}
