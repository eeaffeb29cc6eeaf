/*
 * Five cache item states, valued consecutively from zero to four.
 */
namespace BelleRo.CacheManager
{
    public enum CacheItemState
    {
        Unloaded = 0x00,
        DataPending = 0x01,
        Loaded = 0x02,
        FailedToLoad = 0x03,
        Closed = 0x04,
    }
}
