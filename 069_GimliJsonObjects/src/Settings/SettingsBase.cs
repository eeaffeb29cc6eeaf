using System;
using System.Collections.Generic;
using Gimli.JsonObjects.Parameter;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// Base of the settings objects: a name, a summary and the parameters they hold.
    /// </summary>
    [Serializable]
    public abstract class SettingsBase
    {
        public string Name { get; set; }

        public abstract List<SettingsSummary> GetSummary { get; }

        public abstract IEnumerable<GimliParameter> GetProperties();
    }
}
