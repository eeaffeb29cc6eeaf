namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Properties;
  using Gimli.JsonObjects.Resources;
  using Gimli.JsonObjects.Settings;
  using Newtonsoft.Json;
  using System;

  /// <summary>
  /// 
  /// </summary>
  [Serializable]
  public class GimliParameterWavelength : GimliParameterInt
  {
    /// <summary>
    /// 
    /// </summary>
    private bool mUseMonochromator = true;

    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterWavelength()
    {
      // Units are set directly on the field, so a deserialized Units value can replace this
      // default.
      mUnits = Properties.Resources.UnitNanometer;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterWavelength(string name,
                                      int value)
    : base(name, value)
    {
      mUnits = Properties.Resources.UnitNanometer;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalInt"></param>
    public GimliParameterWavelength(GimliParameterWavelength originalInt)
      : base(originalInt)
    {
      // The base copy ran first; a null source leaves UseMonocromator at its default true.
      if (originalInt == null) return;
      this.UseMonocromator = originalInt.UseMonocromator;
    }

    /// <summary>
    /// 
    /// </summary>
    public bool UseMonocromator
    {
      get { return this.mUseMonochromator; }
      set { this.mUseMonochromator = value; }
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterWavelength Clone()
    {
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterWavelength;
    }

    /// <summary>
    /// 
    /// </summary>
    protected override bool IsLegalValue
    {
      get
      {
        bool islegal = base.IsLegalValue;

        // The message is only added, not turned into a false result; the return value is still the
        // base list check.
        if (!UseMonocromator && LegalValues?.Count == 0)
        {
          ErrorMessage.Add(string.Format("{0}: {1}",
                                         GetResource.GetString(Name),
                                         GetResource.GetString("NoSuitableFiltersType")));
        }

        return islegal;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="inclNm">Appends nm to the value.</param>
    /// <returns></returns>
    public override ItemClass GetSummary(object inclNm = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }

      string value = Value.ToString();
      if (inclNm is bool && (bool)inclNm)
      {
        // With a monochromator, ToInt shows the value as a number plus units; otherwise units are
        // appended only after a value ending in a space.
        if (UseMonocromator)
          value = string.Format("{0} {1}", ToInt(), Units);
        else if (value.EndsWith(" "))
          value = string.Format("{0}{1}", value, Units);
      }

      return new ItemClass(GetResource.GetString(Name), value.Trim());
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool UpperMax
    {
      // Text values with an inner space, such as filter names, skip the numeric limit checks,
      // which would throw on them.
      get => IsPossibleToConvert() && base.UpperMax;
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool LowerMin
    {
      get => IsPossibleToConvert() && base.LowerMin;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public bool IsPossibleToConvert()
    {
      string unit = Value?.ToString();
      if (unit == null)
        return false;

      // If there is no space, or it already contains a unit
      //  and a space (trailing).
      return !unit.Contains(" ") || unit.EndsWith(" ");
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool IsValid
    {
      get
      {
        ErrorMessage.Clear();
        // Set as valid if not Used; or Enabled; or is Hidden
        if (!IsUsed || !IsEnabled || Hidden)
        {
          return true;
        }
        // With a monochromator the legal list is ignored and only Minimum and Maximum apply.
        bool limitsOk = (UseMonocromator || IsLegalValue);
        // Here true from LowerMin/UpperMax means a broken limit, hence the negation, unlike the
        // base IsValid.
        limitsOk = limitsOk && !LowerMin && !UpperMax;
        if (limitsOk)
          ErrorMessage.Clear();
        return limitsOk;
      }
    }
  }
}
