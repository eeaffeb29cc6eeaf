/*
 * Boolean parameter whose named constructor limits it to the legal values true and false. Because
 * it keeps the base LowerMin and UpperMax, its validity rests on LegalValues alone. Its summary
 * prints the value as raw text, as localized On or Off, or as one of two labels supplied by the
 * caller.
 */
namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Resources;
  using Gimli.JsonObjects.Settings;
  using Newtonsoft.Json;
  using System;
  using System.Collections;

  /// <summary>
  /// 
  /// </summary>
  [Serializable]
  public class GimliParameterBool : GimliParameter
  {
    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterBool()
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterBool(string name, bool value)
    : base(name)
    {
      this.Value = value;
      // Only this constructor fills the list; the Json.Net and copy constructors leave it to
      // deserialization or to the original.
      this.LegalValues = new ArrayList() { true, false };
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalBool"></param>
    public GimliParameterBool(GimliParameterBool originalBool)
    : base(originalBool)
    {
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterBool Clone()
    {
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterBool;
    }

    /// <summary>
    /// 
    /// </summary>
    public override Type GetValueType
    {
      get
      {
        return typeof(bool);
      }
    }

    /// <summary>
    /// Get Summary
    /// </summary>
    public override ItemClass GetSummary(object onOff = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }
      string value = Value.ToString();

      // A bool argument of true replaces the text with the localized On or Off.
      if (onOff is bool && (bool)onOff)
      {
        value = ToBool() ? GetResource.GetString("On") : GetResource.GetString("Off");
      }
      ArrayList param = onOff as ArrayList;
      // An ArrayList with at least two items maps true to the first item and false to the second;
      // {"Yes", "No"} prints "No" for false.
      if (param != null && param.Count > 1)
        value = ToBool() ? param[0].ToString() : param[1].ToString();

      return new ItemClass(GetResource.GetString(Name), value);
    }
  }
}
