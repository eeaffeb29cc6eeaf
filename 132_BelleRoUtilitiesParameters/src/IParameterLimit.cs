/*
 * Declares a limit contract: test a comparable value, and pass a value through the limit.
 */
using System;

namespace BelleRo.Utilities.Parameters {
  public interface IParameterLimit {
    bool IsValid(IComparable testValue);

    object LimitValue(object testValue);
  }
}
