/*
 * Declares a factory that opens an IUSBPort chosen by serial number.
 */
using System.Security.Permissions;

namespace Apex.Remoting
{
    public interface IUSBPortFactory
    {
        IUSBPort OpenWithSN(string serialNo);
    }
}
