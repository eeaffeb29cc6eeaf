/*
 * Wraps one USB device opened through the native FTD2XX driver library as an IUSBPort.
 * GenerateFromSN opens the device by serial number and hands the raw handle to the private
 * constructor, which registers an AutoResetEvent for receive notification and caches the serial
 * number, description and device type. Callers set up the line with SetBaudRate,
 * SetDataCharacteristics and LatencyTimer, send with Write, wait on WaitOnReceive and then drain
 * the receive queue with Read. Each native call goes through a static wrapper that picks the 32-
 * or 64-bit DLL at runtime, and most non-OK statuses become exceptions whose message is the status
 * name, which IsIoError later inspects. The handle field is the shared state: IntPtr.Zero means
 * closed, Reset closes and reopens it by the cached serial number, and Dispose closes it under a
 * lock.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Runtime.InteropServices;

using Gimli.JsonObjects;

namespace Apex.Remoting
{
    /// <summary>
    /// Wrapper component for FTD2XX driver ... 
    /// </summary>
    public class USBPort : IDisposable, IUSBPort
    {
        /// <summary>
        /// Signalled by the driver through the notification registered in the constructor and in
        /// ReOpen, and signalled again by Read when data remains. As an AutoResetEvent it clears
        /// itself after releasing one waiter on WaitOnReceive.
        /// </summary>
        AutoResetEvent _rx;
        /// <summary>
        /// Native device handle. IntPtr.Zero is the closed state tested by IsOpen, ReadFT232EEPROM
        /// and both EEPROM write methods, and Dispose and Reset set it back to zero after FT_Close.
        /// </summary>
        nint _handle = IntPtr.Zero;
        /// <summary>
        /// Receive buffer reused by both Read overloads. Each call sets its Length to the queued
        /// byte count before FT_Read fills it, or to 0 when nothing is queued.
        /// </summary>
        System.Text.StringBuilder _str = new System.Text.StringBuilder(1024);
        /// <summary>
        /// Last value accepted by the LatencyTimer setter. The constructor does not send it to the
        /// device, so the getter reports 16 until the setter runs.
        /// </summary>
        byte _latency = 16;
        /// <summary>
        /// Flag that tells FT_OpenEx its first argument is a serial number; GenerateFromSN and
        /// ReOpen pass it. The same constant is also passed as the event mask to
        /// FT_SetEventNotification.
        /// </summary>
        const uint FT_OPEN_BY_SERIAL_NUMBER = 0x00000001;

        /// <summary>
        /// Filled from FT_GetDeviceInfo in the constructor and reused by ReOpen to find the same
        /// device again after Reset.
        /// </summary>
        string _sn; // serial number of the USB port ... should be unique per USB port, not to be edited by user, only writable by factory
        /// <summary>
        /// Device description from FT_GetDeviceInfo. It decides _isNewChip, and in
        /// SetReaderSpecificDefaults it decides which power settings are written to the EEPROM.
        /// </summary>
        string _desc;

        /// <summary>
        /// Device type cast from the numeric type that FT_GetDeviceInfo returns. It selects the
        /// program-data Version and the defaults in SetReaderSpecificDefaults.
        /// </summary>
        FT_DEVICE _deviceType = FT_DEVICE.FT_DEVICE_UNKNOWN;

        // 32 or 64 bit?
        [DllImport("FTD2XX.dll", EntryPoint = "FT_OpenEx")]
        static extern FT_STATUS FT_OpenEx_32(string p1, uint dwFlags, out nint ftHandle);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_OpenEx")]
        static extern FT_STATUS FT_OpenEx_64(string p1, uint dwFlags, out nint ftHandle);
        /// <summary>
        /// Each FT_* wrapper picks the FTD2XX64.dll import in a 64-bit process and the FTD2XX.dll
        /// import otherwise. P/Invoke binds an import on its first call, so only the DLL matching
        /// the process bitness is ever loaded.
        /// </summary>
        static FT_STATUS FT_OpenEx(string p1, uint dwFlags, out nint ftHandle)
        {
            return Environment.Is64BitProcess ? FT_OpenEx_64(p1, dwFlags, out ftHandle) : FT_OpenEx_32(p1, dwFlags, out ftHandle);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Close")]
        static extern FT_STATUS FT_Close_32(nint ftHandle);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_Close")]
        static extern FT_STATUS FT_Close_64(nint ftHandle);
        static FT_STATUS FT_Close (nint ftHandle)
        {
            return Environment.Is64BitProcess ? FT_Close_64(ftHandle) : FT_Close_32(ftHandle);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ResetDevice")]
        static extern FT_STATUS FT_ResetDevice_32(nint ftHandle);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_ResetDevice")]
        static extern FT_STATUS FT_ResetDevice_64(nint ftHandle);
        static FT_STATUS FT_ResetDevice (nint ftHandle)
        {
            return Environment.Is64BitProcess ? FT_ResetDevice_64(ftHandle) : FT_ResetDevice_32(ftHandle);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBaudRate")]
        static extern FT_STATUS FT_SetBaudRate_32(nint ftHandle, uint baudRate);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_SetBaudRate")]
        static extern FT_STATUS FT_SetBaudRate_64(nint ftHandle, uint baudRate);
        static FT_STATUS FT_SetBaudRate(nint ftHandle, uint baudRate)
        {
            return Environment.Is64BitProcess ? FT_SetBaudRate_64(ftHandle, baudRate) : FT_SetBaudRate_32(ftHandle, baudRate);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetFlowControl")]
        static extern FT_STATUS FT_SetFlowControl_32(nint ftHandle, ushort usFlowControl, byte uXon, byte uXoff);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_SetFlowControl")]
        static extern FT_STATUS FT_SetFlowControl_64(nint ftHandle, ushort usFlowControl, byte uXon, byte uXoff);
        static FT_STATUS FT_SetFlowControl(nint ftHandle, ushort usFlowControl, byte uXon, byte uXoff)
        {
            return Environment.Is64BitProcess ? FT_SetFlowControl_64(ftHandle, usFlowControl, uXon, uXoff) : FT_SetFlowControl_32(ftHandle, usFlowControl, uXon, uXoff);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDataCharacteristics")]
        static extern FT_STATUS FT_SetDataCharacteristics_32(nint ftHandle, byte nrBits, byte stopBits, byte parity);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_SetDataCharacteristics")]
        static extern FT_STATUS FT_SetDataCharacteristics_64(nint ftHandle, byte nrBits, byte stopBits, byte parity);
        static FT_STATUS FT_SetDataCharacteristics(nint ftHandle, byte nrBits, byte stopBits, byte parity)
        {
            return Environment.Is64BitProcess ? FT_SetDataCharacteristics_64(ftHandle, nrBits, stopBits, parity) : FT_SetDataCharacteristics_32(ftHandle, nrBits, stopBits, parity);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Purge")]
        static extern FT_STATUS FT_Purge_32(nint ftHandle, uint mask);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_Purge")]
        static extern FT_STATUS FT_Purge_64(nint ftHandle, uint mask);
        static FT_STATUS FT_Purge(nint ftHandle, uint mask)
        {
            return Environment.Is64BitProcess ? FT_Purge_64(ftHandle, mask) : FT_Purge_32(ftHandle, mask);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Write")]
        static extern FT_STATUS FT_Write_32(nint ftHandle, [MarshalAs(UnmanagedType.LPStr)] string lpBuffer, uint dwBytesToRead, out uint lpdwBytesWtten);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_Write")]
        static extern FT_STATUS FT_Write_64(nint ftHandle, [MarshalAs(UnmanagedType.LPStr)] string lpBuffer, uint dwBytesToRead, out uint lpdwBytesWtten);
        /// <summary>
        /// The message is marshalled as an ANSI string, and its character count, not an encoded
        /// byte count, is passed as the length to send.
        /// </summary>
        static FT_STATUS FT_Write(nint ftHandle, [MarshalAs(UnmanagedType.LPStr)] string lpBuffer, uint dwBytesToRead, out uint lpdwBytesWtten)
        {
            return Environment.Is64BitProcess ? FT_Write_64(ftHandle, lpBuffer, dwBytesToRead, out lpdwBytesWtten) : FT_Write_32(ftHandle, lpBuffer, dwBytesToRead, out lpdwBytesWtten);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetQueueStatus")]
        static extern FT_STATUS FT_GetQueueStatus_32(nint ftHandle, out uint lpdwAmountInRxQueue);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_GetQueueStatus")]
        static extern FT_STATUS FT_GetQueueStatus_64(nint ftHandle, out uint lpdwAmountInRxQueue);
        static FT_STATUS FT_GetQueueStatus(nint ftHandle, out uint lpdwAmountInRxQueue)
        {
            return Environment.Is64BitProcess ? FT_GetQueueStatus_64(ftHandle, out lpdwAmountInRxQueue) : FT_GetQueueStatus_32(ftHandle, out lpdwAmountInRxQueue);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Read")]
        static extern FT_STATUS FT_Read_32(nint ftHandle, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpBuffer, uint dwBytesToRead, out uint lpdwBytesReturned);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_Read")]
        static extern FT_STATUS FT_Read_64(nint ftHandle, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpBuffer, uint dwBytesToRead, out uint lpdwBytesReturned);
        /// <summary>
        /// The StringBuilder is marshalled as an ANSI buffer, and on return its text is converted
        /// back only up to the first zero byte.
        /// </summary>
        static FT_STATUS FT_Read(nint ftHandle, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpBuffer, uint dwBytesToRead, out uint lpdwBytesReturned)
        {
            return Environment.Is64BitProcess ? FT_Read_64(ftHandle, lpBuffer, dwBytesToRead, out lpdwBytesReturned) : FT_Read_32(ftHandle, lpBuffer, dwBytesToRead, out lpdwBytesReturned);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetEventNotification")]
        static extern FT_STATUS FT_SetEventNotification_32(nint ftHandle, uint eventMask, nint eventHandle);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_SetEventNotification")]
        static extern FT_STATUS FT_SetEventNotification_64(nint ftHandle, uint eventMask, nint eventHandle);
        static FT_STATUS FT_SetEventNotification(nint ftHandle, uint eventMask, nint eventHandle)
        {
            return Environment.Is64BitProcess ? FT_SetEventNotification_64(ftHandle, eventMask, eventHandle) : FT_SetEventNotification_32(ftHandle, eventMask, eventHandle);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetLatencyTimer")]
        static extern FT_STATUS FT_SetLatencyTimer_32(nint ftHandle, byte timer);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_SetLatencyTimer")]
        static extern FT_STATUS FT_SetLatencyTimer_64(nint ftHandle, byte timer);
        static FT_STATUS FT_SetLatencyTimer(nint ftHandle, byte timer)
        {
            return Environment.Is64BitProcess ? FT_SetLatencyTimer_64(ftHandle, timer) : FT_SetLatencyTimer_32(ftHandle, timer);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetDeviceInfo")]
        static extern FT_STATUS FT_GetDeviceInfo_32(nint ftHandle, out uint devType, out uint devID, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder sn, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder descr, nint notused);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_GetDeviceInfo")]
        static extern FT_STATUS FT_GetDeviceInfo_64(nint ftHandle, out uint devType, out uint devID, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder sn, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder descr, nint notused);
        /// <summary>
        /// The serial and description buffers receive ANSI text from the driver; the constructor
        /// passes IntPtr.Zero as the last argument.
        /// </summary>
        static FT_STATUS FT_GetDeviceInfo(nint ftHandle, out uint devType, out uint devID, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder sn, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder descr, nint notused)
        {
            return Environment.Is64BitProcess ? FT_GetDeviceInfo_64(ftHandle, out devType, out devID, sn, descr, notused) : FT_GetDeviceInfo_32(ftHandle, out devType, out devID, sn, descr, notused);
        }

        // NifTest Code 揪 begin
        [DllImport("FTD2XX.dll", EntryPoint = "FT_ReadEE")]
        static extern FT_STATUS FT_ReadEE_32(nint ftHandle, uint dwWordOffset, out ushort lpValue);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_ReadEE")]
        static extern FT_STATUS FT_ReadEE_64(nint ftHandle, uint dwWordOffset, out ushort lpValue);
        /// <summary>
        /// Reads one 16-bit EEPROM word at a word offset; ReadUSBEE uses it for its raw dump.
        /// </summary>
        static FT_STATUS FT_ReadEE(nint ftHandle, uint dwWordOffset, out ushort lpValue)
        {
            return Environment.Is64BitProcess ? FT_ReadEE_64(ftHandle, dwWordOffset, out lpValue) : FT_ReadEE_32(ftHandle, dwWordOffset, out lpValue);
        }
        // NifTest Code 揪 end

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetModemStatus")]
        static extern FT_STATUS FT_GetModemStatus_32(nint ftHandle, out uint lpdwModemStatus);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_GetModemStatus")]
        static extern FT_STATUS FT_GetModemStatus_64(nint ftHandle, out uint lpdwModemStatus);
        static FT_STATUS FT_GetModemStatus(nint ftHandle, out uint lpdwModemStatus)
        {
            return Environment.Is64BitProcess ? FT_GetModemStatus_64(ftHandle, out lpdwModemStatus) : FT_GetModemStatus_32(ftHandle, out lpdwModemStatus);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_EE_Read")]
        static extern FT_STATUS FT_EE_Read_32(nint ftHandle, FT_PROGRAM_DATA pData);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_EE_Read")]
        static extern FT_STATUS FT_EE_Read_64(nint ftHandle, FT_PROGRAM_DATA pData);
        /// <summary>
        /// The driver fills pData with the stored EEPROM settings, writing the strings into the
        /// buffers that pData points to.
        /// </summary>
        static FT_STATUS FT_EE_Read(nint ftHandle, FT_PROGRAM_DATA pData)
        {
            return Environment.Is64BitProcess ? FT_EE_Read_64(ftHandle, pData) : FT_EE_Read_32(ftHandle, pData);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_EE_Program")]
        static extern FT_STATUS FT_EE_Program_32(nint ftHandle, FT_PROGRAM_DATA pData);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_EE_Program")]
        static extern FT_STATUS FT_EE_Program_64(nint ftHandle, FT_PROGRAM_DATA pData);
        /// <summary>
        /// Writes the whole pData structure to the EEPROM.
        /// </summary>
        static FT_STATUS FT_EE_Program(nint ftHandle, FT_PROGRAM_DATA pData)
        {
            return Environment.Is64BitProcess ? FT_EE_Program_64(ftHandle, pData) : FT_EE_Program_32(ftHandle, pData);
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_EE_ProgramEx")]
        static extern FT_STATUS FT_EE_ProgramEx_32(nint ftHandle, FT_PROGRAM_DATA pData, nint Manufacturer, nint ManufacturerId, nint Description, nint SerialNumber);
        [DllImport("FTD2XX64.dll", EntryPoint = "FT_EE_ProgramEx")]
        static extern FT_STATUS FT_EE_ProgramEx_64(nint ftHandle, FT_PROGRAM_DATA pData, nint Manufacturer, nint ManufacturerId, nint Description, nint SerialNumber);
        /// <summary>
        /// Takes the four string pointers as separate arguments as well as inside pData;
        /// WriteFT232NewEEPROM passes the same pointers in both places.
        /// </summary>
        static FT_STATUS FT_EE_ProgramEx(nint ftHandle, FT_PROGRAM_DATA pData, nint Manufacturer, nint ManufacturerId, nint Description, nint SerialNumber)
        {
            return Environment.Is64BitProcess ? FT_EE_ProgramEx_64(ftHandle, pData, Manufacturer, ManufacturerId, Description, SerialNumber) : FT_EE_ProgramEx_32(ftHandle, pData, Manufacturer, ManufacturerId, Description, SerialNumber);
        }

        /// <summary>
        /// Private, so instances come only from GenerateFromSN, which passes in an already opened
        /// handle. The event registration must succeed before the device info query runs, and
        /// either failure throws with a localized resource text. _sn, _desc, _deviceType and
        /// _isNewChip are set only here, and ReOpen does not query them again.
        /// </summary>
        USBPort(nint handle)
        {
            _handle = handle;
            _rx = new AutoResetEvent(false);
            // The raw handle of _rx is taken with DangerousGetHandle and given to the driver, so
            // _rx must not be closed while the driver can still signal it.
            if (FT_SetEventNotification(_handle, FT_OPEN_BY_SERIAL_NUMBER, _rx.SafeWaitHandle.DangerousGetHandle()) 
                != FT_STATUS.FT_OK)
            {
                throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("USBPort_CannotsetEventNotification"));
            }

            uint devType, devID;
            
            // Buffers of 1024 characters into which the driver writes the serial number and the
            // description as ANSI text.
            System.Text.StringBuilder serial = new System.Text.StringBuilder(1024);
            System.Text.StringBuilder description = new System.Text.StringBuilder(1024);
            
            if (FT_GetDeviceInfo(_handle, out devType, out devID, serial, description, System.IntPtr.Zero) != FT_STATUS.FT_OK)
            {
                throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("USBPort_CannotgetDeviceInfo"));
            }
            FWUtils.USBTrace(string.Format("USB-DeviceType:\t{0}", devType));
            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(String.Format("USB-DeviceType: {0}", devType));
            _sn = serial.ToString();

            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(String.Format("USB-DeviceSerial:\t{0}", _sn));
            _desc = description.ToString();

            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(String.Format("USB-DeviceDesc:\t{0}", _desc));
            _deviceType = (FT_DEVICE)devType;
            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(String.Format("USB-DeviceType:\t{0}", _deviceType));

            // if it's new serial EEPROM version then the description of it covers a string "USB FIFO" in it.
            _isNewChip = _desc.Contains("USB FIFO");
            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Debug(String.Format("USB-IsNewChip:\t{0}", _isNewChip));
        }

        /// <summary>
        /// Set by the constructor's description check; for example, a description "X USB FIFO"
        /// gives true. It makes ReadUSBEEPROM throw, makes ReadFT232EEPROM skip FT_EE_Read, and
        /// makes WriteFT232EEPROM also call WriteFT232NewEEPROM.
        /// </summary>
        bool _isNewChip;
        /// <summary>
        /// Opens the device again by the serial number cached in the constructor and registers the
        /// same _rx, because a new handle carries no notification. The out parameter writes _handle
        /// directly, and either failure throws; Reset is the only caller and it traces the
        /// exception instead of passing it on.
        /// </summary>
        private void ReOpen()
        {
            FT_STATUS ftStatus = FT_OpenEx(_sn, FT_OPEN_BY_SERIAL_NUMBER, out _handle);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }

            if (FT_SetEventNotification(_handle, FT_OPEN_BY_SERIAL_NUMBER, _rx.SafeWaitHandle.DangerousGetHandle())
                != FT_STATUS.FT_OK)
            {
                throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("USBPort_CannotsetEventNotification"));
            }
        }
        /// <summary>
        /// Finalizer path: releases only the native handle through Dispose(false) and leaves _rx to
        /// its own finalization.
        /// </summary>
        ~USBPort()
        {
            System.Diagnostics.Trace.WriteLine("~USBPort()");
            Dispose(false);
        }

        public void Dispose()
        {
            // Finalization is suppressed first, so the finalizer does not repeat this cleanup. A
            // second Dispose does not call FT_Close again, because IsOpen is false by then.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            // Locks on the instance so that concurrent Dispose calls close the handle only once;
            // no other method takes this lock.
            lock (this)
            {
                System.Diagnostics.Trace.WriteLine("USBPort::Dispose()");

                // Only an explicit Dispose closes the managed event. On the finalizer path _rx may
                // already be finalized, so it is left alone.
                if (disposing)
                {
                    _rx.Close();
                }

                if (IsOpen)
                {
                    FT_Close(_handle);
                    _handle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Alias for Dispose; it releases both the event and the native handle.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Purges the device buffers, then sends msg and returns the count the driver reports as
        /// written. If the first purge fails, Reset reopens the device once and the purge is
        /// retried. A second failure of that purge, a failure of the second purge, or a failed
        /// write throws with the status name as message.
        /// </summary>
        public int Write(string msg)
        {
            FT_STATUS ftStatus = FT_Purge(_handle, 0x00000001);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                
                // Reset closes and reopens the handle by serial number and only traces its own
                // failure, so the retried purge below decides whether Write throws.
                Reset();
                ftStatus = FT_Purge(_handle, 0x00000001);
                if (ftStatus != FT_STATUS.FT_OK)
                {
                    throw new Exception(ftStatus.ToString());
                }
            }

            // A second purge with the other mask value; unlike the first purge, it has no
            // reset-and-retry.
            ftStatus = FT_Purge(_handle, 0x00000002);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }

            uint bytesWritten;
            // msg.Length is passed as the count to send. A null msg throws NullReferenceException
            // here, after both purges have run.
            ftStatus = FT_Write(_handle, msg, (uint)msg.Length, out bytesWritten);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }

            return (int)bytesWritten;
        }

        /// <summary>
        /// Drains everything the driver has queued and returns it as text; with an empty queue it
        /// returns an empty string without calling FT_Read. If more bytes arrive during the read,
        /// _rx is set again so the next wait returns at once, because the wait that led here
        /// cleared the auto-reset event. Example: 10 bytes are queued and 3 more arrive during the
        /// read; the 10 are returned and _rx is set for the 3.
        /// </summary>
        public string Read()
        {
            FT_STATUS ftStatus;

            uint bytesRead = BytesInQueue;

            if (bytesRead > 0)
            {
                // Setting Length also grows Capacity as needed, and the marshaller sizes the
                // native buffer from Capacity, so the driver has room for bytesRead bytes.
                _str.Length = (int)bytesRead;
                uint read;
                ftStatus = FT_Read(_handle, _str, bytesRead, out read);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Nothing in the queue");
                _str.Length = 0;
            }

            if (BytesInQueue > 0)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Bytes still enqeued: {0}", bytesRead));
                _rx.Set();
            }

            return _str.ToString();
        }

        /// <summary>
        /// Reads at most nrOfBytesToRead bytes, and only when something is queued; the buffer is
        /// sized to the whole queued count. _rx is set again when the driver still reports queued
        /// bytes or when more bytes were queued before the read than were requested.
        /// </summary>
        public string Read(int nrOfBytesToRead)
        {
            FT_STATUS ftStatus;

            uint bytesRead = BytesInQueue;

            if (bytesRead > 0)
            {
                _str.Length = (int)bytesRead;
                uint read;
                ftStatus = FT_Read(_handle, _str, (uint)nrOfBytesToRead, out read);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Nothing in the queue");
                _str.Length = 0;
            }

            // uint minus int is computed as long, so a request larger than the queue gives a
            // negative value instead of wrapping. With 20 queued and a request of 8 the result is
            // 12, so _rx is set; with 5 queued and a request of 8 it is -3, so it is not.
            if (BytesInQueue > 0 || (bytesRead - nrOfBytesToRead > 0))
            {
                _rx.Set();
            }

            return _str.ToString();
        }

        /// <summary>
        /// Asks the driver how many received bytes are waiting in its queue. A non-OK status
        /// throws, so both Read overloads throw rather than return when the query fails.
        /// </summary>
        uint BytesInQueue
        {
            get
            {
                FT_STATUS ftStatus;
                uint bytesRead;
                ftStatus = FT_GetQueueStatus(_handle, out bytesRead);
                if (ftStatus != FT_STATUS.FT_OK)
                {
                    throw new Exception(ftStatus.ToString());
                }
                return bytesRead;
            }
        }

        /// <summary>
        /// Resets communication channel ... if device present.
        /// </summary>
        public void Reset()
        {
            // The reset status is only traced, and the handle is closed and reopened whether or
            // not the reset succeeded. A failed reopen is also only traced, so Reset does not
            // throw for it and later native calls report the problem through their own status
            // checks.
            FT_STATUS ftStatus = FT_ResetDevice(_handle);
            FWUtils.USBTrace(ftStatus != FT_STATUS.FT_OK ? "ResetDevice FAILED!" : "ResetDevice was successful");
            if (IsOpen)
            {
                FT_Close(_handle);
                _handle = IntPtr.Zero;
            }

            try
            {
                ReOpen();
            }
            catch (Exception ex)
            {
                FWUtils.USBTrace("Reset FAILED: " + ex.Message);
            }
        }

        /// <summary>
        /// Packs the arguments into FT_EEPROM_DATA and programs them through WriteFT232EEPROM. Any
        /// non-OK result throws with the status name, including FT_INVALID_PARAMETER for a zero vid
        /// or pid and FT_OTHER_ERROR when the port is closed.
        /// </summary>
        public void WriteUSBEEPROM(ushort vid, ushort pid, string manuf, string manufId, string descr, string sn)
        {
            FT_STATUS ftStatus;

            FT_EEPROM_DATA ee = new FT_EEPROM_DATA();
            ee.VendorID = vid;
            ee.ProductID = pid;
            ee.Manufacturer = manuf;
            ee.ManufacturerID = manufId;
            ee.Description = descr;
            ee.SerialNumber = sn;

            ftStatus = WriteFT232EEPROM(ee);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }
        }

        /// <summary>
        /// Reads the first 0x40 (64) EEPROM words one at a time and returns them as decimal values,
        /// each followed by a space; for words 0 and 258 the text is "0 258 ". The words are also
        /// written to the trace between two separator lines. The statuses of the word reads and of
        /// the final ReadFT232EEPROM call do not affect the returned text.
        /// </summary>
        public string ReadUSBEE()
        {
            FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;

            FT_EEPROM_DATA ee = new FT_EEPROM_DATA();

            // Hexdump to trace.
            System.Diagnostics.Trace.WriteLine("------------------------------------------------------------------------");
            ushort Value;
            string str="";
            for (uint i = 0; i < 0x40; i++)
            {
                ftStatus = FT_ReadEE(_handle, i, out Value);
                System.Diagnostics.Trace.Write(Value + " ");
                str = str + Value + " ";
            }
            System.Diagnostics.Trace.WriteLine("------------------------------------------------------------------------");

            ftStatus = ReadFT232EEPROM(ee);

            return str;
          
        }

        /// <summary>
        /// Returns "VendorID|ProductID|Manufacturer|ManufacturerID|Description|SerialNumber", for
        /// example "10|20|M|I|D|S", and does so for an unprogrammed EEPROM too. On a chip flagged
        /// by _isNewChip nothing is read, so ftStatus keeps FT_OTHER_ERROR and the method throws
        /// with that name, as it does for any other failing status.
        /// </summary>
        public string ReadUSBEEPROM()
        {
            FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;
            FT_EEPROM_DATA ee = new FT_EEPROM_DATA();
            
            if (!_isNewChip)
            {
                ftStatus = ReadFT232EEPROM(ee);
            }

            switch (ftStatus)
            {
                case FT_STATUS.FT_OK:
                case FT_STATUS.FT_EEPROM_NOT_PROGRAMMED:
                    return String.Format("{0}|{1}|{2}|{3}|{4}|{5}", ee.VendorID, ee.ProductID, ee.Manufacturer,
                                         ee.ManufacturerID, ee.Description, ee.SerialNumber);
                default:
                  throw new Exception(ftStatus.ToString());
            }
        }

        /// <summary>
        /// Reads the EEPROM into native string buffers through FT_EE_Read, copies the strings, IDs
        /// and power settings into ee232, and returns the driver status. A closed handle returns
        /// FT_OTHER_ERROR and leaves ee232 untouched. Failing statuses other than
        /// FT_EEPROM_NOT_PROGRAMMED return at once, and on a chip flagged by _isNewChip FT_EE_Read
        /// is skipped and FT_INVALID_ARGS is returned.
        /// </summary>
        private FT_STATUS ReadFT232EEPROM(FT_EEPROM_DATA ee232)
        {
            FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;

            if (_handle != IntPtr.Zero)
            {
                // Read current program data which is stored in ee232: This should get
                //   the device type and read the EEPROM ... do this separately for using
                //   the internal memory configuration
                //   /!\ This is risky as device (if not manufactured around something 2005+)
                //   may not be able to answer the query. /!\
                //   The device type should then be checked afterwards ... and those
                //   parts of the EE232 struct should then be updated accordingly.
                FT_PROGRAM_DATA ee = new FT_PROGRAM_DATA();
                
                // NifTest Code 揪 begin
                ee.Signature1 = 0;
                // Fixed signature pair and structure version at the head of the program-data
                // structure; the version tells the driver which device-specific fields follow.
                ee.Signature2 = 0xffffffff;
                ee.Version = GetProgramDataVersion(_deviceType);

                // Native buffers of 32, 16, 64 and 16 bytes into which the driver writes the four
                // strings; they are read back with PtrToStringAnsi and freed below.
                ee.Manufacturer = Marshal.AllocHGlobal(32);					// E.g. "FTDI"
                ee.ManufacturerID = Marshal.AllocHGlobal(16);    
                ee.Description = Marshal.AllocHGlobal(64);  // E.g. "USB HS Serial Converter"
                ee.SerialNumber = Marshal.AllocHGlobal(16);	// E.g. "FT000001" if fixed, or NULL
                if(!_isNewChip)
                {
                    try
                    {
                        ftStatus = FT_EE_Read(_handle, ee);
                        switch (ftStatus)
                        {
                            case FT_STATUS.FT_OK:
                            case FT_STATUS.FT_EEPROM_NOT_PROGRAMMED:
                                { break; }
                            default:
                                return ftStatus;
                        }
                    }
                    catch(Exception ex)
                    {
                        // An exception from the native call is only traced. ftStatus then keeps
                        // FT_OTHER_ERROR, and the copy below still runs.
                        System.Diagnostics.Trace.WriteLine("Error reading EEPROM: " + ex.Message);
                    }
                }
                else
                {
                    ftStatus = FT_STATUS.FT_INVALID_ARGS;
                    //for serialEEProm version of FT232 and others, the interface is missing and correct Library calls are missing on
                    //the serial EEProm chips (these are new version of FT232).
                    // So Nothing is read in this case.
                }
                ee232.Manufacturer = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ee.Manufacturer);
                ee232.ManufacturerID = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ee.ManufacturerID);
                ee232.Description = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ee.Description);
                ee232.SerialNumber = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ee.SerialNumber);
   
                Marshal.FreeHGlobal(ee.Manufacturer);
                Marshal.FreeHGlobal(ee.ManufacturerID);
                Marshal.FreeHGlobal(ee.Description);
                Marshal.FreeHGlobal(ee.SerialNumber);

                ee232.VendorID = ee.VendorID;
                ee232.ProductID = ee.ProductID;
                ee232.MaxPower = ee.MaxPower;
                // Convert.ToBoolean maps any non-zero flag value to true.
                ee232.SelfPowered = Convert.ToBoolean(ee.SelfPowered);
                ee232.RemoteWakeup = Convert.ToBoolean(ee.RemoteWakeup);
                // NifTest Code 揪 end
            }
            return ftStatus;
        }

        /// <summary>
        /// Maps the cached device type to the program-data Version: 2232 gives 1, 232R gives 2,
        /// 2232H gives 3, 4232H gives 4 and 232H gives 5. Any type not listed, such as FT_DEVICE_BM
        /// or FT_DEVICE_UNKNOWN, gives 0.
        /// </summary>
        private uint GetProgramDataVersion(FT_DEVICE deviceType)
        {
            switch(deviceType)
            {
                default:
                    return 0;
                case FT_DEVICE.FT_DEVICE_2232:
                    return 1;
                case FT_DEVICE.FT_DEVICE_232R:
                    return 2;
                case FT_DEVICE.FT_DEVICE_2232H:
                    return 3;
                case FT_DEVICE.FT_DEVICE_4232H:
                    return 4;
                case FT_DEVICE.FT_DEVICE_232H:
                    return 5; //x-series (IPC)
            }
        }
        /// <summary>
        /// Programs strings and IDs through FT_EE_ProgramEx without first reading the stored
        /// EEPROM; WriteFT232EEPROM calls it for chips flagged by _isNewChip. A closed handle gives
        /// FT_OTHER_ERROR, and a zero VendorID or ProductID gives FT_INVALID_PARAMETER before any
        /// native call. Otherwise the ProgramEx status is returned after a 250 ms pause.
        /// </summary>
        public FT_STATUS WriteFT232NewEEPROM(FT_EEPROM_DATA ee232)
        {
            FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;
            if (_handle != IntPtr.Zero)
            {
                // Program new program data.
                // VendorID, ProductID, as you expect.
                // MaxPower in milliamps ... 
                // SelfPower and RemoteWakeup are Booleans...
                // Everything else is a string...
                // NifTest Code 揪 begin
                if (ee232.VendorID == 0 | ee232.ProductID == 0)
                {
                    return FT_STATUS.FT_INVALID_PARAMETER;
                }

                FT_PROGRAM_DATA ee = new FT_PROGRAM_DATA();

                ee.Signature1 = 0;
                ee.Signature2 = 0xffffffff;
                ee.Version = GetProgramDataVersion(_deviceType);

                ee.Manufacturer = Marshal.AllocHGlobal(32);					// E.g. "FTDI"
                ee.ManufacturerID = Marshal.AllocHGlobal(16);    
                ee.Description = Marshal.AllocHGlobal(64);  // E.g. "USB HS Serial Converter"
                ee.SerialNumber = Marshal.AllocHGlobal(16);	// E.g. "FT000001" if fixed, or NULL

                // Strings longer than the buffer sizes are cut to 32, 16, 64 and 16 characters; a
                // 70-character description keeps its first 64. The cut strings are written back
                // into ee232, and a null string field throws NullReferenceException at its Length
                // check.
                if (ee232.Manufacturer.Length > 32)
                    ee232.Manufacturer = ee232.Manufacturer.Substring(0, 32);

                if (ee232.ManufacturerID.Length > 16)
                    ee232.ManufacturerID = ee232.ManufacturerID.Substring(0, 16);

                if (ee232.Description.Length > 64)
                    ee232.Description = ee232.Description.Substring(0, 64);

                if (ee232.SerialNumber.Length > 16)
                    ee232.SerialNumber = ee232.SerialNumber.Substring(0, 16);

                // These new ANSI copies are the pointers passed to FT_EE_ProgramEx and freed after
                // it.
                ee.Manufacturer = Marshal.StringToHGlobalAnsi(ee232.Manufacturer);
                ee.ManufacturerID = Marshal.StringToHGlobalAnsi(ee232.ManufacturerID);
                ee.Description = Marshal.StringToHGlobalAnsi(ee232.Description);
                ee.SerialNumber = Marshal.StringToHGlobalAnsi(ee232.SerialNumber);

                ee.VendorID = ee232.VendorID;
                ee.ProductID = ee232.ProductID;

                // Applied after the IDs, so the power and serial-number-enable defaults go into
                // the same structure that is programmed.
                SetReaderSpecificDefaults(ee);
                
                ftStatus = FT_EE_ProgramEx(_handle, ee, ee.Manufacturer, ee.ManufacturerID, ee.Description, ee.SerialNumber);

                Marshal.FreeHGlobal(ee.Manufacturer);
                Marshal.FreeHGlobal(ee.ManufacturerID);
                Marshal.FreeHGlobal(ee.Description);
                Marshal.FreeHGlobal(ee.SerialNumber);

                // Waits 250 ms after programming before returning the status.
                Thread.Sleep(250);
                // NifTest Code 揪 end
            }
            return ftStatus;
        }

        /// <summary>
        /// Reads the stored EEPROM into a program-data structure, overwrites the strings, IDs and
        /// reader defaults, and writes it back with FT_EE_Program, so fields not set here keep
        /// their stored values. For a chip flagged by _isNewChip it first calls
        /// WriteFT232NewEEPROM, discards that status, and still runs the read and program steps. A
        /// closed handle returns FT_OTHER_ERROR, a zero VendorID or ProductID returns
        /// FT_INVALID_PARAMETER, and a failing read status other than FT_EEPROM_NOT_PROGRAMMED is
        /// returned without programming.
        /// </summary>
        public FT_STATUS WriteFT232EEPROM(FT_EEPROM_DATA ee232)
        {
            FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;

            if (_handle != IntPtr.Zero)
            {
                // Program new program data.
                // VendorID, ProductID, as you expect.
                // MaxPower in milliamps ... 
                // SelfPower and RemoteWakeup are Booleans...
                // Everything else is a string...
                // NifTest Code 揪 begin
                // !!!
                // The FT_EE_Program () function no longer erases the entire EEPROM so all fields must be populated, 
                // including those that are not being changed, before calling FT_EE_Program ().
                // Hence we need to read all this stuff here too.
                if (ee232.VendorID == 0 | ee232.ProductID == 0)
                {
                    return FT_STATUS.FT_INVALID_PARAMETER;
                }

                FT_PROGRAM_DATA ee = new FT_PROGRAM_DATA();

                ee.Signature1 = 0;
                ee.Signature2 = 0xffffffff;
                ee.Version = GetProgramDataVersion(_deviceType);

                if (_isNewChip)
                {
                    WriteFT232NewEEPROM(ee232);
                }

                // Fills ee with the stored settings, which FT_EE_Program later writes back
                // together with the changes.
                ftStatus = FT_EE_Read(_handle, ee);
                switch (ftStatus)
                {
                    case FT_STATUS.FT_OK:
                    case FT_STATUS.FT_EEPROM_NOT_PROGRAMMED:
                        {
                            ee.Manufacturer = Marshal.AllocHGlobal(32);					// E.g. "FTDI"
                            ee.ManufacturerID = Marshal.AllocHGlobal(16);    
                            ee.Description = Marshal.AllocHGlobal(64);  // E.g. "USB HS Serial Converter"
                            ee.SerialNumber = Marshal.AllocHGlobal(16);	// E.g. "FT000001" if fixed, or NULL

                            // Same 32, 16, 64 and 16 character limits as in WriteFT232NewEEPROM,
                            // also written back into ee232.
                            if (ee232.Manufacturer.Length > 32)
                                ee232.Manufacturer = ee232.Manufacturer.Substring(0, 32);

                            if (ee232.ManufacturerID.Length > 16)
                                ee232.ManufacturerID = ee232.ManufacturerID.Substring(0, 16);

                            if (ee232.Description.Length > 64)
                                ee232.Description = ee232.Description.Substring(0, 64);

                            if (ee232.SerialNumber.Length > 16)
                                ee232.SerialNumber = ee232.SerialNumber.Substring(0, 16);

                            ee.Manufacturer = Marshal.StringToHGlobalAnsi(ee232.Manufacturer);
                            ee.ManufacturerID = Marshal.StringToHGlobalAnsi(ee232.ManufacturerID);
                            ee.Description = Marshal.StringToHGlobalAnsi(ee232.Description);
                            ee.SerialNumber = Marshal.StringToHGlobalAnsi(ee232.SerialNumber);

                            ee.VendorID = ee232.VendorID;
                            ee.ProductID = ee232.ProductID;

                            SetReaderSpecificDefaults(ee);

                            // Writes the whole structure; this status becomes the return value.
                            ftStatus = FT_EE_Program(_handle, ee);
                          
                            Marshal.FreeHGlobal(ee.Manufacturer);
                            Marshal.FreeHGlobal(ee.ManufacturerID);
                            Marshal.FreeHGlobal(ee.Description);
                            Marshal.FreeHGlobal(ee.SerialNumber);
                            break;
                        }
                }
            }

            return ftStatus;
        }

        /// <summary>
        /// Chooses power settings from the cached device type and from the description of the
        /// connected device, not the description being written. For a 232R, "Temperature Testplate"
        /// is tested before "iX", so a description containing both gets SelfPowered 0 and MaxPower
        /// 90. A BM device gets SelfPowered 1 and MaxPower 1, other types keep the values already
        /// in eedata, and every type gets SerNumEnable set.
        /// </summary>
        private void SetReaderSpecificDefaults(FT_PROGRAM_DATA eedata)
        {
            if (_deviceType == FT_DEVICE.FT_DEVICE_232R)
            {
                if (_desc.Contains("Temperature Testplate"))
                {
                    eedata.SelfPowered = 0;
                    eedata.MaxPower = 90;
                }
                else if (_desc.Contains("iX"))
                {
                    eedata.SelfPowered = 1;
                    eedata.MaxPower = 10;
                    eedata.HighDriveIOs = 1;
                }
            }
            else if (_deviceType == FT_DEVICE.FT_DEVICE_BM)
            {
                eedata.SelfPowered = 1;
                eedata.MaxPower = 1;
            }

            // Needed for DC Controllers to identify between respective modes
            // when using the same SN: up to 9 same SN devices can communicate
            // with same USB driver, so just enable ...
            eedata.SerNumEnable = 1;
        }

        /// <summary>
        /// Clears _rx, so the next wait on WaitOnReceive blocks until the driver or Read signals it
        /// again.
        /// </summary>
        public void ResetRxEvent()
        {
            _rx.Reset();
        }

        /// <summary>
        /// Exposes _rx itself. A successful wait clears it, which is why Read sets it again when
        /// bytes remain.
        /// </summary>
        public WaitHandle WaitOnReceive { get { return _rx; } }

        public byte LatencyTimer
        {
            get { return _latency; }
            // Values below 2 throw a localized error. Otherwise the value is sent to the driver
            // and stored only if the returned status is 0, so a rejected value leaves the getter
            // unchanged.
            set
            {
                if (value < 2)
                {
                    throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("USBPort_LatencyMustbeinRange"));
                }
                FT_STATUS ftStatus;
                if ((ftStatus = FT_SetLatencyTimer(_handle, value)) != 0)
                {
                    throw new Exception(ftStatus.ToString());
                }
                _latency = value;
            }
        }

        public bool IsOpen
        {
            get { return _handle != IntPtr.Zero; }
        }

        public nint ToHandle()
        {
            return _handle;
        }

        public string SerialNumber
        {
            get { return _sn; }
        }

        public string Description
        {
            get { return _desc; }
        }

        /// <summary>
        /// Lets a USBPort be passed wherever an nint is expected; a null port throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator nint(USBPort port)
        {
            return port.ToHandle();
        }

        /// <summary>
        /// The only way to create a port: opens the device whose serial number matches serialNo and
        /// passes the handle to the constructor. A failed open throws with the status name.
        /// </summary>
        internal static IUSBPort GenerateFromSN(string serialNo)
        {
            nint hnd = IntPtr.Zero;

            FT_STATUS ftStatus = FT_OpenEx(serialNo, FT_OPEN_BY_SERIAL_NUMBER, out hnd);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }

            IUSBPort port = new USBPort(hnd);
            return port;
        }

        public void SetBaudRate(int baudRate)
        {
            // The int is cast to uint, so a negative rate wraps (-1 becomes 4294967295) and is
            // left to the driver to reject.
            FT_STATUS ftStatus = FT_SetBaudRate(_handle, (uint)baudRate);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }
        }

        /// <summary>
        /// dataBits and the StopBits and Parity enum members are passed as their numeric values
        /// cast to bytes; the driver status decides whether this throws.
        /// </summary>
        public void SetDataCharacteristics(int dataBits, StopBits stops, Parity par)
        {
            byte nrBits = (byte)dataBits;
            FT_STATUS ftStatus;
            byte parity = (byte)par;
            ftStatus = FT_SetDataCharacteristics(_handle, nrBits, (byte)stops, (byte)par);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }
        }

        /// <summary>
        /// Queries the modem status only to detect a failing call, which throws; on success it
        /// returns true whatever the status bits are.
        /// </summary>
        public bool CheckModem()
        {
            FT_STATUS ftStatus;
            uint modemStatus;
            ftStatus = FT_GetModemStatus(_handle, out modemStatus);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                throw new Exception(ftStatus.ToString());
            }

            return true; // iX does not support Modem lines
        }

        /// <summary>Check if a given exception based on FTDI error returns IO error
        /// (e.g. failed query due to blocked port/connection loss/endpoint malfunction etc).</summary>
        public static bool IsIoError(String errorText)
        {
            // Matches the status name that this class puts into its exception messages: an
            // exception thrown for status FT_IO_ERROR has the message "FT_IO_ERROR" and gives
            // true. A null errorText throws NullReferenceException.
            return errorText.Contains("FT_IO_ERROR");
        }
    }
}
