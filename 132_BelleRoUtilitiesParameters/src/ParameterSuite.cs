using System.Linq;

namespace BelleRo.Utilities.Parameters
{
	/// <summary>
	/// ParameterSuite instance that implements parameters of unconstrained types.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class ParameterSuite: 
		System.Dynamic.DynamicObject
	, System.Collections.Specialized.INotifyCollectionChanged
	, INotifyValuePropertyChanged
	, System.Collections.Generic.IEnumerable<IParameterBase>
	, System.Collections.IEnumerable
	, IParameterBase
	, System.ComponentModel.INotifyPropertyChanged
	, IBroadcastNotifications
	, IXmlSerializable
	{
		#region Constants
		#region XML Element and Attribute Names
		private const string _SuiteElementName = "suite";
		private const string _ParameterElementName = "parameterItem";
		private const string _ItemTypeAttributeName = "itemType";
		private const string _IDAttributeName = "id";
		private const string _MajorVersionAttributeName = "SuiteMajorVersion";
		private const string _MinorVersionAttributeName = "SuiteMinorVersion";
		#endregion

		// Define a default version so configuration files can get schema update 
		// without changing make files.
		private const int _DefaultMajorVersion = 1;
		private const int _DefaultMinorVersion = 0;
		#endregion

		#region Events
		/// <summary>
		/// Raised when the value of a parameter is changed.
		/// </summary>
		public event System.EventHandler<ValuePropertyChangedEventArgs> ValuePropertyChanged = delegate { };

		/// <summary>
		/// Collection change event
		/// </summary>
		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged = delegate { };

		/// <summary>
		/// Property change event
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };
		#endregion

		#region Fields

		// Place to store dynamic property name-value pairs,
		// buried using a nice accessor.
		private System.Collections.Generic.Dictionary<string, object> _properties;

		#region Version Error Handler storage
		/// <summary>
		/// Version error handlers, keyed by managed thread id
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<int, VersionErrorHandler>
			s_versionErrorHandlers =
				new System.Collections.Generic.Dictionary<int, VersionErrorHandler>();
		#endregion
		#endregion Fields

		#region Static Methods

		#region Version Error Handler 
		/// <summary>
		/// Replaces the version error handler for the current thread
		/// and returns the old error handler.
		/// </summary>
		/// <param name="handler">The new error handling delegate</param>
		/// <returns>The preexisting error handler</returns>
		public static VersionErrorHandler SetVersionErrorHandler(VersionErrorHandler handler)
		{
			// The dictionary is shared across threads without a lock, so concurrent calls on
			// different threads must be serialized by the caller.
			VersionErrorHandler oldHandler;
			int threadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
			s_versionErrorHandlers.TryGetValue(threadID, out oldHandler);
			// Passing null removes this thread's entry, after which version errors are rethrown
			// again.
			if (handler != null)
			{
				s_versionErrorHandlers[threadID] = handler;
			}
			else
			{
				s_versionErrorHandlers.Remove(threadID);
			}
			// Returns null when the thread had no handler, so restoring the old value also clears
			// the handler.
			return oldHandler;
		}
		#endregion

		#endregion Static Methods

		#region Properties

		/// <summary>
		/// Item container.
		/// </summary>
		[System.CLSCompliant(false)]
		protected System.Collections.ObjectModel.Collection<IParameterBase> ParameterCollection
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the unique identifier for this item.
		/// </summary>
		/// <value>The unique identifier.</value>
		public string ID
		{
			get;
			private set;
		}

		/// <summary>
		/// The localized name for the parameter collection. 
		/// </summary>
		/// <remarks>
		/// Nominally this name is display in editing surfaces.
		/// </remarks>
		public string DisplayName
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the parameter suite major version number
		/// </summary>
		public int SuiteMajorVersion
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the parameter suite minor version number
		/// </summary>
		public int SuiteMinorVersion
		{
			get;
			protected set;
		}
		#endregion Properties

