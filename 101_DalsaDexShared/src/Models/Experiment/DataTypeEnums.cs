/*
 * Defines the data type categories and two value types, Float and String.
 */
using System;
using Newtonsoft.Json;

namespace DalsaDex.Shared.Models.Experiment
{
  [Serializable]
  public enum DataTypeCategory
  {
    Input,
    Source,
    Summary,
    Annotation
  }

  [Serializable]
  public enum DataTypeValueType
  {
    Float,
    String
  }
}
