using System;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// Stored with each snapshot under its own settings name.
    /// </summary>
    [Serializable]
    public class DataReductionSettings
    {
    }
}
