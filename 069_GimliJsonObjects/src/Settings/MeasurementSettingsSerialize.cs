using System;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// The stored part of a snapshot's measurement settings: read mode and type, unit and module.
    /// </summary>
    [Serializable]
    public class MeasurementSettingsSerialize
    {
        public Mode MeasurementMode { get; set; }

        public MeasurementType MeasurementType { get; set; }

        public string Unit { get; set; }

        public bool IsModuleUsed { get; set; }

        public string ModuleInformation { get; set; }
    }
}
