/*
 * A grid field for one column of a group section that keeps its own formula, comments, number
 * format and intellisense flag, and passes renames, formula edits and number-format edits on to
 * two data-model objects once SetDataModel has attached them. Until then the column works
 * detached: Formula returns the locally stored text, IsListColumn is false and GetContents returns
 * empty strings. Clone copies the values into a new column but not the data-model references, so
 * the copy is detached and its Formula setter writes only locally.
 */
using DocumentModelInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;

namespace GALRARIX.PlateMapModel
{
    public class GroupColumn : Field
    {
        private string mFormula = string.Empty;
        private string mComments = string.Empty;
        /// <summary>
        /// Both data-model references are null until SetDataModel is called, and every member that
        /// reaches a data model checks for null first and falls back to local state.
        /// </summary>
        private IFormulaColumn mGroupColumnDataModel;
        private IGroupSection mGroupDataModel;
        private NumberFormatBase mNumberFormat = new NumberFormatBase();
        private bool mIsIntellisenseEnabled;

        /// <summary>
        /// Only the setter is overridden. The rename is sent to the group data model while mName
        /// still holds the old name, and only then does base.Name change.
        /// </summary>
        public override string Name
        {
            set
            {
                if (mName != value)
                {
                    RenameColumnInDataModel(mName, value);
                    base.Name = value;
                }
            }
        }

        public string Formula
        {
            // When attached, the text comes from the formula data model rather than from mFormula.
            get
            {
                if (mGroupColumnDataModel == null)
                {
                    return mFormula;
                }

                return mGroupColumnDataModel.GetFormula().GetFormula();
            }
            set
            {
                // The formula is sent to the group data model under the current Name and then
                // stored locally. There is no equality check, so setting the same text again still
                // writes to the data model.
                SetColumnFormulaToDataModel(value);
                mFormula = value;
            }
        }

        public string Comments
        {
            get
            {
                return mComments;
            }
            set
            {
                if (mComments != value)
                {
                    // The stored value is trimmed and null becomes empty, so "  note " is stored
                    // as "note". The inequality check compares the untrimmed value.
                    mComments = (value ?? string.Empty).Trim();
                }
            }
        }

        public bool IsListColumn
        {
            get
            {
                return mGroupColumnDataModel != null && mGroupColumnDataModel.IsListColumn();
            }
        }

        public IFormulaColumn FormulaDataModelObject
        {
            get { return mGroupColumnDataModel; }
        }

        /// <summary>
        /// The getter returns the local instance. The setter pushes the format to the formula data
        /// model's formula object, not through the group data model that Formula uses.
        /// </summary>
        public NumberFormatBase NumberFormat
        {
            get
            {
                return mNumberFormat;
            }
            set
            {
                SetNumberFormatToDataModel(value);
                mNumberFormat = value;
            }
        }

        public bool IsIntellisenseEnabled
        {
            get
            {
                return mIsIntellisenseEnabled;
            }
            set
            {
                mIsIntellisenseEnabled = value;
            }
        }

        /// <summary>
        /// Attaches the column to its data models. Nothing stored locally is pushed at this point,
        /// so values set earlier reach the data model only when they are set again.
        /// </summary>
        public void SetDataModel(IFormulaColumn formulaDataModel, IGroupSection groupDataModel)
        {
            mGroupColumnDataModel = formulaDataModel;
            mGroupDataModel = groupDataModel;
        }

        private void RenameColumnInDataModel(string oldName, string newName)
        {
            if (mGroupDataModel != null)
            {
                mGroupDataModel.RenameColumn(oldName, newName);
            }
        }

        private void SetColumnFormulaToDataModel(string formula)
        {
            if (mGroupDataModel != null)
            {
                mGroupDataModel.SetColumnFormula(Name, formula);
            }
        }

        private void SetNumberFormatToDataModel(NumberFormatBase numberFormat)
        {
            if (mGroupColumnDataModel != null)
            {
                mGroupColumnDataModel.GetFormula().SetNumberFormat(numberFormat);
            }
        }

        /// <summary>
        /// Reads the cell through the formula data model and casts the record index to uint for
        /// that call.
        /// </summary>
        public override string GetContents(int recordIndex)
        {
            if (mGroupColumnDataModel != null)
            {
                return mGroupColumnDataModel.GetCellContents((uint)recordIndex);
            }
            return string.Empty;
        }

        public override object Clone()
        {
            var cloneGroupColumn = new GroupColumn();
            CopyGroupColumn(cloneGroupColumn);
            return cloneGroupColumn;
        }

        /// <summary>
        /// This method is protected so derived column types can copy this shared state into their
        /// own clones. The number format is rebuilt from its five fields, so the clone gets its own
        /// NumberFormatBase instance instead of sharing this one.
        /// </summary>
        protected void CopyGroupColumn(GroupColumn cloneGroupColumn)
        {
            base.CopyField(cloneGroupColumn);
            cloneGroupColumn.Formula = Formula;
            cloneGroupColumn.Comments = Comments;
            cloneGroupColumn.NumberFormat = new NumberFormatBase(NumberFormat.mUseScientificNotation, NumberFormat.mUseDecimalPlaces, NumberFormat.mNumDecimalPlaces, NumberFormat.mUseSignificantFigures, NumberFormat.mNumSignificantFigures);
            cloneGroupColumn.IsIntellisenseEnabled = IsIntellisenseEnabled;
        }

        public override string ToString()
        {
            return mName;
        }
    }
}
