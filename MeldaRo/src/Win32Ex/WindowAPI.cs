/*
 * Declares kernel32 and user32 entry points for loading a native library and finding an exported
 * function in it, and for reading, writing and refreshing a window's extended style.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Ex
{
    /// <summary>
    /// Win32 calls used by the plugin loader and the control extensions. Under Mono,
    /// MeldaRo.exe.config maps both libraries to the stand-in in stubs/win32.
    /// </summary>
    public static class WindowAPI
    {
        public enum WindowLongType
        {
            /// <summary>
            /// Win32 index of the extended window style for GetWindowLong and SetWindowLong.
            /// </summary>
            GWL_EXSTYLE = -20
        }

        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOMOVE = 0x0002;
        /// <summary>
        /// With SWP_NOSIZE and SWP_NOMOVE, a SetWindowPos call keeps the window's place and size
        /// and only makes Windows redraw the frame for a changed style.
        /// </summary>
        public const int SWP_FRAMECHANGED = 0x0020;

        /// <summary>
        /// With CharSet.Ansi the runtime passes the strings as ANSI text; GetProcAddress takes an
        /// ANSI function name in Win32.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Ansi)]
        public static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int index, int newLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
    }
}
