/*
 * Turns one pulse test result into a plotted trace, an on-screen text summary and a set of report
 * files. CreateHandler picks a handler class from the result's waveform type. Each subclass draws
 * the base trace through ShowToGraph and then adds its own text, and GetResultDescription supplies
 * the "name, value" lines that both the CSV and JSON reports are built from. Each handler keeps
 * the test result and a resistance captured at construction. It reads the display mode, connection
 * flag and device handle from MainForm.Instance on every call. Current is always voltage divided
 * by that stored resistance, and VolGain and VolOffset must be set before any sample is scaled.
 */
namespace MeldaRo
{
    using System;
    using System.Collections;
    using System.Text;
    using PelbeNor;
    using Newtonsoft.Json;
    using System.IO;

    /// <summary>
    /// Base handler used for waveform types without a dedicated subclass; it plots the samples but
    /// adds no summary text.
    /// </summary>
    public class PulseGraphHandler
    {
        /// <summary>
        /// Held as object and cast with "as" at each use, so it must be a PulseTestResult (or the
        /// subclass-specific result type), otherwise the cast yields null and the member access
        /// throws.
        /// </summary>
        protected object testResult;
        /// <summary>
        /// Fixed at construction; it stays 0 when no JSON value is given and no device is
        /// connected. Every current figure in this file divides by this field, not by the
        /// Resistance property.
        /// </summary>
        protected double resistance;

        public PelbeNor.PulseWaveformType WaveformType
        {
            get
            {
                // The raw waveform code from the analysis result is cast to the enum;
                // CreateHandler switches on the same value.
                return (PelbeNor.PulseWaveformType)(this.testResult as PulseTestResult).TestResult.WaveformType;
            }
        }

        public string PulseWaveTypeText
        {
            get
            {
                return (this.testResult as PulseTestResult).PulseTypeText;
            }
        }

        /// <summary>
        /// Linear ADC-to-volts scale used as v = VolGain * count + VolOffset; e.g. gain 0.5, offset
        /// -10 and count 100 give 40 V.
        /// </summary>
        public double VolGain { get; set; }

        public double VolOffset { get; set; }

        public double Joule
        {
            get
            {
                return (this.testResult as PulseTestResult).TestResult.J;
            }
        }

        /// <summary>
        /// Queried from the device on each read rather than taken from the stored field, so reports
        /// show the live load while currents use the value captured at construction. Demo mode
        /// reads GetResistance truncated to int, otherwise GetLoadResistance.
        /// </summary>
        public int Resistance
        {
            get
            {
                if (MainForm.Instance.DemoSetting.isDemoMode) return (int)DFS400.GetResistance(MainForm.Instance.DeviceHandle);
                else return DFS400.GetLoadResistance(MainForm.Instance.DeviceHandle);
            }

        }

        /// <summary>
        /// Any display mode other than voltage is labelled as amperes.
        /// </summary>
        public string Unit
        {
            get
            {
                if (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) return "V";
                else return "A";
            }
        }

        /// <summary>
        /// BTE and RBW share one handler; any type not listed falls back to the base class, which
        /// plots samples but sets no summary text.
        /// </summary>
        public static PulseGraphHandler CreateHandler(PulseTestResult testResult, double resistanceFromJSON = 0)
        {
            switch ((PulseWaveformType)testResult.TestResult.WaveformType)
            {
                case PulseWaveformType.PulseWaveformMDP:
                    return new PulseGraphMDPHandler(testResult, resistanceFromJSON);
                case PulseWaveformType.PulseWaveformMUD:
                    return new PulseGraphMUDHandler(testResult, resistanceFromJSON);
                case PulseWaveformType.PulseWaveformMTE:
                    return new PulseGraphMTEHandler(testResult, resistanceFromJSON);
                case PulseWaveformType.PulseWaveformBTE:
                case PulseWaveformType.PulseWaveformRBW:
                    return new PulseGraphBTEHandler(testResult, resistanceFromJSON);
                case PulseWaveformType.PulseWaveformSAW:
                    return new PulseGraphSAWHandler(testResult, resistanceFromJSON);
                case PulseWaveformType.PulseWaveformPBW:
                    return new PulseGraphPBWHandler(testResult, resistanceFromJSON);
                case PulseWaveformType.PulseWaveformABW:
                    return new PulseGraphABWHandler(testResult, resistanceFromJSON);
                default:
                    return new PulseGraphHandler(testResult, resistanceFromJSON);
            }
        }

