/*
 * Each test drives the hardware layer's static managers directly, so every test that calls
 * HardwareManager.Initialize pairs it with HardwareManager.Shutdown in a finally block, which
 * leaves the next test free to initialize again. Peripheral parameters built by IntParameter write
 * through a delegate that appends one text entry per device write to a shared log list. The tests
 * then compare that log, entry by entry, to show which writes the code made and in what order. The
 * queue test also records the queue's callbacks to check their messages, ids and data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Hardware;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The hardware layer: the hardware manager started over the driver layer of a machine with no
    /// microscope attached, the device command queue it starts, the single-thread synchronizer that
    /// device calls go through, and typed peripheral parameters, whose devices here are pairs of
    /// delegates.
    /// </summary>
    public class HardwareTests
    {
        /// <summary>
        /// Uses the name for all three name arguments and leaves the second delegate null. The
        /// setter delegate logs each write as name, colon, the numeric parameter id, "=" and the
        /// value. For example, setting "Gain" to 12 logs "Gain:" followed by the number of
        /// LaserPulseCount and "=12". The id defaults to None.
        /// </summary>
        private static PeripheralDeviceParameter<int> IntParameter(string name, List<string> log, DeviceParameterId id = DeviceParameterId.None)
        {
            return new PeripheralDeviceParameter<int>(name, name, name,
                (parameterId, value) => log.Add(name + ":" + (int)parameterId + "=" + value), null, id);
        }

        [Fact]
        public void DeviceQueue_RunsPushedOperationsInOrderOnlyOnceResumed()
        {
            // Shared by the parameter's setter and the assertions, so an empty log proves the
            // device delegate never ran.
            var log = new List<string>();
            var parameter = IntParameter("Gain", log, DeviceParameterId.LaserPulseCount);
            var callbacks = new List<DeviceQueueCallbackArgs>();

            // The hardware manager starts the queue, as the program does.
            HardwareManager.Initialize();
            try
            {
                // The list is locked both here and where it is read, because the callback hook is
                // not called from the test's own code path.
                DeviceQueueManager.DeviceQueueCallbackForTestUsage = args => { lock (callbacks) { callbacks.Add(args); } };
                // Suspending before pushing keeps both operations queued, so the idle check below
                // cannot race with them.
                DeviceQueueManager.SuspendDeviceQueue();
                int setId = DeviceQueueManager.PushSetParameter(parameter, "12");
                int eventId = DeviceQueueManager.PushRaiseUserEvent("done");

                // A suspended queue runs nothing until it is resumed.
                Assert.False(DeviceQueueManager.WaitForQueueIdle(300));
                // The setter delegate has not been called yet, so nothing has reached the device.
                Assert.Empty(log);

                DeviceQueueManager.ResumeDeviceQueue();
                // Resuming lets the two queued operations run; up to 5000 ms are allowed for the
                // queue to drain.
                Assert.True(DeviceQueueManager.WaitForQueueIdle(5000));

                // Exactly one device write, carrying the parameter id and the parsed value.
                Assert.Equal(new[] { "Gain:" + (int)DeviceParameterId.LaserPulseCount + "=12" }, log);
                Assert.Equal(12, parameter.GetValue());
                // Ids grow in push order, so the later push gets the larger id.
                Assert.True(eventId > setId);
                lock (callbacks)
                {
                    // One callback per operation, in push order: EndSetParameter with the set's
                    // id, then RaiseUserEvent with the event's id and its "done" data.
                    Assert.Equal(2, callbacks.Count);
                    Assert.Equal(DeviceQueueMessage.EndSetParameter, callbacks[0].Message);
                    Assert.Equal(setId, callbacks[0].ID);
                    Assert.Equal(DeviceQueueMessage.RaiseUserEvent, callbacks[1].Message);
                    Assert.Equal(eventId, callbacks[1].ID);
                    Assert.Equal("done", callbacks[1].Data);
                }
            }
            finally
            {
                // Stops the queue started by Initialize, so later tests can initialize again.
                HardwareManager.Shutdown();
            }
        }

        [Fact]
        public void DeviceQueue_RefusesASecondInitializeAndAShutdownWhenNotInitialized()
        {
            // Shutting the queue down before anything started it throws.
            Assert.Throws<InvalidOperationException>(() => DeviceQueueManager.Shutdown());

            HardwareManager.Initialize();
            try
            {
                // The queue is already running because HardwareManager.Initialize started it, so a
                // second start throws.
                Assert.Throws<InvalidOperationException>(() => DeviceQueueManager.Initialize());
            }
            finally
            {
                HardwareManager.Shutdown();
            }
        }

        [Fact]
        public void HardwareManager_OverTheDriverLayerOfAMachineWithNoMicroscopeFindsNoDevice()
        {
            // A unique folder per run, so profile files from other runs cannot be picked up; it is
            // deleted in the finally block.
            string folder = Path.Combine(Path.GetTempPath(), "HardwareTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            HardwareManager.Initialize();
            try
            {
                // The profile paths are set after Initialize and before OpenHardwareProfile, which
                // reads them.
                HardwareManager.MasterHardwareProfilePath = Path.Combine(folder, "masterhwprofile.xml");
                HardwareManager.UserHardwareProfilePath = Path.Combine(folder, "hwprofile.xml");
                // Each profile file holds only its empty root element, so no device or camera is
                // declared.
                File.WriteAllText(HardwareManager.MasterHardwareProfilePath, "<MasterInstanceList />");
                File.WriteAllText(HardwareManager.UserHardwareProfilePath, "<HardwareProfile />");

                HardwareManager.OpenHardwareProfile();

                Assert.True(HardwareManager.IsHardwareProfileOpen);
                Assert.Empty(HardwareManager.InstalledDevices);
                Assert.Empty(HardwareManager.InstalledCameras);
                Assert.Equal(HardwareManager.NoActiveCamera, HardwareManager.ActiveCameraName);
                // Loading a device the profile does not hold throws, and the message names both
                // the device and its category.
                var noDevice = Assert.Throws<HardwareFailureException>(() => HardwareManager.LoadDevice(DeviceCategory.Continuous, "Stage"));
                Assert.Equal("The requested device [Stage] of type [Continuous] does not exist.", noDevice.Message);
                var noCamera = Assert.Throws<HardwareFailureException>(() => HardwareManager.SetActiveCameraByName("Camera", 0));
                Assert.Equal("Cannot make an unavailable camera active.", noCamera.Message);
            }
            finally
            {
                HardwareManager.Shutdown();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SingleThreadSynchronizer_RunsSendsOnItsOwnThreadAndWrapsTheirFailures()
        {
            // Disposing at the end of the using block releases the synchronizer's worker.
            using (var synchronizer = new SingleThreadSynchronizer("HardwareTests"))
            {
                int workerThreadId = 0;
                SynchronizationContext contextOnWorker = null;
                bool nestedRanInline = false;
                // Send runs the delegate on the worker thread and records that thread's id and its
                // current synchronization context.
                synchronizer.Send(_ =>
                {
                    workerThreadId = Thread.CurrentThread.ManagedThreadId;
                    contextOnWorker = SynchronizationContext.Current;
                    // A send from the worker itself runs at once rather than waiting on its own queue.
                    synchronizer.Send(__ => nestedRanInline = Thread.CurrentThread.ManagedThreadId == workerThreadId, null);
                }, null);

                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerThreadId);
                // While a delegate runs on the worker, the synchronizer is that thread's
                // SynchronizationContext.
                Assert.Same(synchronizer, contextOnWorker);
                Assert.True(nestedRanInline);

                // An exception thrown inside a sent delegate reaches the caller wrapped in
                // DeviceWrapperFailureException, with the original exception as its inner
                // exception.
                var failure = Assert.Throws<DeviceWrapperFailureException>(
                    () => synchronizer.Send(_ => { throw new InvalidOperationException("driver"); }, null));
                Assert.IsType<InvalidOperationException>(failure.InnerException);

                // The worker survives a failed call.
                int after = 0;
                synchronizer.Post(_ => after = 1, null);
                // The assertion runs right after Post, so the test expects the posted delegate to
                // have finished by the time Post returns.
                Assert.Equal(1, after);
            }
        }

        [Fact]
        public void DeviceIntPtr_OrdersByItsHandleAndHashesEqualHandlesAlike()
        {
            var low = new DeviceIntPtr { Pointer = new IntPtr(1) };
            var high = new DeviceIntPtr { Pointer = new IntPtr(2) };

            Assert.True(low < high);
            Assert.False(low > high);
            Assert.True(high > low);
            // Two instances holding the same pointer compare as 0 and hash alike, so the set keeps
            // only one of them.
            Assert.Equal(0, low.CompareTo(new DeviceIntPtr { Pointer = new IntPtr(1) }));
            Assert.Single(new HashSet<DeviceIntPtr> { low, new DeviceIntPtr { Pointer = new IntPtr(1) } });
        }

        [Fact]
        public void PeripheralParameter_WritesThenResendsItsLinkedParameterThenActivates()
        {
            var log = new List<string>();
            var origin = IntParameter("Origin", log, DeviceParameterId.LaserSetDeferredX);
            var target = IntParameter("Target", log, DeviceParameterId.LaserSetDeferredY);
            // Gives origin a value of 5 for the link to resend. The log is then cleared so that
            // only writes caused by the target remain.
            origin.SetValue(5);
            log.Clear();

            target.SetLinkedParameter(origin);
            target.SetActivationFunction(DeviceFunctionId.LaserMoveToXY, id => log.Add("call:" + (int)id));
            // One SetValue on the target produces three entries in order: the target's own write
            // of 7, the origin resent with its last value 5, then the activation call for
            // LaserMoveToXY.
            target.SetValue(7);

            Assert.Equal(new[]
            {
                "Target:" + (int)DeviceParameterId.LaserSetDeferredY + "=7",
                "Origin:" + (int)DeviceParameterId.LaserSetDeferredX + "=5",
                "call:" + (int)DeviceFunctionId.LaserMoveToXY
            }, log);
            Assert.Equal(7, target.GetValue());
        }

        [Fact]
        public void PeripheralParameter_ReportsADeviceFailureAndKeepsTheLastGoodValue()
        {
            bool fail = false;
            var parameter = new PeripheralDeviceParameter<int>("Power", "Power", "Power",
                (id, value) => { if (fail) { throw new DeviceWrapperFailureException("no device"); } }, null);
            parameter.SetValue(3);

            fail = true;
            // The device failure is rethrown as a PeripheralDeviceException that names the
            // parameter and keeps the device exception as its inner exception.
            var error = Assert.Throws<PeripheralDeviceException>(() => parameter.SetValue(4));

            Assert.IsType<DeviceWrapperFailureException>(error.InnerException);
            Assert.Contains("Power", error.Message);
            // The failed write of 4 leaves the last value that reached the device.
            Assert.Equal(3, parameter.GetValue());
        }

        [Fact]
        public void PeripheralParameter_SetValueAsObjectConvertsTextAndRejectsOtherTypes()
        {
            var log = new List<string>();
            var count = IntParameter("Count", log);
            // Text is converted to the parameter's type: "42" becomes 42.
            count.SetValueAsObject("42");
            Assert.Equal(42, count.GetValue());

            // A bool parameter ignores a value of any other type.
            var enabled = new PeripheralDeviceParameter<bool>("Enabled", "Enabled", "Enabled", null, null);
            enabled.SetValueAsObject(1);
            Assert.False(enabled.GetValue());

            var other = new PeripheralDeviceParameter<DateTime>("When", "When", "When", null, null);
            // A DateTime parameter refuses the text with an ArgumentException instead of ignoring
            // it.
            Assert.Throws<ArgumentException>(() => other.SetValueAsObject("today"));
        }
    }
}