		#region Construction

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ParameterSuite"/> class.
		/// </summary>
		public ParameterSuite()
			: this(System.Guid.NewGuid().ToString())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ParameterSuite"/> class 
		/// with the specified ID.
		/// </summary>
		/// <param name="id">The id.</param>
		public ParameterSuite(string id)
			: this(id, id)
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ParameterSuite"/> class 
		/// with the specified ID and display name.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="displayName">The display name</param>
		public ParameterSuite(string id, string displayName)
			: this(id, displayName, _DefaultMajorVersion, _DefaultMinorVersion)
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ParameterSuite"/> class 
		/// with the specified ID and display name and version numbers.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="displayName">The name to show in a UI editor</param>
		/// <param name="majorVersion">the version</param>
		/// <param name="minorVersion">the version</param>
		public ParameterSuite(string id, string displayName, int majorVersion, int minorVersion)
		{
			if (string.IsNullOrEmpty(id))
			{
				// The attribute name "id" is used as the parameter name in the exception.
				throw new System.ArgumentException("A non-empty id is required", _IDAttributeName);
			}

			if (string.IsNullOrEmpty(displayName))
			{
				throw new System.ArgumentException("A non-empty display name is required, use the alternate constructor if no display name is needed", "displayName");
			}

			ID = id;
			SuiteMajorVersion = majorVersion;
			SuiteMinorVersion = minorVersion;
			DisplayName = displayName;
			ParameterCollection =
				new System.Collections.ObjectModel.Collection<IParameterBase>();
		}

		/// <summary>
		/// Copy only the parameter values from the given item.
		/// Ignore the configuration.
		/// </summary>
		/// <param name="sourceItem">The source to copy the values from.</param>
		public virtual void CopyValuesFrom(IParameterBase sourceItem)
		{
			// Sources that are not a ParameterSuite are ignored, and parameters present in only
			// one suite are left untouched.
			var parameterSuite = sourceItem as ParameterSuite;
			if (parameterSuite != null)
			{
				// copy items from the source parameter suite
				// to this one.
				foreach (IParameterBase fromParameter in parameterSuite)
				{
					IParameterBase toParameter;
					// Parameters are matched by ID, not by position, so order may differ between
					// the two suites.
					if (TryGetValue(fromParameter.ID, out toParameter))
					{
						toParameter.CopyValuesFrom(fromParameter);
					}
				}
			}
		}
		#endregion Construction

		#region Observation and Notification
		/// <summary>
		/// Handles notification from collection
		/// contents.
		/// <remarks>
		/// If PropertyChanged then raise property changed event.
		/// </remarks>
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void _InnerCollectionChanged(
			object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Only a sender that is an IParameterBase or ParameterSuite produces an event; other
			// senders are silently ignored.
			string id = _GetSenderID(sender);
			if (id != null)
			{
				RaisePropertyChangedEvent(id);
			}
		}

		/// <summary>
		/// Call delegate for collection change notification.
		/// </summary>
		/// <param name="args">Change arguments</param>
		private void _RaiseNotifyEvent(
			System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			CollectionChanged(this, args);
		}

		/// <summary>
		/// Notification of collection reset
		/// </summary>
		private void _SendNotifyReset()
		{
			_RaiseNotifyEvent(
				new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
					System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Send notifcation of new item added.
		/// </summary>
		/// <param name="newItem">The added item</param>
		private void _SendNotifyAdd(object newItem)
		{
			_RaiseNotifyEvent(
				new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
					System.Collections.Specialized.NotifyCollectionChangedAction.Add,
					newItem));
		}

		/// <summary>
		/// Send removal notification.
		/// </summary>
		/// <param name="removedItem">Item removed from the list</param>
		/// <param name="itemPosition">Position the item was at before being removed</param>
		private void _SendNotifyRemove(object removedItem, int itemPosition)
		{
			_RaiseNotifyEvent(
				new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
					System.Collections.Specialized.NotifyCollectionChangedAction.Remove,
					removedItem,
					itemPosition));
		}

		/// <summary>
		/// Send all notifications associated with the parameter suite.
		/// </summary>
		/// <remarks>
		/// This does not include notifications of collection changes.
		/// </remarks>
		public void BroadcastAllChangeNotifications()
		{
			foreach (IParameterBase parameterBase in ParameterCollection)
			{
				parameterBase.BroadcastAllChangeNotifications();
			}
		}
		#endregion Observation and Notification

