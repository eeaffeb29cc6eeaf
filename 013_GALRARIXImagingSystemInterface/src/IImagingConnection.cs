/*
 * Entry point that yields an IImagingSystem for a host name and port.
 */
namespace GALRARIX.ImagingSystemInterface
{
    public interface IImagingConnection
    {
        IImagingSystem ConnectToInstrument(string hostName, int port);
    }
}
