/*
 * Wraps a defibrillator pulse measurement and builds the matching waveform subclass, either from a
 * native TEST_RESULT behind a pointer or from a string dictionary read from JSON. ConvertTo picks
 * the subclass from the native header's WaveformType. ConvertResultTo picks it by matching a
 * waveform name against a table whose index is the enum value. ConvertResultTo also writes pass
 * state, pass range, sample rate and resistance into static fields, so every instance reports the
 * values from the most recent dictionary. Subclass constructors let the base fill the common
 * TEST_RESULT header, then replace testResult with their own larger structure that embeds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using PelbeNor;

namespace MeldaRo
{
    public class PulseTestResult
    {
        /// <summary>
        /// This field is static, so all instances share it. It starts true and keeps its last value
        /// until a later dictionary sets it again.
        /// </summary>
        private static bool passFromJSON = true;

        /// <summary>
        /// Keeps digits, a minus sign only when nothing has been kept yet, and points only after
        /// something has been kept. So "50 Ω" gives "50" and "-3.2 V" gives "-3.2". Exponent
        /// letters and commas are dropped too. A second point is kept, so "1.2.3" survives whole
        /// and its later TryParse fails, leaving 0.
        /// </summary>
        protected static string StringWithoutUnit(string str)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if ((c >= '0' && c <= '9') || (c == '.' && builder.Length > 0) || (c == '-' && builder.Length == 0))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// 脉冲类型，与PelbeNor.PulseWaveformType一一对应
        /// </summary>
        private static string[] pulseWaveformTypeName = 
        { 
            "Unknown Waveform Type",
            "Monophasic Damped",
            "Monophasic Under-damped",
            "Monophasic Truncated Exponential",
            "Biphasic Truncated Exponential",
            "Pulsed Biphasic Waveform",
            "Rectilinear Biphasic Waveform",
            "ActiBiphasic Waveform",
            "Sawtooth Biphasic Waveform",
        };

        /// <summary>
        /// Compares the name with each table entry, ignoring case and symbols such as spaces and
        /// hyphens, so "monophasic underdamped" matches index 2. The matching index is cast to the
        /// enum. An empty name or no match gives PulseWaveformUnknown.
        /// </summary>
        private static PelbeNor.PulseWaveformType GetPulseTestResultClass(string pulseType)
        {
            for (int i = 0; i < pulseWaveformTypeName.Length; i++)
            {
                if (String.Compare(pulseType, pulseWaveformTypeName[i], System.Globalization.CultureInfo.CurrentCulture, System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreSymbols) == 0)
                {
                    return (PelbeNor.PulseWaveformType)i;
                }
            }
            return (PelbeNor.PulseWaveformType.PulseWaveformUnknown);
        }

        /// <summary>
        /// 从json转出测试结果
        /// </summary>
        public static PulseTestResult ConvertResultTo(Dictionary<string, string> dictionary)
        {
            // A null dictionary yields null rather than a result, so callers must check before
            // use.
            if (dictionary == null)
            {
                return null;
            }
            // Keys are checked in turn, and a later key overwrites an earlier one. "Pass / Fail"
            // beats "Joule Criteria", which beats "Pass", and the "Pass Range" pair beats the
            // "Pass Criterial" pair. A failed parse writes 0 or false into the static field
            // instead of keeping its old value.
            if (dictionary.ContainsKey("Pass Criterial Max") && dictionary.ContainsKey("Pass Criterial Min"))
            {
                Int32.TryParse(dictionary["Pass Criterial Min"], out rangeFromJSON.Min);
                Int32.TryParse(dictionary["Pass Criterial Max"], out rangeFromJSON.Max);
            }

            if (dictionary.ContainsKey("Pass"))
            {
                Boolean.TryParse(dictionary["Pass"], out passFromJSON);
            }

            if (dictionary.ContainsKey("Joule Criteria"))
            {
                Boolean.TryParse(dictionary["Joule Criteria"], out passFromJSON);
            }

            if (dictionary.ContainsKey("Sample Rate"))
            {
                Int32.TryParse(dictionary["Sample Rate"], out sampleRate);
            }

            if (dictionary.ContainsKey("Maximun of Pass Range") && dictionary.ContainsKey("Minimum of Pass Range"))
            {
                Int32.TryParse(dictionary["Maximun of Pass Range"], out rangeFromJSON.Max);
                Int32.TryParse(dictionary["Minimum of Pass Range"], out rangeFromJSON.Min);
            }

            if (dictionary.ContainsKey("Pass / Fail"))
            {
                Boolean.TryParse(dictionary["Pass / Fail"], out passFromJSON);
            }

            // "Load Resistance" overrides "Resistance" when both are present. Units are stripped
            // first, so "50 Ω" parses as 50.
            if (dictionary.ContainsKey("Resistance"))
            {
                Double.TryParse(StringWithoutUnit(dictionary["Resistance"]), out resistance);
            }
            if (dictionary.ContainsKey("Load Resistance"))
            {
                Double.TryParse(StringWithoutUnit(dictionary["Load Resistance"]), out resistance);
            }

            // "Defibrillation Waveform" overrides "PulseType". With neither key, the empty name
            // maps to the unknown type and a plain PulseTestResult.
            string type = "";
            if (dictionary.ContainsKey("PulseType"))
            {
                type = dictionary["PulseType"];
            }

            if (dictionary.ContainsKey("Defibrillation Waveform"))
            {
                type = dictionary["Defibrillation Waveform"];
            }

            PelbeNor.PulseWaveformType pulseWaveformType = GetPulseTestResultClass(type);
            switch (pulseWaveformType)
            {
                case PelbeNor.PulseWaveformType.PulseWaveformMDP:
                    return new PulseTestResultMDP(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformMUD:
                    return new PulseTestResultMUD(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformMTE:
                    return new PulseTestResultMTE(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformBTE:
                    return new PulseTestResultBTE(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformPBW:
                    return new PulseTestResultPBW(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformRBW:
                    return new PulseTestResultRBW(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformABW:
                    return new PulseTestResultABW(dictionary, pulseWaveformType);
                case PelbeNor.PulseWaveformType.PulseWaveformSAW:
                    // SAW is the only type built with other set to true. The BTE constructor then
                    // skips its own parsing, and the SAW constructor reads its smaller key set.
                    return new PulseTestResultSAW(dictionary, pulseWaveformType, true);
                default:
                    return new PulseTestResult(dictionary, pulseWaveformType);
            }
        }

        /// <summary>
        /// 转出测试结果
        /// </summary>
        public static PulseTestResult ConvertTo(IntPtr result)
        {
            // Only the common header is marshalled here, to read WaveformType. The chosen
            // constructor reads the same pointer again as its full structure, so the memory must
            // stay valid through that call.
            PelbeNor.TEST_RESULT testResult =(PelbeNor.TEST_RESULT)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT));
            switch (testResult.WaveformType)
            {
                case (int)PelbeNor.PulseWaveformType.PulseWaveformMDP:
                    return new PulseTestResultMDP(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformMUD:
                    return new PulseTestResultMUD(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformMTE:
                    return new PulseTestResultMTE(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformBTE:
                    return new PulseTestResultBTE(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformPBW:
                    return new PulseTestResultPBW(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformRBW:
                    return new PulseTestResultRBW(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformABW:
                    return new PulseTestResultABW(result);
                case (int)PelbeNor.PulseWaveformType.PulseWaveformSAW:
                    return new PulseTestResultSAW(result);
                default:
                    return new PulseTestResult(result);
            }
        }

        protected PulseTestResult()
        {
        }

        /// <summary>
        /// Fills only the common header. Start and end positions are read when present, and energy
        /// comes from the required "Joule" key, which throws KeyNotFoundException when absent.
        /// Values that fail to parse stay 0.
        /// </summary>
        public PulseTestResult(Dictionary<string, string> dictionary,PelbeNor.PulseWaveformType type)
        {
            PelbeNor.TEST_RESULT result = new PelbeNor.TEST_RESULT();
            string value="";

            if(dictionary.TryGetValue("Start Position",out value))
            Int32.TryParse(value, out result.StartPosition);

            if (dictionary.TryGetValue("End Position", out value))
            Int32.TryParse(value, out result.EndPosition);

            Double.TryParse(StringWithoutUnit(dictionary["Joule"]), out result.J);

            result.WaveformType = (int)type;
            testResult = result;
        }

        /// <summary>
        /// Copies the header from native memory. When size is nonzero, it also copies size ints
        /// from the native data pointer into a managed array. With size zero, Data stays null.
        /// </summary>
        public PulseTestResult(IntPtr result)
        {
            PelbeNor.TEST_RESULT resultBuffer = (PelbeNor.TEST_RESULT)Marshal.PtrToStructure(result, typeof(PelbeNor.TEST_RESULT));
            this.testResult = resultBuffer;
            if (resultBuffer.size != 0)
            {
                this.data = new int[resultBuffer.size];
                Marshal.Copy(resultBuffer.data, this.data, 0, (int)resultBuffer.size);
            }
        }

        /// <summary>
        /// This base getter casts testResult straight to TEST_RESULT. Subclasses override it
        /// because they store a larger structure that embeds the header.
        /// </summary>
        public virtual PelbeNor.TEST_RESULT TestResult
        {
            get
            {
                return (PelbeNor.TEST_RESULT)testResult;
            }
        }

        public virtual string PulseTypeText
        {
            get
            {
                return "Unknown Waveform Type";
            }
        }

        /// <summary>
        /// Returns the shared static value from the last dictionary parsed, or true if none has set
        /// it. Building from native memory never changes it.
        /// </summary>
        public bool Pass
        {
            get
            {
                return passFromJSON;
            }
        }

        /// <summary>
        /// Holds a boxed struct whose type depends on the subclass. The base stores a bare
        /// TEST_RESULT, and subclass constructors then replace it.
        /// </summary>
        protected object testResult;
        protected int[] data;

        private static double resistance;
        private static PassRange.RANGE rangeFromJSON;
        private static int sampleRate;

        public int[] Data
        {
            get { return this.data; }
        }

        public object Result
        {
            get { return this.testResult; }
        }

        public double Resistance
        {
            get
            {
                return resistance;
            }
        }

        public PassRange.RANGE Range
        {
            get
            {
                return rangeFromJSON;
            }
        }

        public int SampleRate
        {
            get
            {
                return sampleRate;
            }
        }
    }
}
