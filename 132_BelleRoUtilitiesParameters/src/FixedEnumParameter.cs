namespace BelleRo.Utilities.Parameters
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Xml;
  using System.Xml.Linq;

  using BelleRo.Utilities.BaseTypes;

  using CultureInfo = System.Globalization.CultureInfo;

  /// <summary>
  /// Parameter that has a fixed number of values.
  /// </summary>
  /// <remarks>
  /// Typical users will use the static Create methods to instantiate this type.
  /// </remarks>
  /// <typeparam name="TEnumType">Generic version of the enumeration.
  /// This type is used in most implementation and for assignment and
  /// conversion to avoid unnecessary castings throughout code.</typeparam>
  [Scriptable]
  public class FixedEnumParameter<TEnumType> : ValueParameter<int>, IEnumParameter
      where TEnumType : struct
  {
    /// <summary>
    /// Shortcut for the common case: modifiable, visible and available, with no set-value action
    /// and the enum's own names as labels.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
    public static FixedEnumParameter<TEnumType> Create(
        ParameterSuite container,
        string name,
        string displayName,
        string description,
        int defaultValue)
    {
      return new FixedEnumParameter<TEnumType>(
          container,
          name,
          displayName,
          description,
          Facets.Modifiable | Facets.Visible | Facets.Available,
          defaultValue,
          null,
          null);
    }

    /// <summary>
    /// Like the shortest overload but with caller-chosen facets and a set-value action; labels
    /// default to the enum's own names.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
    public static FixedEnumParameter<TEnumType> Create(
        ParameterSuite container,
        string name,
        string displayName,
        string description,
        Facets facets,
        int defaultValue,
        Action<ValueParameter<int>> setValueAction = null)
    {
      return new FixedEnumParameter<TEnumType>(
          container,
          name,
          displayName,
          description,
          facets,
          defaultValue,
          setValueAction,
          null);
    }

    /// <summary>
    /// Full overload; valueLabels must hold exactly one label per enum member, in declaration
    /// order.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    [SuppressMessage(
        "Microsoft.Design",
        "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
    public static FixedEnumParameter<TEnumType> Create(
        ParameterSuite container,
        string name,
        string displayName,
        string description,
        Facets facets,
        int defaultValue,
        Action<ValueParameter<int>> setValueAction,
        IEnumerable<string> valueLabels)
    {
      return new FixedEnumParameter<TEnumType>(
          container,
          name,
          displayName,
          description,
          facets,
          defaultValue,
          setValueAction,
          valueLabels);
    }

    /// <summary>
    /// The limit comes from the enum type itself, so the stored integer is kept to values the enum
    /// defines.
    /// </summary>
    private FixedEnumParameter(
        ParameterSuite container,
        string name,
        string displayName,
        string description,
        Facets facets,
        int defaultValue,
        Action<ValueParameter<int>> setValueAction,
        IEnumerable<string> valueLabels) :
      base(
          container,
          name,
          displayName,
          description,
          facets,
          defaultValue,
          EnumLimit.CreateLimit(typeof(TEnumType)),
          setValueAction)
    {
      // An empty enum would leave no valid value or index, so it is rejected here.
      if (Enum.GetValues(typeof(TEnumType)).Length == 0)
      {
        throw new ArgumentException(
            "Generic enum type must have at least one element");
      }

      // Without labels, the display names are a copy of the enum names, so the two lists always
      // match in length.
      EnumDisplayNames = valueLabels == null ?
            new List<string>(EnumNames) : new List<string>(valueLabels);

      // Index lookups assume labels and names line up by position, so a count mismatch is refused.
      if (EnumDisplayNames.Count != EnumNames.Count)
      {
        throw new ArgumentException(
            "Enumeration count for the fixed enum parameter " +
            "display names does not match the enum count itself");
      }
    }

    /// <summary>
    /// Notify the UI of a change in value. The UI binds to Index and also to
    /// the EnumValue in order to keep nice.
    /// </summary>
    private void _RaiseEnumerationEventsAfterValueChange()
    {
      this.RaisePropertyChanged("Index");
      this.RaisePropertyChanged(
          new ParameterPropertyChangedEventArgs(
              "EnumValue",
              true));
    }

    /// <summary>
    /// Gets or sets the value. A value that is set is stored in the base
    /// parameter as an integer.
    /// </summary>
    [Scriptable]
    public override object Value
    {
      get
      {
        return base.Value;
      }

      set
      {
        // The unboxing cast only accepts a boxed int or a boxed TEnumType whose underlying type is
        // int; any other boxed type throws InvalidCastException.
        base.Value = (int)value;
      }
    }

    [Scriptable]
    public TEnumType EnumValue
    {
      get
      {
        return GetValueAsEnum();
      }

      set
      {
        this.Value = value;
      }
    }

    public int Index
    {
      get
      {
        // The index comes from the value's name, so an integer that is not a defined member yields
        // -1.
        return this[GetValueAsEnum()];
      }

      set
      {
        // An out-of-range index is ignored silently instead of throwing.
        if (value >= 0 && value < Count)
        {
          // Positions follow Enum.GetValues order, which is sorted by underlying value, while
          // EnumNames follows Enum.GetNames; both use the same ordering, so position N means the
          // same member in each.
          this.Value = Enum.GetValues(typeof(TEnumType))
              .GetValue(value);
        }
      }
    }

    /// <summary>
    /// Allows the UI and others to know how many items are in the table.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
      get
      {
        return Enum.GetValues(typeof(TEnumType)).Length;
      }
    }

    /// <summary>
    /// Retrieves a display string at a particular position.
    /// </summary>
    /// <param name="position">position.</param>
    /// <returns></returns>
    public string this[int position]
    {
      get
      {
        // Returns the code name, not the display label, and null when out of range.
        return position >= 0 && position < EnumNames.Count ?
            EnumNames[position] : null;
      }
    }

    /// <summary>
    /// Retrieves a position associated with the list of display strings.
    /// </summary>
    /// <param name="lookupName">name being looked up.</param>
    /// <returns>-1 if not found.</returns>
    public int this[string lookupName]
    {
      get
      {
        // Code names are searched before labels, so a label equal to another member's code name
        // resolves to that member.
        int position = 0;
        // Look in the Enums first and display afterwards,
        // but they should be the same.
        foreach (string name in EnumNames)
        {
          if (name == lookupName)
          {
            return position;
          }

          ++position;
        }

        position = 0;

        // Look up the friendly display enum names.
        foreach (string name in EnumDisplayNames)
        {
          if (name == lookupName)
          {
            return position;
          }

          ++position;
        }

        return -1;
      }
    }

    /// <summary>
    /// Return the C# enumeration type converted from the base value.
    /// </summary>
    /// <returns></returns>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1024:UsePropertiesWhereAppropriate")]
    public TEnumType GetValueAsEnum()
    {
      return (TEnumType)GetValueAsObject();
    }

    /// <summary>
    /// Yields the enum's string name, given the enum type.
    /// </summary>
    public int this[TEnumType enumValue]
    {
      get
      {
        // The lookup goes by name: for an undefined value ToString yields digits, which match no
        // name, so the result is -1.
        return this[enumValue.ToString()];
      }
    }

    public IList<string> EnumNames
    {
      // A fresh array is built on every read; callers should not rely on changes to it persisting.
      get { return Enum.GetNames(typeof(TEnumType)); }
    }

    public IList<string> EnumDisplayNames { get; private set; }

    protected override void RaisePropertyChanged(Facets facet)
    {
      base.RaisePropertyChanged(facet);

      // Only value changes also raise Index and EnumValue notices, so bindings to either stay
      // current.
      if (facet == Facets.Value)
      {
        this._RaiseEnumerationEventsAfterValueChange();
      }
    }

    /// <summary>
    /// Serialize the parameter to an XmlElement using the specified xmlWriter.
    /// </summary>
    /// <param name="xmlWriter">The XmlWriter used to write this parameter.</param>
    public override void ToXml(XmlWriter xmlWriter)
    {
      if (this.ToXmlPrologue(xmlWriter, "value" + typeof(int)))
      {
        // The name is written as an attribute beside the numeric value, so a file can be read back
        // by name even if the enum's numbers change.
        xmlWriter.WriteAttributeString("EnumValueName", Enum.GetName(typeof(TEnumType), this.EnumValue));

        xmlWriter.WriteValue(
            this.GetValue().
                ToString(CultureInfo.InvariantCulture));
        ParameterBase.ToXmlEpilogue(xmlWriter);
      }
    }

    public override void FromXml(XElement xmlElement)
    {
      this.FromXmlPrologue(xmlElement, "value" + typeof(int));

      XAttribute attribute = xmlElement.Attribute("EnumValueName");
      if (attribute != null)
      {
        try
        {
          // Enum.Parse also accepts numeric strings and comma lists for flags, so a number stored
          // in the attribute still parses.
          object enumValue = Enum.Parse(typeof(TEnumType), attribute.Value);
          // The parsed enum is unboxed to int, which holds only when the enum's underlying type is
          // int.
          this.SetValue((int)enumValue, ParameterBase.SetOptions.None);
        }
        catch (ArgumentException e)// for Enum.Parse
        {
          ComponentManager.ExceptionReporter.
              HandleException(
                  e,
                  ExceptionStatus.NonSpecific);

          // The error is reported first and then raised again as a read failure that carries the
          // parameter ID and enum type.
          throw new ParameterReadFailureException(
              string.Format(
                  CultureInfo.InvariantCulture,
                  "Unrecognized enum value read from xml: {0}.  " +
                  "Parameter ID {1}, enum {2}",
                  attribute.Value,
                  this.ID,
                  typeof(TEnumType)),
              e);
        }
      }
      else
      {
        // Just get the value
        this.ParseParameterValueFromXml(xmlElement);
      }
    }
  }
}
