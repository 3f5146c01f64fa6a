/*
 * Turns a two-phase pulse result, read as TEST_RESULT_BTE, into text in two ways: a fixed-width
 * block for the graph panel and a list of label-value lines. ShowToGraph lets the base handler
 * draw first, then fills eleven text cells and packs them into rows. It switches between voltage
 * and current by the main form's display mode. GetResultDescription lists both voltage and current
 * every time. Times and charge ratios are scaled to milliseconds and percent, except in
 * ShowToGraph when the values came from JSON.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using PelbeNor;

namespace MeldaRo
{
    public class PulseGraphSAWHandler : PulseGraphHandler
    {
        public PulseGraphSAWHandler(object testResult,double resistanceFromJSON=0) : base(testResult, resistanceFromJSON) { }

        public override void ShowToGraph(ReceivedWaveformGraph graph,bool fromJSON=false)
        {
            base.ShowToGraph(graph, fromJSON);
            // The voltage display shows voltage; the current display shows current, got by dividing
            // each voltage by the load resistance.
            string strV = (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage ? "V" : "I");
            // The casts assume testResult is a PulseTestResultBTE, or a subclass such as SAW,
            // whose Result holds a TEST_RESULT_BTE. Any other type throws InvalidCastException.
            TEST_RESULT_BTE result = (TEST_RESULT_BTE)((PulseTestResultBTE)testResult).Result;
            // Cells 0-3 hold phase 1 max, avg, min and time, and cells 4-7 hold the same for phase
            // 2. Cell 8 holds the T1-T2 delta, 9 the duration and 10 the charge ratio. Cell 10
            // stays null when the ratio is zero.
            string[] textBuffer = new string[11];
            for (int i = 0; i < 2; i++)
            {
                textBuffer[i * 4] = String.Format("{0}{1}max: {2:0.00} {3}",
                    new object[] { strV, i + 1, ((MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage)?result.Phase[i].Max:result.Phase[i].Max/resistance), Unit });
                textBuffer[i * 4 + 1] = String.Format("{0}{1}avg: {2:0.00} {3}",
                    new object[] { strV, i + 1, ((MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Avg : result.Phase[i].Avg/resistance), Unit });
                textBuffer[i * 4 + 2] = String.Format("{0}{1}min: {2:0.00} {3}",
                    new object[] { strV, i + 1, ((MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage) ? result.Phase[i].Min : result.Phase[i].Min/resistance), Unit });
                // Native times are in seconds and are shown in ms, so 0.0045 becomes 4.50 ms. JSON
                // values are multiplied by 1, so they are shown as stored.
                textBuffer[i * 4 + 3] = String.Format("Time{0}: {1:0.00} ms",
                    new object[] { i + 1, result.Phase[i].Time * (fromJSON ? 1 : 1000) });
            }
            textBuffer[8] = String.Format("T1-T2: {0:0.00} ms", result.TDelta * (fromJSON ? 1 : 1000));
            textBuffer[9] = String.Format("Duration: {0:0.00} ms", result.Duration * (fromJSON ? 1 : 1000));
            // A ratio of exactly zero counts as absent. The null cell then prints as an empty
            // field in the last row.
            if (result.ChargeRatio != 0)
            {
                textBuffer[10] = String.Format("Charge Ratio: {0:0.00} %", result.ChargeRatio*(fromJSON?1:100));
            }
            string text = "";
            // Each of the four rows pairs phase 1's cell i with phase 2's cell i+4 in 20-character
            // left-aligned columns, after a blank six-character column.
            for (int i = 0; i < 4; i++)
            {
                text += String.Format("{0,-6} {1,-20} {2,-20}\r\n", new object[] { " ", textBuffer[i], textBuffer[i + 4] });
            }
            // T1-T2 and duration share one row, with a 17-character first column. The charge ratio
            // sits alone on the next row, with no trailing line break.
            text += String.Format("{0,-6} {1,-17} {2,-20}\r\n" + "{3, -20}", new object[] { " ", textBuffer[8], textBuffer[9], textBuffer[10] });
            graph.UpdatePulseText(text);
        }

        /// <summary>
        /// Builds the export list in a fixed order: waveform name, energy, load resistance, seven
        /// lines per phase, then T1-T2, duration and the optional charge ratio. Unlike ShowToGraph,
        /// it always multiplies times by 1000 and the ratio by 100, whatever the source.
        /// </summary>
        public override string[] GetResultDescription()
        {
            TEST_RESULT_BTE result = (TEST_RESULT_BTE)((PulseTestResultBTE)testResult).Result;
            ArrayList descriptions = new ArrayList();
            descriptions.Add(String.Format("Defibrillation Waveform, {0}", PulseWaveTypeText));
            descriptions.Add(String.Format("Joule, {0:0.00} J", Joule));
            descriptions.Add(String.Format("Load Resistance, {0} Ω", Resistance));
            for (int i = 0; i < 2; i++)
            {
                descriptions.Add(String.Format("V{0}max, {1:0.00} V", i + 1, result.Phase[i].Max));
                // Current is phase voltage divided by the handler's resistance, so a 1500 V peak
                // across 50 Ω gives 30.00 A. The voltage is a double, so a zero resistance yields
                // infinity or NaN rather than an exception.
                descriptions.Add(String.Format("I{0}max, {1:0.00} A", i + 1, result.Phase[i].Max/resistance));
                descriptions.Add(String.Format("V{0}avg, {1:0.00} V", i + 1, result.Phase[i].Avg));
                descriptions.Add(String.Format("I{0}avg, {1:0.00} A", i + 1, result.Phase[i].Avg/resistance));
                descriptions.Add(String.Format("V{0}min, {1:0.00} V", i + 1, result.Phase[i].Min));
                descriptions.Add(String.Format("I{0}min, {1:0.00} A", i + 1, result.Phase[i].Min/resistance));
                descriptions.Add(String.Format("Time{0}, {1:0.00} ms", i + 1, result.Phase[i].Time * 1000));
            }
            descriptions.Add(String.Format("T1-T2, {0:0.00} ms", result.TDelta * 1000));
            descriptions.Add(String.Format("Duration, {0:0.00} ms", result.Duration * 1000));
            if (result.ChargeRatio != 0)
            {
                descriptions.Add(String.Format("Charge Ratio, {0:0.00} %", result.ChargeRatio * 100));
            }
            return (string[])(descriptions.ToArray(typeof(string)));
        }
    }
}
