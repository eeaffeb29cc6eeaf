/*
 * Defines the recent display choice (experiment or analysis) and the acquisition type
 * (colorimetric or fluorescence).
 */
using System;
using Newtonsoft.Json;
using DalsaDex.Shared.Messages.ExperimentTemplate;

namespace DalsaDex.Shared.Models.Experiment
{
  [Serializable]
  public enum RecentDiplay
  {
    Experiment,
    Analysis
  }

  [Serializable]
  public enum AcquisitionType
  {
    Colorimetric,

    Fluorescence,
  }
}
