using System;
using System.Collections.Generic;
using System.Xml;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Parameter object to specify a double time value (period in time, such as 15 minutes, ~4 days, etc.).
    /// Incorporates conversions into other time units.
    /// </summary>
    public class TimePeriodParameter : ValueParameter<double>
    {
        /// <summary>
        /// The current time unit selected for this parameter.
        /// </summary>
        private TimePeriodUnit _unit;

        /// <summary>
        /// The parameter value converted to the selected unit.
        /// </summary>
        private double _valueWithUnits;

        /// <summary>
        /// <para>Create is a factory method that creates a TimePeriodParameter, initializing the parameter to the default value in milliseconds.</para>
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        /// <param name="defaultValue">The default value for the parameter, in seconds.</param>
        public static TimePeriodParameter Create(
            ParameterSuite container,
            string id,
            string displayName,
            string description,
            double defaultValue)
        {
            // This overload sets no limiter and no set-value action and enables all four listed
            // facets.
            return new TimePeriodParameter(container, id, displayName, description, (Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable), defaultValue, null, null);
        }

        /// <summary>
        /// <para>Create is a factory method that creates a TimePeriodParameter, initializing the parameter to the default value and
        /// overriding the limiter post processing value setter method with a function that also ensures that the parameter stays within its limits.</para>
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        /// <param name="defaultValue">The default value for the parameter, in seconds.</param>
        /// <param name="facets">Facets to use, like modifiable.</param>
        /// <param name="setValueAction">When set, this action is performed instead of changing the parameter value.
        /// This is useful for parameters that use other parameter values deep in their class hierarchy.
        /// Using the supplied function, intermediate parameter values can be made available for
        /// modification without them contributing to the final value of the parameter.</param>
        /// <param name="limiter">Parameter limiter interface to determine validity of values, OR null.</param>
        /// <returns>A parameter described by the method's arguments.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static TimePeriodParameter Create(
            ParameterSuite container,
            string id,
            string displayName,
            string description,
            Facets facets,
            double defaultValue,
            IParameterLimit limiter,
            Action<ValueParameter<double>> setValueAction)
        {
            return new TimePeriodParameter(container, id, displayName, description, facets, defaultValue, limiter, setValueAction);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimePeriodParameter" /> class.
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        /// <param name="facets">Facets to use, like modifiable.</param>
        /// <param name="defaultValue">The default value for the parameter.</param>
        /// <param name="limiter">Parameter limiter interface to determine validity of values, OR null.</param>
        /// <param name="setValueAction">When set, this action is performed instead of changing the parameter value.
        /// This is useful for parameters that use other parameter values deep in their class hierarchy.
        /// Using the supplied function, intermediate parameter values can be made available for
        /// modification without them contributing to the final value of the parameter.</param>
        private TimePeriodParameter(
                ParameterSuite container,
                string id,
                string displayName,
                string description,
                Facets facets,
                double defaultValue,
                IParameterLimit limiter,
                Action<ValueParameter<double>> setValueAction)
            : base(container, id, displayName, description, facets, defaultValue, limiter, setValueAction)
        {
            // The value is always stored in milliseconds; the unit only controls how ValueInUnits
            // shows it.
            Unit = TimePeriodUnit.Milliseconds;
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public TimePeriodUnit Unit
        {
            get
            {
                return _unit;
            }

            set
            {
                if (_unit != value)
                {
                    _unit = value;
                    RaisePropertyChanged("Unit");
                    RaisePropertyChanged("UnitTitle");
                    // Changing the unit only recomputes the displayed number; the stored value
                    // stays the same.
                    _UpdateValueWithUnits(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value with units.
        /// </summary>
        /// <value>The value with units.</value>
        public double ValueInUnits
        {
            get
            {
                return _valueWithUnits;
            }

            set
            {
                // Skipping equal values also avoids a feedback loop, because SetValue ends in
                // FinalizePropertyChange, which recalculates this field.
                if (_valueWithUnits != value)
                {
                    // This needs to go first so _UpdateValueWithUnits doesn't see stale data
                    _valueWithUnits = value;
                    _UpdateValueWithUnits(true);
                }
            }
        }

        /// <summary>
        /// Updates the current time unit value with the unit specified by the Unit property from
        /// the base parameter value.
        /// </summary>
        /// <param name="updateValue">if set to <c>true</c> update the value property from the unit-converted value, else update the unit value from the value property.
        /// </param>
        private void _UpdateValueWithUnits(Boolean updateValue)
        {
            // References the private field.
            var retVal = _valueWithUnits;
            if (updateValue)
            {
                // Converts back to milliseconds by the unit's enum value as the factor; for
                // example, 2 with a factor of 60000 gives 120000.
                SetValue(retVal * (int)_unit);
            }
            else
            {
                // Divides the stored milliseconds by the factor; for example, 90000 with a factor
                // of 60000 shows 1.5.
                _valueWithUnits = GetValue() / (int)_unit;
                RaisePropertyChanged("ValueInUnits");
            }
        }

        /// <inheritdoc/>
        protected override void FinalizePropertyChange(Facets facet)
        {
            base.FinalizePropertyChange(facet);

            if (facet == Facets.Value)
            {
                // Any change to the value, whatever its source, recalculates ValueInUnits so the
                // two do not drift apart.
                _UpdateValueWithUnits(false);
            }
        }

        /// <summary>
        /// Gets a collection of alternate unit titles.
        /// </summary>
        /// <value>The unit titles.</value>
        public ICollection<string> UnitTitles
        {
            get
            {
                var enumValues = Enum.GetValues(typeof(TimePeriodUnit));
                var titles = new System.Collections.ObjectModel.Collection<string>();

                foreach (var value in enumValues)
                {
                    // Follows the enum's declared order; an enum member with no title in
                    // _TitleFromUnit makes this getter throw.
                    titles.Add(_TitleFromUnit((TimePeriodUnit)value));
                }

                return titles;
            }
        }

        /// <summary>
        /// Gets or sets the title of the unit.
        /// </summary>
        /// <value>The title of the unit.</value>
        public string UnitTitle
        {
            get
            {
                return _TitleFromUnit(_unit);
            }

            set
            {
                // The title must match the current localized resource text exactly; any other text
                // throws NotSupportedException.
                Unit = _UnitFromTitle(value);
            }
        }

        /// <summary>
        /// Returns the title of the specified time unit.
        /// </summary>
        /// <param name="unit">The unit whose title is being asked for.</param>
        /// <returns>The title of unit <paramref name="unit"/>.</returns>
        private string _TitleFromUnit(TimePeriodUnit unit)
        {
            switch (unit)
            {
                default:
                    throw new NotSupportedException("Called with unknown enumeration value");

                case TimePeriodUnit.Milliseconds:
                    return UserStrings.TimeUnitMilliseconds;

                case TimePeriodUnit.Seconds:
                    return UserStrings.TimeUnitSeconds;

                case TimePeriodUnit.Minutes:
                    return UserStrings.TimeUnitMinutes;

                case TimePeriodUnit.Hours:
                    return UserStrings.TimeUnitHours;
            }
        }

        /// <summary>
        /// Returns the time unit for the specified time unit string.
        /// </summary>
        /// <param name="title">The title of the unit to look up.</param>
        /// <returns>The time unit whose title is <paramref name="title"/>.</returns>
        private TimePeriodUnit _UnitFromTitle(string title)
        {
            if (title == UserStrings.TimeUnitMilliseconds)
            {
                return TimePeriodUnit.Milliseconds;
            }

            if (title == UserStrings.TimeUnitSeconds)
            {
                return TimePeriodUnit.Seconds;
            }

            if (title == UserStrings.TimeUnitMinutes)
            {
                return TimePeriodUnit.Minutes;
            }

            if (title == UserStrings.TimeUnitHours)
            {
                return TimePeriodUnit.Hours;
            }

            throw new NotSupportedException("Called with unknown enumeration value");
        }

        #region Serialization

        /// <inheritdoc/>
        protected override void AddExtraAttributesToXmlOverride(XmlWriter xmlWriter)
        {
            // Serialize the display unit
        xmlWriter.WriteAttributeString("DisplayUnit", Enum.GetName(typeof(TimePeriodUnit), Unit));

            // Allow the parent class to do its thing here.
            base.AddExtraAttributesToXmlOverride(xmlWriter);
        }

        /// <inheritdoc/>
        protected override void ReadExtraAttributesToXmlOverride(System.Xml.Linq.XElement xmlElement)
        {
            // De-serialize the time unit
            var unitValue = xmlElement.Attribute("DisplayUnit");
            if (unitValue != null)
            {
                // The unit is written by its enum name, so renaming an enum member breaks the
                // loading of files saved earlier; an unknown name throws.
                Unit = (TimePeriodUnit)Enum.Parse(typeof(TimePeriodUnit), unitValue.Value);
            }
        }

        #region IXmlSerializable Functions

        /// <inheritdoc/>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            base.FromXml(xmlElement);
            // The value has been replaced, so the displayed figure is recalculated for the unit
            // just read.
            _UpdateValueWithUnits(false);
        }

        /// <inheritdoc/>
        public override void FromXml(System.Xml.Linq.XElement xmlElement, string newID)
        {
            base.FromXml(xmlElement, newID);
            _UpdateValueWithUnits(false);
        }

        #endregion

        #endregion
    }
}
