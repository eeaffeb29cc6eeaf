using System.ComponentModel;

namespace GALRARIX.Utilities
{
    /// <summary>
    /// Property setters raise PropertyChanged on every assignment, even when the value is
    /// unchanged.
    /// </summary>
    public class ValueParameter : IParameterBase
    {
        // Private fields
        private string mDisplayName;
        private object mValue;
        private string mHelpTopicId;

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Subscribers keep this parameter reachable while it is referenced. Raising the event is
        /// not synchronized across threads.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // If someone is subscribed to the event
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }


        #endregion

        /// <summary>
        ///     Constructor for a parameter without a description (the Paradigm plug-in, 086, uses it).
        /// </summary>
        public ValueParameter(ParameterSuite container, string id, string displayName, object value)
            : this(container, id, displayName, value, string.Empty)
        {
        }

        /// <summary>
        ///     Constructor for ParameterBase
        /// </summary>
        /// <param name="container">ParameterSuite reference to which this parameter will be added</param>
        /// <param name="id">Unique identifier for the parameter</param>
        /// <param name="displayName">Name to be shown to the user</param>
        /// <param name="description">Short description of the parameter to be shown to the user</param>
        public ValueParameter(ParameterSuite container, string id, string displayName, object value, string description)
        {
            // If id, displayName or description is null, the constructor returns early. The object
            // is then left with null ID and DisplayName, IsVisible false, and it is not added to
            // the container.
            if (id == null)
                return;

            if (displayName == null)
                return;

            if (description == null)
                return;

            ID = id;
            IsVisible = true;
            DisplayName = displayName;
            Description = description;

            // Add the parameter to the list
            if (container != null)
            {
                container.Add(this);
            }

            Value = value;
        }

        /// <summary>
        /// DisplayName and Value are separated by a tab. A null Value gives an empty field.
        /// </summary>
        public override string ToString()
        {
            return DisplayName + "\t" + Value;
        }

        /// <summary>
        ///     Gets/sets the user friendly of the ParameterBase object
        /// </summary>
        public string DisplayName
        {
            get => mDisplayName;
            set
            {
                mDisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }


        /// <summary>
        ///     Gets a description for the ParameterBase as optionally assigned by an application programmer
        /// </summary>
        public string Description { get; protected set; }

        /// <summary>
        ///     Gets/sets the type of the value related to the ParameterBase object
        /// </summary>
        public System.Type ParameterType { get; set; }

        /// <summary>
        /// Regex mask string for use inside of the user prompt editbox.
        /// Default is an empty string.
        /// </summary>
        public string Mask { get; set; }

        /// <summary>
        ///     Gets/sets the object type of the value related to the ParameterBase object
        /// </summary>
        public object Value
        {
            get => mValue;
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        ///     Gets/sets the topic ID to map to the RobotHELP file if context sensitive help is requested for this parameter
        /// </summary>
        public string HelpTopicId
        {
            get => mHelpTopicId;
            set
            {
                mHelpTopicId = value;
            }
        }


        #region ParameterBase Members

        public string ID { get; private set; }

        public bool IsVisible { get; set; }

        public void CopyValuesFrom(IParameterBase sourceItem)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
