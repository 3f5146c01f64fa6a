using System;
using System.Collections.Generic;
using System.IO;

namespace MeldaRo
{
    /// <summary>
    /// The plugin libraries (*.dll) in the Plugins folder beside MeldaRo.exe, and the one chosen to name
    /// the result files (-1: none, the default name is used).
    /// </summary>
    public class PluginHandler
    {
        static PluginHandler instance;

        public List<Plugin> Plugins = new List<Plugin>();
        public int SelectedPluginIndex = -1;
        public PluginEngineHandler EngineHandler;

        // Kept referenced: the plugins call it through EngineHandler.
        private PluginResultFileName resultFileNameCb;
        private string resultFileName;

        public static PluginHandler Instance
        {
            get
            {
                if (instance == null)
                    instance = new PluginHandler();
                return instance;
            }
        }

        public static string PluginFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(PluginHandler).Assembly.Location), "Plugins"); }
        }

        PluginHandler()
        {
            resultFileNameCb = new PluginResultFileName(onResultFileName);
            EngineHandler.SetResultFileName = resultFileNameCb;
        }

        private void onResultFileName(string fileName)
        {
            resultFileName = fileName;
        }

        /// <summary>
        /// Loads the plugin libraries again; the selection follows its plugin by name, or is -1
        /// when that plugin is gone.
        /// </summary>
        public void FindFolderDllFileName()
        {
            string selected = SelectedPluginIndex != -1 ? Plugins[SelectedPluginIndex].Name : null;

            Plugins.Clear();
            if (Directory.Exists(PluginFolder))
            {
                string[] files = Directory.GetFiles(PluginFolder, "*.dll");
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                    Plugins.Add(new Plugin(file));
            }

            SelectedPluginIndex = Plugins.FindIndex(p => p.Name == selected);
        }

        public void FormLoad()
        {
            if (SelectedPluginIndex != -1)
                Plugins[SelectedPluginIndex].FormLoaded(EngineHandler);
        }

        /// <summary>
        /// Tells the selected plugin that a pulse was received; returns the file name it handed
        /// back, or null when it handed back none.
        /// </summary>
        public string PulseReceived()
        {
            resultFileName = null;
            Plugins[SelectedPluginIndex].PulseReceived(EngineHandler);
            return resultFileName;
        }
    }
}
