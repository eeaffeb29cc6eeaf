/*
 * Abstract base for document sections. It keeps each section's measured or estimated size, with
 * resize-thumb margins added, and the lock and print flags. It also handles renames with audit
 * entries and forwards user commands to the attached view when there is one. InitializeBaseSection
 * connects the section's modified, reset-modified and selection events to the parent container and
 * subscribes to permission changes; Dispose undoes both. Calculation refreshes are deferred
 * through IsDirtyCalculateData until a view is assigned. The parameterless constructor sets none
 * of this up, so InitializeBaseSection must run before Dispose, Rename or the audited setters
 * touch DocumentController, Parent or AuditLog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Logger;
using System.Xml.Serialization;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.UserConfig.Interfaces;
using SoftMaxPro.ViewController;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Concrete sections override the abstract copy/paste, formula lookup and document accessors,
    /// and may override the Do* hooks and view-related virtuals to change rename, delete and
    /// refresh behaviour.
    /// </summary>
    public abstract class BaseSection : NodeModel,
                                        ISection,
                                        ISectionPublic,
                                        ICopyPasteTarget
    {
        /// <summary>
        /// SectionBaseUi
        /// </summary>
        private ISectionBaseUi mSectionBaseUi;

        #region Section Modified
        /// <summary>
        /// Section Modidied Event
        /// </summary>
        protected EventHandler SectionModified;

        /// <summary>
        /// Section ResetModified Event
        /// </summary>
        protected EventHandler SectionResetModified;
        #endregion Section Modified

        /// <summary>
        /// Parent Document
        /// </summary>
        public abstract IDocument ParentDocument { get; }

        /// <summary>
        /// Named Model Object
        /// </summary>
        public abstract DocumentModelWrapper.INamedObject NamedModelObject { get; }

        /// <summary>
        /// Get the Formula Result data
        /// </summary>
        /// <param name="formulaName">Name of the Formula</param>
        public abstract DocumentModelWrapper.NamedFormula GetFormulaResult(string formulaName);

        protected const double CollapsedSectionHeight = 10;
        public static readonly double TopResizeThumbTopMargin = 28.0;
        public static readonly double BottomResizeThumbBottomMargin = 10.0;
        public static readonly double LeftResizeThumbMargin = 4.0;
        public static readonly double RightResizeThumbMargin = 4.0;
        /// <summary>
        /// Horizontal margin added to every reported width: 4 + 4 = 8.
        /// </summary>
        public static readonly double LeftRightResizeThumbMargin =
            LeftResizeThumbMargin + RightResizeThumbMargin;
        /// <summary>
        /// Vertical margin added to every reported height: 28 + 10 = 38.
        /// </summary>
        public static readonly double TopBottomResizeThumbMargin =
            TopResizeThumbTopMargin + BottomResizeThumbBottomMargin;
        /// <summary>
        /// Returned by ApproximateWidth, so an unmeasured section reports 710 + 8 = 718 from
        /// KnownWidth.
        /// </summary>
        public static readonly double MinimumWidthOfSections = 710;
        public abstract bool IsCopyEnabled();
        public abstract bool IsPasteEnabled();
        public abstract void Copy();
        public abstract bool Paste();
        public abstract string GetExperimentName();

        protected IDocumentController DocumentController { get; set; }

        public SoftMaxPro.AuditTrail.IAuditObjectIdentifier AuditObjectIdentifier { get; private set; }
        internal SoftMaxPro.AuditTrail.IAudit AuditLog 
        { 
            get; 
            set;
            }
        public virtual bool HasDeletePermission()
        {
            // Casting to dynamic makes the call bind at runtime against the concrete section type
            // instead of BaseSection.
            dynamic section = this;
            return PermissionExtensions.HasPermissionToBeDeleted(section);
        }

        public event EventHandler KnownSizeUpdated;

        /// <summary>
        /// NaN marks a height that has not been measured yet; the getter then falls back to
        /// ApproximateHeight.
        /// </summary>
        private double mKnownHeight = Double.NaN;
        public virtual double KnownHeight
        {
            get
            {
                // The margin is added on read but not stored by the setter, so reading KnownHeight
                // and writing it back grows it by 38 each time. Example: unmeasured with
                // ApproximateHeight 0 gives 38; after setting 200 it gives 238.
                if (Double.IsNaN(mKnownHeight))
                    return ApproximateHeight + TopBottomResizeThumbMargin;
                else
                    return mKnownHeight + TopBottomResizeThumbMargin;
            }
            set
            {
                // NaN never equals NaN, so assigning NaN again still passes this test and raises
                // KnownSizeUpdated a second time.
                if (mKnownHeight != value)
                {
                    mKnownHeight = value;

                    if (KnownSizeUpdated != null)
                    {
                        KnownSizeUpdated(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Same NaN convention as mKnownHeight: NaN means fall back to ApproximateWidth.
        /// </summary>
        private double mKnownWidth = Double.NaN;
        public double KnownWidth
        {
            get
            {
                // Example: unmeasured gives 710 + 8 = 718; after setting 900 it gives 908.
                if (Double.IsNaN(mKnownWidth))
                    return ApproximateWidth + LeftRightResizeThumbMargin;
                else
                    return mKnownWidth + LeftRightResizeThumbMargin;
            }
            set
            {
                if (mKnownWidth != value)
                {
                    mKnownWidth = value;
                    if (KnownSizeUpdated != null)
                    {
                        KnownSizeUpdated(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// The base estimate is 0, so an unmeasured base section reports only the 38 margin as its
        /// height.
        /// </summary>
        public virtual double ApproximateHeight
        {
            get
            {
                return 0;
            }
        }

        public virtual double ApproximateWidth
        {
            get { return MinimumWidthOfSections; }
        }

        /// <summary>
        /// Returns true if the data is modified but the section view is not available
        /// </summary>
        public bool IsDirtyCalculateData
        {
            // Set true at initialization and whenever CheckCalculationChanged runs without a view;
            // cleared only once UpdateView has run against a view.
            get;
            private set;
        }

        public virtual void CheckIfExternalSettingsAreDirty()
        {
        }

        public virtual void ResetExternalSettingsAreDirty()
        {
        }

        /// <summary>
        /// SectionBaseUI
        /// </summary>
        public ISectionBaseUi SectionBaseUi
        {
            get
            {
                return mSectionBaseUi;
            }
            set
            {
                // Assigning a view while data is dirty runs the deferred refresh at once;
                // assigning null only stores it and raises the notification.
                mSectionBaseUi = value;
                //Activation attributes require the referenced section view to be created
                if (IsDirtyCalculateData && value != null)
                {
                    CheckCalculationChanged();
                }
                OnPropertyChanged("SectionBaseUI");
            }
        }

        protected BaseSection()
        { }

        protected BaseSection(ISectionContainer parent,
                                IDocumentController documentController,
                                SoftMaxPro.AuditTrail.IAuditObjectIdentifier myAuditObjectIdentifier)
        {
            InitializeBaseSection(parent, documentController, myAuditObjectIdentifier);
        }

        protected void InitializeBaseSection(ISectionContainer parent, 
            IDocumentController documentController, 
            SoftMaxPro.AuditTrail.IAuditObjectIdentifier myAuditObjectIdentifier)
        {
            // Checked before any field is assigned, so a null identifier leaves the section
            // untouched.
            if (myAuditObjectIdentifier == null) throw new ArgumentNullException("myAuditObjectIdentifier");
            AuditObjectIdentifier = myAuditObjectIdentifier;
            DocumentController = documentController;
            Parent = parent;
           
            // Parent is dereferenced here, so it must not be null; Dispose removes these same
            // three handlers.
            SectionModified += Parent.SectionModifiedHandler;
            SectionResetModified += Parent.SectionResetModifiedHandler;
            SelectionChanged += Parent.ChildSectionSelectionHandler;
            // Starting dirty means the first non-null SectionBaseUi assignment triggers
            // UpdateView.
            IsDirtyCalculateData = true;
            if (DocumentController.CommandController != null)
            {
                // A new delegate is created here; removal in Dispose works because delegates with
                // the same target and method compare equal.
                DocumentController.CommandController.OnUpdatePermissionChangedEventHandler += new EventHandler(CommandController_OnUpdatePermissionChangedEventHandler);
            }
            this.AuditLog = documentController.AuditLog;
            
        }
        
        protected virtual void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            // Lock state is re-queried by bindings whenever command permissions change.
            OnPropertyChanged("IsSelectedSectionLocked");
        }
        /// <summary>
        /// Commit Rename
        /// </summary>
        /// <param name="newName">New Name of our object</param>
        public virtual void CommitRename(string newName)
        {
            // Throws on a null name. The trimmed value is audited and stored, while the trace
            // records the untrimmed input.
            string trimmedName = newName.Trim();

            SmpLogger.Trace(TraceEventId.DocumentOperation,
                            "[BaseSection.Rename]",
                            "OldName=" + Name + ", NewName=" + newName);

            if (this is ExperimentSection)
            {
                // The audit entry is written before DoRename, so it is recorded even when DoRename
                // declines or throws.
                AuditLog.Audit(new ExperimentSectionRenameAuditMessage(AuditObjectIdentifier, (this as IExperimentSection), trimmedName));
            }
            else
            {
                AuditLog.Audit(new SectionRenameAuditMessage(AuditObjectIdentifier, (this as IExperimentsChildSection), trimmedName));
            }

            try
            {
                // A false result ends the rename with Name and calculators unchanged.
                bool isRenamed = DoRename(trimmedName);
                if (!isRenamed)
                    return;
            }
            catch (Exception ex)
            {
                SmpLogger.Error(ex.ToString());
                // The bare throw rethrows with the original stack after logging.
                throw;
            }
           

            // Name is updated before the calculator refresh so other sections resolve references
            // under the new name.
            Name = trimmedName;

            // Update Calculators of other Sections
            ParentDocument.UpdateCalculatorsAfterRename(NamedModelObject);
        }

        //At certain logic steps in the document (removeing a readerdata), we want to delete data from many places in the tree.
        //For example: Removing ReaderData1 requires you to delete 1)Calculated data 2) and any Graphs defined on that data 3) and any Users files etc.
        public void DeleteReaderSectionData()
        {
            // Errors from DoDelete are logged and swallowed, and its return value is ignored, so
            // callers can delete across many sections without one failure stopping the rest.
            try
            {
                DoDelete();
            }
            catch (Exception ex)
            {
                SmpLogger.Error(ex.ToString());
            }
        }

        //DoRename, DoDelete are kind of protected functions providing operations.
        //If the sub class doesn't want this deymantics then the subclass  can configure its
        //rename,delete partial etc in given way.

        protected virtual bool DoRename(string newName)
        {
            // Returning false from an override makes CommitRename stop before changing Name.
            return true; //indicate that the operation resulted in a rename
        }

        protected virtual bool DoDelete()
        {
            return true;
        }

        /// <summary>
        /// MethodSection and PlateLayoutSection will override IsSaveBeforeReadOperation to return true
        /// When application tries to read, the Method and PLayout are automatically saved for usability basis (in order to avoid unnecessary prompt)
        /// But cases where user "rejects" saving, will result in user FILE dirty.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSaveBeforeDataOperation()
        {
            return false;
        }

        //When a section tries to change its name, based on the context, the underlying type can perform more verfication etc
        //For example a calculation section has a logical constraint on whether the name can be changed or not
        public virtual bool IsNameValidForSpecialCondition(string name, out string errorMessage)
        {
            // The base accepts every name with an empty message; overrides add type-specific
            // rules.
            errorMessage = string.Empty;
            return true;
        }

        public void CommitRenamePreservingWhiteSpace(string newName)
        {
            // The comparison ignores case and nothing is trimmed. Example: "Plate1" to "PLATE1" is
            // treated as unchanged, while "Plate1 " is applied with its trailing space. DoRename
            // is not called on this path.
            if (!Name.Equals(newName, StringComparison.OrdinalIgnoreCase))
            {
                AuditLog.Audit(new SectionRenameAuditMessage(ParentDocument, (this as IExperimentsChildSection), newName));
                Name = newName;

                // Update Calculators of other Sections
                ParentDocument.UpdateCalculatorsAfterRename(NamedModelObject);
            }
        }

        public bool IsSectionAlreadyExist(ISection section, string name)
        {
            // Uniqueness is decided by the parent container; a section without a parent reports no
            // conflict.
            if (Parent != null)
                return Parent.IsSectionAlreadyExist(section, name);

            return false;
        }

        public void CheckCalculationChanged()
        {
            // Without a view the work is deferred: the flag stays set and the SectionBaseUi setter
            // calls this again once a view arrives.
            if (SectionBaseUi != null)
            {
                UpdateView();
                IsDirtyCalculateData = false;
            }
            else
            {
                IsDirtyCalculateData = true;
            }
        }

        public virtual void UpdateView()
        {
        }

        /// <summary>
        /// Call the functions without the parameters.
        /// </summary>
        public virtual void SelectSection()
        {
            // Forwards to the three-argument overload, which asks the parent to process the
            // selection.
            SelectSection(ClickedOn.OnText, KeyboardKeyPressed.None, ClickCount.None);
        }

        public virtual void ClearSelection()
        {
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // Unregister event listeners
            base.Dispose();
            // Each -= removes one subscription of the parent handler; the null checks skip events
            // that already have no subscribers.
            if (Parent != null)
            {
                if (SectionModified != null)
                {
                    SectionModified -= Parent.SectionModifiedHandler;
                }
                if (SectionResetModified != null)
                {
                    SectionResetModified -= Parent.SectionResetModifiedHandler;
                }
                if (SelectionChanged != null)
                {
                    SelectionChanged -= Parent.ChildSectionSelectionHandler;
                }
            }
            
            // DocumentController is dereferenced unconditionally, so the section must have been
            // initialized before disposal.
            if (DocumentController.CommandController != null)
            {
                DocumentController.CommandController.OnUpdatePermissionChangedEventHandler -= new EventHandler(CommandController_OnUpdatePermissionChangedEventHandler);
            }
            // Clear the Section Base UI
            mSectionBaseUi = null;
        }

        public override void SelectSection(ClickedOn clickedOn, 
                                           KeyboardKeyPressed keyPressed, 
                                           ClickCount clickCount)
        {
            // Selection is always resolved by the parent, which may also be handling
            // multi-selection and modifier keys.
            Parent.ProcessChildSelection(this, clickedOn, keyPressed, clickCount);
        }

        #region Section Modified Handler
        /// <summary>
        /// RaiseSectionModifiedEvent
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="eventArgs">Event Arguments</param>
        protected void RaiseSectionModifiedEvent(object sender, EventArgs eventArgs)
        {
            // The event is null when nothing is subscribed, for example before initialization or
            // after Dispose removed the parent handler.
            if (SectionModified != null)
            {
                SectionModified(sender, eventArgs);
            }
        }

        /// <summary>
        /// RaiseSectionResetModifiedEvent
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="eventArgs">Event Arguments</param>
        protected void RaiseSectionResetModifiedEvent(object sender, EventArgs eventArgs)
        {
            if (SectionResetModified != null)
            {
                SectionResetModified(sender, eventArgs);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Serialized as an XML attribute, so the print flag round-trips with the saved section.
        /// </summary>
        [XmlAttribute]
        public bool IsSelectedSectionToBePrinted
        {
            get
            {
                return mIsSelectedSectionToBePrinted;
            }
            set
            {
                // This is an exact type match, so only ExperimentSection itself is forced to true,
                // not types derived from it.
                if (this.GetType() == typeof(ExperimentSection))
                {
                    // Print should be always true for experiment section.
                    value = true;
                }
                if (mIsSelectedSectionToBePrinted != value)
                {
                    mIsSelectedSectionToBePrinted = value;
                    // The audit entry is written only when the section is part of a multiple
                    // selection; the modified event and property notification fire on every actual
                    // change.
                    if (IsPartOfMultipleSelection)
                    {
                        AuditLog.Audit(new SectionPrintableChangedAuditMessage(Name, value, AuditObjectIdentifier));
                    }
                    RaiseSectionModifiedEvent(this, null);

                    OnPropertyChanged("IsSelectedSectionToBePrinted");
                }
            }
        }

        public bool IsSelectedSectionNameToBePrinted
        {
            // The base always reports false.
            get { return false; }
        }

        private bool mIsSelectedSectionLocked;

        public virtual bool IsSelectedSectionLocked
        {
            set
            {

                if (mIsSelectedSectionLocked != value)
                {
                    mIsSelectedSectionLocked = value;

                    // Exact type checks pick the view-model update. The as cast expects Note and
                    // Group sections to be SummaryContainerSection, and the negated flag enables
                    // controls when unlocked.
                    if (this.GetType() == typeof(NoteSection) || this.GetType() == typeof(GroupSection))
                    {
                        // We need to call EnableOrDisableMovableControl on note control view model whenever 
                        // user try to unlock Note or Group.
                        (this as SummaryContainerSection).NotesEditorViewModel.EnableOrDisableMovableControlViewModel(!mIsSelectedSectionLocked);
                    }
                    if (this.GetType() == typeof(PlateSection))
                    {
                        (this as PlateSection).EnableOrDisableControls(!mIsSelectedSectionLocked);
                    }
                    if (this.GetType() == typeof(GraphSection))
                    {
                        (this as GraphSection).EnableOrDisableControls();
                    }
                    // As with printing, only changes made under a multiple selection are audited.
                    if (IsPartOfMultipleSelection)
                    {
                        AddAuditMessageForLockUnlockSection(mIsSelectedSectionLocked);
                    }
                    RaiseSectionModifiedEvent(this, null);

                    OnPropertyChanged("IsSelectedSectionLocked");
                }
                
            }
            get
            {
                return mIsSelectedSectionLocked;
            }
        }

        /// <summary>
        /// Sections are printable by default until the flag is cleared or deserialized as false.
        /// </summary>
        private bool mIsSelectedSectionToBePrinted = true;

        /// <summary>
        /// Get / Set the section parent
        /// </summary>
        public ISectionContainer Parent { get; set; }

        /// <summary>
        /// Indicates whether the section is loaded in the main view.
        /// </summary>
        public bool IsSectionLoadedInMainView { get; set; }

        #endregion Properties


        #region Methods


        public void Print()
        {
            // Without a view the command does nothing, and no error is shown.
            if (SectionBaseUi == null) return;
            SectionBaseUi.Print();
        }

        public void PrintPreview()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.PrintPreview();
        }

        public virtual bool Rename()
        {
            // The lock check comes first and shows a notification; a disabled rename command below
            // returns false silently.
            if (IsSelectedSectionLocked || !HasPermissionToRenameSectionOtherThanGroupSection())
            {
                this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.YesNo,Properties.Resources.NoPermissionToRenameMessage));
                return false;
            }
            else if (this.DocumentController.CommandController != null && !this.DocumentController.CommandController.CanRenameSelectedSection)
            {
                return false;
            }
            else
            {
                // The view's inline rename is preferred. Otherwise the user-level rename is used,
                // and true is returned even when neither is available.
                if (SectionBaseUi != null)
                {
                    SectionBaseUi.Rename();
                }
                else if (this.DocumentController.User != null)
                {
                    this.DocumentController.User.Rename(this);
                }
                return true;
            }
        }

      
        public void Settings()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.Settings();
        }

        virtual public ICommand SettingsCommand
        {
            get
            {
                // Created once on first read. The base command executes nothing and can never
                // execute, so sections without settings show it disabled until an override
                // supplies a real command.
                return _defaultSettingsCommand ??
                    (_defaultSettingsCommand = new RelayCommand(commandName: "SettingsCommand",
                    execute: obj =>
                    {
                    },
                    canExecute: o => false)
                    );
            }
        }

        private RelayCommand _defaultSettingsCommand;

        public void TemplateEditor()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.TemplateEditor();
        }


        public void AcquiredDataDisplay()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.AcquiredDataDisplay();
        }


        public void NewFormula()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.NewFormula();
        }

        public void GraphSettings()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.GraphSettings();
        }

        public void GraphAppearance()
        {
            if (SectionBaseUi == null) return;
            SectionBaseUi.GraphAppearance();
        }
        #endregion Methods

        /// <summary>
        /// Called by the lock setter for multi-selection changes; it is public, so callers can also
        /// audit a lock change directly.
        /// </summary>
        public void AddAuditMessageForLockUnlockSection(bool locked)
        {
            AuditLog.Audit(new SectionLockChangedAuditMessage(Name, locked, AuditObjectIdentifier));
        }
        private bool HasPermissionToRenameSectionOtherThanGroupSection()
        {
            // Group sections are always allowed. Other sections need the graph-edit permission,
            // and when there is no command controller the rename is allowed.
            if (this.GetType() != typeof(GroupSection) && this.DocumentController.CommandController != null)
            {
                return this.DocumentController.CommandController.UserHasPermissionToEditGraph();
            }
            return true;
        }
        /// <summary>
        /// Override GetExternalOperations in sub-classes if External Operations are expected to be plugged-in
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<IExternalCommand> ExternalOperations()
        {
            // The base returns null rather than an empty sequence, so callers must check for null
            // before enumerating.
            return null;
        }
        /// <summary>
        /// This property is added to avoid leaf movements.This can be removed when we can REALLY make all 
        /// nodes a LeafNode.
        /// </summary>
        public NodeModel ThisNode
        {
            // Returns this same object as a NodeModel for callers that need the node type.
            get { return this; }
        }
        #region explicit implementations
        /// <summary>
        /// These explicit members forward ISection's node members to the NodeModel base
        /// implementations.
        /// </summary>
        ObservableCollection<NodeModel> ISection.Leaves => base.Leaves;

        NodeModel ISection.ParentNode => base.ParentNode;

        bool ISection.IsDisposed => base.IsDisposed;
        #endregion
        
    }
}
