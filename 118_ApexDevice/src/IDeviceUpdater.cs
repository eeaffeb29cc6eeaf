namespace Apex.Device
{
   /// <summary>
   /// Interface used for updating e.g. the LMB EEPROMs
   /// </summary>
   public interface IDeviceUpdater
   {
      /// <summary>
      /// Check to decide if any device inside the instrument needs an update
      /// </summary>
      bool NeedsUpdate { get; }

      /// <summary>
      /// Calls each device to update itself is it needs an update.
      /// </summary>
      void RunUpdates();
   }
}
