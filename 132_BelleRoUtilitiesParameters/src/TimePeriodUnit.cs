/*
 * Each unit's value is its length in milliseconds, so a count times the value gives milliseconds,
 * for example 2 Minutes is 2 × 60000 = 120000.
 */
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Parameters
{
  [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
  public enum TimePeriodUnit
  {
    Milliseconds = 1,
    Seconds = 1000,
    Minutes = 60000,
    Hours = 3600000
  }
}
