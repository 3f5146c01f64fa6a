using System;
using System.Runtime.InteropServices;
using MeldaRo;
using PelbeNor;

namespace GaldeDex
{
    /// <summary>
    /// This is a static P/Invoke wrapper. Any delegate passed as a callback must be kept referenced
    /// by the caller for as long as native code may invoke it, or the garbage collector may collect
    /// it.
    /// </summary>
    public class DFS100
    {
        /// <summary>
        /// Every entry point in this class loads from this native library file. It must be findable
        /// by the Windows DLL search at the first call.
        /// </summary>
        private const string DllFilePath = "device100.wtq";

        ///<summary>
        ///Initialize device, device connected callback is invoked when device is connected.
        ///</summary>
        ///<param name="connectedCb">device connected callback</param>
        ///<returns>Returns <c>true</c> if device connected or this function is called more than once, or <c>false</c> otherwise.</returns>
        ///<remarks>
        ///This function process handshake\reset routine with device.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSInit", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Init([MarshalAs(UnmanagedType.FunctionPtr)]ConnectedCallback connectedCb);

        ///<summary>
        ///Start to wait device connection.
        ///</summary>
        ///<param name="millisecondsTimeout">time-out in milliseconds</param>
        ///<returns>Returns <c>true</c> if connected or already connected, or <c>false</c> otherwise.</returns>
        ///<remarks>
        ///This function blocks until time-out expired or connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSConnect", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Connect(uint millisecondsTimeout);

        ///<summary>
        ///Free all resources.
        ///</summary>
        ///<remarks>
        ///This function is the counterpart of <c>Init</c>. usually you can call this before ending a program.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSFree", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Free();

        ///<summary>
        ///Get device model information.
        ///</summary>
        ///<param name="modelInfo">model information</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///Returns <c>false</c> if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSGetDeviceInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetDeviceInformation(out MODEL_INFORMATION modelInfo);

        ///<summary>
        ///Get device hardware information.
        ///</summary>
        ///<param name="hwInfo">hardware information</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///Returns <c>false</c> if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSGetHWInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetHWInformation(out HW_INFORMATION hwInfo);

