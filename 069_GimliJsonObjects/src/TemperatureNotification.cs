using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// Temperature state the instrument reports when it changes.
    /// </summary>
    [Serializable]
    public class TemperatureNotification
    {
    }
}
