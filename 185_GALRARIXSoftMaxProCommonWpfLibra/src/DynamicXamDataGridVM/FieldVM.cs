using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;

namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM
{
    /// <summary>
    /// View model class of a field (a AKA column).
    /// Provides necessary behavior needed to make changes to the underlying
    /// field in the model.
    /// </summary>
    public class FieldVM : NotifyPropertyChanged,IEquatable<FieldVM>
    {
        #region PrivateVariables

        /// <summary>
        /// FieldVM is selected.
        /// </summary>
        private bool mIsSelected;

        /// <summary>
        /// Whether the field to the right of this one is hidden.
        /// </summary>
        private bool mIsFieldToTheRightHidden;

        /// <summary>
        /// Whether the field to the left of this one is hidden.
        /// </summary>
        private bool mIsFieldToTheLeftHidden;
      
        /// <summary>
        /// The underlying field from the model that this
        /// view model represents.
        /// </summary>
        protected Field mField;
        #endregion

        /// <summary>
        /// Constructor to create the fieldvm for the given field.
        /// </summary>
        /// <param name="field">The underlying field from the model that this
        /// view model represents.</param>
        public FieldVM(Field field)
        {
            mField = field;
        }

        #region Properties

        /// <summary>
        /// Gets and sets name of the field
        /// </summary>
        /// <value>Name of the field;</value>
        public string Name
        {
            get
            {
                return mField.Name;
            }
            set
            {
                // Changing the name here does not rename the record keys; use
                // DataGridVM.RenameField so the cells follow the column.
                mField.Name = value;
                OnPropertyChanged<string>(() => Name);
            }
        }

        /// <summary>
        /// Gets and sets header label of the field. 
        /// This is used by the grid for rendering the top header.
        /// </summary>
        /// <value>Header label;</value>
        public string HeaderLabel
        {
            get
            {
                return mField.HeaderLabel;
            }
            set
            {                
                mField.HeaderLabel = value;
                OnPropertyChanged<string>(()=>HeaderLabel);
                // Resetting the width to NaN lets the grid autosize the column after a header
                // change.
                Width = double.NaN;
            }  
        }

        /// <summary>
        /// Gets and sets whether the field is visible.
        /// If not this field will be rendered as collapsed and visibility to the grid.
        /// </summary>
        /// <value>Visiblity of the field</value>
        public bool IsVisible
        {
            get 
            {
                return mField.IsVisible;
            }
            set
            {
                mField.IsVisible = value;
                OnPropertyChanged<Boolean>(()=>IsVisible);
            }
        }

        #region IsFieldSelected

        /// <summary>
        /// Gets and sets whether the field is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // There is no change check, so every write raises PropertyChanged.
                mIsSelected = value;
                OnPropertyChanged<Boolean>(() => IsSelected);
            }
        }
        #endregion

        /// <summary>
        /// Maintained by DataGridVM.UpdateHiddenFieldFlags for drawing a header margin next to a
        /// hidden column.
        /// </summary>
        public bool IsFieldToTheLeftHidden
        {
            get
            {
                return mIsFieldToTheLeftHidden;
            }
            set
            {
                mIsFieldToTheLeftHidden = value;
                OnPropertyChanged<Boolean>(()=>IsFieldToTheLeftHidden);
            }
        }

        public bool IsFieldToTheRightHidden
        {
            get
            {
                return mIsFieldToTheRightHidden;
            }
            set
            {
                mIsFieldToTheRightHidden = value;
                OnPropertyChanged<Boolean>(() => IsFieldToTheRightHidden);
            }
        }

        #region FieldWidth
        /// <summary>
        /// FieldWidth's associated with each field.
        /// </summary>
        public double Width
        {
            get
            {
                return mField.Width;
            }
            set
            {
                mField.Width = value;
                OnPropertyChanged<double>(() => Width);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Gets and sets tooltip string.
        /// </summary>
        public virtual string ToolTipString {
            get
            {
                return Name;
            }
            set
            {
                // Setting the tooltip renames the field itself, because the tooltip text is the
                // name.
                Name = value;
                OnPropertyChanged<string>(() => ToolTipString);
            }
        }

        /// <summary>
        /// Gets the required contents of the cell for the cell at requested
        /// index within the record set. 
        /// </summary>
        /// <param name="recordIndex">Index of the record for which cell content is being requested</param>
        /// <returns>The cell contents for provided index.</returns>
        public virtual string GetCellContents(int recordIndex)
        {
            return mField.GetContents(recordIndex);
        }

        #region Equality members.

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses Name to match Equals. A name change while the field is a key in a
            // hash-based collection will break lookups.
            return Name.GetHashCode();
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(FieldVM other)
        {
            // Fields are equal when their names match, even across different grids. A null
            // argument throws.
            if (other.Name == this.Name)
                return true;
            else
                return false;
        }
                
                /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            FieldVM other = obj as FieldVM;
            if (other == null)
                return base.Equals(other);
            else
		return Equals(other);
        }

        #endregion



    }
}
