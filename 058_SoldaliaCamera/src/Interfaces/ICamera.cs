using System.Drawing;

namespace Soldalia.Camera.Interfaces
{
    /// <summary>
    /// A camera that is connected before images are taken from it.
    /// </summary>
    public interface ICamera
    {
        /// <summary>
        /// Is any camera attached.
        /// </summary>
        bool IsCameraOnline { get; }

        /// <summary>
        /// Is this camera connected and running.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Connect to the first camera at its default resolution.
        /// </summary>
        void ConnectWithDefaultResolution();

        /// <summary>
        /// Disconnect from the current camera.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Next image from the camera, or null after the timeout.
        /// </summary>
        Bitmap TakeImage { get; }
    }
}
