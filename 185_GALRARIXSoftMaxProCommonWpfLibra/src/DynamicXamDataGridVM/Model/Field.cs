using System;

namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model
{
    /// <summary>
    /// Individual field within the datasource. This class must be derived
    /// from and one or more methods must be overridden to faciliate 
    /// population of the grid with actual values.
    /// </summary>
    public class Field
    {
        #region Member Variables

        /// <summary>
        /// Name of the field which is used for internal mapping
        /// in the viewmodel. Names of all fields within a given
        /// record set must be unique. There are special characters
        /// that cannot be used within here (for e.g. comma)
        /// </summary>
        protected string mName = string.Empty;

        /// <summary>
        /// Label to be rendered on the header for this field.
        /// There are no restrictions on the characters within the 
        /// label.
        /// </summary>
        protected string mHeaderLabel = string.Empty;

        /// <summary>
        /// Visibility of the field.
        /// </summary>
        private bool mIsVisible = true;

        /// <summary>
        /// FieldWidth's associated with each field.
        /// </summary>
        private double mWidth = double.NaN;

        #endregion // Member Variables

        #region Properties

        /// <summary>
        /// Gets and sets name of the field
        /// </summary>
        /// <value>Name of the field;</value>
        public virtual string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        /// <summary>
        /// Gets and sets header label of the field (This is used by the grid for rendering the top header).
        /// </summary>
        /// <value>Header label;</value>
        public virtual string HeaderLabel
        {
            get
            {
                return mHeaderLabel;
            }
            set
            {
                mHeaderLabel = value;
            }
        }

        /// <summary>
        /// Gets and sets whether the field is visible or not.
        /// If not this field will be rendered as collapsed and visibility to the grid.
        /// </summary>
        /// <value>Visiblity of the field</value>
        public bool IsVisible
        {
            get
            {
                return mIsVisible;
            }
            set
            {
                mIsVisible = value;
            }
        }

        /// <summary>
        /// Gets or Sets Width of the field.
        /// </summary>
        public double Width
        {
            get
            {
                return mWidth;
            }
            set
            {                
                mWidth = value;                
            }
        }
       
        #endregion // Properties

        #region MethodsToBeOverridden

        /// <summary>
        /// Gets the required contents of the cell for the cell at requested
        /// index within the record set. 
        /// </summary>
        /// <param name="recordIndex">Index of the record for which cell content is being requested</param>
        /// <returns>The cell contents for provided index.</returns>
        public virtual string GetContents(int recordIndex)
        {
            // The same placeholder text is returned for every record index.
            return "testField1";
        } 

        /// <summary>
        /// Deep clones the corresponding object.
        /// </summary>
        /// <returns>Cloned object</returns>
        public virtual Object Clone()
        {
            // A derived class must override Clone, or the copy will be a plain Field that has lost
            // its derived behaviour.
            Field field = new Field();
            CopyField(field);
            return field;
        }
        #endregion // MethodsToBeOverridden

        #region Protected Methods

        /// <summary>
        /// Copies the Field object
        /// </summary>
        /// <param name="cloneField">Cloned Field object</param>
        protected void CopyField(Field cloneField)
        {
            // All four fields are value types or strings, so this copy shares no mutable state
            // with the source.
            cloneField.mName = this.mName;
            cloneField.mHeaderLabel = this.mHeaderLabel;
            cloneField.mIsVisible = this.mIsVisible;
            cloneField.mWidth = this.mWidth;
        }
        #endregion
    }
}
