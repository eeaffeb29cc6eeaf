/*
 * Backs a plate-type selector: it turns a chosen well-count size into a list of plates from
 * IPlateTypeSettings, keeps one selected plate with its lid flag, and pushes each selection back
 * through ApplyPlateType. Reading ListOfPlates is not passive: it reloads the list for the current
 * size and reassigns SelectedPlate. That setter may ask the user whether to delete the plan when
 * the plate is unsupported, then applies the plate. Events from the plan manager trigger a list
 * reload or a plate verification. Validation reaches the view through IDataErrorInfo on the
 * SelectedPlate column and through the Error property filled by VerifyPlate.
 */
using AcquisitionPlanLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using AcquisitionPlanUI.Properties;
using AcquisitionPlanUI.Utilities;
using System.Globalization;

namespace AcquisitionPlanUI.ViewModels
{
    internal sealed class PlateTypeControlViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Subscribes to manager events only when a manager is given; the settings object is
        /// optional too, and with none the field stays unset, so SelectedPlate reads as an
        /// empty-named plate.
        /// </summary>
        public PlateTypeControlViewModel(IPlateTypeSettings plateTypeSettings, IAcquisitionPlanManager manager)
        {
            if (manager != null)
            {
                manager.VerifyPlatePlanHasChanged += ManagerOnVerifyPlatePlanHasChanged;
                manager.PlanHasChanged += ManagerOnPlanHasChanged;
            }
            mInteractionService = DependencyManager.GetDependency<IInteractionService>();
            mPlateTypeSettings = plateTypeSettings;

            if (mPlateTypeSettings != null)
            {
                if (mPlateTypeSettings.CurrentPlateType != null)
                {
                    // Goes through the SelectedPlate setter, so an existing current plate is
                    // applied again during construction, and the user is asked if that plate is
                    // unsupported.
                    SelectedPlate = mPlateTypeSettings.CurrentPlateType;
                    SelectedPlateSize = SelectedPlate.NrOfWells;
                    mIsLidded = mPlateTypeSettings.CurrentPlateType.IsLidded;
                }
                else if (string.IsNullOrEmpty(SelectedPlateSize))
                {
                    // SelectedPlateSize is still null here, so this branch runs whenever there is
                    // no current plate: the size becomes the NrOfWells of the first plate returned
                    // for 96, or stays null when that list is empty.
                    IEnumerable<IPlateType> listOfPlates = mPlateTypeSettings.GetListOfPlateNamesOfPlateSize(96);
                    SelectedPlateSize = listOfPlates.Any() ? mPlateTypeSettings.GetListOfPlateNamesOfPlateSize(96).ElementAt(0).NrOfWells : null;
                }
                if (mSelectedPlate == null)
                {
                    // Falls back to a fixed PlateTypeImp so the field holds a plate even when no
                    // current plate exists.
                    mSelectedPlate = new PlateTypeImp("JaJa", "ParadigmGroup", "96 Wells");
                }
            }
        }

        private void ManagerOnPlanHasChanged(object sender, EventArgs eventArgs)
        {
            ReloadPlateList();
        }

        private void ManagerOnVerifyPlatePlanHasChanged(object sender, EventArgs eventArgs)
        {
            VerifyPlate();
        }

        /// <summary>
        /// Returns false at once for a usable plate and true without asking when there are no
        /// settings. Otherwise it joins WhyNotDescription, two line breaks and the delete-plan
        /// message, e.g. "X" gives "X\r\n\r\n" plus the message, while an empty description gives
        /// the message alone. It then returns the user's answer.
        /// </summary>
        internal bool AcquistionPlanShouldBeDeleted(IPlateType plateType)
        {
            if (plateType.CanBeUsed)
            {
                return false;
            }
            if (mPlateTypeSettings == null)
            {
                return true;
            }
            string msg = string.Format(CultureInfo.InvariantCulture, "{0}{1}{1}{2}",
                plateType.WhyNotDescription,
                string.IsNullOrEmpty(plateType.WhyNotDescription) ? "" : "\r\n",
                Resources.PlateIncompatibleDeletePlanMessage);
            return mInteractionService.NotifyUserAndGetAcknowledge(msg, Resources.Question);
        }

        public string GetSelectedPlateName
        {
            get
            {
                // Shows "?" while the field is null, unlike SelectedPlate, which substitutes an
                // empty-named plate.
                return mSelectedPlate != null ? mSelectedPlate.Name : "?";
            }
        }

