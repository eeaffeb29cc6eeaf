using System;
using System.Runtime.InteropServices;
using System.Collections;
using Microsoft.Win32;

namespace Apex.Remoting
{
    /// <summary>
	/// ComPort allows an application to iterate over serial and virtual serial ports on local machine.
	/// </summary>
	[Serializable, ComVisible(false)]
	public class ComPort
	{
        /// <summary>
        /// Retrieves an array of available serial ports on the computer. 'COM1' is the first port
        /// </summary>
        /// <value>The serial port names.</value>
        public static String[] SystemPortNames
        {
            get
            {
                RegistryKey rk = Registry.LocalMachine;
                try
                {
                    // Each value under this key holds a port name such as COM3; "USB" is always
                    // added at the end.
                    rk = rk.OpenSubKey("HARDWARE\\DEVICEMAP\\SERIALCOMM");
                    ArrayList s = new ArrayList();
                    if (rk != null)
                    {
                        foreach (string sPort in rk.GetValueNames())
                        {
                            s.Add(rk.GetValue(sPort));
                        }
                    }

                    s.Add("USB");
                    return (String[])s.ToArray(typeof(String));
                }
                catch (Exception)
                {
                }

                // Returned only when reading the registry throws; a missing key still yields just
                // "USB".
                return new[] { "COM1", "COM2" };
            }
        }
	}
}
