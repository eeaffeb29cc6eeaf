namespace BelleRo.Utilities.Parameters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Xml.Linq;

    using BaseTypes;

	/// <summary>
	/// This is the untyped base class.
	/// </summary>
    [Scriptable]
	public abstract class ValueParameter : ParameterBase, IValue, INotifyValuePropertyChanged
	{
        #region Creation and Support

        /// <summary>
        /// Construct a valueParameter from the XML specification.
        /// </summary>
        /// <param name="container">The client's containing object.</param>
        /// <param name="xmlElement">A reference to the XML element with the definition.</param>
        /// <returns>The newly created ValueParameter</returns>
        public static ValueParameter CreateParameterFromXml(ParameterSuite container, XElement xmlElement)
        {
            // The id attribute is used as the ID, the display name and the description alike.
            if (xmlElement == null) throw new ArgumentNullException("xmlElement");

            var attribute = xmlElement.Attribute("id");
            if (attribute == null) { throw new FileFormatException("element has no Id"); }

            ValueParameter param;

            var attribute1 = xmlElement.Attribute("itemType");
            if (attribute1 == null) { throw new FileFormatException("Expected an item type attribute but none found"); }

            // The type key is "value" followed by the full CLR name, for example
            // "valueSystem.Int32". It must match the key ToXml writes exactly.
            if (attribute1.Value == "value" + typeof(int))
            {
                // Creates the parameter with a zero-like default. The real value then comes from
                // FromXml below.
                param = ValueParameter<int>.Create(
                                                container, 
                                                attribute.Value,
                                                attribute.Value,
                                                attribute.Value,
                                                0);
            }
            else if (attribute1.Value == "value" + typeof(Int64))
            {
                param = ValueParameter<Int64>.Create(
                                                   container,
                                                   attribute.Value,
                                                   attribute.Value,
                                                   attribute.Value,
                                                   0);
            }
            else if (attribute1.Value == "value" + typeof(double))
            {
                param = ValueParameter<double>.Create(
                                                container, 
                                                attribute.Value,
                                                attribute.Value,
                                                attribute.Value,
                                                (double) 0);
            }
            else if (attribute1.Value == "value" + typeof(decimal))
            {
                param = ValueParameter<decimal>.Create(
                                                container, 
                                                attribute.Value,
                                                attribute.Value,
                                                attribute.Value,
                                                (decimal) 0);
            }
            else if (attribute1.Value == "value" + typeof(bool))
            {
                param = ValueParameter<bool>.Create(
                                                container, 
                                                attribute.Value,
                                                attribute.Value,
                                                attribute.Value, 
                                                false);
            }
            else if (attribute1.Value == "value" + typeof(DateTime))
            {
                param = ValueParameter<DateTime>.Create(
                                                    container,
                                                    attribute.Value,
                                                    attribute.Value,
                                                    attribute.Value,
                                                    default(DateTime));
            }
            else if (attribute1.Value == "value" + typeof(string))
            {
                param = ValueParameter<string>.Create(
                                                    container,
                                                    attribute.Value,
                                                    attribute.Value,
                                                    attribute.Value,
                                                    "");
            }
            else
            {
                // Only these seven types can be rebuilt from XML. Other T values, such as enums,
                // are rejected here.
                throw new FileFormatException("UnknownType parameter type");
            }

            // A value that fails to parse throws FileFormatException after the parameter has
            // already been created in the container.
            param.FromXml(xmlElement);

            return param;
        } // CreateParameterFromXml

		/// <summary>
		/// Constructs a new ValueParameter of type T and adds to list of parameters.
		/// </summary>
		/// <param name="container">The ParameterCollection to add to.</param>
		/// <param name="id">The GUID of the parameter.</param>
		/// <param name="displayName">The display name of the object.</param>
		/// <param name="description">The descriptive text show with this parameter.</param>
		protected ValueParameter(ParameterSuite container, string id, string displayName, string description)
			: base(container, id, displayName, description)
		{}

        /// <summary>
        /// Constructs a new ValueParameter of type T and adds to list of parameters.
        /// </summary>
        /// <param name="container">The ParameterCollection to add to.</param>
        /// <param name="id">The GUID of the parameter.</param>
        /// <param name="displayName">The display name of the object.</param>
        /// <param name="description">The descriptive text show with this parameter.</param>
        /// <param name="facets">The initial facets values.</param>
        protected ValueParameter(ParameterSuite container, string id, string displayName, string description, Facets facets)
            : base(container, id, displayName, description, facets)
        { }

        #endregion

        #region Parameter Change Notifications
        /// <summary>
		/// Event fired whenever the value changes.
		/// </summary>
		public event EventHandler<ValuePropertyChangedEventArgs> ValuePropertyChanged;

        /// <summary>
        /// Raise the value-property-changed event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected void RaiseValuePropertyChanged(ValuePropertyChangedEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a null dereference.
            EventHandler<ValuePropertyChangedEventArgs> handler = ValuePropertyChanged;
            if (handler != null) handler(this,e);
        }

        #endregion
        #region IValue Members
        /// <summary>
		/// Gets the value of the implementation.
		/// </summary>
        [Scriptable]
		public abstract object Value { get; set; }

        /// <summary>
        /// Copies the content of the given item into this one.
        /// We make our own copies of contained objects.
        /// </summary>
        /// <param name="sourceItem">The item to copy values from.</param>
        public abstract override void CopyValuesFrom(IParameterBase sourceItem);

        #endregion

        #region Value Access (untyped)

        public abstract object GetValueAsObject();

        public abstract void SetValueAsObject(object newValue);

        public abstract bool IsValueWithinLimits();

        public abstract void ResetToDefault();

        public abstract IParameterLimit Limiter { get; }

		#endregion

        #region Copy & Compare

		/// <summary>
		/// Creates a copy of this exact object in a new container. Will not copy across contained
		/// ValueParameters or VuSiblings.
		/// </summary>
		/// <param name="container">The optional container to add a new parameter to (if required). This
		/// can be null if we don't want to add a new paramater, but we must be assigning this copy
		/// to another configuration via the new configuration's ConfigurationPropertyBindings_....</param>
		/// <returns>The new parameter (not in a container unless explicitly added there).</returns>
		public virtual ValueParameter CreateCopy(ParameterSuite container)
		{
            // The base version returns null. Only typed subclasses give a real copy.
            return null;
		} // CreateCopy

        #endregion

        #region Update Protection

        /// <summary>
        /// True if the action bool is being updated to prevent recursive calls.
        /// </summary>
        protected static bool IsActionExecuting { get; set; }

        #endregion // Update Protection
    }
}
