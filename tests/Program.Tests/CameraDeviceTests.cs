/*
 * Exercises the camera device layer. It covers the activator's shared device and its error event,
 * the round trip of the camera config file, 16-to-12-bit pixel conversion, the register and
 * trigger writes of the camera helper, and how the reacquire strategy handles lost and timed-out
 * frames. RecordingCamera subclasses the FC2 wrapper so that no hardware is needed. It logs each
 * trigger mode and register write in order and answers RetrieveBuffer from a queue of outcomes, so
 * a test can assert the exact sequence the code under test produced. Temp files and folders carry
 * a GUID and are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FlyCapture2Managed;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImageAcquisitionInterface;
using Pellalin.CameraDevice;
using Pellalin.CameraDevice.ErrorHandling;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using Xunit;

namespace Program.Tests
{
    public class CameraDeviceTests
    {
        /// <summary>
        /// A camera that records register writes and trigger modes; RetrieveBuffer answers from a
        /// queue of outcomes (true = frame, false = FC2 error) and fails once the queue is empty.
        /// </summary>
        private sealed class RecordingCamera : Fc2ManagedCameraWrapper
        {
            /// <summary>
            /// Each (address, value) pair in call order; tests compare the whole list or filter it
            /// by address.
            /// </summary>
            public readonly List<Tuple<uint, uint>> Writes = new List<Tuple<uint, uint>>();
            /// <summary>
            /// Every mode passed to SetTriggerMode, in order, so a test can see the source switched
            /// and then put back.
            /// </summary>
            public readonly List<TriggerMode> TriggerModes = new List<TriggerMode>();
            /// <summary>
            /// Tests fill this before calling the strategy; an empty queue makes every retrieve
            /// throw.
            /// </summary>
            public readonly Queue<bool> Frames = new Queue<bool>();
            /// <summary>
            /// The image objects handed to successful retrieves, so a test can check that the
            /// caller's own image was filled.
            /// </summary>
            public readonly List<ManagedImage> Retrieved = new List<ManagedImage>();
            /// <summary>
            /// ErrorType carried by each thrown FC2Exception; the timeout test sets Timeout so
            /// failed flush retrieves look like timeouts.
            /// </summary>
            public ErrorType FailureType = ErrorType.Failed;

            public RecordingCamera() : base(LoggerFactory.Logger)
            {
            }

            public override TriggerMode GetTriggerMode()
            {
                // The helper's DisableHardwareTriggerMode is expected to give "False 0 3 0", which
                // keeps the source 3 and mode 0 reported here.
                return new TriggerMode { onOff = false, polarity = 0, source = 3, mode = 0, parameter = 0 };
            }

            public override void SetTriggerMode(TriggerMode mode)
            {
                TriggerModes.Add(mode);
            }

            public override void WriteRegister(uint address, uint value)
            {
                Writes.Add(Tuple.Create(address, value));
            }

            public override void RetrieveBuffer(ManagedImage image)
            {
                // Count is checked first, so an empty queue throws FC2Exception rather than the
                // InvalidOperationException that Dequeue would raise.
                if (Frames.Count == 0 || !Frames.Dequeue())
                {
                    throw new FC2Exception("no frame", FailureType);
                }
                Retrieved.Add(image);
            }
        }

        /// <summary>
        /// With the default empty Tags the device has nothing to capture; GetSettings gives null.
        /// </summary>
        internal sealed class DeviceConfig : IAcquisitionDeviceConfig
        {
            public ImageTag[] Tags = new ImageTag[0];
            public IEnumerable<ImageTag> GetImageTags() { return Tags; }
            public IAcquisitionSettings GetSettings() { return null; }
        }

        /// <summary>
        /// The same recording camera goes to the strategy both directly and inside its
        /// Fc2CameraHelper, so writes from either path land in one log.
        /// </summary>
        private static Fc2DefaultReacquireImageStrategy Strategy(RecordingCamera camera, CameraConfig config, ICameraImageCaptureRetryMetrics metrics)
        {
            return new Fc2DefaultReacquireImageStrategy(config, camera, new Fc2CameraHelper(camera, LoggerFactory.Logger), metrics, true, LoggerFactory.Logger);
        }

        [Fact]
        public void ActivatorSharesOneDeviceThatReportsAMissingCamera()
        {
            // The activator must hand back a CameraDevice and the very same instance on the second
            // call.
            var device = CameraDeviceActivator.GetImagingAcquisitionDevice();
            Assert.IsType<CameraDevice>(device);
            Assert.Same(device, CameraDeviceActivator.GetImagingAcquisitionDevice());

            // Nothing to capture: the camera is not looked for.
            Assert.False(device.StartListeningMode(new DeviceConfig()));

            // The device gets a fresh application-data folder holding a MiniMax subfolder before
            // it is asked to capture.
            var root = Path.Combine(Path.GetTempPath(), "CameraDeviceTests-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(root, "MiniMax"));
            SmmDirectoryFinder.InitializeWithApplicationDataFolder(root);
            try
            {
                CommunicationErrorEventArgs error = null;
                var raised = new ManualResetEvent(false);
                var second = new ManualResetEvent(false);
                // The errors are caught through events and ManualResetEvents, and the waits let
                // them arrive after StartListeningMode returns.
                device.DeviceErrorEvent += (sender, e) => { error = e; raised.Set(); };
                // Every subscriber hears of the error, not only one.
                device.DeviceErrorEvent += (sender, e) => second.Set();

                // One tag (100, "A1") gives the device something to capture, so it looks for a
                // camera, finds none, returns false and raises the error.
                Assert.False(device.StartListeningMode(new DeviceConfig { Tags = new[] { new ImageTag(100, "A1") } }));

                Assert.True(raised.WaitOne(10000));
                Assert.True(second.WaitOne(10000));
                Assert.Equal((int)AssemblyErrorCodes.UnableToConnectToCamera, error.Error.ErrorID);
                Assert.Equal("CameraDevice", error.Error.ComponentID);
            }
            finally
            {
                // Recursive delete also removes the MiniMax subfolder.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void CameraConfigIsCreatedWithDefaultsWhenMissingAndReadBackAfterSave()
        {
            // The path does not exist yet, so the first Load meets a missing file.
            var file = Path.Combine(Path.GetTempPath(), "CameraDeviceTests-" + Guid.NewGuid() + ".cfg");
            try
            {
                CameraConfig config;
                // A missing file is written with defaults and those defaults are returned:
                // BitDepth 16 under the CameraConfig prefix, packet size 2928, grab timeout 8000
                // ms.
                CameraConfigSerializer.Load(file, out config);

                Assert.True(File.Exists(file));
                Assert.Contains("<CameraConfig:BitDepth>16</CameraConfig:BitDepth>", File.ReadAllText(file));
                Assert.Equal(2928u, config.RecommendedPacketSize);
                Assert.Equal(8000, config.ImageGrabTimeoutMS);

                // BitDepth is left untouched, so reading back 16 shows that unchanged fields
                // survive the save and reload.
                config.TriggerSource = 7;
                config.UseSoftwareTrigger = true;
                config.CameraTimerInterval = 12.5;
                CameraConfigSerializer.Save(file, config);
                CameraConfigSerializer.Load(file, out config);

                Assert.Equal(7u, config.TriggerSource);
                Assert.True(config.UseSoftwareTrigger);
                Assert.Equal(12.5, config.CameraTimerInterval);
                Assert.Equal(16, config.BitDepth);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public unsafe void SixteenBitPixelsAreShiftedDownToTwelveBitsLittleEndian()
        {
            // 2 rows of 4 Mono16 pixels at 2 bytes each give the 16 bytes set below.
            using (var image = new ManagedImage(2, 4, FlyCapture2Managed.PixelFormat.PixelFormatMono16))
            {
                // First row holds four pixels, high byte first; the second row is black.
                var bytes = new byte[] { 0xAB, 0xC0, 0x12, 0x34, 0xFF, 0xF0, 0x00, 0x10, 0, 0, 0, 0, 0, 0, 0, 0 };
                // image.data is a raw pointer, hence the unsafe method.
                for (var i = 0; i < bytes.Length; i++) image.data[i] = bytes[i];

                // Each pixel is read high byte first, shifted right by 4 and written low byte
                // first: AB C0 is 0xABC0, becomes 0x0ABC and is written BC 0A; 00 10 becomes
                // 0x0001, written 01 00.
                Assert.Equal(new byte[] { 0xBC, 0x0A, 0x23, 0x01, 0xFF, 0x0F, 0x01, 0x00, 0, 0, 0, 0, 0, 0, 0, 0 }, ImageUtility.BitShiftBigEndian16To12Bit(image));

                // The nonzero first row makes the image non-null until ZeroOutImageData clears
                // every byte.
                Assert.False(ImageUtility.IsNullImage(image));
                ImageUtility.ZeroOutImageData(image);
                Assert.True(ImageUtility.IsNullImage(image));
            }
        }

        [Fact]
        public void TriggerShutterAndReadySignalRegistersAreWrittenAsTheCameraExpects()
        {
            var camera = new RecordingCamera();
            var helper = new Fc2CameraHelper(camera, LoggerFactory.Logger);

            // The arguments map to source, mode and polarity: (0, 14, true) must give source 0,
            // mode 14, polarity 1; (7, 15, false) gives polarity 0.
            helper.EnableHardwareTriggerMode(0, 14, true);
            helper.EnableHardwareTriggerMode(7, 15, false);
            helper.DisableHardwareTriggerMode();

            Assert.Equal(new[] { "True 1 0 14", "True 0 7 15", "False 0 3 0" },
                camera.TriggerModes.Select(m => m.onOff + " " + m.polarity + " " + m.source + " " + m.mode));

            // 10 ms is expected in register 0x918 as the IEEE bits of the float 0.01 seconds, as
            // computed below.
            helper.SetShutterMS(10);
            // The two ready-signal calls together must make the three writes to 0x1120 listed
            // below, in that exact order.
            helper.SendCameraReadySignalToPellalin(true);
            helper.SendCameraReadySignalToPellalin(false);

            var shutterSeconds = BitConverter.ToUInt32(BitConverter.GetBytes(0.01f), 0);
            Assert.Equal(new[]
            {
                Tuple.Create(0x918u, shutterSeconds),
                Tuple.Create(0x1120u, 0x80040100u),
                Tuple.Create(0x1120u, 0x80010000u),
                Tuple.Create(0x1120u, 0x80010001u),
            }, camera.Writes);
        }

        [Fact]
        public void LostFrameIsReplacedByABlankImageUntilTheErrorBudgetIsSpent()
        {
            var camera = new RecordingCamera();
            var config = CameraConfigHelper.GetDefaultCameraConfig();
            var metrics = new CameraImageCaptureRetryMetrics();
            var strategy = Strategy(camera, config, metrics);
            var format7 = new Format7Info { maxWidth = 4, maxHeight = 2 };
            // The image goes in by ref because the strategy resizes and blanks it on a lost frame.
            var image = new ManagedImage();

            // A plain FC2Exception is not a timeout, so the frame is replaced by a blank image
            // sized from Format7Info: 4 columns by 2 rows.
            Assert.Equal(AssemblyErrorCodes.Success, strategy.RecaptureImageOnFc2Exception(new FC2Exception("lost"), format7, ref image));
            Assert.Equal(2u, image.rows);
            Assert.Equal(4u, image.cols);
            Assert.True(ImageUtility.IsNullImage(image));
            // The replaced frame is counted once in the shared metrics.
            Assert.Equal(1, metrics.NumberOfImageErrors);
            // The retry GPIO setting is put back and every flush restores the configured source.
            Assert.Equal(Tuple.Create(0x1124u, 0x27102710u), camera.Writes.Last(w => w.Item1 == 0x1124));
            Assert.Equal(config.TriggerSource, camera.TriggerModes.Last().source);

            // The same metrics object carries the count forward, so with the default config a
            // second lost frame is refused.
            Assert.Equal(AssemblyErrorCodes.TooManyImageErrors, strategy.RecaptureImageOnFc2Exception(new FC2Exception("lost"), format7, ref image));
        }

        [Fact]
        public void TimedOutFrameIsRecapturedAfterFlushOrFailsWhenTheFlushFails()
        {
            // Timeout failures make each failed retrieve look like a camera timeout.
            var camera = new RecordingCamera { FailureType = ErrorType.Timeout };
            var config = CameraConfigHelper.GetDefaultCameraConfig();
            var metrics = new CameraImageCaptureRetryMetrics();
            var image = new ManagedImage();

            // Each flush gets its frame at once; the recapture succeeds on its second try.
            foreach (var frame in new[] { true, false, true, true }) camera.Frames.Enqueue(frame);
            // The queue is consumed as flush, failed retry, flush, good retry, so the second retry
            // fills the caller's image.
            Assert.Equal(AssemblyErrorCodes.Success, Strategy(camera, config, metrics).RecaptureImageOnFc2Exception(new FC2Exception("timeout", ErrorType.Timeout), new Format7Info(), ref image));
            Assert.Same(image, camera.Retrieved.Last());
            // A timeout that recovers is not counted as an image error.
            Assert.Equal(0, metrics.NumberOfImageErrors);

            // No frame comes during the flush: both software triggers fire and the source is put back.
            camera = new RecordingCamera { FailureType = ErrorType.Timeout };
            Assert.Equal(AssemblyErrorCodes.FailedToFlushCameraRetrieveBuffer, Strategy(camera, config, metrics).RecaptureImageOnFc2Exception(new FC2Exception("timeout", ErrorType.Timeout), new Format7Info(), ref image));
            Assert.Equal(2, camera.Writes.Count(w => w.Item1 == 0x62C && w.Item2 == 0x80000000u));
            // The flush switches the source to 7 and then restores config.TriggerSource.
            Assert.Equal(new[] { 7u, config.TriggerSource }, camera.TriggerModes.Select(m => m.source));
        }
    }
}
