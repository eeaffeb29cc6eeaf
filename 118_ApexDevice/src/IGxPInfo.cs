/*
 * Exposes a single read-write GxPLock flag.
 */
namespace Apex.Device
{
   public interface IGxPInfo
   {
      bool GxPLock { get; set; }
   }
}
