/*
 * Lists three save modes. UpdateOrCreateNew is zero and so is the default.
 */
using System;

namespace DalsaDex.Shared.Models
{
  [Serializable]
  public enum SaveBehaviors
  {
    UpdateOrCreateNew,
    CreateNew,
    UpdateThrowExcpetionIfNotExists
  }
}
