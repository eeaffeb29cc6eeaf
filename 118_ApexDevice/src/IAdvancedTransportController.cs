/*
 * Plate-transport contract covering the drawer, loading with optional plate-height reading,
 * ejection, slide configuration and the camera controller.
 */
using Apex.Device.Camera;

namespace Apex.Device
{
   public interface IAdvancedTransportController
   {
      void TogglePlateDrawer(bool locked);

      bool IsPlateDrawerOpen { get; }

      void LoadPlate(bool readPlateHeight);

      void EjectUnLockedPlate();

      IAdvancedCameraController CameraFunctions { get; }

      bool CheckIfFirstWellExists();

      void GetSlidesConfig();
   }

}
