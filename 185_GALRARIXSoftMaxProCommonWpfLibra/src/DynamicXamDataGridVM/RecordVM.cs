using System;
using System.Collections.Generic;

namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM
{
    /// <summary>
    /// Record/row viewmodel for the dynamic xam datagrid.
    /// The viewmodel uses string key-value pairs.
    /// </summary>
    public class RecordVM : NotifyPropertyChanged
    {
        #region PrivateVariables

        /// <summary>
        /// Mapping of Field Name to value for the given record.
        /// </summary>
        private readonly Dictionary<string, object> mFieldToValueMap;

        /// <summary>
        /// Height associated with the record.
        /// </summary>
        private double mHeight = double.NaN;
        #endregion

        /// <summary>
        /// Constructor. Creates the empty field to value mapping.
        /// </summary>
        public RecordVM()
        {
            mFieldToValueMap = new Dictionary<string, object>();                        
        }


        #region Properties

        /// <summary>
        /// Used to retrieve or set value for a given key.
        /// </summary>
        /// <param name="key">Name of the field.</param>
        public object this[string key]
        {
            get
            {
                return mFieldToValueMap[ToFieldName(key)];
            }

            set
            {
                mFieldToValueMap[ToFieldName(key)] = value;
                // An empty property name refreshes every binding on the row, because the indexer
                // has no single property name.
                OnPropertyChanged(string.Empty);
            }

        }

        /// <summary>
        /// Gets available field names within this record.
        /// </summary>
        /// <value>List of field names.</value>
        public IList<string> FieldNames
        {
            get
            {
                // A copy is returned, so callers can change the list without affecting the record.
                return new List<string>(mFieldToValueMap.Keys);
            }
        }

        /// <summary>
        /// Gets the underlying mapping. Meant to be used only by view models
        /// derived from this class. Others should used the indexed getter/setter
        /// for accessing a given field.
        /// </summary>
        /// <value>The backing mapping.</value>
        public Dictionary<string, object> FieldToValueMap
        {
            get
            {
                return mFieldToValueMap;
            }
        }

        /// <summary>
        /// Heights associated with each record.
        /// </summary>
        public double Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                // There is no change notification, so bound views do not see updates to the
                // height.
                mHeight = value;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Adds a field with the given name if it doesn't already
        /// exist within this record.
        /// </summary>
        /// <param name="fieldName">Name of the field to add.</param>
        public void AddField(string fieldName)
        {
            if (!ContainsField(fieldName))
            {
                // New cells start as empty strings, not null.
                mFieldToValueMap.Add(fieldName, string.Empty);
            }
        }

        /// <summary>
        /// Tests for existence of a field with given name.
        /// </summary>
        /// <returns>[true|false]</returns>
        internal bool ContainsField(string fieldName)
        {
            return mFieldToValueMap.ContainsKey(fieldName);
        }

        /// <summary>
        /// Renames a field.
        /// </summary>
        /// <param name="fieldName">Field for which rename is being requested.</param>
        /// <param name="newName">New name of the field.</param>
        public void RenameField(string fieldName, string newName)
        {
            if (mFieldToValueMap.ContainsKey(fieldName))
            {
                var value = mFieldToValueMap[fieldName];
                mFieldToValueMap.Remove(fieldName);
                // If newName already exists, Add throws after the old key has been removed, and
                // the cell's value is lost.
                mFieldToValueMap.Add(newName, value);                
            }

        }

        /// <summary>
        /// Removes the given field from this record.
        /// </summary>
        /// <param name="fieldName">Name of the field to be removed.</param>
        public void RemoveField(string fieldName)
        {
            // Removing a field that is not present does nothing.
            if (ContainsField(fieldName))
            {
                mFieldToValueMap.Remove(fieldName);
            }
        } 

        /// <summary>
        /// Maps a binding key back to the name of an existing field.
        /// </summary>
        private string ToFieldName(string key)
        {
            //Need to invoke userdefined characters
            key = key.Replace("''", "^");
            key = key.Replace("@", ",");

            // An unknown field throws instead of returning null, so callers must add the field
            // first.
            if (!ContainsField(key))
                throw new FieldNotFoundException();

            return key;
        }
        #endregion
    }

    /// <summary>
    /// Exception thrown when a field is not recognized.
    /// </summary>
    public class FieldNotFoundException : Exception
    {
        public FieldNotFoundException()
            : base()
        { }
    }
}
