using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A device parameter base class.
    /// </summary>
    /// <typeparam name="T">Type of device parameter.</typeparam>
    public abstract class DeviceParameterBase<T> : IDeviceParameter
        where T : IComparable
    {
        /// <summary>
        /// Gets the name of this parameter.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the display name of this parameter.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the description of this parameter.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets whether or not this parameter is for internal use only.
        /// </summary>
        /// <remarks>Subclasses may set to true for parameters that should not be
        /// needed by any client.</remarks>
        public bool IsForInternalUseOnly { get; protected set; }

        /// <summary>
        /// Gets or sets whether this parameter should be refreshed through polling.
        /// </summary>
        public DeviceParameterPollingMode PollingMode { get; internal set; }

        /// <summary>
        /// Gets whether this is a parameter of a special function.
        /// </summary>
        public virtual bool IsFunction
        {
            get
            {
                // Only subclasses that wrap a callable device action override this to return true.
                return false;
            }
        }

        /// <summary>
        /// Runs special function the parameter corresponds to.
        /// </summary>
        public virtual void RunFunction()
        {
            // Callers must check IsFunction first; this base throws for every ordinary parameter.
            throw new NotImplementedException("RunFunction not implemented on this object");
        }

        /// <summary>
        /// Gets or sets the current value of this parameter.
        /// </summary>
        /// <remarks>Value is of correct type, T.</remarks>
        public virtual object Value
        {
            get
            {
                // Subclasses must override Value; the base offers only the typed GetValue and
                // SetValue.
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns value of parameter as object.
        /// </summary>
        /// <returns><see cref="object"/> containing value.</returns>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public object GetValueAsObject()
        {
            // The value is boxed from T; GetValue throws unless a subclass overrides it.
            return GetValue();
        }

        /// <summary>
        /// Sets value of parameter using an object.
        /// </summary>
        /// <param name="newValue"><see cref="object"/> containing value.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if the provided value is incompatible with this parameter.
        /// </exception>
        public void SetValueAsObject(object newValue)
        {
            // A null newValue throws NullReferenceException here, before any type check.
            Type valueType = newValue.GetType();
            Type parameterType = typeof(T);

            // avoid unnecessary reflection for common cases
            if (parameterType == typeof(bool))
            {
                // A bool parameter given a non-bool is ignored without error, unlike the other
                // branches, which convert or throw.
                if (valueType == typeof(bool))
                {
                    SetValue((T)newValue);
                }

                // This return is reached even when nothing was set, so the general
                // ArgumentException is never thrown for bool.
                return;
            }
            else if (parameterType == typeof(int))
            {
                if (valueType == typeof(int))
                {
                    SetValue((T)newValue);
                    return;
                }
                else
                {
                    // The text is parsed with the invariant culture; a value such as 2.5 throws
                    // FormatException, and one past int range throws OverflowException.
                    object convertedObject = int.Parse(
                        newValue.ToString(), CultureInfo.InvariantCulture);
                    SetValue((T)convertedObject);
                    return;
                }
            }
            else if (parameterType == typeof(double))
            {
                if (valueType == typeof(double))
                {
                    SetValue((T)newValue);
                    return;
                }
                else
                {
                    // The invariant culture keeps the decimal point fixed; "1,5" fails here or
                    // parses to a different number.
                    object convertedObject = double.Parse(
                        newValue.ToString(), CultureInfo.InvariantCulture);
                    SetValue((T)convertedObject);
                    return;
                }
            }
            else if (parameterType == typeof(string))
            {
                if (valueType == typeof(string))
                {
                    SetValue((T)newValue);
                    return;
                }
                else
                {
                    // Any object is accepted by way of its ToString result, so this branch never
                    // falls through to the error.
                    object convertedObject = newValue.ToString();
                    SetValue((T)convertedObject);
                    return;
                }
            }
            else if (parameterType == typeof(DeviceIntPtr))
            {
                if (valueType == typeof(IntPtr))
                {
                    // A raw IntPtr is wrapped so the generic cast to T can succeed.
                    object convertedObject = new DeviceIntPtr()
                        { Pointer = (IntPtr)newValue };
                    SetValue((T)convertedObject);
                    return;
                }
                else
                {
                    // A non-IntPtr is read as a decimal 64-bit address; on a 32-bit process,
                    // values past 32 bits make the IntPtr constructor throw.
                    object convertedObject = new DeviceIntPtr()
                        { Pointer = new IntPtr(long.Parse(newValue.ToString(), CultureInfo.InvariantCulture)) };
                    SetValue((T)convertedObject);
                    return;
                }
            }
            else if (parameterType == typeof(Pixels8))
            {
                Pixels8 val = newValue as Pixels8;
                if (val != null)
                {
                    // A Pixels8 that fails the as cast falls through to the general
                    // ArgumentException below.
                    SetValue((T)newValue);
                    return;
                }
            }

            // general case
            string errorMessage = string.Format(
                CultureInfo.InvariantCulture,
                "Expected {0} in ValueAsObject assignment",
                typeof(T));
            // Reached for any T not handled above, and for Pixels8 when newValue is not a Pixels8.
            throw new ArgumentException(errorMessage);
        }

        /// <summary>
        /// Determines whether the current parameter value is within the current limits.
        /// </summary>
        /// <returns>True if the current parameter value is valid.</returns>
        public bool IsValueWithinLimits()
        {
            // A parameter built without a limiter counts every value as valid.
            if (Limiter == null)
            {
                return true;
            }

            // Reads the live device value, which, per the SetValue remarks, may fall outside the
            // application limits.
            return Limiter.IsValid(GetValue());
        }

        /// <summary>
        /// Sets the current parameter value to its default value.
        /// </summary>
        public void ResetToDefault()
        {
            // Always throws for now; callers must not rely on a default-reset path.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets parameter limits.
        /// </summary>
        public IParameterLimit Limiter { get; private set; }

        /// <summary>
        /// Gets or sets the current parameter value.
        /// </summary>
        /// <remarks>One of our guidelines in adapters is that an adapter should not
        /// do automatic limiting of values (e.g. in camera Exposure parameter).
        /// Adapter shous throw an exception if device doesn't allow a particular value.
        /// As a result, when we get values coming from a device (e.g., during
        /// polling), the values may not be within application-defined limits.
        /// For example, a certain camera mode may reduce the maximum allowable
        /// exposure time for that camera.</remarks>
        /// <param name="value">Value to set parameter to.</param>
        public virtual void SetValue(T value)
        {
            // Subclasses must override this; the base has no storage of its own.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns parameter value.
        /// </summary>
        /// <returns>Parameter value.</returns>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1024:UsePropertiesWhereAppropriate")]
        public virtual T GetValue()
        {
            // Subclasses must override this; ToXml calls it whenever the parameter is available.
            throw new NotImplementedException();
        }
        
        /// <inheritdoc/>
        public abstract bool GetIsModifiable();

        /// <inheritdoc/>
        public abstract bool GetIsVisible();

        /// <inheritdoc/>
        public abstract bool GetIsAvailable();

        /// <summary>PropertyChanged event.</summary>
        public event EventHandler<ValuePropertyChangedEventArgs> ValuePropertyChanged;

        /// <summary>
        /// Initializes an instance of <see cref="DeviceParameterBase{T}"/>.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="displayName">Parameter display name.</param>
        /// <param name="description">Parameter description.</param>
        /// <param name="pollingMode">
        /// Determines whether the device parameter is polled and, if so, how often.
        /// </param>
        protected DeviceParameterBase(
            string name,
            string displayName,
            string description,
            DeviceParameterPollingMode pollingMode)
        {
            // All three strings must be non-null because ToXml writes them as attributes; empty
            // strings are accepted.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            Name = name;
            DisplayName = displayName;
            Description = description;
            PollingMode = pollingMode;
        }

        /// <summary>
        /// Initializes an instance of <see cref="DeviceParameterBase{T}"/>.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="displayName">Parameter display name.</param>
        /// <param name="description">Parameter description.</param>
        /// <param name="pollingMode">
        /// Determines whether the device parameter is polled and, if so, how often.
        /// </param>
        /// <param name="limiter">Parameter limiter.</param>
        protected DeviceParameterBase(
            string name,
            string displayName,
            string description,
            DeviceParameterPollingMode pollingMode,
            IParameterLimit limiter)
        : this(name, displayName, description, pollingMode)
        {
            // A null limiter is allowed and means no limits; see IsValueWithinLimits.
            Limiter = limiter;
        }

        /// <summary>
        /// Write contents of parameter to consumer-provided
        /// <see cref="XmlWriter"/> instance.
        /// </summary>
        /// <param name="xmlWriter">
        /// Consumer-provided <see cref="XmlWriter"/> instance.
        /// </param>
        public void ToXml(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("parameterItem");
            xmlWriter.WriteAttributeString("name", Name);
            xmlWriter.WriteAttributeString("displayName", DisplayName);
            xmlWriter.WriteAttributeString("description", Description);
            xmlWriter.WriteAttributeString("itemType", "parameter");
            xmlWriter.WriteAttributeString("valueType", typeof(T).ToString());
            // XmlConvert writes lowercase "true" or "false", not the culture-dependent
            // Boolean.ToString form.
            xmlWriter.WriteAttributeString("Modifiable", XmlConvert.ToString(GetIsModifiable()));
            xmlWriter.WriteAttributeString("Visible", XmlConvert.ToString(GetIsVisible()));
            xmlWriter.WriteAttributeString("Available", XmlConvert.ToString(GetIsAvailable()));
            // Element text is written only when available, since reading an unavailable parameter
            // from the device may fail.
            if (GetIsAvailable())
            {
                // A null value from GetValue, such as a null string, throws here.
                xmlWriter.WriteValue(GetValue().ToString());
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
