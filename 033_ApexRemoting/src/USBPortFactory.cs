
/*
 * Hands out ports opened by serial number through USBPort.GenerateFromSN; instances come only from
 * Generate, since the constructor is private.
 */
namespace Apex.Remoting
{
    public class USBPortFactory : IUSBPortFactory
    {
        public static IUSBPortFactory Generate ()
        {
            return new USBPortFactory ();
        }

        private USBPortFactory()
        {
        }

        public IUSBPort OpenWithSN (string serialNo)
        {
            return USBPort.GenerateFromSN(serialNo);
        }
    }
}
