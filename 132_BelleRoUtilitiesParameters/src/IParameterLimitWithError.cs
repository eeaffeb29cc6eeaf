/*
 * Extends the limit contract with a method that returns a validation message for a tested value.
 */
using System;

namespace BelleRo.Utilities.Parameters
{
  public interface IParameterLimitWithError : IParameterLimit
  {
    string GetValidationError(IComparable testValue);
  }
}
