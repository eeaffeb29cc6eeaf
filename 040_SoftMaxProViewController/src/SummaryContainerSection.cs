using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DocumentModelWrapper;
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.PlateMapModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Constants;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.Logger;
using SoftMaxPro.Utilities;
using SoftMaxPro.Utilities.NumberFormatting;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Abstract class that implements features common to Sections with TextBlocks and Formulas.
    /// </summary>
    public abstract class SummaryContainerSection : BaseSection, IExperimentsChildSection, ISummaryContainerSection
    {
        protected NotesEditorViewModel mNotesEditorViewModel;
        private IReferable mSummarySectionModel;       

        protected SummaryContainerSection()
        {

        }

        protected SummaryContainerSection(ISectionContainer parent, IReferable summarySectionModel, IDocumentController documentController, IAuditObjectIdentifier auditIdentifier)
            : base(parent, documentController, auditIdentifier)
        {
            InitializeSummaryContainerSection(parent, summarySectionModel, documentController, auditIdentifier);
        }

        protected void InitializeSummaryContainerSection(ISectionContainer parent, IReferable summarySectionModel, IDocumentController documentController, IAuditObjectIdentifier auditIdentifier)
        {
            InitializeBaseSection(parent, documentController, auditIdentifier);
            mSummarySectionModel = summarySectionModel;
            mNotesEditorViewModel = new NotesEditorViewModel();
            mNotesEditorViewModel.TextChanged = TextChanged;
        }

        public bool IsNotesEditTextPossible()
        {
            return DocumentController.CommandController.HasUserPermissionToEditNotesText && NotesEditorViewModel.IsOnlyTextContolsSelected();
        }

        public bool IsOnlySummaryOrTextControlsSelected()
        {
            var selectedContent = 0;
            var selectedFormulas = 0;
            var selectedMovableImages = 0;
            foreach (var movableControlViewModel in NotesEditorViewModel.SelectedControls)
            {
                if (movableControlViewModel is MovableRichTextControlViewModel)
                {
                    selectedContent++;
                }
                else if (movableControlViewModel is MovableFormulaViewModel)
                {
                    selectedFormulas++;
                }
                else
                {
                    selectedMovableImages++;
                    break;
                }
            }
            // Non-empty selection qualifies in three cases: all rich text with notes-edit
            // permission, all formulas, or no text and no formula at all. The loop breaks on the
            // first image, so any image yields false unless it came before every text box and
            // formula.
            return NotesEditorViewModel.SelectedControls.Count() > 0 && ((selectedContent == NotesEditorViewModel.SelectedControls.Count() && DocumentController.CommandController.HasUserPermissionToEditNotesText) || selectedFormulas == NotesEditorViewModel.SelectedControls.Count() || (selectedContent == selectedFormulas && selectedContent == 0 && selectedMovableImages > 0));
        }

        #region ISection Properties

        public override INamedObject NamedModelObject 
        {
            get
            {
                return mSummarySectionModel as INamedObject;
            }
        }   

        /// <summary>
        /// True if the section already contains controls.
        /// </summary>
        public bool HasData
        {
            get
            {
                return mNotesEditorViewModel.MovableControls.Count > 0;
            }
        }

        #endregion

        /// <summary>
        /// Byte encoded content of DocumentControlOutlineNotesEditor.xaml
        /// </summary>
        public byte[] NotesContent
        {
            get
            {
                return mNotesEditorViewModel.SerializableContent;
            }

            set
            {
                mNotesEditorViewModel.SerializableContent = value;
                Modified();
                IsNoteContentPushedForAutoSave = true;
            }
        }

        /// <summary>
        /// Indicates whether the positions of Movable Section Images must
        /// be recalculated when the section notes are loaded
        /// </summary>
        public bool RecalculatePositionsOnLoad
        {
            get
            {
                return mNotesEditorViewModel.RecalculatePositionsOnLoad;
            }

            set
            {
                mNotesEditorViewModel.RecalculatePositionsOnLoad = value;
            }
        }

        IExperimentSection IExperimentsChildSection.ParentExperiment
        {
            get
            {
                return Parent as IExperimentSection;
            }
        }

        public ExperimentSection ParentExperiment
        {
            get
            {
                return Parent as ExperimentSection;
            }
        }

        /// <summary>
        /// Returns the parent document.
        /// </summary>
        public override IDocument ParentDocument
        {
            get
            {
                return ParentExperiment.ParentDocument;
            }
        }

        public NotesEditorViewModel NotesEditorViewModel
        {
            get
            {
                return mNotesEditorViewModel;
            }
        }

        public IReferable Referable
        {
            get
            {
                return mSummarySectionModel;
            }
        }

        /// <summary>
        /// Will be set to true if the note content is pushed to the
        /// backup file when the document is modified.
        /// Will be set to false if the document is saved.
        /// </summary>
        public bool IsNoteContentPushedForAutoSave
        {
            get;
            set;
        }

        public FormulaEditorViewModel CreateNewFormulaEditorViewModel()
        {
            FormulaEditorViewModel formulaEditorViewModel;
            formulaEditorViewModel = new FormulaEditorViewModel(mSummarySectionModel.GetNextFormulaName(),
                String.Empty, true, new BasicNumberToStringConverterFactory());
            formulaEditorViewModel.Referable = Referable;
            formulaEditorViewModel.IsFormulaNameExistHandler = IsFormulaNameExistInModel;
            return formulaEditorViewModel;
        }

        /// <summary>
        /// Copies all controls of the section that has been passed to this section<br></br>
        /// NOTE: The control references will first be copied, then the references will be translated after the sections
        /// have been created.
        /// </summary>
        public void CopyContentAndFormulaToNewSectionBeingCreated(SummaryContainerSection sectionToCopyFrom)
        {
            // Clear all content
            NotesEditorViewModel.MovableControls.Clear();
            // For each control on the copied section, copy it here
            foreach (MovableControlViewModel movableControlViewModel in sectionToCopyFrom.NotesEditorViewModel.MovableControls)
            {
                var originalFormula = movableControlViewModel as MovableFormulaViewModel;
                if (originalFormula != null)
                {
                    CopyFormula(originalFormula);
                }
                else
                {
                    var originalRichTextBoxViewModel = movableControlViewModel as MovableRichTextControlViewModel;
                    if (originalRichTextBoxViewModel != null)
                    {
                        CopyText(originalRichTextBoxViewModel);
                    }
                    else
                    {
                        var originalMovableSectionImageViewModel = movableControlViewModel as MovableSectionImageViewModel;
                        if (originalMovableSectionImageViewModel != null)
                        {
                            CopySectionImage(originalMovableSectionImageViewModel);
                        }
                        else
                        {
                            var originalMovableImageControlViewModel = movableControlViewModel as MovableImageControlViewModel;
                            if (originalMovableImageControlViewModel != null)
                            {
                                CopyImage(originalMovableImageControlViewModel);
                            }
                        }
                    }
                }
            }
        }

        #region Formula Methods

        /// <summary>
        /// Creates a movable formula viewmodel and model from the passed formulaEditorViewModel. 
        /// Adds new FormulaObject to the SummarySectionModel so serialization works on save.
        /// Adds movable formula to the MovableControls to be shown in the UI's ItemsControl.
        /// </summary>
        public MovableFormulaViewModel AddNewMovableFormula(FormulaEditorViewModel formulaEditorViewModel,
            bool isCalculate, bool isCopy = false)
        {
            // Add new NoteSectionFormula to the Section Model so it gets serialized for save
            NoteSectionFormula formula = GetNewModelFormula(formulaEditorViewModel);

            // Create MovableFormulaViewModel - it's used in the Section Preview in the UI's ItemsControl
            // Also set visibility based on if show formulas is checked.
            MovableFormulaViewModel movableFormulaViewModel = new MovableFormulaViewModel(mNotesEditorViewModel.IsShowFormulas);

            // This sets the model used by the view model to calculate the view.
            movableFormulaViewModel.SetFormulaObject(formula);

            // Show MovableFormulaViewModel on UI
            mNotesEditorViewModel.AddMovableControlViewModel(movableFormulaViewModel);

            // Calculate against any Calculators that rely on this calculation.
            // Don't calculate if we're doing just a copy/paste command.
            ICalculator calculationObject = movableFormulaViewModel.GetFormulaObject;
            // A null formula object means the model refused the name in GetNewModelFormula; the
            // control is still added but nothing is calculated.
            if (calculationObject != null)
                if (isCalculate) ParentDocument.Calculate(calculationObject);

            // Mark document modified
            Modified();
            // when this is a 'copy', we don't want to write an audit message for this
            if (!isCopy)
            {
                // Only the new name and formula are recorded here; copies and pastes skip this
                // message and are audited elsewhere, as in AuditPasteFormula.
                AuditLog.Audit(new SummaryAddOrEditAuditMessage(AuditObjectIdentifier, this,
                    new FormulaEditorFormatedFormula(formulaEditorViewModel, false)));
            }

            return movableFormulaViewModel;
        }

        /// <summary>
        /// 1. Creates the copy of the movable formula passed <br/>
        /// 2. Adds a movable formula to the section 
        /// </summary>
        /// <param name="movableFormulaViewModel"> The movable formula from where the copy will be created</param>
        public MovableFormulaViewModel CreateCopyOfMoveableFormulaForPaste(MovableFormulaViewModel movableFormulaViewModel)
        {
            // Get a viewmodel and copy values from original
            FormulaEditorViewModel formulaEditorViewModel = CreateNewFormulaEditorViewModel();
            formulaEditorViewModel.EnableIntellisense = true;
            formulaEditorViewModel.IsNameEditable = true;
            formulaEditorViewModel.IsHideNameVisible = true;
            // The name and formula are verified/set first.
            string formulaName = (FindFormula(movableFormulaViewModel.FormulaObject.Name) != null) ?
                CopyName.GetCopyOfItemInList(movableFormulaViewModel.FormulaObject.Name,
                    MovableObjectClipboard.Instance.MovableFormulaNameCollection) : movableFormulaViewModel.FormulaObject.Name;
            // Null text becomes empty and the rest is trimmed, so the editor view model never
            // holds null for these three fields.
            formulaEditorViewModel.Description = movableFormulaViewModel.FormulaObject.Description == null ? string.Empty : movableFormulaViewModel.FormulaObject.Description.Trim();
            formulaEditorViewModel.Comments = movableFormulaViewModel.FormulaObject.Comments == null ? string.Empty : movableFormulaViewModel.FormulaObject.Comments.Trim();
            formulaEditorViewModel.Formula = movableFormulaViewModel.FormulaObject.Formula == null ? string.Empty : movableFormulaViewModel.FormulaObject.Formula.Trim();
            // Add the MovableFormulaViewModel to the section
            MovableFormulaViewModel clone = AddNewMovableFormula(formulaEditorViewModel, false, true);

            clone.Content = movableFormulaViewModel.Content;
            clone.Name = formulaName;
            clone.Top = movableFormulaViewModel.Top;
            clone.Left = movableFormulaViewModel.Left;

            // Calculation runs after the name is set, so dependents see the pasted formula under
            // its final name.
            ICalculator workingplateCalculatorObject = clone.GetFormulaObject;
            if (workingplateCalculatorObject != null)
            {
                // Calculate against any Calculators that rely on this calculation.
                ParentDocument.Calculate(workingplateCalculatorObject);
            }

            return clone;
        }

        /// <summary>
        /// Takes all Movable Formula names in this section and adds it to the clipboard data.
        /// </summary>
        public void SetMovableFormulaNameCollection()
        {
            // Formula names are only appended; clearing the clipboard collection is left to the
            // caller.
            for (int i = 0; i < mNotesEditorViewModel.MovableControls.Count; i++)
            {
                if (mNotesEditorViewModel.MovableControls[i] is MovableFormulaViewModel)
                {
                    MovableObjectClipboard.Instance.MovableFormulaNameCollection.Add(((MovableFormulaViewModel)mNotesEditorViewModel.MovableControls[i]).FormulaObject.Name);
                }
            }
        }

        /// <summary>
        /// Saves all selected Movable Formula Sections to the clipboard.
        /// </summary>
        public void CopySelectedMovableFormulaOnClipboard()
        {
            for (int i = 0; i < mNotesEditorViewModel.MovableControls.Count; i++)
            {
                if (mNotesEditorViewModel.MovableControls[i].IsSelected)
                {
                    // The cast throws if any selected control is not a formula, so only call this
                    // when the selection holds formulas only.
                    MovableObjectClipboard.Instance.MovableFormulaViewModelCollection.Add((MovableFormulaViewModel)mNotesEditorViewModel.MovableControls[i]);
                }
            }
        }

        /// <summary>
        /// Uses the model for a section to find if another model exists with that name. For new movable formulae. Not Edit.
        /// </summary>
        private NoteSectionFormula GetNewModelFormula(FormulaEditorViewModel formulaEditorViewModel)
        {
            // See if there are any other formulas in the model with either the same name.
            NamedFormula newNumberFormula = mSummarySectionModel.AddFormula(formulaEditorViewModel.FormulaName, formulaEditorViewModel.Formula);
            // AddFormula returns null when the model does not accept the name; callers must accept
            // a null NoteSectionFormula.
            if (newNumberFormula == null)
                return null;

            // Create a NoteSectionFormula out of MovableFormulaViewModel
            NoteSectionFormula noteSectionFormula = new NoteSectionFormula(newNumberFormula, formulaEditorViewModel);

            return noteSectionFormula;
        }

        private void DeleteModelFormula(SectionFormula formula)
        {
            // The name is kept before deletion so the audit message still has it.
            string oldName = formula.Name;
            mSummarySectionModel.DeleteFormula(formula.Name);
            AuditLog.Audit(new DeleteFormulaAuditMessage(AuditObjectIdentifier, this, oldName));
        }

        public FormulaEditorViewModel EditMovableFormula(MovableFormulaViewModel movableFormulaViewModel)
        {
            NoteSectionFormula formulaObject = movableFormulaViewModel.FormulaObject;
            FormulaEditorViewModel formulaEditorViewModel = new FormulaEditorViewModel(formulaObject.Name, formulaObject.Formula, false, new BasicNumberToStringConverterFactory())
                {
                    Referable = mSummarySectionModel,
                    IsFormulaNameExistHandler = IsFormulaNameExistInModel
                };
            formulaEditorViewModel.Description = !string.IsNullOrEmpty(formulaObject.Description) ? formulaObject.Description.Trim() : string.Empty;
            formulaEditorViewModel.Comments = !string.IsNullOrEmpty(formulaObject.Comments)  ? formulaObject.Comments.Trim() : string.Empty;
            formulaEditorViewModel.HideName = formulaObject.HideName;
            formulaEditorViewModel.NumberFormat = formulaObject.NumberFormat;
            formulaEditorViewModel.EnableIntellisense = formulaObject.EnableIntellisense;
            formulaEditorViewModel.IsNameEditable = true;
            formulaEditorViewModel.IsHideNameVisible = true;

            return formulaEditorViewModel;
        }

        /// <summary>
        /// Toggles if movable formulas on Notes are shown or not.
        /// </summary>
        public void ShowFormulas()
        {
            // The flag is flipped first, because new formulas created after this take their
            // visibility from it.
            mNotesEditorViewModel.IsShowFormulas = !mNotesEditorViewModel.IsShowFormulas;
            foreach (MovableControlViewModel control in mNotesEditorViewModel.MovableControls)
            {
                // The exact type test leaves out subclasses of MovableFormulaViewModel.
                if (control.GetType() == typeof(MovableFormulaViewModel))
                {
                    MovableFormulaViewModel movableFormulaViewModel = control as MovableFormulaViewModel;
                    movableFormulaViewModel.ShowFormula(mNotesEditorViewModel.IsShowFormulas);
                    if(!movableFormulaViewModel.IsCustomWidthApplied)
                    {
                        CalculateAndSetMovableFormulaWidth(movableFormulaViewModel);
                    }
                }
            }
        }

        private static void CalculateAndSetMovableFormulaWidth(MovableFormulaViewModel viewModel)
        {
            // The space left for the formula is the minimum section width minus its left offset;
            // for example a width of 800 and Left of 150 gives 650.
            double width = MinimumWidthOfSections - viewModel.Left;
            viewModel.Width = viewModel.GetCalculatedWidth(width);
        }

        /// <summary>
        /// Call a modify action so the application prompts the user and accepts their input.
        /// </summary>
        public void CommitMovableFormulaEdit(FormulaEditorViewModel formulaEditorViewModel, MovableFormulaViewModel editedFormula)
        {
            // The old name is read before the commit, which may rename the formula.
            string oldName = editedFormula.Name;
            // A new edited formula is being set on this movable formula that was just edited.
            editedFormula.CommitFormulaEdit(formulaEditorViewModel);
            // Update the formula in the Section Model.
            mSummarySectionModel.UpdateFormula(editedFormula.GetFormulaObject as NamedFormula);
            // Update any existing calculators that reference the calculator.
            if (oldName != formulaEditorViewModel.FormulaName)
                ParentDocument.UpdateCalculators(editedFormula.GetFormulaObject);
            // Calculate anything that references this new calculator
            ParentDocument.Calculate(editedFormula.GetFormulaObject);

            // Make Visual changes to this movable formula control.
            editedFormula.UpdateView();

            // Audit - Information logged to both the user and system audit logs
            AuditLog.Audit(new SummaryAddOrEditAuditMessage(AuditObjectIdentifier, this,
                new FormulaEditorFormatedFormula(formulaEditorViewModel,true),
                new FormulaEditorFormatedFormula(formulaEditorViewModel, false)));

            // Mark document modified
            Modified();
        }

        #endregion

        #region Content Methods

        /// <summary>
        /// A MovableSectionImageViewModel is added.
        /// </summary>
        public void AddSectionImage()
        {
            NotesUI.AddSectionImage();
        }

        /// <summary>
        /// Method to add Image on Notes from ribbon
        /// </summary>
        public void AddImage()
        {
            NotesUI.AddImage();
        }

        /// <summary>
        /// A movable text area is added to the Notes.
        /// </summary>
        public void AddText(string text)
        {
            // The text box is added before its text is set, so ChangeText works on a control
            // already in the editor.
            MovableRichTextControlViewModel movableRichTextControlViewModel = mNotesEditorViewModel.AddMovableRichTextControl();
            movableRichTextControlViewModel.ChangeText(text);
        }

        /// <summary>
        /// A MovableSectionImageViewModel is added. (Caller is foreign to this class so text is called out in method name)
        /// </summary>
        public MovableSectionImageViewModel AddMovableSectionImage(ISection baseSection)
        {
            MovableSectionImageViewModel movableSectionImageViewModel = new MovableSectionImageViewModel(baseSection);

            mNotesEditorViewModel.AddMovableControlViewModel(movableSectionImageViewModel);

            return movableSectionImageViewModel;
        }

        /// <summary>
        /// Removes section images from the notes only if a reference section WAS found. Images without references are left untouched.
        /// </summary>
        /// <param name="referenceSectionsToBeRemoved">The List of reference sections to check for in the section images, if null checks all</param>
        protected void RemoveSectionImages(IList referenceSectionsToBeRemoved)
        {
            // Removals are gathered first and done after the loop, because MovableControls is
            // being enumerated.
            Collection<MovableControlViewModel> toBeRemoved = new Collection<MovableControlViewModel>();

            foreach (MovableControlViewModel movableControlViewModel in mNotesEditorViewModel.MovableControls)
            {
                MovableSectionImageViewModel movableSectionImageViewModel = movableControlViewModel as MovableSectionImageViewModel;
                if (movableSectionImageViewModel != null)
                {
                    // A null list removes every section image; otherwise only those whose
                    // ReferenceSection is in the list are removed.
                    if (referenceSectionsToBeRemoved == null || referenceSectionsToBeRemoved.Contains(movableSectionImageViewModel.ReferenceSection))
                    {
                        toBeRemoved.Add(movableSectionImageViewModel);
                    }
                }
            }

            mNotesEditorViewModel.Remove(toBeRemoved);
        }

        #endregion

        /// <summary>
        /// Mark document modified.
        /// </summary>
        public void Modified()
        {
            // NotesUI may be null while no view is attached; the section is still marked modified.
            if (NotesUI != null)
            {
                NotesUI.SetNotesAsDirty(true);
            }

            // Any change makes the last autosave backup of the notes out of date.
            IsNoteContentPushedForAutoSave = false;
            RaiseSectionModifiedEvent(this, null);
        }

        public void TextChanged(string oldText, string newText)
        {
            // Equal texts write no audit entry. newText must not be null, or Equals throws.
            if (!newText.Equals(oldText))
            {
                AuditLog.Audit(new NotesTextAuditMessage(AuditObjectIdentifier, this, oldText, newText));
            }
        }

        /// <summary>
        /// Updates the visual parts of the sections.
        /// </summary>
        public override void UpdateView()
        {
            foreach (MovableControlViewModel movableControlViewModel in mNotesEditorViewModel.MovableControls)
            {
                MovableFormulaViewModel movableFormulaViewModel = movableControlViewModel as MovableFormulaViewModel;
                if (movableFormulaViewModel != null && movableFormulaViewModel.FormulaObject != null)
                {
                    // The change flag is read once, so the width and the reset below act on the
                    // same value.
                    bool calculationChanged = movableFormulaViewModel.FormulaObject.CalculationChanged();
                    // When IsDirtyCalculateData is set, widths are recalculated even if the
                    // formula's result did not change.
                    if (calculationChanged || IsDirtyCalculateData)
                    {
                        // For newly copied section image width is calculated.
                        // In this scenario via IsDirtyCalculateData there's flag which checks
                        // whether copied content are from itself or different section.
                        // If it's from the same section then the custom width is preferd for the calculation
                        // if it's from the different section then the calculated width is preferd.
                        if(!movableFormulaViewModel.IsCustomWidthApplied)
                        {
                            CalculateAndSetMovableFormulaWidth(movableFormulaViewModel);
                        }                        
                    }
                    movableFormulaViewModel.UpdateView();
                    if (calculationChanged)
                    {
                        // The flag is cleared only after UpdateView, so the view has already shown
                        // the change.
                        movableFormulaViewModel.FormulaObject.ClearCalculationChanged();
                    }
                }
            }            
        }

        /// <summary>
        /// If a movable section image is referencing a section, get a reference to it. 
        /// This is the method that does the lookup and find the section reference.
        /// </summary>
        public void UpdateMovableSectionImageReferences()
        {
            foreach (MovableControlViewModel movableControlViewModel in mNotesEditorViewModel.MovableControls)
            {
                MovableSectionImageViewModel movableSectionImageViewModel = movableControlViewModel as MovableSectionImageViewModel;
                if (movableSectionImageViewModel != null)
                {
                    movableSectionImageViewModel.ReferenceDetails.Section = GetReferenceSection(movableSectionImageViewModel.ReferenceDetails);
                }
            }
        }

        /// <summary>
        /// Each MovableFormula needs it's own FormulaObject. Remove the shared one.
        /// Call this from sections when importing or loading from xml.
        /// </summary>
        public void InitializeMovableFormulas()
        {
            foreach (MovableControlViewModel movableControlViewModel in mNotesEditorViewModel.MovableControls)
            {
                MovableFormulaViewModel movableFormulaViewModel = movableControlViewModel as MovableFormulaViewModel;
                if (movableFormulaViewModel != null)
                {
                    // Initialize movable formulas from the writer
                    // First we need to create a new formula controller
                    // Because Sections with their summaries are loaded
                    // later we don't have a newly created formula controller
                    // yet. Therefore we directly register the new formula in the model.
                    // Then we need to set the newly created
                    // formula to the model.
                    movableFormulaViewModel.SetFormulaObject(GetNewModelFormula(CreateNewFormulaEditorViewModel()));

                    // Update formulas that were already added in the model because of the first time writing/reading
                    mSummarySectionModel.UpdateFormula(movableFormulaViewModel.GetFormulaObject as NamedFormula);
                }
            }
        }

        /// <summary>
        /// Retrieve the ISection of the experiment found with the details supplied as a parameter
        /// </summary>
        /// <param name="referenceSectionDetails">SectionReference details</param>
        /// <returns>ISection of requested section</returns>
        private ISection GetReferenceSection(SectionReference referenceSectionDetails)
        {
            // Experiment and section names are compared exactly, case included. If a name is
            // missing the result is null. Single throws if a name appears more than once.
            bool experimentFound = ParentDocument.ExperimentList.Any(experiment => experiment.Name.Equals(referenceSectionDetails.ExperimentName));
            if (experimentFound)
            {
                IExperimentSection foundExperiment = ParentDocument.ExperimentList.Single(experiment => experiment.Name.Equals(referenceSectionDetails.ExperimentName));
                bool sectionFound = foundExperiment.SectionList.Any(section => section.Name.Equals(referenceSectionDetails.SectionName));
                if (sectionFound)
                {
                    ISection foundSection = foundExperiment.SectionList.Single(section => section.Name.Equals(referenceSectionDetails.SectionName));
                    return foundSection;
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes the section a user has selected. 
        /// If a movable formula use the delete method associated with data controller
        /// so other sections calculations will remove references.
        /// </summary>
        public void DeleteSelectedSections()
        {
            // The editor removes the selected controls first; the loop then cleans up the model
            // and audit trail for each one.
            IEnumerable<MovableControlViewModel> removingControlViewModels = mNotesEditorViewModel.DeleteSelectedSections();

            foreach (MovableControlViewModel movableControlViewModel in removingControlViewModels)
            {
                MovableFormulaViewModel removingFormulaViewModel = movableControlViewModel as MovableFormulaViewModel;
                if (removingFormulaViewModel != null)
                {
                    DeleteModelFormula(removingFormulaViewModel.FormulaObject);
                    // The clipboard is cleared if it holds a deleted formula, so a later paste
                    // cannot bring back a control that is gone.
                    if (MovableObjectClipboard.Instance.MovableFormulaViewModelCollection.Contains(removingFormulaViewModel))
                    {
                        MovableObjectClipboard.Instance.ClearClipboard();
                    }
                }
                
                MovableRichTextControlViewModel movableRichTextControlViewModel = movableControlViewModel as MovableRichTextControlViewModel;
                if (movableRichTextControlViewModel != null)
                    AuditLog.Audit(new NotesTextAuditMessage(AuditObjectIdentifier, this, movableRichTextControlViewModel.GetText(), ""));
            }

            // The whole document is recalculated once, and only if a formula was removed, so
            // dependents lose their references.
            if (removingControlViewModels.Any(removingControl => removingControl.GetType() == typeof(MovableFormulaViewModel)))
            {
                DocumentController.Calculate(true);
            }
            Modified();
        }

        /// <summary>
        /// Iterates through the movable formula view models and returns the first instance that name was found in.
        /// </summary>
        public MovableFormulaViewModel FindFormula(string name)
        {
            foreach (MovableControlViewModel movableControl in mNotesEditorViewModel.MovableControls)
            {
                MovableFormulaViewModel movableFormulaViewModel = movableControl as MovableFormulaViewModel;
                // Matching is exact and case-sensitive, and the first match in control order wins.
                // A formula whose FormulaObject is null throws here.
                if (movableFormulaViewModel != null && movableFormulaViewModel.FormulaObject.Name.Equals(name))
                {
                    return movableFormulaViewModel;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls the IReferable interface method to ascertain if a formula with a particular name exists.
        /// Used for the formulaeditor intellisense only. Not Models, not data points, just formulas!
        /// </summary>
        public bool IsFormulaNameExistInModel(string formulaName)
        {
            // Only named formulas are checked, not other referable items.
            return mSummarySectionModel.FindFormula(formulaName);
        }

        /// <summary>
        /// Implementation of ISection cal. Called by the sectionrowmodule.
        /// </summary>
        public override NamedFormula GetFormulaResult(string formulaName)
        {
            return mSummarySectionModel.FindNamedFormula(formulaName);
        }

        /// <summary>
        /// Unselect all visual objects that are selected in the parent experiment object.
        /// </summary>
        public override void ClearSelection()
        {
            foreach (MovableControlViewModel summaryControlViewModel in mNotesEditorViewModel.MovableControls)
            {
                summaryControlViewModel.IsSelected = false;
            }
        }

        /// <summary>
        /// Applies styling commands to the NotesEditor view model.
        /// </summary>
        /// <param name="noteEditorEventArgs">Decodes the command applied to the notes editor from the ribbon</param>
        public void ApplyToolBarCommandToNotesEditor(NoteEditorEventArgs noteEditorEventArgs)
        {
            if (NotesUI != null)
            {
                NotesUI.ApplyToolBarCommand(noteEditorEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a reference to the UI that is used to display the NotesView.
        /// Used to forward styling commands so the model can change font styles.
        /// </summary>
        public INotesUI NotesUI
        {
            get; set;
        }

        #region Copy Section Methods

        /// <summary>
        /// Creates a MovableFormulaViewModel based on the passed MovableFormulaViewModel.<br></br>
        /// NOTE: Creates a NoteSectionFormula for the MovableFormulaViewModel
        /// </summary>
        /// <param name="originalFormula">MovableFormulaViewModel to copy</param>
        private void CopyFormula(MovableFormulaViewModel originalFormula)
        {
            if (originalFormula == null)
                return;

            // Copy over the formula
            FormulaEditorViewModel formulaEditorViewModel = CreateNewFormulaEditorViewModel();
            // The original name is kept here; unlike paste, no copy name is made, because the
            // controls go into a new section.
            formulaEditorViewModel.FormulaName = originalFormula.FormulaObject.Name;
            formulaEditorViewModel.Formula = originalFormula.FormulaObject.Formula;
            formulaEditorViewModel.NumberFormat = originalFormula.FormulaObject.NumberFormat;
            formulaEditorViewModel.EnableIntellisense = originalFormula.FormulaObject.EnableIntellisense;
            formulaEditorViewModel.HideName = originalFormula.FormulaObject.HideName;
            // A null description is skipped, so the editor keeps its default description.
            if(originalFormula.Description != null)
                formulaEditorViewModel.Description = originalFormula.Description;
            formulaEditorViewModel.Comments = originalFormula.Comments;

            // Calculation and the add audit are skipped for section copies; references are
            // translated after the sections are created.
            MovableFormulaViewModel newMovableFormulaViewModel = AddNewMovableFormula(formulaEditorViewModel, false, true);

            newMovableFormulaViewModel.Top = originalFormula.Top;
            newMovableFormulaViewModel.Left = originalFormula.Left;
            newMovableFormulaViewModel.Height = originalFormula.Height;
            newMovableFormulaViewModel.Width = originalFormula.Width;

            // Copy view styles if they are available
            if (originalFormula.TextBlockFontFamily != null)
            {
                // A new FontFamily is built from its name, so the copy does not share the
                // original's font object.
                newMovableFormulaViewModel.TextBlockFontFamily = new System.Windows.Media.FontFamily(originalFormula.TextBlockFontFamily.ToString());
            }

            newMovableFormulaViewModel.TextBlockFontSize = originalFormula.TextBlockFontSize;

            newMovableFormulaViewModel.TextBlockFontStyle = originalFormula.TextBlockFontStyle;

            if (originalFormula.TextBlockFontColor != null)
            {
                newMovableFormulaViewModel.TextBlockFontColor = originalFormula.TextBlockFontColor.Clone();
            }
            
            newMovableFormulaViewModel.TextBlockFontWeight = originalFormula.TextBlockFontWeight;

            if (originalFormula.TextBlockDecoration != null)
            {
                newMovableFormulaViewModel.TextBlockDecoration = originalFormula.TextBlockDecoration.Clone();
            }
        }
        /// <summary>
        /// Creates a MovableSectionImageViewModel based on the passed MovableSectionImageViewModel.<br></br>
        /// NOTE: Attaches the section image to the copied section.
        /// </summary>
        /// <param name="originalMovableSectionImageViewModel">MovableSectionImageViewModel to copy</param>
        private void CopySectionImage(MovableSectionImageViewModel originalMovableSectionImageViewModel)
        {
            if (originalMovableSectionImageViewModel == null)
                return;

            // Create a MovableSectionImageViewModel pointing to the same SectionImage
            MovableSectionImageViewModel movableSectionImageViewModel =
                AddMovableSectionImage(originalMovableSectionImageViewModel.ReferenceSection);
            movableSectionImageViewModel.Top = originalMovableSectionImageViewModel.Top;
            movableSectionImageViewModel.Left = originalMovableSectionImageViewModel.Left;
            movableSectionImageViewModel.Height = originalMovableSectionImageViewModel.Height;
            movableSectionImageViewModel.Width = originalMovableSectionImageViewModel.Width;
        }

        private void CopyImage(MovableImageControlViewModel originalMovableImageControlViewModel)
        {
            if (originalMovableImageControlViewModel == null)
                return;
            MovableImageControlViewModel movableImageControlViewModel = new MovableImageControlViewModel(originalMovableImageControlViewModel.ImagePath);
            
            movableImageControlViewModel.Top = originalMovableImageControlViewModel.Top;
            movableImageControlViewModel.Left = originalMovableImageControlViewModel.Left;
            movableImageControlViewModel.Height = originalMovableImageControlViewModel.Height;
            movableImageControlViewModel.Width = originalMovableImageControlViewModel.Width;
            movableImageControlViewModel.Content = originalMovableImageControlViewModel.Content;

            mNotesEditorViewModel.AddMovableControlViewModel(movableImageControlViewModel);
        }

        /// <summary>
        /// Creates a MovableRichTextControlViewModel from the passed MovableControlViewModel.
        /// </summary>
        private void CopyText(MovableControlViewModel originalRichTextBoxViewModel)
        {
            if (originalRichTextBoxViewModel != null)
            {
                // AddMovableRichTextControl adds the box to the editor, so unlike CopyImage no
                // separate add call is needed.
                var richTextBoxViewModel = NotesEditorViewModel.AddMovableRichTextControl();
                richTextBoxViewModel.Content = originalRichTextBoxViewModel.Content;
                richTextBoxViewModel.Left = originalRichTextBoxViewModel.Left;
                richTextBoxViewModel.Height = originalRichTextBoxViewModel.Height;
                richTextBoxViewModel.Top = originalRichTextBoxViewModel.Top;
                richTextBoxViewModel.Width = originalRichTextBoxViewModel.Width;
            }
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Base disposal runs first. A null notes editor means there is nothing left here to
        /// release.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // if this section was not deleted (in which case it is already disposed), dispose of all objects here.
            if (mNotesEditorViewModel == null)
                return;

            // Only selected controls are checked. The loop stops at the first formula found on the
            // clipboard, since one clear is enough.
            IEnumerable<MovableControlViewModel> removingControlViewModels = mNotesEditorViewModel.GetSelectedSections();

            foreach (MovableControlViewModel movableControlViewModel in removingControlViewModels)
            {
                MovableFormulaViewModel removingFormulaViewModel = movableControlViewModel as MovableFormulaViewModel;
                if (removingFormulaViewModel != null)
                {
                    if (MovableObjectClipboard.Instance.MovableFormulaViewModelCollection.Contains(removingFormulaViewModel))
                    {
                        MovableObjectClipboard.Instance.ClearClipboard();
                        break;
                    }
                }
            }

            if (mNotesEditorViewModel != null)
                mNotesEditorViewModel.Dispose();          
        }
        #endregion

        /// <summary>
        /// Audit Paste Summary Section Movable Formula command
        /// </summary>
        /// <param name="newMovableFormulaViewModel"></param>
        public void AuditPasteFormula(MovableFormulaViewModel newMovableFormulaViewModel)
        {
            // The section and name come from the document's current selection, not from this
            // instance, so this must be called while the paste target is selected.
            DocumentController.AuditLog.Audit(new SummaryPasteAuditMessage(DocumentController.SelectedDocument,
                DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as IExperimentsChildSection,
                DocumentController.SelectedDocument.SelectedExperiment.LastSelectedSection.Name, newMovableFormulaViewModel.Name));
        }

        /// <summary>
        /// Adapts a formula editor view model for audit messages. With original set, Name and
        /// Formula return the values before editing; the other properties are always the current
        /// ones.
        /// </summary>
        protected class FormulaEditorFormatedFormula : IFormatedFormula
        {
            private readonly FormulaEditorViewModel _vm;
            private readonly bool _original;

            public FormulaEditorFormatedFormula(FormulaEditorViewModel vm, bool original)
            {
                _vm = vm;
                _original = original;
            }

            public string Name
            {
                get { return _original ? _vm.OriginalName : _vm.FormulaName; }
            }

            public string Comments
            {
                get { return _vm.Comments; }
            }

            public string Formula
            {
                get { return _original ? _vm.OriginalFormula : _vm.Formula; }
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

            /// <returns>
            /// true if NumericNotation, false if ScientificNotation
            /// </returns>
            public bool IsNumericNotation
            {
                // Scientific notation is reported as false; any other format counts as numeric.
                get { return !_vm.NumberFormat.mUseScientificNotation; }
            }
        }
    }
}
