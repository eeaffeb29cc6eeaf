using System;

namespace Gimli.JsonObjects.InjectorMaintenance
{
    /// <summary>
    /// Configuration of the injectors.
    /// </summary>
    [Serializable]
    public class InjectorsSetup
    {
    }
}
