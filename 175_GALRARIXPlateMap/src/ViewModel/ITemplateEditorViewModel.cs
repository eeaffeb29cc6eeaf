namespace GALRARIX.PlateMap.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    /// <summary>
    /// The TemplateEditorViewModel interface.
    /// </summary>
    public interface ITemplateEditorViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Settable so the editor can enable or disable paste as the copied content changes.
        /// </summary>
        bool IsPasteButtonEnabled { get; set; }

        /// <summary>
        /// Image shown on the paste button.
        /// </summary>
        object PasteImage { get; }

        /// <summary>
        /// Gets the TemplatePlate.
        /// </summary>
        ITemplatePlate TemplatePlate { get; }

        /// <summary>
        /// Gets the TemplateTreeViewModel.
        /// </summary>
        TemplateTreeViewModel TemplateTreeViewModel { get; }

        /// <summary>
        /// Gets the AssignmentPanelViewModel.
        /// </summary>
        AssignmentPanelViewModel AssignmentPanelViewModel { get; }

        /// <summary>
        /// Gets the TemplatePlateViewModel.
        /// </summary>
        TemplatePlateViewModel TemplatePlateViewModel { get; }

        /// <summary>
        /// Settable so the view can attach itself after the view model exists; group editing and
        /// delete confirmation go through it.
        /// </summary>
        ITemplateEditorUI TemplateEditorUI { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsOk.
        /// </summary>
        bool IsOk { get; set; }

        /// <summary>
        /// Gets the BlankButtonText.
        /// </summary>
        string BlankButtonText { get; }

        /// <summary>
        /// Gets the GroupTypes.
        /// </summary>
        GroupTypes GroupTypes { get; }

        /// <summary>
        /// Gets the AllGroups.
        /// </summary>
        IEnumerable<Group> AllGroups { get; }

        /// <summary>
        /// Check used to reject a group or section name that is already in use.
        /// </summary>
        IsNameAlreadyExist IsGroupSectionNameAlreadyExist { get; set; }

        /// <summary>
        /// Settable so the hosting view can show or hide the editor's buttons.
        /// </summary>
        Visibility ButtonVisibility { get; set; }

        /// <summary>
        /// Gets or sets the PlateName.
        /// </summary>
        string PlateName { get; set; }

        /// <summary>
        /// Gets the CopySelectedWells.
        /// </summary>
        ICommand CopySelectedWells { get; }

        /// <summary>
        /// Gets the PasteToSelectedWells.
        /// </summary>
        ICommand PasteToSelectedWells { get; }

        /// <summary>
        /// Gets the AssignPlateBlanks.
        /// </summary>
        ICommand AssignPlateBlanks { get; }

        /// <summary>
        /// Gets the PasteSpecialToSelectedWells.
        /// </summary>
        ICommand PasteSpecialToSelectedWells { get; }

        /// <summary>Is this entry permissible, based on the user permission level.</summary>
        bool IsPasteEnabled();
        /// <summary>
        /// Is copying permissible, based on the user permission level.
        /// </summary>
        bool IsCopyEnabled();

        /// <summary>
        /// Create a new group named "Group #" (not used elsewhere in the Plate Map).
        /// </summary>
        /// <returns>
        /// The <see cref="GroupSettingsViewModel"/>.
        /// </returns>
        GroupSettingsViewModel AddNewGroup();

        /// <summary>
        /// Edit an existing Group.
        /// </summary>
        /// <param name="groupViewModel">
        /// The groupViewModel.
        /// </param>
        /// <returns>
        /// The <see cref="GroupSettingsViewModel"/>.
        /// </returns>
        GroupSettingsViewModel EditGroup(GroupViewModel groupViewModel);

        /// <summary>
        /// Delete a Group.
        /// </summary>
        /// <param name="groupViewModel">
        /// The groupViewModel.
        /// </param>
        void DeleteGroup(GroupViewModel groupViewModel);

        /// <summary>
        /// Update the Plate Samples list.
        /// </summary>
        /// <param name="groupSettingsViewModel">
        /// The group Setting ViewModel.
        /// </param>
        void ApplyEditedGroup(GroupSettingsViewModel groupSettingsViewModel);

        /// <summary>
        /// Copy wells specified by the copy selection matrix.
        /// </summary>
        void CopyWellsToClipboard();

        /// <summary>
        /// A pop-up so the user can chose what to paste.
        /// </summary>
        void PasteSpecial();

        /// <summary>
        /// The pastes the selected wells.
        /// </summary>
        void PasteSelectedWells();

        /// <summary>
        /// The paste plate blank.
        /// </summary>
        /// <param name="copiedPlateBlanks">The copiedPlateBlanks<see cref="RowColumnCollection"/>.</param>
        void PastePlateBlank(RowColumnCollection copiedPlateBlanks);

        /// <summary>
        /// Paste result of a copy action to a new Group.
        /// </summary>
        /// <param name="pastingPlateSamples">The pastingPlateSamples<see cref="Dictionary{Sample, RowColumnCollection}"/>.</param>
        /// <param name="pastingGroup">The pastingGroup<see cref="Group"/>.</param>
        void PasteSamplesForGroup(Dictionary<Sample, RowColumnCollection> pastingPlateSamples, Group pastingGroup);

        /// <summary>
        /// The GetGroupToPasteCopiedSamples.
        /// </summary>
        /// <param name="copiedGroup">The copiedGroup<see cref="Group"/>.</param>
        /// <param name="pasteSpecial">The pasteSpecial<see cref="bool"/>.</param>
        /// <param name="pastingGroup">The pastingGroup<see cref="Group"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool GetGroupToPasteCopiedSamples(Group copiedGroup, bool pasteSpecial, out Group pastingGroup);

        /// <summary>
        /// Pairs of group ids recorded by a copy, so a paste can find the group each copied group
        /// maps to.
        /// </summary>
        IEnumerable<KeyValuePair<Guid, Guid>> CopiedGroupGuidLut { get; }

        /// <summary>
        /// The current user's rights, which the paste and copy checks and the group editing depend
        /// on.
        /// </summary>
        IPlateUserPermissions Permissions { get; }
    }
}
