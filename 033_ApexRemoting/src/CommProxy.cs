/*
 * Wraps the remote comm server for a client application, which uses it to list devices, open one,
 * send commands and run firmware updates while the proxy acts as its own callback sink. The
 * constructor connects to the server using a config file from the template directory. Join then
 * creates a hidden form used to marshal message callbacks onto the joining thread and registers
 * with the server, and Exit reverses that. Devices are named by their ToShortDetailedString text,
 * which ListDevices returns and Open, ForciblyRelease and CheckPortState use for lookups. Open
 * caches the device and its GUID, and IsOpened tracks the GUID, which Close and an offline state
 * change both clear. FWUpdate uploads on a pool thread while a modal progress form blocks the
 * caller, and server progress callbacks set its result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;

using Nordanix.ResourceReader;
using GALRARIX.CommonComponents.Logging;
using Resources = Nordanix.ResourceReader.Resources;

namespace Apex.Remoting
{
    public class CommProxy : CommClientSink
    {
        private ICommServer _server;
        private Control _syncControl;
        /// <summary>
        /// Cached delegate so BeginInvoke can post OnDataReceived to the form's thread.
        /// </summary>
        private DataReceivedHandler _dlg;
        private ICommDevice dev;
        /// <summary>
        /// Empty whenever no device is open; IsOpened reads only this field.
        /// </summary>
        private string _devGuid = string.Empty;
        private FWUpdateForm mFormFW;
        /// <summary>
        /// Written by server progress callbacks and read by FWUpdate once its modal form closes.
        /// </summary>
        private bool fwUpdateSuccess;

        public CommProxy() : base(false, null)
        {
            _dlg = OnDataReceived;
            bool isnew;
            _server = ServerConfig.ConfigureAndConnectToServer(DirectoryLookup.GetTemplateDir + "Client.exe.config", out isnew);
        }

        public void Join()
        {
            // Showing and hiding forces the window handle to exist; without a handle
            // InvokeRequired returns false and BeginInvoke throws, and the calling thread must
            // pump messages for posted callbacks to run.
            _syncControl = new HiddenForm();
            _syncControl.Show();
            _syncControl.Hide();
            // Passes this object as the callback target, so server notifications arrive in the
            // overridden handlers below.
            _server.Join(AttendeeID, this);
        }

        public void Exit()
        {
            _server.Exit(AttendeeID);
            // Join must come before Exit, since only Join creates _syncControl.
            _syncControl.Dispose();
        }

        public string[] ListDevices(DeviceListTypes dl)
        {
            // Asks the server to rebuild its list for the requested types before reading Devices.
            _server.Refresh(dl);
            var rc = new List<string>();
            foreach (var tmp in _server.Devices)
            {
                LoggerFactory.Logger.Debug(string.Format("CommProxy ListDevices(): tmp.ToShortDetailedString(): {0}, dl (DeviceListTypes): {1}, tmp.State: {2}, tmp.RawAccess: {3}", tmp.ToShortDetailedString(), dl, tmp.State, tmp.RawAccess));
                // Flags combine: with Connected|Ports, an online non-raw instrument and a raw port
                // are both listed, while an offline instrument is not.
                if ((dl & DeviceListTypes.Connected) != 0 && tmp.State != DeviceStates.Offline && !tmp.RawAccess)
                    rc.Add(tmp.ToShortDetailedString());
                if ((dl & DeviceListTypes.Disconnected) != 0 && tmp.State == DeviceStates.Offline)
                    rc.Add(tmp.ToShortDetailedString());
                if ((dl & DeviceListTypes.Ports) != 0 && tmp.RawAccess)
                    rc.Add(tmp.ToShortDetailedString());
            }
            return rc.ToArray();
        }

        public void Open(string devicename)
        {
            dev = GetDevice(devicename);
            // _devGuid is updated only after GainControl returns, so a throwing call leaves
            // IsOpened unchanged.
            _server.GainControl(AttendeeID, dev, DeviceStates.Online);
            _devGuid = dev.Guid;
        }
        /// <summary>
        /// Returns the first device whose short detailed string matches exactly; otherwise throws
        /// with a localized "unknown instrument" message.
        /// </summary>
        private ICommDevice GetDevice(string name)
        {
            foreach (var lDev in _server.Devices)
            {
                if (name == lDev.ToShortDetailedString())
                    return lDev;
            }
            throw new Exception(Resources.Text.GetText("CommClient_UnknownInstrument"));
        }
        public void ForciblyRelease(string devicename)
        {
            _server.ReleaseInstrument(AttendeeID, GetDevice(devicename));
        }

        public void Close()
        {
            _server.ReleaseControl(AttendeeID, true);
            dev = null;
            _devGuid = string.Empty;
        }

        public void Send(string command, int respNr, int timeout)
        {
            _server.SendCommand(AttendeeID, command, respNr, timeout);
        }

        public void Stop()
        {
            _server.Stop(AttendeeID);
        }

        public event DataReceivedHandler DataReceived;
        /// <summary>
        /// Raises DataReceived on the current thread; also the target of _dlg.
        /// </summary>
        protected void OnDataReceived(string msg, bool error)
        {
            DataReceived?.Invoke(msg, error);
        }
        protected override void OnMessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2)
        {
            // Remoting callbacks arrive on a worker thread, so the event is posted to the hidden
            // form's thread and this call returns without waiting; a nonzero n is reported as an
            // error.
            if (_syncControl.InvokeRequired)
            {
                _syncControl.BeginInvoke(_dlg, msg, n != 0);
                return;
            }
            OnDataReceived(msg, n != 0);
        }

        protected override void OnDeviceListChanged(ICommDevice dev, DeviceListChangeReason reason)
        {
            // Only the open device going offline clears _devGuid, so IsOpened turns false while
            // dev stays cached; other changes are ignored and nothing is logged.
            if (_devGuid == dev.Guid && reason == DeviceListChangeReason.StateChanged && dev.State == DeviceStates.Offline)
                _devGuid = string.Empty;
        }

        public bool FWUpdate(string filePath, FWTypes fwType)
        {
            // Requires a prior Open.
            if (dev == null)
                return false;
            fwUpdateSuccess = false;
            // A null, empty or missing path prompts for a file filtered by type: Instrument uses
            // .dnl, other types .HEX; cancelling returns false.
            if (filePath == null || filePath == "" || !File.Exists(filePath))
            {
                var od = new OpenFileDialog();
                var ext = fwType == FWTypes.Instrument ? "dnl" : "HEX";
                od.Filter = "Firmware Download Files (*." + ext + ")|*." + ext;
                if (od.ShowDialog() != DialogResult.OK)
                    return false;
                filePath = od.FileName;
            }
            // Created before the work item is queued so the worker never sees a null form.
            mFormFW = new FWUpdateForm(null);
            ThreadPool.QueueUserWorkItem(AsyncStartUpdate, new object[] { filePath, fwType });
            // Blocks until the form closes; the result is whatever the progress callbacks set by
            // then.
            mFormFW.ShowDialog();
            return fwUpdateSuccess;
        }
        public bool IsServerRunning => ServerConfig.IsServerRunning;

        public void ServerStart()
        {
            ServerConfig.StartServer();
        }

        public void ServerStop()
        {
            ServerConfig.StopServer();
        }

        /// <summary>
        /// Runs on a pool thread: hashes the file, reads it whole, gzips it into memory and uploads
        /// it along with the uncompressed length.
        /// </summary>
        private void AsyncStartUpdate(object info)
        {
            var data = info as object[];
            var filePath = (string)data[0];
            var fwType = (FWTypes)data[1];

            try
            {
            using (var fs = new FileStream(filePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
            {
                mFormFW.SafeUpdateInProgress("Preparing file for upload", 0, null);
                Thread.Sleep(500);

                // The int cast restricts files to lengths within int.MaxValue.
                int length = (int)fs.Length;
                byte[] hash = ServerConfig.CalculateCertificate(fs);
                // Rewinds because CalculateCertificate has consumed the stream.
                fs.Position = 0;
                byte[] buffer = new byte[length];
                int nRead = fs.Read(buffer, 0, length);

                MemoryStream ms = new MemoryStream();
                // leaveOpen true lets Close flush the compressed data into ms without closing it.
                GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true);
                gz.Write(buffer, 0, buffer.Length);
                gz.Close();

                try
                {
                    // Rewinds so the upload reads the compressed data from its start.
                    ms.Position = 0;
                    mFormFW.SafeUpdateInProgress("Uploading the file", 0, null);
                    Thread.Sleep(500);

                    _server.UploadFW(AttendeeID, dev, fwType, ms, hash, length);
                }
                catch (Exception e)
                {
                    // Upload errors go to the form with empty status and 0%.
                    mFormFW.SafeUpdateInProgress("", 0, e);
                }
            }
            }
            catch (Exception ex)
            {
                // Errors opening or reading the file are shown the same way.
                mFormFW.SafeUpdateInProgress("", 0, ex);
            }
        }

        protected override void OnFWUpdateProgress(string member, ICommDevice dev, string status, int pecentDone, System.Runtime.Remoting.RemotingException error)
        {
            // Success is decided only at 100% or on error; intermediate progress leaves the flag
            // untouched.
            if (pecentDone == 100 || error != null)
                fwUpdateSuccess = error == null;
            // Progress arriving after the form is disposed is dropped.
            if (mFormFW != null && !mFormFW.IsDisposed)
                mFormFW.SafeUpdateInProgress(status, pecentDone, error);
        }
        /// <summary>
        /// Same value as AttendeeID, the sink's per-instance GUID.
        /// </summary>
        public string GUID => AttendeeID;
        public string CheckPortState(string devicename)
        {
            // Reuses the cached device when the name matches, otherwise looks it up without
            // replacing the cached device.
            var target = dev;
            if (target == null || target.ToShortDetailedString() != devicename)
                target = GetDevice(devicename);
            return _server.CheckPortState(AttendeeID, target);
        }
        /// <summary>
        /// True from a successful Open until Close or the offline notification clears _devGuid.
        /// </summary>
        public bool IsOpened => !string.IsNullOrEmpty(_devGuid);
   }
}
