using System;

namespace Gimli.JsonObjects.InjectorMaintenance
{
    /// <summary>
    /// Status update of the injectors.
    /// </summary>
    [Serializable]
    public class InjectorsUpdate
    {
    }
}