        /// <summary>
        /// A nonzero resistanceFromJSON wins over the device; otherwise the device is read only
        /// when connected, so an offline handler without a JSON value keeps resistance at 0.
        /// </summary>
        public PulseGraphHandler(object testResult, double resistanceFromJSON = 0)
        {
            this.testResult = testResult;
            if (resistanceFromJSON != 0)  
            { 
                this.resistance = resistanceFromJSON; 
            }
            else
            {
                if (MainForm.Instance.Connected == true)
                    this.resistance = DFS400.GetResistance(MainForm.Instance.DeviceHandle);
            }

        }

        /// <summary>
        /// Writes every sample as time, raw count, volts and amps to "&lt;filePath&gt;.raw.csv",
        /// replacing any existing file, and returns that path. Both columns are written whatever
        /// the display mode, and the sample rate is read from the device at save time.
        /// </summary>
        public string SaveRawToFile(string filePath)
        {
            int[] data = (this.testResult as PulseTestResult).Data;
            StringBuilder sb = new StringBuilder(0);
            string fileRawPath = filePath + ".raw.csv";
            int sampleRate = DFS400.GetSampleRate(MainForm.Instance.DeviceHandle);
            sb.Append("Time,ADC,Voltage,Current\n");
            for (int i = 0; i < data.Length; i++)
            {
                double v = VolGain * data[i] + VolOffset;
                // Time is index / sampleRate, e.g. sample 5 at 1000 Hz gives 0.005000; current
                // uses the stored resistance field.
                sb.Append(string.Format("{0:0.000000},{1},{2:0.000},{3:0.000}\n", (double)i / sampleRate, data[i].ToString(), v, v / resistance));
            }
            File.WriteAllText(fileRawPath, sb.ToString());

            return fileRawPath;
        }

        /// <summary>
        /// Writes "&lt;filePath&gt;.json" and returns that path. Each description line is split at
        /// its commas into a property name and a string value (both trimmed), followed by fixed
        /// fields from the arguments, the device sample rate, the assembly version and the current
        /// local date and time.
        /// </summary>
        public string SaveJSONAnalysisReportToFile(string filePath, string outputSignalName, bool pass, int min, int max, double gain)
        {
            TEST_RESULT result = (this.testResult as PulseTestResult).TestResult;
            StringBuilder sb = new StringBuilder();
            // The JSON writer writes into sb through this StringWriter; sb still holds the text
            // after the writer is disposed and is copied to the file below.
            StringWriter textWriter = new StringWriter(sb);
            var des = GetResultDescription();
            // When the handler has no description, nothing is serialized and the file below
            // receives only an empty line.
            if(des!=null)
            {
                using (var jsonWriter = new JsonTextWriter(textWriter))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartObject();
                                     
                    jsonWriter.WritePropertyName("FileName");
                    jsonWriter.WriteValue(Path.GetFileName(filePath));
                    foreach (var item in des)
                    {
                        var pair = item.Split(',');
                        jsonWriter.WritePropertyName(pair[0].Trim());
                        jsonWriter.WriteValue(pair[1].Trim());
                    }
                        
                    jsonWriter.WritePropertyName("Start Position");
                    jsonWriter.WriteValue(result.StartPosition);

                    jsonWriter.WritePropertyName("End Position");
                    jsonWriter.WriteValue(result.EndPosition);

                    jsonWriter.WritePropertyName("Date");
                    // Date and time are stored as separate compact strings, e.g. "20240131" and
                    // "143005".
                    jsonWriter.WriteValue(DateTime.Now.ToString("yyyyMMdd"));

                    jsonWriter.WritePropertyName("Time");
                    jsonWriter.WriteValue(DateTime.Now.ToString("HHmmss"));

                    jsonWriter.WritePropertyName("ECG Waveform Type");
                    jsonWriter.WriteValue(outputSignalName);

                    jsonWriter.WritePropertyName("Pass Criterial Max");
                    jsonWriter.WriteValue(max);

                    jsonWriter.WritePropertyName("Pass Criterial Min");
                    jsonWriter.WriteValue(min);

                    jsonWriter.WritePropertyName("Joule Criteria");
                    jsonWriter.WriteValue(pass);

                    jsonWriter.WritePropertyName("Sample Rate");
                    jsonWriter.WriteValue(DFS400.GetSampleRate(MainForm.Instance.DeviceHandle));

                    jsonWriter.WritePropertyName("AP Version");
                    jsonWriter.WriteValue(Program.AssemblyFileVersion);

                    jsonWriter.WritePropertyName("Gain");
                    jsonWriter.WriteValue(gain);

                    jsonWriter.WriteEndObject();                
                }
            }

            // The extension is added after the JSON text is built, so the "FileName" property
            // above holds the name without ".json".
            filePath += ".json";
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(filePath))
            {
                file.WriteLine(sb.ToString());
            }

