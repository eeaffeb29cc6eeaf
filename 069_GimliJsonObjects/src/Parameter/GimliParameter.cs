/*
 * Abstract base for named parameters that hold an untyped Value together with limits, legal
 * values, usage and display flags, and optional child parameters. The static Generate overloads
 * pick the concrete bool, string, int, double, TimeSpan or wavelength class and can also attach
 * legal values or min, max and step. IsValid combines the LowerMin and UpperMax checks, which
 * derived classes override to report breaches, with IsLegalValue, and it gathers messages in
 * ErrorMessage. The copy constructor copies the flags and rebuilds Children by their runtime type.
 * Setting Value raises ValueChangedEventHandler, and the To* helpers read Value through a
 * TypeConverter, with parsing as a fallback.
 */
namespace Gimli.JsonObjects.Parameter
{
  using Gimli.JsonObjects.Properties;
  using Gimli.JsonObjects.Resources;
  using Newtonsoft.Json;
  using System;
  using System.Collections;
  using System.ComponentModel;

  /// <summary>
  /// Base class of the typed parameters
  /// </summary>
  [Serializable]
  public abstract class GimliParameter : ValidationBase, IParameter, IDisposable
  {
    #region P/I
    /// <summary>
    /// Only the Value setter writes this field, so every change made through Value goes through
    /// change notification.
    /// </summary>
    private object mValue;

    /// <summary>
    /// 
    /// </summary>
    public abstract Type GetValueType { get; }

    /// <summary>
    /// Get Summary
    /// </summary>
    public abstract Settings.ItemClass GetSummary(object format = null);

    #region static IParameter Generate<T>(string name, object value)
    /// <summary>
    /// Generates instances: GimliParameter<T>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static IParameter Generate<T>(string name, object value)
    {
      // The class comes from T, not from the value, and the value is then unboxed to that class's
      // value type. A mismatched box, such as a long passed with T = GimliParameterInt, throws
      // InvalidCastException. Any T not listed gives null.
      if (value is null)
        return null;
      else if (typeof(T) == typeof(GimliParameterBool))
        return new GimliParameterBool(name, (bool)value);
      else if (typeof(T) == typeof(GimliParameterString))
        return new GimliParameterString(name, (string)value);
      else if (typeof(T) == typeof(GimliParameterInt))
        return new GimliParameterInt(name, (int)value);
      else if (typeof(T) == typeof(GimliParameterDouble))
        return new GimliParameterDouble(name, (double)value);
      else if (typeof(T) == typeof(GimliParameterTimeSpan))
        return new GimliParameterTimeSpan(name, (TimeSpan)value);
      else if (typeof(T) == typeof(GimliParameterWavelength))
        return new GimliParameterWavelength(name, (int)value);
      else
        return null;
    }

    /// <summary>
    /// Generates instances: GimliParameter<T>
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static IParameter Generate(string name, object value)
    {
      // The class comes from the runtime type of value. Other types, such as long or float, give
      // null, and this overload never creates a wavelength parameter.
      if (value is null)
        return null;
      else if (value is string)
        return new GimliParameterString(name, (string)value);
      else if (value is int)
        return new GimliParameterInt(name, (int)value);
      else if (value is double)
        return new GimliParameterDouble(name, (double)value);
      else if (value is bool)
        return new GimliParameterBool(name, (bool)value);
      else if (value is TimeSpan)
        return new GimliParameterTimeSpan(name, (TimeSpan)value);
      else
        return null;
    }

    /// <summary>
    /// Generates instances
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <param name="legalValues"></param>
    /// <returns></returns>
    public static IParameter Generate(string name, object value, ArrayList legalValues)
    {
      // Dispatch works as in the two-argument overload. The object initializer then sets
      // LegalValues after the constructor has run, so for bool the supplied list replaces the
      // default {true, false}, and a null list leaves LegalValues null.
      if (value is null)
        return null;
      else if (value is string)
        return new GimliParameterString(name, (string)value) { LegalValues = legalValues };
      else if (value is int)
        return new GimliParameterInt(name, (int)value) { LegalValues = legalValues };
      else if (value is double)
        return new GimliParameterDouble(name, (double)value) { LegalValues = legalValues };
      else if (value is bool)
        return new GimliParameterBool(name, (bool)value) { LegalValues = legalValues };
      else if (value is TimeSpan)
        return new GimliParameterTimeSpan(name, (TimeSpan)value) { LegalValues = legalValues };
      else
        return null;
    }

