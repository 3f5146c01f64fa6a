/*
 * Declares the managed shapes used to exchange data with a native device SDK: structs laid out to
 * match native memory, enums whose numbers cross that boundary, and cdecl callback delegates for
 * connection, signal output, test results and flash progress. Structs use the default sequential
 * layout. MarshalAs attributes fix the inline array and string sizes and the one-byte bools so
 * each managed layout matches its native counterpart.
 */
using System;
using System.Runtime.InteropServices;

namespace PelbeNor
{
    public struct MODEL_INFORMATION
    {
        /// <summary>
        /// ProductName is embedded inline as exactly two chars, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] ProductName;
        public byte GenerationNumber;
        public byte ModelNumber;
        public int Year;
        public int SerialNumber;
    }

    public struct HW_INFORMATION
    {
        public int FWMajorVersion;
        public int FWMinorVersion;
        public int FWBuildVersion;
        public int HWMajorVersion;
        public int HWMinorVersion;
    }

    public struct CALIBRATION_INFOMATION
    {
        public UInt32 CalibrationDate;
        public Int32 ShockTimes;
    };

    /// <summary>
    /// The explicit numbers are what get passed to the SDK. 7 and 11 through 16 have no name here,
    /// and renumbering any member changes the value sent.
    /// </summary>
    public enum ECGPattern
    {
        ECGPatternVT = 0,
        ECGPatternVFCoarse = 1,
        ECGPatternNSR = 2,
        ECGPatternVFFine = 3,
        ECGPatternAF = 4,
        ECGPatternAsystole = 5,
        ECGPatternVTPlus = 6,
        ECGPatternSine = 8,
        ECGPatternSquare = 9,
        ECGPatternTriangle = 10,
        ECGPatternCustom1 = 17
    };

    /// <summary>
    /// PulseWaveformType
    /// </summary>
    public enum PulseWaveformType
    {
        PulseWaveformUnknown = 0,
        PulseWaveformMDP = 1,
        PulseWaveformMUD = 2,
        PulseWaveformMTE = 3,
        PulseWaveformBTE = 4,
        PulseWaveformPBW = 5,
        PulseWaveformRBW = 6,
        PulseWaveformABW = 7,
        PulseWaveformSAW = 8,
    };

    /// <summary>
    /// Common header for every test result. data points to size items in unmanaged memory, so it
    /// must be copied out, for example with Marshal.Copy, before managed use.
    /// </summary>
    public struct TEST_RESULT
    {
        public double J;
        public IntPtr data;
        public UInt32 size;
        public Int32 WaveformType;
        public Int32 StartPosition;
        public Int32 EndPosition;
    };

    public struct PHASE_POINT
    {
        public double Max;
        public double Min;
        public double Avg;
        public double Time;
        public double Tilt;
        public double Slope;
    };

    /// <summary>
    /// Each TEST_RESULT_* struct starts with TEST_RESULT at offset 0. A pointer to any of them can
    /// therefore be read as TEST_RESULT first, to get WaveformType, before the full struct is read.
    /// </summary>
    public struct TEST_RESULT_MDP
    {
        public TEST_RESULT TestResult;
        public double VMax;
        public double T10;
        public double T50;
        public double Tr;
    };

    public struct TEST_RESULT_MUD
    {
        public TEST_RESULT TestResult;
        public double V1Max;
        public double V2Max;
        public double T10;
        public double T50;
        public double Tr;
    };

    public struct TEST_RESULT_MTE
    {
        public TEST_RESULT TestResult;
        public PHASE_POINT Phase;
    };

    public struct TEST_RESULT_BTE
    {
        public TEST_RESULT TestResult;

        /// <summary>
        /// Two PHASE_POINT records are stored inline, one after the other, rather than behind a
        /// pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public PHASE_POINT[] Phase;

        public double TDelta;
        public double Duration;
        public double ChargeRatio;
    };

    public struct TEST_RESULT_PBW
    {
        public TEST_RESULT TestResult;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public PHASE_POINT[] Phase;

        public double TDelta;
        public double DutyCycle;
        public double Frequency;
        public double Duration;
        public double ChargeRatio;
    };

    public struct TEST_RESULT_ABW
    {
        public TEST_RESULT TestResult;
        public PHASE_POINT PhaseOne;
        public double PhaseTwoMax;
        public double PhaseTwoT10;
        public double PhaseTwoT50;
        public double TDelta;
    };

    public struct DebugStatus
    {
        public float AEDJoule1;
        public float AEDJoule2;
        public int PlayMode;
    };

    public struct VARIABLE_ECG_WAVEFORM
    {
        /// <summary>
        /// Name takes 64 inline chars, so at most 63 characters plus the terminator survive
        /// marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Name;

        public int SampleRate;

        public int Size;

        /// <summary>
        /// Data is a raw pointer to the samples; nothing in this struct owns or frees that memory.
        /// </summary>
        public IntPtr Data;
    }

    /// <summary>
    /// Native code does not keep a cdecl delegate alive. The managed instance must stay referenced
    /// for as long as the SDK may call it, or the call can reach a collected delegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ConnectedCallback(bool connected);



    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OutputSignalCallback(double time, double amplitude);

    /// <summary>
    /// The bool return value goes back to the native caller.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate bool TestResultCallback(IntPtr result);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FlashAccessProgressCallback(IntPtr handle, uint bytes, uint totalBytes);

    /// <summary>
    /// Values count up from 0 in declaration order, so Erase is 0, Completed is 5 and ControlError
    /// is 11.
    /// </summary>
    public enum ISPState
    {
        Erase = 0,
        Write,
        Verify,
        Update,
        WaitReconnect,
        Completed,
        EraseError,
        UpdateError,
        VerifyError,
        ConnectError,
        ReConnectError,
        ControlError
    };

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FlashUpdteProgressCallback(int state, uint bytes, uint totalBytes);

    /// <summary>
    /// The values are distinct bits, so features can be combined with OR; for example, Analysis |
    /// Barcode is 5.
    /// </summary>
    public enum LicenceFeature
    {
        Analysis        = 1,
        SupportDFS200   = 2,
        Barcode         = 4
    };

    /// <summary>
    /// File formats read by ECGRaw.GetWaveformRawData.
    /// </summary>
    public enum RawFormat
    {
        MivoZa = 0
    };

    public struct DEMO_SETTING
    {
        /// <summary>
        /// I1 marshals each bool as one byte instead of the default four-byte Win32 BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool isDemoMode;

        [MarshalAs(UnmanagedType.I1)]
        public bool AnalysisKey;

        [MarshalAs(UnmanagedType.I1)]
        public bool UserDefineECGKey;

        [MarshalAs(UnmanagedType.I1)]
        public bool BarcodeKey;

        [MarshalAs(UnmanagedType.I1)]
        public bool LoadEnable;

        public int DefibWaitTime;

        /// <summary>
        /// DefibDataPath is stored inline as exactly 32 chars.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] DefibDataPath;

        public int DefibTimerMode;

        public int ShowMoreLeftData;

        public int ShowMoreRightData;
    };
}