            return filePath;
        }

        /// <summary>
        /// Writes the description plus three pass-criteria lines to "&lt;filePath&gt;.csv" in
        /// UTF-16 (which keeps the Ω symbol). With a null description no file is written, but the
        /// path is still returned.
        /// </summary>
        public string SaveAnalysisReportToFile(string filePath, bool pass, int min, int max)
        {
            string[] s = GetResultDescription();
            filePath += ".csv";
            if (s != null)
            {
                // Adds three empty slots at the end that are filled below, so the criteria lines
                // always follow the waveform lines.
                Array.Resize<string>(ref s, s.Length + 3);
                if (pass)
                {
                    s[s.Length - 3] = "Joule Criteria, Pass";
                }
                else
                {
                    s[s.Length - 3] = "Joule Criteria, Fail";
                }
                s[s.Length - 2] = string.Format("Maximun of Pass Range, {0} J", max);
                s[s.Length - 1] = string.Format("Minimum of Pass Range, {0} J", min);
            }

            if (s != null)
                System.IO.File.WriteAllLines(filePath, s, Encoding.Unicode);

            return filePath;
        }

        /// <summary>
        /// With fromJSON the summary text is blanked and the plotted trace is left untouched.
        /// Otherwise the graph is cleared and redrawn from the raw samples, in volts or in amps
        /// depending on the display mode.
        /// </summary>
        public virtual void ShowToGraph(ReceivedWaveformGraph receivedWaveformGraph,bool fromJSON=false)
        {
            // Subclasses call this first and then still build and set their own text, so in the
            // JSON case the blank text is replaced.
            if (fromJSON) // when jsut show the pulse data from json file
            { 
                receivedWaveformGraph.UpdatePulseText("");
                return; 
            }

            receivedWaveformGraph.Clear();
            int[] data = (this.testResult as PulseTestResult).Data;
            double[] d = new double[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                d[i] = VolGain * data[i] + VolOffset;
                // Current mode divides each scaled voltage by the stored resistance, e.g. 40 V
                // over 50 Ω plots 0.8 A.
                if (MainForm.Instance.Display == ShockDisplay.ShockDisplayCurrent) d[i] /= resistance;
            }
            receivedWaveformGraph.AddPoints(0, d);
        }

        /// <summary>
        /// Order matters here: the data directory must exist before the JPEG, CSV and raw CSV are
        /// written beside filePath. The JSON goes to a parallel path made by replacing "data" with
        /// "metadata", whose directory is created separately.
        /// </summary>
        public virtual void SaveResultToFile(ReceivedWaveformGraph receivedWaveformGraph,string filePath, string outputSignalName, bool pass, int min, int max, double gain)
        {
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(filePath));  // create dir
            // Both images are disposed by the using blocks; the graph snapshot is resized to
            // 1400x500 before saving as JPEG.
            using (System.Drawing.Image image = receivedWaveformGraph.graph.GetImage())
            using (System.Drawing.Image resized = MivoZa.Utils.ResizeImage(image, 1400, 500))
                resized.Save(filePath + ".jpg",  System.Drawing.Imaging.ImageFormat.Jpeg);
            
            this.SaveAnalysisReportToFile(filePath, pass, min, max);
            this.SaveRawToFile(filePath);


            // String.Replace swaps every occurrence, e.g. "C:\data\datafile" becomes
            // "C:\metadata\metadatafile".
            string metadataFilePath = filePath.Replace("data", "metadata");   // create metadata dir
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(metadataFilePath));

            this.SaveJSONAnalysisReportToFile(metadataFilePath, outputSignalName, pass, min, max, gain);
        }

        /// <summary>
        /// Each entry is "name, value"; the CSV report writes these lines as they are, and the JSON
        /// report splits them at their commas into property name and value.
        /// </summary>
        public virtual string[] GetResultDescription()
        {
            return (string[])(new ArrayList() {
                String.Format("Defibrillation Waveform, {0}",this.PulseWaveTypeText),
                String.Format("Joule, {0:0.00} J",this.Joule),
                String.Format("Load Resistance, {0} Ω",this.Resistance)                
            }.ToArray(typeof(string)));
        }
    }

    /// <summary>
    /// Two-phase handler with per-phase statistics, also used for RBW results.
    /// </summary>
    public class PulseGraphBTEHandler : PulseGraphHandler
    {
        public PulseGraphBTEHandler(object testResult, double resistanceFromJSON = 0) : base(testResult, resistanceFromJSON) {
        }

        /// <summary>
        /// Builds a two-column summary, with phase 1 on the left and phase 2 on the right, then
        /// overall timing. Values from a JSON file are taken as already in % and ms, so the x100
        /// and x1000 factors drop to 1.
        /// </summary>
        public override void ShowToGraph(ReceivedWaveformGraph graph, bool fromJSON = false)
        {
            base.ShowToGraph(graph,fromJSON);
            string nSimText = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? "V" : "I";
            TEST_RESULT_BTE result = (TEST_RESULT_BTE)(this.testResult as PulseTestResultBTE).Result;
            // Slots 0-5 hold phase 1, 6-11 phase 2, and 12-14 the totals. Slot 14 stays null when
            // ChargeRatio is 0, and string.Format prints a null argument as empty text.
            string[] s = new string[15];
            for (int i = 0; i < 2; i++)
            {
                // Index i * 6 + k keeps each phase's rows in the same order; for i = 1,
                // max/avg/min/tilt/slope/time land in slots 6 to 11.
                s[i * 6 + 0] = string.Format(" {0}{1}max: {2:0.00} {3}", nSimText, i + 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Max : result.Phase[i].Max/ this.resistance, Unit);
                s[i * 6 + 1] = string.Format(" {0}{1}avg: {2:0.00} {3}", nSimText, i + 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Avg : result.Phase[i].Avg/ this.resistance, Unit);
                s[i * 6 + 2] = string.Format(" {0}{1}min: {2:0.00} {3}", nSimText, i + 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Min : result.Phase[i].Min/ this.resistance, Unit);
                // Tilt is a fraction in live results, e.g. 0.35 shows as 35.00 %.
                s[i * 6 + 3] = string.Format(" Tilt{0}: {1:0.00} %", i + 1, result.Phase[i].Tilt * (fromJSON?1:100));
                s[i * 6 + 4] = string.Format("Slope{0}: {1:0.00} V/ms", i + 1, result.Phase[i].Slope);
                s[i * 6 + 5] = string.Format(" Time{0}: {1:0.00} ms", i + 1, result.Phase[i].Time * (fromJSON ? 1 : 1000));
            }
            s[12] = string.Format("T1-T2: {0:0.00} ms", result.TDelta * (fromJSON ? 1 : 1000));
            s[13] = string.Format("Duration: {0:0.00} ms", result.Duration * (fromJSON ? 1 : 1000));
            if (result.ChargeRatio != 0)
                s[14] = string.Format("Charge Ratio: {0:0.00} %", result.ChargeRatio * (fromJSON ? 1 : 100));

            String tempSt = "";
            for (int i = 0; i < 6; i++)
            {
                // Row k pairs phase 1 slot k with phase 2 slot k + 6, padded so that the columns
                // line up.
                tempSt += string.Format("{0,-5} {1,-20}  {2:-20}\r\n", " ", s[i], s[i + 6]);
            }
            // Last two rows: T1-T2 and Duration side by side, then Charge Ratio alone (blank when
            // not set).
            tempSt += string.Format("{0,-6} {1,-18} {2,-20}\r\n{3,-20}", " ", s[12], s[13], s[14]);

            graph.UpdatePulseText(tempSt);
        }

        /// <summary>
        /// Always lists both volts and amps and always applies the x100 and x1000 scaling, whatever
        /// the display mode: 3 common lines, 9 per phase, then T1-T2, Duration and, when nonzero,
        /// Charge Ratio.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_BTE result = (TEST_RESULT_BTE)(this.testResult as PulseTestResultBTE).Result;
            ArrayList a = new ArrayList();
            a.Add(String.Format("Defibrillation Waveform, {0}", this.PulseWaveTypeText));
            a.Add(String.Format("Joule, {0:0.00} J", this.Joule));
            a.Add(String.Format("Load Resistance, {0} Ω", this.Resistance));

            for (int i = 0; i < 2; i++) 
            {
                a.Add(String.Format("V{0}max, {1:0.00} V", i + 1, result.Phase[i].Max));
                a.Add(String.Format("I{0}max, {1:0.00} A", i + 1, result.Phase[i].Max / this.resistance));
                a.Add(String.Format("V{0}avg, {1:0.00} V", i + 1, result.Phase[i].Avg));
                a.Add(String.Format("I{0}avg, {1:0.00} A", i + 1, result.Phase[i].Avg / this.resistance));
                a.Add(String.Format("V{0}min, {1:0.00} V", i + 1, result.Phase[i].Min));
                a.Add(String.Format("I{0}min, {1:0.00} A", i + 1, result.Phase[i].Min / this.resistance));
                a.Add(String.Format("Tilt{0}, {1:0.00} %", i + 1, result.Phase[i].Tilt * 100));
                a.Add(String.Format("Slope{0}, {1:0.00} V/ms", i + 1, result.Phase[i].Slope));
                a.Add(String.Format("Time{0}, {1:0.00} ms", i + 1, result.Phase[i].Time * 1000));
            }
            a.Add(String.Format("T1-T2, {0:0.00} ms", result.TDelta * 1000));
            a.Add(String.Format("Duration, {0:0.00} ms", result.Duration * 1000));
            if(result.ChargeRatio!=0)
                a.Add(String.Format("Charge Ratio, {0:0.00} %", result.ChargeRatio*100));
            return (string[])a.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Two-phase handler that also reports duty cycle and frequency.
    /// </summary>
    public class PulseGraphPBWHandler : PulseGraphHandler
    {
        public PulseGraphPBWHandler(object testResult, double resistanceFromJSON = 0) : base(testResult, resistanceFromJSON) { }
        /// <summary>
        /// Same two-column phase layout as the BTE handler, with five trailing slots 12-16 for
        /// T1-T2, DutyCycle, Frequency, Duration and the optional Charge Ratio.
        /// </summary>
        public override void ShowToGraph(ReceivedWaveformGraph graph, bool fromJSON = false)
        {
            base.ShowToGraph(graph,fromJSON);
            string nSimText = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? "V" : "I";
            TEST_RESULT_PBW result = (TEST_RESULT_PBW)(this.testResult as PulseTestResultPBW).Result;
            string[] s = new string[17];
            for (int i = 0; i < 2; i++)
            {
                s[i * 6 + 0] = string.Format(" {0}{1}max: {2:0.00} {3}", nSimText, i + 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Max : result.Phase[i].Max / this.resistance, Unit);
                s[i * 6 + 1] = string.Format(" {0}{1}avg: {2:0.00} {3}", nSimText, i + 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Avg : result.Phase[i].Avg / this.resistance, Unit);
                s[i * 6 + 2] = string.Format(" {0}{1}min: {2:0.00} {3}", nSimText, i + 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Min : result.Phase[i].Min / this.resistance, Unit);
                s[i * 6 + 3] = string.Format(" Tilt{0}: {1:0.00} %", i + 1, result.Phase[i].Tilt * (fromJSON ? 1 : 100));
                s[i * 6 + 4] = string.Format("Slope{0}: {1:0.00} V/ms", i + 1, result.Phase[i].Slope);
                s[i * 6 + 5] = string.Format(" Time{0}: {1:0.00} ms", i + 1, result.Phase[i].Time * (fromJSON ? 1 : 1000));

            }

            s[12] = string.Format(" T1-T2: {0:0.00} ms", result.TDelta * (fromJSON ? 1 : 1000));
            // DutyCycle and Frequency are shown as stored, with no scaling in either mode.
            s[13] = string.Format("DutyCycle: {0:0.00} %", result.DutyCycle);
            s[14] = string.Format("Frequency: {0:0.00} Hz", result.Frequency);
            s[15] = string.Format("Duration: {0:0.00} ms", result.Duration);
            if (result.ChargeRatio != 0)
                s[16] = string.Format("Charge Ratio: {0:0.00} %", result.ChargeRatio * (fromJSON ? 1 : 100));

            String tempSt = "";
            for (int i = 0; i < 6; i++)
            {
                tempSt += string.Format("{0,-5} {1,-20}  {2:-20}\r\n", " ", s[i], s[i + 6]);
            }
            // Three trailing rows: T1-T2 beside DutyCycle, Frequency beside Duration, then Charge
            // Ratio alone; {0} is reused as padding on the second row.
            tempSt += string.Format("{0,-5} {1,-18} {2,-20}\r\n {0,-2}{3,-22} {4,-20}\r\n{5,-16}", " ", s[12], s[13], s[14], s[15], s[16]);

            graph.UpdatePulseText(tempSt);
        }

        /// <summary>
        /// Same per-phase lines as the BTE report, followed by T1-T2, DutyCycle, Frequency and,
        /// when nonzero, Charge Ratio.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_PBW result = (TEST_RESULT_PBW)(this.testResult as PulseTestResultPBW).Result;
            ArrayList a = new ArrayList();
            a.Add(String.Format("Defibrillation Waveform, {0}", this.PulseWaveTypeText));
            a.Add(String.Format("Joule, {0:0.00} J", this.Joule));
            a.Add(String.Format("Load Resistance, {0} Ω", this.Resistance));

            for (int i = 0; i < 2; i++)
            {
                a.Add(String.Format("V{0}max, {1:0.00} V", i + 1, result.Phase[i].Max));
                a.Add(String.Format("I{0}max, {1:0.00} A", i + 1, result.Phase[i].Max / this.resistance));
                a.Add(String.Format("V{0}avg, {1:0.00} V", i + 1, result.Phase[i].Avg));
                a.Add(String.Format("I{0}avg, {1:0.00} A", i + 1, result.Phase[i].Avg / this.resistance));
                a.Add(String.Format("V{0}min, {1:0.00} V", i + 1, result.Phase[i].Min));
                a.Add(String.Format("I{0}min, {1:0.00} A", i + 1, result.Phase[i].Min / this.resistance));
                a.Add(String.Format("Tilt{0}, {1:0.00} %", i + 1, result.Phase[i].Tilt * 100));
                a.Add(String.Format("Slope{0}, {1:0.00} V/ms", i + 1, result.Phase[i].Slope));
                a.Add(String.Format("Time{0}, {1:0.00} ms", i + 1, result.Phase[i].Time * 1000));
            }
            a.Add(String.Format("T1-T2, {0:0.00} ms", result.TDelta * 1000));
            a.Add(String.Format("DutyCycle, {0:0.00} %", result.DutyCycle));
            a.Add(String.Format("Frequency, {0:0.00} Hz", result.Frequency));
            if (result.ChargeRatio != 0)
                a.Add(String.Format("Charge Ratio, {0:0.00} %", result.ChargeRatio * 100));

            return (string[])a.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Single-peak handler reporting the maximum plus the T50, T10 and Tr times.
    /// </summary>
    public class PulseGraphMDPHandler : PulseGraphHandler
    {
        public PulseGraphMDPHandler(object testResult, double resistanceFromJSON = 0) : base(testResult, resistanceFromJSON) { }

        /// <summary>
        /// The peak follows the display mode (volts, or divided by resistance for amps); times are
        /// seconds scaled to ms unless loaded from JSON.
        /// </summary>
        public override void ShowToGraph(ReceivedWaveformGraph graph, bool fromJSON = false)
        {
            base.ShowToGraph(graph,fromJSON);
            string nSimText = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? "V" : "I";
            String tempSt = "";
            TEST_RESULT_MDP result = (TEST_RESULT_MDP)(this.testResult as PulseTestResultMDP).Result;

            tempSt += string.Format("      {0}max: {1:0.00} {2}\r\n", nSimText, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.VMax : result.VMax / this.resistance, Unit);
            tempSt += string.Format("       T50: {0:0.00} ms\r\n", result.T50 * (fromJSON?1:1000));
            tempSt += string.Format("       T10: {0:0.00} ms\r\n", result.T10 * (fromJSON ? 1 : 1000));
            tempSt += string.Format("        Tr: {0:0.00} ms\r\n", result.Tr * (fromJSON ? 1 : 1000));
            graph.UpdatePulseText(tempSt);
        }
  
        /// <summary>
        /// The amp figure is derived as VMax over the stored resistance, e.g. 2000 V at 50 Ω gives
        /// 40.00 A.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_MDP result = (TEST_RESULT_MDP)(this.testResult as PulseTestResultMDP).Result;
            ArrayList a = new ArrayList();
            a.Add(String.Format("Defibrillation Waveform, {0}", this.PulseWaveTypeText));
            a.Add(String.Format("Joule, {0:0.00} J", this.Joule));
            a.Add(String.Format("Load Resistance, {0} Ω", this.Resistance));
            a.Add(String.Format("Vmax, {0:0.00} V", result.VMax));
            a.Add(String.Format("Imax, {0:0.00} A", result.VMax / this.resistance));
            a.Add(String.Format("T50, {0:0.00} ms", result.T50 * 1000));
            a.Add(String.Format("T10, {0:0.00} ms", result.T10 * 1000));
            a.Add(String.Format("Tr, {0:0.00} ms", result.Tr * 1000));
            return (string[])a.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Handler with two peak values plus the T50, T10 and Tr times.
    /// </summary>
    public class PulseGraphMUDHandler : PulseGraphHandler
    {
        public PulseGraphMUDHandler(object testResult, double resistanceFromJSON = 0) : base(testResult, resistanceFromJSON) { }

        /// <summary>
        /// Same layout as the MDP summary, with one max line for each peak.
        /// </summary>
        public override void ShowToGraph(ReceivedWaveformGraph graph, bool fromJSON = false)
        {
            base.ShowToGraph(graph,fromJSON);
            string nSimText = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? "V" : "I";
            String tempSt = "";
            TEST_RESULT_MUD result = (TEST_RESULT_MUD)(this.testResult as PulseTestResultMUD).Result;

            tempSt += string.Format("      {0}1max: {1:0.00} {2}\r\n", nSimText, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.V1Max : result.V1Max / this.resistance, Unit);
            tempSt += string.Format("      {0}2max: {1:0.00} {2}\r\n", nSimText, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.V2Max : result.V2Max / this.resistance, Unit);

            tempSt += string.Format("       T50: {0:0.00} ms\r\n", result.T50 * (fromJSON ? 1 : 1000));
            tempSt += string.Format("       T10: {0:0.00} ms\r\n", result.T10 * (fromJSON ? 1 : 1000));
            tempSt += string.Format("        Tr: {0:0.00} ms\r\n", result.Tr * (fromJSON ? 1 : 1000));
            graph.UpdatePulseText(tempSt);
        }

        /// <summary>
        /// Each peak is listed in volts and, divided by the stored resistance, in amps.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_MUD result = (TEST_RESULT_MUD)(this.testResult as PulseTestResultMUD).Result;
            ArrayList a = new ArrayList();
            a.Add(String.Format("Defibrillation Waveform, {0}", this.PulseWaveTypeText));
            a.Add(String.Format("Joule, {0:0.00} J", this.Joule));
            a.Add(String.Format("Load Resistance, {0} Ω", this.Resistance));
            a.Add(String.Format("V1max, {0:0.00} V", result.V1Max));
            a.Add(String.Format("I1max, {0:0.00} A", result.V1Max / this.resistance));
            a.Add(String.Format("V2max, {0:0.00} V", result.V2Max));
            a.Add(String.Format("I2max, {0:0.00} A", result.V2Max / this.resistance));
            a.Add(String.Format("T50, {0:0.00} ms", result.T50 * 1000));
            a.Add(String.Format("T10, {0:0.00} ms", result.T10 * 1000));
            a.Add(String.Format("Tr, {0:0.00} ms", result.Tr * 1000));
            return (string[])a.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Single-phase handler reporting max, avg and min, then tilt, slope and time.
    /// </summary>
    public class PulseGraphMTEHandler : PulseGraphHandler
    {
        public PulseGraphMTEHandler(object testResult, double resistanceFromJSON = 0) : base(testResult, resistanceFromJSON) {
        }

        /// <summary>
        /// Phase values follow the display mode; tilt and time are scaled to % and ms only for live
        /// results.
        /// </summary>
        public override void ShowToGraph(ReceivedWaveformGraph graph, bool fromJSON = false)
        {
            base.ShowToGraph(graph,fromJSON);

            string nSimText = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? "V" : "I";
            String tempSt = "";
            TEST_RESULT_MTE result = (TEST_RESULT_MTE)(this.testResult as PulseTestResultMTE).Result;

            tempSt += string.Format("       {0}max: {1:0.00} {2}\r\n", nSimText, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase.Max : result.Phase.Max / this.resistance, Unit);
            tempSt += string.Format("       {0}avg: {1:0.00} {2}\r\n", nSimText, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase.Avg : result.Phase.Avg / this.resistance, Unit);
            tempSt += string.Format("       {0}min: {1:0.00} {2}\r\n", nSimText, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase.Min : result.Phase.Min / this.resistance, Unit);
            // Tilt is a fraction in live results, so 0.12 prints as 12.00 %.
            tempSt += string.Format("       Tilt: {0:0.00}  %\r\n", result.Phase.Tilt*(fromJSON?1:100)); 
            tempSt += string.Format("      Slope: {0:0.00} V/ms\r\n", result.Phase.Slope);
            tempSt += string.Format("       Time: {0:0.00} ms\r\n", result.Phase.Time * (fromJSON?1:1000));

            graph.UpdatePulseText(tempSt);
        }

        /// <summary>
        /// Reports the single phase in both volts and amps, with tilt x100 and time x1000.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_MTE result = (TEST_RESULT_MTE)(this.testResult as PulseTestResultMTE).Result;
            ArrayList a = new ArrayList();
            a.Add(String.Format("Defibrillation Waveform, {0}", this.PulseWaveTypeText));
            a.Add(String.Format("Joule, {0:0.00} J", this.Joule));
            a.Add(String.Format("Load Resistance, {0} Ω", this.Resistance));
            a.Add(String.Format("Vmax, {0:0.00} V", result.Phase.Max));
            a.Add(String.Format("Imax, {0:0.00} A", result.Phase.Max / this.resistance));
            a.Add(String.Format("Vavg, {0:0.00} V", result.Phase.Avg));
            a.Add(String.Format("Iavg, {0:0.00} A", result.Phase.Avg / this.resistance));
            a.Add(String.Format("Vmin, {0:0.00} V", result.Phase.Min));
            a.Add(String.Format("Imin, {0:0.00} A", result.Phase.Min / this.resistance));
            a.Add(String.Format("Tilt, {0:0.00} %", result.Phase.Tilt*100));
            a.Add(String.Format("Slope, {0:0.00} V/ms", result.Phase.Slope));
            a.Add(String.Format("Time, {0:0.00} ms", result.Phase.Time * 1000));
            return (string[])a.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Handler whose first phase has full statistics while the second phase has only a peak plus
    /// T50 and T10, with T1-T2 between them.
    /// </summary>
    public class PulseGraphABWHandler : PulseGraphHandler
    {
        public PulseGraphABWHandler(object testResult, double resistanceFromJSON = 0) : base(testResult, resistanceFromJSON) { }

        /// <summary>
        /// Fills ten slots: 0-5 for phase one, 6 for the phase-two peak, and 7-9 for T50, T10 and
        /// T1-T2.
        /// </summary>
        public override void ShowToGraph(ReceivedWaveformGraph graph, bool fromJSON = false)
        {
            base.ShowToGraph(graph,fromJSON);
            string nSimText = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? "V" : "I";
            TEST_RESULT_ABW result = (TEST_RESULT_ABW)(this.testResult as PulseTestResultABW).Result;
            string[] s = new string[10];
            s[0] = string.Format(" {0}{1}max: {2:0.00} {3}", nSimText, 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.PhaseOne.Max : result.PhaseOne.Max / this.resistance, Unit);
            s[1] = string.Format(" {0}{1}avg: {2:0.00} {3}", nSimText, 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.PhaseOne.Avg : result.PhaseOne.Avg / this.resistance, Unit);
            s[2] = string.Format(" {0}{1}min: {2:0.00} {3}", nSimText, 1, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.PhaseOne.Min : result.PhaseOne.Min / this.resistance, Unit);
            s[3] = string.Format(" Tilt{0}: {1:0.00} %", 1, result.PhaseOne.Tilt * (fromJSON ? 1 : 100));
            s[4] = string.Format("Slope{0}: {1:0.00} V/ms", 1, result.PhaseOne.Slope);
            s[5] = string.Format(" Time{0}: {1:0.00} ms", 1, result.PhaseOne.Time * (fromJSON ? 1 : 1000));

            s[6] = string.Format(" {0}{1}max: {2:0.00} {3}", nSimText, 2, (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.PhaseTwoMax : result.PhaseTwoMax / this.resistance, Unit);
            s[7] = string.Format("   T50: {0:0.00} ms", result.PhaseTwoT50 * (fromJSON ? 1 : 1000));
            s[8] = string.Format("   T10: {0:0.00} ms", result.PhaseTwoT10 * (fromJSON ? 1 : 1000));
            s[9] = string.Format(" T1-T2: {0:0.00} ms", result.TDelta * (fromJSON ? 1 : 1000));
           
            String tempSt = "";
            // Rows 0-2 pair slot i with slot i + 7 (max/T50, avg/T10, min/T1-T2); rows 3-6 print
            // slots 3 to 6 alone, so the phase-two peak ends up on the last row.
            for (int i = 0; i < 7; i++)
            {
                if (i < 3)
                    tempSt += string.Format("{0,0} {1,-20}  {2:-20}\r\n", " ", s[i], s[i + 7]);
                else
                    tempSt += string.Format("{0,0} {1,-18}\r\n", " ", s[i]);
            }
            graph.UpdatePulseText(tempSt);
        }

        /// <summary>
        /// Entries carry leading spaces so the names line up in the CSV; the JSON report trims them
        /// away.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_ABW result = (TEST_RESULT_ABW)(this.testResult as PulseTestResultABW).Result;
            ArrayList a = new ArrayList();
            a.Add(String.Format("Defibrillation Waveform, {0}", this.PulseWaveTypeText));
            a.Add(String.Format("Joule, {0:0.00} J", this.Joule));
            a.Add(String.Format("Load Resistance, {0} Ω", this.Resistance));
            a.Add(String.Format(" V1max, {0:0.00} V", result.PhaseOne.Max));
            a.Add(String.Format(" I1max, {0:0.00} A", result.PhaseOne.Max / this.resistance));
            a.Add(String.Format(" V1avg, {0:0.00} V", result.PhaseOne.Avg));
            a.Add(String.Format(" I1avg, {0:0.00} A", result.PhaseOne.Avg / this.resistance));
            a.Add(String.Format(" V1min, {0:0.00} V", result.PhaseOne.Min));
            a.Add(String.Format(" I1min, {0:0.00} A", result.PhaseOne.Min / this.resistance));
            a.Add(String.Format(" Tilt1, {0:0.00} %", result.PhaseOne.Tilt*100));
            a.Add(String.Format("Slope1, {0:0.00} V/ms", result.PhaseOne.Slope));
            a.Add(String.Format(" Time1, {0:0.00} ms", result.PhaseOne.Time * 1000));

            a.Add(String.Format(" V2max, {0:0.00} V", result.PhaseTwoMax));
            a.Add(String.Format(" I2max, {0:0.00} A", result.PhaseTwoMax / this.resistance));
            a.Add(String.Format("   T50, {0:0.00} ms", result.PhaseTwoT50 * 1000));
            a.Add(String.Format("   T10, {0:0.00} ms", result.PhaseTwoT10 * 1000));
            a.Add(String.Format(" T1-T2, {0:0.00} ms", result.TDelta * 1000));

            return (string[])a.ToArray(typeof(string));
        }
    }
}
