/*
 * Describes a connectable instrument port (serial, USB or network endpoint) whose baud, exclude
 * and next-poll settings are stored as custom properties in a listener configuration file.
 * GetPorts builds the list from the serial-comm registry map, the USB device list and network
 * endpoints, opening the shared static configuration first and closing it afterwards.
 * SetCustomProperty and the string reader throw when no configuration is open; the typed readers
 * turn that into their default. Static polling and checked slots, guarded by one lock, keep a
 * polling pass and a check pass off the same port name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using Nordanix.Utilities;
using Microsoft.Win32;

namespace Apex.Remoting
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class ConnectablePort
	{
		/// <summary>
		/// Shared by all calls; OpenConfig creates it if missing, CloseConfig(save) discards it,
		/// and CloseConfig(save, false) keeps it.
		/// </summary>
		private static Configuration _config;

		/// <summary>
		/// Shared instance named "n/a", returned by NotAvailable.
		/// </summary>
		private static ConnectablePort _na = new ConnectablePort("n/a", "n/a");

		/// <summary>
		/// Both slots are read and written only under _syncPollingInfo.
		/// </summary>
		private static ConnectablePort _currentPollingPort;

		private static ConnectablePort _currentCheckedPort;

		private static object _syncPollingInfo = new object();

		private string _name = "";

		private string _sys = "";

		private DateTime mNextPolling = DateTime.Now;

		private int mBdRate;

		private bool mExclude;

		private string _ipAddress;

		public ConnectablePort(string name)
		{
			_name = name;
			// Builds a Win32 device path, e.g. "COM3" becomes "\\.\COM3".
			_sys = string.Format("\\\\.\\{0}", name);
		}

		public ConnectablePort(string name, string sys)
		{
			_name = name;
			_sys = sys;
		}

		public ConnectablePort(string name, string sys, int baudrate)
			: this(name, sys)
		{
			mBdRate = baudrate;
		}

		public ConnectablePort(string name, string sys, int baudrate, long nextPollEvent)
			: this(name, sys, baudrate)
		{
			// nextPollEvent is in DateTime ticks.
			mNextPolling = new DateTime(nextPollEvent);
		}

		public long NextPolling
		{
			get
			{
				// Each read reloads the file and returns nextPollTime for this name, defaulting to
				// now so a port without a stored time is due at once; the file is not saved and
				// _config is kept.
				OpenConfig(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + "Listener.exe.config");
				long val;
				GetCustomPortProps(_name, "nextPollTime", out val, DateTime.Now.Ticks);
				CloseConfig(save: false, setToNull: false);
				return val;
			}
			set
			{
				// Time, Exclude and BaudRate are written together and saved, so all three persist.
				mNextPolling = new DateTime(value);
				Trace.WriteLine(string.Format("Next Polling at {0} on Port {1}", mNextPolling.ToLongTimeString(), _name));
				OpenConfig(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + "Listener.exe.config");
				SetCustomProperty(_name, "nextPollTime", mNextPolling.Ticks.ToString());
				SetCustomProperty(_name, "exclude", Exclude.ToString());
				SetCustomProperty(_name, "baud", BaudRate.ToString());
				CloseConfig(save: true, setToNull: false);
			}
		}

		public bool ShouldBePolled
		{
			get
			{
				if (NextPolling <= DateTime.Now.Ticks)
				{
					Trace.WriteLine(string.Format("Polling allowed on Port {0}", _name));
					return true;
				}
				// Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds; 25,000,000
				// ticks ahead logs 2.
				Trace.WriteLine(string.Format("Polling not allowed. {0} Seconds delayed on Port {1}", (NextPolling - DateTime.Now.Ticks) / 10000000, _name));
				return false;
			}
		}

		public string Name => _name;

		public string SystemName => _sys;

		public string IpAddress => _ipAddress;

		public int BaudRate
		{
			get
			{
				return mBdRate;
			}
			set
			{
				mBdRate = value;
			}
		}

		public bool Exclude
		{
			get
			{
				return mExclude;
			}
			set
			{
				mExclude = value;
			}
		}

		public static ConnectablePort[] GetPorts(bool onlyinfo, out bool tracePolling, DeviceListTypes dl)
		{
			RegistryKey registryKey = Registry.LocalMachine;
			ArrayList arrayList = new ArrayList();
			tracePolling = false;
			try
			{
				OpenConfig(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + "Listener.exe.config");
				// Each value under this key holds a port name such as COM1; a missing key skips
				// serial ports.
				registryKey = registryKey.OpenSubKey("HARDWARE\\DEVICEMAP\\SERIALCOMM");
				int val;
				bool val2;
				if (registryKey != null && !dl.HasFlag(DeviceListTypes.ExcludeCOM))
				{
					foreach (string valueName in registryKey.GetValueNames())
					{
						string portName = (string)registryKey.GetValue(valueName);
						// Defaults: 38400 baud, not excluded, next poll now.
						GetCustomPortProps(portName, "baud", out val, 38400);
						GetCustomPortProps(portName, "exclude", out val2, defVal: false);
						GetCustomPortProps(portName, "nextPollTime", out long val3, DateTime.Now.Ticks);
						ConnectablePort connectablePort = new ConnectablePort(portName, string.Format("\\\\.\\{0}", portName), val, val3);
						connectablePort.Exclude = val2;
						arrayList.Add(connectablePort);
					}
				}
				if (!dl.HasFlag(DeviceListTypes.ExcludeUSB))
				{
					// USB and both network kinds each use one exclude flag stored under the names
					// "USB", "NET" and "NETLEGACY".
					GetCustomPortProps("USB", "exclude", out val2, defVal: false);
					AddUsbDevices(arrayList, onlyinfo, val2);
				}
				if (!dl.HasFlag(DeviceListTypes.ExcludeNET))
				{
					GetCustomPortProps("NET", "exclude", out val2, defVal: false);
					AddNetDevices(arrayList, onlyinfo, val2);
					GetCustomPortProps("NETLEGACY", "exclude", out val2, defVal: false);
					AddLegacyNetDevices(arrayList, onlyinfo, val2);
				}
				GetCustomPortProps("polling", "tracing", out tracePolling, defVal: false);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("ConnectablePort::Ports: " + ex.Message);
			}
			// Discards _config, so later property calls need a new OpenConfig.
			CloseConfig(save: false);
			return (ConnectablePort[])arrayList.ToArray(typeof(ConnectablePort));
		}

		private static void AddUsbDevices(ArrayList result, bool onlyinfo, bool ex)
		{
			try
			{
				// In info mode each kind adds one summary entry with an empty system name that
				// only carries its exclude flag.
				if (onlyinfo)
				{
					result.Add(new ConnectablePort("USB", "")
					{
						Exclude = ex
					});
					return;
				}
				// Non-info mode adds one "USB" entry per device string; a failure is traced and
				// adds nothing more.
				string[] allDevices = FTDComm.AllDevices;
				foreach (string sys in allDevices)
				{
					result.Add(new ConnectablePort("USB", sys)
					{
						Exclude = ex
					});
				}
			}
			catch (Exception ex2)
			{
				string message = $"GetPorts(): Gettig USB ports failed. {ex2.Message} - {ex2.InnerException?.Message}";
				Trace.WriteLine(message);
				FWUtils.USBTrace(message);
			}
		}

		private static void AddNetDevices(ArrayList result, bool onlyinfo, bool excludeNet)
		{
			if (onlyinfo)
			{
				try
				{
					result.Add(new ConnectablePort("NET", "")
					{
						Exclude = excludeNet
					});
					return;
				}
				catch (Exception ex)
				{
					GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error($"AddNetDevices(): onlyinfo == true part failed. {ex.Message} - {ex.InnerException?.Message}");
					return;
				}
			}
			// An excluded network kind adds nothing outside info mode.
			if (excludeNet)
			{
				return;
			}
			// Reads fixed IPs from customDeviceId1 to customDeviceId5 and stops at the first empty
			// one; e.g. with 1 and 2 set and 3 empty, two entries are added and 4 and 5 are never
			// read.
			for (int i = 0; i < 5; i++)
			{
				GetCustomPortProps($"customDeviceId{i + 1}", "ip", out string val, string.Empty);
				if (string.IsNullOrWhiteSpace(val))
				{
					break;
				}
				// The name is the IP, and the system name is a net.tcp URL on port 8091 with the
				// service path.
				ConnectablePort item = new ConnectablePort($"{val}", "net.tcp://" + val + ":" + 8091 + "/" + "SpectraMax_iDx")
				{
					_ipAddress = val
				};
				result.Add(item);
				string val2 = $"AddNetDevices(): Fix IP {val} was added into the list.";
				GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(val2);
			}
			List<string> netEndPoints = GetNetEndPoints();
			foreach (string item2 in netEndPoints)
			{
				try
				{
					// The endpoint is split on "/": segment 2 up to its first ":" gives the IP,
					// and segment 3 gives the name, which is replaced by the IP in the system
					// name. A failing endpoint is logged and skipped.
					string ipFromUrl = GetIpFromUrl(item2);
					string nameFromUrl = GetNameFromUrl(item2, 3);
					ConnectablePort connectablePort = new ConnectablePort($"{nameFromUrl}", item2);
					connectablePort._sys = connectablePort._sys.Replace(nameFromUrl, ipFromUrl);
					connectablePort._ipAddress = ipFromUrl;
					result.Add(connectablePort);
				}
				catch (Exception ex2)
				{
					GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error($"AddNetDevices(): foreach for {item2} failed. {ex2.Message} - {ex2.InnerException?.Message}");
				}
			}
		}

		private static void AddLegacyNetDevices(ArrayList result, bool onlyinfo, bool excludeNet)
		{
			if (onlyinfo)
			{
				try
				{
					ConnectablePort value = new ConnectablePort("NETLEGACY", "")
					{
						Exclude = excludeNet
					};
					if (!result.Contains(value))
					{
						result.Add(value);
					}
					return;
				}
				catch (Exception ex)
				{
					GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error($"AddNetDevices(): onlyinfo == true part failed. {ex.Message} - {ex.InnerException?.Message}");
					return;
				}
			}
			if (excludeNet)
			{
				return;
			}
			// Same five fixed IPs as above, but with the legacy service path.
			for (int i = 0; i < 5; i++)
			{
				GetCustomPortProps($"customDeviceId{i + 1}", "ip", out string val, string.Empty);
				if (string.IsNullOrWhiteSpace(val))
				{
					break;
				}
				result.Add(new ConnectablePort($"{val}", "net.tcp://" + val + ":" + 8091 + "/" + "MD.SiLAService.Host"));
				string val2 = $"AddNetDevices(): Fix IP {val} was added into the list.";
				GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(val2);
			}
			List<string> netEndPointsLegacy = GetNetEndPointsLegacy();
			foreach (string item in netEndPointsLegacy)
			{
				try
				{
					string nameFromUrl = GetNameFromUrl(item, 2);
					string address = string.Empty;
					string s = nameFromUrl.Substring(0, nameFromUrl.IndexOf(":" + 8091, StringComparison.Ordinal));
					try
					{
						// Resolution falls back to GetHostEntry, and if both fail the rethrow
						// skips this endpoint.
						address = Dns.Resolve(s)?.AddressList[0].ToString();
					}
					catch (Exception ex2)
					{
						GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error($"AddNetDevices(): Getting IP with Resolve() of {s} failed. {ex2.Message} - {ex2.InnerException?.Message}");
						try
						{
							address = Dns.GetHostEntry(s)?.AddressList[0].ToString();
						}
						catch (Exception ex3)
						{
							GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error($"AddNetDevices(): Getting IP with GetHostEntry() of {s} failed. {ex3.Message} - {ex3.InnerException?.Message}");
							throw;
						}
					}
					ConnectablePort connectablePort = new ConnectablePort($"{s}", item);
					// The host name in the system name is swapped for the resolved address, while
					// Name keeps the host name.
					connectablePort._sys = connectablePort._sys.Replace(s, address);
					result.Add(connectablePort);
				}
				catch (Exception ex4)
				{
					GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error($"AddNetDevices(): foreach for {item} failed. {ex4.Message} - {ex4.InnerException?.Message}");
				}
			}
		}

		private static string GetNameFromUrl(string netEndPoint, int position)
		{
			string[] array = SplitNetworkAddress(netEndPoint);
			// Fewer than four segments gives an empty name.
			if (array.Length <= 3)
			{
				return string.Empty;
			}
			return array[position];
		}

		private static string[] SplitNetworkAddress(string netEndPoint)
		{
			return netEndPoint.Split(new string[1] { "/" }, StringSplitOptions.None);
		}

		private static string GetIpFromUrl(string netEndPoint)
		{
			string[] array = SplitNetworkAddress(netEndPoint);
			// Fewer than three segments gives an empty IP.
			if (array.Length <= 2)
			{
				return string.Empty;
			}
			return array[2].Split(new string[1] { ":" }, StringSplitOptions.None)[0];
		}

		public static void SetCustomProperty(string name, string prop, string val)
		{
			if (_config == null)
			{
				throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("ConnectablePort_ConfigFilenotOpened"));
			}
			try
			{
				// Write errors are only traced.
				_config.Category("Apex.Remoting").Application.CustomProperty(name)[prop] = val;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("ConnectablePort::SetCustomProperty: " + ex.Message);
			}
		}

		/// <summary>
		/// A missing, unparsable or unopened value yields defVal.
		/// </summary>
		public static void GetCustomPortProps(string name, string propname, out int val, int defVal)
		{
			try
			{
				GetCustomPortProps(name, propname, out string val2, defVal.ToString());
				val = int.Parse(val2);
			}
			catch
			{
				val = defVal;
			}
		}

		public static void GetCustomPortProps(string name, string propname, out long val, long defVal)
		{
			try
			{
				GetCustomPortProps(name, propname, out string val2, defVal.ToString());
				val = long.Parse(val2);
			}
			catch
			{
				val = defVal;
			}
		}

		/// <summary>
		/// Only text equal to "true" (case-insensitive) gives true, so "yes" gives false rather
		/// than defVal; defVal is used only when an exception is thrown.
		/// </summary>
		public static void GetCustomPortProps(string name, string propname, out bool val, bool defVal)
		{
			val = false;
			try
			{
				GetCustomPortProps(name, propname, out string val2, defVal.ToString());
				if (val2.ToLower() == bool.TrueString.ToLower())
				{
					val = true;
				}
			}
			catch
			{
				val = defVal;
			}
		}

		public static void GetCustomPortProps(string name, string propname, out string val, string defVal)
		{
			val = defVal;
			if (_config == null)
			{
				throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("ConnectablePort_ConfigFilenotOpened"));
			}
			try
			{
				val = _config.Category("Apex.Remoting").Application.CustomProperty(name).Property(propname);
			}
			catch
			{
				val = defVal;
			}
			// A stored empty string counts as missing.
			if (val == string.Empty)
			{
				val = defVal;
			}
		}

		public static Configuration GetConfiguration => _config;

		public static void OpenConfig(string filename)
		{
			try
			{
				if (_config == null)
				{
					_config = new Configuration();
				}
				// A load failure is only traced; _config still exists, so the property helpers do
				// not throw afterwards.
				_config.Load(filename);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("ConnectablePort::OpenConfig: " + ex.Message);
			}
		}

		public static void CloseConfig(bool save)
		{
			CloseConfig(save, setToNull: true);
		}

		/// <summary>
		/// Saves only if a configuration exists, traces save errors, and clears _config only when
		/// setToNull is set.
		/// </summary>
		public static void CloseConfig(bool save, bool setToNull)
		{
			try
			{
				if (save && _config != null)
				{
					_config.Save();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("ConnectablePort::CloseConfig: " + ex.Message);
			}
			if (setToNull)
			{
				_config = null;
			}
		}

		public static ConnectablePort NotAvailable => _na;

		public static ConnectablePort CurrentPollingPort
		{
			get
			{
				lock (_syncPollingInfo)
				{
					return _currentPollingPort;
				}
			}
		}

		public static ConnectablePort CurrentCheckedPort
		{
			get
			{
				lock (_syncPollingInfo)
				{
					return _currentCheckedPort;
				}
			}
		}

		public static bool NextPollingPort(ConnectablePort port)
		{
			lock (_syncPollingInfo)
			{
				Trace.WriteLine("NextPollingPort()");
				// Refuses a port whose name is being checked; null is always accepted and clears
				// the polling slot.
				if (port != null && _currentCheckedPort != null && _currentCheckedPort.Name == port.Name)
				{
					return false;
				}
				_currentPollingPort = port;
				return true;
			}
		}

		public static void WaitForPort2Check(ConnectablePort port)
		{
			// Retries every 100 ms until neither slot holds this port's name.
			while (!NextCheckedPort(port))
			{
				Trace.WriteLine("WaitForPort2Check()");
				System.Threading.Thread.Sleep(100);
			}
		}

		public static bool NextCheckedPort(ConnectablePort port)
		{
			lock (_syncPollingInfo)
			{
				Trace.WriteLine("NextCheckedPort()");
				// Refuses when either slot holds the same name; null clears the checked slot.
				if (port != null && ((_currentCheckedPort != null && _currentCheckedPort.Name == port.Name) || (_currentPollingPort != null && _currentPollingPort.Name == port.Name)))
				{
					return false;
				}
				_currentCheckedPort = port;
				return true;
			}
		}
	}
}
