/*
 * Holds a port's name and line settings for an instrument and passes changes back to it. Setting
 * Name or Baud calls the owning InstrumentBase so it can react. The two-argument constructor fixes
 * 230400 baud, even parity, 8 data bits and 1 stop bit and marks the port as USB. SystemPortNames
 * lists the ports found in the registry plus "USB".
 */
using System;
using System.Collections;
using System.IO.Ports;
using static Nordanix.ResourceReader.Resources;
using Apex.Extensibility.Device;
using Microsoft.Win32;

namespace Apex.Device.Communication
{
	[Serializable]
	public class ComPort
	{
		private string _port;
		private uint _baud;
		private PortParities _par;
		private ushort _dataBits;
		private ushort _stopBits;
		private InstrumentBase _inst;
		private PortTypes mType;

		public ComPort(string port, uint baud, PortParities par, ushort data, ushort stop, InstrumentBase instr)
		{
			_port = port;
			_baud = baud;
			_par = par;
			_dataBits = data;
			_stopBits = stop;
			_inst = instr;
		}

		public ComPort(string ftdiSN, InstrumentBase instr) : this(ftdiSN, 230400, PortParities.E, 8, 1, instr)
		{
			mType = PortTypes.USB;
		}

		public string Name
		{
			get { return _port; }
			set
			{
				// The same name with a connected instrument is ignored; otherwise even an
				// unchanged name notifies the instrument.
				if (_port == value && _inst.Connected)
				{
					return;
				}

				foreach (string sn in SystemPortNames)
				{
					if (sn == value)
					{
						_port = value;
						_inst.OnChangePort();
						return;
					}
				}

				// Unknown names not starting with "COM", such as a USB serial number, are accepted
				// as USB ports; an unknown "COM9" throws instead.
				if (!value.StartsWith("COM"))
				{
					_port = value;
					mType = PortTypes.USB;
					_inst.OnChangePort();
					return;
				}

				throw new DeviceException(Text.GetText("CommErrorPortNotFound"), Text.GetText("DeviceCommunication"), Text.GetText("N/A"));
			}
		}

		public string ConventionName
		{
			// "COM3" becomes @"\\.\COM3", the Windows device path form.
			get { return string.Format(@"\\.\{0}", _port); }
		}

		public uint Baud
		{
			get { return _baud; }
			set
			{
				_baud = value;
				// The new rate is always stored, but the instrument is told only while connected.
				if (!_inst.Connected)
				{
					return;
				}

				_inst.OnChangeBaudRate(value);
			}
		}

		public PortParities Parity
		{
			get { return _par; }
		}

		public ushort DataBits
		{
			get { return _dataBits; }
		}

		public ushort StopBits
		{
			get { return _stopBits; }
		}

		public int PortNr
		{
			// "COM12" gives 12; a name without digits after "COM" throws a FormatException.
			get { return Int32.Parse(_port.Replace("COM", "")); }
		}

		public PortTypes Type
		{
			get { return mType; }
		}

		public static string[] SystemPortNames
		{
			get
			{
				RegistryKey rk = Registry.LocalMachine;
				try
				{
					// Each value under this key holds a port name such as "COM1", so the values
					// are collected rather than the value names.
					rk = rk.OpenSubKey("HARDWARE\\DEVICEMAP\\SERIALCOMM");
					ArrayList result = new ArrayList();
					if (rk != null)
					{
						string[] answ = rk.GetValueNames();
						foreach (string port in answ)
						{
							result.Add(rk.GetValue(port));
						}
					}

					result.Add("USB");

					return (string[])result.ToArray(typeof (string));
				}
				catch (Exception e)
				{
				}

				// Returned only when reading the registry throws.
				return new string[] {"COM1", "COM2"};
			}
		}

		public static ComPort[] SystemConnectablePorts
		{
			get
			{
				ArrayList connectablePorts = new ArrayList();

				foreach (string portName in SystemPortNames)
				{
					if (portName == "USB")
					{
						continue;
					}
				}

				return (ComPort[])connectablePorts.ToArray(typeof (ComPort));
			}
		}
	}
}
