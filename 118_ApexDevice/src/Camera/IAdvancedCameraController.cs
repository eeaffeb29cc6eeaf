using System.Threading;

namespace Apex.Device.Camera
{
   /// <summary>
   /// Camera control; ReadAll covers both plate height and barcode.
   /// </summary>
   public interface IAdvancedCameraController
   {
      /// <summary>
      /// Starts the Camera
      /// </summary>
      void StartCamera();

      /// <summary>
      /// Stops the camera
      /// </summary>
      void StopCamera();

      /// <summary>
      /// Reads the plateheight and the barcode
      /// </summary>
      void ReadAll();

      /// <summary>
      /// Plate insertion detection
      /// </summary>
      bool IsPlateInserted();

      /// <summary>
      /// To Read the barcode from the plate
      /// </summary>
      string Barcode();

      /// <summary>
      /// To Read the plateheight from the plate
      /// </summary>
      double PlateHeight();

      /// <summary>
      /// Settable flags for whether barcode and plate height can be read.
      /// </summary>
      bool CanReadBarcode { get; set; }

      bool CanReadPlateHeight { get; set; }

      /// <summary>
      /// Indicates if the Camera led is off
      /// </summary>
      ManualResetEventSlim CameraLedIsOff { get; }
   }
}
