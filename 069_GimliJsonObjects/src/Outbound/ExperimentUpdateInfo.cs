using System;
using System.Collections.Generic;
using System.Linq;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// An experiment of a DocumentUpdateInfo and its plates.
    /// </summary>
    [Serializable]
    public class ExperimentUpdateInfo
    {
        public ExperimentUpdateInfo(string experimentName)
        {
            ExperimentName = experimentName;
        }

        public string ExperimentName { get; set; }

        public string ExperimentId { get; set; }

        public List<PlateUpdateInfo> Plates { get; set; } = new List<PlateUpdateInfo>();

        /// <summary>
        /// The plate of that name, added if the experiment has none yet.
        /// </summary>
        public PlateUpdateInfo AddOrGetPlate(string plateName)
        {
            var plate = Plates.FirstOrDefault(p => p.PlateName == plateName);
            if (plate == null)
            {
                plate = new PlateUpdateInfo { PlateName = plateName };
                Plates.Add(plate);
            }
            return plate;
        }

        /// <summary>
        /// One line for the experiment, then, with withPlates, one line per plate, e.g.
        /// "Experiment: Exp1 (E1)" and "  Plate: Plate1 (P1) selected".
        /// </summary>
        public IEnumerable<string> GetExperimentAndPlatesString(bool withPlates)
        {
            var lines = new List<string> { string.Format("Experiment: {0} ({1})", ExperimentName, ExperimentId) };
            if (withPlates)
            {
                lines.AddRange(Plates.Select(p => string.Format("  Plate: {0} ({1}){2}", p.PlateName, p.ElementId, p.IsSelected ? " selected" : "")));
            }
            return lines;
        }
    }
}
