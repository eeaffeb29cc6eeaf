/*
 * Reports whether injectors are supported and returns their maintenance interface.
 */
namespace Apex.Device
{
   public interface IInjectorSupport
   {
      bool InjectorsSupported { get; }

      IInjectorMaintenance GetInjectorMaintenance();
   }

}
