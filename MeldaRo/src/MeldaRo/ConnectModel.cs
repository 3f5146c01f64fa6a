/*
 * Routes each device call from the UI to one of two vendor SDKs, DFS100 or DFS400, depending on
 * which one reported a connection. The constructor registers a connection callback with both SDKs.
 * Those handlers run on the main form's thread, set connected100 or connected400, record the last
 * SDK to connect in preConnected100, and raise deviceConnected. Each public method checks those
 * flags, with DFS100 taking priority, and either forwards the call or returns a default. When a
 * connected device drops, Disconnect stops and frees that SDK and re-initializes both, unless Free
 * was last called with update set.
 */
using System.Windows.Forms;
using GaldeDex;

namespace MeldaRo
{
    enum Model
    {
        DFS200,
        DFS360,
        DFS400,
    }

    enum SDK
    {
        DFS100,
        DFS400
    }
    /// <summary>
    /// Result type for the wrappers below. ConnectModel itself only ever returns True or False,
    /// never NotSupport.
    /// </summary>
    public enum APIResult
    {
        True,   
        False,
        NotSupport
    }

    public class ConnectModel : UserControl
    {
        /// <summary>
        /// Only the two connection handlers change these flags. If both are true, every method
        /// takes the DFS100 path.
        /// </summary>
        bool connected100 = false;
        bool connected400 = false;
        /// <summary>
        /// Records which SDK connected most recently: true after a DFS100 connect, false after a
        /// DFS400 connect. Disconnects never clear it, so ReconnectUSB and the firmware methods can
        /// still choose an SDK after the device is gone. It starts false, which makes DFS400 the
        /// default.
        /// </summary>
        bool preConnected100 = false;
        /// <summary>
        /// Set by Free. When true, Disconnect does not re-initialize either SDK after a device
        /// drops.
        /// </summary>
        bool updateFW = false;        
        /// <summary>
        /// The handler delegates are kept in fields so the same instances go to every Init and
        /// BeginInvoke call. They also stay referenced by this object for as long as the SDKs may
        /// call them.
        /// </summary>
        GaldeDex.ConnectedCallback connectedCb100;
        GaldeDex.ConnectedCallback connectedCb400;
        // static: singleton, for fast coding ?
        private static ConnectModel theInstance;
        /// <summary>
        /// Returns the most recently constructed ConnectModel, or null until one has been built.
        /// </summary>
        public static ConnectModel Instance
        {
            get
            {
                return theInstance;
            }
        }

        public ConnectModel()
        {
            theInstance = this;
            
            connectedCb100 = DeviceConnectedHandler100;
            connectedCb400 = DeviceConnectedHandler400;
            // Both SDKs are registered here. Whichever one reports a device decides which path
            // later calls take.
            GaldeDex.DFS100.Init(connectedCb100);
            PelbeNor.DFS400.Init(connectedCb400);
        }

        /// <summary>
        /// Re-registers only the SDK that last connected, according to preConnected100. With no
        /// earlier connection, that is DFS400.
        /// </summary>
        public void ReconnectUSB()
        {
            if (preConnected100)
            {
                GaldeDex.DFS100.Init(connectedCb100);
            }
            else
            {
                PelbeNor.DFS400.Init(connectedCb400);
            }
        }

        /// <summary>
        /// Releases the connected SDK and stores update for Disconnect to read. Returns false,
        /// touching neither SDK, when nothing is connected. The connected flags are not cleared
        /// here; they change only when an SDK reports the disconnect.
        /// </summary>
        public bool Free(bool update)
        {
            if (!connected100 && !connected400)
                return false;
            else if (connected100)
                GaldeDex.DFS100.Free();
            else
                PelbeNor.DFS400.Free();

            updateFW = update;
            return true;
        }

