using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using Soldalia.Camera.Filters;
using Soldalia.Camera.Interfaces;
using Soldalia.Camera.Video;

namespace Soldalia.Camera
{
    /// <summary>
    /// Class to work with connected camera..
    /// </summary>
    public class Camera : ICamera
    {
        /// <summary>
        /// Private field:
        /// VideoSourceControl to connect device and manage hims.
        /// </summary>
        private VideoSourceControl mVideoSourceControl;

        /// <summary>
        /// Private field:
        /// Last image from connected device.
        /// </summary>
        private Bitmap mLastImage;

        /// <summary>
        /// Private field
        /// Timeout is millisecond to get image from camera. After timeout TakeImage method will return null.
        /// </summary>
        private readonly int mTimeout;

        /// <summary>
        /// Default status
        /// Timeout = seven sec.
        /// </summary>
        public Camera()
        {
            mTimeout = 7000;
        }

        /// <summary>
        /// Status
        /// With custom timeout
        /// </summary>
        /// <param name="timeoutInMilliseconds"></param>
        public Camera(int timeoutInMilliseconds)
        {
            mTimeout = timeoutInMilliseconds;
        }

        /// <summary>
        /// Get bool property - Camera state.
        /// </summary>
        public bool IsCameraOnline
        {
            get
            {
                // Lists devices again on every read. It is true when any video input exists,
                // whether or not this instance is connected.
                var videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                if (videoDevices.Count == 0)
                    return false;
                return true;

            }
        }

        /// <summary>
        /// Ger bool state - IsConnected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return (mVideoSourceControl != null && mVideoSourceControl.IsRunning);
            }
        }

        /// <summary>
        /// Connect to camera with a default Resolution: 640x480.
        /// </summary>
        public void ConnectWithDefaultResolution()
        {
            if(mVideoSourceControl == null)
                mVideoSourceControl = new VideoSourceControl();

            // Only the first device found is connected. With no devices nothing happens and
            // IsConnected stays false.
            foreach (FilterInfo device in new FilterInfoCollection(FilterCategory.VideoInputDevice)
            )
            {
                var videoDevice = new VideoCaptureDevice(device.MonikerString);
                var capabilities = videoDevice.VideoCapabilities;
                // Takes the capability at index 5 when more than five are listed, otherwise the
                // last one. Last() throws if the device lists none.
                videoDevice.VideoResolution = capabilities.Length > 5 ? capabilities[5] : capabilities.Last();
                Connect(videoDevice);
                return;
            }
        }
       /// <summary>
       /// Connect to any video source.
       /// </summary>
       /// <param name="source"></param>
        public void Connect(IVideoSource source)
        {
            if (mVideoSourceControl == null)
                mVideoSourceControl = new VideoSourceControl();

            // Stops the previous source and removes its frame handler, so the handler added below
            // is never attached twice.
            Disconnect();
            mVideoSourceControl.VideoSource = source;
            mVideoSourceControl.Start();

            mVideoSourceControl.NewFrame += CameraControlNewFrame;
        }
        
        /// <summary>
        /// Connect to camera with camera name.
        /// </summary>
        /// <param name="name"></param>
        public void Connect(string name)
        {
            if (mVideoSourceControl == null)
                mVideoSourceControl = new VideoSourceControl();

            foreach (FilterInfo device in new FilterInfoCollection(FilterCategory.VideoInputDevice)
            )
            {
                // Names must match exactly. If none matches, the current connection is left as it
                // was.
                if (device.Name != name) continue;
                var videoDevice = new VideoCaptureDevice(device.MonikerString);
                var capabilities = videoDevice.VideoCapabilities;
                videoDevice.VideoResolution = capabilities.Length > 5 ? capabilities[5] : capabilities.Last();
                Connect(videoDevice);

                return;
            }
        }

        /// <summary>
        /// Disconnect from current device.
        /// </summary>
        public void Disconnect()
        {
            // Returns early when never connected or already disconnected, so repeated calls do
            // nothing.
            if (mVideoSourceControl?.VideoSource == null) return;
            mVideoSourceControl.SignalToStop();
            if (mVideoSourceControl.IsRunning)
                mVideoSourceControl.Stop();
            mVideoSourceControl.NewFrame -= CameraControlNewFrame;
            mVideoSourceControl.VideoSource = null;
        }

        /// <summary>
        /// Take a Image from connected device.
        /// </summary>
        /// <returns>Returns taken picture</returns>
        public Bitmap TakeImage
        {
            get
            {
                // Clearing the last picture first means the wait below only returns a frame that
                // arrives after this read, never an older one.
                mLastImage = null;
                var then = DateTime.Now;
                // Polls every 5 ms until a frame arrives or mTimeout ms pass. With the default
                // 7000 ms that is at most about 1400 sleeps before returning null. It always
                // sleeps at least once, even with a zero or negative timeout.
                do
                {
                    Thread.Sleep(5);
                } while (mLastImage == null && DateTime.Now < then.AddMilliseconds(mTimeout));

                return mLastImage;
            }
        }

        /// <summary>
        /// Find all existing cameras
        /// </summary>
        /// <returns>Returns list of device names</returns>
        public string[] GetistOfCamerasName()
        {
            return new FilterInfoCollection(FilterCategory.VideoInputDevice)
                .Cast<FilterInfo>()
                .Select(device => device.Name).ToArray();
        }

        public IVideoSource[] GetistOfCameras()
        {
            var cameraList = new System.Collections.Generic.List<IVideoSource>();
            foreach (FilterInfo device in new FilterInfoCollection(FilterCategory.VideoInputDevice)
            )
            {
               // Devices here get no resolution set, unlike in the Connect methods.
               cameraList.Add(new VideoCaptureDevice(device.MonikerString));
            }

            return cameraList.ToArray();
        }

        /// <summary>
        /// Event, wich can create normal image from video-image.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="image"></param>
        private void CameraControlNewFrame(Object sender, ref Bitmap image)
        {
            // Stores its own clone rather than the Bitmap passed in, so the picture kept for
            // TakeImage does not depend on the frame object the handler received.
            mLastImage = image.Clone() as Bitmap;
        }
    }
}
