/*
 * Defines a three-state manual property switch (off, ondefault, onmodified) and a static class of
 * string keys for measurement types.
 */
using DalsaDex.Shared.Messages.Image;
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.Analysis
{
  public enum ManualPropertyEmum
  {
    off,
    ondefault,
    onmodified
  }

  [Serializable]
  public static class MeasurementType
  {
    #region Public Constants

    public const string Annotaion = "annotaion";
    public const string Source = "source";
    public const string Summary = "summary";

    #endregion Public Constants
  }
}
