using System;
using System.IO.Ports;
using System.Security.Permissions;
using System.Threading;

namespace Apex.Remoting
{
    /// <summary>
    /// Apex.Remoting.IUSBPort
    /// Interface used to interact with a USB port to send or receive commands
    /// </summary>
    public interface IUSBPort
    {
        /// <summary>
        /// True while the port is usable. Reads and writes are expected only while it holds.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Resets the port device. The interface does not say whether buffered data or the receive
        /// handle survive this.
        /// </summary>
        void Reset();

		/// <summary>
		/// Clears the receive signal so the next wait on WaitOnReceive blocks until fresh data
		/// arrives. Call it before waiting, or an earlier signal ends the wait at once.
		/// </summary>
		void ResetRxEvent();
		
		/// <summary>
        /// Write to the USB port
        /// </summary>
        /// <param name="msg"> The message/data to send over the USB port</param>
        /// <returns>Returns the number of characters sent</returns>
        int Write(string msg);

		/// <summary>
        /// This handle will be set whenever new data is received
        /// </summary>
        WaitHandle WaitOnReceive
        {
            // A waiting caller should read with Read() after the wait returns, and then reset via
            // ResetRxEvent before waiting again.
            get;
        }

        /// <summary>
        /// Read the available characters from USB port
        /// </summary>
        /// <returns>The characters which are availalbe</returns>
        string Read();

        /// <summary>
        /// Read until specified number of bytes are received
        /// </summary>
        /// <param name="nrOfBytesToRead">Number of bytes to read</param>
        /// <returns>The characters</returns>
        string Read(int nrOfBytesToRead);

        /// <summary>
        /// Read the EEPROM contents
        /// </summary>
        /// <returns>A string of this contents</returns>
        string ReadUSBEEPROM();

        /// <summary>
        /// Read the content of the Registers
        /// </summary>
        string ReadUSBEE();

        /// <summary>
        /// Write to the USB EEPROM with the provided parameters
        /// </summary>
        /// <param name="vid">12 bit vendor ID</param>
        /// <param name="pid">Product ID</param>
        /// <param name="manuf">Manufacturer name</param>
        /// <param name="manufId">Manufacturer acronym</param>
        /// <param name="descr">Product string description</param>
        /// <param name="sn">Product ASCII serial no</param>
        void WriteUSBEEPROM(UInt16 vid, UInt16 pid, string manuf, string manufId, string descr, string sn);

        /// <summary>
        /// Sets the communication speed
        /// </summary>
        /// <param name="baudRate">this is the actual baud rate whcih we need to get</param>
        void SetBaudRate(int baudRate);

        /// <summary>
        /// Sets the data characteristics of the port.
        /// </summary>
        /// <param name="dataBits">Maximum Number of Data Bits = 8</param>
        /// <param name="stops">No of stop bits</param> 
        /// <param name="par">Parity</param>
        void SetDataCharacteristics(int dataBits, StopBits stops, Parity par);

        /// <summary>
        /// Close the port
        /// </summary>
        void Close();

        /// <summary>
        /// Check for modem status
        /// </summary>
        bool CheckModem();
				
        /// <summary>
        /// serial number of the USB device 
        /// </summary>
        string SerialNumber { get; }
		
		/// <summary>
        /// string description of the USB device
        /// </summary>
        string Description { get; }
    }
}
