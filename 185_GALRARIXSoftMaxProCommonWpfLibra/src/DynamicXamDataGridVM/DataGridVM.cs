using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;


namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM
{
    /// <summary>
    /// Provides the viewmodel for the datagrid that is based in columns and rows.
    /// Users are expected to implement the GetCellContents method to faciliate  
    /// retrieval of data to be populated in the cells.
    /// </summary>
    public class DataGridVM : NotifyPropertyChanged
    {
        #region GlobalMemberVariables

              
        /// <summary>
        /// A delegate type with no arguments or return value for autosize callbacks. This class
        /// defines no event that uses it.
        /// </summary>
        public delegate void AutoSizeEventHandler();

        /// <summary>
        /// To reload the datagrid columns based on the moving in below field.
        /// </summary>
        public event EventHandler RaiseColumnMoved;

        /// <summary>
        /// To reload the datagrid columns based on the cut operation.
        /// </summary>
        public event EventHandler RaiseColumnCut;

        /// <summary>
        /// To reload the datagrid columns based on the paste operation.
        /// </summary>
        public event EventHandler RaiseColumnPasted;

        /// <summary>
        /// The record viewmodels known to the grid.
        /// </summary>
        private readonly ObservableCollection<RecordVM> mDataRecords;

        /// <summary>
        /// The field viewmodels known to the grid.
        /// </summary>
        private readonly ObservableCollection<FieldVM> mDataFieldVMs;

        #endregion // GlobalMemberVariables

        #region Constructor

        /// <summary>
        /// Constructor. 
        /// </summary>
        public DataGridVM()
        {
            mDataRecords = new ObservableCollection<RecordVM>();
            mDataFieldVMs = new ObservableCollection<FieldVM>();
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// The dispatcher to use for invoking anything on the UIThread.
        /// </summary>
        public Dispatcher UIDispatcher { get; set; }

        /// <summary>
        /// Gets the list of fields.
        /// </summary>
        /// <value>Indexed collection of fields.</value>
        public Collection<FieldVM> DataFields
        {
            get 
            {
                return mDataFieldVMs;
            }
        }

        /// <summary>
        /// Gets a readonly collection of records.
        /// </summary>
        /// <value>Records collection.</value>
        public IEnumerable<RecordVM> DataRecords
        {
            get
            {
                // The live collection is returned as IEnumerable, so callers can read it but this
                // type offers them no way to add to it.
                return mDataRecords;
            }
        }

        /// <summary>
        /// Gets the selected fields.
        /// </summary>
        /// <returns>List of selected fields</returns>
        public IEnumerable<FieldVM> SelectedFields
        {
            get
            {
                // A new collection is built on each read, in column order, so the last item is the
                // selected column furthest to the right.
                Collection<FieldVM> selectedFieldVMs = new Collection<FieldVM>();
                foreach (FieldVM eachField in DataFields)
                {
                    if (eachField.IsSelected)
                        selectedFieldVMs.Add(eachField);                       
                }

                return selectedFieldVMs;
            }
        }

        public FieldVM LastSelectedField
        {
            get
            {
                // The cast works because SelectedFields returns a Collection, which implements
                // IList.
                IList<FieldVM> selectedFields = SelectedFields as IList<FieldVM>;

                if (selectedFields != null && selectedFields.Count > 0)
                {
                    return selectedFields[selectedFields.Count - 1];
                }

                return null;
            }
        }
        public int LastSelectedFieldIndex
        {
            get
            {
                // LastSelectedField rebuilds the selection on each read, so this getter builds it
                // twice.
                if (LastSelectedField != null)
                {
                    return IndexOfField(LastSelectedField);
                }

                return -1;
            }
        }

        public bool IsAnyVisibleFieldsSelected
        {
            get
            {
                foreach (FieldVM eachField in mDataFieldVMs)
                {
                    if (eachField.IsVisible)
                    {
                        if (eachField.IsSelected)
                            return true;

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating if the column selection is contiguous.
        /// </summary>
        public bool IsFieldsSelectedContiguously
        {
            get
            {
                bool result = true;

                Collection<FieldVM> selectedFields = new Collection<FieldVM>();

                // create temporary list of selected FieldVMs prior to iteration
                foreach (FieldVM eachField in mDataFieldVMs)
                {
                    if (eachField.IsSelected)
                        selectedFields.Add(eachField);
                }

                int previousFieldIndex = -1;
                foreach (FieldVM eachField in selectedFields)
                {
                    int currentFieldIndex = mDataFieldVMs.IndexOf(eachField);
                    // The selection is in column order, so any gap between two neighbouring
                    // selected columns makes it non-contiguous. Hidden columns count as columns
                    // here.
                    if ((previousFieldIndex != -1) && ((currentFieldIndex - previousFieldIndex) != 1))
                    {
                        result = false;
                        break;
                    }
                    previousFieldIndex = currentFieldIndex;
                }

                // An empty selection counts as not contiguous.
                return (selectedFields.Count != 0) ? result : false;
            }
        }

        /// <summary>
        /// Gets the number of fields provided in the object.
        /// </summary>
        /// <value>Number of fields.</value>
        public int NumberOfFields
        {
            get
            {
                return mDataFieldVMs.Count;
            }
        }

        /// <summary>
        /// Provides an index of matching field.
        /// </summary>
        /// <param name="field">The field for which index is being requested.</param>
        /// <returns>Index</returns>
        public int IndexOfField(FieldVM field)
        {
            return mDataFieldVMs.IndexOf(field);
        }
        /// <summary>
        /// Gets the number of records provided in the object.
        /// </summary>
        /// <value>Number of records.</value>
        public int NumberOfRecords
        {
            get
            {
                return mDataRecords.Count;
            }            
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Subscribes the fields changed.
        /// </summary>
        /// <param name="collectionChangedHandler">The collection changed handler.</param>
        public void SubscribeFieldsChanged(NotifyCollectionChangedEventHandler collectionChangedHandler)
        {
            mDataFieldVMs.CollectionChanged += collectionChangedHandler;
        }

        /// <summary>
        /// Unsubscribes the fields changed.
        /// </summary>
        /// <param name="collectionChangedHandler">The collection changed handler.</param>
        public void UnsubscribeFieldsChanged(NotifyCollectionChangedEventHandler collectionChangedHandler)
        {
            mDataFieldVMs.CollectionChanged -= collectionChangedHandler;
        }

        /// <summary>
        /// Removes all currently known fields.
        /// </summary>
        public void ClearFields()
        {
            // The clear runs synchronously on the UI dispatcher, so bound views see collection
            // changes only on their own thread.
            InvokeOnUIThread((object e, EventArgs m) => mDataFieldVMs.Clear());                        
        }

        /// <summary>
        /// Provides a field at specified index.
        /// </summary>
        /// <param name="fieldIndex">Index for which field is being requested.</param>
        /// <returns>The field at the given index.</returns>
        public FieldVM GetField(int fieldIndex)
        {
            // An index out of range throws.
            return mDataFieldVMs[fieldIndex];
        }


        /// <summary>
        /// Adds a new field viewmodel. This will internally add it to the
        /// underlying records as well..
        /// </summary>
        /// <param name="fieldVM">FieldVM being added.</param>
        /// <param name="isUpdateValues">[true|false]</param>
        public void AddField(FieldVM fieldVM, bool isUpdateValues)
        {
            // Every record gets an empty cell for the field before the grid sees the column, so
            // bindings to the new name always find a key.
            AddFieldToRecordSet(fieldVM);
            InvokeOnUIThread((object e, EventArgs m) => mDataFieldVMs.Add(fieldVM));
        
            // The field is already in the collection here, because the dispatcher call has
            // completed, so IndexOf finds it.
            UpdateHiddenFieldFlags(mDataFieldVMs.IndexOf(fieldVM));

            if (isUpdateValues)
                UpdateField(fieldVM);
        }

        /// <summary>
        /// Adds a new record viewmodel. This will internally
        /// add it onto the underlying records as well.
        /// </summary>
        /// <param name="recordVM">RecordVM being added</param>
        /// <param name="isUpdateRecord">[true|false]</param>
        public void AddRecord(RecordVM recordVM, bool isUpdateRecord)
        {
            // Examine the newly added record VM. This will be 
            // inspected to see if it contains all fields.
            // The datasource must provide for all fields, but
            // it's still good to defensively check for records
            // that may have not provided values for all available
            // fields.

            foreach (FieldVM eachField in mDataFieldVMs)
            {
                // Blank cells are added for any missing fields so the indexer never throws
                // FieldNotFoundException for a known column.
                if (!recordVM.ContainsField(eachField.Name))
                {
                    recordVM.AddField(eachField.Name); // Blank values are set for fields unavailable in record
                }
            }

            InvokeOnUIThread((object e, EventArgs m) => mDataRecords.Add(recordVM));      

            if (isUpdateRecord)
                UpdateRecord(recordVM);
        }


        /// <summary>
        /// Selects the match on right-click operation.
        /// </summary>
        /// <param name="field">Field where right-click event was fired.</param>
        public void SelectOnRightClick(FieldVM field)
        {
            // Right-clicking a column that is already selected keeps the whole selection, so a
            // context menu can act on several columns.
            if (field.IsSelected)
                return;

            field.IsSelected = true;
            DeSelectOtherFields(field);
        }

        /// <summary>
        /// De-selects other fields except matching field.
        /// </summary>
        /// <param name="field">Field to be excluded.</param>
        private void DeSelectOtherFields(FieldVM field)
        {
            foreach (FieldVM eachField in mDataFieldVMs)
            {
                if(!ReferenceEquals(eachField, field))
                    eachField.IsSelected = false;
            }
        } 

        /// <summary>
        /// Searches and provides a field for matching name.
        /// </summary>
        /// <param name="name">Name of the field being requested.</param>
        /// <returns>FieldVM of match; null otherwise</returns>
        public FieldVM GetField(string name)
        {
            foreach (FieldVM eachField in mDataFieldVMs)
            {
                // The first field with a matching name is returned. Names are expected to be
                // unique.
                if (eachField.Name == name)
                    return eachField;
            }
            return null;
        }

        /// <summary>
        /// Removes all currently known records.
        /// </summary>
        public void ClearRecords()
        {            
      
            InvokeOnUIThread((object e, EventArgs m) => mDataRecords.Clear());
        }

        /// <summary>
        /// Deselects all fields.
        /// </summary>
        public void UnselectAll()
        {
            foreach (FieldVM eachField in mDataFieldVMs)
            {
                eachField.IsSelected = false;
            }
        }

        /// <summary>
        /// Hides selected fields.
        /// </summary>
        public void HideSelectedFields()
        {
            for (int index = 0; index < mDataFieldVMs.Count; index++)
            {
                if (mDataFieldVMs[index].IsSelected)
                {
                    // Hiding a column changes only visibility, not the collection, so walking by
                    // index is safe here.
                    HideField(index);
                }
            }
        }

        /// <summary>
        /// Hides the given field.
        /// </summary>
        /// <param name="fieldIndex">Index of the field being hidden.</param>
        private void HideField(int fieldIndex)
        {
            mDataFieldVMs[fieldIndex].IsVisible = false;
            UpdateHiddenFieldFlags(fieldIndex);
        }


        /// <summary>
        /// Hides the given field.
        /// </summary>
        /// <param name="field">The field being hidden.</param>
        public void HideField(FieldVM field)
        {
            // A field that is not in the grid gives index -1, and HideField(int) then throws.
            HideField(mDataFieldVMs.IndexOf(field));
        }
      
        /// <summary>
        /// Deletes a field at matching index.
        /// </summary>
        /// <param name="fieldIndex">The field index.</param>
        public void DeleteField(int fieldIndex)
        {
            FieldVM fieldVM = mDataFieldVMs[fieldIndex];
            DeleteField(fieldVM);
        }

        /// <summary>
        /// Deletes the given field.
        /// </summary>
        /// <param name="field">The field being deleted.</param>
        private void DeleteField(FieldVM field)
        {
            // The cells are removed from the records before the column goes, so no record keeps
            // data for a column that no longer exists.
            RemoveFieldFromRecordSet(field);
            // This removal is not routed through the UI dispatcher, unlike adding and clearing.
            mDataFieldVMs.Remove(field);
        }

        /// <summary>
        /// Adds the given field at a given field index. 
        /// </summary>
        /// <param name="field">The field that is being added.</param>
        /// <param name="index">Index against which the insertion is done.</param>
        /// <param name="isUpdateField">[true|false]</param>
        public void AddField(FieldVM field, int index, bool isUpdateField)
        {
            AddFieldToRecordSet(field);
            InvokeOnUIThread((object e, EventArgs m) => 
                mDataFieldVMs.Insert(index, field));
            // The neighbours of the insert position get their hidden-column flags updated for the
            // new layout.
            UpdateHiddenFieldFlags(index);

            if (isUpdateField)
                UpdateField(field);
        }
        
        /// <summary>
        /// Sets the underlying data for given field on specified record
        /// and row index.
        /// </summary>
        /// <param name="fieldName">Field for which data is being set.</param>
        /// <param name="rowIndex">Row index for which data is being set.</param>
        /// <param name="data">Data being set.</param>
        public void SetRecordData(string fieldName, int rowIndex, string data)
        {
            // A row index at or beyond the record count is ignored with no error. A negative index
            // is not checked.
            if (rowIndex < mDataRecords.Count)
            {
                if (!mDataRecords[rowIndex].ContainsField(fieldName))
                {
                    mDataRecords[rowIndex].AddField(fieldName);
                }

                // The cell is created first if missing, so this indexer assignment does not throw.
                mDataRecords[rowIndex][fieldName] = data;
            }
        }

        #region Private

        /// <summary>
        /// Removes a field from underlying records.
        /// </summary>
        /// <param name="field">Field being removed from the matching record.</param>
        private void RemoveFieldFromRecordSet(FieldVM field)
        {
            foreach (RecordVM eachRecord in mDataRecords)
            {
                eachRecord.RemoveField(field.Name);
            }
        } 

        #endregion // Private

        /// <summary>
        /// Displays all currently hidden fields.
        /// </summary>
        public void ShowAllFields()
        {
            foreach (FieldVM eachField in mDataFieldVMs)
            {
                eachField.IsVisible = true;
                UpdateHiddenFieldFlags(mDataFieldVMs.IndexOf(eachField));
            }
        }


        /// <summary>
        /// Moves a field from specified old location to new location.
        /// </summary>
        /// <param name="oldIndex">Old field index for the field being moved.</param>
        /// <param name="newIndex">Current field index for the field being moved.</param>
        public virtual void MoveField(int oldIndex, int newIndex)
        {
            // A move changes the neighbours at both the old and the new position, so both are
            // updated. The old position now holds a different field.
            mDataFieldVMs.Move(oldIndex, newIndex);
            UpdateHiddenFieldFlags(oldIndex);
            UpdateHiddenFieldFlags(newIndex);
        }


        /// <summary>
        /// Based on visibility of control, flags are updated on fields to show or hide left-margin from headers.
        /// </summary>
        /// <param name="fieldIndex">Index of the field that is being updated.</param>
        public void UpdateHiddenFieldFlags(int fieldIndex)
        {
            // An index of -1 passes this check and then throws on the indexer.
            if (fieldIndex < mDataFieldVMs.Count)
            {
                // First, this field's visibility is pushed onto its neighbours' facing flags.
                if (!mDataFieldVMs[fieldIndex].IsVisible) // Update all neighbors
                {
                    if ((fieldIndex - 1) >= 0)
                    {
                        mDataFieldVMs[fieldIndex - 1].IsFieldToTheRightHidden = true;
                    }

                    if ((fieldIndex + 1) < mDataFieldVMs.Count)
                    {
                        mDataFieldVMs[fieldIndex + 1].IsFieldToTheLeftHidden = true;
                    }

                }
                else
                {
                    if ((fieldIndex - 1) >= 0)
                    {
                        mDataFieldVMs[fieldIndex - 1].IsFieldToTheRightHidden = false;
                    }

                    if ((fieldIndex + 1) < mDataFieldVMs.Count)
                    {
                        mDataFieldVMs[fieldIndex + 1].IsFieldToTheLeftHidden = false;
                    }

                }

                // Sets visiblity flags dependent on neighbors
                if ((fieldIndex - 1) >= 0 && !mDataFieldVMs[fieldIndex - 1].IsVisible)
                {
                    mDataFieldVMs[fieldIndex].IsFieldToTheLeftHidden = true;
                }
                else
                {
                    mDataFieldVMs[fieldIndex].IsFieldToTheLeftHidden = false;
                }

                if ((fieldIndex + 1) < mDataFieldVMs.Count && !mDataFieldVMs[fieldIndex + 1].IsVisible)
                {
                    mDataFieldVMs[fieldIndex].IsFieldToTheRightHidden = true;
                }
                else
                {
                    mDataFieldVMs[fieldIndex].IsFieldToTheRightHidden = false;
                }
            }
        }

        /// <summary>
        /// Renames a field and ensures that references to the old name 
        /// are maintained as needed for underlying data.
        /// </summary>
        /// <param name="field">The field being renamed.</param>
        /// <param name="newName">New name of the provided field.</param>
        public void RenameField(FieldVM field, string newName)
        {
            // The record keys are renamed first, while field.Name still holds the old name to look
            // them up by.
            RenameFieldMapInRecords(field.Name, newName);
            field.Name = newName;
            // Setting the header label also resets Width to NaN, so the column resizes to its new
            // caption.
            field.HeaderLabel = newName;
        }
        
        /// <summary>
        /// Updates the records within the matching field.
        /// </summary>
        /// <param name="fieldVM">Field being updated.</param>
        public void UpdateField(FieldVM fieldVM)
        {
            // Can cause a performance hit. Calling GetCellContents many times unnecessarily 
            // Records count can be as high as 1000.
            for (int recordIndex = 0; recordIndex < mDataRecords.Count; recordIndex++)
            {
                // One call per record, so the cost grows with the record count.
                string contents = fieldVM.GetCellContents(recordIndex);
                SetRecordData(fieldVM.Name, recordIndex, contents);
            }
        }

        /// <summary>
        /// Updates a single record within all known fields.
        /// </summary>
        /// <param name="recordVM">The record being updated.</param>
        public void UpdateRecord(RecordVM recordVM)
        {
            // A record that is not in the grid is ignored with no error.
            int recordIndex = mDataRecords.IndexOf(recordVM);

            if (recordIndex != -1)
            {
                foreach (FieldVM eachField in mDataFieldVMs)
                {
                    string contents = eachField.GetCellContents(recordIndex);
                    SetRecordData(eachField.Name, recordIndex, contents);
                }
            }
        }

        /// <summary>
        /// Adds a field to the underlying record set.
        /// </summary>
        /// <param name="field">Field being added.</param>
        private void AddFieldToRecordSet(FieldVM field)
        {
            foreach (RecordVM eachRecordWithoutField in mDataRecords)
            {
                if (!eachRecordWithoutField.ContainsField(field.Name))
                {
                    eachRecordWithoutField.AddField(field.Name);
                }
            }
        } 

        /// <summary>
        /// Check if move flag is allowed.
        /// </summary>
        /// <param name="oldField">Old Fields</param>
        /// <param name="newField">New Fields</param>
        /// <returns>True if allowed; false otherwise.</returns>
        public virtual bool IsMoveFieldAllowed(FieldVM oldField, FieldVM newField)
        {
            return true;
        }

        /// <summary>
        /// To force the autosize of the columns based on the data.
        /// </summary>
        public void AutoSizeSelectedFields()
        {
            foreach (var item in SelectedFields)
            {
                // A width of NaN makes the WPF grid size the column to fit its content.
                item.Width = double.NaN;
            }
        }
        
        #region InternalMethods


        /// <summary>
        /// Renames the map provided in records internally.
        /// </summary>
        /// <param name="oldName">Old name provided in records.</param>
        /// <param name="newName">New name provided in the records.</param>
        public void RenameFieldMapInRecords(string oldName, string newName)
        {
            foreach (RecordVM eachRecord in mDataRecords)
            {
                eachRecord.RenameField(oldName, newName);
            }
        }
        /// <summary>
        /// Schedules execution of specified method on UI thread.
        /// </summary>
        /// <param name="eventHandler">EventHandler attached to the method being requested.</param>
        public void InvokeOnUIThread(EventHandler eventHandler)
        {
            if (UIDispatcher != null)
            {
                // Invoke runs the handler and waits for it to finish. With Send priority it runs
                // ahead of other queued work.
                UIDispatcher.Invoke(DispatcherPriority.Send, eventHandler, null, null);
            }
            else
            {
                // Without a dispatcher, the calling thread's own dispatcher is used, and the
                // handler runs directly on that thread.
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Send, eventHandler, null, null);
            }
        }       


        /// <summary>
        /// To reload the datagrid columns based on the moving in below field.
        /// </summary>
        public void RaiseColumnMovedEvent()
        {
            if (RaiseColumnMoved != null)
            {
                // The sender and arguments are null, so handlers cannot tell which column moved.
                RaiseColumnMoved(null, null);
            }
        }

        /// <summary>
        /// To reload the datagrid columns based on the cut operation.
        /// </summary>
        /// <param name="cutColumnName">Cut Column Name</param>
        public void RaiseColumnCutEvent(string cutColumnName)
        {
            if (RaiseColumnCut != null)
            {
                // The column name is passed as the sender, so handlers must cast the sender to
                // string.
                RaiseColumnCut(cutColumnName, null);
            }
        }

        /// <summary>
        /// To reload the datagrid columns based on the paste operation.
        /// </summary>
        /// <param name="pastedColumnName">Pasted Column Name</param>
        public void RaiseColumnPasteEvent(string pastedColumnName)
        {
            if (RaiseColumnPasted != null)
            {
                RaiseColumnPasted(pastedColumnName, null);
            }
        }
        #endregion // InternalMethods


        #endregion // Public Methods
    }
}
