using System;
using System.Collections.Generic;
using Gimli.JsonObjects.Settings;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// A plate of an experiment: its settings and its measured snapshots.
    /// </summary>
    [Serializable]
    public class Plate
    {
        public Guid Id { get; set; }

        public string PlateName { get; set; }

        public PlateSettings Settings { get; set; }

        public List<Snapshot> SnapShot { get; set; }
    }
}
