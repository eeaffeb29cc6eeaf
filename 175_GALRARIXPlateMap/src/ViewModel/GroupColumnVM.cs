namespace GALRARIX.PlateMap.ViewModel
{
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using DocumentModelInterface;

    /// <summary>
    /// Group Column view model.
    /// </summary>
    public class GroupColumnVM : FieldVM
    {
        /// <summary>
        /// Backup Group column.
        /// </summary>
        private GroupColumn mGroupColumn;

        /// <summary>
        /// Initializes a new instance of the GroupColumnVM class.
        /// </summary>
        /// <param name="groupColumn">Group column.</param>
        public GroupColumnVM(GroupColumn groupColumn) : base(groupColumn)
        {
            this.mGroupColumn = groupColumn;
        }

        /// <summary>
        /// Initializes a new instance of the GroupColumnVM class.
        /// </summary>
        /// <param name="originalGroupColumnVM">Original Group column view model.</param>
        public GroupColumnVM(GroupColumnVM originalGroupColumnVM)
            : this(originalGroupColumnVM.mGroupColumn.Clone() as GroupColumn)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether is Intellisense enabled.
        /// </summary>
        public bool IsIntellisenseEnabled
        {
            get
            {
                return this.mGroupColumn.IsIntellisenseEnabled;
            }

            set
            {
                    this.mGroupColumn.IsIntellisenseEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets Group column's formula.
        /// </summary>
        public string Formula
        {
            get 
            { 
                return this.mGroupColumn.Formula; 
            }

            set
            {
                this.mGroupColumn.Formula = value;
                this.OnPropertyChanged("Formula");
            }
        }

        /// <summary>
        /// Gets or sets Group column's comments.
        /// </summary>
        public string Comments
        {
            get
            {
                return this.mGroupColumn.Comments;
            }

            set
            {
                // Equal comments return early without notifying; Formula below always notifies.
                if (this.mGroupColumn.Comments == value)
                {
                    return;
                }

                this.mGroupColumn.Comments = value;
                this.OnPropertyChanged("Comments");
            }
        }

        /// <summary>
        /// Gets or sets Group column's number format.
        /// </summary>
        public NumberFormatBase NumberFormat
        {
            get
            {
                return this.mGroupColumn.NumberFormat;
            }

            set
            {
                this.mGroupColumn.NumberFormat = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is description column.
        /// </summary>
        public bool IsDescriptionColumn
        {
            get
            {
                // An exact type test, so a type derived from DescriptionColumn reports false here
                // while DescriptionColumnId, which uses is, still returns its id.
                return this.mGroupColumn.GetType() == typeof(DescriptionColumn);
            }
        }

        /// <summary>
        /// Gets description column ID.
        /// </summary>
        public int DescriptionColumnId
        {
            get
            {
                if (!(this.mGroupColumn is DescriptionColumn))
                {
                    // -1 marks a column that is not a description column.
                    return -1;
                }

                return (this.mGroupColumn as DescriptionColumn).DescriptionId;
            }
        }

        /// <summary>
        /// Gets the formula data model object.
        /// </summary>
        public IFormulaColumn FormulaDataModelObject
        {
            get
            {
                return this.mGroupColumn.FormulaDataModelObject;
            }
        }

        /// <summary>
        /// Gets or sets the content of tooltip.
        /// </summary>
        public override string ToolTipString
        {
            get
            {
               // The tooltip is the formula itself; setting the tooltip rewrites the formula and
               // raises change notices for both.
               return this.Formula;
            }

            set
            {
               this.Formula = value;
               this.OnPropertyChanged("ToolTipString");
            }
        }

        /// <summary>
        /// Gets a string representing the contents of the Field for a sample.
        /// </summary>
        /// <param name="sampleIndex">SampleID that will be evaluated for field contents.</param>
        /// <returns>A string representation of the contents of the Field for a given sample.</returns>
        public override string GetCellContents(int sampleIndex)
        {
            return this.mGroupColumn.GetContents(sampleIndex);
        }
    }
}
