using System;
using System.Globalization;
using System.IO.Ports;


namespace Apex.Remoting
{
    /// <summary>
    /// Frames are fixed at 8 data bits, no parity and one stop bit.
    /// </summary>
    public class SerialCommunicationPort : ICommunicationPort
    {
        /// <summary>
        /// Access to the serial port
        /// </summary>
        SerialPort mSerialPort;    
        public static ICommunicationPort Generate(string portName, int baudRate)
        {
            return new SerialCommunicationPort(portName, baudRate);
        }
        private SerialCommunicationPort(string portName, int baudRate)
        {
            mSerialPort = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
        }


        public void Write(string message)
        {
            // Okay, I don't understand why somebody decided to
            // make a method to write a string and then make the
            // default encoding to be ASCII.  All of the  code
            // uses 8bit values to communicate, not 7 bit.
            mSerialPort.DiscardInBuffer();
            char[] ch = message.ToCharArray();
            byte[] bmessage = new byte[ch.Length];
            // Each character is cut to its low byte, so 0x80 to 0xFF pass through unchanged;
            // higher code points lose their upper byte.
            for (int i = 0; i < ch.Length; i++)
            {
                bmessage[i] = (byte)ch[i];
            }
            mSerialPort.Write(bmessage, 0, bmessage.Length);
        }

        public string Read()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The timeout stays on the port and also applies to later reads. A timeout throws
        /// TimeoutException rather than returning partial data.
        /// </summary>
        public string ReadTo(char endChar, int msTimeOut)
        {
            mSerialPort.ReadTimeout = msTimeOut;
            return mSerialPort.ReadTo(endChar.ToString(CultureInfo.InvariantCulture));
        }

        public string ReadTo(string endMessage, int msTimeOut)
        {
            mSerialPort.ReadTimeout = msTimeOut;
            return mSerialPort.ReadTo(endMessage);
        }

        public void Open()
        {
            mSerialPort.Open();
        }

        public void Close()
        {
            mSerialPort.Close();
        }
    }
}
