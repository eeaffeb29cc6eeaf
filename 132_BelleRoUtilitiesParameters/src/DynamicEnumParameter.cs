using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Parameter for enumerations that can be changed at runtime
    /// </summary>
    public class DynamicEnumParameter : ValueParameter<Int32>, IEnumParameter
    {
        /// <summary>
        /// The names of the enumeration members
        /// </summary>
        private readonly List<string> _enumValues;

        /// <summary>
        /// Static creation method
        /// </summary>
        /// <param name="container">The suite the parameter will belong to</param>
        /// <param name="id">Identifier for parameter</param>
        /// <param name="displayName">The displayname of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="enumValues">the enumValues to set</param>
        /// <param name="defaultValue">default value for the parameter</param>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static DynamicEnumParameter Create(ParameterSuite container, string id, string displayName,
                                           string description, ICollection<string> enumValues, int defaultValue)
        {
            // A null list is rejected here, before the constructor's base call uses
            // enumValues.Count.
            if (enumValues == null)
            {
                throw new ArgumentNullException("enumValues", @"The enumValues must have at least one element");
            }
            // This overload gives no Overridable facet and no set-value action.
            return new DynamicEnumParameter(container, id, displayName, description, Facets.Modifiable | Facets.Visible | Facets.Available, enumValues, defaultValue, null);
        }

        /// <summary>
        /// Static creation method
        /// </summary>
        /// <param name="container">The suite the parameter will belong to</param>
        /// <param name="id">Identifier for parameter</param>
        /// <param name="displayName">The displayname of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="facets">The facet of the parameter</param>
        /// <param name="enumValues">the enumValues to set</param>
        /// <param name="defaultValue">default value for the parameter</param>
        /// <param name="setValueAction">The action to occur on setting the value</param>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static DynamicEnumParameter Create(ParameterSuite container, string id, string displayName,
                                           string description, Facets facets, ICollection<string> enumValues, int defaultValue, 
                                           Action<ValueParameter<Int32>> setValueAction)
        {
            if (enumValues == null)
            {
                throw new ArgumentNullException("enumValues", @"The enumValues must have at least one element");
            }
            return new DynamicEnumParameter(container, id, displayName, description, facets, enumValues, defaultValue, setValueAction);
        }

        /// <summary>
        /// These factories are hidden because an enum without names makes no sense; they are
        /// obsolete as errors and throw if they are reached anyway.
        /// </summary>
        [Obsolete("This factory method is non relevant for this type and should not be used", true)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "container")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "id")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "displayName")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "description")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "facets")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "limiter")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "defaultValue")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "setValueAction")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public new static DynamicEnumParameter Create(ParameterSuite container, string id, string displayName,
                                                string description, Facets facets, int defaultValue,
                                                IParameterLimit limiter, Action<ValueParameter<Int32>> setValueAction)
        {
            throw new NotSupportedException(@"This factory method is non relevant for this type and therefor hidden and should not be used");
        }

        [Obsolete("This factory method is non relevant for this type and should not be used", true)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "container")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "id")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "displayName")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "description")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "defaultValue")]
        public new static DynamicEnumParameter Create(ParameterSuite container, string id, string displayName,
                                                      string description, int defaultValue)
        {
            throw new NotSupportedException(@"This factory method is non relevant for this type and therefor hidden and should not be used");
        }
        
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        protected DynamicEnumParameter(ParameterSuite container, string id, string displayName,
                                          string description, Facets facets, ICollection<string> enumValues, int defaultValue, Action<ValueParameter<Int32>> setValueAction)
            : base(container, id, displayName, description, facets, defaultValue, new FixedLimitInt(0, enumValues.Count - 1), setValueAction)
        {
            if (enumValues == null)
            {
                throw new ArgumentNullException("enumValues", @"The enumValues must have at least one element");
            }

            // An empty list would make the limit range 0 to -1, so at least one name is required.
            if (enumValues.Count == 0)
            {
                throw new ArgumentException(@"The enumValues must have at least one element", "enumValues");
            }

            // The names are copied, so later changes to the caller's collection do not affect this
            // parameter.
            _enumValues = new List<string>(enumValues) ;
        }
        /// <summary>
        /// Returns the number of enum members in this parameter
        /// </summary>
        public int Count
        {
            get
            {
                return _enumValues.Count;
            }
        }

        /// <summary>
        /// Getter for an enumeration names
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public string this[int position]
        {
            get
            {
                return _enumValues[position];
            }
        }

        /// <summary>
        /// Gets the index of the specified string
        /// </summary>
        /// <param name="lookupName">The string to look for</param>
        /// <returns>The position of the specified enum, -1 if not found</returns>
        public int this[string lookupName]
        {
            get
            {
                // Names are compared with ordinal equality; the first match wins and -1 is
                // returned if nothing matches.
                return _enumValues.FindIndex(str => lookupName == str);
            }
        }

        public int Index
        {
            get
            {
                return GetValue();
            }
            set
            {
                // An out-of-range index is ignored without an error instead of throwing.
                if (value >= 0 && value < Count)
                {
                    SetValue(value);
                }
            }
        }

        /// <summary>
        /// Returns all names in the enumeration as an IList
        /// </summary>
        public IList<string> EnumNames
        {
            get
            {
                // A copy is returned, so callers cannot change the names.
                return new List<string>(_enumValues);
            }
        }

        /// <summary>
        /// Returns all names in the enumeration as an IList. For enumerations with attributes defining displaynames the content will be different
        /// </summary>
        public IList<string> EnumDisplayNames
        {
            get
            {
                return EnumNames;
            }
        }

        /// <summary>
        /// Direct access to value as a string
        /// </summary>
        /// <returns>String representation of enumeration</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetValueAsString()
        {
            // This throws if the stored index is outside the current name list, for example after
            // SetEnumNames makes the list shorter.
            return _enumValues[GetValue()];
        }

        /// <summary>
        /// Sets value using strings
        /// </summary>
        /// <param name="value">The value to set</param>
        public void SetValue(string value)
        {
            if (!_enumValues.Contains(value))
            {
                throw new ArgumentOutOfRangeException("value", @"The supplied string is not part of this enumeration.");
            }
            // With duplicate names, the first position is used.
            SetValue(_enumValues.FindIndex(str => value == str));
        }

        /// <summary>
        /// Sets the names of the enumeration
        /// </summary>
        /// <param name="enumNames">The new enum names</param>
        public void SetEnumNames(IEnumerable<string> enumNames)
        {
            // The stored index is not changed, so it may now point to a different name or past the
            // end of the list.
            _enumValues.Clear();
            _enumValues.AddRange(enumNames);

            RaisePropertyChanged(@"EnumDisplayNames");
        }

        /// <summary>
        /// Make sure to call all events after changing the enumeration.
        /// </summary>
        private void _RaiseEnumerationEventsAfterValueChange()
        {
            RaisePropertyChanged("Index");
            RaisePropertyChanged(new ParameterPropertyChangedEventArgs("EnumValue", true));
        }

        protected override void RaisePropertyChanged(Facets facet)
        {
            // Base listeners are notified first; a value change then also raises Index and
            // EnumValue.
            base.RaisePropertyChanged(facet);

            if (facet == Facets.Value)
            {
                _RaiseEnumerationEventsAfterValueChange();
            }
        }

        #region Serialization
        public override void ToXml(XmlWriter xmlWriter)
        {
            if (ToXmlPrologue(xmlWriter, "value" + typeof(Int32)))
            {
                // The name is written only when the index is in range; the number is always
                // written as well.
                if (GetValue() >= 0 && GetValue() < _enumValues.Count)
                {
                    var enumValueName = GetValueAsString();
                    xmlWriter.WriteAttributeString("EnumValueName", enumValueName);
                }
                xmlWriter.WriteValue(GetValue().ToString(CultureInfo.InvariantCulture));
                ToXmlEpilogue(xmlWriter);
            }
        }

        public override void FromXml(XElement xmlElement)
        {
            FromXmlPrologue(xmlElement, "value" + typeof(Int32));
            var enumValueName = xmlElement.Attribute("EnumValueName");
            if (enumValueName != null)
            {
                // The stored name takes priority over the number, so the value survives
                // reordering; an unknown name falls back to index 0.
                var ndx = _enumValues.FindIndex(str => enumValueName.Value == str);
                // SetOptions.None is passed here, unlike the plain SetValue calls elsewhere in
                // this class.
                SetValue(ndx == -1 ? 0 : ndx, SetOptions.None);    
            }
            else
            {
                // Without a name attribute, the stored integer is read directly.
                ParseParameterValueFromXml(xmlElement);
            }
        }
        #endregion
    }
}
