/*
 * Subclasses FlyCapture2's ManagedCamera to log each call at debug level. ReadRegister,
 * WriteRegister, StartCapture and StopCapture make up to three attempts with a growing sleep
 * between them, then throw an Exception that wraps the first failure. The other overrides log and
 * pass straight through to the base class. Static ToString overloads format FlyCapture2 structures
 * for these log lines, and Fc2CameraHelper and Fc2Camera share one instance built by
 * CameraFactory.
 */
using System;
using System.Text;
using System.Threading;
using FlyCapture2Managed;
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.CameraDevice
{
    public class Fc2ManagedCameraWrapper : ManagedCamera
    {
        // Number of retry attempts
        private const int DefaultMaxRetries = 3;
        private readonly ISoftwareLog _logger;
        /// <summary>
        /// The parameterless constructor uses the shared LoggerFactory logger.
        /// </summary>
        public Fc2ManagedCameraWrapper() : this(LoggerFactory.Logger)
        {
        }

        public Fc2ManagedCameraWrapper(ISoftwareLog logger)
        {
            _logger = logger ?? LoggerFactory.Logger;
        }

        public override void Connect(ManagedPGRGuid managedPgrGuid)
        {
            _logger.Debug(string.Format("Connect()"));

            base.Connect(managedPgrGuid);
        }

        public override void Disconnect()
        {
            _logger.Debug(string.Format("Disconnect()"));

            base.Disconnect();
        }

        /// <summary>
        /// Declared with new, so the Dispose log line appears only when called through a variable
        /// typed as this class. Calls through ManagedCamera or IDisposable go straight to the base
        /// Dispose.
        /// </summary>
        new public void Dispose()
        {
            _logger.Debug(string.Format("Dispose()"));

            base.Dispose();
        }

        public override TriggerModeInfo GetTriggerModeInfo()
        {
            var info = base.GetTriggerModeInfo();

            _logger.Debug(string.Format("GetTriggerModeInfo() -> {0}", ToString(info)));
            return info;
        }

        public override TriggerMode GetTriggerMode()
        {
            var result = base.GetTriggerMode();

            _logger.Debug(string.Format("GetTriggerMode() -> {0}", ToString(result)));

            return result;
        }

        public override void SetTriggerMode(TriggerMode mode)
        {
            _logger.Debug(string.Format("SetTriggerMode({0})", ToString(mode)));

            base.SetTriggerMode(mode);
        }

        public override CameraInfo GetCameraInfo()
        {
            var cameraInfo = base.GetCameraInfo();

            _logger.Debug(string.Format("GetCameraInfo() -> {0}", ToString(cameraInfo)));

            return cameraInfo;
        }

        public override FC2Config GetConfiguration()
        {
            var config = base.GetConfiguration();

            _logger.Debug(string.Format("GetConfiguration() -> {0}", ToString(config)));

            return config;
        }

        public override void SetConfiguration(FC2Config fc2Config)
        {
            _logger.Debug(string.Format("SetConfiguration({0})", ToString(fc2Config)));

            base.SetConfiguration(fc2Config);
        }

        /// <summary>
        /// Declared without override, so this logging version runs only when called through this
        /// type. The same holds for both SetFormat7Configuration overloads and
        /// ValidateFormat7Settings.
        /// </summary>
        public Format7Info GetFormat7Info(Mode kFmt7Mode, ref bool supported)
        {
            var result = base.GetFormat7Info(kFmt7Mode, ref supported);

            _logger.Debug(string.Format("GetFormat7Info(kFmt7Mode={0}, supported={1}) -> {2}", kFmt7Mode, supported, ToString(result)));

            return result;
        }

        public void SetFormat7Configuration(Format7ImageSettings imageSettings, float recommendedPercentSpeed)
        {
            _logger.Debug(string.Format("SetFormat7Configuration(imageSettings={0}, recommendedPercentSpeed={1})", ToString(imageSettings), recommendedPercentSpeed));

            base.SetFormat7Configuration(imageSettings, recommendedPercentSpeed);
        }

        /// <summary>
        /// Differs from the overload above only in taking a packet size (uint) instead of a speed
        /// percentage (float).
        /// </summary>
        public void SetFormat7Configuration(Format7ImageSettings imageSettings, uint recommendedPacketSize)
        {
            _logger.Debug(string.Format("SetFormat7Configuration(imageSettings={0}, recommendedPacketSize={1})", ToString(imageSettings), recommendedPacketSize));

            base.SetFormat7Configuration(imageSettings, recommendedPacketSize);
        }

        public Format7PacketInfo ValidateFormat7Settings(Format7ImageSettings imageSettings, ref bool settingsAreValid)
        {
            var result = base.ValidateFormat7Settings(imageSettings, ref settingsAreValid);

            _logger.Debug(string.Format("ValidateFormat7Settings(imageSettings={0}, settingsAreValid={1}) -> {2}", ToString(imageSettings), settingsAreValid, ToString(result)));

            return result;
        }

        /// <summary>
        /// Calls through the base type also get the retry logic and a log line on success.
        /// </summary>
        public override uint ReadRegister(uint address)
        {
            return ReadRegister(address, true);
        }

        /// <summary>
        /// Makes attempts 1 to 3, sleeping 10, 20 and 30 ms after each failure (the third
        /// included), so a full failure waits 60 ms before throwing. The thrown Exception carries
        /// the first attempt's message and exception as inner; later failures are only logged as
        /// warnings. logIt false hides only the success line.
        /// </summary>
        public uint ReadRegister(uint address, bool logIt)
        {
            var debugString = string.Format("ReadRegister(address=0x{0:X})", address);

            Exception lastSeenException = null;

            uint readValue;

            for (int retryCount = 1; retryCount <= DefaultMaxRetries; retryCount++)
            {
                try
                {
                    readValue = base.ReadRegister(address);
                    if (logIt)
                    {
                        _logger.Debug(string.Format("ReadRegister(address=0x{0:X}) returned value=0x{1:X})", address, readValue));
                    }
                    return readValue;
                }
                catch (Exception exception)
                {
                    if (retryCount == 1)
                    {
                        lastSeenException = exception;
                    }
                    _logger.Warning(string.Format("Retrying {0} after failure: {1}", debugString, exception.Message));
                    Thread.Sleep(10 * retryCount);
                }
            }

            throw new Exception(string.Format("{0} failed: {1}", debugString, lastSeenException != null ? lastSeenException.Message : "Unknown"), lastSeenException);
        }

        /// <summary>
        /// The debug line is written before each attempt, so a write that needed retries shows up
        /// more than once in the log.
        /// </summary>
        public override void WriteRegister(uint address, uint value)
        {
            var fullString = string.Format("WriteRegister(address=0x{0:X}, value=0x{1:X})", address, value);

            Exception lastSeenException = null;

            for (int retryCount = 1; retryCount <= DefaultMaxRetries; retryCount++)
            {
                try
                {
                    _logger.Debug(fullString);
                    base.WriteRegister(address, value);
                    return;
                }
                catch (Exception exception)
                {
                    if (retryCount == 1)
                    {
                        lastSeenException = exception;
                    }
                    _logger.Warning(string.Format("Retrying {0} after failure: {1}", fullString, exception.Message));
                    Thread.Sleep(10 * retryCount);
                }
            }

            throw new Exception(string.Format("{0} failed: {1}", fullString, lastSeenException != null ? lastSeenException.Message : "Unknown"), lastSeenException);
        }

        /// <summary>
        /// Same three-attempt retry and first-exception wrapping as ReadRegister.
        /// </summary>
        public override void StartCapture()
        {
            Exception lastSeenException = null;

            for (int retryCount = 1; retryCount <= DefaultMaxRetries; retryCount++)
            {
                try
                {
                    _logger.Debug(string.Format("StartCapture()"));

                    base.StartCapture();
                    return;
                }
                catch (Exception exception)
                {
                    if (retryCount == 1)
                    {
                        lastSeenException = exception;
                    }
                    _logger.Warning(string.Format("Retrying {0} after failure: {1}", "StartCapture()", exception.Message));
                    Thread.Sleep(10 * retryCount);
                }
            }

            throw new Exception(string.Format("{0} failed: {1}", "StartCapture()", lastSeenException != null ? lastSeenException.Message : "Unknown"), lastSeenException);
        }

        /// <summary>
        /// Same three-attempt retry and first-exception wrapping as ReadRegister.
        /// </summary>
        public override void StopCapture()
        {
            Exception lastSeenException = null;

            for (int retryCount = 1; retryCount <= DefaultMaxRetries; retryCount++)
            {
                try
                {
                    _logger.Debug(string.Format("StopCapture()"));

                    base.StopCapture();
                    return;
                }
                catch (Exception exception)
                {
                    if (retryCount == 1)
                    {
                        lastSeenException = exception;
                    }
                    _logger.Warning(string.Format("Retrying {0} after failure: {1}", "StopCapture()", exception.Message));
                    Thread.Sleep(10 * retryCount);
                }
            }

            throw new Exception(string.Format("{0} failed: {1}", "StopCapture()", lastSeenException != null ? lastSeenException.Message : "Unknown"), lastSeenException);
        }

        /// <summary>
        /// No retry here. An exception from the base propagates, and the "returned" line is then
        /// not logged.
        /// </summary>
        public override void RetrieveBuffer(ManagedImage image)
        {
            _logger.Debug(string.Format("RetrieveBuffer() called"));

            base.RetrieveBuffer(image);

            _logger.Debug(string.Format("RetrieveBuffer() returned"));
        }

        //
        // Static methods for printing FlyCapture2 structures to log
        // 
        public static string ToString(Format7ImageSettings settings)
        {
            return string.Format(
                "mode={0}, offsetX={1}, offsetY={2}, width={3}, height={4}, pixelFormat={5}",
                settings.mode, settings.offsetX, settings.offsetY, settings.width, settings.height, settings.pixelFormat);
        }

        public static string ToString(Format7PacketInfo info)
        {
            return string.Format(
                "recommendedBytesPerPacket={0}, maxBytesPerPacket={1}, unitBytesPerPacket={2}",
                info.recommendedBytesPerPacket, info.maxBytesPerPacket, info.unitBytesPerPacket);
        }

        public static string ToString(FC2Config config)
        {
            return string.Format(
                "numBuffers={0}, numImageNotifications={1}, minNumImageNotifications={2}, grabTimeout={3}, grabMode={4}, isochBusSpeed={5}, asyncBusSpeed={6}, bandwidthAllocation={7}, registerTimeoutRetries={8}, registerTimeout={9}",
                config.numBuffers, config.numImageNotifications, config.minNumImageNotifications, config.grabTimeout, config.grabMode, config.isochBusSpeed, config.asyncBusSpeed, config.bandwidthAllocation, config.registerTimeoutRetries, config.registerTimeout);
        }

        /// <summary>
        /// sourceMask and modeMask are printed in hex so their individual bits can be read in the
        /// log.
        /// </summary>
        public static string ToString(TriggerModeInfo info)
        {
            return string.Format(
                "present={0}, readOutSupported={1}, onOffSupported={2}, polaritySupported={3}, valueReadable={4}, sourceMask={5:X}, softwareTriggerSupported={6}, modeMask={7:X}",
                info.present, info.readOutSupported, info.onOffSupported, info.polaritySupported, info.valueReadable, info.sourceMask, info.softwareTriggerSupported, info.modeMask);
        }

        public static string ToString(TriggerMode mode)
        {
            return string.Format(
                "onOff={0}, polarity={1}, source={2}, mode={3}, parameter={4}",
                mode.onOff, mode.polarity, mode.source, mode.mode, mode.parameter);
        }

        /// <summary>
        /// Prints only the leading fields. The trailing "..." marks fields left out.
        /// </summary>
        public static string ToString(Format7Info info)
        {
            return string.Format(
                "mode={0}, pixelFormatBitField={1}, vendorPixelFormatBitField={2}, packetSize={3}, minPacketSize={4}, maxPacketSize={5}, percentage={6}, ...",
                info.mode, info.pixelFormatBitField, info.vendorPixelFormatBitField, info.packetSize, info.minPacketSize, info.maxPacketSize, info.percentage);
        }

        /// <summary>
        /// Builds one comma-separated line from the identity and sensor fields. Driver name and
        /// type are joined with a slash.
        /// </summary>
        public static string ToString(CameraInfo camInfo)
        {
            var info = new StringBuilder();
            info.AppendFormat("SN={0}", camInfo.serialNumber);
            info.AppendFormat(", model={0}", camInfo.modelName);
            info.AppendFormat(", vendor={0}", camInfo.vendorName);
            info.AppendFormat(", FW={0}", camInfo.firmwareVersion);
            info.AppendFormat(", driver={0}/{1}", camInfo.driverName, camInfo.driverType);
            info.AppendFormat(", sensor={0}", camInfo.sensorInfo);
            info.AppendFormat(", resolution={0}", camInfo.sensorResolution);
            return info.ToString();
        }
    }
}
