using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MivoZa
{
    /// <summary>
    /// The program's texts in the current language. Each language is one file lang/<Language>.txt
    /// beside MeldaRo.exe with lines key=value; English is used until another language is chosen.
    /// </summary>
    public class MultiLangHandler
    {
        static MultiLangHandler instance;

        Dictionary<string, string> texts = new Dictionary<string, string>();
        string language;

        public static MultiLangHandler Instance
        {
            get
            {
                if (instance == null)
                    instance = new MultiLangHandler();
                return instance;
            }
        }

        public static string LangFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(MultiLangHandler).Assembly.Location), "lang"); }
        }

        MultiLangHandler()
        {
            Language = "English";
        }

        /// <summary>
        /// The languages there is a file for.
        /// </summary>
        public string[] Languages
        {
            get
            {
                string[] files = Directory.GetFiles(LangFolder, "*.txt");
                for (int i = 0; i < files.Length; i++)
                    files[i] = Path.GetFileNameWithoutExtension(files[i]);
                Array.Sort(files);
                return files;
            }
        }

        public string Language
        {
            get { return language; }
            set
            {
                var loaded = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(Path.Combine(LangFolder, value + ".txt"), Encoding.UTF8))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                        loaded[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
                texts = loaded;
                language = value;
            }
        }

        /// <summary>
        /// null when the current language has no text for the key.
        /// </summary>
        public string GetText(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