        public APIResult GetDeviceInformation(out GaldeDex.MODEL_INFORMATION modelInfo)
        {
            if (!connected100 && !connected400)
            {
                // Out parameters must be assigned on every path, so an empty struct is returned
                // together with False.
                modelInfo = new GaldeDex.MODEL_INFORMATION();
                return APIResult.False;
            }

            // DFS100 wins when both flags are set, and the same order is used in every method
            // below.
            if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.GetDeviceInformation(out modelInfo));
            else
                return Bool2APIResult(PelbeNor.DFS400.GetDeviceInformation(out modelInfo));
        }

        public APIResult GetHWInformation(out GaldeDex.HW_INFORMATION hwInfo)
        {
            if (!connected100 && !connected400)
            {
                hwInfo = new GaldeDex.HW_INFORMATION();
                return APIResult.False;
            }

            if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.GetHWInformation(out hwInfo));
            else
                return Bool2APIResult(PelbeNor.DFS400.GetHWInformation(out hwInfo));
        }

        public APIResult GetCalibrationInformation(out GaldeDex.CALIBRATION_INFOMATION info)
        {
            if (!connected100 && !connected400)
            {
                info = new GaldeDex.CALIBRATION_INFOMATION();
                return APIResult.False;
            }

            // The DFS200 series gets no calibration data through this wrapper: it returns an empty
            // struct and False even when a device is connected.
            if (MainForm.Instance.modelSeries == ModelSeries.DFS200)
            {
                info = new GaldeDex.CALIBRATION_INFOMATION();
                return APIResult.False;
            }

            if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.GetCalibrationInformation(out info));
            else
                return Bool2APIResult(PelbeNor.DFS400.GetCalibrationInformation(out info));
        }

        /// <summary>
        /// The SDK call's result is ignored, so True is returned whenever a device is connected.
        /// </summary>
        public APIResult SetCalibrationInformation(GaldeDex.CALIBRATION_INFOMATION calibrationInfo)
        {
            if (!connected100 && !connected400)
                return APIResult.False;
            else if (connected100)
            {
                GaldeDex.DFS100.SetCalibrationInformation(calibrationInfo);
                return APIResult.True;
            }
            else
            {
                PelbeNor.DFS400.SetCalibrationInformation(calibrationInfo);
                return APIResult.True;
            }
        }

        public string GetSerialNumber()
        {
            // Returns an empty string when nothing is connected.
            if (!connected100 && !connected400)
                return "";
            else if (connected100)
                return GaldeDex.DFS100.GetSerialNumber();
            else
                return PelbeNor.DFS400.GetSerialNumber();
        }

        public int GetLoadResistance()
        {
            if (!connected100 && !connected400)
                return 0;
            else if (connected100)
                return GaldeDex.DFS100.GetLoadResistance();
            else
                return PelbeNor.DFS400.GetLoadResistance();
        }

        public bool SetLoadResistance(int loadResistance)
        {
            // Unlike the getters, this still forwards to DFS400 and returns its result when no
            // device is connected.
            if (!connected100 && !connected400)
                return PelbeNor.DFS400.SetLoadResistance(loadResistance);
            else if (connected100)
                return GaldeDex.DFS100.SetLoadResistance(loadResistance);
            else
                return PelbeNor.DFS400.SetLoadResistance(loadResistance);

        }

        public APIResult GetEnergyMeasurementRange(out int range)
        {
            if (!connected100 && !connected400)
            {
                range = 0;
                return APIResult.False;
            }

            // For the DFS200 series, range is 0 and the result is False, so the result alone
            // cannot tell an unsupported series from a missing device.
            if (MainForm.Instance.modelSeries == ModelSeries.DFS200)
            {
                range = 0;
                return APIResult.False;
            }

            if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.GetEnergyMeasurementRange(out range));        
            else
                return Bool2APIResult(PelbeNor.DFS400.GetEnergyMeasurementRange(out range));
        }

        public APIResult SetEnergyMeasurementRange(int range)
        {
            if (!connected100 && !connected400)
                return APIResult.False;

            if (MainForm.Instance.modelSeries == ModelSeries.DFS200)
                return APIResult.False;

            if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.SetEnergyMeasurementRange(range));
            else
                return Bool2APIResult(PelbeNor.DFS400.SetEnergyMeasurementRange(range));
        }

        public APIResult StartTest(int patternNumber, int millisecondsTimeout, GaldeDex.TestResultCallback testResultCb)
        {
            // With neither flag set, the call goes to DFS400 rather than failing, and that SDK
            // decides the outcome. StartTestEx, OutputECG, StopTest, the waveform setters,
            // GetResistance, GetSampleRate, CheckLicence and GetDemoMode use the same fallback.
            if (!connected100 && !connected400)
                return Bool2APIResult(PelbeNor.DFS400.StartTest(patternNumber, millisecondsTimeout, testResultCb));
            else if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.StartTest(patternNumber, millisecondsTimeout, testResultCb));
            else
                return Bool2APIResult(PelbeNor.DFS400.StartTest(patternNumber, millisecondsTimeout, testResultCb));
        }

        public bool StartTestEx(int patternNumber, int millisecondsTimeout, GaldeDex.OutputSignalCallback outputSignalCb, GaldeDex.TestResultCallback testResultCb)
        {
            if (!connected100 && !connected400)
                return PelbeNor.DFS400.StartTestEx(patternNumber, millisecondsTimeout, outputSignalCb, testResultCb);
            else if (connected100)
                return GaldeDex.DFS100.StartTestEx(patternNumber, millisecondsTimeout, outputSignalCb, testResultCb);
            else
                return PelbeNor.DFS400.StartTestEx(patternNumber, millisecondsTimeout, outputSignalCb, testResultCb);
        }

        public APIResult OutputECG(int patternNumber, GaldeDex.OutputSignalCallback outputSignalCb)
        {
            // Both SDKs are called through OutputECGEx, with the pattern number and the signal
            // callback.
            if (!connected100 && !connected400)
                return Bool2APIResult(PelbeNor.DFS400.OutputECGEx(patternNumber, outputSignalCb));
            else if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.OutputECGEx(patternNumber, outputSignalCb));
            else
                return Bool2APIResult(PelbeNor.DFS400.OutputECGEx(patternNumber, outputSignalCb));
        }

        public bool StopTest()
        {
            if (!connected100 && !connected400)
            {
                PelbeNor.DFS400.StopTest();
            }
            else if (connected100)
            {
                GaldeDex.DFS100.StopTest();
            }
            else
            {
                PelbeNor.DFS400.StopTest();
            }
            // Always returns true; the SDK's own outcome is not reported.
            return true;
        }

        public APIResult SetNSRWaveform(int bpm, double amplitude)
        {
            if (!connected100 && !connected400)
                PelbeNor.DFS400.SetNSRWaveform(bpm, amplitude);
            if (connected100)
                GaldeDex.DFS100.SetNSRWaveform(bpm, amplitude);
            else
                PelbeNor.DFS400.SetNSRWaveform(bpm, amplitude);

            // Reports True whatever the SDK did.
            return APIResult.True;
        }

        public APIResult SetWaveformFrequency(double frequency)
        {
            if (!connected100 && !connected400)
            {
                PelbeNor.DFS400.SetWaveformFrequency(frequency);
                return APIResult.True;
            }
            else if (connected100)
            {
                GaldeDex.DFS100.SetWaveformFrequency(frequency);
            }
            else
            {
                PelbeNor.DFS400.SetWaveformFrequency(frequency);
            }
            return APIResult.True;
        }

        public APIResult SetWaveformAmplitude(double amplitude)
        {
            if (!connected100 && !connected400)
            {
                PelbeNor.DFS400.SetWaveformAmplitude(amplitude);
                return APIResult.True;
            }
            else if (connected100)
            {
                GaldeDex.DFS100.SetWaveformAmplitude(amplitude);
            }
            else
            {
                PelbeNor.DFS400.SetWaveformAmplitude(amplitude);
            }
            return APIResult.True;
        }

        public APIResult GetRawToVoltageCalibrationData(out double gain, out double offset)
        {
            // With nothing connected, the DFS400 SDK still fills gain and offset, but the result
            // is False. With a device connected, True is returned without checking the SDK result.
            if (!connected100 && !connected400)
            {
                PelbeNor.DFS400.GetRawToVoltageCalibrationData(out gain, out offset);
                return APIResult.False;
            }
            else if (connected100)
            {
                GaldeDex.DFS100.GetRawToVoltageCalibrationData(out gain, out offset);
            }
            else
            {
                PelbeNor.DFS400.GetRawToVoltageCalibrationData(out gain, out offset);
            }
            return APIResult.True;
        }

        public double GetResistance()
        {
            if (!connected100 && !connected400)
                return PelbeNor.DFS400.GetResistance();
            else if (connected100)
                return GaldeDex.DFS100.GetResistance();
            else
                return PelbeNor.DFS400.GetResistance();
        }

        public int GetSampleRate()
        {
            if (!connected100 && !connected400)
                return PelbeNor.DFS400.GetSampleRate();
            else if (connected100)
                return GaldeDex.DFS100.GetSampleRate();
            else
                return PelbeNor.DFS400.GetSampleRate();
        }

        public APIResult ReadBatteryVoltage(out double batteryVoitage)
        {
            // Once a device is connected these readers return True. Only the no-device case gives
            // False with 0.0.
            if (!connected100 && !connected400)
            {
                batteryVoitage = 0.0;
                return APIResult.False;
            }

            else if (connected100)
                batteryVoitage = GaldeDex.DFS100.ReadBatteryVoltage();
            else
                batteryVoitage = PelbeNor.DFS400.ReadBatteryVoltage();

            return APIResult.True;
        }

        public APIResult ReadTemperature(out double temperature)
        {
            if (!connected100 && !connected400)
            {
                temperature = 0.0;
                return APIResult.False;
            }

            else if (connected100)
                temperature = GaldeDex.DFS100.ReadTemperature();
            else
                temperature = PelbeNor.DFS400.ReadTemperature();

            return APIResult.True;
        }

        public bool IsOverTemperature()
        {
            // Returns false when nothing is connected.
            if (!connected100 && !connected400)
                return false;
            else if (connected100)
                return GaldeDex.DFS100.IsOverTemperature();
            else
                return PelbeNor.DFS400.IsOverTemperature();
        }

        public APIResult GetDACBits(out int DACBits)
        {
            if (!connected100 && !connected400)
            {
                DACBits = 0;
                return APIResult.False;
            }
            else if (connected100)
                DACBits = GaldeDex.DFS100.GetDACBits();
            else
                DACBits = PelbeNor.DFS400.GetDACBits();

            return APIResult.True;
        }

        public int UpdateFwLoadBinFile(string file,ref int mainVer, ref int subVer, ref int buildVer)
        {
            // Chooses a firmware loader from MainForm's model series and the last connected SDK.
            // DFS200 or DFS300 with preConnected100 set uses the DFS100 loader, which takes no
            // buildVer, so buildVer keeps the caller's value. DFS400 with DFS400 last connected
            // uses the DFS400 loader. Otherwise the result is -7 for DFS400 after a DFS100
            // connection, -8 when modelSeries is 0, and -9 when no branch matched.
            if ((MainForm.Instance.modelSeries == ModelSeries.DFS200) || (MainForm.Instance.modelSeries == ModelSeries.DFS300))
            {
                if (preConnected100)
                {        
                   return GaldeDex.DFS100.UpdateFwLoadBinFile(file, ref mainVer, ref subVer);
                }            
            }
            if ((MainForm.Instance.modelSeries == ModelSeries.DFS400) && (!preConnected100))
            {
                return PelbeNor.DFS400.UpdateFwLoadBinFile(file, ref mainVer, ref subVer, ref buildVer);
            }
            else if ((MainForm.Instance.modelSeries == ModelSeries.DFS400) && (preConnected100))
            {
                return -7;
            }
            else if (MainForm.Instance.modelSeries == 0)
            {
                return -8;
            }

            return -9;
        }      

        public int UpdateFwBurnBinFile(GaldeDex.FlashUpdteProgressCallback cb)
        {
            // Picks the SDK from preConnected100 instead of the connected flags, the same choice
            // ReconnectUSB makes, so it still selects one after Free has released the device.
            if (preConnected100)
                return GaldeDex.DFS100.UpdateFwBurnBinFile(cb);
            else
                return PelbeNor.DFS400.UpdateFwBurnBinFile(cb);
        }

        public APIResult ReadLicenseKey(out byte[] licenseKey)
        {
            if (!connected100 && !connected400)
            {
                // Returns an empty array, not null, when nothing is connected.
                licenseKey = new byte[0];
                return APIResult.False;
            }

            if (connected100)
                licenseKey = GaldeDex.DFS100.ReadLicenseKey();
            else
                licenseKey = PelbeNor.DFS400.ReadLicenseKey();

            return APIResult.True;
        }
        public bool WriteLicenseKey(byte[] data)
        {
            if (!connected100 && !connected400)
                return false;

            if (connected100)
                return GaldeDex.DFS100.WriteLicenseKey(data);
            else
                return PelbeNor.DFS400.WriteLicenseKey(data);
        }

        /// <summary>
        /// Returns True whenever a device is connected; the SDK result is not passed back.
        /// </summary>
        public APIResult VariableECGWaveformFitVoltageRange(double[] data, int size)
        {
            if (!connected100 && !connected400)
                return APIResult.False;   

            if (connected100)
                GaldeDex.DFS100.VariableECGWaveformFitVoltageRange(data, size);
            else
                PelbeNor.DFS400.VariableECGWaveformFitVoltageRange(data, size);

            return APIResult.True;
        }

        public APIResult SaveVariableECGWaveform(ECGWaveform[] waveforms, GaldeDex.FlashAccessProgressCallback cb)
        {
            if (!connected100 && !connected400)
                return APIResult.False;

            if (connected100)
                return Bool2APIResult(GaldeDex.DFS100.SaveVariableECGWaveform(waveforms, cb));

            else
            {
                return Bool2APIResult(PelbeNor.DFS400.SaveVariableECGWaveform(waveforms, cb));
            }
        }

        public ECGWaveform[] GetVariableECGWaveform(bool loadAll, GaldeDex.FlashAccessProgressCallback cb)
        {
            // Returns null, not an empty array, when nothing is connected, so callers must check
            // for null.
            if (!connected100 && !connected400)
                return null;

            if (connected100)
                return GaldeDex.DFS100.GetVariableECGWaveform(loadAll, cb);
            else
                return PelbeNor.DFS400.GetVariableECGWaveform(loadAll, cb);
        }

        public int GetVariableECGWaveformUsagePercent(int[] size, int[] sampleRate)
        {
            // Returns 0 when nothing is connected, which cannot be told apart from an SDK that
            // reports 0 percent.
            if (!connected100 && !connected400)
                return 0;

            if (connected100)
                return GaldeDex.DFS100.GetVariableECGWaveformUsagePercent(size, sampleRate);
            else
                return PelbeNor.DFS400.GetVariableECGWaveformUsagePercent(size, sampleRate);
        }

        public bool IsOverRange()
        {
            if (!connected100 && !connected400)
                return false;

            // Returns false both with no device and for the DFS200 series.
            if (MainForm.Instance.modelSeries == ModelSeries.DFS200)
                return false;

            if (connected100)
                return GaldeDex.DFS100.IsOverRange();
            else
                return PelbeNor.DFS400.IsOverRange();
        }

        public bool CheckLicence(GaldeDex.LicenceFeature feature)
        {
            if (!connected100 && !connected400)
                return PelbeNor.DFS400.CheckLicence(feature);

            if (connected100)
                return GaldeDex.DFS100.CheckLicence(feature);
            else
                return PelbeNor.DFS400.CheckLicence(feature); 
        }

        public string GetDeviceID()
        {
            if (!connected100 && !connected400)
                return "";

            if (connected100)
                return GaldeDex.DFS100.GetDeviceID();
            else
                return PelbeNor.DFS400.GetDeviceID();           
        }

        public GaldeDex.DEMO_SETTING GetDemoMode()
        {
            // setting starts as a default struct and is overwritten through the SDK's out
            // parameter. With no device, the DFS400 SDK supplies it.
            GaldeDex.DEMO_SETTING setting = new GaldeDex.DEMO_SETTING();
            if (!connected100 && !connected400)
            {
                PelbeNor.DFS400.GetDemoMode(out setting);
                return setting;
            }

            if (connected100)
            {
                GaldeDex.DFS100.GetDemoMode(out setting);
            }
            else
            {
                PelbeNor.DFS400.GetDemoMode(out setting);                
            }       

            return setting;
        }

        APIResult Bool2APIResult(bool result)
        {
            return result ? APIResult.True : APIResult.False;
        }       

        /// <summary>
        /// Stops any running test before freeing the SDK whose device dropped. Unless Free set
        /// updateFW, it then re-initializes both SDKs so either kind of device can be detected
        /// next.
        /// </summary>
        void Disconnect(bool model100)
        {
            if (model100)
            {
                GaldeDex.DFS100.StopTest();
                GaldeDex.DFS100.Free();
            }
            else if (!model100)
            {
                PelbeNor.DFS400.StopTest();
                PelbeNor.DFS400.Free();
            }

            if (!updateFW)
            {
                GaldeDex.DFS100.Init(connectedCb100);
                PelbeNor.DFS400.Init(connectedCb400);
            }
        }

        /// <summary>
        /// Raised after every connection change from either SDK with only the new state, so
        /// subscribers cannot tell which SDK fired. It runs on the main form's thread.
        /// </summary>
        public delegate void DeviceConnectedHandler(bool connected);
        public event DeviceConnectedHandler deviceConnected;
        void DeviceConnectedHandler100(bool connected)
        {
            // SDK callbacks may arrive on other threads. In that case the handler re-posts itself
            // to MainForm with BeginInvoke and returns, so the state changes below run only on the
            // UI thread.
            if (MainForm.Instance.InvokeRequired)
            {
                MainForm.Instance.BeginInvoke(connectedCb100, connected);
                return;
            }

            // In demo mode, when DFS100 connects while nothing is connected, the DFS400 SDK is
            // stopped and freed. The DFS400 handler only stops a test in the same situation.
            if (MainForm.Instance.DemoSetting.isDemoMode && !connected100 && !connected400 && connected)
            {
                PelbeNor.DFS400.StopTest();
                PelbeNor.DFS400.Free();

            }

            // Only a change from connected to disconnected triggers Disconnect; a repeated false
            // is ignored.
            if (connected100 && !connected)
                Disconnect(true);

            connected100 = connected;
            // Set on connect only, so it still names DFS100 after the device drops.
            if (connected)
                preConnected100 = true;

            // The event is null when there are no subscribers.
            if (deviceConnected != null)
                deviceConnected(connected);
        }

        void DeviceConnectedHandler400(bool connected)
        {
            if (MainForm.Instance.InvokeRequired)
            {
                MainForm.Instance.BeginInvoke(connectedCb400, connected);
                return;
            }

            if (MainForm.Instance.DemoSetting.isDemoMode && !connected100 && !connected400 && connected)
            {
                PelbeNor.DFS400.StopTest();
            }

            if (connected400 && !connected)
                Disconnect(false);

            connected400 = connected;
            // A DFS400 connection makes DFS400 the remembered SDK for ReconnectUSB and the
            // firmware methods.
            if (connected)
                preConnected100 = false;

            if (deviceConnected != null)
                deviceConnected(connected);
        }
    }
}
