/*
 * TimeSpan parameter whose Minimum and Maximum are plain doubles compared against the value's tick
 * count. LowerMin and UpperMax parse the text of Value with TimeSpan.Parse, report a breach as
 * true and add a message. The base IsValid combines them with IsLegalValue. The summary can format
 * the value with a TimeSpan format string and appends the units.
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
  public class GimliParameterTimeSpan : GimliParameter
  {
    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameterTimeSpan()
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    internal GimliParameterTimeSpan(string name,
                                    TimeSpan value)
      : base(name)
    {
      this.Value = value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalTimeSpan"></param>
    public GimliParameterTimeSpan(GimliParameterTimeSpan originalTimeSpan)
      : base(originalTimeSpan)
    {
    }

    /// <summary>
    /// 
    /// </summary>
    public override Type GetValueType
    {
      get
      {
        return typeof(TimeSpan);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override double Minimum { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public override double Maximum { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public override double Step { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public override bool LowerMin
    {
      get
      {
        // Minimum is in ticks of 100 ns, so one minute is 600000000. Minimum 600000000 with Value
        // 00:00:30, which is 300000000 ticks, reports a breach. A null Value passes, and text that
        // TimeSpan.Parse cannot read throws FormatException.
        bool limitOk = Value != null && Minimum > (TimeSpan.Parse(Value.ToString()).Ticks);
        // The message shows Value as a time but Minimum as a raw tick count, for example
        // "(00:00:30 < 600000000)".
        if (limitOk)
          ErrorMessage.Add(string.Format("{0}: {1} ({2} < {3})",
                                         GetResource.GetString(Name),
                                         GetResource.GetString("LowerMin"),
                                         Value,
                                         Minimum));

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
        // Maximum 36000000000, which is one hour, with Value 01:30:00 gives true.
        bool limitOk = Value != null && this.Maximum < (TimeSpan.Parse(Value.ToString()).Ticks);
        if (limitOk)
          ErrorMessage.Add(string.Format("{0}: {1} ({2} > {3})",
                                         GetResource.GetString(Name),
                                         GetResource.GetString("UpperMax"),
                                         Value,
                                         Maximum));
        return limitOk;

      }
    }

    /// <summary>
    /// Clone
    /// </summary>
    public GimliParameterTimeSpan Clone()
    {
      object newObject = Activator.CreateInstance(this.GetType(), this);
      return newObject as GimliParameterTimeSpan;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="format">Is the format for ToString, e.g. "hh\:mm\:ss".
    /// </param>
    public override ItemClass GetSummary(object format = null)
    {
      if (IsEnabled == false || IsUsed == false || IsDisplayedInSummary == false)
      {
        return null;
      }
      string value = Value.ToString();

      string formatString = format as string;
      if (formatString != null)
      {
        // Formatting goes through ToTimeSpan, so only a Value stored as an actual TimeSpan prints
        // its time; a string Value comes back as TimeSpan.Zero. An invalid format string throws
        // FormatException.
        value = ToTimeSpan().ToString(formatString);
      }

      return new ItemClass(GetResource.GetString(Name), value + (string.IsNullOrEmpty(Units) ? "" : " " + Units));
    }
  }
}
