// Stand-in for the native camera-driver SDK (DalsaDex.Camera): the VInput driver interface and the
// callback enums a VInput (.vin) camera driver passes to BelleRo.DeviceWrapper's camera callback.
// The driver interface is opaque (only pointers to it are passed); only the enum members the
// wrapper names are listed.
namespace DalsaDex.Camera
{
    public enum ECallbackLicenseError
    {
        Denied = 0,
        Allowed = 1,
    }

    public enum ECallbackAppRequestAction
    {
        None = 0,
    }

    public enum ECallbackFileFormat
    {
        None = 0,
    }

    public enum ImageCoordType
    {
        Pixels = 0,
        Calibrated,
    }

    public enum tagECallbackAppNotify
    {
        cbLiveImageAcquired = 0,
    }
}

/// <summary>The VInput camera-driver interface that a .vin driver library creates.</summary>
public struct IVInput { }

/// <summary>The camera callback object that the wrapper hands to a VInput driver.</summary>
public struct VInputCallback { }
