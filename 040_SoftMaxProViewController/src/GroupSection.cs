/*
 * GroupSection presents one plate-map group as a document section, pairing the group with its
 * GroupSectionFromSamples model and a GroupTableViewModel built over it. Column operations (add,
 * edit, rename, delete, hide, resize, cut, copy, paste) go to the table view model or the group.
 * Each one then recalculates through the parent document or DocumentController, raises the
 * section-modified event, and in most cases writes an audit message. The three fields mGroup,
 * mGroupSectionModel and mGroupTableViewModel are shared by nearly every member, so
 * InitializeGroupSection must run before the section is used. Dialog work is split in two:
 * EditGroup, EditSelectedColumn and AddNewColumn build editor view models, and the matching Commit
 * methods apply what the user confirmed. A cut is tracked locally, while copied columns are stored
 * on the document controller, where the paste logic looks for them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

using GALRARIX.Import.Interfaces;
using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PlateMapModel;

using SoftMaxPro.AuditTrail;
using SoftMaxPro.Enums;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.Utilities.NumberFormatting;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.ViewController.AuditTrail.Messages;

using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;

namespace SoftMaxPro.ViewController
{
	/// <summary>
	/// Represents the section containing groups.
	/// </summary>
	public class GroupSection : SummaryContainerSection
	{
		#region Protected Service Members
		
		/// <summary>
		/// Section data model that answers formula lookups and supplies group blank measurements;
		/// its Name is kept equal to the group's name.
		/// </summary>
		protected GroupSectionFromSamples mGroupSectionModel;
		/// <summary>
		/// The group whose columns are displayed; SetGroup replaces it, so callers should not hold
		/// on to an earlier instance.
		/// </summary>
		protected GALRARIX.PlateMapModel.Group mGroup;
		/// <summary>
		/// Table view model over mGroup that owns column selection, visibility, cut and copy
		/// buffers, and export.
		/// </summary>
		protected GroupTableViewModel mGroupTableViewModel;
		/// <summary>
		/// Set only in InitializeGroupSection and returned unchanged by GetExperimentName.
		/// </summary>
		private string parentExperimentName;

		/// <summary>
		/// Compared with GroupColumnVM.DescriptionColumnId to tell which of the group's two sample
		/// descriptors a description column shows.
		/// </summary>
		private const int SampleDescriptor1ColumnId = 1;
		private const int SampleDescriptor2ColumnId = 2;
		
		#endregion

		#region Event Handler

		/// <summary>
		/// Invoked with no arguments by OnCopySelectedColumnsToClipboardEvent at the end of
		/// CopyColumn, after the copied columns have been stored.
		/// </summary>
		public event CopySelectedColumnsToClipboardEventHandler ClipboardEventHandler;

		#endregion

		#region Public Properties

		/// <summary>
		/// Fixed estimate of 400, whatever the number of rows or columns.
		/// </summary>
		public override double ApproximateHeight
		{
			get { return 400; }
		}
		#endregion
		/// <summary>
		/// True from CutColumn until the next CopyColumn or PasteColumn. It decides whether a paste
		/// takes the table view model's cut columns or the document controller's copied columns.
		/// </summary>
		private bool doesCutColumnClipboardHaveData = false;


		#region Constructor
		/// <summary>
        /// Parameterless constructor.
	    /// </summary>
	    public GroupSection()
		{
        }

		/// <summary>
		/// Sets only Parent; the group, model and table fields stay null until
		/// InitializeGroupSection is called.
		/// </summary>
		public GroupSection(ISectionContainer parent)
		{
			Parent = parent;
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentExperiment"></param>
        /// <param name="group"></param>
        /// <param name="groupSectionModel" ></param>        
        public GroupSection(ExperimentSection parentExperiment, Group group, GroupSectionFromSamples groupSectionModel, IDocumentController documentController)
        {
            // Delegates to InitializeGroupSection, which an instance made by another constructor
            // can call later in the same way.
            InitializeGroupSection(parentExperiment, group, groupSectionModel, documentController);
        }

        #endregion

        public void InitializeGroupSection(IExperimentSection parentExperiment, Group group, GroupSectionFromSamples groupSectionModel, IDocumentController documentController)
        {
            // The base initialization runs first because DocumentController and
            // mNotesEditorViewModel, used below, are set up there.
            InitializeSummaryContainerSection(parentExperiment, groupSectionModel, documentController, parentExperiment.ParentDocument);

            mGroup = group;
            mGroupSectionModel = groupSectionModel;
            // The model takes the group's name so that the Name getter, which reads the model,
            // reports the group's name from the start.
            mGroupSectionModel.Name = mGroup.Name;

            // The group is attached to this section's model before the table view model is built
            // over it.
            mGroup.SetDataModel(mGroupSectionModel);
            mGroupTableViewModel = new GroupTableViewModel(mGroup);
            mGroupTableViewModel.ShowSampleRows = true;

            // Notes in a group section cannot take images or section images.
            mNotesEditorViewModel.IsAddImageOptionAvailable = false;
            mNotesEditorViewModel.IsAddSectionImageOptionAvailable = false;

            mGroupTableViewModel.RaiseColumnMoved += mGroupTableViewModel_RaiseColumnMoved;
            mGroupTableViewModel.RaiseColumnCut += mGroupTableViewModel_RaiseColumnCut;
            mGroupTableViewModel.RaiseColumnPasted += mGroupTableViewModel_RaiseColumnPasted;

            // CommandController can be null at this point. In that case the move permission keeps
            // the table view model's default until a permission change or SelectSection sets it.
            if (DocumentController.CommandController != null)
            {
                mGroupTableViewModel.IsColumnMoveAllowed = DocumentController.CommandController.IsGroupColumnMoveAllowed;
            }

            parentExperimentName = parentExperiment.Name;
        }

        public override string GetExperimentName()
        {
            return parentExperimentName;
        }

        /// <summary>
        /// Re-reads the column-move permission whenever permissions change, so the table tracks the
        /// current user's rights.
        /// </summary>
        protected override void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            base.CommandController_OnUpdatePermissionChangedEventHandler(sender, e);
            mGroupTableViewModel.IsColumnMoveAllowed = DocumentController.CommandController.IsGroupColumnMoveAllowed;
        }

        /// <summary>
        /// The sender's ToString text identifies the pasted column in the audit entry. Nothing is
        /// audited when moves are not allowed or no user is logged in.
        /// </summary>
        private void mGroupTableViewModel_RaiseColumnPasted(object sender, EventArgs e)
        {
            if (sender != null)
                if (mGroupTableViewModel.IsColumnMoveAllowed && DocumentController.CommandController.IsUserLoggedIn)
                {
                    AuditLog.Audit(new GroupSectionPasteGroupColumnAuditMessage(AuditObjectIdentifier, this, sender.ToString()));
                }
        }

        /// <summary>
        /// Same audit rule as pasting, except that nothing is logged while a sample column is
        /// selected.
        /// </summary>
        private void mGroupTableViewModel_RaiseColumnCut(object sender, EventArgs e)
        {
            if (sender != null)
                if (mGroupTableViewModel.IsColumnMoveAllowed && DocumentController.CommandController.IsUserLoggedIn && !this.IsSampleColumnSelected)
                {
                    AuditLog.Audit(new GroupSectionCutOrDeletionOfGroupColumnAuditMessage(AuditObjectIdentifier, this, sender.ToString()));
                }
        }

        /// <summary>
        /// A moved column only marks the section as modified; no audit message is written.
        /// </summary>
        private void mGroupTableViewModel_RaiseColumnMoved(object sender, EventArgs e)
        {
            RaiseSectionModifiedEvent(null, null);
        }

        #region Public Properties

        /// <summary>
		/// Gets or sets the group name.
		/// </summary>
		public override string Name
		{
			get
			{
				// After disposal this returns an empty string instead of reading the model.
				return IsDisposed ? string.Empty : mGroupSectionModel.Name;
			}
			// Writes the name to both the group and the model so the two cannot drift apart, then
			// notifies bindings and marks the section modified.
			set
			{                
                mGroup.Name = value;
                mGroupSectionModel.Name = value;
				OnPropertyChanged("Name");
                RaiseSectionModifiedEvent(this, null);
			}
		}

		/// <summary>
		/// Gets the path of the icon for GroupSection.
		/// </summary>
		public override string IconPath
		{
			get { return "/SoftMaxProApp;component/Resources/GroupSection.png"; }
		}
        /// <summary>
        /// Gets the background color of the icon for GroupSection.
        /// </summary>
        public override string SectionIconBackground
        {
            get
            {
                // The group colour as WPF's hex string, such as "#FFFF0000", used as the icon
                // background.
                return mGroup.Color.ToString();
            }
        }

		/// <summary>
		/// Gets the Id of this group
		/// </summary>
		public Guid Id
		{
			get
			{
				return mGroup.Id;
			}
		}

		/// <summary>
		/// Gets the group UI.
		/// </summary>
		public IGroupUI GroupUI { get; set; }

		/// <summary>
		/// Gets the group color.
		/// </summary>
		public Color Color
		{
			get { return mGroup.Color; }
		}

		/// <summary>
		/// Gets the section model group table view model.
		/// </summary>
		public GroupTableViewModel GroupTableViewModel
		{
			get { return mGroupTableViewModel; }
		}

		/// <summary>
		/// Gets a value indicating whether a sample column has been selected.
		/// </summary>
		public bool IsSampleColumnSelected
		{
			get { return mGroupTableViewModel.IsSampleColumnSelected; }
		}
        /// <summary>
        /// Gets a value indicating whether delete or hide column is possible.
        /// </summary>
        public bool IsDeleteOrHideColumnPossible
        {
            // Needs at least one selected field and no selected sample column.
            get { return !IsSampleColumnSelected && mGroupTableViewModel.SelectedFields.Any(); }
        }

        /// <summary>
        /// Gets a value indicating whether cut column is possible.
        /// </summary>
        public bool IsCutColumnPossible
		{
            // Adds to the delete/hide rule that the selected fields must be contiguous.
            get { return !IsSampleColumnSelected && mGroupTableViewModel.SelectedFields.Any() && mGroupTableViewModel.IsFieldsSelectedContiguously; }
		}

        /// <summary>
        /// Gets a value indicating whether edit column is possible.
        /// </summary>
        public bool IsEditColumnPossible
        {
            get { return mGroupTableViewModel.IsOnlyOneFieldSelected; }
        }

        private bool IsConcentrationDescriptionColumnSelected
        {
            get
            {
                // True only when the last selected field is a description column showing
                // descriptor 1 or descriptor 2.
                GroupColumnVM selectedColumn = mGroupTableViewModel.LastSelectedField as GroupColumnVM;
                return selectedColumn.IsDescriptionColumn &&
                       (selectedColumn.DescriptionColumnId == SampleDescriptor1ColumnId ||
                       selectedColumn.DescriptionColumnId == SampleDescriptor2ColumnId);
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether a group column can be cut and pasted.
        /// </summary>
        public bool IsCutPasteColumnPossible
        {
            get 
            { 
                // Both conditions must hold: a cut is pending here, and the table view model still
                // holds at least one cut column.
                return doesCutColumnClipboardHaveData && mGroupTableViewModel.CopiedColumns != null && mGroupTableViewModel.CopiedColumns.Any();
            }
        }        
        
        /// <summary>
        /// Gets a value indicating whether a group column can are copied and pasted.
        /// </summary>
		public bool IsCopyPasteColumnPossible
        {
			get
			{
				// Reads the copy buffer from the parent document's controller, the store
				// CopyColumn writes to. Parent must be an ExperimentSection or the cast throws.
				IDocument parentDocument = ((ExperimentSection)Parent).ParentDocument;
				return parentDocument.DocumentController.CopiedColumns != null && parentDocument.DocumentController.CopiedColumns.Any();
			}
		}

		#endregion

        #region Public Methods

        public override void SubscribeToItemsCollectionChanged()
		{
			// We do not need to subscribe, because we only have one group.
		}

		/// <summary>
		/// Swaps the group for the one edited in the Group Settings dialog.
		/// </summary>
        public virtual void SetGroup(Group editedGroup)
		{
            // The old group is detached from the shared model before the new one is attached, so
            // only one group is linked to it at a time.
            mGroup.SetDataModel(null);
			mGroup = editedGroup;

			mGroup.SetDataModel(mGroupSectionModel);
			mGroupTableViewModel.SetGroup(mGroup);

            // Colour and icon background both come from mGroup, so they are re-notified after the
            // swap.
            OnPropertyChanged("Color");
			OnPropertyChanged("SectionIconBackground");
            RaiseSectionModifiedEvent(this, null);
		}        

        public override NamedFormula GetFormulaResult(string formulaName)
        {
            // Formula lookup is answered by the section model, not by the group.
            return mGroupSectionModel.FindNamedFormula(formulaName);
        }

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public override void Dispose()
		{
            // The base teardown runs before this section releases its own model and notes editor.
            base.Dispose();
            ClipboardEventHandler -= ClipboardEventHandler;
            
            if (mGroupTableViewModel != null)
                mGroupTableViewModel.RaiseColumnMoved -= mGroupTableViewModel_RaiseColumnMoved;

            if (mGroupSectionModel != null)
            {
                mGroupSectionModel.Dispose();
            }

            if (mNotesEditorViewModel != null)
                mNotesEditorViewModel.Dispose();
        }
		#endregion

		#region IReceiveMessages<T> Method
        /// <summary>
        /// Updates the section's view model.
        /// </summary>

        //if a formula column has a calculation dependency then update the view model column
        public override void UpdateView()
        {
            base.UpdateView();

            // Refreshes a formula column when its calculation changed or when the section's
            // calculated data is dirty. The changed flag is cleared only when it was set, and
            // columns that are not formula columns are skipped.
            foreach (GroupColumn gColumn in mGroup.Columns)
            {
                FormulaColumn formulaColumn = gColumn.FormulaDataModelObject as FormulaColumn;
                if (formulaColumn != null)
                {
                    // The flag is read before it is cleared, so one value drives both the refresh
                    // and the clear.
                    bool hasCalcChanged = formulaColumn.CalculationChanged();
                    if (hasCalcChanged || IsDirtyCalculateData)
                    {
                        mGroupTableViewModel.UpdateColumn(gColumn);
                    }
                    if (hasCalcChanged)
                    {
                        formulaColumn.ClearCalculationChanged();
                    }
                }
            }
            // Group blank text and visibility depend on recalculated measurements, so they are
            // re-notified after each view update.
            OnPropertyChanged("GroupBlankVisibility");
            OnPropertyChanged("GroupBlankValue");
        }
		#endregion

		#region Dialog Boxes Methods
		/// <summary>
		/// Creates the view model for the Group Settings dialog.
		/// </summary>
		public GroupSettingsViewModel EditGroup()
		{
            // The parent experiment's ContainsSection is passed to the dialog so it can detect a
            // name clash with another section.
            return new GroupSettingsViewModel(mGroup, false)
			{
				IsGroupNameAlreadyExist = ((ExperimentSection) Parent).ContainsSection,
			};
		}

        /// <summary>
        /// Commits the edit group by calling the group's copy method and recalculating the selected document's if necessary.
        /// </summary>
        /// <param name="groupSettingsViewModel"></param>
        public void CommitEditedGroup(GroupSettingsViewModel groupSettingsViewModel)
		{
			// A cancelled dialog changes nothing and writes no audit entry.
			if (groupSettingsViewModel.IsOk)
			{
                // The audit text is built as one line per change: rename or current name, optional
                // type change, then descriptor states.
                var auditString = string.Empty;
                string editedGroupTypeName = mGroup.TypeName;
                string selectedGroupTypeName = groupSettingsViewModel.EditedGroup.TypeName;

                // On a rename, the trimmed new name is applied through the Name setter, and the
                // document's calculators are updated for the renamed object.
                if (!Name.Equals(groupSettingsViewModel.EditedGroup.Name))
                {
                    auditString += string.Format(ResourceHelper.GetString("RenameSection"),
                                                    DocumentController.SelectedDocument.SelectedExperiment.Name , Name, groupSettingsViewModel.EditedGroup.Name.Trim()) + Environment.NewLine;             
                    Name = groupSettingsViewModel.EditedGroup.Name.Trim();
                    ExperimentSection parent = (ExperimentSection)Parent;
                    parent.ParentDocument.UpdateCalculatorsAfterRename(NamedModelObject);
                }
                else
                {
                    auditString += string.Format(ResourceHelper.GetString("ExperimentNameSectionName"), DocumentController.SelectedDocument.SelectedExperiment.Name, Name) + Environment.NewLine;
                }

                // A changed type name moves the group between the parent experiment's group types
                // before the settings are copied.
                if (!string.Equals(editedGroupTypeName, selectedGroupTypeName))
                {
                    ((ExperimentSection)Parent).GroupTypes.MoveGroup(mGroup, editedGroupTypeName, selectedGroupTypeName);
                    auditString += string.Format(ResourceHelper.GetString("GroupTypeChanged"), selectedGroupTypeName.Trim()) + Environment.NewLine;
                }
                
                // The recalculation decision is taken before CopyGroupSettings, which receives it
                // as an argument.
                bool needsRecalculation = IsRecalculate(groupSettingsViewModel);
                mGroup.CopyGroupSettings(groupSettingsViewModel.EditedGroup, needsRecalculation);

                if (needsRecalculation)
                {                                        
					// Graph axis sources are verified before the full document calculation.
					ParentExperiment.ParentDocument.VerifyGraphAxisSources();
                    DocumentController.Calculate(true);
                }
                
                OnPropertyChanged("SectionIconBackground");
                OnPropertyChanged("Color");

                RaiseSectionModifiedEvent(this, null);

                // Descriptor on/off lines are always appended, even when only the name changed.
                auditString = auditString + GetDescriptorsAuditMessageString();
                AuditLog.Audit(new GroupSectionEditedGroupSettingsAuditMessage(AuditObjectIdentifier, auditString.Trim()));
            }
		}

        /// <summary>
        /// Builds a two-line string: a line for descriptor 1, then a line for descriptor 2. A
        /// descriptor counts as "on" only when it is enabled and has a non-null description;
        /// otherwise the matching Off resource text is used.
        /// </summary>
        private string GetDescriptorsAuditMessageString()
        {
            string auditString = string.Empty;
            if (mGroup.IsDescription1Enabled && mGroup.Description1 != null)
            {
                auditString = auditString + GetAuditMessageForDescriptor("SampleDescriptor1On", "1", mGroup.Description1);
            }
            else
            {
                auditString = auditString + string.Format(ResourceHelper.GetString("SampleDescriptor1Off"));
            }
            auditString += Environment.NewLine;
            if (mGroup.IsDescription2Enabled && mGroup.Description2 != null)
            {
                auditString = auditString + GetAuditMessageForDescriptor("SampleDescriptor2On", "2", mGroup.Description2);
            }
            else
            {
                auditString = auditString + string.Format(ResourceHelper.GetString("SampleDescriptor2Off"));
            }

            return auditString.Trim();
        }

        private string GetAuditMessageForDescriptor(string resourceKey, string desctiptorNumber, SampleDescription sampleDescription)
        {
            // An empty or null unit is written as "None". For example, a descriptor named "Conc"
            // with no unit is formatted with "1", "Conc" and "None".
            string unit = string.IsNullOrEmpty(sampleDescription.Unit) ? "None" : sampleDescription.Unit;
            return string.Format(ResourceHelper.GetString(resourceKey), desctiptorNumber, sampleDescription.Name, unit);
        }

        private bool IsRecalculate(GroupSettingsViewModel groupSettingsViewModel)
        {
            // False only when calculation is suspended, the type name is unchanged and the column
            // count is unchanged. For example, suspended with the same type and 5 vs 5 columns
            // gives false; 5 vs 6 columns gives true; not suspended always gives true.
            return !(DocumentController.IsSuspendCalculation && mGroup.TypeName.Equals(groupSettingsViewModel.EditedGroup.TypeName))
                   || !(groupSettingsViewModel.EditedGroup.Columns.Count == mGroup.Columns.Count);
        }

        /// <summary>
        /// Opens a Column Editor dialog box filled with the selected column information.
        /// </summary>
        /// <returns></returns>
		public FormulaEditorViewModel EditSelectedColumn()
		{
		    // The editor is filled from the last selected field, which is expected to be a
		    // GroupColumnVM.
		    var column = mGroupTableViewModel.LastSelectedField as GroupColumnVM;
		    var formulaEditorViewModel =
		        new FormulaEditorViewModel(column.Name, column.Formula, false, new BasicNumberToStringConverterFactory())
		        {
		            IsDescriptionEditable = false,
		            IsCommentsEditable = true,
		            Comments = column.Comments
		        };

		    // if group is a sample column or it's a description, don't let the user edit the groupcolumn formula
		    if (((GroupColumnVM) mGroupTableViewModel.LastSelectedField).IsDescriptionColumn)
		    {
		        // Description columns never allow formula edits. Descriptor 1 and 2 columns also
		        // lock the name and show the watermark.
		        formulaEditorViewModel.IsFormulaEditable = false;
		        if (IsConcentrationDescriptionColumnSelected)
		        {
		            formulaEditorViewModel.IsNameEditable = false;
		            formulaEditorViewModel.IsWatermarkVisible = true;
		        }
		    }
		    else if (IsSampleColumnSelected)
		    {
		        // Sample columns lock the formula and hide the data display.
		        formulaEditorViewModel.IsFormulaEditable = false;
		        formulaEditorViewModel.IsDataDisplayVisible = false;
		    }

		    // Name clashes are checked against the group's columns, and formula references resolve
		    // against the section model.
		    formulaEditorViewModel.IsFormulaNameExistHandler = IsColumnNameExist;
		    formulaEditorViewModel.Referable = mGroupSectionModel;
		    formulaEditorViewModel.EnableIntellisense = column.IsIntellisenseEnabled;
		    // The number format is read from the column's underlying FormulaColumn formula.
		    formulaEditorViewModel.NumberFormat = ((FormulaColumn) column.FormulaDataModelObject).GetFormula().GetNumberFormat();
            formulaEditorViewModel.SetConsolidate(false);
            return formulaEditorViewModel;
		}

        /// <summary>
        /// Commits the edited column by calling the CommitEditColumn method of the group table view model.
        /// </summary>
        /// <param name="formulaEditorViewModel"></param>
		public void CommitEditSelectedColumn(FormulaEditorViewModel formulaEditorViewModel)
		{
            // Applies changes in this order: name, comments, remaining properties. It recalculates
            // if anything changed and writes the audit entry last.
            GroupColumnVM editedColumn = (GroupColumnVM)mGroupTableViewModel.LastSelectedField;

            // The editor name is trimmed before comparing. For example, "Conc " against a column
            // named "Conc" is not a rename.
            bool nameHasChanged = !editedColumn.Name.Equals(formulaEditorViewModel.FormulaName.Trim());
            if (nameHasChanged)
            {
                // Description columns are renamed through RenameDescriptionColumn so the group's
                // descriptor name and the header label follow.
                if (editedColumn.IsDescriptionColumn)
                {
                    RenameDescriptionColumn(editedColumn, formulaEditorViewModel.FormulaName.Trim());
                }
                else
                {
                    mGroupTableViewModel.RenameField(editedColumn, formulaEditorViewModel.FormulaName.Trim());
                }

                ExperimentSection parent = (ExperimentSection)Parent;
                // Document calculators are refreshed after any rename so formulas see the new
                // column name.
                parent.ParentDocument.UpdateCalculators();
            }            

		    bool commentsHaveChanged = !editedColumn.Comments.Equals(formulaEditorViewModel.Comments);
		    if (commentsHaveChanged)
		    {
		        editedColumn.Comments = formulaEditorViewModel.Comments;
		    }

		    // Returns whether the formula, comments, number format or intellisense setting changed
		    // anything.
		    bool otherEditPropertyHasChanged = mGroupTableViewModel.SetColumnProperties(editedColumn,
		                                                                                formulaEditorViewModel.Formula,
		                                                                                formulaEditorViewModel.Comments,
		                                                                                formulaEditorViewModel.NumberFormat,
		                                                                                formulaEditorViewModel.EnableIntellisense);
            // Only the edited column's formula is recalculated, then its tooltip is set to the
            // formula text.
            if (nameHasChanged || otherEditPropertyHasChanged)
            {
                ParentExperiment.ParentDocument.VerifyGraphAxisSources();
                var formulaColumn = editedColumn.FormulaDataModelObject as FormulaColumn;
                ParentExperiment.ParentDocument.Calculate(formulaColumn);                
                editedColumn.ToolTipString = editedColumn.Formula;
            }
            RaiseSectionModifiedEvent(this, null);
            // Written on every commit, even with no changes. It pairs the editor's values with the
            // column's now-current values.
            AuditLog.Audit(new GroupSectionColumnSummaryAuditMessage(AuditObjectIdentifier, this, new FormulaEditorFormatedFormula(formulaEditorViewModel, true), new GroupColumnFormatedFormula(editedColumn)));	
		}

		/// <summary>
		/// Descriptor ids other than 1 and 2 fall through the switch and leave the column
		/// unchanged.
		/// </summary>
		public void RenameDescriptionColumn(GroupColumnVM editColumn, string formulaName)
		{
			switch (editColumn.DescriptionColumnId)
			{
				case SampleDescriptor1ColumnId:
					mGroup.Description1.Name = formulaName;
				    mGroupTableViewModel.RenameField(editColumn, formulaName);
					// The header is rebuilt from the group after the descriptor name changes, not
					// taken from formulaName directly.
					editColumn.HeaderLabel = mGroup.GetDescriptor1ColumnLabel();
					break;
                case SampleDescriptor2ColumnId:
					mGroup.Description2.Name = formulaName;
                    mGroupTableViewModel.RenameField(editColumn, formulaName);
					editColumn.HeaderLabel = mGroup.GetDescriptor2ColumnLabel();
					break;
			}
		}

        /// <summary>
        /// Creates a new column and opens a Column Editor dialog box.
        /// </summary>
        /// <returns></returns>
		public FormulaEditorViewModel AddNewColumn()
		{
            // Starts with a generated column name and an empty formula; the description cannot be
            // edited.
            FormulaEditorViewModel formulaEditorViewModel = new FormulaEditorViewModel(mGroupTableViewModel.GetNewColumnName(), string.Empty, true, new BasicNumberToStringConverterFactory())
            {
                IsDescriptionEditable = false,
                IsFormulaNameExistHandler = IsColumnNameExist,
                Referable = mGroupSectionModel
            };
            formulaEditorViewModel.SetConsolidate(false);
            return formulaEditorViewModel;
		}

        /// <summary>
        /// Commits the new colum by adding it and recalculating the old calculation requirements.
        /// </summary>
        /// <param name="formulaEditorViewModel"></param>
		public void CommitAddNewColumn(FormulaEditorViewModel formulaEditorViewModel)
		{
            // The header label starts out equal to the column name.
            GroupColumn groupColumn = new GroupColumn
                                      {
                                          Name = formulaEditorViewModel.FormulaName,
                                          HeaderLabel = formulaEditorViewModel.FormulaName,
                                          Formula = formulaEditorViewModel.Formula,
                                          Comments = formulaEditorViewModel.Comments,
                                          NumberFormat = formulaEditorViewModel.NumberFormat,
                                          IsIntellisenseEnabled = formulaEditorViewModel.EnableIntellisense
                                      };
            // The column is inserted at the table view model's insert position. Only afterwards is
            // its FormulaColumn read and calculated.
            mGroup.InsertColumn(groupColumn, mGroupTableViewModel.NextFieldIndexToInsert);			
			FormulaColumn formulaColumn = groupColumn.FormulaDataModelObject as FormulaColumn;
		    ExperimentSection parent = (ExperimentSection) Parent;
            parent.ParentDocument.Calculate(formulaColumn);
            AuditLog.Audit(new GroupSectionColumnSummaryAuditMessage(AuditObjectIdentifier, this, new FormulaEditorFormatedFormula(formulaEditorViewModel, false)));
			RaiseSectionModifiedEvent(this, null);
		}

        /// <summary>
        /// Deletes the selected columns and recalculates the document.
        /// </summary>
		public object DeleteSelectedColumns()
		{
            // Each selected field is handled by kind. A description column is switched off by
            // building the group settings view model, disabling that descriptor and committing it
            // as if OK was pressed, which also audits and may recalculate. Any other column goes
            // to DeleteColumn.
            foreach (FieldVM field in mGroupTableViewModel.SelectedFields)
            {
                GroupColumnVM groupColumn = field as GroupColumnVM;

                if (groupColumn.IsDescriptionColumn)
                {
                    GroupSettingsViewModel settings = EditGroup();

                    if (groupColumn.DescriptionColumnId == SampleDescriptor1ColumnId)
                    {
                        settings.EditedGroupViewModel.IsSampleDescriptor1Enabled = false;
                    }
                    else
                    {
                        settings.EditedGroupViewModel.IsSampleDescriptor2Enabled = false;
                    }

                    settings.IsOk = true;
                    CommitEditedGroup(settings);
                }
                else
                {
                    DeleteColumn(groupColumn);
                }
            }            

		    // Cut or copied columns in the table view model are dropped, since they may refer to
		    // deleted columns.
		    mGroupTableViewModel.ClearCutOrCopiedColumns();
		    RaiseSectionModifiedEvent(this, null);			
			ParentExperiment.ParentDocument.VerifyGraphAxisSources();
			// One full calculation runs after all deletions.
			DocumentController.Calculate(true);

	        // Always returns null.
	        return null;
        }

        private void DeleteColumn(GroupColumnVM groupColumnVM)
        {
            // Description and sample columns are skipped here. The audit uses the column name
            // before the column is removed.
            if (!groupColumnVM.IsDescriptionColumn && !mGroupTableViewModel.IsSampleColumn(groupColumnVM))
            {
                AuditLog.Audit(new GroupSectionCutOrDeletionOfGroupColumnAuditMessage(AuditObjectIdentifier, this, groupColumnVM.Name));
                // The field's position in the table view model is used as the index into the
                // group's columns.
                mGroup.DeleteColumn(mGroupTableViewModel.IndexOfField(groupColumnVM));
            }
        }

        public void CopyColumn()
        {
			mGroupTableViewModel.CopySelectedColumns(false);
			// Each copied column is wrapped in a new GroupColumnVM built from it and stored on the
			// document controller, where PasteColumn and IsCopyPasteColumnPossible read it.
			var copiedColumns = mGroupTableViewModel.CopiedColumns.Select(columnVm => new GroupColumnVM(columnVm)).ToArray();
			((ExperimentSection)Parent).ParentDocument.DocumentController.CopiedColumns = copiedColumns;
            // Copying cancels any pending cut, so the next paste uses these copied columns.
            doesCutColumnClipboardHaveData = false;
            OnCopySelectedColumnsToClipboardEvent();
        }

        protected internal void OnCopySelectedColumnsToClipboardEvent()
        {
            if (ClipboardEventHandler != null)
            {
                ClipboardEventHandler();
            }
        }

        public void CutColumn()
        {
            mGroupTableViewModel.CutSelectedColumns();
            // The cut columns stay in the table view model until PasteColumn moves them.
            doesCutColumnClipboardHaveData = true;
        }

        public bool PasteColumn()
        {
            bool isPasted = false;
            // A pending cut has priority over the copy buffer. In both cases the cut flag is
            // cleared and the section is marked modified, even when nothing was pasted.
            if (doesCutColumnClipboardHaveData)
            {
                isPasted = mGroupTableViewModel.PasteCutColumns();
            }
            else if (((ExperimentSection)Parent).ParentDocument.DocumentController.CopiedColumns != null && ((ExperimentSection)Parent).ParentDocument.DocumentController.CopiedColumns.Any())
            {
                var copiedGroupColumns = mGroupTableViewModel.PasteCopiedColumns(((ExperimentSection)Parent).ParentDocument.DocumentController.CopiedColumns);
                // Produces one FormulaColumn per pasted column so that only the pasted columns are
                // recalculated.
                var formulaColumns = copiedGroupColumns.SelectMany(groupColumn =>
                    {
                        var columns = new Collection<FormulaColumn>();
                        columns.Add(groupColumn.FormulaDataModelObject as FormulaColumn);
                        return columns;
                    });

                ((ExperimentSection)Parent).ParentDocument.Calculate(formulaColumns.ToArray());
                // The copy path reports success without checking how many columns were actually
                // pasted.
                isPasted = true;
            }
            doesCutColumnClipboardHaveData = false;
            RaiseSectionModifiedEvent(this, null);
            return isPasted;
        }

		/// <summary>
		/// Edits Group
		/// </summary>
		public void EditGroupSection()
		{
			if (GroupUI != null)
			{
				GroupUI.EditGroupSection();
			}
        }

        public bool IsAutoSizeColumnPossible
        {
            // True when at least one field is selected, with no sample-column restriction.
            get { return GroupTableViewModel.SelectedFields.Any(); }
        }

		#region Excel Mode
		///<summary>
		/// Gets a value indicating weather the group contains any data
		///</summary>
		public bool HasData
		{
			get
			{
				// True when the table view model has at least one record.
				return mGroupTableViewModel.NumberOfRecords > 0;
			}
		}

		/// <summary>
		/// Gets the Group models column.
		/// </summary>
		public Collection<GroupColumn> Columns
		{
			get { return mGroup.Columns; }
		}

		/// <summary>
		/// Gets the Group model section.
		/// </summary>
		public GroupSectionFromSamples GroupSectionModel
		{
			get { return mGroupSectionModel; }
		}
		#endregion

	    public bool IsColumnNameExist(string columnName)
	    {
			return mGroup.IsColumnNameExist(columnName);
	    }

        /// <summary>
		/// Hide the selected columns
		/// </summary>
		public void HideSelectedColumns()
		{
			mGroupTableViewModel.HideSelectedFields();
            RaiseSectionModifiedEvent(this, null);
		}

		/// <summary>
		/// Show all the hidden columns
		/// </summary>
		public void ShowAllColumns()
		{
			mGroupTableViewModel.ShowAllFields();
            RaiseSectionModifiedEvent(this, null);
		}

        /// <summary>
        /// Hide all the replicate columns in this group.
        /// </summary>
        internal void HideReplicates()
        {
            // Hides every list column, looking up its field in the table view model by column
            // name.
            foreach (GroupColumn gc in mGroup.Columns)
            {
                if (gc.IsListColumn)
                {
                    mGroupTableViewModel.HideField(mGroupTableViewModel.GetField(gc.Name));
                }
            }
            RaiseSectionModifiedEvent(this, null);
        }

        public void AutoSizeSelectedColumns()
        {
            mGroupTableViewModel.AutoSizeSelectedFields();
            RaiseSectionModifiedEvent(this, null);
        }        

		/// <summary>
		/// Export Group Columns Summary to XML format.
		/// </summary>
		public XElement ExportGroupColumnsDetailsAsXmlFormat()
		{
			return mGroupTableViewModel.ExportGroupColumnsDetailsAsXmlFormat();
        }

        /// <summary>
        /// Export Group Data to XML format.
        /// </summary>
        public virtual XElement ExportGroupDataAsXmlFormat(SMPFileType exportType)
        {
			// XML75 uses the table view model's current XML export; every other file type uses
			// ExportGroupDataAsXmlFormat5.
			if (exportType == SMPFileType.XML75)
				return mGroupTableViewModel.ExportGroupDataAsXmlFormat();
			else return mGroupTableViewModel.ExportGroupDataAsXmlFormat5();
        }

        /// <summary>
        /// Returns a string represanting the group information.
        /// </summary>
        public string CopyGroupForPlateAndTimeFormat()
        {
            return mGroupTableViewModel.CopyGroupForExport();
        }

        /// <summary>
        /// Returns a string represanting the group column details information.
        /// </summary>
        public string CopyGroupColumnsDetailsForPlateAndTimeFormat()
        {
            return mGroupTableViewModel.CopyGroupColumnsDetailsForExport();
        }
        
        #endregion        

        /// <summary>
		/// Get the Group from current group section
		/// </summary>		
		public GALRARIX.PlateMapModel.Group GetGroupFromGroupSection()
		{
			return mGroup;
		}

        /// <summary>
        /// Gets the group blank value.
        /// </summary>
        public string GroupBlankValue
        {
            get
            {
                // Empty when the group has no group blank. Otherwise the count from
                // GetNumberOfGroupBlanksToDisplay decides how many values are joined.
                if (mGroup.HasGroupBlank)
                {
                    int numSpectrum = GetNumberOfGroupBlanksToDisplay();
                    return GetCommaDelimitedGroupBlankValueString(numSpectrum);
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the number of group blanks to display for the selected group.
        /// </summary>
        /// <returns></returns>
        private int GetNumberOfGroupBlanksToDisplay()
        {
            // Settings come from the plate or cuvette section of the group's first template.
            PlateOrCuvetteSetSection section = ((ExperimentSection) Parent).GetTemplateSection(mGroup.GetTemplate(0));
            int numSpectrum;
            // Group blank mode None gives 1. Otherwise, a read type other than Spectrum gives 0, a
            // section without data gives 0, and a spectrum read with data gives its spectral
            // sample count. So a non-spectrum read with a blank mode yields an empty string.
            if (section.ReductionSettings.GroupBlankMode == GroupBlankModes.None)
                numSpectrum = 1;
            else if (section.CurrentReaderSettings.ReadType != SoftMaxPro.ReaderInterface.ReadType.Spectrum)
                numSpectrum = 0;
            else if (!section.HasData)
                numSpectrum = 0;
            else
            {
                numSpectrum = section.CurrentReaderSettings.NumberOfSpectralSamples;
            }
            return numSpectrum;
        }

        /// <summary>
        /// Gets a comma-delimited string representation of the group blanks using the supplied number as the number of words to display.
        /// </summary>
        /// <param name="numSpectrum"></param>
        /// <returns></returns>
        private string GetCommaDelimitedGroupBlankValueString(int numSpectrum)
        {
            string groupBlankValue = string.Empty;
            // Looks up the same template section as GetNumberOfGroupBlanksToDisplay to read the
            // reader and reduction settings.
            PlateOrCuvetteSetSection read = ((ExperimentSection)Parent).GetTemplateSection(mGroup.GetTemplate(0));

            for (uint spectrum = 0; spectrum < numSpectrum; ++spectrum)
            {
                Measurement measurement = mGroupSectionModel.GetGroupBlankAverageMeasurement(0, spectrum);

                // Fluorescence polarization with Well blank mode shows two values, mValue after
                // "S:" and mValueB after "P:". Other reads show only mValue, and a NaN is left
                // blank.
                if (read.CurrentReaderSettings.GetReaderDictionary().FindBoolItem("IsFluorescencePolarization") &&
                    read.ReductionSettings.GroupBlankMode == GroupBlankModes.Well)
                    groupBlankValue += "S: " +
                                       SoftMaxPro.Utilities.NumericFormatter.EndpointDisplayValue(measurement.mValue, 4,
                                                                                                  2, false)
                                       + "  P: " +
                                       SoftMaxPro.Utilities.NumericFormatter.EndpointDisplayValue(measurement.mValueB, 4,
                                                                                                  2, false);
                else
                {
                    if (!double.IsNaN(measurement.mValue))
                    {
                        groupBlankValue +=
                            SoftMaxPro.Utilities.NumericFormatter.EndpointDisplayValue(measurement.mValue, 4, 2, false);
                    }
                }
                // A separator follows every entry but the last, including blank NaN entries. For
                // example, three spectra with a NaN in the middle give "a, , c".
                if (spectrum < numSpectrum - 1) groupBlankValue += ", ";
            }            
            return groupBlankValue;
        }

        public Visibility GroupBlankVisibility
        {
            get
            {
                // Visible exactly when the group has a group blank, matching the empty-string rule
                // in GroupBlankValue.
                if (mGroup.HasGroupBlank)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public bool IsAnyColumnSelected
        {
            get { return mGroupTableViewModel.SelectedFields.Count() > 0; }
        }

        public void CommitGroupColumnsVisibility(ItemChoiceViewModel itemChoiceViewModel)
        {
            // Starts at data field 1 so the first data field is skipped. This mirrors
            // EditGroupColumnsVisibility, which leaves out the field named like the group's first
            // column. Items are then applied in order.
            int index = 1;

            foreach (var item in itemChoiceViewModel.Items)
            {
                mGroupTableViewModel.DataFields.ElementAt(index).IsVisible = item.IsSelected;
                index++;
            }

            // Hidden-field flags are refreshed for table positions 1 to the group's column count.
            for (int i = 0; i < mGroup.Columns.Count; i++)
            {
                mGroupTableViewModel.UpdateHiddenFieldFlags(i + 1);
            }
            RaiseSectionModifiedEvent(this, null);
        }

        public ItemChoiceViewModel EditGroupColumnsVisibility()
        {
            var itemCollection = new Collection<ItemViewModel>();

            foreach (var field in mGroupTableViewModel.DataFields)
            {
                // Every data field except the one sharing the group's first column name is
                // offered, with its current visibility as the selection.
                if (!mGroup.Columns.ElementAt(0).Name.Equals(field.Name))
                {
                    ItemViewModel itemViewModel = new ItemViewModel(field.Name, field.IsVisible);
                    itemCollection.Add(itemViewModel);
                }
            }

            ItemChoiceViewModel itemChoiceViewModel = new ItemChoiceViewModel(itemCollection);
            return itemChoiceViewModel;
        }

        /// <summary>
        /// This method is being called from View side while setting the width of columns by dragging the column splitters
        /// Execution of this method will result in indication of model having unsaved changes and require saving the experiment
        /// Which should happen as column widths are modified by user
        /// </summary>
        public void ColumnSizeModified()
        {
            // Called from the view when a column splitter is dragged, so changed widths mark the
            // experiment as needing a save.
            RaiseSectionModifiedEvent(this, null); 
        }

        public override void SelectSection(ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount)
        {
            base.SelectSection(clickedOn, keyPressed, clickCount);
            // Selecting the section refreshes the move permission, covering the case where
            // CommandController was null at initialization.
            mGroupTableViewModel.IsColumnMoveAllowed = DocumentController.CommandController.IsGroupColumnMoveAllowed;
        }

        public override void Copy()
        {
            if (!IsCopyEnabled())
            {
                // Throws NotSupportedException when column copying is disabled; callers should
                // check IsCopyEnabled first.
                throw new NotSupportedException(Properties.Resources.CopyNotAvailableExceptionMessage);
            }
            CopyColumn();
        }

        public override bool Paste()
        {
            if (!IsPasteEnabled())
            {
                // Throws NotSupportedException when column pasting is disabled; otherwise returns
                // PasteColumn's result.
                throw new NotSupportedException(Properties.Resources.PasteNotAvailableExceptionMessage);
            }
            return PasteColumn();
        }

        public override bool IsCopyEnabled()
        {
            return DocumentController.CommandController.IsCopyColumnsEnabled;
        }

        public override bool IsPasteEnabled()
        {
            return DocumentController.CommandController.IsPasteColumnEnabled;
        }

        /// <summary>
        /// Adapter that exposes a GroupColumnVM's name, formula and number format to the column
        /// audit message.
        /// </summary>
        protected class GroupColumnFormatedFormula : IFormatedFormula
        {
            private readonly GroupColumnVM _vm;

            public GroupColumnFormatedFormula(GroupColumnVM vm)
            {
                // A null column is rejected at construction, so the properties below can read _vm
                // without checks.
                if (vm == null) throw new ArgumentNullException("vm");
                _vm = vm;
            }

            public string Name
            {
                get { return _vm.Name; }
            }
            public string Formula
            {
                get { return _vm.Formula; }
            }
            public int NumDecimalPlaces
            {
                get { return _vm.NumberFormat.mNumDecimalPlaces; }
            }
            public int NumSignificantFigure
            {
                get { return _vm.NumberFormat.mNumSignificantFigures; }
            }
            public bool IsDecimalPlaces
            {
                get { return _vm.NumberFormat.mUseDecimalPlaces; }
            }
            public bool IsNumericNotation
            {
                // Inverse of the scientific-notation flag: true means plain numeric display.
                get { return !_vm.NumberFormat.mUseScientificNotation; }
            }
        }

    }
}
