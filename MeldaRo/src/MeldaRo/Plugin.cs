using System;
using System.Runtime.InteropServices;
using Win32Ex;
using System.Windows;
using System.IO;

namespace MeldaRo
{
    public class Plugin
    {
        #region --- fields ---
        string name;
        string filePath;
        /// <summary>
        /// Module handle from loading the file; it stays zero when the path is null or empty.
        /// </summary>
        IntPtr handle;

        /// <summary>
        /// Set only when the loaded module exports the matching function, so either delegate may
        /// stay null.
        /// </summary>
        PluginFormLoaded pluginFormLoaded;
        PluginPulseReceived pluginPulseReceived;
        #endregion

        #region --- pulibc properties ---
        public string Name
        {
            get { return name; }
        }
        public string FilePath
        {
            get { return filePath; }
        }
        #endregion

        #region --- constructors ---
        /// <summary>
        /// The name is the file name without folder or extension, so "C:\p\Echo.dll" gives "Echo";
        /// construction throws if a non-empty path cannot be loaded.
        /// </summary>
        public Plugin(string filePath)
        {
            this.filePath = filePath;
            this.name = Path.GetFileNameWithoutExtension(filePath);
            LoadDll(filePath);
        }
        #endregion

        #region --- public functions ---
        /// <summary>
        /// Does nothing when no FormLoaded export was found; otherwise the handler is passed by
        /// reference to the native function.
        /// </summary>
        public void FormLoaded(PluginEngineHandler engineHandler)
        {
            if (pluginFormLoaded != null) pluginFormLoaded(ref engineHandler);
        }

        /// <summary>
        /// Works like FormLoaded, but calls the PulseReceived export.
        /// </summary>
        public void PulseReceived(PluginEngineHandler engineHandler)
        {
            if (pluginPulseReceived != null) pluginPulseReceived(ref engineHandler);
        }
        #endregion

        #region --- private functions ---
        void LoadDll(string filePath)
        {
            // With no path, the plugin keeps no module and no delegates, so both public calls do
            // nothing.
            if (string.IsNullOrEmpty(filePath))
            {   // no predefined file path
                this.handle = System.IntPtr.Zero;
                return;
            }

            
            handle = WindowAPI.LoadLibrary(filePath);
            // A zero handle is treated as a failed load and reported with the path.
            if (handle == IntPtr.Zero)
            {
                throw new Exception(string.Format("load plugin failed - {0}", filePath));
            }
            
            // get plugin functions
            IntPtr pFormLoaded = WindowAPI.GetProcAddress(handle, "FormLoaded");
            // Each export is optional; a missing one leaves its delegate null rather than failing
            // the load.
            if (pFormLoaded != IntPtr.Zero)
                pluginFormLoaded = Marshal.GetDelegateForFunctionPointer(pFormLoaded, typeof(PluginFormLoaded)) as PluginFormLoaded;
            IntPtr pPulseReceived = WindowAPI.GetProcAddress(handle, "PulseReceived");
            if (pPulseReceived != IntPtr.Zero)
                pluginPulseReceived = Marshal.GetDelegateForFunctionPointer(pPulseReceived, typeof(PluginPulseReceived)) as PluginPulseReceived;
        }
        #endregion
    }
}
