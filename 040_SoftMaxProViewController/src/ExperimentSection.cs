namespace SoftMaxPro.ViewController
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Xml.Linq;

    using GALRARIX.Licensing;
    using GALRARIX.MovableControls;
    using GALRARIX.PlateMap.ViewModel;
    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
    using GALRARIX.SoftMaxProGxPInterface;
    using GALRARIX.Utilities;

    using SoftMaxPro.AuditTrail;
    using SoftMaxPro.Constants;
    using DocumentModelWrapper;
    using SoftMaxPro.FormulaEditor;
    using SoftMaxPro.ImportFeature.Interfaces;
    using SoftMaxPro.Logger;
    using SoftMaxPro.NaNUtility;
    using SoftMaxPro.Reduction;
    using SoftMaxPro.ReaderFramework;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Services;
    using SoftMaxPro.Services.Notification;
    using SoftMaxPro.UserConfig.Interfaces;
    using SoftMaxPro.Utilities;
    using SoftMaxPro.ViewController.AuditTrail.Messages;
    using SoftMaxPro.ViewController.DisplayModel;

    using GraphType = DocumentModelWrapper.GraphType;
    using Group = GALRARIX.PlateMapModel.Group;
    using GroupType = GALRARIX.PlateMapModel.GroupType;

    /// <summary>
    /// ExperimentSection view controller
    /// </summary>
    public class ExperimentSection : BaseSection, IExperimentSection, ISection, ISectionPublic, ISectionContainer
    {
        #region Member Variables

        /// <summary>
        /// Parent document model for back reference
        /// </summary>
        private IDocument mParentDocument;

        /// <summary>
        /// Mode wrapper object section for ExperimentSection.cs
        /// </summary>
        private DocumentModelWrapper.ExperimentSection mModelExperimentSection;

        /// <summary>
        /// All the selected sections on top panel
        /// </summary>
        private ObservableCollection<BaseSection> mSelectedSections;

        /// <summary>
        /// Last sections selected on the top panel
        /// </summary>
        private ISection mLastSelectedSection;

        /// <summary>
        /// Last sections selected for allowing multiple section selection using short cut keys(CTRL or Shift)
        /// </summary>
        private ISection mLastSelectedSectionForMultipleSelection;

        /// <summary>
        /// A clone manager for plate-group template editing
        /// </summary>
        private GroupHierarchyCloneManager mTemplateEditCloneManager;

        /// <summary>
        /// A clone manager for section level data cloning
        /// </summary>
        private GroupHierarchyCloneManager mGroupHierarchyCloneManager;

        /// <summary>
        /// Name of experiment.
        /// Made const as names should be unique, and the rename of experiment is prohibited
        /// </summary>
        private const string c_ExperimentName = "Experiment";
        #endregion

        /// <summary>
        /// Gets the name of the Experiment.
        /// </summary>
        /// <returns>The name of the Experiment.</returns>
        public override string GetExperimentName()
        {
            return Name;
        }

        public override double ApproximateHeight
        {
            get { return 0; }
        }

        public override double KnownHeight
        {
            get { return 0; }

            set { }
        }

        public virtual bool HasData
        {
            get { return SectionList.Select(section => section as PlateOrCuvetteSetSection).Any(plateSection => plateSection != null && plateSection.HasData); }
        }
        /// <summary>
        /// All the selected sections on top panel
        /// </summary>
        public ObservableCollection<BaseSection> SelectedSections
        {
            get
            {
                return mSelectedSections;
            }
        }

        /// <summary>
        /// all sections in experiment
        /// </summary>
        private ObservableCollection<ISection> mSectionList = new ObservableCollection<ISection>();

        /// <summary>
        /// event handler for Sections list Modified
        /// </summary>
        public event EventHandler<NotifyCollectionChangedEventArgs> SectionsListModified = (sender, e) => { };

        /// <summary>
        /// Store Plate, Group and Cuvette configuration
        /// </summary>
        protected GroupTypes mGroupTypes = new GroupTypes();

        /// <summary>
        /// stores the valule  of app config 
        /// </summary>
        private int mPlateSectionAutoReadDelayTime = 0;

        /// <summary>
        /// flag If Selected Section Is to be Locked
        /// </summary>
        private bool mIsSelectedSectionLocked = false;

        /// <summary>
        /// Initializes a new instance of the ExperimentSection class.
        /// </summary>
        /// <param name="parentDocument">Parent document.</param>
        /// <param name="modelExperimentSection">Model's Experiment Section Object</param>
        /// <param name="documentController">DocumentController</param>
        public ExperimentSection(IDocument parentDocument, DocumentModelWrapper.ExperimentSection modelExperimentSection, DocumentController documentController)
            : base(parentDocument, documentController, parentDocument)
        {
            // model

            mModelExperimentSection = modelExperimentSection;

            // vc
            mParentDocument = parentDocument;
            mSelectedSections = new ObservableCollection<BaseSection>();

            // detect changes to ExperimentSection.mSectionList (not child section)
            mSectionList.CollectionChanged += this.mSectionList_CollectionChanged;

            // update all the groups
            mGroupHierarchyCloneManager = new GroupHierarchyCloneManager();
            mGroupTypes = GroupTypes.Clone(mGroupHierarchyCloneManager);

            // default initialization of plate and note section
            AddNewNoteSection();
            AddNewPlateSection();                 
            IsExpanded = true;
            IsSelectedSectionToBePrinted = true;
        }

        public ExperimentSection(Document parentDocument, DocumentModelWrapper.ExperimentSection modelExperimentSection, IExperimentSection originalExperimentSection, DocumentController documentController)
            : base(parentDocument, documentController, parentDocument)
        {
            // model
            mModelExperimentSection = modelExperimentSection;

            // vc
            mParentDocument = parentDocument;
            mSelectedSections = new ObservableCollection<BaseSection>();

            // detect changes to ExperimentSection.mSectionList (not child section)
            mSectionList.CollectionChanged += mSectionList_CollectionChanged;

            // update all the groups
            mGroupHierarchyCloneManager = new GroupHierarchyCloneManager();
            mGroupTypes = originalExperimentSection.GroupTypes.Clone(mGroupHierarchyCloneManager);

            // Copying runs in three passes: plates, cuvette sets and notes first, then groups,
            // then graphs. Group sections need the cloned template plates to exist, and graphs may
            // reference groups, so this order must be kept.
            foreach (BaseSection section in originalExperimentSection.SectionList)
            {
                if (section is PlateSection)
                {
                    // IndexToAddNewSectionTo follows the last selected section, which copies here
                    // do not change, so sections are not inserted in source order;
                    // ResetOrderOfSectionsInCurrentExperiment puts them back in order afterwards.
                    CopyPlateSection(IndexToAddNewSectionTo, (PlateSection)section);
                }
                else if (section is CuvetteSetSection)
                {
                    CopyCuvetteSetSection(IndexToAddNewSectionTo, (CuvetteSetSection)section);
                }
                else if (section is NoteSection)
                {
                    CopyNoteSection(IndexToAddNewSectionTo, (NoteSection)section);
                }
            }

            foreach (BaseSection section in originalExperimentSection.SectionList)
            {
                if (section is GroupSection)
                {
                    GroupSection originalGroupSection = (GroupSection)section;
                    // The clone manager keeps the source Ids on the cloned groups, so the source
                    // group's Id finds its clone in mGroupTypes.
                    Group clonedGroup = mGroupTypes.GetGroup(originalGroupSection.GetGroupFromGroupSection().Id);
                    CopyGroupSection(IndexToAddNewSectionTo, originalGroupSection, clonedGroup);
                }
            }

            foreach (BaseSection section in originalExperimentSection.SectionList)
            {
                if (section is GraphSection)
                {
                    CopyGraphSection(IndexToAddNewSectionTo, (GraphSection)section);
                }
            }
            IsExpanded = true;
            IsSelectedSectionToBePrinted = true;

            // delete allthe left over group section objects
            mGroupHierarchyCloneManager = null;
            ResetOrderOfSectionsInCurrentExperiment(originalExperimentSection);

            // Ids are reset only after every group section has been matched by its source Id, so
            // the copy's groups do not share Ids with the original experiment.
            foreach (Group group in mGroupTypes.AllGroups)
            {
                group.ResetId();
            }

            UpdateAssignmentsOnCuvetteAndPlateSections(true);   // Updating assignments according to GROUPTYPES
        }

        /// <summary>
        /// Section order is matched by name and only when both lists have the same length. For
        /// example, if the original is [A,B,C] and this list is [C,A,B], then A is moved to 0, B to
        /// 1 and C to 2. Any difference in count leaves the order as it is.
        /// </summary>
        private void ResetOrderOfSectionsInCurrentExperiment(IExperimentSection expSectionToCopy)
        {
            if (SectionList.Count == expSectionToCopy.SectionList.Count)
            {
                int j = 0;
                foreach (BaseSection originalSect in expSectionToCopy.SectionList)
                {
                    int i = 0;
                    foreach (BaseSection currentSect in SectionList)
                    {
                        // The bounds checks guard Move against indexes beyond the list when names
                        // repeat.
                        if (originalSect.Name.Equals(currentSect.Name) && j != i && j < SectionList.Count && i < SectionList.Count)
                        {
                            SectionList.Move(i, j);
                            break;
                        }

                        ++i;
                    }

                    ++j;
                }
            }
        }

        /// <summary>
        /// Section list modified handler
        /// </summary>
        /// <param name="sender">The data object that raised the event</param>
        /// <param name="e">Event description</param>
        private void mSectionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // raise the event
            if (SectionsListModified != null)
            {
                SectionsListModified(sender, e);
            }
        }

        public override DocumentModelWrapper.INamedObject NamedModelObject
        {
            get { return mModelExperimentSection; }
        }

        /// <summary>
        /// Select or deselect all section at once in the Experiment
        /// </summary>
        public override bool IsSelectedSectionLocked
        {
            get
            {
                return mIsSelectedSectionLocked;
            }

            set
            {
                foreach (BaseSection section in this.SectionList)
                {
                    section.IsSelectedSectionLocked = value;
                }

                // The backing flag always stays false; the value is applied only to the child
                // sections and the audit log.
                mIsSelectedSectionLocked = false;

                //// Add an audit trail message, When Lock and UnLock Action is Performed
                this.AddAuditMessageForLockUnlockSection(value);
            }
        }

    
        #region IExperimentSection Members

        /// <summary>
        /// overrides experiment name
        /// </summary>
        public override string Name
        {
            get
            {
                return mModelExperimentSection.Name;
            }

            set
            {
                mModelExperimentSection.Name = value;
                RaiseSectionModifiedEvent(this, null);
                this.OnPropertyChanged("Name");
            }
        }

        public override string UniqueSectionName
        {
            get
            {
                // since name of experiment is const string
                return c_ExperimentName;
            }
        }

        /// <summary>
        /// Icon shown for the experiment
        /// </summary>
        public override string IconPath
        {
            get
            {
                return "/SoftMaxProApp;component/Resources/newexperiment.png";
            }
        }

		/// <summary>
        /// object refernce to main document
        /// </summary>
        public override IDocument ParentDocument
        {
            get { return mParentDocument; }
        }
        public object LockObject
        {
            get 
            {
                return ParentDocument.LockObject;
            }
        }

        public override DocumentModelWrapper.NamedFormula GetFormulaResult(string formulaName)
        {
            
            return null;
        }
        /// <summary>
        /// all sections in a particular experiment
        /// </summary>
        public ObservableCollection<ISection> SectionList
        {
            get { return mSectionList; }
        }

        /// <summary>
        /// Gets the plate, group and cuvette configuration.
        /// </summary>
        public GroupTypes GroupTypes
        {
            get
            {
                return mGroupTypes;
            }
        }

        /// <summary>
        /// Index to add new section
        /// </summary>
        private int IndexToAddNewSectionTo
        {
            get
            {
                // add before selected section
                int index = -1;
                // If the last selected section is no longer in the list, IndexOf returns -1 and
                // the new section goes to index 0.
                if (mLastSelectedSection != null)
                {
                    index = mSectionList.IndexOf(mLastSelectedSection);
                }

                // if no selected section, then put at end, index+1 = -1+1 = 0
                return index + 1;
            }
        }

        /// <summary>
        /// Is More than One section selected
        /// </summary>
        public bool IsMoreThanOneSectionSelected
        {
            get
            {
                return mSelectedSections.Count > 1;
            }
        }

        /// <summary>
        /// Is Any Reading In Progress
        /// </summary>
        public bool IsReadingInProgress
        {
            get
            {
                bool isReadingInProgress = false;
                foreach (BaseSection section in mSectionList)
                {
                    // Only direct subclasses of PlateOrCuvetteSetSection are checked, because
                    // BaseType is compared exactly; deeper subclasses are skipped.
                    if (section.GetType().BaseType == typeof(PlateOrCuvetteSetSection))
                    {
                        if (((PlateOrCuvetteSetSection)section).IsReading)
                        {
                            isReadingInProgress = true;
                            break;
                        }
                    }
                }

                return isReadingInProgress;
            }
        }

        /// <summary>
        /// Index of first selected section
        /// </summary>
        public int IndexOfFirstSelectedSection
        {
            get
            {
                foreach (BaseSection section in mSectionList)
                {
                    if (section.IsSelected)
                    {
                        return mSectionList.IndexOf(section);
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// no of selected sections
        /// </summary>
        public int NumberOfSelectedSections
        {
            get { return mSelectedSections.Count; }
        }

        /// <summary>
        /// single selected section
        /// </summary>
        public ISection SingleSelectedSection
        {
            get
            {
                if (IsSingleSectionSelected)
                    return mSelectedSections[0];
                return null;
            }
        }

        /// <summary>
        /// is single section selected
        /// </summary>
        public bool IsSingleSectionSelected
        {
            get { return mSelectedSections.Count == 1; }
        }

        /// <summary>
        /// is single notes section selected and expanded
        /// </summary>
        public bool IsSingleNotesSectionSelectedAndExpanded
        {
            get
            {
                if (IsSingleSectionSelected && (mSelectedSections[0].GetType() == typeof(NoteSection)))
                {
                    NoteSection notes = (NoteSection)mSelectedSections[0];
                    return notes.IsSelected && notes.IsExpanded;
                }

                return false;
            }
        }

        /// <summary>
        /// is single graph section selected
        /// </summary>
        public bool IsSingleGraphSectionSelected
        {
            get
            {
                return IsSingleSectionSelected && (mSelectedSections[0].GetType() == typeof(GraphSection));
            }
        }

        /// <summary>
        /// is single note section selected
        /// </summary>
        public bool IsSingleNoteSectionSelected
        {
            get
            {
                return IsSingleSectionSelected && mSelectedSections[0].GetType() == typeof(NoteSection);
            }
        }

        /// <summary>
        /// is single plate section selected
        /// </summary>
        public bool IsSinglePlateSectionSelected
        {
            get
            {
                return IsSingleSectionSelected && mSelectedSections[0].GetType() == typeof(PlateSection);
            }
        }

        /// <summary>
        /// Is the single plate section template enabled
        /// </summary>
        public bool IsSinglePlateSectionTemplateSelected
        {
            get
            {
                if (!IsSingleSectionSelected)
                    return false;
                else
                {
                    PlateSection plateSection = mSelectedSections[0] as PlateSection;
                
                    return plateSection != null && plateSection.IsTemplateEnabled();
                }
            }
        }
        /// <summary>
        /// is single group section selected
        /// </summary>
        public bool IsSingleGroupSectionSelected
        {
            get
            {
                return IsSingleSectionSelected && mSelectedSections[0].GetType() == typeof(GroupSection);
            }
        }

        /// <summary>
        /// is single cuvette set section selected
        /// </summary>
        public bool IsSingleCuvetteSetSectionSelected
        {
            get
            {
                if (IsSingleSectionSelected && mSelectedSections[0].GetType() == typeof(CuvetteSetSection))
                {
                    return true;
                }

                return false;
            }
        }

        public ISection LastSelectedSection
        {
            get
            {
                return mLastSelectedSection;
            }

            set
            {
                mLastSelectedSection = value;
                mLastSelectedSectionForMultipleSelection = value;
            }
        }

        /// <summary>
        /// getter for getting the number of the plate section that contain data.
        /// </summary>
        public int NumberOfPlateSectionsWithData
        {
            get
            {
                int count = 0;

                // count all sections that have data
                foreach (BaseSection section in mSectionList)
                {
                    if (section.GetType() == typeof(PlateSection) && (section as PlateOrCuvetteSetSection).HasData)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Gets number of plate sections
        /// </summary>
        public int NumberOfPlateSections
        {
            get
            {
                int count = 0;

                // count all plate sections
                foreach (BaseSection section in mSectionList)
                {
                    if (section.GetType() == typeof(PlateSection))
                    {
                        count++;
                    }
                }

                return count;
            }
        }
      

        /// <summary>
        /// Gets or sets the plate section auto read delay time.
        /// </summary>
        /// <value>
        /// The plate section auto read delay time.
        /// </value>
        public int PlateSectionAutoReadDelayTime
        {
            get
            {
                return mPlateSectionAutoReadDelayTime;
            }
            set
            {
                mPlateSectionAutoReadDelayTime = value;
            }
        }

        public bool HasGroupsOrGraphs 
        {
            get
            {
                foreach (BaseSection section in mSectionList)
                {
                    if ((section is GroupSection) || (section is GraphSection))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// open Node for experiment
        /// </summary>
        public override void OpenNode()
        {
            // no action for experiment
        }

        /// <summary>
        /// Subscribes to items collection changed.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
            mSectionList.CollectionChanged += ItemsCollectionChanged;
        }

        /// <summary>
        /// Unsubscribes to items collection changed.
        /// </summary>
        public override void UnsubscribeToItemsCollectionChanged()
        {
            mSectionList.CollectionChanged -= ItemsCollectionChanged;
        }


        public ITemplateEditorViewModel EditTemplate(TemplatePlate templatePlate)
        {
            // The editor works on a clone of the groups and the template plate, so Cancel only has
            // to drop the clone manager. The manager stays set until the edit is applied or
            // cancelled, because UpdateAssignmentsOnCuvetteAndPlateSections maps each template
            // plate through it.
            mTemplateEditCloneManager = new GroupHierarchyCloneManager();
            GroupTypes clonedGroupTypes = mGroupTypes.Clone(mTemplateEditCloneManager);
            GxpPlateUserPermissions gxpPlateUserPermissions 
                = new GxpPlateUserPermissions(GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin));
            var viewModel
                = new TemplateEditorViewModel(clonedGroupTypes, mTemplateEditCloneManager.GetTemplatePlateClone(templatePlate), gxpPlateUserPermissions);
            viewModel.IsGroupSectionNameAlreadyExist = this.ContainsSection;
            return viewModel;
        }

        public virtual void RefreshGroupsAndGraphs()
        {
            DocumentController.Calculate(true);
        }

        public void UpdateGroups()
        {
            ApplyGroups(mGroupTypes, true);
        }

        public virtual void ApplyGroups(GroupTypes groupTypes, bool resetDependentSettings, IEnumerable<KeyValuePair<Guid, Guid>> copiedGroupGuidLut = null)
        {
            this.UpdateAssignmentsOnCuvetteAndPlateSections(resetDependentSettings);
            // A null lookup is replaced with an empty one, so UpdateCurrentAndEditedGroups can
            // enumerate it without a null check.
            this.UpdateCurrentAndEditedGroups(groupTypes, copiedGroupGuidLut ?? new Dictionary<Guid, Guid>());

            // Inform the document to verify if all the graph axis source exist.
            if (resetDependentSettings)
            {
                mParentDocument.VerifyGraphAxisSources();
            }
        }

        /// <summary>
        /// Update the assignments in cuvette and plate clones.
        /// </summary>
        /// <param name="resetDependentSettings">if true the settings dependent on the group update has to be synced.</param>
        private void UpdateAssignmentsOnCuvetteAndPlateSections(bool resetDependentSettings)
        {
            foreach (BaseSection section in mSectionList)
            {
                PlateSection plateSection = section as PlateSection;
                CuvetteSetSection cuvetteSetSection = section as CuvetteSetSection;
                if (cuvetteSetSection != null)
                {
                    TemplatePlate tmpPlate = cuvetteSetSection.TemplatePlate;
                    // While a template edit is pending, assignments are taken from the edited
                    // clone of each template plate instead of the live one.
                    if (mTemplateEditCloneManager != null)
                    {
                        tmpPlate = mTemplateEditCloneManager.GetTemplatePlateClone(cuvetteSetSection.TemplatePlate);
                    }

                    cuvetteSetSection.UpdateAssignments(tmpPlate, resetDependentSettings);
                }
                else if (plateSection != null)
                {
                    foreach (PlateCloneViewModel clone in plateSection.PlateClones)
                    {
                        TemplatePlate tmpPlate = clone.TemplatePlate;
                        if (mTemplateEditCloneManager != null)
                        {
                            tmpPlate = mTemplateEditCloneManager.GetTemplatePlateClone(clone.TemplatePlate);
                        }

                        clone.UpdateAssignments(tmpPlate, resetDependentSettings);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the group edit.
        /// </summary>
        /// <param name="editContainer">The edit container.</param>
        /// <param name="templateEditorViewModel">The template editor view model.</param>
        public virtual void ApplyGroupEdit(PlateOrCuvetteSetSection editContainer, ITemplateEditorViewModel templateEditorViewModel)
        {
            if (!templateEditorViewModel.IsOk)
            {
                mTemplateEditCloneManager = null;
            }
            else
            {
                // Groups that carry a blank and are missing from the edited set are collected
                // before the edit, because after ApplyGroups they can no longer be found in
                // mGroupTypes.
                GroupTypes newGroupTypes = templateEditorViewModel.GroupTypes;

                // Add all the deleted groups with blank correction to the update list.
                Collection<Group> deletedGroupBlankUpateList = new Collection<Group>();

                Dictionary<Guid, Group> oldGroupsMap = GetGroupMap(mGroupTypes);
                Dictionary<Guid, Group> newGroupsMap = GetGroupMap(newGroupTypes);

                foreach (KeyValuePair<Guid, Group> p in oldGroupsMap)
                {
                    if (!newGroupsMap.ContainsKey(p.Key) && p.Value.HasGroupBlank)
                    {
                        deletedGroupBlankUpateList.Add(p.Value);
                    }
                }

                // List of samples/controls(non blank)-all deleted groups and samples whose blank correction should be updated
                var groupBlankUpdateListBeforeEdit = new List<Group>(editContainer.GetGroupBlankUpdateList());

                foreach (Group group in deletedGroupBlankUpateList)
                {
                    if (!groupBlankUpdateListBeforeEdit.Contains(group))
                        groupBlankUpdateListBeforeEdit.Add(group);
                }

                // Group containers of the deleted groups with blank correction.
                Collection<PlateOrCuvetteSetSection> containersWithUpdateBlankGroupBeforeEdit = GetContainersWithSamplesOrBlanksOf(groupBlankUpdateListBeforeEdit);

                // update group groups
                ApplyGroups(newGroupTypes, true, templateEditorViewModel.CopiedGroupGuidLut);

                // Sometimes calculations updates the group color or group assignment based on some condition but will not raise a calculated event to prevent infinite loop
                // so we have to expilctily calculate here.
                // If calculation does not update the groups we should remove this
                this.DocumentController.Calculate(true);

                // List of samples/controls(non blank)-all deleted groups and samples whose blank correction should be updated - after edit
                // There can be changes in the group blanks due to calculation.
                groupBlankUpdateListBeforeEdit = new List<Group>(editContainer.GetGroupBlankUpdateList());

                // Group containers of the deleted/original groups with blank correction.
                Collection<PlateOrCuvetteSetSection> containersWithUpdateBlankGroupAfterEdit = GetContainersWithSamplesOrBlanksOf(groupBlankUpdateListBeforeEdit);

                foreach (PlateOrCuvetteSetSection container in containersWithUpdateBlankGroupAfterEdit)
                {
                    if (!containersWithUpdateBlankGroupBeforeEdit.Contains(container))
                        containersWithUpdateBlankGroupBeforeEdit.Add(container);
                }

                // updating self in not required as this is in sync
                containersWithUpdateBlankGroupBeforeEdit.Remove(editContainer);

                editContainer.InvalidateDisplayOptionLimits();

                // Intentionally not calculating just One PushAllData is sufficient
                editContainer.PushAllDataToMainView(true);

                foreach (PlateOrCuvetteSetSection container in containersWithUpdateBlankGroupBeforeEdit)
                {
                    container.ApplyGroupBlankUpdate();
                }
            }
        }

        /// <summary>
        /// Cancels the group edit.
        /// </summary>
        public virtual void CancelGroupEdit()
        {
            mTemplateEditCloneManager = null;
        }

        /// <summary>
        /// Cleanup of unmanaged resources
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // unsubscribe change collection change on changes to section list
            mSectionList.CollectionChanged -= mSectionList_CollectionChanged;
            mSectionList.CollectionChanged -= ItemsCollectionChanged;

            // dispose all sections in experiment
            foreach (BaseSection section in SectionList)
            {
                section.Dispose();
            }

            mSectionList.Clear();
            mSectionList = null;

            mSelectedSections.Clear();
            mSelectedSections = null;

            mParentDocument = null;
            mLastSelectedSection = null;
            mLastSelectedSectionForMultipleSelection = null;

            mModelExperimentSection = null;

            // reset SectionModified event - since this is routed through parent
            SectionModified = null;
        }

        #region Group and Plate editing

        /// <summary>
        /// Update current and edit groups.
        /// </summary>
        /// <param name="groupTypes">The group types.</param>
        /// <param name="copiedGroupGuidLut">Dictionary that maps between cloned group guid to original group guid(cloned source).</param>
        private void UpdateCurrentAndEditedGroups(GroupTypes groupTypes, IEnumerable<KeyValuePair<Guid, Guid>> copiedGroupGuidLut)
        {
            // Build lookup tables of groups
            Dictionary<Guid, GroupSection> currentGroups = GetGroupSectionsMap();
            // Groups are matched by Guid, so a rename keeps its section while a new Guid adds a
            // section.
            Dictionary<Guid, Group> editedGroups = GetGroupMap(groupTypes);     // we now have GroupTypes, not result group type, pass that

            List<DocumentModelWrapper.INamedObject> listOfOriginalItems = new List<DocumentModelWrapper.INamedObject>();

            // Rename all groups that don't have a new name
            foreach (var i in currentGroups)
            {
                if (editedGroups.ContainsKey(i.Key) && !i.Value.Name.Equals(editedGroups[i.Key].Name))
                {
                    i.Value.Name = editedGroups[i.Key].Name;
                    listOfOriginalItems.Add(i.Value.NamedModelObject);
                }
            }

            // Calculators are told about renamed sections before any section is added or removed.
            ParentDocument.UpdateCalculatorsAfterRename(listOfOriginalItems, false);

            // Add new groups that did not already exist
            foreach (var i in editedGroups)
            {
                if (!currentGroups.ContainsKey(i.Key))
                {
                    AddNewGroupSection(i.Value);
                }
            }

            foreach (var kvp in copiedGroupGuidLut)
            {
                // Each pair maps a new group to its source, so the contents are copied only after
                // the new group sections exist.
                this.CopyOverGroupSectionContents(kvp.Value, kvp.Key);
            }

            // trick to refresh graph collection
            if (LastSelectedSection != null)
                LastSelectedSection.SelectSection();

            // Remove groups that should not exist anymore
            foreach (var i in currentGroups)
            {
                if (!editedGroups.ContainsKey(i.Key))
                {
                    // The model looks up group sections by name, so the name is read before
                    // Dispose.
                    string id = i.Value.Name;           // ID is identical to the group name.
                    i.Value.Dispose();
                    mSectionList.Remove(i.Value);
                    mModelExperimentSection.DeleteGroupSectionFromSamples(id);
                }
                else
                {
                    i.Value.SetGroup(editedGroups[i.Key]);
                }
            }

            // mGroupTypes is replaced only after the comparison, which needed the old set to find
            // removed groups.
            mGroupTypes = groupTypes;      // we now have GroupTypes, not result group type, pass that

            mTemplateEditCloneManager = null;
        }

        /// <summary>
        /// Obtains a map from the unique identifier to the  group.
        /// </summary>
        /// <param name="groupTypes">The group types.</param>
        /// <returns>A dictionary that maps from group id to group.</returns>
        private static Dictionary<Guid, Group> GetGroupMap(GroupTypes groupTypes)
        {
            Dictionary<Guid, Group> dictionary = new Dictionary<Guid, Group>();
            foreach (GroupType groupType in groupTypes.GroupTypeCollection)
            {
                foreach (var i in groupType.Groups)
                {
                    // Dictionary.Add throws if two groups share an Id across group types.
                    dictionary.Add(i.Id, i);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Obtains a map from group Id to group section.
        /// </summary>
        /// <returns>A dictionary that maps from group id to Group Section.</returns>
        private Dictionary<Guid, GroupSection> GetGroupSectionsMap()
        {
            Dictionary<Guid, GroupSection> dictionary = new Dictionary<Guid, GroupSection>();
            foreach (BaseSection section in mSectionList)
            {
                GroupSection groupSection = section as GroupSection;
                if (groupSection != null)
                {
                    // Add throws if two group sections share an Id.
                    dictionary.Add(groupSection.Id, groupSection);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Gets the template section.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <returns>The plate container that hosts the template plate.</returns>
        public PlateOrCuvetteSetSection GetTemplateSection(TemplatePlate plate)
        {
            foreach (BaseSection section in this.SectionList)
            {
                PlateOrCuvetteSetSection containingSection = section as PlateOrCuvetteSetSection;
                if (containingSection != null)
                {
                    containingSection = containingSection.GetTemplateSection(plate);
                    if (containingSection != null)
                    {
                        return containingSection;
                    }
                }
            }

            return null;
        }

        #endregion Group and Plate editing

        private static bool RenamePlateOrCuvetteSection(string newName, PlateOrCuvetteSetSection section)
        {
            if (section == null)
                return false;
            IReaderSettingBaseVersion2 settings = section.ReaderSettings as IReaderSettingBaseVersion2;
            if (settings == null)
                return false;
            var readerOp = settings.GetReaderDataOperationsInterface();
            if (readerOp == null)
                return false;
            var old = section.GetPlateInfo();
            var newer = section.GetModifyablePlateInfo();
            newer.ExperimentName = newName;
            readerOp.MovePlateEvent(old, newer, false);
            return true;
        }

        private static void RollbackPlateOrCuvetteSection(string newName, PlateOrCuvetteSetSection section)
        {
            if (section == null)
                return;
            IReaderSettingBaseVersion2 settings = section.ReaderSettings as IReaderSettingBaseVersion2;
            if (settings == null)
                return;
            var readerOp = settings.GetReaderDataOperationsInterface();
            if (readerOp == null)
                return;
            var newest = section.GetModifyablePlateInfo();
            newest.ExperimentName = newName;
            // Both infos come from the same section, so the plate is moved back from the new
            // experiment name to its current one.
            var old = section.GetModifyablePlateInfo();
            readerOp.MovePlateEvent(newest, old, false);
        }

        protected override bool DoRename(string newName)
        {
            List<PlateOrCuvetteSetSection> renamedPlates = new List<PlateOrCuvetteSetSection>();
            try
            {
                foreach (ISection section in this.SectionList)
                {
                    PlateOrCuvetteSetSection plateOrCuvetteSection = section as PlateOrCuvetteSetSection;
                    if (plateOrCuvetteSection == null)
                        continue;
                    // Only sections whose reader data was actually moved are recorded, so the
                    // rollback does not touch sections that were skipped.
                    if (RenamePlateOrCuvetteSection(newName, plateOrCuvetteSection))
                        renamedPlates.Add(plateOrCuvetteSection);
                }
            }
            catch (Exception)
            {
                foreach (PlateOrCuvetteSetSection plateOrCuvetteSection in renamedPlates)
                {
                    RollbackPlateOrCuvetteSection(newName, plateOrCuvetteSection);
                }
                // If any move fails, the plates already moved are rolled back and the exception is
                // rethrown, so the base rename never runs with reader data half-moved.
                throw;
            }
            return base.DoRename(newName);
        }

        public override bool IsNameValidForSpecialCondition(string name, out string errorMessage)
        {
            foreach (PlateSection section in SectionList.OfType<PlateSection>())
            {
                bool isValid = ReaderSettingsHelper.IsExperimentNameValid(section.CurrentReaderSettings, name, out errorMessage);
                if (!isValid)
                {
                    return false;
                }
            }

            // The error message is set to empty only when every plate accepts the name; otherwise
            // the message from the first failing plate is returned.
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Determines whether the coverts is saved before doing the data operations.
        /// </summary>
        /// <returns>
        ///   <c>True</c> if we need to convert to soft max pro 5 file before running calculating graph sections of the experiments; 
        ///   Otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// Application can run out of memory when converting legacy data reader files to soft max pro files
        /// To prevent application from running out of memory, converts the file to soft max pro file before 
        /// doing other operations(Ex:Graph calculation)
        /// </remarks>
        public override bool IsSaveBeforeDataOperation()
        {
            foreach (ISection section in SectionList)
            {
                PlateOrCuvetteSetSection plateOrCuvetteSection = section as PlateOrCuvetteSetSection;
                if (plateOrCuvetteSection != null && plateOrCuvetteSection.IsSaveBeforeDataOperation())
                    return true;
            }
            return false;
        }

        protected override bool DoDelete()
        {
            foreach (ISection section in this.SectionList)
            {
                PlateOrCuvetteSetSection plateOrCuvetteSection = section as PlateOrCuvetteSetSection;
                if (plateOrCuvetteSection == null)
                    continue;
                try
                {
                    // Reader data of every plate or cuvette set is deleted before the base delete.
                    // The first failure is logged and rethrown, which stops the experiment delete.
                    plateOrCuvetteSection.DeleteReaderSectionData();
                }
                catch (Exception e)
                {
                    SmpLogger.Error(e.ToString());
                    throw;
                }
            }
            return base.DoDelete();
        }

        /// <summary>
        /// Determines whether the specified new name of section is already exist.
        /// </summary>
        /// <param name="newNameOfSection">The new name of section.</param>
        /// <returns>
        ///   <c>true</c>, if name already exist; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsSection(string newNameOfSection)
        {
            bool isSectionAlreadyExist = false;

            Collection<string> existingSections = this.GetAllSectionNames();

            // The experiment's own name is compared case-sensitively, while section names below
            // are compared ignoring case.
            if (this.Name == newNameOfSection)
            {
                // Same section Name, return.
                return true;
            }

            foreach (var item in existingSections)
            {
                if (item.Equals(newNameOfSection, StringComparison.OrdinalIgnoreCase))
                {
                    isSectionAlreadyExist = true;
                    break;
                }
            }

            return isSectionAlreadyExist;
        }
        #endregion IExperimentSection Members

        public Collection<string> GetAllSectionNames()
        {
            var names = new Collection<string>();
            foreach (BaseSection section in mSectionList)
            {
                names.Add(section.Name);
                PlateSection plateSection = section as PlateSection;
                if (plateSection != null)
                {
                    // Index 0 is skipped because the first clone is taken to share the plate
                    // section's name, which was already added.
                    for (int i = 1; i < plateSection.PlateClones.Count; ++i)
                    {
                        names.Add(plateSection.PlateClones[i].Name);
                    }
                }
            }
            return names;
        }
        
        public GraphSectionEditVM GetNewGraphSectionEditVM()
        {
            GraphSection section = GetNewGraphSection();
            section.GraphTitle = section.Name;
            // The graph type selected in the command controller is used only when a graph section
            // is the single selection; otherwise the new graph defaults to XY.
            if (SingleSelectedSection is GraphSection == true)
            {
                section.SelectedGraphType = DocumentController.CommandController.SelectedGraphType;
            }
            else
            {
                section.SelectedGraphType = GraphType.ScatterPlot;
            }

            GraphSectionEditVM graphSectionEditVM = new GraphSectionEditVM(section, true);

            return graphSectionEditVM;
        }

        /// <summary>
        /// Adds the new graph section
        /// </summary>
        public virtual GraphSection GetNewGraphSection()
        {
            return new GraphSection(this, mModelExperimentSection.AddGraphSection(), DocumentController);
        }  

        public void AddNewGraphSection(GraphSection graphSection)
        {
            AddSectionToExperiment(IndexToAddNewSectionTo, graphSection, true);
        }

        /// <summary>
        /// Commit new or edited graph section from graph editor.
        /// </summary>
        public void CommitAddOrEditGraphSection(GraphSectionEditVM graphSectionEditVM)
        {
            GraphSection addedOrEditedGraphSection = graphSectionEditVM.EditedGraphSection;

            if (graphSectionEditVM.IsNew)
            {
                addedOrEditedGraphSection.CalculateAndRefreshGraphSection();
                addedOrEditedGraphSection.CheckCalculationChanged();
                this.AddNewGraphSection(addedOrEditedGraphSection);

                addedOrEditedGraphSection.SelectSection(); // Brings the focus on newly added graph section

                this.AuditLog.Audit(new GraphSectionChangedAuditMessage(this.AuditObjectIdentifier, addedOrEditedGraphSection));

                this.AuditLog.Audit(new SectionAddAuditMessage(this.AuditObjectIdentifier, addedOrEditedGraphSection));

                return;
            }

            // Calculation is suspended during the commit, unless it was already suspended, and the
            // earlier state is restored afterwards, so the edited section is calculated only once.
            bool oldAutoCalculation = this.DocumentController.IsSuspendCalculation;
            if (!oldAutoCalculation)
                this.DocumentController.SuspendCalculation();

            GraphSection originalGraphSection = graphSectionEditVM.OriginalGraphSection;

            originalGraphSection.UpdateFormulasIfAnyPlotNameChanged(addedOrEditedGraphSection);

           

            int previousNoOfPlots = originalGraphSection.Plots.Count();
            int newNoOfPlots = addedOrEditedGraphSection.Plots.Count();
            // Plot content counts as changed only when the number of plots differs; a change in
            // plot content that keeps the same count is not flagged here.
            bool isPlotContentChange = !(previousNoOfPlots == newNoOfPlots);

            originalGraphSection.CommitEditedGraphSection(addedOrEditedGraphSection, isPlotContentChange);

            // The addedOrEditedGraphSection here is the clone that is the result of graph editing.
            // Therefore, it is important to remove the added model clone.

            this.RemoveClonedGraphSection(addedOrEditedGraphSection);

            this.DocumentController.SetSuspendCalculation(oldAutoCalculation);
            
            originalGraphSection.CalculateAndRefreshGraphSection();

            // Make sure that the section is still selected, it might have been deselected when sections
            // above it were deleted or added.
            originalGraphSection.IsSelected = true;

            this.AuditLog.Audit(new GraphSectionChangedAuditMessage(this.AuditObjectIdentifier, originalGraphSection));
        }

        /// <summary>
        /// Commit from the fit settings editor, only Graph Section model will be update
        /// not other PlateSection or CuvetteSetSection models
        /// </summary>
        /// <param name="graphSettingsEditVm">graph settings edit view model</param>
        public void CommitFitSettingsEditedGraphSection(GraphSettingsEditVM graphSettingsEditVm)
        {
            bool updateAxisRequired = graphSettingsEditVm.OriginalGraphSection.AxisUpdateRequiredByEdit(graphSettingsEditVm.EditedGraphSection);

            graphSettingsEditVm.OriginalGraphSection.CommitEditedGraphSection(graphSettingsEditVm.EditedGraphSection, updateAxisRequired);

            this.RemoveClonedGraphSection(graphSettingsEditVm.EditedGraphSection);
            
            graphSettingsEditVm.OriginalGraphSection.CalculateAndRefreshGraphSection();

            graphSettingsEditVm.OriginalGraphSection.ResetCurveFitOptions();

            // Make sure that the section is still selected, it might have been deselected when sections
            // above it were deleted or added.
            graphSettingsEditVm.OriginalGraphSection.IsSelected = true;

            GraphSectionCurveFitChangedAuditMessage auditMessage = new GraphSectionCurveFitChangedAuditMessage(AuditObjectIdentifier, graphSettingsEditVm.OriginalGraphSection, graphSettingsEditVm.OriginalGraphSection.SelectedCurveFit.ToString());
            AuditLog.Audit(auditMessage);
        }

        /// <summary>
        /// Removes a previously cloned Graph section, as if it was never created.
        /// </summary>
        public void RemoveClonedGraphSection(GraphSection newOrClonedGraphSection)
        {
            // The clone's model section is renamed to a fixed marker and then deleted by that
            // name, so the original section, which may share its name, is left untouched.
            newOrClonedGraphSection.Name = "E676832fAb7A4d88Ab6061F3a762DaaA";
            mModelExperimentSection.DeleteSection("E676832fAb7A4d88Ab6061F3a762DaaA");
        }

        /// <summary>
        /// Adding a plate section or adding a plate section that was changed in the new plate settings dialog.
        /// </summary>
        /// <param name="indexToCopyTo">Index of the section to copy to.</param>
        /// <param name="originalPlateSection">the original plate section if we have one that has changed that should be used when inserting the new section.</param>
        /// <returns>
        /// Newly added plate section
        /// </returns>
        /// <param name="isSelected">if false, keep the selection.</param>
        private PlateSection AddNewPlateSection(int indexToCopyTo, PlateSection originalPlateSection, bool isSelected)
        {
            PlateSection newPlateSection;
            if (originalPlateSection != null)
            {
                // The new model section is inserted at the same index as the view section, so the
                // model and view lists stay aligned.
                newPlateSection = new PlateSection(this, mModelExperimentSection.InsertPlateSection((uint)indexToCopyTo), originalPlateSection, DocumentController);
            }
            else
            {
                newPlateSection = new PlateSection(this, mModelExperimentSection.InsertPlateSection((uint)indexToCopyTo), DocumentController);
            }

            AddSectionToExperiment(indexToCopyTo, newPlateSection, isSelected);

            return newPlateSection;
        }

        /// <summary>
        /// Adds new plate section
        /// </summary>
        /// <returns>
        /// Newly added plate section
        /// </returns>
        public PlateSection AddNewPlateSection()
        {
            // The new plate copies the settings of the last selected section only when it is a
            // plate section.
            PlateSection newPlateSection = this.AddNewPlateSection(this.IndexToAddNewSectionTo, mLastSelectedSection as PlateSection, true);
            newPlateSection.SelectSection();
            newPlateSection.IsExpanded = true;
            newPlateSection.IsSelectedSectionToBePrinted = true;
            newPlateSection.IsSelectedSectionLocked = false;
            return newPlateSection;
        }

        public PlateSection AddNewPlateSectionCommand()
        {
            PlateSection section = this.AddNewPlateSection();
            this.AuditLog.Audit(new SectionAddAuditMessage(this.AuditObjectIdentifier, section));
            return section;
        }

        public NoteSection AddNewNoteSectionCommand()
        {
            NoteSection section = this.AddNewNoteSection();
            this.AuditLog.Audit(new SectionAddAuditMessage(this.AuditObjectIdentifier, section));
            return section;
        }

        public CuvetteSetSection AddNewCuvetteSetSectionCommand()
        {
            CuvetteSetSection section =this.AddNewCuvetteSetSection();
            this.AuditLog.Audit(new SectionAddAuditMessage(this.AuditObjectIdentifier, section));
            return section;
        }

        /// <summary>
        /// Adds new plate section that was changed in the new plate settings dialog.
        /// </summary>
        /// <param name="readerSettings">the reader settings that has changed and should be used when inserting the new plate section.</param>
        /// <returns>Newly added plate section</returns>
        public PlateSection AddNewPlateSection(ReaderSettingsBase readerSettings)
        {
            PlateSection newPlateSection = new PlateSection(this, mModelExperimentSection.InsertPlateSection((uint)IndexToAddNewSectionTo), readerSettings, DocumentController);
            AddSectionToExperiment(IndexToAddNewSectionTo, newPlateSection, true);
            return newPlateSection;
        }

        public DocumentModelWrapper.PlateSection AddNewPlateSectionForClone()
        {
           return this.mModelExperimentSection.InsertPlateSection((uint)IndexToAddNewSectionTo);
        }

        /// <summary>
        /// Adds new notes section
        /// </summary>
        /// <returns>
        /// Newly added notes section
        /// </returns>
        public NoteSection AddNewNoteSection()
        {
            NoteSection newNotesSection = AddNewNoteSectionAt(IndexToAddNewSectionTo);
            return newNotesSection;
        }

        /// <summary>
        /// Adds new plate section in list
        /// </summary>
        /// <param name="indexToAddTo">index to add</param>
        public NoteSection AddNewNoteSection(int indexToAddTo)
        {
            NoteSection newNotesSection = AddNewNoteSectionAt(indexToAddTo);
            return newNotesSection;
        }

        private NoteSection AddNewNoteSectionAt(int indexToAddTo)
        {
            NoteSection newNotesSection = new NoteSection(this, mModelExperimentSection.InsertNoteSection((uint)indexToAddTo), DocumentController);
            AddSectionToExperiment(indexToAddTo, newNotesSection, true);
            newNotesSection.SelectSection();
            newNotesSection.IsExpanded = true;
            newNotesSection.IsSelectedSectionToBePrinted = true;
            return newNotesSection;
        }

        /// <summary>
        /// Adds new cuvette set section
        /// </summary>
        /// <returns>
        /// Newly added cuvette set section
        /// </returns>
        public CuvetteSetSection AddNewCuvetteSetSection()
        {
            CuvetteSetSection cuvetteSetSection;

            CuvetteSetSection lastCuvetteSetSectionSelected = null;
            if (mLastSelectedSection != null)
            {
                lastCuvetteSetSectionSelected = mLastSelectedSection as CuvetteSetSection;
            }

            if (lastCuvetteSetSectionSelected != null)
            {
                cuvetteSetSection = new CuvetteSetSection(
                    this,
                    mModelExperimentSection.InsertCuvetteSetSection((uint)IndexToAddNewSectionTo),
                    lastCuvetteSetSectionSelected,
                    DocumentController);
            }
            else
            {
                cuvetteSetSection = new CuvetteSetSection(this, mModelExperimentSection.InsertCuvetteSetSection((uint)IndexToAddNewSectionTo), DocumentController);
            }

            AddSectionToExperiment(IndexToAddNewSectionTo, cuvetteSetSection, true);
            cuvetteSetSection.SelectSection();
            cuvetteSetSection.IsExpanded = true;
            cuvetteSetSection.IsSelectedSectionToBePrinted = true;
            cuvetteSetSection.IsSelectedSectionLocked = false;

            return cuvetteSetSection;
        }

        /// <summary>
        /// Adds new cuvette set section that was changed in new plate settings dialog.
        /// </summary>
        /// <param name="readerSettings">the reader settings that has changed and should be used when inserting the new plate section.</param>
        /// <param name="reductionSettings">The reduction settings.</param>
        /// <param name="displayOptions">The display options.</param>
        /// <returns>
        /// Newly added cuvette set section
        /// </returns>
        public CuvetteSetSection AddNewCuvetteSetSection(ReaderSettingsBase readerSettings, DocumentModelWrapper.DataReductionSettings reductionSettings, DisplayOptions displayOptions)
        {
            CuvetteSetSection cuvetteSetSection = new CuvetteSetSection(
                this,
                mModelExperimentSection.InsertCuvetteSetSection((uint)IndexToAddNewSectionTo),
                readerSettings,
                reductionSettings,
                displayOptions,
                DocumentController);

            AddSectionToExperiment(IndexToAddNewSectionTo, cuvetteSetSection, true);
            cuvetteSetSection.SelectSection();

            return cuvetteSetSection;
        }

        /// <summary>
        /// Adds new group section for a group
        /// </summary>
        /// <param name="group">Grop for which group section is desired</param>
        /// <returns>
        /// Newly added group section
        /// </returns>
        public GroupSection AddNewGroupSection(Group group)
        {
            GroupSectionFromSamples groupSectionFromSamples = mModelExperimentSection.InsertGroupSectionFromSamples(group.Name, (uint)IndexToAddNewSectionTo);
            var groupSection = new GroupSection(this);
            // The section goes into the list before it is initialized, and without selection; it
            // is selected at the end once fully set up.
            AddSectionToExperiment(IndexToAddNewSectionTo, groupSection, false);
            groupSection.InitializeGroupSection(this, group, groupSectionFromSamples, DocumentController);
            groupSection.IsExpanded = true;
            groupSection.IsSelectedSectionToBePrinted = true;

            SelectSection(groupSection);

            return groupSection;
        }

        public void RemoveInvalidGroupSection(Group group)
        {
            if (mModelExperimentSection != null && group != null)
                mModelExperimentSection.DeleteGroupSectionFromSamples(group.Name);
        }

        /// <summary>
        /// Copies the plate section.
        /// </summary>
        /// <param name="indexToCopyTo">Index of the section to copy to.</param>
        /// <param name="originalPlateSection">Original plate section</param>
        /// <returns>New plate section</returns>
        public PlateSection CopyPlateSection(int indexToCopyTo, PlateSection originalPlateSection)
        {
            PlateSection copiedPlateSection = new PlateSection(
                this,
                mModelExperimentSection.InsertPlateSection((uint)indexToCopyTo),
                originalPlateSection,
                DocumentController);

            foreach (PlateCloneViewModel clone in originalPlateSection.PlateClones)
            {
                // The original clone comes with the copied plate section; each additional clone
                // gets its own model section, and a deep copy of its display options and reduction
                // settings.
                if (!clone.IsOriginal)
                {
                    DisplayOptions displayOptions = clone.CurrentDisplayOptions.DeepClone();
                    copiedPlateSection.AddPlateCloneViewModel(clone.Name, this.AddNewPlateSectionForClone());
                    copiedPlateSection.SelectedPlateClone.CurrentDisplayOptions = displayOptions;
                    copiedPlateSection.SelectedPlateClone.InvalidateDisplayOptionLimits();
                    copiedPlateSection.SelectedPlateClone.ReductionSettings = clone.ReductionSettings.Clone();
                }

                //// update GroupTypes of this experiment
                if (this.mGroupHierarchyCloneManager != null)
                {
                    TemplatePlate cloneTemplate = this.GetClonedTemplatePlate(clone);
                    if (cloneTemplate != null)
                    {
                        copiedPlateSection.SelectedPlateClone.TemplatePlate = cloneTemplate;
                    }
                }
            }

            AddSectionToExperiment(indexToCopyTo, copiedPlateSection, false);
            return copiedPlateSection;
        }

        public ISmpImportPlateDataTarget GetPlateSectionForImport(string importDataSetName, out string importTargetFailMessage)
        {
            importTargetFailMessage = string.Empty;
            // Find the plate section with the same name as the result of the translation, or create a new one if none already exist.
            PlateSection plate;
            // An existing name that does not belong to a plate section fails the import instead of
            // creating a duplicate name.
            if (!string.IsNullOrEmpty(importDataSetName) && this.IsSectionAlreadyExist(null, importDataSetName))
            {
                plate = this.GetPlateSectionByName(importDataSetName);
                if (plate == null)
                {
                    importTargetFailMessage = string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.DuplicateNameForNonPlate,
                        this.Name,
                        importDataSetName);
                    return null;
                }

                if (plate.HasData)
                {
                    bool userHasPermissionOverwriteData = this.DocumentController.CommandController.HasUserPermissionToOverwritePlateCuvetteData;
                    if (!userHasPermissionOverwriteData)
                    {
                        importTargetFailMessage = string.Format(
                            CultureInfo.CurrentCulture, 
                            Properties.Resources.NoPermissionToOverwritePlateData,
                        this.Name,
                        plate.Name);
                        return null;
                    }

                    // Abort the import if the matched plate is currently being read
                    if (plate == this.DocumentController.ReadController.ReadingPlateOrCuvetteSet)
                    {
                        importTargetFailMessage = string.Format(Properties.Resources.ImportDuringReadIsCancelledMessage, plate.Name);
                        return null;
                    }
                    
                    // Ask for permission to overwrite before we actually do so.
                    string caption = ResourceHelper.GetString("SoftMaxPro");
                    var msg = string.Format(
                        CultureInfo.CurrentCulture,
                        ResourceHelper.GetString("ImportReplaceDataDialogQuestion"),
                        this.Name,
                        plate.Name);
                    NotificationParameters notificationParam = 
                        new NotificationParameters(caption, msg, ConfirmationSequence.NoFirst, SoftMaxPro.Services.Notification.ConfirmationOption.YesNo);
                    // The confirmation starts on No, and any answer other than Yes cancels the
                    // import without an audit entry.
                    ConfirmResponse confirmResponse = this.DocumentController.User.NotifyOrConfirm(notificationParam);
                    if (confirmResponse == ConfirmResponse.Confirmed)
                        this.AuditLog.Audit(new ExistingDataReplaceConfirmedAuditMessage(this.AuditObjectIdentifier, plate));
                    else
                        return null;
                }
                else
                {
                    //// allow to continue because user does not need permission to overwrite empty data
                    if (!this.DocumentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette)
                    {
                        importTargetFailMessage = Properties.Resources.NoPermissionToImportIntoEmptyPlate;
                        return null;
                    }
                }
            }
            else
            {
                if (!this.DocumentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette)
                {
                    importTargetFailMessage = Properties.Resources.NoPermissionToImportIntoNewPlate;
                    return null;
                }
                // A new plate keeps its default name when the data set name is empty.
                plate = this.AddNewPlateSection();
                if (!string.IsNullOrEmpty(importDataSetName))
                {
                    plate.Name = importDataSetName;
                }
            }

            return new ImportPlateTarget(plate);
        }

        public void DisplayImportMessageAndLogAuditTrail(string message)
        {
            string caption = Properties.Resources.SoftMaxProImportCaption;
            NotificationParameters notificationParam = new NotificationParameters(caption, message, SoftMaxPro.Services.Notification.ConfirmationOption.Ok, MessageBoxImage.Asterisk);
                    
            this.DocumentController.User.NotifyOrConfirm(notificationParam);

            this.AuditLog.Audit(new DataImportNotificationAuditMessage(this.AuditObjectIdentifier, message));
        }

        /// <summary>
        /// Gets the plate section by name.
        /// </summary>
        /// <param name="plateSectionName">Name of the plate section.</param>
        private PlateSection GetPlateSectionByName(string plateSectionName)
        {
            return this.SectionList.OfType<PlateSection>().FirstOrDefault(
                plate =>  plate.Name.Equals(plateSectionName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the clone of the template plate with in the plate/cuvette set valid.
        /// </summary>
        /// <param name="plateOrCuvetteSetSection">The plate or cuvette set section.</param>
        /// <returns>The cloned tempate plate object.</returns>
        public TemplatePlate GetClonedTemplatePlate(PlateOrCuvetteSetSection plateOrCuvetteSetSection)
        {
            if (mGroupHierarchyCloneManager != null)
            {
                return mGroupHierarchyCloneManager.GetTemplatePlateClone(plateOrCuvetteSetSection.TemplatePlate);
            }

            return null;
        }

        /// <summary>
        /// Get the cloned GroupTypes value.
        /// </summary>
        /// <returns>The cloned group types.</returns>
        public GroupTypes GetClonedGroupTypes()
        {
            if (mGroupHierarchyCloneManager != null)
            {
                return mGroupTypes.Clone(mGroupHierarchyCloneManager);
            }

            return null;
        }

        /// <summary>
        /// Copies the cuvette set section
        /// </summary>
        /// <param name="indexToCopyTo">Index of the section to copy to.</param>
        /// <param name="originalCuvetteSetSection">Original cuvete set section</param>
        /// <returns>New copied cuvette set section</returns>
        public CuvetteSetSection CopyCuvetteSetSection(int indexToCopyTo, CuvetteSetSection originalCuvetteSetSection)
        {
            CuvetteSetSection copiedCuvetteSetSection = new CuvetteSetSection(
                this,
                mModelExperimentSection.InsertCuvetteSetSection((uint)indexToCopyTo),
                originalCuvetteSetSection,
                DocumentController);

            // The template is replaced only while an experiment is being copied; otherwise the
            // copied section keeps its own template.
            copiedCuvetteSetSection.TemplatePlate = this.GetClonedTemplatePlate(originalCuvetteSetSection) ?? copiedCuvetteSetSection.TemplatePlate;

            AddSectionToExperiment(indexToCopyTo, copiedCuvetteSetSection, false);
            return copiedCuvetteSetSection;
        }

        /// <summary>
        /// Copies the notes section
        /// </summary>
        /// <param name="indexToCopyTo">Index of section to copy to</param>
        /// <param name="originalNoteSection">Original notes section</param>
        /// <returns>New copied note section</returns>
        public NoteSection CopyNoteSection(int indexToCopyTo, NoteSection originalNoteSection)
        {
            // Notes are pushed from the UI into the view model first, so edits not yet committed
            // are included in the copy.
            if (originalNoteSection.NotesUI != null)
                originalNoteSection.NotesUI.PushNotesContentToViewModel();

            NoteSection copiedNoteSection = new NoteSection(this, mModelExperimentSection.InsertNoteSection((uint)indexToCopyTo), originalNoteSection, DocumentController);
            copiedNoteSection.RecalculatePositionsOnLoad = originalNoteSection.RecalculatePositionsOnLoad;

            AddSectionToExperiment(indexToCopyTo, copiedNoteSection, false);

            // Content is copied after the section is added to the experiment.
            copiedNoteSection.CopyContentAndFormulaToNewSectionBeingCreated(originalNoteSection);
            
            return copiedNoteSection;
        }

        /// <summary>
        /// Copies the Grop section
        /// </summary>
        /// <param name="indexToCopyTo">Index of section to copy to</param>
        /// <param name="originalGroupSection">Original group section</param>
        /// <param name="clonedGroup">The cloned group.</param>
        /// <returns>New copied group section</returns>
        public GroupSection CopyGroupSection(int indexToCopyTo, GroupSection originalGroupSection, Group clonedGroup)
        {
            if (originalGroupSection.NotesUI != null)
                originalGroupSection.NotesUI.PushNotesContentToViewModel();

            GroupSection copiedSection = new GroupSection(this);
            AddSectionToExperiment(indexToCopyTo, copiedSection, false);

            // The model section is named after the cloned group, and model group sections are
            // later found by that name.
            GroupSectionFromSamples newDataModelOfWrapper = mModelExperimentSection.InsertGroupSectionFromSamples(clonedGroup.Name, (uint)indexToCopyTo);

            copiedSection.InitializeGroupSection(this, clonedGroup, newDataModelOfWrapper, DocumentController);
            copiedSection.RecalculatePositionsOnLoad = originalGroupSection.RecalculatePositionsOnLoad;
            copiedSection.IsSelectedSectionToBePrinted = originalGroupSection.IsSelectedSectionToBePrinted;
            copiedSection.IsSelectedSectionLocked = originalGroupSection.IsSelectedSectionLocked;
            copiedSection.CopyContentAndFormulaToNewSectionBeingCreated(originalGroupSection);

            return copiedSection;
        }

        /// <summary>
        /// Copies the Graph section
        /// </summary>
        /// <param name="indexToCopyTo">Index of section to copy to</param>
        /// <param name="originalGraphSection">Original graph section</param>
        /// <returns>New copied graph section</returns>
        public GraphSection CopyGraphSection(int indexToCopyTo, GraphSection originalGraphSection)
        {
            GraphSection copiedSection = new GraphSection(this, mModelExperimentSection.InsertGraphSection((uint)indexToCopyTo), originalGraphSection, DocumentController);
            AddSectionToExperiment(indexToCopyTo, copiedSection, false);
            return copiedSection;
        }

        /// <summary>
        /// Adds section to the experiment
        /// </summary>
        /// <param name="index">Index to add a section</param>
        /// <param name="section">Section to be added</param>
        /// <param name="selectSection">if false do not change the selection status of the graph section section.</param>
        private void AddSectionToExperiment(int index, BaseSection section, bool selectSection)
        {
            // Insert accepts any index from 0 to Count; a larger index throws.
            mSectionList.Insert(index, section);

            if (selectSection)
                SelectSection(section);

            IsExpanded = true;
            IsSelectedSectionToBePrinted = true;
            RaiseSectionModifiedEvent(this, null);
        }

        /// <summary>
        /// Selects a section solely
        /// </summary>
        /// <param name="section">section to select</param>
        private void SelectSection(BaseSection section)
        {
            DeselectAllSections();
            section.IsSelected = true;
            LastSelectedSection = section;
        }

        /// <summary>
        /// Deletes section at an index
        /// </summary>
        /// <param name="index">Index where the section is to be deleted</param>
        private void DeleteSection(int index)
        {
            if (index > -1)
            {
                // handle groups in special way
                if (mSectionList[index] is GroupSection)
                {
                    this.DeleteGroupSection(mSectionList[index] as GroupSection);
                }
                else
                {
                    Collection<Group> updateListForGroupCorrection = new Collection<Group>();

                    // Delete the data sections... no need to change the target layouts
                    mSectionList[index].DeleteReaderSectionData();

                    PlateOrCuvetteSetSection readerSection = mSectionList[index] as PlateOrCuvetteSetSection;
                    string id = mSectionList[index].Name;

                    // tell the model to delete section first, so that can handle special logic like delete graph sections first and then the group sections.
                    if (readerSection != null)
                    {
                        // The blank-update list is captured before the samples are cleared,
                        // because afterwards the section no longer reports which groups it fed.
                        updateListForGroupCorrection = new Collection<Group>(System.Linq.Enumerable.ToList(readerSection.GetGroupBlankUpdateList()));

                        // Removes the PlateSection clones.
                        PlateSection plateSection = readerSection as PlateSection;
                        if (plateSection != null)
                        {
                            plateSection.RemoveAllClones();
                        }

                        // Clears all the sample assignments thus removing the depenency of the group.
                        readerSection.TemplatePlate.ClearAllSamples();

                        // Regrouping of the samples.
                        this.UpdateGroups();
                    }

                    // The model deletes by name, so the name is read before the view-controller
                    // section is removed and disposed.
                    mModelExperimentSection.DeleteSection(id);
                    SmpLogger.Trace(TraceEventId.ExperimentSectionDelete, "[ExperimentSection.DeleteSection]", "Removing section " + id);

                    // Disposing the section. Note that this method is called by a loop that removes all entries from the selected sections list.
                    // Each time the section is removed it raises an event which results in an empty list in the this.mSelectedSections, that does not contain the removed section anymore.
                    // Therefore, loop until it fails.
                    var readerSettings = mSectionList[index];

                    // The section is removed repeatedly until Remove returns false, because each
                    // removal raises events that rebuild the selected list and the same instance
                    // could be listed more than once; the instance is kept in a local so it can
                    // still be disposed after it leaves the list.
                    while (mSectionList.Remove(readerSettings))
                    {
                    }

                    readerSettings.Dispose();

                    if (readerSection != null)
                    {
                        // Invalidate all the deleted blank group data.
                        InvalidateGroupBlanks(updateListForGroupCorrection);

                        // Group container of the deleted groups with blank correction.
                        this.ApplyGroupBlankUpdate(updateListForGroupCorrection, readerSection);
                    }
                }

                RaiseSectionModifiedEvent(this, null);
            }
        }

        /// <summary>
        /// Deletes the group section and removes and of the group from other plates which are 
        /// associated with the group.
        /// </summary>
        /// <param name="deletingGroupSection">The group section associated with the group of the other plates.</param>
        protected virtual void DeleteGroupSection(GroupSection deletingGroupSection)
        {
            GroupType hostingGroupType = null;
            Group deletingGroup = null;
            foreach (GroupType groupType in this.mGroupTypes.GroupTypeCollection)
            {
                foreach (Group group in groupType.Groups)
                {
                    if (group.Id.Equals(deletingGroupSection.Id))
                    {
                        deletingGroup = group;
                        hostingGroupType = groupType;
                        break;
                    }
                }

                if (deletingGroup != null)
                {
                    break;
                }
            }

            if (deletingGroup != null)
            {
                Collection<PlateOrCuvetteSetSection> containerWithUpdatedBlankGroup = new Collection<PlateOrCuvetteSetSection>();
                if (deletingGroup.HasGroupBlank)
                {
                    List<Group> updateList = new List<Group>();

                    updateList.Add(deletingGroup);

                    // Group containers of the deleted groups with blank correction.
                    containerWithUpdatedBlankGroup = this.GetContainersWithSamplesOrBlanksOf(updateList);

                    // Note: Might be a problem in the case the deleted group is used by another cloned plate 
                    // but not the current one.
                }

                hostingGroupType.RemoveGroup(deletingGroup);

                this.UpdateGroups();

                foreach (PlateOrCuvetteSetSection c in containerWithUpdatedBlankGroup)
                {
                    c.ApplyGroupBlankUpdate();
                }
            }

            TemplateClipboard.ClearClipboard();
            deletingGroupSection.GroupTableViewModel.ClearRecords();
        }

        /// <summary>
        /// reorder sections
        /// </summary>
        /// <param name="sourceItemIndex">start index</param>
        /// <param name="targetItemIndex">end index</param>
        public override void Move(int sourceItemIndex, int targetItemIndex)
        {
            // The model is moved first, then the view list, so both keep the same order.
            mModelExperimentSection.MoveSection((uint)sourceItemIndex, (uint)targetItemIndex);
            mSectionList.Move(sourceItemIndex, targetItemIndex);
            // The modified handler is called only while the document is clean, which marks it
            // dirty once.
            if (!ParentDocument.IsDirty)
            {
                ParentDocument.SectionModifiedHandler(ParentDocument, null);
            }
        }

        /// <summary>
        /// Called when a clone is closed. Removes the clone from the model if the clone is not listed in the plate section.
        /// </summary>
        /// <param name="plateSection">The originating plate section.</param>
        /// <param name="plateClone">The clone referenced in the event.</param>
        public void RemovePlateCloneModel(PlateSection plateSection, PlateCloneViewModel plateClone)
        {
            if (!plateSection.PlateClones.Contains(plateClone))
            {
                // Remove the model
                mModelExperimentSection.DeleteSection(plateClone.Name);
            }
        }

        /// <summary>
        /// notifies property change of IsTheOnlySectionSelected to sub sections
        /// </summary>
        private void RaiseSubSectionsPropertyChangedOfIsTheOnlySectionSelected()
        {
            foreach (BaseSection section in mSectionList)
            {
                if (section.GetType() == typeof(PlateSection))
                {
                    (section as PlateSection).RaiseOnPropertyChangedOfIsTheOnlySectionSelected();
                }
                else if (section.GetType() == typeof(NoteSection))
                {
                    (section as NoteSection).RaiseOnPropertyChangedOfIsTheOnlySectionSelected();
                }
            }
        }

        /// <summary>
        /// deselects other sections except one section to be send as parameter
        /// </summary>
        /// <param name="section">section not to be deselected</param>
        private void DeselectOtherSections(ISection section)
        {
            foreach (BaseSection sectionToBeDeselected in mSectionList)
            {
                if (section != sectionToBeDeselected)
                {
                    sectionToBeDeselected.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// deselects other sections from multiple selection except
        /// one section to be send as parameter
        /// </summary>
        /// <param name="section">section not to be deselected</param>
        private void DeselectOtherSectionsFromMultipleSelection(ISection section)
        {
            foreach (BaseSection sectionToBeDeselected in mSectionList)
            {
                if (section != sectionToBeDeselected)
                {
                    sectionToBeDeselected.IsPartOfMultipleSelection = false;
                    sectionToBeDeselected.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Deselect all sections from multiple selected list but does not changes the
        /// selected sections.
        /// This method should be used to dselect sections from all other 
        /// experiments when an experiment is newly selected by the user
        /// </summary>
        internal void DeselectAllSectionsFromMultipleSelection()
        {
            foreach (BaseSection sectionToBeDeselected in mSectionList)
            {
                sectionToBeDeselected.IsPartOfMultipleSelection = false;
            }

            mLastSelectedSectionForMultipleSelection = null;
        }

        /// <summary>
        /// deselects all the sections, called when user clicks outside section panel
        /// or when an experiment is closed
        /// </summary>
        public void DeselectAllSections()
        {
            foreach (BaseSection sectionToBeDeselected in mSectionList)
            {
                sectionToBeDeselected.IsSelected = false;
            }

            mLastSelectedSection = null;
            mLastSelectedSectionForMultipleSelection = null;
        }

        /// <summary>
        /// deletes the selected sections in the experiment, called when deleting sections
        /// </summary>
        public void DeleteSelectedSections()
        {
            // Minimum index of deleted sections to apply smart selction
            int selectIndex = int.MaxValue;

            // number of sections that are to be deleted
            ObservableCollection<BaseSection> deletingSections = new ObservableCollection<BaseSection>();

            // deleting a section clears selected sections list, so store selected section in another list temporarily
            for (int i = 0; i < mSelectedSections.Count; i++)
            {
                deletingSections.Add(mSelectedSections[i]);
                // Selections are copied and audited before any deletion, because deleting sections
                // empties mSelectedSections.
                AuditLog.Audit(new SectionDeletedAuditMessage(AuditObjectIdentifier, mSelectedSections[i] as IExperimentsChildSection));
            }

            for (int i = 0; i < deletingSections.Count; i++)
            {
                BaseSection section = deletingSections[i];

                // Get the least index of the sections slected for deletion
                selectIndex = Math.Min(selectIndex, IndexOfSection(section));

                // Delete the secton.
                DeleteSection(IndexOfSection(section));

                // This small delay really helps the UI stabilize after the large changes made by deleting sections, ignore C# default warning of thread usage
                // We are on the main looper thread, so dont' launch another.
                Thread.Sleep(100);  
            }

            deletingSections.Clear();

            // deleting a section clears selected sections list, so clear selected sections list manually at end
            mSelectedSections.Clear();
            // After deleting, the section just above the first one deleted is selected. For
            // example, deleting indexes 3 and 4 selects index 2; deleting index 0 clamps to 0.
            selectIndex--;

            // set selection
            if (mSectionList.Count > 0)
            {
                selectIndex = (selectIndex < 0) ? 0 : selectIndex;
                mSectionList[selectIndex].SelectSection();
            }
            else
            {
                this.SelectSection();
            }
        }

        public void DeleteAllSections()
        {
            // start deleting at index 0 as long as there are sections
            while (mSectionList.Count > 0)
            {
                this.DeleteSection(0);
            }

            // DeleteSection clears selected sections list. Clear it manually here
            mSelectedSections.Clear();

            this.SelectSection();
        }

        /// <summary>
        /// deletes particular section
        /// </summary>
        /// <param name="section">section to be deleted</param>
        public void DeleteSection(BaseSection section)
        {
            DeleteSection(IndexOfSection(section));
        }

        /// <summary>
        /// index of considred section
        /// </summary>
        /// <param name="section">section to be searche for</param>
        /// <returns>-1 if not found otherwise index of found section</returns>
        private int IndexOfSection(ISection section)
        {
            return mSectionList.IndexOf(section);
        }

        /// <summary>
        /// Apply updates of the blank group corrections.
        /// </summary>
        /// <param name="group">The group for which the update is done.</param>
        /// <param name="editContainer">The container where edits are done.</param>
        public void ApplyGroupBlankUpdate(Group group, PlateOrCuvetteSetSection editContainer)
        {
            foreach (BaseSection section in mSectionList)
            {
                PlateOrCuvetteSetSection containerWithBlankGroup = section as PlateOrCuvetteSetSection;
                if (containerWithBlankGroup != null)
                {
                    if (containerWithBlankGroup != editContainer && containerWithBlankGroup.HasSampleOf(group))
                        containerWithBlankGroup.ApplyGroupBlankUpdate();
                }
            }
        }

        private Collection<PlateOrCuvetteSetSection> GetContainersWithSamplesOrBlanksOf(IEnumerable<Group> groups)
        {
            Collection<PlateOrCuvetteSetSection> containersWithUpdatedBlankList = new Collection<PlateOrCuvetteSetSection>();

            foreach (BaseSection section in mSectionList)
            {
                PlateOrCuvetteSetSection containerWithBlankGroup = section as PlateOrCuvetteSetSection;
                if (containerWithBlankGroup != null)
                {
                    if (!containersWithUpdatedBlankList.Contains(containerWithBlankGroup))
                    {
                        // Checks if any of the groups in the list is present in the container.
                        if (groups.Any(containerWithBlankGroup.HasSampleOf))
                        {
                            containersWithUpdatedBlankList.Add(containerWithBlankGroup);
                        }
                    }
                }
            }

            return containersWithUpdatedBlankList;
        }

        /// <summary>
        /// Apply updates of the blank group corrections.
        /// </summary>
        /// <param name="updateGroupList">List of groups whose blank correction is to be updated.</param>
        /// <param name="editContainer">The container where edits are done.</param>
        public void ApplyGroupBlankUpdate(IEnumerable<Group> updateGroupList, PlateOrCuvetteSetSection editContainer)
        {
            if (updateGroupList.Count() <= 0)
                return;

            Collection<PlateOrCuvetteSetSection> updateContainerList = GetContainersWithSamplesOrBlanksOf(updateGroupList);

            updateContainerList.Remove(editContainer);

            foreach (PlateOrCuvetteSetSection container in updateContainerList)
            {
                container.ApplyGroupBlankUpdate();
            }
        }

        public void ApplyGroupBlankUpdate(PlateOrCuvetteSetSection editContainer)
        {
            IEnumerable<Group> updateGroupList = editContainer.GetGroupBlankUpdateList();
            ApplyGroupBlankUpdate(updateGroupList, editContainer);
        }

        /// <summary>
        /// Expands all nodes in the experiment.
        /// </summary>
        /// <param name="isExpand">if set to <c>true</c> always expands the sections, otherwise collapses the sections.</param>
        internal void Expand(bool isExpand)
        {
            if (mSelectedSections.Count > 0)
            {
                foreach (BaseSection section in this.mSectionList)
                {
                    section.IsExpanded = isExpand;
                }
            }
        }

        /// <summary>
        /// Invalidates all calculated blanks in the group list.
        /// </summary>
        /// <param name="groupList">The group list.</param>
        internal static void InvalidateGroupBlanks(IEnumerable<Group> groupList)
        {
            foreach (Group group in groupList)
            {
                group.InvalidateBlankCorrection();
            }
        }

        public PlateOrCuvetteSetSection GetNextPlateOrCuvetteToRead(ISection plateSetSection)
        {
            // A null argument starts the search at the top; otherwise the search starts after the
            // given section, which must be in this list or IndexOf gives -1 and the search
            // restarts at 0.
            int index = plateSetSection != null ? this.IndexOfSection(plateSetSection) + 1 : 0;

            if (index < this.SectionList.Count)
            {
                ISection nextSection = this.SectionList[index];

                PlateOrCuvetteSetSection plateSection = nextSection as PlateOrCuvetteSetSection;

                if (plateSection != null)
                {
                    // Found
                    return plateSection;
                }
                else
                {
                    // Search the rest
                    return this.GetNextPlateOrCuvetteToRead(nextSection);
                }
            }

            // Nothing found
            return null;
        }
        
        /// <summary>
        /// Duplicates the selected section.
        /// </summary>
        public void DuplicateSelectedSections()
        {
            if (mSelectedSections.Count == 0)
                return;
            // Copies are inserted one after another below the last selected section, in selection
            // order.
            int selectedSectionsLastIndex = mSectionList.IndexOf(mSelectedSections[mSelectedSections.Count - 1]);
            Collection<string> currentNamesOfSections = new Collection<string>();
            foreach (ISection name in mSectionList)
            {
                currentNamesOfSections.Add(name.Name);
            }

            foreach (BaseSection section in mSelectedSections)
            {
                // The list of taken names is built once, before the loop, so names produced within
                // this same call are not added to it.
                string nameToCopyFrom = CopyName.GetCopyOfItemInList(section.Name, currentNamesOfSections);

                selectedSectionsLastIndex++;
                
                BaseSection duplicatedSection = null;

                GroupSection groupSection = section as GroupSection;
                if (groupSection != null)
                {
                    duplicatedSection = AddDuplicateGroupSection(selectedSectionsLastIndex, groupSection);
                }

                GraphSection graphSection = section as GraphSection;
                if (graphSection != null)
                {
                    duplicatedSection = CopyGraphSection(selectedSectionsLastIndex, graphSection);
                }

                PlateSection plateSection = section as PlateSection;
                if (plateSection != null)
                {
                    // A plate duplicate is built from the settings of the original plate section,
                    // and the current selection is kept.
                    duplicatedSection = AddNewPlateSection(selectedSectionsLastIndex, plateSection, false);
                }

                CuvetteSetSection cuvetteSetSection = section as CuvetteSetSection;
                if (cuvetteSetSection != null)
                {
                    duplicatedSection = CopyCuvetteSetSection(selectedSectionsLastIndex, cuvetteSetSection);
                }

                NoteSection noteSection = section as NoteSection;
                if (noteSection != null)
                {
                    duplicatedSection = CopyNoteSection(selectedSectionsLastIndex, noteSection);
                }

                if (duplicatedSection != null)
                {
                    duplicatedSection.Name = nameToCopyFrom;
                    duplicatedSection.IsExpanded = true;
                    duplicatedSection.IsSelectedSectionToBePrinted = section.IsSelectedSectionToBePrinted;
                    duplicatedSection.IsSelectedSectionLocked = section.IsSelectedSectionLocked;

                    // set title for graphSection
                    GraphSection graph = duplicatedSection as GraphSection;
                    if (graph != null)
                    {
                        graph.GraphTitle = nameToCopyFrom;
                    }

                    this.AuditLog.Audit(new SectionDuplicatedAuditMessage(this.AuditObjectIdentifier, section as IExperimentsChildSection, duplicatedSection as IExperimentsChildSection));
                }
            }
            
            this.DocumentController.Calculate(false);
        }

        /// <summary>
        /// Add Duplicate group section
        /// </summary>
        /// <param name="indexToCopyTo">index to copy to</param>
        /// <param name="originalGroupSection">Orignal group section</param>
        /// <returns>Copied group section</returns>
        private GroupSection AddDuplicateGroupSection(int indexToCopyTo, GroupSection originalGroupSection)
        {
            // Clone and initialize
            GroupHierarchyCloneManager cloneHandler = new GroupHierarchyCloneManager();
            Group clonedGroup = originalGroupSection.GetGroupFromGroupSection().Clone(cloneHandler) as Group;
            
            // Group options
            clonedGroup.ResetId();
            
            // Remove data assignments
            clonedGroup.SetDataModel(null);
            clonedGroup.DeleteAllSamples();

            // Find group of clonedGroup
            IEnumerable<GroupType> groups = from item in this.mGroupTypes.GroupTypeCollection
                         where item.TypeName == clonedGroup.TypeName
                         select item;

            // FirstOrDefault returns null if no group type matches, and AddGroup would then throw.
            GroupType groupType = groups.FirstOrDefault();

            // Add it back to group
            groupType.AddGroup(clonedGroup);

            return CopyGroupSection(indexToCopyTo, originalGroupSection, clonedGroup);
        }
       
        /// <summary>
        /// deselects all the experiments from multiple selected list.
        /// This method should be used when a section is selected and now no experiment is
        /// multiple selected
        /// </summary>
        private void DeselectExperimentsFromMultipleSelection()
        {
            foreach (ExperimentSection experimentSection in ParentDocument.ExperimentList)
            {
                experimentSection.IsPartOfMultipleSelection = false;
                experimentSection.IsSelected = false;
            }
        }

        /// <summary>
        /// Deselects all the sections of other experimnents
        /// </summary>
        /// <param name="experimentSectionOfSelectedSection">Experiments of which the Sections are to be
        /// deselected from multiple selection</param>
        private void DeselectSectionsOfOtherExperimentsFromMultipleSelection(ExperimentSection experimentSectionOfSelectedSection)
        {
            foreach (ExperimentSection experimentSection in ParentDocument.ExperimentList)
            {
                if (experimentSection != experimentSectionOfSelectedSection)
                {
                    experimentSection.DeselectAllSectionsFromMultipleSelection();
                }
            }
        }

        #region ISectionContainer Members

        /// <summary>
        /// processes child selected section
        /// </summary>
        /// <param name="selectedSection">selected Section</param>
        /// <param name="clickedOn">Where was the Click action done ( on a Node or on the Button or on both )</param>
        /// <param name="keyPressed">If Any Key is Pressed ( CTRL or Shit)</param>
        void ISectionContainer.ProcessChildSelection(ISection selectedSection, ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount)
        {
            // deselect other experiments from multiple selection
            this.DeselectExperimentsFromMultipleSelection();

            // deselect sections of other experiment from multiple selection
            this.DeselectSectionsOfOtherExperimentsFromMultipleSelection((ExperimentSection)selectedSection.Parent);

            switch (keyPressed)
            {
                case KeyboardKeyPressed.Ctrl:
                    {
                        // Ctrl-clicking a section that is already both selected and part of the
                        // multiple selection moves the focus to another section in the multiple
                        // selection, first searching downward and then upward.
                        if (selectedSection.IsPartOfMultipleSelection && selectedSection.IsSelected)
                        {
                            if (selectedSection != mLastSelectedSection)
                            {
                                mLastSelectedSectionForMultipleSelection.IsSelected = true;
                                this.RaiseSubSectionsPropertyChangedOfIsTheOnlySectionSelected();
                                selectedSection = mLastSelectedSectionForMultipleSelection;
                                ParentDocument.RaiseSectionSelectionChanged(selectedSection, clickedOn);
                                this.DeselectOtherSections(selectedSection);
                                mLastSelectedSection = selectedSection;
                            }
                            else
                            {
                                bool isSelected = false;
                                int startIndex = mSectionList.IndexOf(mLastSelectedSectionForMultipleSelection);
                                
                                // find next index
                                for (int i = startIndex; i < mSectionList.Count; i++)
                                {
                                    if ((mSectionList[i] != selectedSection) &&
                                        mSectionList[i].IsPartOfMultipleSelection)
                                    {
                                        mSectionList[i].IsSelected = true;
                                        this.RaiseSubSectionsPropertyChangedOfIsTheOnlySectionSelected();
                                        selectedSection = mSectionList[i];
                                        ParentDocument.RaiseSectionSelectionChanged(selectedSection, clickedOn);
                                        this.DeselectOtherSections(selectedSection);
                                        mLastSelectedSectionForMultipleSelection = selectedSection;
                                        mLastSelectedSection = selectedSection;
                                        isSelected = true;
                                        break;
                                    }
                                }

                                // find previous index, if next index is not found
                                if (!isSelected)
                                {
                                    for (int i = mSectionList.IndexOf(mLastSelectedSectionForMultipleSelection); i > -1; i--)
                                    {
                                        if ((mSectionList[i] != selectedSection) &&
                                        mSectionList[i].IsPartOfMultipleSelection)
                                        {
                                            mSectionList[i].IsSelected = true;
                                            this.RaiseSubSectionsPropertyChangedOfIsTheOnlySectionSelected();
                                            selectedSection = mSectionList[i];
                                            ParentDocument.RaiseSectionSelectionChanged(selectedSection, clickedOn);
                                            this.DeselectOtherSections(selectedSection);
                                            mLastSelectedSectionForMultipleSelection = selectedSection;
                                            mLastSelectedSection = selectedSection;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            selectedSection.IsPartOfMultipleSelection = !selectedSection.IsPartOfMultipleSelection;
                            mLastSelectedSectionForMultipleSelection = selectedSection;
                            
                            // If user selects a section from another experiment, select that experiment
                            // which will deselect already selected experiment, and deselects its section 
                            // from multiple selection which is called by event raised by document
                            
                            if (IsSectionFromOtherExperimentSelected())
                            {
                                mLastSelectedSection = selectedSection;
                                selectedSection.IsSelected = true;
                            }
                            else
                            {
                                selectedSection = mLastSelectedSection;
                            }
                        }

                        break;
                    }

                case KeyboardKeyPressed.Shift:
                    {
                        int indexOfSelectedSection = mSectionList.IndexOf(selectedSection);
                        int startIndex;
                        int endIndex;
                        
                        // Set start and end index to select to

                        if (mLastSelectedSectionForMultipleSelection != null)
                        {
                            int lastSelectedIndex = mSectionList.IndexOf(mLastSelectedSectionForMultipleSelection);
                            // The range runs from the lower to the higher of the anchor and
                            // clicked indexes, whichever was clicked first.
                            if (MathHelper.CompareDouble(lastSelectedIndex, indexOfSelectedSection) < 0)
                            {
                                // If currently selected section is below the last selected section                                
                                startIndex = lastSelectedIndex;
                                endIndex = indexOfSelectedSection;
                            }
                            else
                            {
                                // If currently selected section is above the last selected section or same as last selected section
                                startIndex = indexOfSelectedSection;
                                endIndex = lastSelectedIndex;
                            }
                        }
                        else
                        {
                            // select the sections before the current one plus the current one
                            // if current one is in current experiment,
                            // and select the sections after the current one plus the current one,
                            // if current one is in next experiment
                            int selectedExperimentIndex = ParentDocument.IndexOfLastSelectedExperiment;
                            int experimentIndex = ParentDocument.IndexOfExperiment(this);
                            // Without an anchor, a click in a later experiment selects from the
                            // top of the list down to the clicked section; a click in an earlier
                            // experiment selects from the clicked section to the end of the list.
                            bool isNextExperiment = MathHelper.CompareDouble(experimentIndex, selectedExperimentIndex) >= 0;

                            startIndex = isNextExperiment ? 0 : indexOfSelectedSection;
                            endIndex = isNextExperiment ? indexOfSelectedSection : mSectionList.Count - 1;
                        }

                        // if mLastSelectedSection is not the range of indexes need to select,
                        // then do a regular select to start with
                        // if regular select selects few sections, then the shift selects will
                        // correct it
                        int indexOfLastSelectedSection = mSectionList.IndexOf(mLastSelectedSection);
                        // If the focused section is outside the range, the start of the range
                        // becomes the focused section and the anchor.
                        if (MathHelper.CompareDouble(indexOfLastSelectedSection, startIndex) < 0 || MathHelper.CompareDouble(indexOfLastSelectedSection, endIndex) > 0)
                        {
                            DeselectOtherSectionsFromMultipleSelection(mSectionList[startIndex]);
                            mSectionList[startIndex].IsSelected = true;
                            this.RaiseSubSectionsPropertyChangedOfIsTheOnlySectionSelected();
                            selectedSection = mSectionList[startIndex];
                            ParentDocument.RaiseSectionSelectionChanged(selectedSection, clickedOn);
                            this.DeselectOtherSections(mSectionList[startIndex]);
                            mLastSelectedSection = mSectionList[startIndex];
                            mLastSelectedSectionForMultipleSelection = mSectionList[startIndex];
                        }
                        
                        for (int i = 0; i < startIndex; i++)
                        {
                            mSectionList[i].IsPartOfMultipleSelection = false;
                        }

                        for (int i = startIndex; i <= endIndex; i++)
                        {
                            mSectionList[i].IsPartOfMultipleSelection = true;
                        }

                        for (int i = endIndex + 1; i < mSectionList.Count; i++)
                        {
                            mSectionList[i].IsPartOfMultipleSelection = false;
                        }

                        break;
                    }

                default:
                    {
                        // deselect other sections
                        DeselectOtherSections(selectedSection);
                        DeselectOtherSectionsFromMultipleSelection(selectedSection);

                        // select the selected section
                        selectedSection.IsSelected = true;

                        mLastSelectedSection = selectedSection;
                        mLastSelectedSectionForMultipleSelection = selectedSection;
                        break;
                    }
            }

            this.RaiseSubSectionsPropertyChangedOfIsTheOnlySectionSelected();

            // deselect current experiment for single selection
            this.IsSelected = false;
            ParentDocument.DeselectOtherExperiments(this);

            if (selectedSection != null)
            {
                ParentDocument.RaiseSectionSelectionChanged(selectedSection, clickedOn, clickCount);
            }
        }

        /// <summary>
        /// is section from other experiment selected
        /// </summary>
        /// <returns>true, if section from other experiment selected
        /// false, otherwise</returns>
        private bool IsSectionFromOtherExperimentSelected()
        {
            return ((this.Parent as Document).SelectedExperiment != this);
        }

        /// <summary>
        /// child section selection handler
        /// </summary>
        /// <param name="sender">The data object that raised the event</param>
        /// <param name="e">Event description</param>
        public void ChildSectionSelectionHandler(object sender, EventArgs e)
        {
            // update selected sections list
            BaseSection selectedSection = sender as BaseSection;

            // The selected list follows IsPartOfMultipleSelection, not IsSelected, and a section
            // is never added twice.
            if (selectedSection.IsPartOfMultipleSelection)
            {
                if (!mSelectedSections.Contains(selectedSection))
                {
                    mSelectedSections.Add(selectedSection);
                }
            }
            else
            {
                mSelectedSections.Remove(selectedSection);
            }
        }

        /// <summary>
        /// Determines whether [is section selected] [the specified section].
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns>True if the section is selected</returns>
        public bool IsSectionSelected(BaseSection section)
        {
            return mSelectedSections.Contains(section);
        }

        /// <summary>
        /// Section modified event handler
        /// </summary>
        /// <param name="sender">The data object that raised the event</param>
        /// <param name="e">Event description</param>
        public void SectionModifiedHandler(object sender, EventArgs e)
        {
            RaiseSectionModifiedEvent(this, e);
        }

        /// <summary>
        /// Section reset modified event handler
        /// </summary>
        /// <param name="sender">The data object that raised the event</param>
        /// <param name="e">Event description</param>
        public void SectionResetModifiedHandler(object sender, EventArgs e)
        {
            RaiseSectionResetModifiedEvent(this, e);
        }

        /// <summary>
        /// Determines whether the section is already exist.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// True, if the section is already exist.
        /// </returns>
        bool ISectionContainer.IsSectionAlreadyExist(ISection section, string name)
        {
            return this.ContainsSection(name);
        }
        #endregion
        
        public void PasteTemplateWithGroupSection()
        {
            PlateSection plate = SelectedSections.FirstOrDefault() as PlateSection;
            if (plate == null)
                return;

            plate.PasteTemplate(true);
            this.DocumentController.Calculate(false);
        }


        private void CopyOverGroupSectionContents(Guid sourceGroupGuid, Guid newGroupGuid)
        {
            // Groups are searched across every experiment in the document, because the source of a
            // copied group can be in another experiment.
            Func<Guid, GroupSection> findGroup
                = id => ParentDocument.ExperimentList.SelectMany(section => section.SectionList).OfType<GroupSection>().FirstOrDefault(gs => gs.Id == id);
            GroupSection sourceGroupSection = findGroup(sourceGroupGuid);
            GroupSection newGroupSection = findGroup(newGroupGuid);
            if ((sourceGroupSection != null) && (newGroupSection != null))
            {
                newGroupSection.CopyContentAndFormulaToNewSectionBeingCreated(sourceGroupSection);
            }
        }

        public void PasteTemplate()
        {
            PlateSection plate = SelectedSections.FirstOrDefault() as PlateSection;
            if (plate == null)
                return;

            plate.PasteTemplate(false);
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Copy not available for section of this type.</exception>
        public override void Copy()
        {
            if (!this.IsCopyEnabled())
            {
                // Should never happen
                throw new NotSupportedException(Properties.Resources.CopyNotAvailableExceptionMessage);
            }

            this.SingleSelectedSection.Copy();
        }

        /// <summary>
        /// Pastes this instance.
        /// </summary>
        /// <exception cref="System.NotSupportedException">
        /// Paste not available for section of this type.
        /// </exception>
        public override bool Paste()
        {
            if (!this.IsPasteEnabled())
            {
                // Should never happen
                throw new NotSupportedException(Properties.Resources.PasteNotAvailableExceptionMessage);
            }

            return this.SingleSelectedSection.Paste();
        }

        public override bool IsCopyEnabled()
        {
            if (this.SingleSelectedSection != null)
            {
                return this.SingleSelectedSection.IsCopyEnabled();
            }

            return false;
        }

        public override bool IsPasteEnabled()
        {
            if (this.SingleSelectedSection != null)
            {
                return this.SingleSelectedSection.IsPasteEnabled();
            }

            return false;
        }
    }
}