    /// <summary>
    /// Generates instances
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static IParameter Generate(string name, object value, double min, double max)
    {
      // Strings are not handled and give null. For int, the cast truncates min and max before the
      // setter sees them: min = 2.9 gives Minimum 2. The five-argument overload passes 2.9 to the
      // int setter instead, which rounds it to 3.
      if (value is null)
        return null;
      else if (value is int)
        return new GimliParameterInt(name, (int)value) { Minimum = (int)min, Maximum = (int)max };
      else if (value is double)
        return new GimliParameterDouble(name, (double)value) { Minimum = min, Maximum = max };
      else if (value is bool)
        return new GimliParameterBool(name, (bool)value) { Minimum = min, Maximum = max };
      else if (value is TimeSpan)
        return new GimliParameterTimeSpan(name, (TimeSpan)value) { Minimum = min, Maximum = max };
      else
        return null;
    }

    /// <summary>
    /// Generates instances
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="step"></param>
    /// <returns></returns>
    public static IParameter Generate(string name, object value, double min, double max, double step)
    {
      // Here int limits go straight to the setters of GimliParameterInt, which convert with
      // Convert.ChangeType. That rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4, and
      // values beyond the int range throw OverflowException.
      if (value is null)
        return null;
      else if (value is int)
        return new GimliParameterInt(name, (int)value) { Minimum = min, Maximum = max, Step = step };
      else if (value is double)
        return new GimliParameterDouble(name, (double)value) { Minimum = min, Maximum = max, Step = step };
      else if (value is bool)
        return new GimliParameterBool(name, (bool)value) { Minimum = min, Maximum = max, Step = step };
      else if (value is TimeSpan)
        return new GimliParameterTimeSpan(name, (TimeSpan)value) { Minimum = min, Maximum = max, Step = step };
      else
        return null;
    }
    #endregion

    /// <summary>
    /// 
    /// </summary>
    protected string mUnits = string.Empty;

    /// <summary>
    /// 
    /// </summary>
    public virtual double Step { get; set; } = 1.0;

    /// <summary>
    /// 
    /// </summary>
    public bool ProtocolEditable { get; set; } = true;

    /// <summary>
    /// Constructor
    /// mainly used by Json.Net
    /// </summary>
    [JsonConstructor]
    public GimliParameter()
    {
      // The Json.Net path sets only the limit flags; IsEnabled stays false and Name stays unset.
      LowerMin = true;
      UpperMax = true;
    }

