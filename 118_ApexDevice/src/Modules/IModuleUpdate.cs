/*
 * Per-module update contract: a parameter string, a need check based on versions, and an update
 * start.
 */
namespace Apex.Device.Modules
{
   public interface IModuleUpdate
   {
      void SetParameters(string parameters);
      bool NeedsUpdate(int moduleIndex, string fwVersion, string hwVersion);
      bool StartUpdate(int moduleIndex);
   }
}
