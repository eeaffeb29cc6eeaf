/*
 * Double-valued parameter that keeps its own Minimum, Maximum and Step fields. LowerMin and
 * UpperMax return true when Value lies outside that range and add a localized message to
 * ErrorMessage. The base IsValid then combines these results with IsLegalValue. The summary text
 * can be rounded to a given number of decimal places and has the units appended after a space.
 */
namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Resources;
  using Gimli.JsonObjects.Settings;
  using Newtonsoft.Json;
  using System;

  /// <summary>
  /// 
  /// </summary>
  [Serializable]
  public class GimliParameterDouble : GimliParameter
  {
    #region P/I
    /// <summary>
    /// These are separate backing fields, so Step starts at 0 here instead of the base default of
    /// 1.0.
    /// </summary>
    private double mMinimum;
    private double mMaximum;
    private double mStep;
    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterDouble()
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterDouble(string name,
                                  double value)
    : base(name)
    {
      this.Value = value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalDouble"></param>
    public GimliParameterDouble(GimliParameterDouble originalDouble)
      : base(originalDouble)
    {
    }

    /// <summary>
    /// 
    /// </summary>
    public override Type GetValueType
    {
      get
      {
        return typeof(double);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Minimum
    {
      get { return this.mMinimum; }
      set { this.mMinimum = value; }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Maximum
    {
      get { return this.mMaximum; }
      set { this.mMaximum = value; }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Step
    {
      get { return this.mStep; }
      set { this.mStep = value; }
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool LowerMin
    {
      get
      {
        bool limitOk = this.mMinimum > Convert.ToDouble(this.Value);
        if (limitOk)
          ErrorMessage.Add(string.Format("{0}: {1} ({2} < {3})",
                                         GetResource.GetString(this.Name),
                                         GetResource.GetString("LowerMin"),
                                         this.Value,
                                         this.Minimum));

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
        // Maximum 10 with Value 12.5 gives true and the message text "(12.5 > 10)".
        bool limitOk = this.mMaximum < Convert.ToDouble(this.Value);
        if (limitOk)
          ErrorMessage.Add(string.Format("{0}: {1} ({2} > {3})",
                                         GetResource.GetString(this.Name),
                                         GetResource.GetString("UpperMax"),
                                         this.Value,
                                         this.Maximum));

        return limitOk;
      }
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterDouble Clone()
    {
      // Activator calls the copy constructor that matches the runtime type, so an instance of a
      // subclass is cloned as that subclass.
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterDouble;
    }

    /// <summary>
    /// Get Summary
    /// </summary>
    public override ItemClass GetSummary(object decimalDigits = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }
      string value = Value.ToString();

      // An int argument rounds the text, so 3.14159 with 2 gives "3.14". Math.Round throws
      // ArgumentOutOfRangeException for digit counts outside 0 to 15.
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
