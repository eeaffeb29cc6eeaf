/*
 * Drives a plate-template editor. It owns the group-type model and builds the plate,
 * assignment-panel and tree view models that share that model. A new or edited group goes through
 * a GroupSettingsViewModel: an optional UI shows it, and ApplyEditedGroup then applies it.
 * EditGroup records the group that the apply step later updates. Copy stores the selection and the
 * plate's sample and blank assignments in the static SelectedWellsClipboard. Paste walks the
 * copied rectangle group by group, keeps each well's offset from the current selection's top-left
 * corner, and replays each assignment through the assignment panel by rewriting the plate
 * selection and calling its assign methods; it ends by reselecting the wells of the selection it
 * captured at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMap.Properties;
using GALRARIX.PlateMapModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.PlateMap.ViewModel
{
    /// <summary>
    /// Raises change notifications by property-name string through NotifyPropertyChanged. The three
    /// child view models are built once in the constructor and are exposed read-only.
    /// </summary>
    public class TemplateEditorViewModel : NotifyPropertyChanged, ITemplateEditorViewModel
    {
        private readonly TemplateTreeViewModel mTemplateTreeViewModel;
        private readonly AssignmentPanelViewModel mAssignmentPanelViewModel;
        private readonly TemplatePlateViewModel mTemplatePlateViewModel;
        /// <summary>
        /// Group-type model shared with the tree view model, which receives its
        /// GroupTypeCollection. AllGroups and ColorLastUsed are read from it.
        /// </summary>
        private readonly GroupTypes mGroupTypes;
        /// <summary>
        /// CreateNewGroup asks this palette for the next color after GroupTypes.ColorLastUsed.
        /// </summary>
        private readonly GroupColorPalette mGroupColorPalette = new GroupColorPalette();
        /// <summary>
        /// Set by AddGroup from the new group's type name and used to add the group's view model
        /// under that type node.
        /// </summary>
        private GroupTypeViewModel mCurrentlyEditingGroupTypeViewModel;
        /// <summary>
        /// Set by EditGroup and read by ApplyEditedGroup for a group that is not new, so EditGroup
        /// must run before edited settings of an existing group are applied.
        /// </summary>
        private GroupViewModel mCurrentlyEditingGroupViewModel;
        private readonly TemplatePlate mTemplatePlate;
        private Visibility mButtonVisibility;
        private string mPlateName;
        /// <summary>
        /// True only during PasteSpecial's call to PasteSelectedWells. While it is set,
        /// GetGroupToPasteCopiedSamples creates a new group for each group that has samples to
        /// paste.
        /// </summary>
        private bool mPasteSpecial;
        /// <summary>
        /// Maps the id of each group created by a paste to the id of the group it came from,
        /// followed back to the first group of a chain of copies. The entry keyed by a group is
        /// removed when that group is deleted.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _copiedGroupGuidLut;

        /// <summary>
        /// Builds the child view models in dependency order: the plate view model first, then the
        /// assignment panel that works on it, then the tree that links the group types to both.
        /// </summary>
        public TemplateEditorViewModel(GroupTypes groupTypes, TemplatePlate templatePlate, IPlateUserPermissions permissions = null)
        {
            mTemplatePlate = templatePlate;
            Permissions = permissions ?? new DefaultPlateUserPermissions();
            mGroupTypes = groupTypes;
            // An empty group-type model is seeded with three types whose names come from
            // resources. A model that already holds any type is left untouched.
            if (mGroupTypes.GroupTypeCollection.Count == 0)
            {
                var standardGroupType = new GroupType(Resources.Standards);
                var unknownGroupType = new GroupType(Resources.Unknowns);
                var customGroupType = new GroupType(Resources.Custom);

                mGroupTypes.GroupTypeCollection.Add(standardGroupType);
                mGroupTypes.GroupTypeCollection.Add(unknownGroupType);
                mGroupTypes.GroupTypeCollection.Add(customGroupType);
            }

            mTemplatePlateViewModel = new TemplatePlateViewModel(templatePlate, true);
            mAssignmentPanelViewModel = new AssignmentPanelViewModel(mTemplatePlateViewModel, mTemplatePlate, permissions);
            mTemplateTreeViewModel = new TemplateTreeViewModel(mGroupTypes.GroupTypeCollection, mAssignmentPanelViewModel, mTemplatePlateViewModel);

            ButtonVisibility = Visibility.Visible;

            _copiedGroupGuidLut = new Dictionary<Guid, Guid>();
        }

        private bool mIsPasteButtonEnabled;

        /// <summary>
        /// The stored flag is combined with the assignment panel's IsEditLayoutPossible. The button
        /// therefore reads as disabled while layout editing is not possible, even after a copy has
        /// set the flag.
        /// </summary>
        public bool IsPasteButtonEnabled
        {
            get { return mIsPasteButtonEnabled && mAssignmentPanelViewModel.IsEditLayoutPossible; }
            set
            {
                // PasteImage is derived from this property, so its change is raised as well and
                // the icon swaps with the button state.
                mIsPasteButtonEnabled = value;
                OnPropertyChanged("IsPasteButtonEnabled");
                OnPropertyChanged("PasteImage");
            }
        }

        /// <summary>
        /// Returns a resource path string for either the enabled or the disabled arrow icon, chosen
        /// by IsPasteButtonEnabled.
        /// </summary>
        public object PasteImage
        {
            get
            {
                if (IsPasteButtonEnabled)
                    return "/SoftMaxProApp;component/Resources/TriangleArrow-Down.png";
                else
                    return "/SoftMaxProApp;component/Resources/TriangleArrow-DownDisabled.png";
            }
        }

        public ITemplatePlate TemplatePlate
        {
            get { return TemplatePlateViewModel.TemplatePlate; }
        }

        /// <summary>
        /// Pairs of pasted group id and original group id, exposed without a way to change the map.
        /// </summary>
        public IEnumerable<KeyValuePair<Guid, Guid>> CopiedGroupGuidLut
        {
            get { return _copiedGroupGuidLut; }
        }

        public IPlateUserPermissions Permissions { get; private set; }

        public TemplateTreeViewModel TemplateTreeViewModel
        {
            get { return mTemplateTreeViewModel; }
        }

        public AssignmentPanelViewModel AssignmentPanelViewModel
        {
            get { return mAssignmentPanelViewModel; }
        }

        public TemplatePlateViewModel TemplatePlateViewModel
        {
            get { return mTemplatePlateViewModel; }
        }

        public ITemplateEditorUI TemplateEditorUI { get; set; }

        public bool IsOk { get; set; }

        /// <summary>
        /// Any template type other than Plate gets the cuvette label.
        /// </summary>
        public string BlankButtonText
        {
            get
            {
                if(mTemplatePlateViewModel.TemplateType != TemplateType.Plate)
                    return Resources.CuvetteBlankTreeViewLabel;
                return Resources.PlateBlankTreeViewLabel;
            }
        }

        public GroupTypes GroupTypes
        {
            get { return mGroupTypes; }
        }

        public IEnumerable<Group> AllGroups
        {
            get { return mGroupTypes.AllGroups; }
        }

        /// <summary>
        /// Optional external name check. When it is set, IsGroupNameInvalid rejects the names it
        /// reports, and GetNextName searches for a name it does not report.
        /// </summary>
        public IsNameAlreadyExist IsGroupSectionNameAlreadyExist { get; set; }

        public Visibility ButtonVisibility
        {
            get { return mButtonVisibility; }
            set
            {
                mButtonVisibility = value;
                OnPropertyChanged("ButtonVisibility");
            }
        }

        /// <summary>
        /// Plain property with no change notification, so bindings do not refresh when code sets
        /// it.
        /// </summary>
        public string PlateName
        {
            get { return mPlateName; }
            set { mPlateName = value; }
        }

        private RelayCommand mCopyWells;
        private RelayCommand mPasteWells;
        private RelayCommand mPasteSpecialWells;

        /// <summary>
        /// Each command is created on first access and cached, so every later read returns the same
        /// instance.
        /// </summary>
        public ICommand CopySelectedWells
        {
            get
            {
                if (mCopyWells == null)
                {
                    mCopyWells = new RelayCommand(
                        param => CopyWellsToClipboard(),
                        param => IsCopyEnabled());
                }
                return mCopyWells;
            }
        }

        public ICommand PasteToSelectedWells
        {
            get
            {
                if (mPasteWells == null)
                {
                    mPasteWells = new RelayCommand(
                        param => PasteSelectedWells(),
                        param => IsPasteEnabled());
                }
                return mPasteWells;
            }
        }

        private RelayCommand mAssignPlateBlank;

        public ICommand AssignPlateBlanks
        {
            get
            {
                // Enabled only while some well is selected and the assignment panel allows layout
                // editing.
                return mAssignPlateBlank ?? (mAssignPlateBlank = new RelayCommand(param => AssignPlateBlank(), param => mTemplatePlateViewModel.IsAnyWellsSelected && mAssignmentPanelViewModel.IsEditLayoutPossible));
            }
        }

        public ICommand PasteSpecialToSelectedWells
        {
            get
            {
                if (mPasteSpecialWells == null)
                {
                    // Its CanExecute checks only the two permissions, not the selection or the
                    // clipboard; PasteSelectedWells itself does nothing when either of those is
                    // missing.
                    mPasteSpecialWells = new RelayCommand(
                        param => PasteSpecial(),
                        o => Permissions.CanModifyGroupLayout && Permissions.CanChangeGroupTableAndTemplate);
                }
                return mPasteSpecialWells;
            }
        }

        /// <summary>
        /// Serves as the paste command's CanExecute. It writes IsPasteButtonEnabled as a side
        /// effect, so each re-query of the command also refreshes the button state and icon. It
        /// requires a non-empty, contiguous selection and wells on the clipboard.
        /// </summary>
        public bool IsPasteEnabled()
        {
            IsPasteButtonEnabled = mTemplatePlateViewModel.IsAnyWellsSelected && mTemplatePlateViewModel.AreSelectedWellsContiguous && SelectedWellsClipboard.SelectedWells != null;
            return IsPasteButtonEnabled;
        }

        /// <summary>
        /// Copy needs a contiguous selection that includes at least one assigned well.
        /// </summary>
        public bool IsCopyEnabled()
        {

            return mTemplatePlateViewModel.IsAnyWellsSelected && mTemplatePlateViewModel.IsAnyAssignedWellsSelected && mTemplatePlateViewModel.AreSelectedWellsContiguous;
        }

        /// <summary>
        /// Builds a default new group and shows the editor when a UI is attached. The settings view
        /// model is returned in either case so it can be passed to ApplyEditedGroup.
        /// </summary>
        public GroupSettingsViewModel AddNewGroup()
        {
            GroupSettingsViewModel groupSettingsViewModel = CreateNewGroup();
            if(TemplateEditorUI != null)
            {
                TemplateEditorUI.ShowGroupEditor(groupSettingsViewModel);
            }
            return groupSettingsViewModel;
        }

        /// <summary>
        /// The settings view model is built from the existing group with isNew false, and its name
        /// check is IsGroupNameInvalid.
        /// </summary>
        public GroupSettingsViewModel EditGroup(GroupViewModel groupViewModel)
        {
            mCurrentlyEditingGroupViewModel = groupViewModel;
            var groupSettingsViewModel = new GroupSettingsViewModel(groupViewModel.Group, false);

            groupSettingsViewModel.IsGroupNameAlreadyExist = IsGroupNameInvalid;

            if(TemplateEditorUI != null)
            {
                TemplateEditorUI.ShowGroupEditor(groupSettingsViewModel);
            }
            return groupSettingsViewModel;
        }

        public void DeleteGroup(GroupViewModel groupViewModel)
        {
            // Nothing happens when no UI is attached or when the user declines the confirmation.
            if (TemplateEditorUI != null && TemplateEditorUI.ConfirmDeleteGroup())
            {
                // The replacement selection is worked out before Delete, while the group still
                // sits under its type node.
                GroupViewModel nextGroupViewModelToBeSelected = GetNextGroupToBeSelected(groupViewModel);

                // Only the entry keyed by this group is removed. Entries of other copies that name
                // this group as their original stay.
                if (_copiedGroupGuidLut.ContainsKey(groupViewModel.Group.Id))
                {
                    _copiedGroupGuidLut.Remove(groupViewModel.Group.Id);
                }

                    groupViewModel.Delete();

                    TemplateTreeViewModel.SetSelectedGroup(nextGroupViewModelToBeSelected);
                    if (nextGroupViewModelToBeSelected != null)
                        nextGroupViewModelToBeSelected.IsSelected = true;
                    else
                        AssignmentPanelViewModel.IsPanelHidden = true;

                    // After any deletion the clipboard is cleared, because its sample assignments
                    // may refer to the deleted group, and the paste button is then disabled.
                    if (SelectedWellsClipboard.SelectedWells != null)
                    {
                        SelectedWellsClipboard.ClearClipboardSelectedWells();
                    }

                    if (mTemplatePlateViewModel.SelectedWells != null)
                        IsPasteButtonEnabled = false;
            }
        }

        /// <summary>
        /// Does nothing unless the settings were confirmed through IsOk.
        /// </summary>
        public void ApplyEditedGroup(GroupSettingsViewModel groupSettingsViewModel)
        {
            if (groupSettingsViewModel.IsOk)
            {
                if (groupSettingsViewModel.IsNewGroup)
                {
                    // A new group is added under its type and selected. If any wells are selected
                    // at that moment, they get a fixed sample of the group right away;
                    // GetNewGroupForCopyPaste clears the selection first to avoid this.
                    AddGroup(groupSettingsViewModel);
                    if (mTemplatePlateViewModel.SelectedWells.Count > 0)
                        mAssignmentPanelViewModel.AssignFixedSample();
                }
                else
                {
                    string oldTypeName = mCurrentlyEditingGroupViewModel.Group.TypeName;
                    string newTypeName = groupSettingsViewModel.EditedGroup.TypeName;

                    // The type names are compared ordinally and case-sensitively. A change moves
                    // the group in both the model and the tree so the two stay in step.
                    if (!string.Equals(oldTypeName, newTypeName))
                    {
                        mGroupTypes.MoveGroup(mCurrentlyEditingGroupViewModel.Group, oldTypeName, newTypeName);
                        mTemplateTreeViewModel.MoveGroupNode(mCurrentlyEditingGroupViewModel, oldTypeName, newTypeName);
                    }

                    mGroupTypes.ColorLastUsed = groupSettingsViewModel.EditedGroupViewModel.ColorBrush.Color;
                    // The existing view model is updated from the edited copy rather than
                    // replaced, and then it is reselected.
                    mCurrentlyEditingGroupViewModel.Update(groupSettingsViewModel.EditedGroupViewModel);
                    mTemplateTreeViewModel.SetSelectedGroup(mCurrentlyEditingGroupViewModel);
                }

                // Both paths end by switching the plate to show sample names and refreshing the
                // template.
                mTemplatePlateViewModel.IsSampleNameSelected = true;
                mTemplatePlateViewModel.UpdateTemplate();
            }
        }

        /// <summary>
        /// Stores the selection together with the whole plate's sample and blank assignments, not
        /// only those inside the selection; paste later filters them down to the copied rectangle.
        /// </summary>
        public void CopyWellsToClipboard()
        {
            SelectedWellsClipboard.SelectedWells = mTemplatePlateViewModel.SelectedWells;
            SelectedWellsClipboard.PlateSamples = mTemplatePlate.PlateSamples;
            SelectedWellsClipboard.SelectedPlateBlanks = mTemplatePlate.PlateBlanks;
            IsPasteButtonEnabled = true;
        }

        /// <summary>
        /// The flag is raised only around the synchronous paste call and lowered afterwards.
        /// </summary>
        public void PasteSpecial()
        {
            mPasteSpecial = true;
            PasteSelectedWells();
            mPasteSpecial = false;
        }

        /// <summary>
        /// Requires both a clipboard selection and a current selection; otherwise nothing changes.
        /// </summary>
        public void PasteSelectedWells()
        {
            if (SelectedWellsClipboard.SelectedWells != null && mTemplatePlateViewModel.SelectedWells != null)
            {
                // The descriptor flag is read here and written back at the end if it was set.
                bool isDescriptorSelected = mTemplatePlateViewModel.IsDescriptorSelected;

                // The paste anchor is the top-left of the current selection. The copied area is
                // the rectangle from the clipboard selection's top-left corner to its bottom-right
                // corner.
                var pastingTopLeftWell = mTemplatePlateViewModel.SelectedWells.GetTopLeftRowColumn();
                var selectedWells = mTemplatePlateViewModel.SelectedWells;

                var copiedFromWell = SelectedWellsClipboard.SelectedWells.GetTopLeftRowColumn();
                var copiedToWell = SelectedWellsClipboard.SelectedWells.GetBottomRightColumn();

                // A snapshot of the groups is iterated because pasting can create groups and add
                // them to AllGroups while the loop runs.
                var allGroups = new List<Group>(AllGroups);
                var pastingPlateBlanks = new RowColumnCollection();

                foreach (Group pastingGroup in allGroups)
                {
                    // Collects, for this group only, each copied sample and the destination wells
                    // it should cover.
                    var pastingPlateSamples = new Dictionary<Sample, RowColumnCollection>();

                        foreach (var copiedPlateSample in SelectedWellsClipboard.PlateSamples)
                        {
                            RowColumnCollection pastingWells = new RowColumnCollection();
                            Sample pastingSample = null;

                            // The copied and destination indexes advance together, so each well
                            // keeps its offset. Example: copying rows 0-1 and columns 0-1 with the
                            // anchor at row 3, column 5 maps (1,0) to (4,5). Rows or columns that
                            // would fall past the plate edge are skipped, so a paste near the
                            // border is clipped.
                            for (int copiedRow = copiedFromWell.RowIndex, pastingRow = pastingTopLeftWell.RowIndex;
                                copiedRow <= copiedToWell.RowIndex;
                                copiedRow++, pastingRow++)
                            {
                                if (pastingRow >= mTemplatePlate.NumberOfRows)
                                    continue;

                                for (int copiedColumn = copiedFromWell.ColumnIndex, pastingColumn = pastingTopLeftWell.ColumnIndex;
                                copiedColumn <= copiedToWell.ColumnIndex;
                                copiedColumn++, pastingColumn++)
                                {
                                    if (pastingColumn >= mTemplatePlate.NumberOfColumns)
                                        continue;

                                    // The copied well is looked up on this template by its copied
                                    // row and column, then matched against the clipboard's
                                    // assignments.
                                    RowColumnBase well = mTemplatePlate.GetWell(copiedRow, copiedColumn);
                                    // The group is matched by exact, case-sensitive name. A copied
                                    // well that does not belong to this sample but is a copied
                                    // plate blank is queued as a destination blank instead.
                                    if (copiedPlateSample.Key.Group.Name.Equals(pastingGroup.Name) && copiedPlateSample.Value.Contains(well))
                                    {
                                        pastingWells.Add(mTemplatePlate.GetWell(pastingRow, pastingColumn));
                                        pastingSample = copiedPlateSample.Key;
                                    }
                                    else if (SelectedWellsClipboard.SelectedPlateBlanks.Contains(well))
                                        pastingPlateBlanks.Add(mTemplatePlate.GetWell(pastingRow, pastingColumn));
                                }
                            }
                            // A sample with no well inside the copied rectangle is left out.
                            if (pastingSample != null)
                                pastingPlateSamples.Add(pastingSample, pastingWells);
                        }                                  
                
                    // Groups with nothing to paste are skipped, so no new group is created for
                    // them, even in paste special.
                    if (pastingPlateSamples.Count > 0)
                    {
                        Group newGroup;
                        // The target may be this group or a newly created one; the choice is made
                        // in GetGroupToPasteCopiedSamples.
                        GetGroupToPasteCopiedSamples(pastingGroup, mPasteSpecial, out newGroup);
                        PasteSamplesForGroup(pastingPlateSamples, newGroup);
                    }
                }
                // Runs after the samples are pasted and before the blanks are reassigned. Copied
                // wells without a sample first clear their destination, and the plate blanks are
                // then laid back on top.
                ClearBlankAssignmentsInPaste(pastingTopLeftWell, copiedFromWell);

                if (pastingPlateBlanks.Count > 0)
                {
                    // All plate blanks are assigned in one call, over a selection made only of
                    // their destination wells.
                    mTemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
                    foreach (var pastingPlateBlank in pastingPlateBlanks)
                    {
                        mTemplatePlateViewModel.PlateControlViewModel.SetSelectedWell(pastingPlateBlank.RowIndex, pastingPlateBlank.ColumnIndex, true);
                    }
                    mAssignmentPanelViewModel.AssignPlateBlank();
                }

                // Restores the descriptor flag captured at the start, then reselects the wells of
                // the selection read at the start.
                if (isDescriptorSelected)
                    mTemplatePlateViewModel.IsDescriptorSelected = isDescriptorSelected;
                mTemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
                foreach (RowColumnBase well in selectedWells)
                {
                    mTemplatePlateViewModel.PlateControlViewModel.SetSelectedWell(well.RowIndex, well.ColumnIndex, true);
                }
            }
        }

        /// <summary>
        /// Finds every clipboard well that belongs to no copied sample and selects its destination
        /// at the same offset from the paste anchor. It then clears the assignments on that
        /// selection in one call. Example: copied top-left (0,0), unassigned well (1,2) and anchor
        /// (3,5) give (4,7). Destinations past the last row or column are dropped.
        /// </summary>
        private void ClearBlankAssignmentsInPaste(RowColumnBase pastingTopLeftWell, RowColumnBase copiedTopLeftWell)
        {
            RowColumnCollection blankWellsAssignedWithSampleDescriptor = new RowColumnCollection();
            foreach (var selectedPlateBlank in SelectedWellsClipboard.SelectedWells)
            {
                bool isSampleDescriptor = false;
                foreach (var valueSelectedGroup in SelectedWellsClipboard.PlateSamples.Values)
                {
                    if (valueSelectedGroup.Contains(selectedPlateBlank))
                        isSampleDescriptor = true;
                }
                // Each well is queued at most once.
                if (!isSampleDescriptor && !blankWellsAssignedWithSampleDescriptor.Contains(selectedPlateBlank))
                    blankWellsAssignedWithSampleDescriptor.Add(selectedPlateBlank);
            }
            // When every copied well has a sample, the selection is left alone and nothing is
            // cleared.
            if (blankWellsAssignedWithSampleDescriptor.Count > 0)
            {
                mTemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
                foreach (var blankWellAssignedWithSampleDescriptor in blankWellsAssignedWithSampleDescriptor)
                {
                    var clearedPasteRow = pastingTopLeftWell.RowIndex + Math.Abs(copiedTopLeftWell.RowIndex - blankWellAssignedWithSampleDescriptor.RowIndex);
                    var clearedPasteColumn = pastingTopLeftWell.ColumnIndex + Math.Abs(copiedTopLeftWell.ColumnIndex - blankWellAssignedWithSampleDescriptor.ColumnIndex);
                    if (clearedPasteRow < mTemplatePlate.NumberOfRows && clearedPasteColumn < mTemplatePlate.NumberOfColumns)
                    {
                        mTemplatePlateViewModel.PlateControlViewModel.SetSelectedWell(clearedPasteRow, clearedPasteColumn, true);
                    }
                }

                mAssignmentPanelViewModel.ClearAssignment();
            }
        }

        /// <summary>
        /// Clears the selection once, then selects the given wells one at a time and calls
        /// AssignPlateBlank after each addition, so the assignment runs on a growing selection.
        /// </summary>
        public void PastePlateBlank(RowColumnCollection copiedPlateBlanks)
        {
            TemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
            foreach (var copiedPlateBlank in copiedPlateBlanks)
            {
                TemplatePlateViewModel.PlateControlViewModel.SetSelectedWell(copiedPlateBlank.RowIndex, copiedPlateBlank.ColumnIndex, true);
                AssignmentPanelViewModel.AssignPlateBlank();
            }
        }

        /// <summary>
        /// A null group skips the paste entirely; otherwise each sample is pasted in dictionary
        /// order.
        /// </summary>
        public void PasteSamplesForGroup(Dictionary<Sample, RowColumnCollection> pastingPlateSamples, Group pastingGroup)
        {
            if (pastingGroup != null)
            {
                foreach (var pastingPlateSample in pastingPlateSamples)
                {
                    PasteSamples(pastingGroup, pastingPlateSample);
                }
            }
        }

        /// <summary>
        /// Replays one sample. It selects the sample's destination wells and selects the group's
        /// view model in the tree. It then writes the sample's name into the assignment panel's
        /// selected group and assigns it.
        /// </summary>
        private void PasteSamples(Group pastingGroup, KeyValuePair<Sample, RowColumnCollection> pastingPlateSample)
        {
            Sample sample = pastingPlateSample.Key;
            RowColumnCollection pastingWells = pastingPlateSample.Value;

            mTemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
            foreach (var pastingWell in pastingWells)
            {
                mTemplatePlateViewModel.PlateControlViewModel.SetSelectedWell(pastingWell.RowIndex, pastingWell.ColumnIndex, true);
            }
            GroupViewModel pastingGroupViewModel = mTemplateTreeViewModel.GetGroupViewModel(pastingGroup);
            mTemplateTreeViewModel.SetSelectedGroup(pastingGroupViewModel);

            mAssignmentPanelViewModel.SelectedGroupViewModel.SampleText = sample.Name;
            // A group blank is assigned with its name only. Any other sample also carries both
            // descriptor values into a fixed-sample assignment.
            if (!sample.IsGroupBlank)
            {
                mAssignmentPanelViewModel.SelectedGroupViewModel.Description1Value = sample.Description1Value;
                mAssignmentPanelViewModel.SelectedGroupViewModel.Description2Value = sample.Description2Value;
                mAssignmentPanelViewModel.AssignFixedSample();
            }
            else
                mAssignmentPanelViewModel.AssignGroupBlank();
        }

        /// <summary>
        /// Chooses the group the pasted samples go into and returns true when a new group was
        /// created. If no group has the same name (ignoring case), a new group keeps the copied
        /// name. If a same-named group differs in descriptors, or this is paste special, a new
        /// group gets a fresh valid name. Otherwise the copied group itself is used and false is
        /// returned.
        /// </summary>
        public bool GetGroupToPasteCopiedSamples(Group copiedGroup, bool pasteSpecial, out Group pastingGroup)
        {
            pastingGroup = copiedGroup;
            var isGroupNameSame = AllGroups.Any(group => IsGroupNamesSame(group, copiedGroup));
            if (!isGroupNameSame)
            {
                pastingGroup = GetNewGroupForCopyPaste(copiedGroup, copiedGroup.Name);
                return true;
            }
            else
            {
                var isDescriptorDifferent = AllGroups.Any(group => IsGroupNamesSame(group, copiedGroup) && !IsGroupDescriptorsSame(group, copiedGroup));
                if (isDescriptorDifferent || pasteSpecial)
                {
                    pastingGroup = GetNewGroupForCopyPaste(copiedGroup, GetNextNameSatisfyingCustomGroupNameValidation());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a group under the given name with the source's type, descriptors and columns,
        /// applies it as a new group, and records which group it came from.
        /// </summary>
        private Group GetNewGroupForCopyPaste(Group sourceGroupToBeCopied, string Name)
        {
            // Clearing the selection first stops ApplyEditedGroup from assigning a fixed sample of
            // the new group to whatever wells were selected.
            mTemplatePlateViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
            GroupSettingsViewModel groupSettingsViewModel = CreateNewGroup();
            groupSettingsViewModel.EditedGroup.TypeName = sourceGroupToBeCopied.TypeName;
            groupSettingsViewModel.EditedGroup.Name = Name;
            // A missing source descriptor becomes an empty name and an empty unit.
            groupSettingsViewModel.EditedGroup.Description1.Name = (sourceGroupToBeCopied.Description1 == null) ? string.Empty : sourceGroupToBeCopied.Description1.Name;
            groupSettingsViewModel.EditedGroup.Description1.Unit = (sourceGroupToBeCopied.Description1 == null) ? string.Empty : sourceGroupToBeCopied.Description1.Unit;
            groupSettingsViewModel.EditedGroup.Description2.Name = (sourceGroupToBeCopied.Description2 == null) ? string.Empty : sourceGroupToBeCopied.Description2.Name;
            groupSettingsViewModel.EditedGroup.Description2.Unit = (sourceGroupToBeCopied.Description2 == null) ? string.Empty : sourceGroupToBeCopied.Description2.Unit;
            // The source color is kept only when the name is kept; a renamed copy keeps the
            // palette color chosen by CreateNewGroup.
            if (sourceGroupToBeCopied.Name == Name)
                groupSettingsViewModel.EditedGroup.Color = sourceGroupToBeCopied.Color;
            groupSettingsViewModel.EditedGroup.IsDescription1Enabled = sourceGroupToBeCopied.IsDescription1Enabled;
            groupSettingsViewModel.EditedGroup.IsDescription2Enabled = sourceGroupToBeCopied.IsDescription2Enabled;
            // The default columns are replaced by the Clone results of the source's columns.
            groupSettingsViewModel.EditedGroup.DeleteAllColumns();
            foreach (var column in sourceGroupToBeCopied.Columns)
            {
                groupSettingsViewModel.EditedGroup.AddColumn(column.Clone() as GroupColumn);
            }

            // IsOk is set so ApplyEditedGroup takes the new-group path without the editor being
            // shown.
            groupSettingsViewModel.IsOk = true;
            ApplyEditedGroup(groupSettingsViewModel);
                      
            // The new id is mapped to the root of the source's chain. Example: copying G1 gives
            // G2, mapped G2 to G1. Copying G2 gives G3; because G2 is a key, its original G1 is
            // looked up, so G3 maps to G1.
            _copiedGroupGuidLut.Add(groupSettingsViewModel.EditedGroup.Id, GetOriginalGroupGuid(sourceGroupToBeCopied.Id));
            return groupSettingsViewModel.EditedGroup;
        }

        /// <summary>
        /// Follows the map from pasted group to source until it reaches an id that is not a key. An
        /// id that is not in the map is returned unchanged.
        /// </summary>
        private Guid GetOriginalGroupGuid(Guid id)
        {
            if (!_copiedGroupGuidLut.ContainsKey(id))
                return id;

            return GetOriginalGroupGuid(_copiedGroupGuidLut[id]);
        }

        /// <summary>
        /// The default group has the next available name, two descriptors with empty names and the
        /// resource None unit, the palette color after the last one used, and the standards type.
        /// It is flagged as new and its name is validated by IsGroupNameInvalid.
        /// </summary>
        private GroupSettingsViewModel CreateNewGroup()
        {
            var groupSettingsViewModel = new GroupSettingsViewModel(new Group
                                               {
                                                   Name = GetNextName(),
                                                   Description1 = new SampleDescription() { Name = string.Empty, Unit = Resources.None },
                                                   Description2 = new SampleDescription() { Name = string.Empty, Unit = Resources.None },
                                                   Color = mGroupColorPalette.GetNextColor(mGroupTypes.ColorLastUsed),
                                                   TypeName = Resources.Standards
                                               }, true)
            {
                IsGroupNameAlreadyExist = IsGroupNameInvalid
            };
            return groupSettingsViewModel;
        }

        /// <summary>
        /// Names are compared ignoring case, using invariant culture rules.
        /// </summary>
        private static bool IsGroupNamesSame(Group sourceGroup, Group targetExpGroup)
        {
            return sourceGroup.Name.Equals(targetExpGroup.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Both descriptors must match for the groups to count as having the same descriptors.
        /// </summary>
        private static bool IsGroupDescriptorsSame(Group sourceGroup, Group targetExpGroup)
        {
            return IsDescriptor1Same(sourceGroup, targetExpGroup) && IsDescriptor2Same(sourceGroup, targetExpGroup);
        }
        /// <summary>
        /// Descriptor 1 matches when the enabled flags agree and then any of these holds: both are
        /// disabled; both descriptors are null; the target group has a sample assigned as group
        /// blank; or the names are equal case-sensitively and the units are equal, or both units
        /// are empty or the literal None. Example: units 'None' and empty match, while 'mg' and
        /// 'None' do not.
        /// </summary>
        private static bool IsDescriptor1Same(Group sourceGroup, Group targetExpGroup)
        {
            bool isGroupDescriptor1Same = false;

        if (sourceGroup.IsDescription1Enabled == targetExpGroup.IsDescription1Enabled)
            {
                if (!sourceGroup.IsDescription1Enabled)
                {
                    isGroupDescriptor1Same = true;
                }
                else if (sourceGroup.Description1 == null && targetExpGroup.Description1 == null)
                {
                    isGroupDescriptor1Same = true;
                }
                else if (targetExpGroup.IsSampleAssignedAsGroupBlank)
                {
                    isGroupDescriptor1Same = true;
                }
                else if (sourceGroup.Description1 != null && targetExpGroup.Description1 != null && sourceGroup.Description1.Name.Equals(targetExpGroup.Description1.Name))
                {
                    if (sourceGroup.Description1.Unit.Equals(targetExpGroup.Description1.Unit))
                        isGroupDescriptor1Same = true;
                    else if ((String.IsNullOrEmpty(sourceGroup.Description1.Unit) || sourceGroup.Description1.Unit == "None") && (string.IsNullOrEmpty(targetExpGroup.Description1.Unit) || targetExpGroup.Description1.Unit == "None"))
                        isGroupDescriptor1Same = true;
                }
            }
            else
            {
                isGroupDescriptor1Same = false;
}
            return isGroupDescriptor1Same;
        }

        /// <summary>
        /// Applies the same rules as IsDescriptor1Same to descriptor 2.
        /// </summary>
        private static bool IsDescriptor2Same(Group sourceGroup, Group targetExpGroup)
        {
            bool isGroupDescriptor2Same = false;
            if (sourceGroup.IsDescription2Enabled == targetExpGroup.IsDescription2Enabled)
            {
                if (!sourceGroup.IsDescription2Enabled)
                {
                    isGroupDescriptor2Same = true;
                }
                else if (sourceGroup.Description2 == null && targetExpGroup.Description2 == null)
                {
                    isGroupDescriptor2Same = true;
                }
                else if (targetExpGroup.IsSampleAssignedAsGroupBlank)
                {
                    isGroupDescriptor2Same = true;
                }
                else if (sourceGroup.Description2 != null && targetExpGroup.Description2 != null && sourceGroup.Description2.Name.Equals(targetExpGroup.Description2.Name))
                {
                    if (sourceGroup.Description2.Unit.Equals(targetExpGroup.Description2.Unit))
                        isGroupDescriptor2Same = true;
                    else if ((String.IsNullOrEmpty(sourceGroup.Description2.Unit) || sourceGroup.Description2.Unit == "None") && (string.IsNullOrEmpty(targetExpGroup.Description2.Unit) || targetExpGroup.Description2.Unit == "None"))
                        isGroupDescriptor2Same = true;
                }
            }
            else
            {
                isGroupDescriptor2Same = false;
            }
            return isGroupDescriptor2Same;
        }

        /// <summary>
        /// A name is invalid when the external check reports it or NameGenerator finds it among the
        /// current groups.
        /// </summary>
        private bool IsGroupNameInvalid(string value)
        {
            // The external delegate is consulted only when it has been set.
            return (IsGroupSectionNameAlreadyExist != null && IsGroupSectionNameAlreadyExist(value)) || NameGenerator.IsNameExists(value, AllGroups);
        }

        /// <summary>
        /// Without an external check, the plain generator over the current groups is enough.
        /// </summary>
        private string GetNextName()
        {
            if (IsGroupSectionNameAlreadyExist != null)
                return GetNextNameSatisfyingCustomGroupNameValidation();
            return NameGenerator.GetNextName(AllGroups, "Group");
        }

        /// <summary>
        /// Each candidate is added to a local copy of the group list as a placeholder, so the
        /// generator yields a different name on the next pass. The loop ends at the first name the
        /// external check does not report as existing, or after one pass when no check is set.
        /// AllGroups itself is not changed.
        /// </summary>
        private string GetNextNameSatisfyingCustomGroupNameValidation()
        {
            var existingGroups = new List<Group>(AllGroups);
            string sourceGroupName;
            do
            {
                sourceGroupName = NameGenerator.GetNextName(existingGroups, "Group");
                existingGroups.Add(new Group { Name = sourceGroupName });
            } while (IsGroupSectionNameAlreadyExist != null && IsGroupSectionNameAlreadyExist(sourceGroupName));
            return sourceGroupName;
        }

        /// <summary>
        /// The group's view model is added under the type node matching its type name. Its color
        /// becomes the last used color, and it is selected in the tree.
        /// </summary>
        private void AddGroup(GroupSettingsViewModel groupSettingsViewModel)
        {
            SetCurrentlyEditingGroupTypeViewModel(groupSettingsViewModel.EditedGroup.TypeName);

            mGroupTypes.ColorLastUsed = groupSettingsViewModel.EditedGroupViewModel.ColorBrush.Color;
            mCurrentlyEditingGroupTypeViewModel.AddGroup(groupSettingsViewModel.EditedGroupViewModel);
            TemplateTreeViewModel.SetSelectedGroup(groupSettingsViewModel.EditedGroupViewModel);
        }

        /// <summary>
        /// Scans all type nodes by exact name. With duplicate names the last match wins; with no
        /// match the field keeps its previous value.
        /// </summary>
        private void SetCurrentlyEditingGroupTypeViewModel(string typeName)
        {
            foreach (var groupTypeViewModel in TemplateTreeViewModel.GroupTypes)
            {
                if (groupTypeViewModel.Name == typeName)
                    mCurrentlyEditingGroupTypeViewModel = groupTypeViewModel;
            }
        }

        /// <summary>
        /// Prefers the group's own choice of neighbour. Failing that, it takes the first group of
        /// the nearest following type that has groups, then the last group of the first preceding
        /// type that has groups. Example with types 0, 1 and 2: deleting the only group of type 1
        /// checks type 2, then type 0.
        /// </summary>
        private GroupViewModel GetNextGroupToBeSelected(GroupViewModel groupViewModel)
        {
            var selectedGroup = groupViewModel.GetNextGroupToBeSelected();
            if (selectedGroup == null)
            {
                // If the parent is not found among the type nodes, no fallback search is made and
                // null is returned.
                int indexOfGroupTypeViewModel = TemplateTreeViewModel.GroupTypes.IndexOf(groupViewModel.ParentNode as GroupTypeViewModel);
                if (indexOfGroupTypeViewModel != -1)
                {
                    selectedGroup = GetGroupFormNextGroupType(indexOfGroupTypeViewModel);
                    if (selectedGroup == null)
                        selectedGroup = GetGroupFromPreviousGroupType(indexOfGroupTypeViewModel);
                }
            }
            return selectedGroup;
        }

        /// <summary>
        /// Searches forward from the type after the given index and returns the first group of the
        /// first type that has any groups.
        /// </summary>
        private GroupViewModel GetGroupFormNextGroupType(int indexOfGroupTypeViewModel)
        {
            indexOfGroupTypeViewModel = indexOfGroupTypeViewModel + 1;
            for (var i = indexOfGroupTypeViewModel; i < TemplateTreeViewModel.GroupTypes.Count; i++)
            {
                if (TemplateTreeViewModel.GroupTypes[i].GroupNumber > 0)
                    return TemplateTreeViewModel.GroupTypes[i].GetGroupViewModel(0);
            }
            return null;
        }

        /// <summary>
        /// Searches from the first type up to, but not including, the given index, so the earliest
        /// type with groups wins rather than the nearest one.
        /// </summary>
        private GroupViewModel GetGroupFromPreviousGroupType(int indexOfGroupTypeViewModel)
        {
            for (var i = 0; i < indexOfGroupTypeViewModel; i++)
            {
                if (TemplateTreeViewModel.GroupTypes[i].GroupNumber > 0)
                    return TemplateTreeViewModel.GroupTypes[i].GetGroupViewModel(TemplateTreeViewModel.GroupTypes[i].GroupNumber - 1);
            }
            return null;
        }

        /// <summary>
        /// Assigns a plate blank to the current selection, then hides the tree's group panel and
        /// clears its group-selected state.
        /// </summary>
        private void AssignPlateBlank()
        {
            mAssignmentPanelViewModel.AssignPlateBlank();
            mTemplateTreeViewModel.IsPanelHidden = true;
            mTemplateTreeViewModel.IsGroupSelected = false;
        }

        /// <summary>
        /// Disposes the plate view model and then the tree view model.
        /// </summary>
        public void Dispose()
        {
            mTemplatePlateViewModel.Dispose();
            mTemplateTreeViewModel.Dispose();
        }
    }
}
