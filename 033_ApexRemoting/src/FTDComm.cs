/*
 * Wraps the native FTD2XX USB library and one UsbConnection in a single object that lists attached
 * devices, probes a device for a listener and relays its messages. Device enumeration goes
 * straight to the library through static wrappers that pick the 32- or 64-bit DLL for the running
 * process, and returns serial numbers either by index or from the driver's device info list. Open
 * builds the connection that Send, Stop, Update, Active and Test all rely on, so Open must come
 * first. The connection's MessageReceived events are forwarded as DataReceived, and Close and
 * Dispose unhook and close that connection.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace Apex.Remoting  
{
	#region Delegates

	/// <summary>
	/// Signature of DataReceived: the text from the device and whether it is an error reply, which
	/// _conn_MessageReceived sets when the text starts with '-'.
	/// </summary>
	public delegate void DataReceivedHandler(string data, bool error);
	
		#endregion

	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class FTDComm : IDisposable
	{
		/// <summary>
		/// Each native entry point is bound twice, to FTD2XX.dll and FTD2XX64.dll; call only the
		/// wrappers below, because a DLL of the wrong bitness cannot load into the process.
		/// </summary>
		[DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices")]
		static extern FT_STATUS FT_ListDevices_32(uint pvArg1, StringBuilder p2, uint dwFlags);

		[DllImport("FTD2XX64.dll", EntryPoint = "FT_ListDevices")]
		static extern FT_STATUS FT_ListDevices_64(uint pvArg1, StringBuilder p2, uint dwFlags);

		/// <summary>
		/// Overload used with FT_LIST_NUMBER_ONLY, where the library writes the device count into
		/// the first argument.
		/// </summary>
		[DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices")]
		static extern FT_STATUS FT_ListDevices_32(out uint pvArg1, out IntPtr pvArg2, uint dwFlags);

		[DllImport("FTD2XX64.dll", EntryPoint = "FT_ListDevices")]
		static extern FT_STATUS FT_ListDevices_64(out uint pvArg1, out IntPtr pvArg2, uint dwFlags);


		[DllImport("FTD2XX.dll", EntryPoint = "FT_GetDeviceInfoList")]
		static extern FT_STATUS FT_GetDeviceInfoList_32(System.IntPtr devinfo, out UInt32 numDevs);

		[DllImport("FTD2XX64.dll", EntryPoint = "FT_GetDeviceInfoList")]
		static extern FT_STATUS FT_GetDeviceInfoList_64(System.IntPtr devinfo, out UInt32 numDevs);


		[DllImport("FTD2XX.dll", EntryPoint = "FT_CreateDeviceInfoList")]
		static extern FT_STATUS FT_CreateDeviceInfoList_32(out UInt32 numDevs);

		[DllImport("FTD2XX64.dll", EntryPoint = "FT_CreateDeviceInfoList")]
		static extern FT_STATUS FT_CreateDeviceInfoList_64(out UInt32 numDevs);


		/// <summary>
		/// Picks the DLL on each call from Environment.Is64BitProcess; the other three wrappers
		/// follow the same pattern.
		/// </summary>
		static FT_STATUS FT_ListDevices(uint pvArg1, StringBuilder p2, uint dwFlags)
		{
			if (!Environment.Is64BitProcess)
			{
				return FT_ListDevices_32(pvArg1, p2, dwFlags);
			}
			else
			{
				return FT_ListDevices_64(pvArg1, p2, dwFlags);
			}
		}

		static FT_STATUS FT_ListDevices(out uint pvArg1, out IntPtr pvArg2, uint dwFlags)
		{
			if (!Environment.Is64BitProcess)
			{
				return FT_ListDevices_32(out pvArg1, out pvArg2, dwFlags);
			}
			else
			{
				return FT_ListDevices_64(out pvArg1, out pvArg2, dwFlags);
			}
		}

		static FT_STATUS FT_GetDeviceInfoList(System.IntPtr devinfo, out UInt32 numDevs)
		{
			if (!Environment.Is64BitProcess)
			{
				return FT_GetDeviceInfoList_32(devinfo, out numDevs);
			}
			else
			{
				return FT_GetDeviceInfoList_64(devinfo, out numDevs);
			}
		}

		static FT_STATUS FT_CreateDeviceInfoList(out uint numDevs)
		{
			if (!Environment.Is64BitProcess)
			{
				return FT_CreateDeviceInfoList_32(out numDevs);
			}
			else
			{
				return FT_CreateDeviceInfoList_64(out numDevs);
			}
		}


		/// <summary>
		/// Flag bits for FT_ListDevices; the small open-by values below are ORed with
		/// FT_LIST_BY_INDEX to choose whether the buffer receives a description or a serial number.
		/// </summary>
		const uint FT_LIST_NUMBER_ONLY = 0x80000000;
		const uint FT_LIST_BY_INDEX = 0x40000000;
		const uint FT_LIST_ALL = 0x20000000;

		const uint FT_OPEN_BY_SERIAL_NUMBER = 1;
		const uint FT_OPEN_BY_DESCRIPTION = 2;


		/// <summary>
		/// Set only by Open; Send, Stop, Update, Active and Test dereference it without a null
		/// check, so they need Open to have run first.
		/// </summary>
		private UsbConnection _conn = null;

		public FTDComm ()
		{	}

		/// <summary>
		/// Runs only when Dispose was not called, because Dispose takes the object off the
		/// finalization queue.
		/// </summary>
		~FTDComm()
		{
			System.Diagnostics.Trace.WriteLine("~FTDComm()");
			Dispose(false);
		}


		/// <summary>
		/// Releases the resources used by the FTDComm.
		/// </summary>
		public void Dispose()
		{
			// Call GC.SuppressFinalize to take this object off the finalization queue and prevent finalization code from running a second time.
			GC.SuppressFinalize(this);
			Dispose(true);			// Dispose of unmanaged resources.
		}

		/// <summary>
		/// Unsubscribes before closing so this object stops receiving MessageReceived once the
		/// connection is closed; the lock serialises concurrent Dispose calls on the same instance.
		/// </summary>
		protected void Dispose(bool disposing)
		{ 
			lock (this) 
			{
				System.Diagnostics.Trace.WriteLine("FTDComm::Dispose()");
				if (_conn != null) 
				{
					_conn.MessageReceived -= new MessageReceivedHandler(_conn_MessageReceived);
					_conn.Close();
				}
			}
		}


		/// <summary>
		/// List all devices that can be connected to
		/// </summary>
		/// <returns>String array of device serial numbers</returns>
		public string[] ListDevices () 
		{
			// Each index is queried for description and serial; a device is kept only when both
			// are non-empty, and an index whose query throws is traced and skipped, so the result
			// can be shorter than this count.
			int nrDevices = GetNumberOfDevices();
			ArrayList devices = new ArrayList();

			for (int index=0; index < nrDevices; index ++ )
			{
				try
				{
					string devName = GetNameOfDevice(index);
					string sn = this.GetSNOfDevice(index);
					if (sn != String.Empty &&  devName!= String.Empty)
						devices.Add(sn);
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine(e.Message);
				}
			}

			return (string[])devices.ToArray(typeof(string));
		}

		/// <summary>
		/// Static alternative that reads serials from the driver's device info list instead of
		/// per-index queries, with one entry per reported device and no filtering.
		/// </summary>
		public static string[] AllDevices
		{
			get {return GetAllDevices();}
		}


		/// <summary>
		/// Connect temporarily to the instrument and check if it has a listener
		/// or anything else there (old device)
		/// </summary>
		/// <param name="sn"></param>
		/// <returns></returns>
		public static string CheckForListener(string sn)
		{
			// Sends STX '?' ETX at 57600 baud, 8 data bits, one stop bit, no parity, and collects
			// the reply; an empty reply or one beginning with STX followed by "- E" yields a dummy
			// config instead.
			IUSBPort port = null;
			int nrRetried = 0;
			StringBuilder response = new StringBuilder();

			try
			{
				// Any exception while opening, writing or reading is swallowed; whatever text
				// arrived before it is still evaluated below.
				port = USBPort.GenerateFromSN(sn);
				TrySetParameters(port);
				port.Write(String.Format("{0}?{1}", "\u0002", "\u0003"));
				
				// Up to 20 passes, each waiting at most 50 ms for the receive signal; the loop
				// ends early only when a wait times out after the collected text already ends in
				// ETX, so a reply that keeps arriving is read until the passes run out.
				while (nrRetried ++ < 20)
				{
					//set by event
					if (!port.WaitOnReceive.WaitOne(50, false) && response.ToString().EndsWith("\u0003"))
						break;

					response.Append(port.Read());
				}
			}
			catch
			{}
			finally { SafeClosePort(port); } 

			
			if (response.Length <= 0 || response.ToString().StartsWith("\x02- E"))
				return UsbDummyConfig.CreateDummyConfig(port);


			// Trim removes every leading and trailing STX and ETX, e.g. STX "ABC" ETX gives "ABC".
			return response.ToString().Trim(new char[] {'\u0002', '\u0003'});
		}

		/// <summary>
		/// A failure to set the baud rate or framing is only traced; the caller goes on with
		/// whatever settings the port already has.
		/// </summary>
		private static void TrySetParameters(IUSBPort port)
		{
			try
			{
				port.SetBaudRate(57600);
				port.SetDataCharacteristics(8, StopBits.One, Parity.None);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("FTDComm:TrySetParemters failed due to: " + e.Message);
			}
		}

		/// <summary>
		/// Close errors are swallowed so that cleanup in a finally block cannot replace the
		/// caller's outcome.
		/// </summary>
		private static void SafeClosePort(IUSBPort port)
		{
			try
			{
				if (port != null)
					port.Close();
			}
			catch
			{}
		}


		/// <summary>
		/// Creates and opens the connection before subscribing, so the handler is attached only
		/// once Open has succeeded.
		/// </summary>
		public void Open (string sn)
		{
			_conn = new UsbConnection(sn, USBPortFactory.Generate());
			_conn.Open();
			_conn.MessageReceived += new MessageReceivedHandler(_conn_MessageReceived);
		}

		public void Close ()
		{
			Dispose();
		}

		/// <summary>
		/// Passes straight to the connection, which interprets nrResp and timeout.
		/// </summary>
		public void Send (string msg, int nrResp, int timeout) 
		{
			_conn.Send(msg, nrResp, timeout);
		}

		/// <summary>
		/// Lets the user pick a .dnl file, starts uploading it over the open connection, then shows
		/// FWUpdateForm modally; the form subscribes to progress in its constructor, before the
		/// upload starts, so early progress events reach it.
		/// </summary>
		public void Update ()
		{
			System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
			ofd.Filter = "Firmware Download Files (*.dnl)|*.dnl";
			
			if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				System.IO.FileStream fs  = new System.IO.FileStream(ofd.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				FWUpdateForm f = new FWUpdateForm(_conn);

				_conn.UploadFile(FWTypes.Instrument, fs);
				f.ShowDialog();
			}
			
		}

		public bool Active
		{
			get 
			{
				return _conn.Active;
			}
		}

		public void Test ()
		{
			_conn.Send("USBPROG|2496|370|IxleRix|MD|PARADIGM Det.Platform|008B03FF", 0, 0);
			_conn.Send("USBREAD", 0, 0);
		}

		public event DataReceivedHandler DataReceived;

		public void Stop ()
		{
			_conn.Stop();
		}

		#region Private Methods

		protected void OnDataReceived (string data, bool error)
		{
			if (DataReceived != null)
				DataReceived(data, error);
		}


		/// <summary>
		/// Uses the count-only form of FT_ListDevices and ignores the returned pointer; any status
		/// other than FT_OK is thrown as an Exception whose message is the status name.
		/// </summary>
		public static int GetNumberOfDevices()
		{
			FT_STATUS ftStatus;
			uint numDevices;
			IntPtr ptrDevList;
			ftStatus = FT_ListDevices(out numDevices, out ptrDevList, FT_LIST_NUMBER_ONLY);
			if (ftStatus != FT_STATUS.FT_OK)
				throw new Exception(ftStatus.ToString());

			return (int)numDevices;
		}

		private string GetNameOfDevice(int index)
		{
			FT_STATUS ftStatus;
			// 512-character buffer that receives the description of the device at this index.
			StringBuilder sb = new StringBuilder(512);
			ftStatus = FT_ListDevices((uint) index, sb, FT_LIST_BY_INDEX | FT_OPEN_BY_DESCRIPTION);
			if (ftStatus != FT_STATUS.FT_OK)
				throw new Exception(ftStatus.ToString());
			return sb.ToString();
		}

		private string GetSNOfDevice(int index)
		{
			FT_STATUS ftStatus;
			StringBuilder sb = new StringBuilder(512);
			ftStatus = FT_ListDevices((uint)index, sb, FT_LIST_BY_INDEX | FT_OPEN_BY_SERIAL_NUMBER); 
			// An invalid handle is reported as an empty serial, which ListDevices treats as a
			// device to skip, while other errors throw.
			if (ftStatus == FT_STATUS.FT_INVALID_HANDLE)
				return "";

			if (ftStatus != FT_STATUS.FT_OK)
				throw new Exception(ftStatus.ToString());
			
			return sb.ToString();
		}

		private static string[] GetAllDevices()
		{
			FT_STATUS ftStatus;
			IntPtr ptrDevList, p;
			uint numDevices;

			// Two-step query: CreateDeviceInfoList builds the driver's list and returns its size,
			// then GetDeviceInfoList copies that many DeviceInfo records into the buffer allocated
			// here.
			ftStatus = FT_CreateDeviceInfoList(out numDevices);

			if (ftStatus != FT_STATUS.FT_OK)
				throw new Exception(ftStatus.ToString());

			string[] ret = new string[numDevices];
			// With no devices, the empty array is returned before any allocation.
			if (numDevices == 0) return ret;

			// Records lie back to back: 4 × 4 + 16 + 64 bytes plus a pointer-sized handle each, so the
			// size depends on process bitness.
			int size = Marshal.SizeOf(typeof(DeviceInfo));
			// Buffer size is record size times count, e.g. three devices at 104 bytes each in a
			// 64-bit process need 312 bytes.
			ptrDevList = Marshal.AllocCoTaskMem(size*(int)numDevices);

			ftStatus = FT_GetDeviceInfoList(ptrDevList, out numDevices);
			if (ftStatus != FT_STATUS.FT_OK)
				throw new Exception(ftStatus.ToString());

			p = ptrDevList;

			for (uint i=0; i<numDevices; i++)
			{
				DeviceInfo di = new DeviceInfo();
				// Each record is copied into a managed DeviceInfo, and only its serial is kept.
				di = (DeviceInfo)Marshal.PtrToStructure(p, typeof(DeviceInfo));
				Marshal.DestroyStructure(p, typeof(DeviceInfo));
				p = (IntPtr)((long)p + Marshal.SizeOf(di)); // Increment for next structure
				ret[i] = di.serial;
			}

			Marshal.FreeCoTaskMem(ptrDevList);

			return ret;
		}

		/// <summary>
		/// Traces len bytes from ptr as one line of two-digit hex, e.g. bytes 0x0A and 0xFF give
		/// "0AFF".
		/// </summary>
		private void PrintMem(IntPtr ptr, int len)
		{
			for (int i=0; i<len;i++)
				System.Diagnostics.Trace.Write(string.Format("{0:X2}", Marshal.ReadByte(ptr, i)));

			System.Diagnostics.Trace.WriteLine("");
		}

		#endregion

		/// <summary>
		/// Bridges UsbConnection messages to DataReceived and flags as an error any message that
		/// begins with '-'.
		/// </summary>
		private void _conn_MessageReceived(string msg)
		{
			if (DataReceived != null)
				DataReceived(msg, msg.StartsWith("-"));
		}
	}

	/// <summary>
	/// Mirrors the native device info record; the field order and the fixed 16- and 64-character
	/// ANSI strings must match the library's layout for PtrToStructure and the pointer stepping in
	/// GetAllDevices to line up.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct DeviceInfo
	{
		internal UInt32 flags;
		internal UInt32 type;
		internal UInt32 id;
		internal UInt32 locId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
		internal string serial;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)] 
		internal string comment;
		internal IntPtr reserved;
	}
	
}
