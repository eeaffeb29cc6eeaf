/*
 * Represents one instrument or raw port published by the comm server, passed by reference across
 * remoting, together with its availability state. A bare-port constructor marks the device as raw
 * access with serial "n/a" and a new GUID, while the skin constructors take type, family and
 * protocol from an instrument skin. State changes run under _sync. SetOnline and SetOffline tie
 * the state to whether a port is available. EnterDialog moves an Online device to Busy and rejects
 * every other state, and LeaveDialog returns it to Online or Offline by its port. Firmware updates
 * run from StartFWUpdate to EndFWUpdate, which leaves it Busy. TakeShape fills in serial and port
 * once, and the string helpers build the names clients use to pick devices.
 */
using System;
using System.Runtime.Remoting;

using Nordanix.ResourceReader;

namespace Apex.Remoting
{
    public class CommDevice : MarshalByRefObject, ICommDevice
    {
        private string _type;
        private DeviceStates _state;
        private ConnectablePort _port;
        private string _sn;
        private string _guid;
        private string _alias;
        private bool _rawPort;
        private InstrumentFamily _devFamily;
        /// <summary>
        /// Custom preview text; empty means the display helpers fall back to "Type on Port".
        /// </summary>
        private string _prevText = string.Empty;
        private object _sync = new object();

        /// <summary>
        /// Default for bare-port devices; the skin constructor overwrites it with the skin's
        /// protocol.
        /// </summary>
        private CommunicationProtocol _commProt = CommunicationProtocol.ASTM;

        /// <summary>
        /// The only constructor that sets _rawPort, so bare ports display their preview text
        /// instead of type and serial.
        /// </summary>
        public CommDevice(ConnectablePort port)
        {
            _type = port.Name;
            _port = port;
            _sn = "n/a";
            _guid = System.Guid.NewGuid().ToString();
            _alias = port.Name;
            _prevText = string.Empty;
            if (port == ConnectablePort.NotAvailable)
                _state = DeviceStates.Offline;
            else
                _state = DeviceStates.Online;
            _rawPort = true;
        }

        public CommDevice(InstrumentSkin skin, string alias, string guid)
        : this(skin, alias, guid, string.Empty)
        {
        }

        /// <summary>
        /// Starts without a port and with serial NotAvailable, hence Offline, until TakeShape
        /// supplies both.
        /// </summary>
        public CommDevice(InstrumentSkin skin, string alias, string guid, string prevText)
        : this(skin, alias, ConnectablePort.NotAvailable, NotAvailable, guid, prevText)
        {
        }

        public CommDevice(InstrumentSkin skin, string alias, ConnectablePort port, string serialNr, string guid)
        : this(skin, alias, port, serialNr, guid, string.Empty)
        {
        }

        public CommDevice(InstrumentSkin skin, string alias, ConnectablePort port, string serialNr, string guid, string prevText)
        {
            _type = skin.Name;
            _port = port;
            _sn = serialNr;
            _guid = guid;
            // An empty or null alias falls back to the skin name.
            _alias = string.IsNullOrEmpty(alias) ? skin.Name : alias;
            _prevText = prevText;
            _devFamily = skin.Family;
            if (port == ConnectablePort.NotAvailable)
                _state = DeviceStates.Offline;
            else
                _state = DeviceStates.Online;
            _commProt = skin.Protocol;
        }

        /// <summary>
        /// TakeShape compares _sn against this value with string equality, so a serial still equal
        /// to "n/a" counts as unknown.
        /// </summary>
        public static string NotAvailable => "n/a";

        public InstrumentFamily Family => _devFamily;

        public string Type => _type;

        public string Port => _port.Name;

        public string IpAddress => _port.IpAddress;

        public ConnectablePort ConnectPort => _port;

        public string SerialNr => _sn;

        public string Guid => _guid;

        public CommunicationProtocol Protocol
        {
            get { return _commProt; }
        }

        public bool IsBarcode => (Family == InstrumentFamily.MS3Laser);

        public bool IsLLD => (Family == InstrumentFamily.LLDUnit);

        public bool IsStacker => (Family == InstrumentFamily.Scorpion);

        public bool IsReader => ((Family == InstrumentFamily.Fluoro) || (Family == InstrumentFamily.Paradigm) ||
                                 (Family == InstrumentFamily.Lmb));

