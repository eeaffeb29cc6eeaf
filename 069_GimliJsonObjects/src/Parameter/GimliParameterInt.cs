/*
 * Integer parameter that stores Minimum, Maximum and Step as ints but exposes them as doubles,
 * converting each assigned double with Convert.ChangeType. LowerMin and UpperMax report a breach
 * as true, count a null or empty Value as a breach, and add a message with the units written after
 * both numbers. The base IsValid combines them with IsLegalValue. The summary prints the value,
 * optionally rounded, followed by the units.
 */
namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Properties;
  using Gimli.JsonObjects.Resources;
  using Gimli.JsonObjects.Settings;
  using Newtonsoft.Json;
  using System;
  using System.Globalization;

  /// <summary>
  /// 
  /// </summary>
  [Serializable]
  public class GimliParameterInt : GimliParameter
  {
    #region P/I
    /// <summary>
    /// These are int backing fields, and Step starts at 0 instead of the base default of 1.0.
    /// </summary>
    private int mMinimum;
    private int mMaximum;
    private int mStep;
    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterInt()
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterInt(string name,
                             int value)
    : base(name)
    {
      this.Value = value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalInt"></param>
    public GimliParameterInt(GimliParameterInt originalInt)
      : base(originalInt)
    {
    }

    /// <summary>
    /// 
    /// </summary>
    public override Type GetValueType
    {
      get
      {
        return typeof(int);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Minimum
    {
      get { return this.mMinimum; }
      // Convert.ChangeType rounds to the nearest int with halves going to even, so 4.5 is stored
      // as 4 and 4.6 as 5. NaN, and doubles beyond the int range, throw OverflowException.
      set { this.mMinimum = (int)Convert.ChangeType(value, typeof(int), CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Maximum
    {
      get { return this.mMaximum; }
      set { this.mMaximum = (int)Convert.ChangeType(value, typeof(int), CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Step
    {
      get { return this.mStep; }
      set { this.mStep = (int)Convert.ChangeType(value, typeof(int), CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool LowerMin
    {
      get
      {
        // The text of Value serves both for the empty check and for the message.
        string value = Value?.ToString();
        // A missing value counts as a breach, and short-circuiting keeps Convert.ToInt32 from
        // running on it. Convert.ToInt32 rounds a double Value the way the setters do, and it
        // throws FormatException for text that is not numeric.
        bool limitOk = string.IsNullOrEmpty(value) || this.mMinimum > Convert.ToInt32(this.Value);
        // With Units "nm", Value 3 and Minimum 5, the message ends in "(3nm < 5nm)", with no space
        // before each unit.
        if (limitOk)
          ErrorMessage.Add(string.Format("{0}: {1} ({2}{3} < {4}{5})",
                                         GetResource.GetString(this.Name),
                                         GetResource.GetString("LowerMin"),
                                         string.IsNullOrEmpty(value) ? "<no Value>" : value,
                                         this.Units,
                                         this.Minimum,
                                         this.Units));

        return limitOk;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool UpperMax
    {
      get
      {
        string value = Value?.ToString();
        // Mirrors LowerMin with the comparison reversed: Maximum 100 with Value 101 gives true.
        bool limitOk = string.IsNullOrEmpty(value) || this.mMaximum < Convert.ToInt32(this.Value);
        if (limitOk)
          ErrorMessage.Add(string.Format("{0}: {1} ({2}{3} > {4}{5})",
                                         GetResource.GetString(this.Name),
                                         GetResource.GetString("UpperMax"),
                                         string.IsNullOrEmpty(value) ? "<no Value>" : value,
                                         this.Units,
                                         this.Maximum,
                                         this.Units));

        return limitOk;
      }
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterInt Clone()
    {
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterInt;
    }

    /// <summary>
    /// 
    /// </summary>
    public override ItemClass GetSummary(object decimalDigits = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }
      string value = Value.ToString();

      if (decimalDigits is int)
      {
        value = string.Format("{0}", Math.Round(ToDouble(), (int)decimalDigits));
      }

      return new ItemClass(GetResource.GetString(Name),
                           value + (string.IsNullOrEmpty(Units) ? "" : " " + Units));
    }
    #endregion P/I
  }
}
