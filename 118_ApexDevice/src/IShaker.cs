using Apex.Extensibility.Interfaces;

namespace Apex.Device
{
   /// <summary>
   /// Shaker settings (type, duration, intensity) are set first, then Shake runs them.
   /// </summary>
   public interface IShaker : ILabwareConsumer
   {
      bool Installed { get; }

      /// <summary>
      /// Type of the shaking movement (including included things like vortex etc.)
      /// </summary>
      ShakeTypes Type { get; set; }

      /// <summary>
      /// all types that are installed for the shaker
      /// </summary>
      ShakeTypes AllTypes { get; }

      /// <summary>
      /// Duration in seconds
      /// </summary>
      int Duration { get; set; }

      /// <summary>
      /// Intensity of the shake (most times amplitude)
      /// </summary>
      ShakeIntensity Intensity { get; set; }

      /// <summary>
      /// True while a shake runs, including an asynchronous or infinite one until StopShaking.
      /// </summary>
      bool IsShaking { get; }

      /// <summary>
      /// shake within the given ranges or start an infinite shake
      /// </summary>
      /// <param name="async"></param>
      void Shake(bool async);

      /// <summary>
      /// estimated time that the shake will use
      /// </summary>
      float EstimTime { get; }

      /// <summary>
      /// stop the infinite shake
      /// </summary>
      void StopShaking();

      bool OutsideShaking { get; set; }

   }

}