        /// <summary>
        /// Reads under _sync so callers never see a state torn between the setters below.
        /// </summary>
        public DeviceStates State
        {
            get { lock (_sync) { return _state; } }
        }

        public bool CanListen => true;

        public string PreviewText
        {
            get { return _prevText; }
            set { _prevText = value; }
        }

        public string Alias
        {
            get
            {
                // Setting Alias to null or empty makes it show the type again.
                return string.IsNullOrEmpty(_alias) ? _type : _alias;
            }
            set { _alias = value; }
        }

        public bool RawAccess => _rawPort;

        /// <summary>
        /// E.g. type "Reader" on port "COM3" gives "Reader on COM3".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} on {1}", Type, Port);
        }

        public string ToPreviewString()
        {
            // A null preview text is not equal to string.Empty, so it is returned as null.
            return _prevText == string.Empty ? string.Format("{0} on {1}", Type, Port) : _prevText;
        }

        public string ToShortDetailedString()
        {
            // CommProxy uses this text as the device's name: e.g. "Reader(s/n1234) on COM3", or
            // the preview text for raw ports.
            return RawAccess ? ToPreviewString() : string.Format("{0}(s/n{1}) on {2}", Type, SerialNr, Port);
        }

        public string ToDetailedString()
        {
            return RawAccess ? ToPreviewString() : string.Format("{0} on {1} with s/n {2} - controlable {3}", Type, Port, SerialNr, State);
        }

        public override object InitializeLifetimeService() { return null; }
        /// <summary>
        /// A firmware update counts as busy as well as an ordinary dialog.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                lock (_sync)
                {
                    return (_state == DeviceStates.Busy || _state == DeviceStates.FWUpdate);
                }
            }
        }
        /// <summary>
        /// Also drops the port, so a later LeaveDialog keeps the device Offline.
        /// </summary>
        public void SetOffline()
        {
            lock (_sync)
            {
                _state = DeviceStates.Offline;
                _port = ConnectablePort.NotAvailable;
            }
        }
        /// <summary>
        /// Derives the state from the port: NotAvailable gives Offline, any other port Online.
        /// </summary>
        public void SetOnline(ConnectablePort port)
        {
            lock (_sync)
            {
                _state = port == ConnectablePort.NotAvailable ? DeviceStates.Offline : DeviceStates.Online;
                _port = port;
            }
        }
        public void SetBusy()
        {
            lock (_sync)
            {
                _state = DeviceStates.Busy;
            }
        }
        /// <summary>
        /// Offline usage is a no-op; otherwise only an Online device can be entered, and Offline,
        /// Busy or FWUpdate throw a RemotingException with the localized message formatted with the
        /// type. SetBusy relocks _sync reentrantly.
        /// </summary>
        public void EnterDialog(DeviceStates usage)
        {
            if (usage == DeviceStates.Offline)
                return;
            lock (_sync)
            {
                if (_state != DeviceStates.Online)
                    throw new RemotingException(string.Format(Resources.Text.GetText("CommDevice_DevicecaonnotbeControlled"), _type));
                SetBusy();
            }
        }
        /// <summary>
        /// Offline usage is a no-op; otherwise the device ends Offline when it has no port and
        /// Online when it has one, whatever state it was in.
        /// </summary>
        public void LeaveDialog(DeviceStates usage)
        {
            if (usage == DeviceStates.Offline)
                return;
            lock (_sync)
            {
                if (_port == ConnectablePort.NotAvailable) SetOffline();
                SetOnline(_port);
            }
        }
        public void StartFWUpdate()
        {
            lock (_sync)
            {
                _state = DeviceStates.FWUpdate;
            }
        }

        /// <summary>
        /// Returns to Busy, the state EnterDialog set, so a following LeaveDialog restores Online
        /// or Offline.
        /// </summary>
        public void EndFWUpdate() { SetBusy(); }
        /// <summary>
        /// Applies only while the serial is still NotAvailable; later calls change neither the
        /// serial nor the port.
        /// </summary>
        public void TakeShape(ConnectablePort port, string sn)
        {
            lock (_sync)
            {
                if (_sn != NotAvailable)
                    return;
                _sn = sn;
                SetOnline(port);
            }
        }
        /// <summary>
        /// Exposes the lock so callers can combine several reads or state changes into one atomic
        /// step.
        /// </summary>
        public object SyncRoot => _sync;
    }

}
