/*
 * String parameter with no range checks of its own. It keeps the base LowerMin and UpperMax, so
 * the base IsValid passes it only when LegalValues contains its Value. Its summary uses the value
 * as a resource key and can upper-case the result.
 */
namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Resources;
  using Gimli.JsonObjects.Settings;
  using Newtonsoft.Json;
  using System;

  /// <summary>
  /// String parameter.
  /// </summary>
  [Serializable]
  public class GimliParameterString : GimliParameter
  {
    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterString()
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterString(string name,
                                  string value)
      : base(name)
    {
      this.Value = value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalString"></param>
    public GimliParameterString(GimliParameterString originalString)
      : base(originalString)
    {
    }

    /// <summary>
    /// 
    /// </summary>
    public override Type GetValueType
    {
      get
      {
        return typeof(string);
      }
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterString Clone()
    {
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterString;
    }

    /// <summary>
    /// 
    /// </summary>
    public override ItemClass GetSummary(object upperCase = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }

      // The stored text is passed as a key to GetResource.GetString, just as Name is.
      string value = GetResource.GetString(Value.ToString());

      if (upperCase is bool)
      {
        // Upper-cases with invariant-culture rules when the argument is true. False, or an
        // argument that is not a bool, keeps the text as returned.
        value = (bool)upperCase ? value.ToUpperInvariant() : value;
      }

      return new ItemClass(GetResource.GetString(Name), value + (string.IsNullOrEmpty(Units) ? "" : " " + Units));
    }
  }
}
