/*
 * Drives a dialog for creating or editing a plate-map group, including switching it between the
 * Standards, Unknowns and Custom types and checking its two sample description names. The
 * constructor clones an existing group so edits land on a copy, then selects the type flag
 * matching the group's TypeName. Each selection setter calls SetGroupSettings, which points
 * EditedGroup either back at that copy or at a fresh default group and rebuilds the group and
 * table view models around it. The derived properties EditingGroupType, TitleRoundedUI and
 * IsDescription1CheckBoxVisible read the current view model, so their change notifications are
 * raised after each rebuild. ValidateDescriptions is called separately and returns the first error
 * message found, or null.
 */
using System;
using System.Globalization;
using System.Windows.Automation;
using System.Windows.Controls;
using GALRARIX.PlateMap.Properties;
using GALRARIX.PlateMapModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.PlateMap.ViewModel
{
    public class GroupSettingsViewModel : NotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Instance of GroupViewModel
        /// </summary>
        private GroupViewModel mEditingGroupViewModel;
        /// <summary>
        /// Instance of <see cref="GroupTableViewModel"/>
        /// </summary>
        private GroupTableViewModel mGroupTableViewModel;
        /// <summary>
        /// The group being edited
        /// </summary>
        private Group mEditedGroup;
        /// <summary>
        /// The original Group being edited
        /// </summary>
        private Group mEditingGroup;
        /// <summary>
        /// Indicates whether Standards group is selected
        /// </summary>
        private bool mIsStandardsSelected;
        /// <summary>
        /// Indicates whether Unknown group is selected
        /// </summary>
        private bool mIsUnknownsSelected;
        /// <summary>
        /// Indicates whether Custom group is selected
        /// </summary>
        private bool mIsCustomSelected;
        /// <summary>
        /// private variable for <see cref="ColorPaletteSource"/>
        /// </summary>
        private GroupColorPalette mGroupColorPalette;
        #endregion

        #region Properties
        /// <summary>
        /// For an existing group, edits happen on a clone, so the caller's group stays unchanged
        /// unless other code copies the result back; a new group is used as passed.
        /// </summary>
        public GroupSettingsViewModel(Group group, bool isNewGroup)
        {
            if (!isNewGroup)
            {
                group = MemorizeColumnPositionsAndCloneGroup(group);
            }
            InitializeGroupForEditing(group, isNewGroup);
        }

        /// <summary>
        /// Memorizes the description column positions on the original before cloning and on the
        /// clone afterwards, so both objects hold that state.
        /// </summary>
        private static Group MemorizeColumnPositionsAndCloneGroup(Group originalGroup)
        {
            originalGroup.MemorizeDescriptionColumnsPositions();
            Group group = originalGroup.Clone(new GroupHierarchyCloneManager()) as Group;
            group.MemorizeDescriptionColumnsPositions();
            return group;
        }

        private void InitializeGroupForEditing(Group group, bool isNewGroup)
        {
            // IsNewGroup has to be set before SetGroupType runs at the end of this method, because
            // SetGroupSettings reads it to decide whether to keep the existing group.
            IsNewGroup = isNewGroup;
            IsOk = false;
            mEditingGroup = group;
            // Both fields start as the same object: mEditingGroup keeps the starting group for
            // later type switches, while mEditedGroup is replaced whenever a different type is
            // chosen.
            mEditedGroup = group;
            mEditingGroupViewModel = new GroupViewModel(group);
            mGroupTableViewModel = new GroupTableViewModel(group);
            mGroupColorPalette = new GroupColorPalette();
            mGroupTableViewModel.ShowSampleRows = false;
            // If TypeName is Standards, Unknowns or Custom, this sets a flag whose setter calls
            // SetGroupSettings and may replace EditedGroup and both view models built just above;
            // any other type name leaves them as they are.
            SetGroupType();
        }

        /// <summary>
        /// Gets and sets the IsStandardsSelected property
        /// </summary>
        public bool IsStandardsSelected
        {
            get
            {
                return mIsStandardsSelected;
            }
            set
            {
                // Setting true clears the other two flags and applies this type's settings; their
                // setters receive false, so they do not call SetGroupSettings again. Setting false
                // only stores the value and notifies.
                mIsStandardsSelected = value;
                if (mIsStandardsSelected)
                {
                    IsUnknownsSelected = false;
                    IsCustomSelected = false;
                    SetGroupSettings(Resources.Standards);
                }
                OnPropertyChanged("IsStandardsSelected");
            }
        }

        /// <summary>
        /// Gets and sets the IsUnknownsSelected property
        /// </summary>
        public bool IsUnknownsSelected
        {
            get
            {
                return mIsUnknownsSelected;
            }
            set
            {
                mIsUnknownsSelected = value;
                if (mIsUnknownsSelected)
                {
                    IsStandardsSelected = false;
                    IsCustomSelected = false;
                    SetGroupSettings(Resources.Unknowns);
                }
                OnPropertyChanged("IsUnknownsSelected");
            }
        }

        /// <summary>
        /// Gets and sets the IsCustomSelected property
        /// </summary>
        public bool IsCustomSelected
        {
            get
            {
                return mIsCustomSelected;
            }
            set
            {
                mIsCustomSelected = value;
                if (mIsCustomSelected)
                {
                    IsStandardsSelected = false;
                    IsUnknownsSelected = false;
                    SetGroupSettings(Resources.Custom);
                }
                OnPropertyChanged("IsCustomSelected");
            }
        }

        /// <summary>
        /// Gets and sets the GroupTableViewModel
        /// </summary>
        public GroupTableViewModel GroupTableViewModel
        {
            get
            {
                return mGroupTableViewModel;
            }
            set
            {
                mGroupTableViewModel = value;
                OnPropertyChanged("GroupTableViewModel");
            }
        }

        /// <summary>
        /// Gets and sets the EditedGroupViewModel
        /// </summary>
        public GroupViewModel EditedGroupViewModel
        {
            get
            {
                return mEditingGroupViewModel;
            }
            set
            {
                mEditingGroupViewModel = value;
                OnPropertyChanged("EditedGroupViewModel");
            }
        }

        /// <summary>
        /// Gets and sets the EditedGroup
        /// </summary>
        public Group EditedGroup
        {
            get
            {
                return mEditedGroup;
            }
            set
            {
                mEditedGroup = value;
                OnPropertyChanged("EditedGroup");
            }
        }

        /// <summary>
        /// Hidden only for Standards groups; every other type shows it.
        /// </summary>
        public bool IsDescription1CheckBoxVisible
        {
            get
            {
                return EditingGroupType != GroupTypeEnum.Standards;
            }
        }

        public bool IsNewGroup { get; set; }

        /// <summary>
        /// Starts false on each initialization; nothing in this class sets it to true.
        /// </summary>
        public bool IsOk { get; set; }

        public string TitleRoundedUI
        {
            get
            {
                // Generic maps to its own title and Standards to its own; every other type, Custom
                // included, falls through to the Unknowns title.
                if(EditingGroupType == GroupTypeEnum.Generic)
                {
                    return Resources.GenericSettings;
                }
                else if(EditingGroupType == GroupTypeEnum.Standards)
                {
                    return Resources.StandardsSettings;
                }
                else
                {
                    return Resources.UnknownSettings;
                }
            }
        }

        public GroupTypeEnum EditingGroupType
        {
            get
            {
                // Reads the type from the current view model's group, which SetGroupSettings
                // replaces, so the value follows each type switch.
                return Group.GroupType(mEditingGroupViewModel.Group.TypeName);
            }
        }

        public IsNameAlreadyExist IsGroupNameAlreadyExist { get; set; }

        /// <summary>
        /// This property gets the set of colors for the ComboBox in GroupSettings UI
        /// </summary>
        public GroupColorPalette ColorPaletteSource
        {
            get
            {
                return mGroupColorPalette;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks run in a fixed order: Description1, then Description2, then the two together. The
        /// first failure wins, so a duplicate pair is only reported once each name passes on its
        /// own. Null means every enabled description is valid or neither is enabled.
        /// </summary>
        public string ValidateDescriptions()
        {
            ValidationResult validationResult = null;
            validationResult = ValidateDescription1();
            if (validationResult != null && !validationResult.IsValid)
            {
                return Resources.Description1NotValid + " " + validationResult.ErrorContent;
            }
            validationResult = ValidateDescription2();
            if (validationResult != null && !validationResult.IsValid)
            {
                return Resources.Description2NotValid + " " + validationResult.ErrorContent;
            }
            validationResult = ValidateBothDescriptions();
            if (validationResult != null && !validationResult.IsValid)
            {
                return (string)validationResult.ErrorContent;
            }
            return null;
        }

        private ValidationResult ValidateBothDescriptions()
        {
            ValidationResult returnResult = null;

            // Only compared when both descriptors are enabled; trimming and a case-insensitive
            // compare mean " Conc" and "conc" count as the same name.
            if (mEditingGroupViewModel.IsSampleDescriptor1Enabled && mEditingGroupViewModel.IsSampleDescriptor2Enabled)
            {
                if (mEditingGroupViewModel.Description2.Trim().Equals(mEditingGroupViewModel.Description1.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    returnResult = new ValidationResult(false, Resources.SampleDescriptorsWithSameNameNotValid);
                }
            }

            return returnResult;
        }

        /// <summary>
        /// This method validates description2 property of editing group.
        /// </summary>
        /// <returns>The validation result.</returns>
        private ValidationResult ValidateDescription2()
        {
            ValidationResult validationResult = null;
            if (mEditingGroupViewModel.IsSampleDescriptor2Enabled)
            {
                NameValidator validator = new NameValidator();
                validator.OriginalName = mEditingGroupViewModel.Description2;
                validator.IsNew = true;
                // The existence check is bound to the current EditedGroup, so a description may
                // not reuse the name of any of that group's non-description columns.
                validator.IsNameAlreadyExist = new IsNameAlreadyExist(mEditedGroup.IsColumnNameExistsInNonDescriptionColumns);
                validator.FieldOrPropertyName = Resources.Description2;
                // The trimmed text is validated, so leading or trailing spaces are not part of the
                // checked name.
                validationResult = validator.Validate(mEditingGroupViewModel.Description2.Trim(), CultureInfo.CurrentCulture);

                // A generic name-in-use message from the shared validator is found by substring
                // and replaced with a description-specific one; other validator errors pass
                // through unchanged.
                if (!validationResult.IsValid && validationResult.ErrorContent.ToString().Contains(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.NameIsInUse))
                {
                    return new ValidationResult(false, Resources.DescriptionNameCannotBeSameAsAnyOtherColumn);
                }
            }
            // Stays null when Description2 is disabled, which ValidateDescriptions treats as
            // valid.
            return validationResult;
        }

        /// <summary>
        /// This method validates description1 property of editing group.
        /// </summary>
        /// <returns>The validation result.</returns>
        private ValidationResult ValidateDescription1()
        {
            ValidationResult validationResult = null;
            // Same steps as ValidateDescription2, applied to Description1 and its label.
            if (mEditingGroupViewModel.IsSampleDescriptor1Enabled)
            {
                NameValidator validator = new NameValidator();
                validator.OriginalName = mEditingGroupViewModel.Description1;
                validator.IsNew = true;
                validator.IsNameAlreadyExist = new IsNameAlreadyExist(mEditedGroup.IsColumnNameExistsInNonDescriptionColumns);
                validator.FieldOrPropertyName = Resources.Description1;
                validationResult = validator.Validate(mEditingGroupViewModel.Description1.Trim(), CultureInfo.CurrentCulture);

                if (!validationResult.IsValid && validationResult.ErrorContent.ToString().Contains(GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties.Resources.NameIsInUse))
                {
                    return new ValidationResult(false, Resources.DescriptionNameCannotBeSameAsAnyOtherColumn);
                }


            }
            return validationResult;
        }

        /// <summary>
        /// This method sets the group type of the group being edited
        /// </summary>
        private void SetGroupType()
        {
            // The case labels are literal strings, while the setters pass resource strings to
            // SetGroupSettings; a TypeName outside these three selects no flag.
            if (EditedGroup != null)
            {
                switch (EditedGroup.TypeName)
                {
                    case "Standards":
                        IsStandardsSelected = true;
                        break;
                    case "Unknowns":
                        IsUnknownsSelected = true;
                        break;
                    case "Custom":
                        IsCustomSelected = true;
                        break;
                }
            }
        }

        /// <summary>
        /// This method sets the default group settings pertaining to the selected group type
        /// </summary>
        /// <param name="typeName">The selected group type</param>
        private void SetGroupSettings(string typeName)
        {
            // The default group carries over only the current name and color; both descriptions
            // start with an empty name and the None unit.
            Group group = new Group()
            {
                Name = EditedGroup.Name,
                Description1 = new SampleDescription()
                {
                    Name = string.Empty,
                    Unit = Resources.None
                },
                Description2 = new SampleDescription()
                {
                    Name = string.Empty,
                    Unit = Resources.None
                },
                Color = EditedGroup.Color,
                TypeName = typeName
            };
            // When editing and switching back to the group's starting type, the same starting
            // object is restored, with any edits made to it earlier in this dialog. Settings
            // entered under any other type are dropped on each switch, because a fresh default
            // group is built every time.
            if (!IsNewGroup && mEditingGroup.TypeName == typeName)
            {
                EditedGroup = mEditingGroup;
            }
            else
            {
                EditedGroup = group;
            }
            // Both view models are rebuilt so the bindings show the newly selected group object.
            EditedGroupViewModel = new GroupViewModel(EditedGroup);
            GroupTableViewModel = new GroupTableViewModel(EditedGroup);
            // These three properties have no setters and are computed from the view model, so
            // their change notifications have to be raised here by hand.
            OnPropertyChanged("EditingGroupType");
            OnPropertyChanged("TitleRoundedUI");
            OnPropertyChanged("IsDescription1CheckBoxVisible");
        }

        #endregion
    }
}
