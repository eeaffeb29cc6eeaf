  using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsViewController;
using Pellalin.NX.ViewModels;
using Pellalin.Analysis.Logic;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// This class provides the methods to update the Image-Analysis Settings navigation object and also provides helpers to map the navigation
    /// object with the step view models and also check the error states and notify the navigation object.
    /// </summary>
    public class ImageAnalysisSettingsNavigationObjectViewModel
    {
        // This field holds the analysis navigation object
        private NavigationObject _analysisNavigationObject;

        /// <summary>
        /// This method updates the image analysis settings menu and registers to get the navigation object expansion notification.
        /// </summary>
        /// <param name="analysisNavigationObject">analysis navigation object to be updated</param>
        public void UpdateSettings(NavigationObject analysisNavigationObject)
        {
            // Each call adds a handler and never removes one, so passing the same navigation
            // object twice makes every IsExpanded change run the error check twice.
            this._analysisNavigationObject = analysisNavigationObject;
            if (this._analysisNavigationObject != null)
            {
                this._analysisNavigationObject.PropertyChanged += AnalysisNavigationObjectOnPropertyChanged;
            }
        }

        /// <summary>
        /// This method handles the navigation object expansion event. When the image analysis tab gets expanded or collapsed, it checks the sub tabs
        /// and sets the error flag accordingly on the navigation object.
        /// </summary>
        /// <param name="sender">object raising the event</param>
        /// <param name="propertyChangedEventArgs">property change notification arguments</param>
        void AnalysisNavigationObjectOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only expansion changes matter here; other property changes on the tab, including
            // IsVisible set below, pass through without rechecking.
            if (propertyChangedEventArgs.PropertyName.Equals("IsExpanded"))
            {
                CheckAnalysisNavigationExpandedStateAndSetErrorFlag();
            }
        }

        /// <summary>
        /// This method checks the is expanded state of the image analysis navigation object and updates the is visible state accordingly.
        /// If it is in the expanded state and has sub tabs, the error flag of the main tab (ImageAnalysis) is cleared since the sub tabs show their own state.
        /// If it is in the collapsed state and any of the sub tabs is in error, it sets the image analysis tab (main tab) as in error state.
        /// </summary>
        void CheckAnalysisNavigationExpandedStateAndSetErrorFlag()
        {
            // This assumes UpdateSettings was given a non-null object; CheckAndUpdateErrorStates
            // and UpdateAnalysisSettingsSubtabs reach here without a null check.
            if (this._analysisNavigationObject.IsExpanded)
            {
                if (this._analysisNavigationObject.SubNavigation.Count > 0)
                {
                    // IsVisible serves as the error flag. When expanded, the main tab hides its
                    // flag because each sub tab shows its own; an expanded tab with no sub tabs
                    // keeps whatever flag it had.
                    this._analysisNavigationObject.IsVisible = false;
                }
            }
            else
            {
                // When collapsed, the main tab shows the flag if at least one sub tab is flagged,
                // so an error stays visible while its sub tab is hidden.
                this._analysisNavigationObject.IsVisible = this._analysisNavigationObject.SubNavigation.Any(subnavigation => subnavigation.IsVisible);
            }
        }

        /// <summary>
        /// This method updates the image analysis sub tabs (i.e. the list of analysis steps).
        /// </summary>
        /// <param name="stepViewModels">analysis sets view models which has dynamic list of analysis steps</param>
        public void UpdateAnalysisSettingsSubtabs(IEnumerable<IAnalysisStepViewModel> stepViewModels)
        {
            RefreshNavigationList(stepViewModels);
            // The tab is expanded only when there are steps to show; an empty step list collapses
            // it.
            this._analysisNavigationObject.IsExpanded = this._analysisNavigationObject.SubNavigation.Any();
        }

        /// <summary>
        /// This method maps the active analysis step to the analysis navigation object. It does this by matching the
        /// navigation object with the name of the step using the step index.
        /// </summary>
        /// <param name="stepViewModels">analysis steps</param>
        /// <param name="activeStepNumber">active step</param>
        public void SetSelectedNavigationObject(IEnumerable<IAnalysisStepViewModel> stepViewModels, int activeStepNumber)
        {
            if (this._analysisNavigationObject == null || stepViewModels == null)
            {
                return;
            }

            var activeStepViewModel = stepViewModels.ElementAtOrDefault(activeStepNumber);
            // SingleOrDefault throws if two sub tabs share a display name, so step names are
            // assumed unique. If activeStepNumber is out of range, no tab matches and nothing gets
            // selected.
            var selectedAnalysisSubNavigationNavigation = this._analysisNavigationObject.SubNavigation.SingleOrDefault(navigation => activeStepViewModel != null && navigation.DisplayName.Equals(activeStepViewModel.StepName.DisplayName));
            if (selectedAnalysisSubNavigationNavigation != null)
            {
                selectedAnalysisSubNavigationNavigation.IsSelected = true;
            }
        }

        /// <summary>
        /// This method maps the selected image analysis tab to the navigation object and returns the step index in the analysis steps list accordingly.
        /// </summary>
        /// <param name="stepViewModels">analysis steps</param>
        /// <returns>index of the selected analysis step</returns>
        public int GetActiveStep(IEnumerable<IAnalysisStepViewModel> stepViewModels)
        {
            if (this._analysisNavigationObject == null || stepViewModels == null)
            {
                return -1;
            }

            var selectedAnalysisSubNavigationNavigation = this._analysisNavigationObject.SubNavigation.SingleOrDefault(navigation => navigation.IsSelected);
            // If no sub tab is selected but the main tab is, the first step (index 0) counts as
            // active.
            if (selectedAnalysisSubNavigationNavigation == null && this._analysisNavigationObject.IsSelected)
            {
                return 0;
            }

            // Matching goes by display name, so the index is counted in the full step list,
            // including any AnalysisSelectionStepViewModel, even though those have no sub tab. For
            // example, with steps [selection, A, B], selecting tab B gives 2.
            var target = stepViewModels.SingleOrDefault(stepViewModel => selectedAnalysisSubNavigationNavigation != null && stepViewModel.StepName.DisplayName.Equals(selectedAnalysisSubNavigationNavigation.DisplayName));
            var stepIndex = (stepViewModels.ToList()).IndexOf(target);
            if (stepIndex > -1)
            {
                return stepIndex;
            }
            return -1;
        }

        /// <summary>
        /// This method updates the navigation object based on the analysis steps
        /// </summary>
        /// <param name="stepViewModels">analysis steps</param>
        void RefreshNavigationList(IEnumerable<IAnalysisStepViewModel> stepViewModels)
        {
            if (this._analysisNavigationObject == null || stepViewModels == null)
            {
                return;
            }

            // It checks for the change in the number of analysis steps and it updates the list of analysis steps in the navigation based on the list of analysis steps
            var allAnalysisStepsNames = this._analysisNavigationObject.SubNavigation.Select(navigation => navigation.DisplayName);
            // Selection steps get no sub tab. The list is rebuilt only when the names or their
            // order differ, so existing sub tabs, with their selection and error state, survive an
            // unchanged refresh.
            var allStepsNames = stepViewModels.Where(step => !(step is AnalysisSelectionStepViewModel)).Select(step => step.StepName.DisplayName);
            if (!allAnalysisStepsNames.SequenceEqual(allStepsNames))
            {
                // Rebuilding clears the selection and error flags of every sub tab;
                // CheckAndUpdateErrorStates has to run again to restore them.
                this._analysisNavigationObject.SubNavigation.Clear();

                foreach (var stepViewModel in stepViewModels)
                {
                    if (!(stepViewModel is AnalysisSelectionStepViewModel))
                    {
                        // Each sub tab copies the main tab's Tag, so handlers keyed on Tag treat
                        // the sub tabs like the main tab.
                        var navigationSubItem = new NavigationObject { DisplayName = stepViewModel.StepName.DisplayName, Tag = this._analysisNavigationObject.Tag };
                        this._analysisNavigationObject.SubNavigation.Add(navigationSubItem);
                    }
                }
            }
        }

        /// <summary>
        /// This method checks for any analysis steps in the error and updates the analysis navigation tab with the correct state. 
        /// The error flag of each sub tab is set according to its validation state.
        /// </summary>
        /// <param name="errorStates">Dictionary of analysis steps that are in error</param>
        /// <returns>returns true if any step is in error</returns>
        public bool CheckAndUpdateErrorStates(Dictionary<string, IValidationResponse> errorStates)
        {
            var isAnyError = false;
            this._analysisNavigationObject.SubNavigation.ToList().ForEach(subnavigation =>
            {
                // Set the error flag of the sub tab in the navigation object
                var isSubnavigationIsInError = errorStates.ContainsKey(subnavigation.DisplayName) && !errorStates[subnavigation.DisplayName].IsValid;
                // A step with no entry in errorStates counts as valid and its flag is cleared.
                subnavigation.IsVisible = isSubnavigationIsInError;

                // Update the error message for the navigation
                if (errorStates.ContainsKey(subnavigation.DisplayName))
                {
                    // The tooltip is updated only for steps that have an entry, so a step missing
                    // from the dictionary keeps its previous tooltip.
                    subnavigation.ErrorMessageToolTip = errorStates[subnavigation.DisplayName].ToolTip;
                }

                isAnyError |= isSubnavigationIsInError;
            });

            // Check if sub navigations are in error and update the error flag of the analysis navigation object (expanded or collapsed state)
            CheckAnalysisNavigationExpandedStateAndSetErrorFlag();
            // The main tab flag must be worked out after every sub tab flag is set, because it
            // reads their IsVisible.
            return isAnyError;
        }

        /// <summary>
        /// This method checks if the given navigation object is in the error state based on the list of analysis steps in error.
        /// </summary>
        /// <param name="navigationObject">navigation object to be checked for error</param>
        /// <param name="errorStates">Dictionary of analysis steps that are in error</param>
        /// <returns>returns true if the given navigation object is in the error state</returns>
        public bool IsNavigationObjectInError(NavigationObject navigationObject, Dictionary<string, IValidationResponse> errorStates)
        {
            var isObjectIsInError = false;
            if (errorStates.ContainsKey(navigationObject.DisplayName))
            {
                // A direct entry for this object's name wins over the main-tab rule below.
                isObjectIsInError = !errorStates[navigationObject.DisplayName].IsValid;
            }
            else if (navigationObject == this._analysisNavigationObject)
            {
                // Since the main tab (ImageAnalysis tab) can contain errors in the sub tabs, in such cases, it check if any sub tab is in error and returns the state accordingly
                isObjectIsInError = errorStates.Values.Any(value => !value.IsValid) && !this._analysisNavigationObject.IsExpanded;
            }

            return isObjectIsInError;
        }
    }
}
