using System;

namespace Gimli.JsonObjects.InjectorMaintenance
{
    /// <summary>
    /// Usage counters of one injector.
    /// </summary>
    [Serializable]
    public class InjectorCounters
    {
    }
}
