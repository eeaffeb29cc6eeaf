/*
 * Double parameter checked only against its legal values. LowerMin and UpperMax never report a
 * breach, and IsValid skips the range logic and returns IsLegalValue directly. The value is
 * converted to double before the list lookup, so a stored int or numeric string can match a double
 * entry. Minimum, Maximum and Step are stored but play no part in validation here.
 */
namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Resources;
  using Newtonsoft.Json;
  using System;

  /// <summary>
  /// Double parameter validated against its legal values
  /// </summary>
  [Serializable]
  public class GimliParameterLegalDouble : GimliParameter
  {
    #region P/I
    private double mMinimum;
    private double mMaximum;
    /// <summary>
    /// These are separate backing fields, so Step starts at 0 instead of the base default of 1.0.
    /// </summary>
    private double mStep;
    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterLegalDouble()
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterLegalDouble(string name,
                                       double value)
    : base(name)
    {
      Value = value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalDouble"></param>
    public GimliParameterLegalDouble(GimliParameterLegalDouble originalDouble)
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
    /// Get Summary
    /// </summary>
    public override Settings.ItemClass GetSummary(object digits = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }
      string value = Value.ToString();

      if (digits is int)
      {
        // An int argument rounds the text, so 2.71828 with 2 gives "2.72".
        value = string.Format("{0}", Math.Round(ToDouble(), (int)digits));
      }

      return new Settings.ItemClass(GetResource.GetString(Name),
                                    value + (string.IsNullOrEmpty(Units) ? "" : " " + Units));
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
      set
      {
        this.mStep = value;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool LowerMin
    {
      get
      {
        // No range breach is ever reported, so Minimum and Maximum never add a message.
        return false;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override bool UpperMax
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterLegalDouble Clone()
    {
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterLegalDouble;
    }
    #endregion P/I
    #region ValidationBase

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
        // No limit flags are read here. A null or empty LegalValues makes an active, visible
        // parameter invalid, and no message is added.
        return IsLegalValue;
      }
    }
    #endregion ValidationBase

    /// <summary>
    /// 
    /// </summary>
    protected override object GetTypedValueOrObject()
    {
      // The value is converted before Contains compares with Equals. A stored int 5 or string "5"
      // becomes 5.0 and so matches a boxed 5.0 in the list.
      return ToDouble();
    }
  }
}
