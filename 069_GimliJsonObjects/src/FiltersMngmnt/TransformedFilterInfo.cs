using System;
using System.Collections.Generic;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    /// <summary>
    /// A filter of a slide as a measurement uses it: first band, modes, polarization and type.
    /// </summary>
    [Serializable]
    public class TransformedFilterInfo
    {
        public int FirstWavelength { get; set; }

        public int FirstBandwidth { get; set; }

        public List<Mode> Modes { get; set; }

        public Polarization Polarization { get; set; }

        public FilterType Type { get; set; }
    }
}
