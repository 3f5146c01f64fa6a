using System;
using System.IO;
using Newtonsoft.Json;

namespace MeldaRo
{
    /// <summary>
    /// Device energy range codes, as DFS400.GetEnergyMeasurementRange reports them.
    /// </summary>
    public enum EnergyMeasurementRange
    {
        Adult = 0,
        Child = 1
    }

    /// <summary>
    /// The pass criteria of a test: for each load resistance (MainForm.resistanceValue) and each
    /// energy range, a base energy in joules and a percent, and the Max/Min they give. Saved as
    /// PassRange.json beside the exe and loaded from it at start; defaults when it is absent.
    /// </summary>
    public class PassRange
    {
        public struct RANGE
        {
            public int Min;
            public int Max;
        }

        public struct ITEM
        {
            public int Max;
            public int Min;
            public int Bass;
            public int Percent;
        }

        public struct DATA
        {
            public ITEM[] Mode;
        }

        public DATA[] data;

        public static string FilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(PassRange).Assembly.Location), "PassRange.json"); }
        }

        public PassRange(int count)
        {
            data = new DATA[count];
            for (int i = 0; i < count; i++)
            {
                data[i].Mode = new ITEM[2];
                SetRange(i, EnergyMeasurementRange.Adult, 230, 170, 200, 15);
                SetRange(i, EnergyMeasurementRange.Child, 57, 43, 50, 15);
            }
            if (File.Exists(FilePath))
            {
                DATA[] saved = JsonConvert.DeserializeObject<DATA[]>(File.ReadAllText(FilePath));
                Array.Copy(saved, data, Math.Min(saved.Length, count));
            }
        }

        public void SetRange(int index, EnergyMeasurementRange mode, int max, int min, int bass, int percent)
        {
            data[index].Mode[(int)mode] = new ITEM { Max = max, Min = min, Bass = bass, Percent = percent };
        }

        public void SavetoJSON()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
