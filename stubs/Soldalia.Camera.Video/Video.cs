// Stands in for the outside video-capture library's capture device and player (Soldalia.Camera.Video).
// No device is opened here and no frame is ever delivered.
using System.Drawing;
using Soldalia.Camera.Interfaces;

namespace Soldalia.Camera.Video
{
    public delegate void NewFrameHandler(object sender, ref Bitmap image);

    public class VideoCapabilities
    {
    }

    public class VideoCaptureDevice : IVideoSource
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        public VideoCapabilities[] VideoCapabilities { get; } = new VideoCapabilities[0];

        public VideoCapabilities VideoResolution { get; set; }
    }

    public class VideoSourceControl
    {
        public IVideoSource VideoSource { get; set; }

        public bool IsRunning { get; private set; }

        public event NewFrameHandler NewFrame;

        public void Start()
        {
            IsRunning = VideoSource != null;
        }

        public void SignalToStop()
        {
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }
}
