namespace BelleRo.Utilities.Parameters
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using BaseTypes;
    using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

    /// <summary>
    /// A container for a value, so we can share a single value among multiple GUI controls instead of copying.
    /// </summary>
    /// <typeparam name="T">The type of the contained value.</typeparam>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", 
        Justification = "Reviewed. Suppression is OK here.")]
    public class ValueParameter<T> : ValueParameter, IDataErrorInfo
        where T : IComparable
    {
        private readonly T _defaultValue;
        private T _value;
        private string _lastError;
        private bool _overrideModifiableState;
        private readonly IParameterLimit _limiter;

        #region IDataErrorInfo interface Members

        /// <summary>
        /// Always null. Only the per-property indexer reports errors.
        /// </summary>
        public string Error
        {
            get 
            {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        string IDataErrorInfo.this[string name]
        {
            get
            {
                string innerError = null;
                // Only the "Value" property is validated. Every other name reports no error.
                if (name == "Value")
                {
                    innerError = _GetValidationErrorText();
                    // A change in the error raises a Description change, because Description shows
                    // the error in place of the normal text.
                    if (innerError != _lastError)
                    { 
                        RaisePropertyChanged("Description"); 
                    }
                    _lastError = innerError;
                }
                return innerError;
            }
        }

        private string _GetValidationErrorText()
        {
            IParameterLimitWithError limiter = Limiter as IParameterLimitWithError;
            if (limiter != null)
            {
                // Validation only runs for string values, so non-string parameters never report
                // errors here even with an error-capable limiter.
                string comparable = Value as string;
                if (comparable != null)
                {
                    string error = limiter.GetValidationError(comparable);
                    return error;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Gets numeric data that includes validation messages or falls back to the
        /// description of the parameter if no validation error is current.
        /// </summary>
        public override string Description
        {
            get 
            {
                // This goes through the limiter, so merely reading Description may make a
                // StringValueLimiter broadcast on its sibling.
                string error = _GetValidationErrorText();
                return error ?? base.Description;
            }
        }

        #endregion #region IDataErrorInfo interface Members

        #region Creation and Support

        /// <summary>
        /// Creates a new valueParameter and adds to list for use on check-and-reject signals.
        /// </summary>
        /// <param name="container">The client's containing object.</param>
        /// <param name="id">The unique ID.</param>
        /// <param name="defaultValue">The default value of the parameter when first created.</param>
        /// <returns>The new value parameter or exception thrown if a parameter with the desired ID already exists.</returns>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static ValueParameter<T> Create(ParameterSuite container, string id, string displayName, string description, T defaultValue)
        {
            return new ValueParameter<T>(
                    container,
                    id,
                    displayName,
                    description,
                    Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable, 
                    defaultValue,
                    null,
                    null);
        }

        /// <summary>
        /// Creates a new parameter after checking the caller has provided permission (check-and-reject) rather than just registering
        /// the attempt to create it (check-and-register).
        /// </summary>
        /// <param name="container">The containing parameter collection.</param>
        /// <param name="id">The unique identifier.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="description">The description text.</param>
        /// <param name="facets">Initialized facets.</param>
        /// <param name="defaultValue">The default for the value.</param>
        /// <param name="limiter"> An optional value limiter.</param>
        /// <param name="setValueAction">An optional action to execute when the value changes.</param>
        /// <returns>The new parameter</returns>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static ValueParameter<T> Create(
            ParameterSuite container,
            string id, 
            string displayName, 
            string description, 
            Facets facets,
            T defaultValue,
            IParameterLimit limiter = null,
            Action<ValueParameter<T>> setValueAction = null)
        {
            return new ValueParameter<T>(
                container, 
                id, 
                displayName, 
                description, 
                facets, 
                defaultValue,
                limiter,
                setValueAction);
        }

        protected ValueParameter(
            ParameterSuite container, 
            string id, 
            string displayName, 
            string description, 
            Facets facets, 
            T defaultValue,
            IParameterLimit limiter,
            Action<ValueParameter<T>> setValueAction )
        : base(container, id, displayName, description, facets)
        {
            _limiter = limiter;
            // Only the default is passed through the limiter, so an out-of-range default is
            // clamped. StrongTieChild is read while the object is still being constructed.
            _defaultValue = _LimitValue(defaultValue);
            // Starts at the limited default, so the value and the default agree at creation. Later
            // SetValue calls do not apply _LimitValue.
            _value = _defaultValue;
            SetValueAction = setValueAction;
        }

        #endregion

        /// <summary>
        /// A parameterless constructor with no container, a fresh GUID as the ID, and no limiter.
        /// _value stays default(T) and no default value is set.
        /// </summary>
        public ValueParameter() : base(null, Guid.NewGuid().ToString(), string.Empty, string.Empty ) {}

        #region Properties & Methods

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual T GetValue()
        {
            return _value;
        }
        
        [Scriptable]
        public override object Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                SetValueAsObject(value);
            }
        }

        /// <summary>
        /// Type-wrapped generic function to update a typed ValueParameter.
        /// </summary>
        /// <typeparam name="TValueType">The sub-type of the ValueParameter</typeparam>
        /// <param name="parameterBase">The ParameterBase to update</param>
        /// <param name="value">The value to update the ValueBase to.</param>
        private static void _UpdateValue<TValueType>(ParameterBase parameterBase, TValueType value) where TValueType : IComparable
        {
            var parameter = parameterBase as ValueParameter<TValueType>;
            if ( parameter != null )
            {
                // The names look inverted, but they are consistent. While ProtectedForceSetValue
                // has the flag set, RespectNotModifiable is passed and the modifiable check is
                // skipped. Otherwise RespectModifiable is passed and the check is enforced.
                parameter.SetValue(value, parameter._overrideModifiableState ? SetOptions.RespectNotModifiable : SetOptions.RespectModifiable);
            }
        }

        /// <summary>
        /// Sets the value of the implementation only if it has been changed.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public virtual void SetValue(T newValue)
        {
            try
            {
                // The set runs through AppContext.Invoke. Failures arrive wrapped in
                // ContextInvocationException.
                AppContext.Invoke(
                    new Action<T>(ProtectedSetValue),
                    newValue);
            }
            catch (ContextInvocationException exception)
            {
                ComponentManager.ExceptionReporter.HandleException(exception, ExceptionStatus.Error);
                // This reads exception.InnerException.Message, so it relies on Invoke always
                // setting an inner exception.
                throw new TransactionFailedException("SetValue failed (" + ID + "). Details:" + exception.InnerException.Message, exception);
            }
        }

        /// <summary>
        /// Sets the value of the implementation with no regard to whether it's modifiable (only used internally).
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public virtual void ForceSetValue(T newValue)
        {
            try
            {
                AppContext.Invoke(
                    new Action<T>(ProtectedForceSetValue),
                    newValue);
            }
            catch (ContextInvocationException exception)
            {
                ComponentManager.ExceptionReporter.HandleException(exception, ExceptionStatus.Error);
                throw new TransactionFailedException("SetValue failed. Details:" + exception.InnerException.Message, exception);
            }
        }

        protected void ProtectedForceSetValue(T newValue)
        {
            try
            {
                // This sets a global property that a setValue call reads
                // to know whether to overule the modifiable flag. This lets us
                // overule the modifiable flag during complex transactions but
                // disallows casual requests to change an unmodifiable parameter.
                _overrideModifiableState = true;
                ProtectedSetValue(newValue);
            }
            finally
            {
                // Cleared in finally so that a failed forced set cannot leave the override active
                // for later plain sets.
                _overrideModifiableState = false;
            }
        }

        /// <summary>
        /// Protected implementation-layer setValue to change the contents of this object.
        /// This is the core of SetValue and ForceSetValue.
        /// </summary>
        /// <param name="newValue">The new value</param>
        protected void ProtectedSetValue(T newValue)
        {
            // Captured before the lock, so the change event compares against the value from before
            // this whole transaction, including updates made through strong ties.
            var oldValue = _value;           
            try
            {
                LockPrologue();
                // The visit list stops re-entry when strong ties form a cycle, so each parameter
                // is updated at most once per transaction.
                if (!VisitList.HasBeenVisited(this, Facets.Value))
                {
                    _UpdateValue(this, newValue);

                    // Strong ties receive the value actually stored here. If the modifiable check
                    // rejected the set, they receive the old value.
                    ForEachStrongTie(GetValue(), _UpdateValue);
                    ForEachStrongTie(GetValueAsObject() as IComparable, (parameter, val) =>
                        {
                            parameter.InternalUpdateWeakTies(Facets.Value);
                        } );
                }
            }
            finally 
            {
                // The epilogue always runs, even when the update throws, so the lock is released.
                LockEpilogue();
            }

            // The event fires after the lock is released and only if the stored value differs.
            // Setting the same value raises nothing.
            bool doCallback = !Equals(_value, oldValue);
            if ( doCallback )
            {
                RaiseValuePropertyChanged(new ValuePropertyChangedEventArgs(ID,oldValue, _value));
            }
        }

        /// <summary>
        /// Provides a programmatic interface to the non-generic code when we are doing a blind update
        /// using Value.
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="flags"></param>
        internal void SetValue(T newValue, SetOptions flags)
        {
            // don't reset visited or update weak ties since this is always called by
            // other functions that handle this already.
            if (!VisitList.HasBeenVisited(this, Facets.Value))
            {
                // A blocked set throws rather than being silently ignored. Being not Available
                // also blocks it.
                if ((flags & SetOptions.RespectModifiable) == SetOptions.RespectModifiable)
                {
                    if (!GetIsModifiable() || !GetIsAvailable())
                    {
                        // We capture some state as text in the exception just in case the user logs
                        // the exception in the client area and the parameter has been injected into the
                        // range of another parameter so there would be no easy way to find out what the
                        // problem is.
                        throw new TransactionFailedException(
                                    DisplayName + ": ValueParameter " + DisplayName + " is not Modifiable or not Available" +
                                    "\nModifiable State: " + GetIsModifiable() +
                                    "\nRespect Modifiable Flag:" + SetOptions.RespectModifiable + ". Explanation:\n" +
                                    ModifiableExplanation);
                    }
                }
                // When RespectModifiable is not requested, the set always goes ahead. Otherwise
                // this second check is redundant, because the throw above has already handled the
                // unmodifiable case.
                if (((flags & SetOptions.RespectModifiable) != SetOptions.RespectModifiable) || GetIsModifiable())
                {
                    // Only set if new. Equals should find CompareTo for things like T = int.
                    bool unchanged = Equals(_value, newValue);
                    // With SetOptions.None, used by XML loading and CopyValuesFrom, the parameter
                    // is not recorded as visited, so it can be set again within the same
                    // transaction.
                    if (flags != SetOptions.None)
                    {
                        VisitList.AddToVisitList(this, Facets.Value, !unchanged);
                    }
                    if (!unchanged)
                    {
                        _value = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the action executed when the value changes.
        /// </summary>
        public Action<ValueParameter<T>> SetValueAction { get; set; }

        /// <summary>
        /// Executes the set value action.(propogates set value to user defined 
        /// methods and triggers an event)
        /// </summary>
        /// <param name="facet">Facet type specifies value</param>
        protected override void FinalizePropertyChange(Facets facet)
        {
            // If a pre-flight callback is attached, execute it and only execute, however many times
            // it's called under a lock.
            if (facet == Facets.Value && SetValueAction != null)
            {
                // IsActionExecuting is static, so it blocks nested actions across every parameter
                // of every T, not just this one.
                if (!IsActionExecuting)
                {
                    IsActionExecuting = true;
                    try
                    {
                        SetValueAction(this);
                    }
                    catch (Exception e)
                    {
                        ComponentManager.ExceptionReporter.HandleException(e, ExceptionStatus.WarnOnly);
                        throw;
                    }
                    finally
                    {
                        IsActionExecuting = false;
                    }
                }
                else
                {
                    // The flag is cleared before throwing. The outer action's finally would clear
                    // it anyway.
                    IsActionExecuting = false;
                    throw new ParameterSuiteFailureException("ValueParameter action called recursively");
                }
            }
            // The base is called after the action runs. If the action throws, the base is skipped.
            base.FinalizePropertyChange(facet);
        }

        /// <summary>
        /// Provides a default behavior for the broadcast of facets messages.
        /// </summary>
        /// <param name="facet">The facet to use in the broadcast</param>
        protected override void RaisePropertyChanged(Facets facet)
        {
            if (facet == Facets.Value)
            {
                RaisePropertyChanged("Value");
            }
            else
            {
                base.RaisePropertyChanged(facet);
            }
        }

        /// <summary>
        /// Send a notification of all possible parameter attribute changes. All the client
        /// has to do is re-query the settings or read the new value directly.
        /// It would be messy to include new and old values and really shouldn't
        /// be necessary anyway. Some change events come asynchronously
        /// after the value property is read, so spoon feeding the value is
        /// far less efficient than just nothing whether the value has changed
        /// or not.
        /// </summary>
        public override void BroadcastAllChangeNotifications()
        {
            if (SetValueAction != null)
            {
                // The action runs here without the recursion guard, so an action that triggers a
                // broadcast can run again.
                SetValueAction(this);
            }
            RaisePropertyChanged(Facets.Value);
            // The old value is passed as null, because a broadcast does not know what changed.
            RaiseValuePropertyChanged(new ValuePropertyChangedEventArgs(ID,null,_value));
            base.BroadcastAllChangeNotifications();
        }

        #endregion

        #region Value Access (untyped version)

        /// <summary>
        /// Read data as Object.
        /// </summary>
        /// <returns>The parameter value as an object.</returns>
        public override object GetValueAsObject()
        {
            return GetValue();
        }

        /// <summary>
        /// Assign data as an object.
        /// </summary>
        /// <param name="newValue">The object to assign as a value.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", 
            MessageId = "System.Convert.ToDouble(System.Object)", 
            Justification = "We know we cast int to double here")]
        public override void SetValueAsObject(object newValue)
        {
            if (newValue == null)
            {
                // Only a string parameter accepts null. For value types T a null is rejected.
                var stringParameter = this as ValueParameter<string>;
                if (stringParameter != null)
                {
                    stringParameter.SetValue(null);
                    return;
                }
                throw new ArgumentNullException("newValue");
            }

            Type valueType = newValue.GetType();
            // An exact type match is required. For example, a long for a ValueParameter<int> is
            // rejected rather than converted.
            if (valueType == typeof(T))
            {
                SetValue((T)newValue);
            }
            else if (valueType == typeof(int) && typeof(T) == typeof(double))
            {
                // Could put a generic type conversion in
                // C# allows conversion from 32-bit int to 64-bit double natively.
                var andError = Convert.ToDouble(newValue);
                // The double-boxing cast is needed because C# cannot cast double directly to an
                // open T. The only conversion is int to double, and it is lossless.
                SetValue((T)(object)andError);
            }
            else
            {
                string message = string.Format(
                    CultureInfo.InvariantCulture,
                    "Expected {0} in ValueAsObject assignment",
                    typeof(T));
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// Assign data as an object.
        /// </summary>
        /// <param name="newValue">The object to assign as a value.</param>
        private void _SetValueAsObjectAndIgnoreModifiable(object newValue)
        {
            // A null newValue throws NullReferenceException here. The XML loading path never
            // passes null.
            Type valueType = newValue.GetType();
            if (valueType == typeof(T))
            {
                // SetOptions.None skips the modifiable check and the visit record, so a file can
                // load values into parameters that users cannot edit.
                SetValue((T) newValue, SetOptions.None);
            }
            else
            {
                string message = string.Format(
                    CultureInfo.InvariantCulture,
                    "Expected {0} in ValueAsObject assignment",
                    typeof(T));
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// True if the value is within the defined limits.
        /// If we're part of an update chain, test the whole chain and return false if any strong tie child link doesn't like the value.
        /// </summary>
        /// <returns>The status of the value as a boolean</returns>
        public override bool IsValueWithinLimits()
        {
            T value = GetValue();
            bool isWithinLimits = true;
            // The lambda ignores its value argument and tests this parameter's own value against
            // each tie's limiter. The cast throws if a strong tie has a different T.
            ForEachStrongTie(GetValueAsObject() as IComparable, (parameter, val) =>
            {
                isWithinLimits &= ((ValueParameter<T>) parameter)._CheckLimit(value);
            });
            return isWithinLimits;
        }

        /// <summary>
        /// True if the value is within the defined limits.
        /// </summary>
        /// <param name="value">parameter to check.</param>
        /// <returns></returns>
        private bool _CheckLimit(T value)
        {
            // Having no limiter means any value is valid.
            return (Limiter == null || Limiter.IsValid(value));
        }

        /// <summary>
        /// Reset the value to whatever it was when initialized (i.e. the default value).
        /// </summary>
        public override void ResetToDefault()
        {
            // ResetToDefault goes through the normal SetValue, so it fails on a parameter that is
            // not modifiable.
            SetValue(_defaultValue);
        }

        // If the limiter is null, we can isn't comparable to an int. It'll never get called
        // anyway but we have to be able to construct with a null limiter even for a Times type.
        // IComparable is not implemented for Time.

        /// <summary>
        /// Gets the parameter limit.
        /// </summary>
        public override IParameterLimit Limiter
        {
            get { return _limiter; }
        }

		#endregion

        /// <summary>
        /// Test compatibility with limiters on strong tie child.
        /// </summary>
        /// <param name="testValue">The test value.</param>
        /// <returns>the limited value based on both limiters.</returns>
        private T _LimitValue(T testValue)
        {
            if (StrongTieChild != null)
            {
                var child = StrongTieChild as ValueParameter<T>;
                if (child != null)
                {
                    // The child's limit is applied first, then this parameter's limit, so this
                    // parameter's limiter has the last word.
                    testValue = child._LimitValue(testValue);
                }
            }
            testValue = (_limiter == null ? testValue : 
                    (T) _limiter.LimitValue(testValue));
            return testValue;
        } // _LimitValue

        #region Xml Access

        /// <summary>
        /// Export the object to XML.
        /// </summary>
        /// <param name="xmlWriter">The XML stream to write to.</param>
        public override void ToXml(XmlWriter xmlWriter)
        {
            // The prologue can stop the write, for example for a parameter that is not written to
            // XML. The epilogue is then skipped too.
            if (!ToXmlPrologue(xmlWriter, "value" + typeof(T))) return;

            AddExtraAttributesToXmlOverride(xmlWriter);

            // Old parameter files that used singles should treat this as a single, not a double,
            // but users won't see the difference because toString handles this properly.
            string toBeWritten = Convert.ToString(GetValue(), CultureInfo.InvariantCulture);
            // The value is written in the invariant culture, matching the culture used for parsing.
            // A null value is written as an empty string.
            xmlWriter.WriteValue(SerializeTransform(toBeWritten));

            ToXmlEpilogue(xmlWriter);
        }

        /// <summary>
        /// Override for allowing derived class to add extra attributes when serializing to XML.
        /// </summary>
        /// <param name="xmlWriter">The XML stream to write to.</param>
        protected virtual void AddExtraAttributesToXmlOverride(XmlWriter xmlWriter)
        {
        }

        /// <summary>
        /// Override for allowing derived class to add extra attributes when serializing to XML.
        /// </summary>
        /// <param name="xmlElement">The XElement containing the attributes</param>
        protected virtual void ReadExtraAttributesToXmlOverride(XElement xmlElement)
        {
        }

        /// <summary>
        /// Read data from XML.
        /// Constructs a new parameter for each entry and adds to the child list.
        /// </summary>
        /// <param name="xmlElement">Input stream with an element pointing at a groupParameter.</param>
        public override void FromXml(XElement xmlElement)
        {
            // The prologue is checked against the same type key that ToXml writes.
            FromXmlPrologue(xmlElement, "value" + typeof(T));
            // Just read and ignore "id" and "itemType" attributes.
            ReadExtraAttributesToXmlOverride(xmlElement);
            ParseParameterValueFromXml(xmlElement);
        }

        /// <summary>
        /// Read data from XML.
        /// Constructs a new parameter for each entry and adds to the child list.
        /// Override for derived types to enable stream name override.
        /// </summary>
        /// <param name="xmlElement">Input stream with an element pointing at a groupParameter.</param>
        /// <param name="newID">A new ID to assign to the string.</param>
        public override void FromXml(XElement xmlElement, string newID)
        {
            FromXmlPrologue(xmlElement, "value" + typeof(T), newID);
            ReadExtraAttributesToXmlOverride(xmlElement);
            ParseParameterValueFromXml(xmlElement);
        }

        /// <summary>
        /// Uses xml to set the value of the parameter.
        /// </summary>
        /// <param name="xml">Xml to parse.</param>
        protected void ParseParameterValueFromXml(XElement xml)
        {
            // Get the attributes we require to load a parameter.
            _ValidateXmlAttributesAndReturnValueTypeString(xml);
            // typeof(T) is fixed for this instance, so exactly one branch applies. Any T outside
            // these seven throws FileFormatException.
            var typeName = "value" + typeof(T);
            
            try
            {
                if (typeName == "value" + typeof(int))
                {
                    _SetValueAsObjectAndIgnoreModifiable(
                            int.Parse(xml.Value, CultureInfo.InvariantCulture));
                }
                else if (typeName == "value" + typeof(Int64))
                {
                    _SetValueAsObjectAndIgnoreModifiable(
                            Int64.Parse(xml.Value, CultureInfo.InvariantCulture));
                }
                else if (typeName == "value" + typeof(double))
                {
                    _SetValueAsObjectAndIgnoreModifiable(
                            double.Parse(xml.Value, CultureInfo.InvariantCulture));
                } 
                else if (typeName == "value" + typeof(decimal))
                {
                    _SetValueAsObjectAndIgnoreModifiable(
                            decimal.Parse(xml.Value, CultureInfo.InvariantCulture));
                }
                else if (typeName == "value" + typeof(bool))
                {
                    // bool.Parse accepts "True" or "False" in any letter case, which matches what
                    // ToString writes.
                    _SetValueAsObjectAndIgnoreModifiable(
                            bool.Parse(xml.Value));
                }
                else if (typeName == "value" + typeof(DateTime))
                {
                    _SetValueAsObjectAndIgnoreModifiable(
                            DateTime.Parse(xml.Value, CultureInfo.InvariantCulture));
                }
                else if (typeName == "value" + typeof(string))
                {
                    // Only strings go through DeserializeTransform. For
                    // NoUiCompressedStringParameter this decompresses the stored text.
                    _SetValueAsObjectAndIgnoreModifiable(DeserializeTransform(xml.Value));
                }
                else 
                {
                    throw new FileFormatException("UnknownType parameter type");
                }
            }
            catch (ArgumentException parseException)
            {
                // FormatException from Base64 decoding and ArgumentException from a type mismatch
                // are both reported and wrapped. Other exceptions pass through unwrapped.
                ComponentManager.ExceptionReporter.HandleException(parseException, ExceptionStatus.Error);
                throw new FileFormatException("Argument exception while parsing parameter value", parseException);
            }
            catch (FormatException parseException)
            {
                ComponentManager.ExceptionReporter.HandleException(parseException, ExceptionStatus.Error);
                throw new FileFormatException("Format exception while parsing parameter value", parseException);
            }
        }

        /// <summary>
        /// Validate the xml file reader at the current stream location containing the data in xml store format
        /// for parameters.
        /// </summary>
        /// <param name="xml">XML object containing ValueParameter.</param>
        private static void _ValidateXmlAttributesAndReturnValueTypeString(XElement xml)
        {
            if (xml == null) { throw new ArgumentNullException("xml"); }
            var itemTypeName = xml.Attribute("itemType");
            if (itemTypeName == null) { throw new FileFormatException("Required type attribute is missing"); }
            // The check is for the exact type key, so a file entry written for another T fails
            // here before any parsing starts.
            if (itemTypeName.Value != "value" + typeof(T))
            {
                throw new FileFormatException("itemType of parameter is incorrect");
            }
        }

        #endregion

        #region Item Compare & Copy

		/// <summary>
		/// Creates a copy of this exact object in a new container. Will not copy across contained
		/// ValueParameters or VuSiblings.
		/// </summary>
		/// <param name="container">The optional container to add a new parameter to (if required). This
		/// can be null if we don't want to add a new paramater, but we must be assigning this copy
		/// to another configuration via the new configuration's ConfigurationPropertyBindings_....</param>
		/// <returns>The new parameter (not in a container unless explicitly added there).</returns>
		public override ValueParameter CreateCopy(ParameterSuite container)
		{
            // Facets are rebuilt from the current state, and any facet not listed here is dropped.
            var defaultFacets = (GetIsAvailable() ? Facets.Available : 0) |
                                (GetIsModifiable() ? Facets.Modifiable : 0) |
                                (GetIsOverridable() ? Facets.Overridable : 0) |
                                (GetIsPersistent() ? Facets.Persistent : 0) |
                                (GetIsVisible() ? Facets.Visible : 0);

		    // The current value becomes the copy's default. The limiter and the value action are
		    // not copied.
		    return new ValueParameter<T>(
                container,
                ID,
                DisplayName,
                Description,
                defaultFacets,
                GetValue(),
                null, 
                null);
		} // CreateCopy

        /// <summary>
        /// Checks whether this value parameter is equivalent to another value parameter in terms of contents, not ID or container.
        /// </summary>
        /// <remarks>Value parameters that are of different type are likely to throw an invalid cast exception, but that's acceptable
        /// as there is probably a bug anyway if you are comparing the value of parameters of different type.</remarks>
        /// <param name="comparedValueParameter">The other value parameter to compare to this one</param>
        /// <returns>True if the parameters have the same type and value</returns>
        public bool IsEqualTo(ValueParameter<T> comparedValueParameter)
        {
            // Equals uses the T's own Equals. For example, two doubles that are both NaN compare
            // equal here.
            bool isEqualTo = base.IsEqualTo(comparedValueParameter) && Equals(GetValue(), comparedValueParameter.GetValue());
            return isEqualTo;
        }

        /// <summary>
        /// Copies the content of the given item into this one.
        /// We make our own copies of contained objects.
        /// </summary>
        /// <param name="sourceItem">The item to copy values from.</param>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            var valueItem = sourceItem as ValueParameter<T>;
            if (valueItem != null)
            {
                // The copy bypasses the modifiable check and adds no visit record or change
                // notification.
                SetValue(valueItem.GetValue(), SetOptions.None);
            } 
        }

        /// <summary>
        /// Identity by default. A subclass may change only the written XML form of the value, and
        /// the matching DeserializeTransform must reverse it.
        /// </summary>
        protected virtual string SerializeTransform(string value)
        {
            return value;
        }

        protected virtual string DeserializeTransform(string value)
        {
            return value;
        }
        #endregion
    }
} // BelleRo.Utilities.Parameters
