/*
 * Two kinds of update: a data change or a data-load error.
 */
namespace BelleRo.CacheManager
{
    public enum EUpdateType
    {
        DataChange,
        DataLoadError
    }
}
