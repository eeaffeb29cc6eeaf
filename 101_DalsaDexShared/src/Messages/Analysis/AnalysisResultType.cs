/*
 * Names two analysis result kinds, cell measurements and summary measurements.
 */
using DalsaDex.Shared.Messages.Image;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.Image;
using Newtonsoft.Json;

namespace DalsaDex.Shared.Messages.Analysis
{
  public enum AnalysisResultType
  {
    cellMeasurements,
    summaryMeasurements
  }
}
