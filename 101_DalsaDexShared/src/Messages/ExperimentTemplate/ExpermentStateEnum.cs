/*
 * Lists four experiment states. Started has the value zero, so it is the default.
 */
using DalsaDex.Shared.Messages.Image;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Analysis;
using Newtonsoft.Json;
namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
  public enum ExpermentStateEnum
  {
    Started,
    Completed,
    Error,
    Canceled
  }
}
