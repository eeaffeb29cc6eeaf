/*
 * Clamps and range-checks double values against an inclusive minimum and maximum fixed at
 * construction, rejecting a minimum above the maximum.
 */
namespace BelleRo.Utilities.Parameters
{
  using System;

  public class FixedLimitDouble : IParameterLimit
  {
    private readonly double _minValue;
    private readonly double _maxValue;

    public FixedLimitDouble(double minValue, double maxValue)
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
    /// Only a boxed double is accepted; with limits 0 and 10, 12.5 returns 10 and -3 returns 0,
    /// while NaN compares below every number and returns 0.
    /// </summary>
    public object LimitValue(object testValue)
    {
      if (testValue.GetType() != typeof(double))
      {
        throw new ArgumentException("Expected double", "testValue");
      }

      double value = (double)testValue;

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
