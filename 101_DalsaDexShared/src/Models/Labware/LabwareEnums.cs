/*
 * Defines the Freeze side options and the Plate or Slide labware category.
 */
using Newtonsoft.Json;

namespace DalsaDex.Shared.Models.Labware
{
  public enum Freeze
  {
    Off,
    Left,
    Right
  }

  public enum LabwareCategory
  {
    Plate,
    Slide
  }
}
