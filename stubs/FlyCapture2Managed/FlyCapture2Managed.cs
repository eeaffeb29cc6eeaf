// Stands in for the camera maker's FlyCapture2 managed SDK (FlyCapture2Managed): no camera is ever
// found on the bus, and any call that needs a connected camera fails with an FC2Exception.
// Images are plain unmanaged buffers of the requested size.
using System;
using System.Runtime.InteropServices;

namespace FlyCapture2Managed
{
    public enum ErrorType
    {
        Failed,
        NotConnected,
        Timeout,
    }

    public enum Mode
    {
        Mode0,
    }

    public enum PixelFormat : uint
    {
        PixelFormatMono8 = 0x80000000,
        PixelFormatMono16 = 0x04000000,
    }

    public class FC2Exception : Exception
    {
        public FC2Exception(string message) : this(message, ErrorType.Failed)
        {
        }

        public FC2Exception(string message, ErrorType type) : base(message)
        {
            Type = type;
        }

        public ErrorType Type { get; private set; }
    }

    public class ManagedPGRGuid
    {
    }

    public class ManagedBusManager
    {
        public uint GetNumOfCameras()
        {
            // In this stub the bus always reports zero cameras, where FlyCapture2 counts the
            // cameras it detects on the bus.
            return 0;
        }

        public ManagedPGRGuid GetCameraFromIndex(uint index)
        {
            // Every index fails here with NotConnected, while FlyCapture2 returns the guid of the
            // camera at a valid index.
            throw new FC2Exception("No camera at index " + index + ".", ErrorType.NotConnected);
        }
    }

    public class TriggerModeInfo
    {
        public bool present;
        public bool readOutSupported;
        public bool onOffSupported;
        public bool polaritySupported;
        public bool valueReadable;
        public uint sourceMask;
        public bool softwareTriggerSupported;
        public uint modeMask;
    }

    public class TriggerMode
    {
        public bool onOff;
        public uint polarity;
        public uint source;
        public uint mode;
        public uint parameter;
    }

    public class CameraInfo
    {
        public uint serialNumber;
        public string modelName;
        public string vendorName;
        public string firmwareVersion;
        public string driverName;
        public string driverType;
        public string sensorInfo;
        public string sensorResolution;
    }

    public class FC2Config
    {
        public uint numBuffers;
        public uint numImageNotifications;
        public uint minNumImageNotifications;
        public int grabTimeout;
        public uint grabMode;
        public uint isochBusSpeed;
        public uint asyncBusSpeed;
        public uint bandwidthAllocation;
        public uint registerTimeoutRetries;
        public uint registerTimeout;
    }

    public class Format7Info
    {
        public Mode mode;
        public uint maxWidth;
        public uint maxHeight;
        public uint pixelFormatBitField;
        public uint vendorPixelFormatBitField;
        public uint packetSize;
        public uint minPacketSize;
        public uint maxPacketSize;
        public float percentage;
    }

    public class Format7ImageSettings
    {
        public Mode mode;
        public uint offsetX;
        public uint offsetY;
        public uint width;
        public uint height;
        public PixelFormat pixelFormat;
    }

    public class Format7PacketInfo
    {
        public uint recommendedBytesPerPacket;
        public uint maxBytesPerPacket;
        public uint unitBytesPerPacket;
    }

    public class TiffOption
    {
        public enum CompressionMethod
        {
            None,
        }

        public CompressionMethod compression;
    }

    public unsafe class ManagedImage : IDisposable
    {
        private IntPtr _buffer;

        public ManagedImage()
        {
        }

        public ManagedImage(uint rows, uint cols, PixelFormat format)
        {
            this.rows = rows;
            this.cols = cols;
            stride = cols * (format == PixelFormat.PixelFormatMono16 ? 2u : 1u);
            receivedDataSize = rows * stride;
            _buffer = Marshal.AllocHGlobal((int)receivedDataSize);
        }

        ~ManagedImage()
        {
            Dispose();
        }

        public uint rows { get; private set; }
        public uint cols { get; private set; }
        public uint stride { get; private set; }
        public uint receivedDataSize { get; private set; }
        public byte* data { get { return (byte*)_buffer; } }

        public void Save(string fileName, TiffOption option)
        {
            // Saving always throws in this stub, while FlyCapture2 writes the image to the named
            // file.
            throw new FC2Exception("Saving images is not available.");
        }

        public void Convert(PixelFormat format, ManagedImage destination)
        {
            // Conversion always throws here, while FlyCapture2 fills the destination with the
            // image converted to the given pixel format.
            throw new FC2Exception("Converting images is not available.");
        }

        public void Dispose()
        {
            if (_buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_buffer);
                _buffer = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }

    public class ManagedCamera : IDisposable
    {
        private static FC2Exception NotConnected()
        {
            return new FC2Exception("No camera connected.", ErrorType.NotConnected);
        }

        /// <summary>
        /// Connect always throws NotConnected in this stub, unlike FlyCapture2, which opens the
        /// camera with the given guid; the camera calls below that throw fail the same way instead
        /// of talking to a camera.
        /// </summary>
        public virtual void Connect(ManagedPGRGuid guid) { throw NotConnected(); }
        public virtual void Disconnect() { }
        public void Dispose() { }
        public virtual TriggerModeInfo GetTriggerModeInfo() { throw NotConnected(); }
        public virtual TriggerMode GetTriggerMode() { throw NotConnected(); }
        public virtual void SetTriggerMode(TriggerMode mode) { throw NotConnected(); }
        public virtual CameraInfo GetCameraInfo() { throw NotConnected(); }
        public virtual FC2Config GetConfiguration() { throw NotConnected(); }
        public virtual void SetConfiguration(FC2Config config) { throw NotConnected(); }
        public Format7Info GetFormat7Info(Mode mode, ref bool supported) { throw NotConnected(); }
        public void SetFormat7Configuration(Format7ImageSettings imageSettings, float percentSpeed) { throw NotConnected(); }
        public void SetFormat7Configuration(Format7ImageSettings imageSettings, uint packetSize) { throw NotConnected(); }
        public Format7PacketInfo ValidateFormat7Settings(Format7ImageSettings imageSettings, ref bool settingsAreValid) { throw NotConnected(); }
        public virtual uint ReadRegister(uint address) { throw NotConnected(); }
        public virtual void WriteRegister(uint address, uint value) { throw NotConnected(); }
        public virtual void StartCapture() { throw NotConnected(); }
        public virtual void StopCapture() { throw NotConnected(); }
        public virtual void RetrieveBuffer(ManagedImage image) { throw NotConnected(); }
    }
}
