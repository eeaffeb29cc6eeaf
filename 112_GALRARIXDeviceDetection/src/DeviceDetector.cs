/*
 * Probes a set of device models for connected instruments on a background thread and maps each
 * communication name to the supported model found on it. AutoDetect starts AutoDetectThread with
 * the reader collection, waits on a manual-reset event for up to two minutes, then projects the
 * shared map into DetectedDevice objects. The worker probes each reader family once, through the
 * first reader of that family, and records connected devices only when their model name is among
 * the supplied readers. The map, the model lookup and the event are instance fields shared by the
 * caller and the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Logger;

namespace GALRARIX.DeviceDetection
{
    internal class DeviceDetector : IDeviceDetector
    {
        /// <summary>
        /// 120000 ms is two minutes; WaitOne returns after this even if the worker has not
        /// signalled.
        /// </summary>
        private const int AutoDetectTimeoutInMs = 120000;
        /// <summary>
        /// Written by the worker thread and keyed by communication name; the first non-null model
        /// recorded for a name keeps it.
        /// </summary>
        private Dictionary<string, IDeviceModel> _communicationNameDeviceModelMap; 
        /// <summary>
        /// Lookup from each supplied model's GetName to the model itself; ToDictionary throws on
        /// duplicate names, which reaches the worker's catch after the result map was already
        /// reset, so the result is empty.
        /// </summary>
        private Dictionary<string, IDeviceModel> _supportedDeviceModelMap;
        /// <summary>
        /// Created anew on each AutoDetect call; the worker sets it when it finishes or fails.
        /// </summary>
        private ManualResetEvent _mAutoDetectCompletedEvent;

        public IEnumerable<DetectedDevice> AutoDetect(ICollection<IDeviceModel> readers)
        {
            SmpLogger.Trace(TraceEventId.DeviceDetection, "DeviceDetector.AutoDetect started...", string.Empty);    

            // Starts unsignalled, so the wait below blocks until the worker calls Set or the
            // timeout passes.
            _mAutoDetectCompletedEvent = new ManualResetEvent(false);

            // Enumerate ports in a background thread

            var detectionThread = new Thread(AutoDetectThread);
            // The reader collection travels as the thread's object parameter and is cast back in
            // AutoDetectThread.
            detectionThread.Start(readers);

            // Wait for the job to finish

            _mAutoDetectCompletedEvent.WaitOne(AutoDetectTimeoutInMs);

            // Abort the thread if it's still running

            if (detectionThread.ThreadState == System.Threading.ThreadState.Running)
            {
                // Only the Running state is checked here; a thread in any other state is left as
                // it is.
                detectionThread.Abort();
            }

            // The worker checks SafeWaitHandle.IsClosed before setting the event, so it skips Set
            // once this close has happened.
            _mAutoDetectCompletedEvent.Close();

            // Select is deferred, so DetectedDevice objects are built from the map's contents each
            // time the caller enumerates the result.
            return _communicationNameDeviceModelMap.Select(kvp => new DetectedDevice(kvp.Key, kvp.Value));
        }

        private void AutoDetectThread(object portNamesObject)
        {
            try
            {
                var readers = (ICollection<IDeviceModel>) portNamesObject;
                // Reset at the start of each run, so devices from an earlier AutoDetect call are
                // not carried over.
                _communicationNameDeviceModelMap = new Dictionary<string, IDeviceModel>();

                // Instantiate a map of support reader object mapped to their names
                _supportedDeviceModelMap = readers.ToDictionary(r => r.GetName(), r => r);

                var detectAllTime = DateTime.Now;

                // Families already probed; with readers A1 and A2 both of family A, only A1 calls
                // IsDeviceConnected and A2 is skipped.
                var seenReaderFamilyList = new Collection<string>();

                foreach (var reader in readers)
                {
                    if (seenReaderFamilyList.Contains(reader.GetFamilyName()))
                    {
                        continue;
                    }

                    var detectFamilyTime = DateTime.Now;
                    seenReaderFamilyList.Add(reader.GetFamilyName());

                    ConnectedDevice[] connectedDevices;
                    if (reader.IsDeviceConnected(out connectedDevices))
                    {
                        foreach (var connectedDevice in connectedDevices)
                        {
                            // Connected devices reporting a model name absent from the supplied
                            // readers are ignored.
                            if (_supportedDeviceModelMap.ContainsKey(connectedDevice.ReaderModel))
                            {
                                SetDeviceToCommunicationName(connectedDevice.Communication, _supportedDeviceModelMap[connectedDevice.ReaderModel]);
                            }
                        }
                    }

                    // Elapsed time is printed as whole milliseconds with the "0" format, so 1234.6
                    // ms becomes "1235".
                    var familyMsg = string.Format(CultureInfo.CurrentCulture,
                        "*** Detecting Family {0} in {1} ms", reader.GetFamilyName(), (DateTime.Now - detectFamilyTime).TotalMilliseconds.ToString("0", CultureInfo.CurrentCulture));

                    Trace.WriteLine(familyMsg);

                    SmpLogger.Trace(TraceEventId.DeviceDetection, "DeviceDetector.AutoDetect reader family:", familyMsg);
                }

                var detectionResultsMsg = string.Format(CultureInfo.CurrentCulture, "*** Detecting all Device Families in {0} ms",
                    (DateTime.Now - detectAllTime).TotalMilliseconds.ToString("0", CultureInfo.CurrentCulture));

                Trace.WriteLine(detectionResultsMsg);

                SmpLogger.Trace(TraceEventId.DeviceDetection, "DeviceDetector.AutoDetect done:", detectionResultsMsg);
                
                // AutoDetect may already have closed the event after a timeout; Set is skipped in
                // that case.
                if (!_mAutoDetectCompletedEvent.SafeWaitHandle.IsClosed)
                {
                    _mAutoDetectCompletedEvent.Set();
                }
            }
            catch (Exception e )
            {
                SmpLogger.Trace(TraceEventId.DeviceDetection, "DeviceDetector.AutoDetect exception: ", e.ToString());

                // Signal the waiter so it reads whatever was mapped before the failure.
                if (!_mAutoDetectCompletedEvent.SafeWaitHandle.IsClosed)
                {
                    _mAutoDetectCompletedEvent.Set();
                }
            }
        }


        /// <summary>
        /// Records a model for a communication name: a new name is added, an entry holding null is
        /// overwritten, and a second model for an occupied name is only logged as a warning with
        /// both display names.
        /// </summary>
        private void SetDeviceToCommunicationName(string communicationName, IDeviceModel deviceModelBase)
        {
            if (_communicationNameDeviceModelMap.ContainsKey(communicationName))
            {
                if (_communicationNameDeviceModelMap[communicationName] == null)
                {
                    _communicationNameDeviceModelMap[communicationName] = deviceModelBase;
                }
                else
                {
                    SmpLogger.Trace(TraceEventId.Warning, "[DeviceDetector] Readers found on " + communicationName, _communicationNameDeviceModelMap[communicationName].DisplayName() + ", " + deviceModelBase.DisplayName());
                }
            }
            else
            {
                _communicationNameDeviceModelMap.Add(communicationName, deviceModelBase);
            }
        }
    }
}
