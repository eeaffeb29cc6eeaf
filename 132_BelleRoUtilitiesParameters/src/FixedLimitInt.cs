/*
 * Clamps and range-checks int values against inclusive bounds fixed at construction; equal bounds
 * are allowed and pin every value to one number.
 */
namespace BelleRo.Utilities.Parameters
{
  using System;

  public class FixedLimitInt : IParameterLimit
  {
    private readonly int _minValue;
    private readonly int _maxValue;

    public FixedLimitInt(int minValue, int maxValue)
    {
      if (minValue > maxValue)
      {
        throw new ArgumentException(
            "minValue must be less than or equal to maxValue");
      }

      _minValue = minValue;
      _maxValue = maxValue;
    }

    /// <summary>
    /// Only a boxed int is accepted, and the result comes back boxed; with bounds 1 and 5, 0
    /// returns 1 and 9 returns 5.
    /// </summary>
    public object LimitValue(object testValue)
    {
      if (testValue.GetType() != typeof(int))
      {
        throw new ArgumentException("Expected integer", "testValue");
      }

      int value = (int)testValue;

      if (value.CompareTo(_minValue) < 0)
      {
        value = _minValue;
      }

      if (value.CompareTo(_maxValue) > 0)
      {
        value = _maxValue;
      }

      return value;
    }

    public bool IsValid(IComparable testValue)
    {
      return (testValue.CompareTo(_minValue) >= 0) &&
          (testValue.CompareTo(_maxValue) <= 0);
    }
  }
}
