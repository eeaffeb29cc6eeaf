/*
 * Turns camera actions into raw register reads and writes and FlyCapture2 trigger and
 * configuration calls, all through the shared wrapper. Several status registers use the most
 * significant bit (ControlStatusBit) as a flag. PollCameraReadRegister reads a register over and
 * over until a condition on that bit holds or the retry count runs out, so the longest wait is
 * about maxRetry × sleep. Polling reads pass logIt false to keep busy loops out of the debug log,
 * while writes go through the wrapper's retry logic. Every method runs synchronously and blocks
 * the calling thread while it polls.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using FlyCapture2Managed;
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.CameraDevice
{
    /// <summary>
    /// Wraps functionality from Fc2ManagedCameraWrapper class to make it easier and more readable for the calling classes
    /// </summary>
    internal class Fc2CameraHelper
    {
        // Camera register addresses
        private const uint InitializeRegister = 0x000;
        private const uint CameraPowerRegister = 0x610;
        private const uint IsoEnableRegister = 0x614;
        private const uint OneShotRegister = 0x61C;
        private const uint SoftwareTriggerRegister = 0x62C;
        private const uint ShutterValueRegister = 0x918;
        private const uint GpioPin1ControlRegister = 0x1120;
        private const uint GpioPin1ModeRegister = 0x1124;
        private const uint FrameInfoRegister = 0x12F8;
        private const uint PixelClockFreqRegister = 0x1AF0;

        // Most significant bit of a register value
        private const uint ControlStatusBit = 0x80000000;

        private readonly ISoftwareLog _logger;
        private readonly Fc2ManagedCameraWrapper _managedCamera;

        internal Fc2CameraHelper(Fc2ManagedCameraWrapper managedCameraWrapper, ISoftwareLog logger)
        {
            if (managedCameraWrapper == null)
            {
                throw new ArgumentNullException("managedCameraWrapper");
            }

            // Falls back to the shared LoggerFactory logger when none is given. The wrapper is
            // required.
            _logger = logger ?? LoggerFactory.Logger;
            _managedCamera = managedCameraWrapper;
        }

        /// <summary>
        /// Waits for the software trigger register's top bit to clear: up to 200 reads with a 50 ms
        /// sleep after each failed read, about 10,000 ms at most plus read time.
        /// </summary>
        internal bool WaitUntilReadyForTrigger()
        {
            // Wait until camera is ready
            if (!PollCameraReadRegister(
                register: SoftwareTriggerRegister,
                condition: register => { return (register & ControlStatusBit) == 0; },
                maxRetry: 200,
                retrySleepTimeMs: 50))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With cycle true it writes 0 and waits up to 1000 × 100 ms for the power bit to clear. If
        /// that fails it returns false and never writes power-on. It then sets the bit and waits,
        /// with the same limits, for it to read back as set.
        /// </summary>
        internal bool CameraPowerOn(bool cycle = false)
        {
            if (cycle)
            {
                _managedCamera.WriteRegister(CameraPowerRegister, 0);
                // Wait until the camera powers off
                if (!PollCameraReadRegister(
                         register: CameraPowerRegister,
                         condition: register => { return (register & ControlStatusBit) == 0; },
                         maxRetry: 1000,
                         retrySleepTimeMs: 100))
                {
                    // Fail out if unable to power down the camera
                    return false;
                }
            }

            // Turn power back on and wait until the camera powers on
            _managedCamera.WriteRegister(CameraPowerRegister, ControlStatusBit);
            return PollCameraReadRegister(
                         register: CameraPowerRegister,
                         condition: register => { return (register & ControlStatusBit) != 0; },
                         maxRetry: 1000,
                         retrySleepTimeMs: 100);
        }

        /// <summary>
        /// timeoutMS is used as a retry count with a 1 ms sleep, so it only approximates
        /// milliseconds; Thread.Sleep(1) and each register read can take longer. A value of 0 or
        /// less does no reads and returns false.
        /// </summary>
        internal bool IsCameraTriggered(int timeoutMS)
        {
            return PollCameraReadRegister(
                register: SoftwareTriggerRegister,
                condition: register => { return 0 != (register & ControlStatusBit); },
                maxRetry: timeoutMS,
                retrySleepTimeMs: 1);
        }

        internal void FireSoftwareTrigger()
        {
            _managedCamera.WriteRegister(SoftwareTriggerRegister, ControlStatusBit);
        }

        /// <summary>
        /// Writes a fixed value to the GPIO pin 1 control register, then the caller's value to its
        /// mode register, in that order.
        /// </summary>
        internal void SetGpio1Settings(uint register)
        {
            _managedCamera.WriteRegister(GpioPin1ControlRegister, 0x80040000);
            _managedCamera.WriteRegister(GpioPin1ModeRegister, register);
        }

        /// <summary>
        /// Read-modify-write, so every trigger field except onOff keeps its current value.
        /// </summary>
        internal void DisableHardwareTriggerMode()
        {
            TriggerMode triggerMode = _managedCamera.GetTriggerMode();
            triggerMode.onOff = false;
            _managedCamera.SetTriggerMode(triggerMode);
        }

        internal void EnableHardwareTriggerMode(uint requiredTriggerSource, uint triggerModeType, bool externalHardwareTrigger)
        {
            TriggerMode triggerMode = _managedCamera.GetTriggerMode();

            // Hardware trigger mode (not onboard trigger) willl be turned on while in listening mode
            triggerMode.onOff = true;
            triggerMode.mode = triggerModeType;
            triggerMode.source = requiredTriggerSource;

            // Polarity is changed only for the external trigger. Otherwise the polarity the camera
            // already reported is written back unchanged.
            if (externalHardwareTrigger)
            {
                // Polarity 1 (active low)
                triggerMode.polarity = 1;
            }

            _managedCamera.SetTriggerMode(triggerMode);
        }

        /// <summary>
        /// grabTimeout is in ms and comes from the caller. The register timeout and retry count are
        /// fixed here.
        /// </summary>
        internal void SetFlyCapture2Config(int grabTimeout)
        {
            // Configure FlyCapture2 for grabbing
            FC2Config config = _managedCamera.GetConfiguration();
            config.grabTimeout = grabTimeout; // in ms
            config.registerTimeout = 5000; // TimeOut For Register Access, in ms
            config.registerTimeoutRetries = 5;
            _managedCamera.SetConfiguration(config);
        }

        /// <summary>
        /// Clears IsoEnableRegister before setting the one-shot bit.
        /// </summary>
        internal void SetSingleShotMode()
        {
            _managedCamera.WriteRegister(IsoEnableRegister, 0);
            _managedCamera.WriteRegister(OneShotRegister, ControlStatusBit);
        }

        /// <summary>
        /// Sets the camera shutter speed.
        /// </summary>
        /// <param name="exposureMS">Shutter speed in ms</param>
        internal void SetShutterMS(float exposureMS)
        {
            // Convert ms to seconds
            var exposureSeconds = exposureMS / 1000.0f;

            // Shutter is a 32 bit floating point number that represents the seconds
            var array = BitConverter.GetBytes(exposureSeconds);

            // create uint from bytes
            var uIntArray = new uint[4];
            // Reverses the bytes so that uIntArray[0] holds the float's most significant byte, and
            // the shifts below rebuild the float's bit pattern as a uint. For 10 ms, 0.01f has
            // bits 0x3C23D70A; on a little-endian host the bytes are 0A D7 23 3C, they are
            // reversed to 3C 23 D7 0A, and value becomes 0x3C23D70A.
            for (int i = 0; i < 4; i++)
            {
                uIntArray[i] = (array[3 - i]);
            }

            // shift uint values to get value needed to write to register
            uint value = uIntArray[0] << 24;
            value |= uIntArray[1] << 16;
            value |= uIntArray[2] << 8;
            value |= uIntArray[3];

            // Write shutter time to camera register
            _managedCamera.WriteRegister(ShutterValueRegister, value);
        }

        internal void SendCameraReadySignalToPellalin(bool usingExternalHardwareTrigger)
        {
            // The external trigger takes one write. Otherwise two values are written one after the
            // other to the same control register.
            if (usingExternalHardwareTrigger)
            {
                _managedCamera.WriteRegister(GpioPin1ControlRegister, 0x80040100);
            }
            else
            {
                _managedCamera.WriteRegister(GpioPin1ControlRegister, 0x80010000);
                _managedCamera.WriteRegister(GpioPin1ControlRegister, 0x80010001);
            }
        }

        /// <summary>
        /// Reset the camera to reset register values in case of malformed or missing image.
        /// </summary>
        internal void ResetCamera()
        {
            // Writes the top bit to register 0 through the wrapper, which retries on failure.
            _managedCamera.WriteRegister(InitializeRegister, ControlStatusBit);
        }

        internal bool IsHardwareTriggerSupported()
        {
            TriggerModeInfo triggerModeInfo = _managedCamera.GetTriggerModeInfo();

            return triggerModeInfo.present;
        }

        /// <summary>
        /// Reads the register without logging and reinterprets its 32 bits as a float. BitConverter
        /// uses host byte order in both directions, so the bit pattern is kept.
        /// </summary>
        internal float GetPixelClockFreqHz()
        {
            var pixelClockFreqHzValue = _managedCamera.ReadRegister(PixelClockFreqRegister, false);

            var byteArray = BitConverter.GetBytes(pixelClockFreqHzValue);
            return (BitConverter.ToSingle(byteArray, 0));
        }

        internal void SetFrameInfoRegister(bool embedFrameInfo)
        {
            // Writes a fixed value when embedding is requested, and 0 otherwise.
            _managedCamera.WriteRegister(FrameInfoRegister, embedFrameInfo ? 0x8000001Eu : 0u);
        }

        internal void LogCameraInfo()
        {
            _logger.Info(Fc2ManagedCameraWrapper.ToString(_managedCamera.GetCameraInfo()));
            _logger.Info(string.Format("PIXEL_CLOCK_FREQ (Hz) = {0}", GetPixelClockFreqHz()));
        }

        /// <summary>
        /// Only 16 selects Mono16. Every other depth, 12 included, gets Mono8.
        /// </summary>
        internal PixelFormat GetFmt7PixelFormat(int bitDepth)
        {
            if (bitDepth == 16)
            {
                return PixelFormat.PixelFormatMono16;
            }

            return PixelFormat.PixelFormatMono8;
        }

        /// <summary>
        /// When format7Info is present, image is replaced by a new buffer of maxHeight by maxWidth.
        /// Either way the resulting image is then zeroed, so without format7Info the caller's
        /// existing image is cleared.
        /// </summary>
        internal void CreateNullImage(Format7Info format7Info, PixelFormat pixelFormat, ref ManagedImage image)
        {
            if (format7Info != null)
            {
                image = new ManagedImage(format7Info.maxHeight, format7Info.maxWidth, pixelFormat);
            }
            else
            {
                _logger.Warning(string.Format("Format7Info not available to create null image after error."));
            }
            ImageUtility.ZeroOutImageData(image);
        }

        //
        // Private instance methods
        // 
        private bool PollCameraReadRegister(uint register, Func<uint, bool> condition, int maxRetry, int retrySleepTimeMs)
        {
            var condition_met = false;
            uint readValue = 0;
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            int retries = 0;
            // The condition is checked before sleeping, so success on the first read returns
            // without delay. Each failed read, the last one included, is followed by a sleep.
            for (; retries < maxRetry; retries++)
            {
                readValue = _managedCamera.ReadRegister(register, false);
                if (condition(readValue))
                {
                    condition_met = true;
                    break;
                }

                Thread.Sleep(retrySleepTimeMs);
            }

            stopwatch.Stop();
            // retries is the number of failed reads before success, or maxRetry on failure.
            // readValue is the last value read, or 0 if no read happened.
            _logger.Debug(string.Format(
                "PollCameraReadRegister(address=0x{0:X}) returned value=0x{1:X}) -> success={2} after {3} ms ({4} retries)",
                register,
                readValue,
                condition_met,
                stopwatch.ElapsedMilliseconds,
                retries));
            return condition_met;
        }
    }
}
