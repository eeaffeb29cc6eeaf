/*
 * Sets where a merged image is placed: None, one side, or Fill.
 */
using System;

namespace DalsaDex.Shared.Models.Image
{
  using DalsaDex.Shared.Messages.Image;

  [Serializable]
  public enum MergeImagePos
  {
    None,
    Left,
    Top,
    Right,
    Bottom,
    Fill,
  }
}