        public IPlateType SelectedPlate
        {
            get
            {
                // Never returns null: a missing field yields a fresh empty-named plate, which is
                // not stored.
                return mSelectedPlate ?? new PlateTypeImp(string.Empty, string.Empty, string.Empty);
            }
            set
            {
                // Null assignments, such as a null from SelectPlateWhichCanBeUsed, are ignored and
                // leave the selection unchanged.
                if (value == null)
                {
                    return;
                }
                using (new WaitCursor())
                {
                    mSelectedPlate = value;
                    bool refreshPlateList = false;
                    bool deletePlan = false;
                    // An unsupported plate forces a list refresh afterwards and asks through
                    // AcquistionPlanShouldBeDeleted whether to keep it and delete the plan.
                    if (!value.IsSupported)
                    {
                        refreshPlateList = true;
                        // Declined: if the rejected plate is already the current one, fall back to
                        // the first supported plate in the list (or keep it while no list is loaded),
                        // else revert to the current plate.
                        if (!AcquistionPlanShouldBeDeleted(value))
                            mSelectedPlate = mPlateTypeSettings.CurrentPlateType.Name == mSelectedPlate.Name ? (mListOfPlates == null ? value : SelectPlateWhichCanBeUsed()) : mPlateTypeSettings.CurrentPlateType;
                        else
                        {
                            // Keeping the unsupported plate means ApplyPlateType is told to delete
                            // the plan.
                            deletePlan = true;
                        }
                        OnPropertyChanged("SelectedPlate");
                    }
                    // Once a list has been loaded, a plate that ContainsPlate does not find is
                    // replaced by an empty-named plate, which also suppresses the ListOfPlates
                    // notification below.
                    if (mListOfPlates != null && !mListOfPlates.ContainsPlate(mSelectedPlate))
                        mSelectedPlate = new PlateTypeImp(string.Empty, string.Empty, string.Empty);
                    mIsLidded = mSelectedPlate.IsLidded;
                    // Applies the plate with its own lid flag, then raises SelectedPlate again
                    // through ReloadPlate.
                    PerformeApplyPlate(deletePlan);
                    if (refreshPlateList && !string.IsNullOrEmpty(SelectedPlate.Name))
                        OnPropertyChanged("ListOfPlates");
                    OnPropertyChanged("GetSelectedPlateName");
                }
            }
        }

        /// <summary>
        /// Copies mIsLidded onto the plate before ApplyPlateType, so callers must set mIsLidded
        /// first.
        /// </summary>
        private void PerformeApplyPlate(bool deletePlan)
        {
            SelectedPlate.IsLidded = mIsLidded;
            mPlateTypeSettings.ApplyPlateType(SelectedPlate, deletePlan);
            ReloadPlate();
        }

        /// <summary>
        /// Returns the first plate whose IsSupported is true, or null when no list has been loaded
        /// or none is supported.
        /// </summary>
        private IPlateType SelectPlateWhichCanBeUsed()
        {
            if (mListOfPlates == null)
                return null;
            return mListOfPlates.FirstOrDefault(plate => plate.IsSupported);
        }