    /// <summary>
    /// 
    /// </summary>
    internal GimliParameter(string name)
    {
      // Unlike the parameterless constructor, this one enables the parameter. IsUsed stays false,
      // so IsValid reports true until IsUsed is set, for example by SetToUsed(true).
      LowerMin = true;
      UpperMax = true;
      IsEnabled = true;
      Name = name;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="originalParameter"></param>
    public GimliParameter(GimliParameter originalParameter)
    {
      // With a null original the constructor returns before any assignment, so every member keeps
      // its default, including LowerMin and UpperMax at false.
      if (originalParameter is null) return;
      this.LowerMin = true;
      this.UpperMax = true;
      this.Units = originalParameter.Units;
      this.Name = originalParameter.Name;
      this.Value = originalParameter.Value;
      this.Minimum = originalParameter.Minimum;
      this.Maximum = originalParameter.Maximum;
      this.Step = originalParameter.Step;
      this.ProtocolEditable = originalParameter.ProtocolEditable;
      this.ReadOnly = originalParameter.ReadOnly;
      this.Hidden = originalParameter.Hidden;
      this.AffectOthers = originalParameter.AffectOthers;
      // ValidationBase
      this.mIsValid = originalParameter.mIsValid;
      this.IsUsed = originalParameter.IsUsed;
      // The list is shared by reference, not copied: adding to the LegalValues of the copy also
      // changes the original's list.
      this.LegalValues = originalParameter.LegalValues;
      this.mErrorMessage = originalParameter.mErrorMessage;
      // IHaveSummary
      this.IsDisplayedInSummary = originalParameter.IsDisplayedInSummary;
      // IHaveDescription
      this.Description = originalParameter.Description;
      // IHaveModifiedFlag
      this.IsModified = originalParameter.IsModified;
      // IECParameter
      this.IsEnabled = originalParameter.IsEnabled;

      // Children are rebuilt only when present and non-empty; an empty array in the original
      // leaves Children null in the copy.
      if (originalParameter.Children != null &&
          originalParameter.Children.Length != 0)
      {
        this.Children =
          new GimliParameter[originalParameter.Children.Length];
        for (int index = 0;
             index < originalParameter.Children.Length;
             index++)
        {
          // Each slot is filled by the copy constructor of the matching class. A
          // GimliParameterWavelength child passes the GimliParameterInt test and is rebuilt as a
          // plain GimliParameterInt. A null child, or a child of a class not listed here such as
          // GimliParameterLegalDouble, leaves its slot null.
          if (originalParameter.Children[index] is GimliParameterBool)
          {
            this.Children[index] =
              new GimliParameterBool(originalParameter.Children[index]
                                       as GimliParameterBool);
          }
          if (originalParameter.Children[index] is GimliParameterInt)
          {
            this.Children[index] =
              new GimliParameterInt(originalParameter.Children[index]
                                      as GimliParameterInt);
          }
          if (originalParameter.Children[index] is GimliParameterString)
          {
            this.Children[index] =
              new GimliParameterString(originalParameter.Children[index]
                                         as GimliParameterString);
          }
          if (originalParameter.Children[index] is GimliParameterTimeSpan)
          {
            this.Children[index] =
              new GimliParameterTimeSpan(originalParameter.Children[index]
                                           as GimliParameterTimeSpan);
          }
          if (originalParameter.Children[index] is GimliParameterDouble)
          {
            this.Children[index] =
              new GimliParameterDouble(originalParameter.Children[index]
                                         as GimliParameterDouble);
          }
        }
      }
    }

    /// <summary>
    /// Child parameters for condition checking
    /// </summary>
    public GimliParameter[] Children { get; set; }

    /// <summary>
    /// The value of the parameter.  Stored as an object so
    /// that it can be used with any object type.  If value
    /// checking  is required, TryParse must be used.
    /// </summary>
    public object Value
    {
      get => mValue;
      set
      {
        // The event args are built before mValue is overwritten so that they can hold the old
        // value. The handler runs afterwards, so a handler reading Value sees the new one.
        GimliValueChangedEvent changedEventArgs = null;
        // Because both operands are typed object, != compares references. A freshly boxed 5
        // replacing a stored 5 still counts as a change, while assigning the same string instance
        // does not.
        if (mValue != value) changedEventArgs = new GimliValueChangedEvent(mValue, value);
        mValue = value;
        if (changedEventArgs != null) ValueChangedEventHandler?.Invoke(this, changedEventArgs);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public virtual double Minimum { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public virtual double Maximum { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public bool ReadOnly { get; set; } = false;

    /// <summary>
    /// 
    /// </summary>
    public bool Hidden { get; set; } = false;

    /// <summary>
    /// 
    /// </summary>
    public bool AffectOthers { get; set; } = false;

    /// <summary>
    /// 
    /// </summary>
    public virtual bool LowerMin
    {
      // This is read-only and assigned only in the constructors, and those assignments write the
      // base backing field, not the getters that derived classes override. The bool and string
      // classes keep it, so both flags are true there and IsValid then rests on IsLegalValue
      // alone.
      get;
    }

    /// <summary>
    /// 
    /// </summary>
    public virtual bool UpperMax
    {
      // IsValid reads UpperMax first and skips LowerMin when UpperMax is already true, so only one
      // limit message is added.
      get;
    }
    #endregion

    #region ValidationBase

    /// <summary>
    /// 
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // ErrorMessage is cleared on each read, so messages from earlier checks never pile up.
        ErrorMessage.Clear();
        // Set as valid if not Used; or Enabled; or is Hidden
        if (!IsUsed || !IsEnabled || Hidden)
        {
          // Unused, disabled or hidden parameters pass without any check and leave ErrorMessage
          // empty.
          return true;
        }
        // The overridden flags return true on a breach and add a message as they do. Take a double
        // with Minimum 0 and Maximum 10. Value 12 makes UpperMax true, LowerMin is skipped, and
        // the result depends on IsLegalValue, which is false when there is no list. Value 5 passes
        // both limits, and IsLegalValue is never read.
        bool limitsOk = !(UpperMax || LowerMin) || IsLegalValue;
        // When LegalValues accepts the value, any limit messages already added are discarded.
        if (limitsOk)
          ErrorMessage.Clear();
        return limitsOk;
      }
    }

    /// <summary>
    /// Check if the parameter value 
    /// is within the legal values set.
    /// </summary>
    protected virtual bool IsLegalValue
    {
      get
      {
        // With no list, Contains is not called and ?? turns the null into false, so a parameter
        // without LegalValues is never legal here.
        bool isLegal = LegalValues?.Contains(GetTypedValueOrObject()) ?? false;
        // A message is added only when a non-empty list rejects the value and no earlier check has
        // written one. For a null list, LegalValues?.Count > 0 evaluates to false.
        if (!isLegal  && LegalValues?.Count > 0 && ErrorMessage.Count == 0)
          ErrorMessage.Add(string.Format("{0}: {1}", GetResource.GetString(Name), GetResource.GetString("NotInLegalValues")));
        return isLegal;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    protected virtual object GetTypedValueOrObject()
    {
      // This is the object handed to ArrayList.Contains, which matches by Equals, so a boxed int 5
      // does not match a double 5.0 in the list. Overrides can convert the value to the list's
      // element type first.
      return Value;
    }

    /// <summary>
    /// A list of legal values.  If a list is available,
    /// the min and max are not used.
    /// </summary>
    public ArrayList LegalValues { get; set; }
    #endregion ValidationBase

    #region IParameter implementation
    /// <summary>
    /// 
    /// </summary>
    public bool IsUsed { get; set; } = false;

    /// <summary>
    /// 
    /// </summary>
    public bool IsEnabled { get; set; } = false;

    /// <summary>
    /// The value of a parameter is the units
    /// </summary>
    public string Units
    {
      get
      {
        return mUnits;
      }
      set
      {
        mUnits = value;
      }
    }
    #endregion IParameter implementation

    #region ValueChangedEvent
    /// <summary>
    /// 
    /// </summary>
    public event EventHandler<GimliValueChangedEvent> ValueChangedEventHandler;
    #endregion ValueChangedEvent

    #region IDisposable Support

    /// <summary>
    /// Disposes the object.
    /// </summary>
    public void Dispose()
    {
    }
    #endregion

    #region To...

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public int ToInt()
    {
      // Convert returns 0 both for a real 0 and when no converter applies, so a 0 result retries
      // by parsing the text. A string "12" gets 0 from Convert and then 12 from int.TryParse, and
      // a failed parse leaves 0. Value must not be null, because both Convert and ToString
      // dereference it.
      int value = Convert<int>();
      if (Math.Abs(value) == 0)
        int.TryParse(Value.ToString(), out value);
      return value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public long ToLong()
    {
      // Uses the same zero-then-parse fallback as ToInt, with long.
      long value = Convert<long>();
      if (Math.Abs(value) == 0)
        long.TryParse(Value.ToString(), out value);
      return value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public double ToDouble()
    {
      double value = Convert<double>();
      // Any magnitude at or below double.Epsilon counts as zero and triggers double.TryParse,
      // which follows the current culture, so "1,5" and "1.5" parse differently depending on the
      // locale.
      if (Math.Abs(value) <= double.Epsilon)
        double.TryParse(Value.ToString(), out value);
      return value;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public TimeSpan ToTimeSpan()
    {
      // There is no parse fallback: a string Value such as "00:01:00" yields TimeSpan.Zero,
      // because the converter for strings only produces strings.
      return Convert<TimeSpan>();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public bool ToBool()
    {
      // There is no parse fallback here either: a string Value "true" yields false.
      return Convert<bool>();
    }

    /// <summary>
    /// Returns Value unchanged when its runtime type is exactly T. Otherwise it asks the converter
    /// registered for the type of Value whether it can produce T, and if not it returns default(T):
    /// 0, false or TimeSpan.Zero.
    /// </summary>
    private T Convert<T>()
    {
      // Value.GetType() throws NullReferenceException when Value is null.
      if (typeof(T) == Value.GetType()) return (T)Value;

      TypeConverter converter = TypeDescriptor.GetConverter(Value.GetType());
      if (converter.CanConvertTo(typeof(T)))
        return (T)converter.ConvertTo(Value, typeof(T));

      return default(T);
    }

    /// <summary>
    /// Some parameters are enabled -> IsEnabled=true,
    /// but not used.  The sets the enabled and usage flags.
    /// yesNo = true => IsEnabled=true, IsUsed = true, Hidden = false
    /// yesNo = false => IsEnabled=false, IsUsed=false.  Hidden = true
    /// </summary>
    /// <param name="yesNo"></param>
    public void SetToUsed(bool yesNo)
    {
      // Passing true makes IsValid run its checks and lets GetSummary report the parameter.
      // Passing false makes IsValid return true at once and GetSummary return null.
      if (yesNo)
      {
        IsUsed = true;
        IsEnabled = true;
        Hidden = false;
        IsDisplayedInSummary = true;
      }
      else
      {
        IsUsed = false;
        IsEnabled = false;
        Hidden = true;
        IsDisplayedInSummary = false;
      }
    }
    #endregion
  }
}
