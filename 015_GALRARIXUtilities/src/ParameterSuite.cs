using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace GALRARIX.Utilities
{
    /// <summary>
    /// An ordered set of parameters with unique IDs. Changes in a child's properties, or in a child
    /// suite's collection, are raised again as PropertyChanged named by the child's ID.
    /// </summary>
    public class ParameterSuite : INotifyCollectionChanged, IParameterBase, INotifyPropertyChanged
    {
        private readonly ObservableCollection<IParameterBase> parameterCollection;
        private bool mIsExpanded;
        private string mDisplayName;
        private string mId;
        private bool mIsVisible;

        public ParameterSuite(string id)
        {
            // IDs key the lookup and the duplicate check, so null is rejected.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            ID = id;
            IsVisible = true;

            IsExpanded = true;
            parameterCollection = new ObservableCollection<IParameterBase>();
        }

        public bool IsExpanded
        {
            get => mIsExpanded;
            set => mIsExpanded = value;
        }

        public string DisplayName
        {
            get => mDisplayName;
            set => mDisplayName = value;
        }

        /// <summary>
        /// Lists DisplayName, then each value parameter on its own line. Nested suites are written
        /// recursively, and other parameter types are skipped.
        /// </summary>
        public override string  ToString()
        {
            var toReturn = DisplayName + Environment.NewLine;
            foreach ( var param in parameterCollection )
            {
                if ( (param as ValueParameter) != null )
                {
                    toReturn = toReturn + ((ValueParameter) param).ToString() + Environment.NewLine;
                }
                else if ( (param as ParameterSuite) != null )
                {
                    toReturn = toReturn + ((ParameterSuite) param).ToString();
                }
            }

            return toReturn;
        }
        // One way to work with ParameterSuites is to provide direct access to its collection
        public ObservableCollection<IParameterBase> Parameters
        {
            // This is the live collection. Items added through it skip the duplicate ID check, the
            // change listeners and this suite's CollectionChanged.
            get { return parameterCollection; }
        }

        // Other mehtods include fetching a specific parameter
        public virtual bool TryGetValue(string id, out IParameterBase value)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            value = _GetParameterByID(id);
            return (value != null);
        }

        // This internal helper finds a parameter by its ID
        private IParameterBase _GetParameterByID(string id)
        {
            foreach (var item in parameterCollection)
            {
                // Uses an ordinal, case-sensitive comparison; with unique IDs at most one item
                // matches.
                if (item.ID == id)
                {
                    return item;
                }
            }

            return null;
        }

        public IParameterBase AddFirstParameter( IParameterBase newParameter)
        {
            return Add(newParameter, 0 ); 
        }
        
        public IParameterBase AddParameter(IParameterBase newParameter)
        {
            return Add(newParameter, -1);
        }

        // The "Add" method adds a new parameter at the optionally specified index
        internal IParameterBase Add(IParameterBase newParameter, int index = -1)
        {
            // The duplicate check runs before any change, so a rejected parameter leaves the
            // collection, the listeners and the events untouched.
            if (newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }

            // First let see if a parameter with the same ID already exists in our collection
            if (ContainsKey(newParameter.ID))
            {
                var msg = string.Format(CultureInfo.InvariantCulture,
                                        "Parameter '{0}' already exists in parameter collection '{1}'", newParameter.ID,
                                        ID);
                throw new ArgumentException(msg);
            }

            // Now we will add our new parameter to our parameter collection 
            // at the index we specified. A negative index indicates we whould add
            // it to the end

            if (index < 0)
            {
                parameterCollection.Add(newParameter);
            }
            else
            {
                // An index above Count makes Insert throw before any listener is attached.
                parameterCollection.Insert(index, newParameter);
            }

            // If the child parameter is a group, then we will listen 
            // to any changes of its collection
            var aschild = (newParameter as INotifyCollectionChanged);
            if (aschild != null)
            {
                // A child suite's additions and removals reach our subscribers as PropertyChanged
                // with the child's ID.
                aschild.CollectionChanged += _InnerCollectionChanged;
            }

            // Let's forward the event from our inner collection
            _SendNotifyAdd(newParameter);

            // Now we also listen to the parameter's own notifications
            // This will for instance allow us to update the ToString
            // representations in our user interface
            newParameter.PropertyChanged += _InnerPropertyChanged;

            return newParameter;
        }

        /// <summary>
        /// Pops the Nth parameters in the collection used in multipass warp control
        /// </summary>
        /// <param name="count">number of parameters to pop</param>
        public void RemoveParameters(int count)
        {
            // remove all parameters
            if (count >= parameterCollection.Count)
            {
                // Every item is detached, then a single Reset event replaces per-item Remove
                // events. An empty suite with count 0 also lands here.
                foreach (var item in parameterCollection)
                {
                    _DetachParameter(item);
                }

                parameterCollection.Clear();

                _RaiseNotifyEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            else
            {
                // remove the top 'count' # of parameters
                var MyIndex = parameterCollection.Count - count;

                // Removes from the end. MyIndex stays fixed and each removal shifts the next item
                // into it, so 5 items with count 2 removes indexes 3 and 4. A zero or negative
                // count removes nothing.
                for( var i = 0; i < count; i++ )
                {
                    var ip = parameterCollection[MyIndex];

                    _DetachParameter(ip);

                    parameterCollection.Remove(ip);

                    // One Remove event per item, raised after the item is gone.
                    _RaiseNotifyEvent( new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, ip));
                }
            }
        }

        // Stops listening to the notifications of a parameter leaving the collection
        private void _DetachParameter(IParameterBase ip)
        {
            // Unsubscribed first so a removed item no longer raises events on this suite.
            ip.PropertyChanged -= _InnerPropertyChanged;

            var listener = (ip as INotifyCollectionChanged);
            if (listener != null)
            {
                listener.CollectionChanged -= _InnerCollectionChanged;
            }
        }

        public virtual bool ContainsKey(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            return (_GetParameterByID(id) != null);
        }

        public string ID
        {
            get => mId;
            private set => mId = value;
        }

        public bool IsVisible
        {
            get => mIsVisible;
            set => mIsVisible = value;
        }

        /// <summary>
        /// copy values from an existing parameter group to another
        /// </summary>
        /// <param name="sourceItem">parameter group to copy from</param>
        public void CopyValuesFrom(IParameterBase sourceItem)
        {
            throw new NotSupportedException();
        }

        private static string _GetSenderID(object sender)
        {
            string toReturn = null;
            var asparameter = (sender as IParameterBase);
            if (asparameter != null)
            {
                toReturn = asparameter.ID;
            }

            return toReturn;
        }

        // Handler for updating value updates in the parameters in this collection
        private void _InnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The raised name is the child's ID, not the changed property. Senders that are not
            // parameters are ignored.
            var childId = _GetSenderID(sender);
            if (childId != null)
            {
                OnPropertyChanged(childId);
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        // Sends collection changed event when our collection changes (i.e.items added or removed)
        private void _RaiseNotifyEvent(NotifyCollectionChangedEventArgs args)
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null.
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        ///  Handler for parameter add
        /// </summary>
        /// <param name="newItem">the added parameter</param>
        private void _SendNotifyAdd(object newItem)
        {
            _RaiseNotifyEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem));
        }

        // Handler for collection change updates in the child groups
        private void _InnerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var childId = _GetSenderID(sender);
            if (childId != null)
            {
                OnPropertyChanged(childId);
            }
        }

        /// <summary>
        /// takes in a ParameterSuite object and updates the value one of its items
        /// used by the SystemModelManager to update the SYS_ParameterSet and SYS_Parameters
        /// if interferometeric modeling is part of the scene.  Used widely by 
        /// MicroscopeDesigner to update parameter settings.
        /// </summary>
        /// <param name="parameters">parameter suite object including value to be updated</param>
        /// <param name="valueID">id associated with the value to be updated</param>
        /// <param name="value">new value of the setting</param>
        public static bool UpdateParameterValue(ParameterSuite parameters, string valueID, string value)
        {
            bool paramFound = false;

            IParameterBase param_config;
            // Only direct children are searched. Returns false when the ID is missing or the item
            // is not a ValueParameter; parameters must not be null.
            if (parameters.TryGetValue(valueID, out param_config))
            {
                var paramString = param_config as ValueParameter;
                if (paramString != null)
                {
                    paramString.Value = value;
                    paramFound = true;
                }
            }
            
            return paramFound;
        }
        
        /// <summary>
        /// Removes all invisible parameters
        /// </summary>
        public void RemoveInvisibleParameters()
        {
            // Walks backwards so removing index i does not shift items not yet visited. Only
            // direct children are checked, so nested suites keep their hidden items.
            for (var i = Parameters.Count - 1; i >= 0; --i)
            {
                var parameter = Parameters[i];

                if (!parameter.IsVisible)
                {
                    _DetachParameter(parameter);

                    Parameters.Remove(parameter);

                    _RaiseNotifyEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, parameter));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
