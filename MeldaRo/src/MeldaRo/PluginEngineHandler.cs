using System;
using System.Runtime.InteropServices;

namespace MeldaRo
{
    /// <summary>
    /// The plugin hands the result file name (without folder and extension) back through this.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public delegate void PluginResultFileName(string fileName);

    /// <summary>
    /// Callbacks into the program, passed by reference to each plugin entry point; the native side
    /// is `typedef struct { void (*SetResultFileName)(const char* fileName); } PluginEngineHandler;`.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PluginEngineHandler
    {
        public PluginResultFileName SetResultFileName;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PluginFormLoaded(ref PluginEngineHandler handler);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PluginPulseReceived(ref PluginEngineHandler handler);
}
