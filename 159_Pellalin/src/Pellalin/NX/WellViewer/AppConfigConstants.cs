/*
 * Names the configuration key for the cache memory limit setting.
 */
namespace Pellalin.NX.WellViewer
{
    internal static class AppConfigConstants
    {
        public const string CacheMemoryLimitMB = "CacheMemoryLimitMB";
    }
}