        public string Orientation
        {
            get
            {
                return SelectedPlate.Orientation;
            }
            set
            {
                // Writes straight into the selected plate without calling ApplyPlateType, unlike
                // IsLidded.
                SelectedPlate.Orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        public bool IsLidded
        {
            get
            {
                return mIsLidded;
            }
            set
            {
                // Skips equal values; otherwise it sets both the field and the plate's flag and
                // applies the plate through the one-argument ApplyPlateType.
                if (mIsLidded == value)
                    return;
                mIsLidded = SelectedPlate.IsLidded = value;
                mPlateTypeSettings.ApplyPlateType(SelectedPlate);
                OnPropertyChanged("IsLidded");
            }
        }

        public bool IsLiddedSupported
        {
            get
            {
                return SelectedPlate.IsLiddedSupported;
            }
        }

        public bool IsOrientationSupported
        {
            get
            {
                // True only when more than one orientation is offered.
                return ListOfOrientations != null && ListOfOrientations.Count() > 1;
            }
        }
        public string SelectedPlateSize
        {
            get
            {
                return mSelectedPlateSize;
            }
            set
            {
                // An ordinal comparison stops an identical size from reloading; a new size raises
                // ListOfPlates, whose getter refetches the plates and reselects one.
                if (string.Compare(mSelectedPlateSize, value, StringComparison.Ordinal) == 0)
                    return;
                using (new WaitCursor())
                {
                    mSelectedPlateSize = value;
                    OnPropertyChanged("ListOfPlates");
                    OnPropertyChanged("SelectedPlateSize");
                }
            }
        }

        public IEnumerable<string> ListOfPlateSizes
        {
            get
            {
                // The "1536 Wells" entry is removed from the sizes offered.
                List<string> toReturn = mPlateTypeSettings.GetListOfAvailablePlateSize.ToList();
                if (toReturn.Contains("1536 Wells"))
                {
                    toReturn.Remove("1536 Wells");
                }
                return toReturn;
            }
        }

        private int SelectedWellSizeToInt()
        {
            // Takes the text before the first space as the well count, e.g. "384 Wells" gives 384;
            // SelectedPlateSize must be set and must start with a number.
            return Convert.ToInt32(SelectedPlateSize.Split(new[] { ' ' })[0].Trim(), CultureInfo.InvariantCulture);
        }

        public void ReloadPlateList()
        {
            OnPropertyChanged("ListOfPlates");
        }

        public void ReloadPlate()
        {
            OnPropertyChanged("SelectedPlate");
        }

        public IEnumerable<IPlateType> ListOfPlates
        {
            get
            {
                // Refetched on every read and cached in mListOfPlates, which the SelectedPlate
                // setter and SelectPlateWhichCanBeUsed later consult.
                mListOfPlates = mPlateTypeSettings.GetListOfPlateNamesOfPlateSize(SelectedWellSizeToInt());

                // Materialises the list once so both loops and the returned value see the same
                // items.
                var list = mListOfPlates as IList<IPlateType> ?? mListOfPlates.ToList();
                if (SelectedPlate != null)
                {
                    mIsLidded = SelectedPlate.IsLidded;
                    foreach (IPlateType plateType in list)
                    {
                        // A plate with the same name as the current selection gets the current lid
                        // flag and becomes the selection through the setter, which applies it.
                        if (plateType.Name == SelectedPlate.Name)
                        {
                            plateType.IsLidded = mIsLidded;
                            SelectedPlate = plateType;
                            return list;
                        }
                    }
                }
                // With no name match, the first supported plate is tried, then replaced by the
                // first plate with CanBeUsed when one exists; the setter ignores null results.
                SelectedPlate = SelectPlateWhichCanBeUsed();
                if (list.Any())
                {
                    foreach (var plateType in list)
                    {
                        if (plateType.CanBeUsed)
                        {
                            SelectedPlate = plateType;
                            break;
                        }
                    }
                }
                return list;
            }
        }

        public IEnumerable<string> ListOfOrientations
        {
            get
            {
                return SelectedPlate.OrientationsAvailable;
            }
        }

        [ExcludeFromCodeCoverage]
        internal void OpenPlateEditor()
        {
            mInteractionService.ShowPlateEditor(mPlateTypeSettings.GetEditorCotnrol());
            // After the editor closes, the current plate is read into the field directly,
            // bypassing the setter so nothing is applied, and both the list and the plate are
            // raised again.
            mSelectedPlate = mPlateTypeSettings.CurrentPlateType;
            ReloadPlateList();
            ReloadPlate();
        }

        public string this[string columnName]
        {
            get
            {
                // Only the SelectedPlate column is validated, and checking it updates Error as a
                // side effect; every other case, valid ones included, returns null.
                if (columnName == "SelectedPlate")
                {
                    if (!SelectedPlate.CanBeUsed)
                    {
                        return Error = Resources.ThePlanIsNotValid;
                    }
                    Error = string.Empty;
                }
                return null;
            }
        }

        public string Error
        {
            get
            {
                return mError;
            }

            private set
            {
                mError = value;
                OnPropertyChanged("Error");
            }
        }

        public bool VerifyPlate()
        {
            if (SelectedPlate == null || string.IsNullOrEmpty(SelectedPlate.Name))
            {
                Error = Resources.NoPlateSelected;
                return false;
            }
            // Fills mError through the out parameter, bypassing the private setter, so the Error
            // notification is raised by hand.
            bool result = mPlateTypeSettings.VerifyPlateType(SelectedPlate, out mError);
            OnPropertyChanged("Error");
            return result;
        }

        private readonly IPlateTypeSettings mPlateTypeSettings;
        private readonly IInteractionService mInteractionService;
        /// <summary>
        /// Starts empty, so Error reports no error before any check has run.
        /// </summary>
        private string mError = string.Empty;
        private IPlateType mSelectedPlate;
        private bool mIsLidded;
        private string mSelectedPlateSize;
        private IEnumerable<IPlateType> mListOfPlates;
    }
}
