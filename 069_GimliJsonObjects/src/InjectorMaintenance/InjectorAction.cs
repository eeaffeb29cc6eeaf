using System;

namespace Gimli.JsonObjects.InjectorMaintenance
{
    /// <summary>
    /// An injector maintenance action.
    /// </summary>
    [Serializable]
    public class InjectorAction
    {
    }
}
