using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// A plate of an ExperimentUpdateInfo.
    /// </summary>
    [Serializable]
    public class PlateUpdateInfo
    {
        public string PlateName { get; set; }

        public string ElementId { get; set; }

        public bool IsSelected { get; set; }
    }
}
