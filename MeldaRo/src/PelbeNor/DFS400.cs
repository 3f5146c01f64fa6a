/*
 * Declares P/Invoke bindings to two native libraries, with managed wrappers that copy data across
 * the boundary. ECGRaw reads a waveform from a file into a double array and frees the native
 * buffer afterwards. DFS400 binds the device library. Most of its entry points take an IntPtr
 * handle, and a few private imports are reached only through wrappers that allocate, copy and free
 * unmanaged memory. Native success flags come back as one-byte bools, and callbacks are passed as
 * function pointers. If the native side keeps a callback after the call returns, the caller must
 * hold a reference to the delegate so the garbage collector does not collect it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using MeldaRo;

namespace PelbeNor
{
    public class ECGRaw
    {
        // x86
        const string DllFilePath = "ECGRawx86.dll";

        /// <summary>
        /// The signal string is marshalled as a null-terminated ANSI string.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "ECGConfigSignalChannel", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ConfigSignalChannel(string signal);

        /// <summary>
        /// The library allocates the returned buffer of doubles and reports the sample rate and the
        /// element count through the out parameters. The buffer must be released with
        /// ECGFreeMemory, which is exposed as FreeMemory.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "ECGGetWaveformRawData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ECGGetWaveformRawData(RawFormat format, string filePath, double startTime, double endTime, out uint samplingFrequency, out uint dataSize);

        [DllImport(DllFilePath, EntryPoint = "ECGFreeMemory", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeMemory(IntPtr buffer);

        /// <summary>
        /// Returns null when the library returns a null pointer. Otherwise it copies size doubles
        /// into a managed array and frees the native buffer. For example, a size of 1000 gives a
        /// 1000-element array filled from 8000 bytes.
        /// </summary>
        public static double[] GetWaveformRawData(RawFormat format, string filePath, double startTime, double endTime, out uint samplingFrequency)
        {
            uint size;
            IntPtr ptr = ECGGetWaveformRawData(format, filePath, startTime, endTime, out samplingFrequency, out size);
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            double[] temp = new double[size];
            Marshal.Copy(ptr, temp, 0, (int)size);
            FreeMemory(ptr);
       
            return temp;
        }
    }

    /// <summary>
    /// Pack = 1 lays the fields out without padding, so they must match the native struct byte for
    /// byte. On a 32-bit process SampleRate sits at offset 0, Size at 8, Data at 12 and cb at 16,
    /// for 20 bytes in all. When the struct is passed by ref to SetPlayRawECG, cb is marshalled as
    /// a function pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct PLAY_RAW_DATA
    {
        public double SampleRate;
        public int Size;
        public IntPtr Data;
        public OutputSignalCallback cb;
        public PLAY_RAW_DATA(double sampleRate, int size, IntPtr data, OutputSignalCallback cb)
        {
            this.SampleRate = sampleRate;
            this.Size = size;
            this.Data = data;
            this.cb = cb;
        }
    }

    public class DFS400
    {
        /// <summary>
        /// The name carries an extension, so the Windows loader uses it as given instead of
        /// appending .dll.
        /// </summary>
        const string DllFilePath = "device.wtq";

        /// <summary>
        /// The callback is marshalled as an unmanaged function pointer and may be called by the
        /// library after Init returns.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSInit", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Init([MarshalAs(UnmanagedType.FunctionPtr)]ConnectedCallback connectedCb);

        /// <summary>
        /// Waits up to millisecondsTimeout milliseconds and returns a native pointer.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSConnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Connect(uint millisecondsTimeout);

        [DllImport(DllFilePath, EntryPoint = "DFSFree", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Free(IntPtr handle);

        /// <summary>
        /// I1 reads the result as a one-byte C++ bool. Without it, the default four-byte Win32 BOOL
        /// marshalling would read bytes the native function never set.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSGetDeviceInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetDeviceInformation(IntPtr handle, out MODEL_INFORMATION modelInfo);

        [DllImport(DllFilePath, EntryPoint = "DFSGetHWInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetHWInformation(IntPtr handle, out HW_INFORMATION hwInfo);

        [DllImport(DllFilePath, EntryPoint = "DFSGetCalibrationInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetCalibrationInformation(IntPtr handle, out CALIBRATION_INFOMATION calibrationInfo);

        /// <summary>
        /// Returns a pointer to an ANSI string owned by the library. GetSerialNumber copies it, and
        /// no managed code frees it.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSGetSerialNumber", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DFSGetSerialNumber(IntPtr handle);

        [DllImport(DllFilePath, EntryPoint = "DFSGetLoadResistance", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLoadResistance(IntPtr handle);

        [DllImport(DllFilePath, EntryPoint = "DFSSetLoadResistance", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetLoadResistance(IntPtr handle, int loadResistance);

        [DllImport(DllFilePath, EntryPoint = "DFSGetEnergyMeasurementRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetEnergyMeasurementRange(IntPtr handle, out int range);

        [DllImport(DllFilePath, EntryPoint = "DFSSetEnergyMeasurementRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetEnergyMeasurementRange(IntPtr handle, int range);

        [DllImport(DllFilePath, EntryPoint = "DFSStartTest", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StartTest(IntPtr handle, int patternNumber, int millisecondsTimeout, [MarshalAs(UnmanagedType.FunctionPtr)]TestResultCallback testResultCb);

        /// <summary>
        /// Same as StartTest, but it also takes a callback for the output signal.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSStartTestEx", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StartTestEx(IntPtr handle, int patternNumber, int millisecondsTimeout, [MarshalAs(UnmanagedType.FunctionPtr)]OutputSignalCallback outputSignalCb, [MarshalAs(UnmanagedType.FunctionPtr)]TestResultCallback testResultCb);

        [DllImport(DllFilePath, EntryPoint = "DFSOutputECGEx", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool OutputECGEx(IntPtr handle, int patternNumber, [MarshalAs(UnmanagedType.FunctionPtr)]OutputSignalCallback outputSignalCb);

        [DllImport(DllFilePath, EntryPoint = "DFSStopTest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopTest(IntPtr handle);

        [DllImport(DllFilePath, EntryPoint = "DFSSetNSRWaveform", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetNSRWaveform(IntPtr handle, int bpm, double amplitude);

        [DllImport(DllFilePath, EntryPoint = "DFSSetWaveformFrequency", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetWaveformFrequency(IntPtr handle, double frequency);

        [DllImport(DllFilePath, EntryPoint = "DFSSetWaveformAmplitude", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetWaveformAmplitude(IntPtr handle, double amplitude);

        [DllImport(DllFilePath, EntryPoint = "DFSSetFrequency", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetFrequency(IntPtr handle, double frequency);

        [DllImport(DllFilePath, EntryPoint = "DFSSetFrequencyEx", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetFrequencyEx(IntPtr handle, double frequency);

        [DllImport(DllFilePath, EntryPoint = "DFSSetAmplitude", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetAmplitude(IntPtr handle, double amplitude);
        
        /// <summary>
        /// Both calibration values are written by the native call into the caller's variables.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSGetRawToVoltageCalibrationData", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRawToVoltageCalibrationData(IntPtr handle, out double gain, out double offset);

        [DllImport(DllFilePath, EntryPoint = "DFSGetResistance", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetResistance(IntPtr handle);

        [DllImport(DllFilePath, EntryPoint = "DFSGetSampleRate", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetSampleRate(IntPtr handle);

        [DllImport(DllFilePath, EntryPoint = "DFSIsOverTemperature", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsOverTemperature(IntPtr handle);

        /// <summary>
        /// The three version numbers are passed by ref, so the native call can write them back into
        /// the caller's variables.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSUpdateFwLoadBinFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpdateFwLoadBinFile(IntPtr handle, string file, ref int mainVer, ref int subVer, ref int buildVer);

        /// <summary>
        /// The handle is passed by ref, so the native call can overwrite the caller's handle
        /// variable. Later calls should use the value it holds after return.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSUpdateFwBurnBinFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpdateFwBurnBinFile(ref IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)]FlashUpdteProgressCallback cb);

        /// <summary>
        /// Takes a caller-allocated unmanaged buffer of the given size. It is reached only through
        /// ReadLicenseKey.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSReadLicenseKey", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool DFSReadLicenseKey(IntPtr handle, IntPtr data, int size);

        [DllImport(DllFilePath, EntryPoint = "DFSWriteLicenseKey", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool DFSWriteLicenseKey(IntPtr handle, byte[] data, int size);

        /// <summary>
        /// double[] is blittable, so the array is pinned and passed as a pointer to its elements.
        /// Any changes the native code makes to the elements are visible in the caller's array.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSVariableECGWaveformFitVoltageRange", CallingConvention = CallingConvention.Cdecl)]
        public static extern void VariableECGWaveformFitVoltageRange(IntPtr handle, double[] data, int size);

        [DllImport(DllFilePath, EntryPoint = "DFSSaveVariableECGWaveform", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool DFSSaveVariableECGWaveform(IntPtr handle, IntPtr waveform, int count, [MarshalAs(UnmanagedType.FunctionPtr)]FlashAccessProgressCallback cb);

        [DllImport(DllFilePath, EntryPoint = "DFSGetVariableECGWaveform", CallingConvention = CallingConvention.Cdecl)]
        static extern int DFSGetVariableECGWaveform(IntPtr handle, IntPtr waveform, int count, bool loadAll, [MarshalAs(UnmanagedType.FunctionPtr)]FlashAccessProgressCallback cb);

        /// <summary>
        /// Takes two parallel arrays whose shared length is listSize.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSGetVariableECGWaveformUsagePercent", CallingConvention = CallingConvention.Cdecl)]
        static extern int DFSGetVariableECGWaveformUsagePercent(IntPtr handle, int listSize, int[] listWaveformSize, int[] listWaveformSampleRate);

        [DllImport(DllFilePath, EntryPoint = "DFSIsOverRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsOverRange(IntPtr handle);

        [DllImport(DllFilePath, EntryPoint = "DFSCheckLicence", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool CheckLicence(IntPtr handle, LicenceFeature feature);

        [DllImport(DllFilePath, EntryPoint = "DFSGetDeviceID", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DFSGetDeviceID(IntPtr handle);

    
        [DllImport(DllFilePath, EntryPoint = "DFSGetDemoMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetDemoMode(IntPtr handle, out DEMO_SETTING demoSetting);

        [DllImport(DllFilePath, EntryPoint = "DFSGetECGOnStatus", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetECGOnStatus(IntPtr handle);

        /// <summary>
        /// The struct is passed by reference. Its delegate field is marshalled as a function
        /// pointer together with the other fields.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSSetPlayRawECG", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPlayRawECG(IntPtr handle, ref PLAY_RAW_DATA pECG);
      
        /// <summary>
        /// Releases buffers returned by DFSGenECGWaveform, as GetECGWaveformEx does.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSMemFree", CallingConvention = CallingConvention.Cdecl)]
        public static extern void MemFree(IntPtr data);


        [DllImport(DllFilePath, EntryPoint = "DFSGenECGWaveform", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DFSGenECGWaveform(IntPtr handle,ref ECG_WAVEFORM waveform, ref int pECGNum, out double scale);

        /// <summary>
        /// Public, and also reached through the OutputAdjectECGEx wrapper, which takes the struct
        /// by value.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSOutputAdjectECGEx", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DFSOutputAdjectECGEx(IntPtr handle, ref ECG_WAVEFORM waveform, [MarshalAs(UnmanagedType.FunctionPtr)]OutputSignalCallback outputSignalCb);


        [DllImport(DllFilePath, EntryPoint = "DFSSetGain", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetGain(IntPtr hanlde, double gain);

        [DllImport(DllFilePath, EntryPoint = "DFSAutoSeqMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AutoSeqMode(IntPtr hanlde, bool enable);

        /// <summary>
        /// PtrToStringAnsi copies the native string into a managed one, and returns null if the
        /// native call returns a null pointer.
        /// </summary>
        public static string GetSerialNumber(IntPtr handle)
        {
            return Marshal.PtrToStringAnsi(DFSGetSerialNumber(handle));
        }
       
        /// <summary>
        /// Reads into a fixed 16-byte unmanaged buffer. It returns a 16-byte copy on success and
        /// null on failure. The buffer is freed in both cases.
        /// </summary>
        public static byte[] ReadLicenseKey(IntPtr handle)
        {
            IntPtr data = Marshal.AllocHGlobal(16);
            byte[] result = null;
            if (DFSReadLicenseKey(handle, data, 16))
            {
                result = new byte[16];
                Marshal.Copy(data, result, 0, 16);
            }
            Marshal.FreeHGlobal(data);
            return result;
        }

        public static bool WriteLicenseKey(IntPtr handle, byte[] data)
        {
            // The size sent is the array's own length. A null array throws before the native call.
            return DFSWriteLicenseKey(handle, data, data.Length);
        }

        /// <summary>
        /// Returns the native success flag. For a null or empty list, it sends a zero pointer, a
        /// count of zero and no progress callback.
        /// </summary>
        public static bool SaveVariableECGWaveform(IntPtr handle, ECGWaveform[] waveforms, FlashAccessProgressCallback cb)
        {
            if (waveforms == null || waveforms.Length == 0)
                return DFSSaveVariableECGWaveform(handle, IntPtr.Zero, 0, null);

            // Allocates one contiguous block with room for one native struct per waveform. Entry i
            // is written at offset i times the struct size.
            IntPtr p = Marshal.AllocHGlobal(waveforms.Length * Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)));
            VARIABLE_ECG_WAVEFORM[] struts = new VARIABLE_ECG_WAVEFORM[waveforms.Length];

            for (int i = 0; i < waveforms.Length; i++)
            {
                // An entry read without its samples (null data) is sent with none.
                double[] data = waveforms[i].Data ?? new double[0];
                struts[i] = new VARIABLE_ECG_WAVEFORM();
                struts[i].Name = waveforms[i].Name;
                // The sample rate is truncated to int for the native struct.
                struts[i].SampleRate = (int)waveforms[i].SampleRate;
                struts[i].Size = data.Length;
                // Each waveform gets its own unmanaged sample buffer. For example, 500 samples
                // take 500 × 8 = 4000 bytes, and the struct points to that buffer.
                struts[i].Data = Marshal.AllocHGlobal(struts[i].Size * sizeof(double));
                Marshal.Copy(data, 0, struts[i].Data, struts[i].Size);
                Marshal.StructureToPtr(struts[i], p + Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)) * i, true);
            }

            // The native call must finish using the struct block and the sample buffers before it
            // returns, because both are freed right after.
            var result = DFSSaveVariableECGWaveform(handle, p, waveforms.Length, cb);

            // Frees each sample buffer before the block that points to them.
            for (int i = 0; i < struts.Length; i++)
            {
                Marshal.FreeHGlobal(struts[i].Data);
            }

            Marshal.FreeHGlobal(p);
            return result;
        }

        /// <summary>
        /// Returns null when the device reports no entries. Otherwise it returns one managed
        /// waveform per entry, with the samples copied out of native memory.
        /// </summary>
        public static ECGWaveform[] GetVariableECGWaveform(IntPtr handle, bool loadAll, FlashAccessProgressCallback cb)
        {
            // Tells the native call there is room for 50 entries. The call returns how many it
            // wrote, and only that many are read.
            int count = 50;
            var p = Marshal.AllocHGlobal(count * Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)));
            count = DFSGetVariableECGWaveform(handle, p, count, loadAll, cb);
            if (count == 0)
            {
                Marshal.FreeHGlobal(p);
                return null;
            }
            ECGWaveform[] ret = new ECGWaveform[count];
            for (int i = 0; i < count; i++)
            {
                var strut = (VARIABLE_ECG_WAVEFORM)Marshal.PtrToStructure(p + Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)) * i, typeof(VARIABLE_ECG_WAVEFORM));
                // An entry with no samples keeps null data. SaveVariableECGWaveform sends such an
                // entry back with zero samples.
                if (strut.Size == 0)
                    ret[i] = new ECGWaveform(strut.Name, (uint)strut.SampleRate, null);
                else
                {
                    double[] waveform = new double[strut.Size];
                    Marshal.Copy(strut.Data, waveform, 0, strut.Size);
                    ret[i] = new ECGWaveform(strut.Name, (uint)strut.SampleRate, waveform);
                }
            }
            Marshal.FreeHGlobal(p);
            return ret;
        }

        public static int GetVariableECGWaveformUsagePercent(IntPtr handle, int[] size, int[] sampleRate)
        {
            // The list size comes from size alone, so sampleRate must be at least as long as size.
            return DFSGetVariableECGWaveformUsagePercent(handle, size.Length, size, sampleRate);
        }

        public static string GetDeviceID(IntPtr handle)
        {
            return Marshal.PtrToStringAnsi(DFSGetDeviceID(handle));
        }

        /// <summary>
        /// The struct is a copy, so any changes the native call makes to it through ref never reach
        /// the caller. The out parameter scale is written by the native call.
        /// </summary>
        public static int[] GetECGWaveformEx(IntPtr handle, ECG_WAVEFORM waveform, out double scale)
        {

            int pECGNum = 0;
            var ptr = DFSGenECGWaveform(handle, ref waveform, ref pECGNum, out scale);
            // The driver sets pECGNum to the sample count. The buffer is copied, then released
            // through MemFree. A null buffer means the driver failed, and null is returned.
            if (ptr == IntPtr.Zero)
                return null;
            int[] values = new int[pECGNum];
            Marshal.Copy(ptr, values, 0, pECGNum);
            MemFree(ptr);
            return values;
        }

        public static bool OutputAdjectECGEx(IntPtr handle, ECG_WAVEFORM waveform,OutputSignalCallback outputSignalCb)
        {
            // waveform is this method's own copy, so the caller's struct is not changed by the ref
            // call.
            return DFSOutputAdjectECGEx(handle, ref waveform, outputSignalCb);
        }


        /// <summary>
        /// With Pack = 1 and an ANSI character set, the native layout is 5 doubles (40 bytes), then
        /// 8 ints (32 bytes), then 12 one-byte chars, for 84 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct ECG_WAVEFORM
        {
            public double Frequency;            // 心率值: 30 ~ 200
            public double Amplitude;            // PQRST幅度: 0.05(50mV) ~ 6.0(6000mV)
            public double TWave;                // T波幅度: -1.0 ~ 1.0; defualt = 0.2
            public double PWave;                // P波幅度: -1.0 ~ 1.0; default = 0.2
            public double STSegment;            // ST段幅度: -1.0 ~ 1.0; default = 0.0
            public int DCOffsetVariable;        // 只有在Custom ECG才有效, 直流偏移可调范围
            public int DCOffset;                // 直流偏移: 0 ~ 6.0(6000mV); default = 0
            public int TimePeriod;              // 心跳时间，单位ms; default = 1000
            public int PRInterval;              // PR间隔,单位ms; default = 200
            public int QRSDuration;             // QRS间隔,单位ms; default = 80
            public int TDuration;               // T间隔,单位ms; default = 120
            public int QTInterval;              // QT间隔, 单位ms; default = 360
            public int PDuration;               // P间隔, 单位ms; default = 120
            /// <summary>
            /// Marshalled inline as 12 single-byte characters because of CharSet.Ansi, not as a
            /// pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] Reserved;             // Set to Zero.
        }
    }
}
