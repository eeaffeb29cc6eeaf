using Apex.Device.Cartridges;

namespace Apex.Device
{
   //for future api
   public interface IInjectorMaintenance
   {
      /// <summary>
      /// Gets the injector cartridge so you can configure warnings and errors
      /// </summary>
      ICartridge Injector { get; }

      /// <summary>
      /// Gets timestamp for a given injector
      /// </summary>
      /// <param name="injector"></param>
      /// <returns></returns>
      long GetInjectorTimeStamp(int injector);

      /// <summary>
      /// Gets tubing volume counter for a given injector
      /// </summary>
      /// <param name="injector"></param>
      /// <returns></returns>
      int GetTubingVolumeCounter(int injector);

      /// <summary>
      /// Sets current injector timestamps to 0
      /// </summary>
      void SetInjectorsDirty(bool injector1, bool injector2);

      /// <summary>
      /// Warn and error limits come in pairs for injector dirtiness and tubing replacement.
      /// </summary>
      int InjectorDirtyWarnLimit { get; }

      int InjectorDirtyErrorLimit { get; }

      int TubingReplacementWarnLimit { get; }

      int TubingReplacementErrorLimit { get; }

      InjectorState GetInjectorState();

   }

   /// <summary>
   /// Undefined is the last member, so Ready is the default value (0).
   /// </summary>
   public enum InjectorState : int
   {
      Ready,
      WashMode,
      Undefined
   }

}