        ///<summary>
        ///Get external load box hardware information.
        ///</summary>
        ///<param name="hwInfo">hardware information</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///Returns <c>false</c> if device not found or device not connected.
        ///</remarks>        
        [DllImport(DllFilePath, EntryPoint = "DFSGetExternalLoadBoxHWInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetExternalLoadBoxHWInformation(out HW_INFORMATION hwInfo);

        ///<summary>
        ///Get calibration information.
        ///</summary>
        ///<param name="calibrationInfo">calibration information</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///Returns <c>false</c> if device not found or device not connected.
        ///</remarks>        
        [DllImport(DllFilePath, EntryPoint = "DFSGetCalibrationInformation", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetCalibrationInformation(out CALIBRATION_INFOMATION calibrationInfo);

        ///<summary>
        ///Set calibration information.
        ///</summary>
        ///<param name="calibrationInfo">calibration information</param>
        [DllImport(DllFilePath, EntryPoint = "DFSSetCalibrationInformation", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCalibrationInformation(CALIBRATION_INFOMATION calibrationInfo);

        ///<summary>
        ///Get device serial number.
        ///</summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr DFSGetSerialNumber();

        ///<summary>
        ///Get external load box serial number.
        ///</summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DFSGetExternalLoadBoxSerialNumber();

        ///<summary>
        ///Get supported load resistance count.
        ///</summary>
        ///<remarks>
        ///Returns 0 if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSGetLoadResistanceCount", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLoadResistanceCount();

        ///<summary>
        ///Get preset load resistance.
        ///</summary>
        ///<returns>Returns preset resistance value.</returns>
        ///<remarks>
        ///Returns 0 if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSGetLoadResistance", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLoadResistance();

        ///<summary>
        ///Set preset load resistance.
        ///</summary>
        ///<param name="loadResistance">preset load resistance</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSSetLoadResistance", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetLoadResistance(int loadResistance);

        ///<summary>
        ///Test if preset load resistance is setted by external load box.
        ///</summary>
        ///<returns>Returns <c>true</c> if preset load resistance is setted by external load box.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSIsExternalLoadBoxAvailable", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsExternalLoadBoxAvailable();

        ///<summary>
        ///Get current energy measurement range.
        ///</summary>
        ///<param name="range">current energy measurement range</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///energy measurement range is a code to define the input voltage gain factor, the input voltage value will be people body ECG signal voltage *20000.
        ///</remarks>
        ///<remarks>
        ///Returns <c>false</c> if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSGetEnergyMeasurementRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetEnergyMeasurementRange(out int range);

        ///<summary>
        ///Set new value for energy measurement range.
        ///</summary>
        ///<param name="range">new energy measurement range</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///energy measurement range is a code to define energy measurement unit as follow.<br />
        ///<c>0</c>: muA<br />
        ///<c>1</c>: mA<br />
        ///<c>2</c>: muW<br />
        ///<c>3</c>: mW<br />
        ///Returns <c>false</c> if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSSetEnergyMeasurementRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetEnergyMeasurementRange(int range);

        ///<summary>
        ///Start test.
        ///The SDK will send specific pattern to device to loop back.
        ///The SDK will invoke the calback functions to process data or notify test has stopped.
        ///</summary>
        ///<param name="patternNumber">specific pattern to test device</param>
        ///<param name="millisecondsTimeout">0 means infinity</param>
        ///<param name="testResultCb">self define function to process data</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///<c>OutputSignalCallback</c> is invoked when device is outputing signal, sample rate: 4000 Hz.<br />
        ///<c>TestResultCallback</c> is invoked when time-out expired or <c>StopTest</c> is called or test occurrs an error.<br />
        ///signal frequency: 2Hz, 4Hz, 8Hz, 16Hz, 32Hz, 64Hz, 128Hz, 256Hz, 512Hz, 990Hz, 1.5625Hz, 10Hz, 20Hz, 30Hz, 40Hz, 50Hz, 60Hz, 70Hz, 80Hz, 90Hz, 100Hz, 110Hz, 120Hz, 130Hz, 140Hz, 200Hz, 300Hz, 400Hz, 550Hz, 600Hz, 700Hz, 800Hz, 900Hz, 1000Hz, 50Hz(DC 300mV), DC 5mV, DC 10mV, DC 20mV, DC 30mV, DC 50mV, DC 100mV, DC 150mV, DC 200mV, DC 300mV, DC 400mV, DC 500mV, DC 600mV, DC 700mV, DC 800mV, DC 900mV, 1mV To 4* @each 100 ms Increase 1mV, 4mV To -4* @each 100 ms Decrease 1mV, 1/8 Hz(DC 300mV), 1/16Hz(DC300mV), 1/32Hz(DC 300mV), 1/64Hz(DC 300mV), 1/128Hz(DC300mV), 1/256Hz(DC 300mV), 1/512Hz(DC 300mV), 1/1000Hz(DC 300mV), Log-sweep 1Hz to 1000Hz (DC 300mV), STB(40 bpm/Amplitude 300 mV), STB/ST Segment Only, WaveForm(Square wave), WaveForm(Arrhythmia model), WaveForm(monophasic action potential/ PAD Profile), WaveForm(Long-QT),  WaveForm(multiple periods of waveform)<br />
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSStartTest", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StartTest(int patternNumber, int millisecondsTimeout, [MarshalAs(UnmanagedType.FunctionPtr)]TestResultCallback testResultCb);

        ///<summary>
        ///Start test.
        ///The SDK will send specific pattern to device to loop back.
        ///The SDK will invoke the calback functions to process data or notify test has stopped.
        ///SDK will banned amplifier in well load box until pattern is stop. 
        ///</summary>
        ///<param name="patternNumber">specific pattern to test device</param>
        ///<param name="millisecondsTimeout">0 means infinity</param>
        ///<param name="outputSignalCb">self define function to process data</param>
        ///<param name="testResultCb">self define function to process data</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///<c>OutputSignalCallback</c> is invoked when device is outputing signal, sample rate: 4000 Hz.<br />
        ///<c>TestResultCallback</c> is invoked when time-out expired or <c>StopTest</c> is called or test occurrs an error.<br />
        ///signal frequency: 2Hz, 4Hz, 8Hz, 16Hz, 32Hz, 64Hz, 128Hz, 256Hz, 512Hz, 990Hz, 1.5625Hz, 10Hz, 20Hz, 30Hz, 40Hz, 50Hz, 60Hz, 70Hz, 80Hz, 90Hz, 100Hz, 110Hz, 120Hz, 130Hz, 140Hz, 200Hz, 300Hz, 400Hz, 550Hz, 600Hz, 700Hz, 800Hz, 900Hz, 1000Hz, 50Hz(DC 300mV), DC 5mV, DC 10mV, DC 20mV, DC 30mV, DC 50mV, DC 100mV, DC 150mV, DC 200mV, DC 300mV, DC 400mV, DC 500mV, DC 600mV, DC 700mV, DC 800mV, DC 900mV, 1mV To 4* @each 100 ms Increase 1mV, 4mV To -4* @each 100 ms Decrease 1mV, 1/8 Hz(DC 300mV), 1/16Hz(DC300mV), 1/32Hz(DC 300mV), 1/64Hz(DC 300mV), 1/128Hz(DC300mV), 1/256Hz(DC 300mV), 1/512Hz(DC 300mV), 1/1000Hz(DC 300mV), Log-sweep 1Hz to 1000Hz (DC 300mV), STB(40 bpm/Amplitude 300 mV), STB/ST Segment Only, WaveForm(Square wave), WaveForm(Arrhythmia model), WaveForm(monophasic action potential/ PAD Profile), WaveForm(Long-QT),  WaveForm(multiple periods of waveform)<br />
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSStartTestEx", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StartTestEx(int patternNumber, int millisecondsTimeout, [MarshalAs(UnmanagedType.FunctionPtr)]OutputSignalCallback outputSignalCb, [MarshalAs(UnmanagedType.FunctionPtr)]TestResultCallback testResultCb);

        ///<summary>
        ///Test device by DFS100 itself output specific pattern to loop back without external load box.
        ///</summary>
        ///<param name="patternNumber">specific pattern to test device</param>
        ///<param name="outputSignalCb">self define function to process data</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///<c>OutputSignalCallback</c> is invoked when device is outputing signal, sample rate: 4000 Hz.<br />
        ///signal frequency: 2Hz, 4Hz, 8Hz, 16Hz, 32Hz, 64Hz, 128Hz, 256Hz, 512Hz, 990Hz, 1.5625Hz, 10Hz, 20Hz, 30Hz, 40Hz, 50Hz, 60Hz, 70Hz, 80Hz, 90Hz, 100Hz, 110Hz, 120Hz, 130Hz, 140Hz, 200Hz, 300Hz, 400Hz, 550Hz, 600Hz, 700Hz, 800Hz, 900Hz, 1000Hz, 50Hz(DC 300mV), DC 5mV, DC 10mV, DC 20mV, DC 30mV, DC 50mV, DC 100mV, DC 150mV, DC 200mV, DC 300mV, DC 400mV, DC 500mV, DC 600mV, DC 700mV, DC 800mV, DC 900mV, 1mV To 4* @each 100 ms Increase 1mV, 4mV To -4* @each 100 ms Decrease 1mV, 1/8 Hz(DC 300mV), 1/16Hz(DC300mV), 1/32Hz(DC 300mV), 1/64Hz(DC 300mV), 1/128Hz(DC300mV), 1/256Hz(DC 300mV), 1/512Hz(DC 300mV), 1/1000Hz(DC 300mV), Log-sweep 1Hz to 1000Hz (DC 300mV), STB(40 bpm/Amplitude 300 mV), STB/ST Segment Only, WaveForm(Square wave), WaveForm(Arrhythmia model), WaveForm(monophasic action potential/ PAD Profile), WaveForm(Long-QT),  WaveForm(multiple periods of waveform)<br />
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSOutputECGEx", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool OutputECGEx(int patternNumber, [MarshalAs(UnmanagedType.FunctionPtr)]OutputSignalCallback outputSignalCb);

        ///<summary>
        ///Stop test.
        ///</summary>
        [DllImport(DllFilePath, EntryPoint = "DFSStopTest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopTest();

        ///<summary>
        ///Set Normal Sinus Rhythm (NSR) waveform bpm and voltage amplitude.
        ///</summary>
        ///<param name="bpm">beat per minutes</param>
        ///<param name="amplitude">voltage amplitude, unit mV</param>
        ///<remarks>
        ///bpm: 20 - 300is available.
        ///amplitude: 0.5 - 8.0 mV is available.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSSetNSRWaveform", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetNSRWaveform(int bpm, double amplitude);

        ///<summary>
        ///Set frequency for DC 300 *100 output.
        ///</summary>
        ///<param name="frequency">output signal frequency, unit Hz</param>
        ///<remarks>
        ///The available range of frequency: 0.001 Hz - 10 Hz
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSSetWaveformFrequency", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetWaveformFrequency(double frequency);

        ///<summary>
        ///Set TWAVE_SM_AMP for DC 300 *100 output.
        ///</summary>
        ///<param name="amplitude">TWAVE_SM_AMP voltage output, unit mV</param>
        [DllImport(DllFilePath, EntryPoint = "DFSSetWaveformAmplitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetWaveformAmplitude(double amplitude);

        ///<summary>
        ///Get gain and offset which are used to convert adc raw data to voltage.
        ///</summary>
        ///<param name="gain">first arg of polynomial equation f(x)=constant + f*x^1</param>
        ///<param name="offset">second arg of polynomial equation f(x)=constant + f*x^1</param>
        ///<remarks>
        ///The result is a set of DC calibration number. The SDK caller must use the coefficientsto convert raw data to physical values.<br />
        ///The caller conducts the calculation using a second-order polynomial equation. The resulting value represents the physical ECG voltage present at the output in microVolts.<br />
        ///Note: an error has ocurred if returned <c>gain</c> and <c>offset</c> are zero.<br />
        /// </remarks>
        ///<example>
        /// <code>
        /// DFS100.GetRawToVoltageCalibrationData(out var gain, out var offset);
        /// </code>
        /// </example>
        [DllImport(DllFilePath, EntryPoint = "DFSGetRawToVoltageCalibrationData", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRawToVoltageCalibrationData(out double gain, out double offset);

        ///<summary>
        ///Get load resistance of external box that currently connected.
        ///</summary>
        ///<returns>Returns resistance value.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSGetResistance", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetResistance();

        ///<summary>
        ///Get SampleRate.
        ///</summary>
        ///<returns>Returns sample rate in Hz.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSGetSampleRate", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetSampleRate();

        ///<summary>
        ///Read external voltage that acquired from DFS100 unit.
        ///</summary>
        ///<returns>Returns voltage value.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSReadExternalVoltage", CallingConvention = CallingConvention.Cdecl)]
        public static extern double ReadExternalVoltage();

        ///<summary>
        ///Read battery voltage that acquired from DFS100 in-box ADC.
        ///</summary>
        ///<returns>Returns voltage value.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSReadBatteryVoltage", CallingConvention = CallingConvention.Cdecl)]
        public static extern double ReadBatteryVoltage();

        ///<summary>
        ///Read temperature that acquired from DFS100 in-box sensor .
        ///</summary>
        ///<returns>Returns temperature *C.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSReadTemperature", CallingConvention = CallingConvention.Cdecl)]
        public static extern double ReadTemperature();

        ///<summary>
        ///Test if temperature is over limit(>= 70*C).
        ///</summary>
        ///<returns>Returns <c>true</c> if it is over limit.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSIsOverTemperature", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsOverTemperature();

        ///<summary>
        ///Get dac bits bumber that used in hardware design.
        ///</summary>
        ///<returns>Returns bit number.</returns>
        [DllImport(DllFilePath, EntryPoint = "DFSGetDACBits", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDACBits();

        ///<summary>
        ///Get gain and offset which are used to convert adc raw data to voltage in one channel.
        ///</summary>
        ///<param name="channel">channel to read calibration data 0~3</param>
        ///<param name="gain">first arg of polynomial equation f(x)=constant + f*x^1</param>
        ///<param name="offset">second arg of polynomial equation f(x)=constant + f*x^1</param>
        ///<remarks>
        ///The result is a set of DC calibration number. The SDK caller must use the coefficientsto convert raw data to physical values.<br />
        ///The caller conducts the calculation using a second-order polynomial equation. The resulting value represents the physical ECG voltage present at the output in microVolts.<br />
        ///Note: an error has ocurred if returned <c>gain</c> and <c>offset</c> are zero.<br />
        /// </remarks>
        ///<remarks>
        ///returns errnumber if device not found or device not connected.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSGetRawToVoltageCalibrationDataByChannel", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRawToVoltageCalibrationDataByChannel(int channel, out double gain, out double offset);

        ///<summary>
        ///Get device debug status.
        ///</summary>
        ///<param name="status">debug status</param>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DFSGetDebugStatus(IntPtr status);

        ///<summary>
        ///Load device firmware from signed bin file.
        ///</summary>
        ///<param name="file">MCU file path</param>
        ///<param name="mainVer">main version</param>
        ///<param name="subVer">sub version</param>
        ///<returns>Returns 0 if bin file is valid</returns>
        ///Must call <c>DFSUpdateFwBurnBinFile</c> after loading<br />
        ///
        [DllImport(DllFilePath, EntryPoint = "DFSUpdateFwLoadBinFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpdateFwLoadBinFile(string file, ref int mainVer, ref int subVer);

        ///<summary>
        ///Burn loaded device firmware to MCU flash.
        ///</summary>
        ///<param name="cb">update firmware progress callback</param>
        ///<returns>Returns 0 if success</returns>
        ///Must call <c>DFSUpdateFwLoadBinFile</c> before.<br />
        ///<c>UpdateBinFileProgressCallback</c> Result: 0 success, 1 failed, 2 timeout, 3 device disconnected.<br />
        ///
        [DllImport(DllFilePath, EntryPoint = "DFSUpdateFwBurnBinFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpdateFwBurnBinFile([MarshalAs(UnmanagedType.FunctionPtr)] FlashUpdteProgressCallback cb);

        ///<summary>
        ///Read license key.
        ///</summary>
        ///<returns>Returns license key data</returns>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool DFSReadLicenseKey(IntPtr data, int size);

        ///<summary>
        ///Write license key.
        ///</summary>
        ///<param name="data">license key data</param>
        ///<returns>Returns <c>true</c> if success.</returns>
        ///<remarks>
        ///license key data size must not large than 16 bytes
        ///</remarks>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool DFSWriteLicenseKey(byte[] data, int size);

        ///<summary>
        ///Calcute ecg waveform voltage range.
        ///</summary>
        ///<param name="data">ecg waveform data unit: mV</param>
        ///<remarks>
        ///If waveform is contain in the allowed range, fit it to allowed range. Otherwise flash addr is not changed internal
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSVariableECGWaveformFitVoltageRange", CallingConvention = CallingConvention.Cdecl)]
        public static extern void VariableECGWaveformFitVoltageRange(double[] data, int size);

        ///<summary>
        ///Save variable ecg waveform to flash.
        ///</summary>
        ///<remarks>
        ///All exist waveforms will be erased first.
        ///</remarks>
        ///<returns>Returns <c>true</c> if sucess.</returns>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool DFSSaveVariableECGWaveform(IntPtr waveform, int count, [MarshalAs(UnmanagedType.FunctionPtr)]FlashAccessProgressCallback cb);

        ///<summary>
        ///Get current variable waveforms on flash.
        ///</summary>
        ///<param name="loadAll">
        ///load all waveform data or not, if not load, all waveform data array is null.
        ///</param>
        ///<returns>Returns waveform count.</returns>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DFSGetVariableECGWaveform(IntPtr waveform, int count, bool loadAll, [MarshalAs(UnmanagedType.FunctionPtr)]FlashAccessProgressCallback cb);

        /// <summary>
        /// This takes a list of planned waveform sizes and sample rates and returns the flash usage
        /// as an integer percentage.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DFSGetVariableECGWaveformUsagePercent(int listSize, int[] listWaveformSize, int[] listWaveformSampleRate);

        ///<summary>
        ///Test if input signal out of range.
        ///</summary>
        ///<returns>Returns <c>true</c> if out of range.</returns>
        ///<remarks>
        ///This only worked when test is running, make sure <c>DFS100.StartTestEx</c> has been called. 
        ///All other query will return unavailable.
        ///</remarks>
        [DllImport(DllFilePath, EntryPoint = "DFSIsOverRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsOverRange();

        /// <summary>
        /// The bool result is marshalled as a single byte to match the native return type.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSCheckLicence", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool CheckLicence(LicenceFeature feature);

        /// <summary>
        /// This returns a pointer to a native ANSI string, which is wrapped by GetDeviceID.
        /// </summary>
        [DllImport(DllFilePath, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DFSGetDeviceID();

        /// <summary>
        /// The setting is filled by the native side through an out parameter, and there is no
        /// success flag.
        /// </summary>
        [DllImport(DllFilePath, EntryPoint = "DFSGetDemoMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetDemoMode(out DEMO_SETTING demoSetting);

        /// <summary>
        /// The serial number is read through the private pointer-returning import.
        /// </summary>
        public static string GetSerialNumber()
        {
            // The returned pointer is read as an ANSI string and not freed here, so the native
            // side keeps ownership of it. A null pointer gives a null string.
            return Marshal.PtrToStringAnsi(DFSGetSerialNumber());
        }

        public static string GetExternalLoadBoxSerialNumber() 
        {
            // The same ownership rule as the serial number applies: the native string is copied
            // and never freed.
            return Marshal.PtrToStringAnsi(DFSGetExternalLoadBoxSerialNumber());
        }

        /// <summary>
        /// The debug status is read through an unmanaged buffer because the import takes a raw
        /// pointer rather than the struct.
        /// </summary>
        public static void GetDebugStatus(ref DebugStatus status)
        {
            // The buffer size comes from the managed layout of DebugStatus, which must match what
            // the native side writes. The incoming value of status only supplies its type size.
            var dataPtr = Marshal.AllocHGlobal(Marshal.SizeOf(status));

            DFSGetDebugStatus(dataPtr);

            // The structure is read back from the buffer before it is freed. If DFSGetDebugStatus
            // throws, the buffer is not freed.
            status = (DebugStatus)Marshal.PtrToStructure(dataPtr, typeof(DebugStatus));
            Marshal.FreeHGlobal(dataPtr);
        }

        /// <summary>
        /// Returns the 16-byte license key, or null if the read fails.
        /// </summary>
        public static byte[] ReadLicenseKey()
        {
            // The license key is a fixed 16 bytes, matching the write limit. The buffer is
            // allocated in unmanaged memory so native code can fill it.
            var dataPtr = Marshal.AllocHGlobal(16);
            byte[] data = null;
            // On failure the buffer is not copied, and the method returns null instead of an
            // array.
            if (DFSReadLicenseKey(dataPtr, 16))
            {
                data = new byte[16];
                Marshal.Copy(dataPtr, data, 0, 16);
            }
            Marshal.FreeHGlobal(dataPtr);
            return data;
        }

        /// <summary>
        /// Sends the whole array length as the key size.
        /// </summary>
        public static bool WriteLicenseKey(byte[] data)
        {
            // A null data argument throws on Length. Keys longer than 16 bytes are passed through
            // as given, with no check made here.
            return DFSWriteLicenseKey(data, data.Length);
        }

        /// <summary>
        /// Marshals managed waveforms into a native struct array, saves it, then frees what was
        /// allocated here. Returns the native result.
        /// </summary>
        public static bool SaveVariableECGWaveform(ECGWaveform[] waveforms, FlashAccessProgressCallback cb)
        {
            if (waveforms == null || waveforms.Length == 0)
            {
                // An empty or null list is still passed to the native side as a zero count with no
                // callback. Because saving erases all stored waveforms first, this call can clear
                // the flash.
                return DFSSaveVariableECGWaveform(IntPtr.Zero, 0, null);
            }
            // Each element is a native VARIABLE_ECG_WAVEFORM laid out back to back, so element i
            // starts at array + SizeOf(VARIABLE_ECG_WAVEFORM) * i. For example, with a 24-byte
            // struct and 3 waveforms, the block is 72 bytes and element 2 starts at offset 48.
            var array = Marshal.AllocHGlobal(waveforms.Length * Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)));
            // The managed copies are kept so their Data pointers can be freed after the native
            // call. The native block holds only bit copies of these pointers.
            var variableWaveforms = new VARIABLE_ECG_WAVEFORM[waveforms.Length];
            for (var i = 0; i < waveforms.Length; i++)
            {
                // A waveform read without its samples (null Data) is sent with none.
                double[] data = waveforms[i].Data ?? new double[0];
                variableWaveforms[i] = new VARIABLE_ECG_WAVEFORM();
                variableWaveforms[i].Name = waveforms[i].Name;
                variableWaveforms[i].SampleRate = (int)waveforms[i].SampleRate;
                // Size counts samples, not bytes.
                variableWaveforms[i].Size = data.Length;
                // The samples are copied into unmanaged memory because the struct carries a raw
                // pointer to them. 1000 samples take 1000 * 8 = 8000 bytes.
                variableWaveforms[i].Data = Marshal.AllocHGlobal(variableWaveforms[i].Size * sizeof(double));
                // Size is the sample count, so Marshal.Copy copies every double in Data.
                Marshal.Copy(data, 0, variableWaveforms[i].Data, variableWaveforms[i].Size);
                // fDeleteOld is true, so StructureToPtr first releases any marshalled fields at
                // the target. The block comes from AllocHGlobal and is not zeroed, so on the first
                // write that memory is not yet a valid struct.
                Marshal.StructureToPtr(variableWaveforms[i], array + Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)) * i, true);
            }

            // The native call sees the waveforms only through unmanaged memory. All of it stays
            // allocated until the call returns, and the progress callback runs during the call.
            var result = DFSSaveVariableECGWaveform(array, waveforms.Length, cb);
            // Only the per-waveform sample buffers are freed here. The Name fields are marshalled
            // into the native block by StructureToPtr, and DestroyStructure is never called on
            // them.
            for (var i = 0; i < variableWaveforms.Length; i++)
            {
                Marshal.FreeHGlobal(variableWaveforms[i].Data);
            }
            Marshal.FreeHGlobal(array);
            return result;
        }

        /// <summary>
        /// Reads up to 50 stored waveforms. Returns null when none are found.
        /// </summary>
        public static ECGWaveform[] GetVariableECGWaveform(bool loadAll, FlashAccessProgressCallback cb)
        {
            // The native list holds at most 50 entries. The native side fills up to this many, and
            // the return value replaces count with the number actually stored.
            var count = 50;
            var ptr = Marshal.AllocHGlobal(count * Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)));
            // The native side fills the structs and owns the Data buffers they point to. This
            // method copies the samples out but never frees item.Data.
            count = DFSGetVariableECGWaveform(ptr, count, loadAll, cb);
            // A return of zero means nothing is stored, or the read failed. Either way the caller
            // gets null, not an empty array.
            if (count == 0)
            {
                Marshal.FreeHGlobal(ptr);
                return null;
            }
            var array = new ECGWaveform[count];
            for (var i = 0; i < count; i++)
            {
                // The same back-to-back layout as the save path is used: element i is at offset
                // SizeOf(VARIABLE_ECG_WAVEFORM) * i from ptr.
                var item = (VARIABLE_ECG_WAVEFORM)Marshal.PtrToStructure(ptr + Marshal.SizeOf(typeof(VARIABLE_ECG_WAVEFORM)) * i, typeof(VARIABLE_ECG_WAVEFORM));
                // Size is zero when loadAll is false or the waveform holds no samples. In that
                // case Data is not read, and the waveform is built with null data.
                if (item.Size == 0)
                {
                    array[i] = new ECGWaveform(item.Name, (uint)item.SampleRate, null);
                }
                else
                {
                    var data = new double[item.Size];
                    // item.Size is the sample count. It is copied as doubles from the native
                    // buffer into the managed array.
                    Marshal.Copy(item.Data, data, 0, item.Size);
                    array[i] = new ECGWaveform(item.Name, (uint)item.SampleRate, data);
                }
            }
            // Only the struct array allocated here is freed. The pointers it held are not released
            // by this method.
            Marshal.FreeHGlobal(ptr);
            return array;
        }

        /// <summary>
        /// Asks the native side how much flash the given waveforms would use.
        /// </summary>
        public static int GetVariableECGWaveformUsagePercent(int[] size, int[] sampleRate)
        {
            // size and sampleRate are taken as parallel arrays. Only size.Length is sent, so
            // sampleRate must have at least as many entries. A null size throws.
            return DFSGetVariableECGWaveformUsagePercent(size.Length, size, sampleRate);
        }

        /// <summary>
        /// Reads the device ID string from the native side.
        /// </summary>
        public static string GetDeviceID() 
        {
            // The ANSI string is copied from native memory, and the pointer is left owned by the
            // native side.
            return Marshal.PtrToStringAnsi(DFSGetDeviceID());
        }
    }
}
