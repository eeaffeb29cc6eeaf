using System.Drawing;
using Soldalia.Camera.Interfaces;

namespace Apex.Device.Camera
{
   /// <summary>
   /// Wraps a camera that must be connected through ConnectCamera before images are taken.
   /// </summary>
   public interface IGimliCamera
   {
      /// <summary>
      /// Is the camera connected.
      /// </summary>
      bool IsConnected { get; }

      /// <summary>
      /// Returns whether the connection succeeded.
      /// </summary>
      bool ConnectCamera();

      /// <summary>
      /// To disconnect the camera.
      /// </summary>
      void Disconnect();

      /// <summary>
      /// Is the camera ready.
      /// </summary>
      bool IsOnline { get; }

      /// <summary>
      /// Take the camera image.
      /// </summary>
      Bitmap TakeImage { get; }

      /// <summary>
      /// Gets the inner ICamera from the Gimli Camera
      /// </summary>
      /// <returns>the ICamera</returns>
      ICamera GetICamera();
   }
}