		#region Xml Serialization
		/// <summary>
		/// Writes out the element prologue
		/// </summary>
		/// <param name="xmlWriter">The writer.</param>
		/// <param name="itemType">The Item type string</param>
		protected void ToXmlPrologue(System.Xml.XmlWriter xmlWriter, string itemType)
		{
			xmlWriter.WriteStartElement(_ParameterElementName);
			xmlWriter.WriteAttributeString(_ItemTypeAttributeName, itemType);
			xmlWriter.WriteAttributeString(_IDAttributeName, ID);
			xmlWriter.WriteAttributeString(
				_MajorVersionAttributeName,
				SuiteMajorVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString(
				_MinorVersionAttributeName,
				SuiteMinorVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Writes the element epilogue
		/// </summary>
		/// <param name="xmlWriter">The writer.</param>
		protected static void ToXmlEpilogue(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes out the XML data node body for the parameters
		/// in the suite.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
		protected void ToXmlBody(System.Xml.XmlWriter xmlWriter)
		{
			// now write out the contained parameter suite elements.
			foreach (IParameterBase parameterBase in
				ParameterCollection)
			{
				parameterBase.ToXml(xmlWriter);
			}
		}

		/// <summary>
		/// Builds an XML element for the complete state of the ParameterSuite.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
		public virtual void ToXml(System.Xml.XmlWriter xmlWriter)
		{
			// The suite writes itself as a parameterItem element with itemType "suite", so nested
			// suites are written the same way as leaf parameters.
			ToXmlPrologue(xmlWriter, _SuiteElementName);
			ToXmlBody(xmlWriter);
			ToXmlEpilogue(xmlWriter);
		}

		/// <summary>
		/// Performs subparameter construction on the given XML element.
		/// </summary>
		/// <param name="element">The element.</param>
		protected void ParameterFromXml(System.Xml.Linq.XElement element)
		{
			System.Xml.Linq.XAttribute idAttribute = element.Attribute(_IDAttributeName);
			if (idAttribute == null)
			{
				throw new System.IO.FileFormatException("Parameter id attribute is missing");
			}

			try
			{
				// Elements whose id matches no parameter in this suite are skipped; the file
				// cannot add parameters, only fill existing ones.
				IParameterBase parameter = _GetParameterByID((string)idAttribute);
				if (parameter != null)
				{
					parameter.FromXml(element);
				}
			}
			catch (System.Collections.Generic.KeyNotFoundException ex)
			{
				// report the exception here to preserve the stack trace.
				ComponentManager.ExceptionReporter
					.HandleException(
					ex,
					BelleRo.Utilities.BaseTypes.ExceptionStatus.Handled);
			}
		}

		private IParameterBase _GetParameterByID(string id)
		{
			return ParameterCollection.FirstOrDefault(parameter => parameter.ID == id);
		}

		/// <summary>
		/// Performs standard serialization on the given element.
		/// </summary>
		/// <param name="xmlElement">The xml element.</param>
		/// <param name="itemType">Expected value of XML attribute itemType.</param>
		protected void FromXmlPrologue(
			System.Xml.Linq.XElement xmlElement, string itemType)
		{
			if (xmlElement == null)
			{
				throw new System.ArgumentNullException("xmlElement");
			}

			#region Set up ID
			System.Xml.Linq.XAttribute idAttribute = xmlElement.Attribute(_IDAttributeName);
			if (idAttribute == null)
			{
				throw new System.IO.FileFormatException("element has no Id");
			}

			// The ID is taken from the file before the type and version checks, so it stays
			// changed even when one of them throws.
			ID = idAttribute.Value;
			#endregion Set up ID

			#region Handle item type data mismatch
			// Handle as an exception to be handled by the 
			// exception reporter and propagated up to the caller
			System.Xml.Linq.XAttribute itemTypeAttribute =
				xmlElement.Attribute(_ItemTypeAttributeName);
			if (itemTypeAttribute == null)
			{
				throw new System.IO.FileFormatException(
					"Expected " + itemType + " but none found");
			}

			// The comparison is ordinal and case-sensitive, so "Suite" does not match "suite".
			if (itemType != itemTypeAttribute.Value)
			{
				throw new System.IO.FileFormatException(
					"Expected " + itemType + " but got " + itemTypeAttribute.Value);
			}
			#endregion Handle item type data mismatch

			// Determine the version numbers
			int majorVersion = _AttributeToInteger(
				xmlElement.Attribute(_MajorVersionAttributeName),
				_DefaultMajorVersion);
			int minorVersion = _AttributeToInteger(
				xmlElement.Attribute(_MinorVersionAttributeName),
				_DefaultMinorVersion);

			// Version numbers missing or unparsable in the file count as 1.0, so an old file
			// without version attributes always passes this check.
			if (majorVersion > SuiteMajorVersion)
			{
				string message = string.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					UserStrings.SuiteVersionErrorMessage,
					ID,
					majorVersion,
					minorVersion,
					SuiteMajorVersion,
					SuiteMinorVersion);
				throw new ParameterSuiteVersionException(message);
			}
		}

		private int _AttributeToInteger(System.Xml.Linq.XAttribute attribute, int defaultValue)
		{
			int value;

			// A missing attribute and a non-integer value both give the default, so a malformed
			// version is never reported as an error.
			if ((attribute == null)
				||
				(!int.TryParse(
					attribute.Value,
					System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture,
					out value)))
			{
				return defaultValue;
			}

			return value;
		}

		/// <summary>
		/// Performs standard deserialization on the body nodes of the given element
		/// </summary>
		/// <param name="xmlElement">The xml element.</param>
		protected void FromXmlBody(System.Xml.Linq.XContainer xmlElement)
		{
			// Create parameters
			System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> parameters =
				xmlElement.Elements(_ParameterElementName);
			foreach (System.Xml.Linq.XElement parameter in parameters)
			{
				ParameterFromXml(parameter);
			}
		}

		/// <summary>
		/// Performs standard deserialization on the given element.
		/// </summary>
		/// <param name="xmlElement">The XML element.</param>
		public virtual void FromXml(System.Xml.Linq.XElement xmlElement)
		{
			try
			{
				// Only a major version newer than SuiteMajorVersion is rejected; an older major or
				// any minor difference is accepted, e.g. file 2.5 against suite 1.0 fails, file
				// 1.9 against suite 1.0 loads.
				FromXmlPrologue(xmlElement, _SuiteElementName);
			}
			catch (ParameterSuiteVersionException e)
			{
				// The handler is looked up by the thread that runs the load, so a handler set on
				// another thread has no effect here.
				VersionErrorHandler handler;
				int threadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
				if (s_versionErrorHandlers.TryGetValue(threadID, out handler))
				{
					// Report the exception here
					ComponentManager.ExceptionReporter
						.HandleException(
						e,
						BelleRo.Utilities.BaseTypes.ExceptionStatus.Handled);

					// send out a warning
					if (!handler(e.Message, xmlElement, this))
					{
						return;
					}
				}
				else
				{
					// This will be handled up the call path.
					// It is up to the owner of the parts to catch this
					// exception and build packages specific to that location
					ComponentManager.ExceptionReporter
						.HandleException(
						e,
						BelleRo.Utilities.BaseTypes.ExceptionStatus.Raised);
					// Rethrow keeps the original stack trace; with no handler registered for this
					// thread the caller must catch the version exception.
					throw;
				}
			}

			// The body is read only after the prologue has set ID and passed the type and version
			// checks.
			FromXmlBody(xmlElement);
		}

		/// <summary>
		/// Performs standard deserialization on the given element.
		/// </summary>
		/// <param name="xmlElement">The xml element.</param>
		/// <param name="newID">New ID to use, overrides ID in element</param>
		public void FromXml(System.Xml.Linq.XElement xmlElement, string newID)
		{
			// The new ID is set before the read, so overrides that check the ID see it, and again
			// after it, since the prologue takes the element's id attribute.
			ID = newID;
			FromXml(xmlElement);
			ID = newID;
		}
		#endregion Xml Serialization

		#region Collection Access
		/// <summary>
		/// Sets the parameter value.
		/// </summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="value">The value.</param>
		public void SetParameterValue(string parameterName, object value)
		{
			((IValue)this[parameterName]).SetValueAsObject(value);
		}

		/// <summary>
		/// Gets the value of a parameter of a specified type.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <returns>The parameter instance</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "The <x> form is easier to read than other implementations")]
		public T GetParameterValue<T>(string parameterName)
		{
			// Throws KeyNotFoundException for an unknown name and InvalidCastException when the
			// parameter is not an IValue or T is not the stored type.
			return (T)((IValue)this[parameterName]).GetValueAsObject();
		}

		/// <summary>
		/// Adds a specified IParameter to the ParameterCollection.
		/// </summary>
		/// <param name="newParameter">The new parameter to add to the collection.</param>
		/// <returns>the added parameter</returns>
		internal IParameterBase Add(IParameterBase newParameter)
		{
			if (newParameter == null)
			{
				// Added parameters must have a distinct ID because lookups by ID return only the
				// first match.
				throw new System.ArgumentNullException("newParameter");
			}

			// parameter must be unique.
			if (ContainsKey(newParameter.ID))
			{
				string message = 
					string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Parameter '{0}' already exists in parameter collection '{1}'", 
					newParameter.ID, 
					ID);
				throw new System.ArgumentException(message);
			}

			// Add them to the collection
			ParameterCollection.Add(newParameter);

			// Set up the notification
			System.Collections.Specialized.INotifyCollectionChanged collectionNotify =
				newParameter as System.Collections.Specialized.INotifyCollectionChanged;
			if (collectionNotify != null)
			{
				// Nested collection changes are surfaced as a PropertyChanged on this suite named
				// with the child's ID.
				collectionNotify.CollectionChanged += _InnerCollectionChanged;
			}

			// Send out notification
			_SendNotifyAdd(newParameter);

			// Set up notification for the new parameter
			newParameter.PropertyChanged += _HandleInnerPropertyChanged;

			// A parameter that is neither IValue nor ParameterSuite has its value changes ignored
			// at the suite level.
			IValue value = newParameter as IValue;
			if (value != null)
			{
				value.ValuePropertyChanged += RaiseValuePropertyChangedEvent;
			}
			else
			{
				ParameterSuite suite = newParameter as ParameterSuite;
				if (suite != null)
				{
					// A nested suite forwards its children's value changes, so one change bubbles
					// up through every enclosing suite.
					suite.ValuePropertyChanged += RaiseValuePropertyChangedEvent;
				}
			}

			return newParameter;
		}

		/// <summary>
		/// Shortcut to call the externally accessible Add
		/// </summary>
		/// <param name="newParameter">the parameter to add</param>
		protected void AddParameter(IParameterBase newParameter)
		{
			Add(newParameter);
		}

		/// <summary>
		/// Adds the parameter and sets up a dynamic property accessor.
		/// </summary>
		/// <param name="newParameter">The new parameter.</param>
		/// <param name="dynamicPropertyName">Name of the dynamic property.</param>
		protected void AddDynamicParameter(IParameterBase newParameter, string dynamicPropertyName)
		{
			Add(newParameter);
			_AddDynamicProperty(dynamicPropertyName, newParameter);
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		protected void Clear()
		{
			// Each handler attached in Add is detached so cleared parameters no longer notify this
			// suite; handlers attached to a nested ParameterSuite's ValuePropertyChanged are not
			// detached here.
			foreach (IParameterBase parameter in ParameterCollection)
			{
				System.Collections.Specialized.INotifyCollectionChanged collectionNotify =
					parameter as System.Collections.Specialized.INotifyCollectionChanged;
				if (collectionNotify != null)
				{
					collectionNotify.CollectionChanged -= _InnerCollectionChanged;
				}

				IValue value = parameter as IValue;
				if (value != null)
				{
					value.ValuePropertyChanged -= RaiseValuePropertyChangedEvent;
				}

				parameter.PropertyChanged -= _HandleInnerPropertyChanged;
			}

			// Clear leaves the dynamic property names in place, so they keep pointing at the
			// removed parameters.
			ParameterCollection.Clear();
			_SendNotifyReset();
		}

		/// <summary>
		/// Determines whether this instance contains the particular key.
		/// </summary>
		/// <param name="id">The key.</param>
		/// <returns>
		///		<c>true</c> if this instance contains the key; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsKey(string id)
		{
			if (id == null)
			{
				throw new System.ArgumentNullException(_IDAttributeName);
			}

			return !(_GetParameterByID(id) == null);
		}

		/// <summary>
		/// Removes the specified parameter.
		/// </summary>
		/// <param name="id">The id of the parameter to remove.</param>
		/// <returns>true if the parameter is found and removed</returns>
		protected bool RemoveParameter(string id)
		{
			if (id == null)
			{
				throw new System.ArgumentNullException(_IDAttributeName);
			}

			IParameterBase parameter = _GetParameterByID(id);
			if (parameter != null)
			{
				System.Collections.Specialized.INotifyCollectionChanged collectionNotify =
					parameter as System.Collections.Specialized.INotifyCollectionChanged;
				if (collectionNotify != null)
				{
					collectionNotify.CollectionChanged -= _InnerCollectionChanged;
				}

				IValue value = parameter as IValue;
				if (value != null)
				{
					value.ValuePropertyChanged -= RaiseValuePropertyChangedEvent;
				}

				parameter.PropertyChanged -= _HandleInnerPropertyChanged;

				// The index is taken before removal because the Remove notification must carry the
				// item's former position.
				int position = ParameterCollection.IndexOf(parameter);
				ParameterCollection.Remove(parameter);
				_SendNotifyRemove(parameter, position);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				return ParameterCollection.Count;
			}
		}

		/// <summary>
		/// Gets the <see cref="IParameterBase"/> with the specified key.
		/// </summary>
		/// <value></value>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public IParameterBase this[string id]
		{
			get
			{
				if (id == null)
				{
					throw new System.ArgumentNullException(_IDAttributeName);
				}

				IParameterBase parameter = _GetParameterByID(id);
				if (parameter == null)
				{
					// This is what the property says it will do.
					throw new System.Collections.Generic.KeyNotFoundException();
				}
				return parameter;
			}
		}

		/// <summary>
		/// Tries the get value given an ID.
		/// </summary>
		/// <param name="id">the id to find</param>
		/// <param name="value">the parameter with the given id or null of not found</param>
		/// <returns>true if the parameter is found</returns>
		public bool TryGetValue(string id, out IParameterBase value)
		{
			if (id == null)
			{
				throw new System.ArgumentNullException(_IDAttributeName);
			}

			value = _GetParameterByID(id);
			return !(value == null);
		}

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns>Returns an Enumerator for the ParameterSuite</returns>
		public System.Collections.Generic.IEnumerator<IParameterBase> GetEnumerator()
		{
			return new ParameterCollectionEnumerator(this);
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new ParameterCollectionEnumerator(this);
		}

		/// <summary>
		/// Handles notification from collection
		/// contents.
		/// <remarks>
		/// If PropertyChanged then raise property changed event.
		/// </remarks>
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void _HandleInnerPropertyChanged(
			object sender,
			System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Skip items with duplicate notifications, 
			// they will be caught by value changed
			ParameterPropertyChangedEventArgs ppceArgs = e as ParameterPropertyChangedEventArgs;
			// Duplicate notifications are dropped because the same change also arrives through
			// ValuePropertyChanged.
			if ((ppceArgs != null) && ppceArgs.IsDuplicate)
			{
				return;
			}

			string id = _GetSenderID(sender);
			if (id != null)
			{
				RaisePropertyChangedEvent(id);
			}
		}

		/// <summary>
		/// Gets the id of the sender.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns>null if no ID is found in the sender</returns>
		private static string _GetSenderID(object sender)
		{
			string id = null;

			IParameterBase parameter = sender as IParameterBase;
			if (parameter != null)
			{
				id = parameter.ID;
			}
			else
			{
				// Unreachable for a ParameterSuite sender, which is already an IParameterBase and
				// handled above.
				ParameterSuite parameterSuite = sender as ParameterSuite;
				if (parameterSuite != null)
				{
					id = parameterSuite.ID;
				}
			}

			return id;
		}

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="info">The info.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		protected void RaisePropertyChangedEvent(string info)
		{
			RaisePropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs(info));
		}

		/// <summary>
		/// Raises the property changed event.
		/// </summary>
		/// <param name="args">The arguments.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		protected void RaisePropertyChangedEvent(System.ComponentModel.PropertyChangedEventArgs args)
		{
			PropertyChanged(this, args);
		}

		/// <summary>
		/// Raises the value property changed event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="ValuePropertyChangedEventArgs"/> instance containing the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		protected void RaiseValuePropertyChangedEvent(object sender, ValuePropertyChangedEventArgs args)
		{
			_RaiseValueChangedEvent(args);
		}

		/// <summary>
		/// Raises the value changed event.
		/// </summary>
		/// <param name="args">The arguments.</param>
		private void _RaiseValueChangedEvent(ValuePropertyChangedEventArgs args)
		{
			ValuePropertyChanged(this, args);
		}
		#endregion Collection Access

		#region Dynamic access

		/// <summary>
		/// Try to get a member of the object
		/// </summary>
		/// <param name="binder">A GetMemberBinder instance</param>
		/// <param name="result">A reference to the property value</param>
		/// <returns>True if the member is found, otherwise false</returns>
		public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
		{
			// Only names added through AddDynamicParameter resolve here; ordinary members are
			// bound before this is called.
			_EnsurePropertiesCreated();
			return _properties.TryGetValue(binder.Name, out result);
		}

		/// <summary>
		/// Puts the value in the dictionary and creates a
		/// reference to the parameter.
		/// </summary>
		/// <param name="dynamicPropertyName">The dynamic property name.</param>
		/// <param name="newParameter">The new parameter.</param>
		private void _AddDynamicProperty(string dynamicPropertyName, IParameterBase newParameter)
		{
			_EnsurePropertiesCreated();
			// A repeated dynamic name replaces the earlier parameter; both stay in the collection.
			_properties[dynamicPropertyName] = newParameter;
		}


		/// <summary>
		/// Retrieve all dynamic member names
		/// </summary>
		/// <returns></returns>
		public override System.Collections.Generic.IEnumerable<string> GetDynamicMemberNames()
		{
			// Names from methods, properties and dynamic entries are concatenated without removing
			// duplicates, such as overloads.
			System.Collections.Generic.IEnumerable<string> methodNames =
				from x in GetType().GetMethods()
				where !x.IsSpecialName
				select x.Name;

			System.Collections.Generic.IEnumerable<string> propertyNames =
				from x in GetType().GetProperties()
				select x.Name;

			_EnsurePropertiesCreated();
			return methodNames.Concat(propertyNames).Concat(_properties.Keys);
		}

		/// <summary>
		/// Lazily construct member list.
		/// </summary>
		private void _EnsurePropertiesCreated()
		{
			if (_properties == null)
			{
				_properties = new System.Collections.Generic.Dictionary<string, object>();
			}
		}
		#endregion Dynamic access

		#region Collection Enumerator
		/// <summary>
		/// Enumerator through the parameter items.
		/// </summary>
		private class ParameterCollectionEnumerator :
			System.Collections.Generic.IEnumerator<IParameterBase>
		{
			/// <summary>
			/// Inner collection enumerator
			/// </summary>
			private readonly System.Collections.Generic.IEnumerator<IParameterBase> _innerEnumerator;

			private bool _alreadyDisposed;

			/// <summary>
			/// Initializes a new instance of the 
			/// <see cref="ParameterCollectionEnumerator"/> class.
			/// </summary>
			/// <param name="parent">The collection to enumerate.</param>
			internal ParameterCollectionEnumerator(ParameterSuite parent)
			{
				_innerEnumerator =
					parent.ParameterCollection.GetEnumerator();
			}

			#region IEnumerator Members

			/// <summary>
			/// Gets the current object.
			/// </summary>
			/// <value></value>
			public IParameterBase Current
			{
				get
				{
					return _innerEnumerator.Current;
				}
			}

			/// <summary>
			/// Performs application-defined tasks associated with freeing, 
			/// releasing, or resetting unmanaged resources.
			/// </summary>
			public void Dispose()
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool isDisposing)
			{
				// A second Dispose call does nothing.
				if (_alreadyDisposed)
				{
					return;
				}

				if (isDisposing)
				{
					if (_innerEnumerator != null)
					{
						_innerEnumerator.Dispose();
					}
				}

				_alreadyDisposed = true;
			}

			/// <summary>
			/// Gets the current object.
			/// </summary>
			/// <value></value>
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return _innerEnumerator.Current;
				}
			}

			/// <summary>
			/// Advances to the next object
			/// </summary>
			/// <returns>Returns true if the next item was found</returns>
			public bool MoveNext()
			{
				return _innerEnumerator.MoveNext();
			}

			/// <summary>
			/// Resets the enumerator.
			/// </summary>
			public void Reset()
			{
				// Passes the reset straight to the collection's enumerator.
				_innerEnumerator.Reset();
			}

			#endregion
		}
		#endregion Collection Enumerator
	}
}
