/*
 * Collects pulse records stored in per-day folders under Utils.DataFolder and turns them into
 * dictionaries or PulseRecord objects with sampled waveforms. LoadRecords walks the day folders
 * through LoadRecordsByFolder. That method fills records with a JSON summary path when one exists
 * under Utils.MetaFolder, or else with the CSV summary path. When enabled, it also fills the
 * parallel rawDataPaths list of ".raw.csv" files. The second LoadRecords overload then parses each
 * summary and its raw file into a PulseRecord. GetSelectDictinary reads one summary by index and
 * so depends on an earlier LoadRecords call.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MivoZa;

namespace MeldaRo
{
    public class RecordsParser
    {
        private ArrayList records;//record파일들의 집단 저장
        /// <summary>
        /// Raw waveform paths, each at the same index as its summary in records; only the
        /// LoadRecords overload that builds PulseRecords creates this list.
        /// </summary>
        private ArrayList rawDataPaths;
        /// <summary>
        /// Capacity of the FeaturePoints and FeaturePointsKeyword arrays; a summary with more
        /// stored keywords than this throws IndexOutOfRangeException.
        /// </summary>
        private int featurePointsMax = 64;
        /// <summary>
        /// Keeps only digits and dots, and a dot only once a digit has been kept, so "50.5 Ohm"
        /// gives "50.5", ".5" gives "5" and "-3" gives "3". Text with no digits gives an empty
        /// string, which later fails to parse.
        /// </summary>
        private static string StringWithoutUnit(string str)
        {
            var sb = new StringBuilder();
            foreach (var c in str)
            {
                if (c >= '0' && c <= '9' || (c == '.' && sb.Length > 0))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// A missing folder is skipped, so days with no data add nothing. Only summaries with a
        /// matching ".raw.csv" beside them are listed. A ".raw.csv" file also matches "*.csv", but
        /// its partner would have to end in ".raw.raw.csv", so it is listed only if such a file
        /// exists.
        /// </summary>
        private void LoadRecordsByFolder(string csvFolder)
        {
            if (!Directory.Exists(csvFolder))
            {
                return;
            }

            var csvDirInfo = new DirectoryInfo(csvFolder);
            // Sorting by creation time keeps the list, and every index taken from it, in the order
            // the files were created.
            var csvFiles = csvDirInfo.GetFiles("*.csv", SearchOption.TopDirectoryOnly).OrderBy(p => p.CreationTime).ToArray();

            // New feature : if there is no json file, just opening csv file
            foreach (var csvFile in csvFiles)
            {
                // The JSON summary is found by swapping the data folder for the meta folder in the
                // full path and changing the extension, so "shot1.csv" in a day folder maps to
                // "shot1.json" in the matching meta day folder.
                string jsonFile = Path.ChangeExtension(csvFile.FullName.Replace(Utils.DataFolder, Utils.MetaFolder), ".json");
                string rawFile = Path.ChangeExtension(csvFile.FullName, ".raw.csv");
                if (File.Exists(rawFile))
                {
                    if (File.Exists(jsonFile))
                    {
                        records.Add(jsonFile);
                    }
                    else
                    {
                        records.Add(csvFile.FullName);
                    }

                    // The list-only LoadRecords overload does not reset rawDataPaths, so it
                    // appends to whatever list already exists, or adds nothing while the list is
                    // null.
                    if (rawDataPaths != null)
                    {
                        rawDataPaths.Add(rawFile);
                    }
                }
            }
        }
        /// <summary>
        /// Expects a flat JSON object whose values read as strings; the result replaces whatever
        /// dictionary the caller passed in.
        /// </summary>
        private void ConvertJSONToDictionary(string path, out Dictionary<string, string> dictionary)
        {
            var jsonData = File.ReadAllText(path);
            dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
        }
        private void ConvertCSVToDictionary(string path, out Dictionary<string, string> dictionary)
        {
            // Each line is split on commas, and its first two fields become key and value; a line
            // without a comma, or a first field seen twice, makes this throw.
            dictionary = File.ReadLines(path).Select(line => line.Split(',')).ToDictionary(line => line[0], line => line[1]);
        }
        /// <summary>
        /// Reads the JSON summary at records[index]; if the file is gone, the record keeps only its
        /// file name and empty feature arrays.
        /// </summary>
        private void ConvertJSONToPulseRecord(int index, out PulseRecord pulseRecord)
        {
            pulseRecord = new PulseRecord();
            pulseRecord.FileName = Path.GetFileName((String)records[index]);
            pulseRecord.FeaturePoints = new string[featurePointsMax];
            pulseRecord.FeaturePointsKeyword = new string[featurePointsMax];
            if (File.Exists((string)records[index]))
            {
                using (StreamReader sr = File.OpenText((String)records[index]))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    JObject jobj = (JObject)JToken.ReadFrom(reader);
                    // Both key spellings are accepted: "PulseType" is used when present, otherwise
                    // "Defibrillation Waveform"; Resistance falls back to "Load Resistance" the
                    // same way.
                    pulseRecord.PulseType         = (string)(jobj.SelectToken("PulseType") == null ? jobj.SelectToken("['Defibrillation Waveform']") : jobj.SelectToken("PulseType"));
                    pulseRecord.Joule             = (string)jobj.SelectToken("Joule");
                    pulseRecord.Resistance        = (string)(jobj.SelectToken("Resistance") == null ? jobj.SelectToken("['Load Resistance']") : jobj.SelectToken("Resistance"));
                    pulseRecord.StartPosition     = (string)jobj.SelectToken("['Start Position']");
                    pulseRecord.EndPosition       = (string)jobj.SelectToken("['End Position']");
                    pulseRecord.ECGPlayed         = (string)jobj.SelectToken("['ECG Waveform Type']");
                    pulseRecord.APVersion         = (string)jobj.SelectToken("['AP Version']");
                    int i = 0;
                    // Every top-level property except the six listed below becomes a feature point
                    // in file order, so PulseType, Joule and Resistance appear here too; i counts
                    // only the kept properties, leaving no gaps in the arrays.
                    foreach (string keyword in jobj.Properties().Select(p => p.Name).ToList())
                    {
                        if (keyword.Equals("Start Position") || keyword.Equals("End Position") ||
                            keyword.Equals("Time")           || keyword.Equals("Date")         ||
                            keyword.Equals("ECG Waveform Type") || keyword.Equals("FileName"))
                        {
                            continue;
                        }
                        pulseRecord.FeaturePointsKeyword[i] = keyword; 
                        // The bracket form of SelectToken lets keys that contain spaces be looked
                        // up.
                        pulseRecord.FeaturePoints[i] = (string)jobj.SelectToken("['" + keyword + "']");
                        ++i;
                    }
                }
            }
        }
        /// <summary>
        /// Reads a two-column CSV summary with no header whose first rows are positional: pulse
        /// type, then energy, then an optional resistance row, then any further keyword and value
        /// rows.
        /// </summary>
        private void ConvertCSVToPulseRecord(int index, out PulseRecord pulseRecord)
        {
            pulseRecord = new PulseRecord();
            pulseRecord.FileName = Path.GetFileName((String)records[index]);
            pulseRecord.FeaturePoints = new string[featurePointsMax];
            pulseRecord.FeaturePointsKeyword = new string[featurePointsMax];
            // CSV summaries carry no played ECG name, so this is filled from the main form's
            // current pattern name.
            pulseRecord.ECGPlayed        = MainForm.Instance.patternName;
            // Without this, CsvHelper would treat the first row as a header, and the pulse type
            // row would not be read as data.
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = false,
            };

            int fpNum = 0;
            using (var reader = new StreamReader((String)records[index]))
            using (var csv = new CsvReader(reader, config))
            {
                // Each positional Read is checked first, so a short file leaves the later fields
                // null.
                if (csv.Read())
                {
                    pulseRecord.PulseType = csv.GetField(1);
                    pulseRecord.FeaturePointsKeyword[fpNum] = csv.GetField(0);
                    pulseRecord.FeaturePoints[fpNum++] = pulseRecord.PulseType;
                }
                if (csv.Read())
                {
                    pulseRecord.Joule = csv.GetField(1);
                    pulseRecord.FeaturePointsKeyword[fpNum] = csv.GetField(0);
                    pulseRecord.FeaturePoints[fpNum++] = pulseRecord.Joule;
                }
                if (csv.Read())
                {
                    // When the third row is neither "Resistance" nor "Load Resistance", that row
                    // is not stored anywhere and the resistance falls back to "50".
                    if (csv.GetField(0) == "Resistance" || csv.GetField(0) == "Load Resistance")
                    {
                        pulseRecord.Resistance = csv.GetField(1);
                        pulseRecord.FeaturePointsKeyword[fpNum] = csv.GetField(0);
                        pulseRecord.FeaturePoints[fpNum++] = pulseRecord.Resistance;
                    }
                    else
                    {
                        // No resistance, set to default 50
                        pulseRecord.Resistance = "50";
                    }
                }
                // Start and End Position go only into their own properties, not into the feature
                // points; every other row takes the next feature slot.
                while (csv.Read())
                {
                    if (csv.GetField(0) == "Start Position")
                    {
                        pulseRecord.StartPosition = csv.GetField(1);
                    }
                    else if (csv.GetField(0) == "End Position")
                    {
                        pulseRecord.EndPosition = csv.GetField(1);
                    }
                    else
                    {
                        pulseRecord.FeaturePointsKeyword[fpNum] = csv.GetField(0);
                        pulseRecord.FeaturePoints[fpNum++] = csv.GetField(1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null before any LoadRecords call, and an index outside the loaded list throws.
        /// The file is read again on each call.
        /// </summary>
        public Dictionary<String, String> GetSelectDictinary(int index)
        {
            if (records == null)
            {
                return null;
            }
            Dictionary<string, string> recordDictionary = new Dictionary<string, string>();
            // The stored path picks the parser: ".json" in its name means a JSON summary, and
            // anything else is read as comma-separated lines.
            if (Path.GetFileName((String)records[index]).Contains(".json"))
            {
                ConvertJSONToDictionary((String)records[index], out recordDictionary);
            }
            else
            {
                ConvertCSVToDictionary((String)records[index], out recordDictionary);
            }
            return recordDictionary;
        }
        /// <summary>
        /// Lists summaries without parsing them; outRecords is the same list object that is stored
        /// in the field.
        /// </summary>
        public void LoadRecords(DateTime dateFrom, DateTime dateTo, out ArrayList outRecords)
        {
            records = new ArrayList();
            // Both ends are inclusive, and each day maps to a folder named by its eight-digit
            // year, month and day; if dateFrom's time of day is later than dateTo's, the last day
            // is not reached.
            for (DateTime date = dateFrom; date <= dateTo; date = date.AddDays(1))
            {
                LoadRecordsByFolder(Path.Combine(Utils.DataFolder, date.ToString("yyyyMMdd")));
            }
            outRecords = records;
        }
        /// <summary>
        /// Builds one PulseRecord per listed summary and fills its Voltage points from the matching
        /// raw file; entries whose raw file cannot be opened are removed from both lists and from
        /// the result.
        /// </summary>
        public void LoadRecords(DateTime dateFrom, DateTime dateTo, out ArrayList outRecords, out PulseRecord[] pulseRecords)
        {
            records = new ArrayList();
            rawDataPaths = new ArrayList();
            for (DateTime date = dateFrom; date <= dateTo; date = date.AddDays(1))
            {
                LoadRecordsByFolder(Path.Combine(Utils.DataFolder, date.ToString("yyyyMMdd")));
            }
            // Get the volatage data of csv files
            pulseRecords = new PulseRecord[records.Count];
            // records.Count is read on each pass because entries may be removed inside the loop.
            for (int i = 0; i < records.Count; i++)
            {
                // if record is json
                if (Path.GetFileName((String)records[i]).Contains(".json"))
                {
                    ConvertJSONToPulseRecord(i, out pulseRecords[i]);
                }
                else // if record is csv
                {
                    ConvertCSVToPulseRecord(i, out pulseRecords[i]);
                }
                try
                {
                    // rawDataPaths[i] pairs with records[i] because LoadRecordsByFolder adds to
                    // both lists together.
                    using (var reader = new StreamReader((String)rawDataPaths[i]))
                    using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                    {
                        var records = csv.GetRecords<PulseRawData>();
                        ArrayList values = new ArrayList();
                        try
                        {
                            // Rows are parsed lazily as the loop runs, so a bad row throws here;
                            // the empty catch ends reading but keeps the points collected so far.
                            foreach (var record in records)
                            {
                                // The display mode is read from MainForm.Instance for every row.
                                if (MainForm.Instance.Display == ShockDisplay.ShockDisplayVoltage)
                                {
                                    // Time is multiplied by 1000, so 0.002 becomes 2 on the x
                                    // axis; y is the raw voltage in voltage mode and voltage
                                    // divided by resistance otherwise.
                                    values.Add(new PointF(record.Time * 1000, record.Voltage));
                                }
                                else
                                {
                                    float resistance;
                                    // The text is reduced to its number first, so "50 Ohm" gives
                                    // 50. A point of 100 then becomes 100 / 50 = 2. Text without a
                                    // number counts as 50.
                                    if (!float.TryParse(StringWithoutUnit(pulseRecords[i].Resistance), NumberStyles.Float, CultureInfo.InvariantCulture, out resistance))
                                        resistance = 50;
                                    values.Add(new PointF(record.Time * 1000, record.Voltage / resistance));
                                }
                            }
                        }
                        catch(Exception)
                        {

                        }
                        // An empty raw file, or one that fails on its first row, gives an empty
                        // Voltage array rather than null.
                        pulseRecords[i].Voltage = (PointF[])values.ToArray(typeof(PointF));
                    }
                }
                catch (IOException)
                {
                    // If we can't read the data, remove the entry 
                    records.RemoveAt(i);
                    // After the removal, the next pass reuses index i, so pulseRecords[i] is
                    // overwritten by the following record's result.
                    rawDataPaths.RemoveAt(i);
                    // Decrease the index since we removed one entry
                    i--;
                }
            }
            // The records that could not be read leave no slot behind.
            Array.Resize(ref pulseRecords, records.Count);
            outRecords = records;
        }
    }
}
