/*
 * Drives a workflow designer node that shows two nested loops, one built from the column steps and
 * one from the wavelength steps. Whichever loop the pane's MoreSettings.ReadOrder selects goes
 * into the ReadOrderLoop properties, and the other goes into the OtherLoop properties.
 * ApplyInsertSettingsActivity must run before any refresh, because it binds the pane view model
 * that every refresh reads. After that, pane property changes pass through a guarded handler into
 * summary and validation refreshes. Validation rolls up from the two loop edit controls and every
 * child property designer into LoopNodesChildValidationState, which ValidateChildActivities
 * reports.
 */
using System;
using System.Activities.Presentation.Validation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRARIX.Workflow.Presentation.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root
{
    public class MaxlineSettingsWorkFlowViewModel : GALRARIX.Workflow.Presentation.ViewModels.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Set by the first ApplyInsertSettingsActivity call. Later calls keep it and ignore their
        /// manager argument.
        /// </summary>
        private IMaxlineAcquisitionPlanManager _maxlineAcquisitionPlanManager;
        /// <summary>
        /// The pane view model that all loop steps and designers share. It stays null until
        /// ApplyInsertSettingsActivity runs, and the refresh methods and the IsWavelengthReadOrder
        /// setter all read its Settings, so none of them may run before it is set.
        /// </summary>
        private IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;

        /// <summary>
        /// Not readonly because ApplyInsertSettingsActivity replaces it with a step built from the
        /// pane's current read order. The constructor's instance assumes Column.
        /// </summary>
        private EachColumnStep _columnLoopStart;
        private readonly NextColumnStep _columnLoopEnd;

        private readonly EachWavelengthStep _wavelengthLoopStart;
        private readonly NextWavelengthStep _wavelengthLoopEnd;

        private DrawingBrush _readOrderLoopStartIcon;
        private string _readOrderLoopStartDisplayName;
        private DrawingBrush _otherLoopStartIcon;
        private string _otherLoopStartDisplayName;
        private DrawingBrush _readOrderLoopEndIcon;
        private DrawingBrush _otherLoopEndIcon;
        /// <summary>
        /// Both collections start empty rather than null, so the Concat in
        /// UpdateAllLoopValidationState always has two sequences to join.
        /// </summary>
        private Collection<FrameworkElement> _readOrderLoopProperties = new Collection<FrameworkElement>();
        private Collection<FrameworkElement> _otherLoopProperties = new Collection<FrameworkElement>();
        private bool _readOrderLoopSelected;
        private bool _otherLoopSelected;
        private object _readOrderLoopEditContent;
        private object _otherLoopEditContent;
        private string _readOrderLoopSummaryContent;
        private string _otherLoopSummaryContent;
        private ValidationState _readOrderLoopValidationState;
        private ValidationState _otherLoopValidationState;
        private string _otherLoopValidationMessage;
        private string _readOrderLoopValidationMessage;
        private ValidationState _loopNodesChildValidationState;
        /// <summary>
        /// Re-entrancy guard for the pane PropertyChanged handler. It is true only while that
        /// handler runs.
        /// </summary>
        private bool _inPropertyChangeHandler;
        private string _switchToReadOrder;
        /// <summary>
        /// Mirrors the pane's read order. RefreshLoopMainContents writes this field directly, not
        /// through the property, so syncing from settings does not re-enter the setter that writes
        /// the order back into the settings.
        /// </summary>
        private bool _isWavelengthReadOrder;
        private Visibility _isReadOrderSwitchVisible;

        #endregion

        #region Constructors

        public MaxlineSettingsWorkFlowViewModel()
        {
            // Placeholder column step with Column order. ApplyInsertSettingsActivity replaces it
            // once a pane is available.
            _columnLoopStart = new EachColumnStep(ReadOrder.Column);
            _columnLoopEnd = new NextColumnStep();
            _wavelengthLoopStart = new EachWavelengthStep();
            _wavelengthLoopEnd = new NextWavelengthStep();

            // The pane handler is wrapped once here. Its Handler is then used for every subscribe
            // and unsubscribe in this class.
            _maxlineSettingsPaneViewModelOnPropertyChanged =
                new WeakEventReference<PropertyChangedEventArgs>(MaxlineSettingsPaneViewModelOnPropertyChanged);
        }

        /// <summary>
        /// On the first call, binds to the manager's pane view model and subscribes to its changes.
        /// On every call, it rebuilds the column start step, applies the pane to all four loop
        /// steps, and then refreshes contents, summaries and validation.
        /// </summary>
        public void ApplyInsertSettingsActivity(IMaxlineAcquisitionPlanManager manager)
        {
            if (_maxlineSettingsPaneViewModel == null)
            {
                _maxlineAcquisitionPlanManager = manager;
                _maxlineSettingsPaneViewModel = _maxlineAcquisitionPlanManager.GetPaneViewModel();
                _maxlineSettingsPaneViewModel.PropertyChanged += _maxlineSettingsPaneViewModelOnPropertyChanged.Handler;
            }

            // Rebuilt on each call so the column step carries the pane's current ReadOrder instead
            // of the constructor's Column default.
            _columnLoopStart = new EachColumnStep(_maxlineSettingsPaneViewModel.Settings.MoreSettings.ReadOrder);
            _columnLoopStart.ApplyInsert(_maxlineSettingsPaneViewModel);
            _columnLoopEnd.ApplyInsert(_maxlineSettingsPaneViewModel);

            _wavelengthLoopStart.ApplyInsert(_maxlineSettingsPaneViewModel);
            _wavelengthLoopEnd.ApplyInsert(_maxlineSettingsPaneViewModel);

            RefreshLoopViewModels();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the steps and the handler wrapper
        /// exist before ApplyInsertSettingsActivity uses them.
        /// </summary>
        public MaxlineSettingsWorkFlowViewModel(IMaxlineAcquisitionPlanManager maxlineAcquisitionPlanManager) : this()
        {
            ApplyInsertSettingsActivity(maxlineAcquisitionPlanManager);
        }
        #endregion

        /// <summary>
        /// Reacts to pane changes. A SettingsSummary change refreshes summaries and then
        /// validation, and an IsError change refreshes validation only. Any other property name
        /// only causes the unsubscribe and resubscribe.
        /// </summary>
        private void MaxlineSettingsPaneViewModelOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Drops notifications that arrive while an earlier one is still being handled.
            if (_inPropertyChangeHandler)
            {
                return;
            }
            // ReSharper disable once RedundantAssignment
            _inPropertyChangeHandler = true;

            // The handler is detached during the refresh, so PropertyChanged raised by the pane
            // while refreshing is not delivered here. It is reattached before the guard clears.
            _maxlineSettingsPaneViewModel.PropertyChanged -= _maxlineSettingsPaneViewModelOnPropertyChanged.Handler;

            if (propertyChangedEventArgs.PropertyName.Equals("SettingsSummary"))
            {
                RefreshLoopSummaries();
            }
            // A SettingsSummary change reaches both branches, while an IsError change reaches only
            // this one.
            if (propertyChangedEventArgs.PropertyName.Equals("SettingsSummary") ||
                propertyChangedEventArgs.PropertyName.Equals(nameof(IMaxlineSettingsEditorViewModel.IsError)))
            {
                RefreshValidations();
            }

            _maxlineSettingsPaneViewModel.PropertyChanged += _maxlineSettingsPaneViewModelOnPropertyChanged.Handler;
            _inPropertyChangeHandler = false;
        }

        /// <summary>
        /// Asks each loop's edit content whether it is in error when that content is an
        /// ISettingsUserControl. Content of any other type, or null, counts as Valid with an empty
        /// message.
        /// </summary>
        private void RefreshValidations()
        {
            if (ReadOrderLoopEditContent is ISettingsUserControl readOrderLoopEditContent)
            {
                string readOrderErrorMessage;
                bool readOrderIsError = readOrderLoopEditContent.IsUserControlInErrorState(out readOrderErrorMessage);
                // Setting this state also reruns UpdateAllLoopValidationState, so the aggregate is
                // computed once here and again when the other loop's state is set below, that time
                // with both states current.
                ReadOrderLoopValidationState = readOrderIsError
                                                 ? ValidationState.Error
                                                 : ValidationState.Valid;
                // A blank or whitespace-only message, such as two spaces, is replaced by the
                // standard replacement text. The message is shown only when the control reports an
                // error.
                readOrderErrorMessage = string.IsNullOrEmpty(readOrderErrorMessage.Trim()) ? Resources.WF4StandardErrorMessageReplacementText : readOrderErrorMessage;
                ReadOrderLoopValidationMessage = readOrderIsError
                                                     ? readOrderErrorMessage
                                                     : string.Empty;
            }
            else
            {
                ReadOrderLoopValidationState = ValidationState.Valid;
                ReadOrderLoopValidationMessage = string.Empty;
            }

            if (OtherLoopEditContent is ISettingsUserControl otherLoopEditContent)
            {
                string otherErrorMessage;
                bool otherIsError = otherLoopEditContent.IsUserControlInErrorState(out otherErrorMessage);
                OtherLoopValidationState = otherIsError
                                               ? ValidationState.Error
                                               : ValidationState.Valid;
                otherErrorMessage = string.IsNullOrEmpty(otherErrorMessage.Trim()) ? Resources.WF4StandardErrorMessageReplacementText : otherErrorMessage;
                OtherLoopValidationMessage = otherIsError
                                                 ? otherErrorMessage
                                                 : string.Empty;
            }
            else
            {
                OtherLoopValidationState = ValidationState.Valid;
                OtherLoopValidationMessage = string.Empty;
            }
        }

        /// <summary>
        /// Main contents must come first, because RefreshValidations inspects the edit content
        /// objects assigned there.
        /// </summary>
        private void RefreshLoopViewModels()
        {
            RefreshLoopMainContents();

            RefreshLoopSummaries();

            RefreshValidations();
        }

        /// <summary>
        /// Fills the header and short-summary text for both loops from their step settings. It uses
        /// the same mapping as RefreshLoopMainContents: Column puts the column steps in the
        /// read-order slots, and any other value puts the wavelength steps there.
        /// </summary>
        private void RefreshLoopSummaries()
        {
            if (_maxlineSettingsPaneViewModel.Settings.MoreSettings.ReadOrder == ReadOrder.Column)
            {
                ReadOrderLoopStartDisplayName = GetStepHeaderText(_columnLoopStart);
                ReadOrderLoopSummaryContent = GetStepSettingsSummary(_columnLoopStart);
                ReadOrderLoopEndDisplayName = GetStepHeaderText(_columnLoopEnd);

                OtherLoopStartDisplayName = GetStepHeaderText(_wavelengthLoopStart);
                OtherLoopSummaryContent = GetStepSettingsSummary(_wavelengthLoopStart);
                OtherLoopEndDisplayName = GetStepHeaderText(_wavelengthLoopEnd);
            }
            else
            {
                ReadOrderLoopStartDisplayName = GetStepHeaderText(_wavelengthLoopStart);
                ReadOrderLoopSummaryContent = GetStepSettingsSummary(_wavelengthLoopStart);
                ReadOrderLoopEndDisplayName = GetStepHeaderText(_wavelengthLoopEnd);

                OtherLoopStartDisplayName = GetStepHeaderText(_columnLoopStart);
                OtherLoopSummaryContent = GetStepSettingsSummary(_columnLoopStart);
                OtherLoopEndDisplayName = GetStepHeaderText(_columnLoopEnd);

            }
        }

        /// <summary>
        /// Rebuilds the edit controls, icons, child designers and tooltips for both loop slots from
        /// the current ReadOrder. It also sets the switch label to the order the user could switch
        /// to, so Column order shows "Wavelength Priority".
        /// </summary>
        private void RefreshLoopMainContents()
        {
            // The switch shows only when MoreSettings.IsReadOrderDisplayed is true; otherwise it
            // is collapsed.
            IsReadOrderSwitchVisible = _maxlineSettingsPaneViewModel.Settings.MoreSettings.IsReadOrderDisplayed
                ? Visibility.Visible
                : Visibility.Collapsed;

            if (_maxlineSettingsPaneViewModel.Settings.MoreSettings.ReadOrder == ReadOrder.Column)
            {
                ReadOrderLoopEditContent = GetStepSettingsControl(_columnLoopStart);
                ReadOrderLoopStartIcon = CreateIconDrawingBrush(_columnLoopStart.ButtonElement.Icon);
                ReadOrderLoopEndIcon = CreateIconDrawingBrush(_columnLoopEnd.ButtonElement.Icon);
                // Each refresh creates new designer instances, each subscribed to
                // ValidationStateChanged, and replaces the whole collection.
                ReadOrderLoopProperties = CreateMaxlineActivityProperties(_columnLoopStart.ChildSteps,
                                                                          _maxlineSettingsPaneViewModel);
                ReadOrderLoopStartTooltip = Properties.Resources.ColumnOrderStartLoop_Tooltip;

                // In either slot, the wavelength start step gets its dedicated edit control, which
                // also receives this view model.
                OtherLoopEditContent = GetWavelengthStepSettingsControl(_wavelengthLoopStart);
                OtherLoopStartIcon = CreateIconDrawingBrush(_wavelengthLoopStart.ButtonElement.Icon);
                OtherLoopEndIcon = CreateIconDrawingBrush(_wavelengthLoopEnd.ButtonElement.Icon);
                OtherLoopProperties = CreateMaxlineActivityProperties(_wavelengthLoopStart.ChildSteps,
                                                                      _maxlineSettingsPaneViewModel);
                OtherLoopStartTooltip = Properties.Resources.WavelengthOrderStartLoop_Tooltip;

                SwitchToReadOrder = "Wavelength Priority";
                _isWavelengthReadOrder = false;
            }
            else
            {
                ReadOrderLoopEditContent = GetWavelengthStepSettingsControl(_wavelengthLoopStart);
                ReadOrderLoopStartIcon = CreateIconDrawingBrush(_wavelengthLoopStart.ButtonElement.Icon);
                ReadOrderLoopEndIcon = CreateIconDrawingBrush(_wavelengthLoopEnd.ButtonElement.Icon);
                ReadOrderLoopProperties = CreateMaxlineActivityProperties(_wavelengthLoopStart.ChildSteps,
                                                                          _maxlineSettingsPaneViewModel);
                ReadOrderLoopStartTooltip = Properties.Resources.WavelengthOrderStartLoop_Tooltip;

                OtherLoopEditContent = GetStepSettingsControl(_columnLoopStart);
                OtherLoopStartIcon = CreateIconDrawingBrush(_columnLoopStart.ButtonElement.Icon);
                OtherLoopEndIcon = CreateIconDrawingBrush(_columnLoopEnd.ButtonElement.Icon);
                OtherLoopProperties = CreateMaxlineActivityProperties(_columnLoopStart.ChildSteps,
                                                                      _maxlineSettingsPaneViewModel);
                OtherLoopStartTooltip = Properties.Resources.ColumnOrderStartLoop_Tooltip;

                SwitchToReadOrder = "Column Priority";
                _isWavelengthReadOrder = true;
            }
        }

        /// <summary>
        /// Returns null when the step has no settings or the settings have no summary.
        /// </summary>
        private string GetStepHeaderText(AcquisitionPlanLib.IAcquisitionPlanStep step)
        {
            var summary = step.GetSettings()?.Summary;
            return summary?.Header;
        }

        /// <summary>
        /// Has the same null behaviour as GetStepHeaderText, but returns the summary's short form.
        /// </summary>
        private string GetStepSettingsSummary(AcquisitionPlanLib.IAcquisitionPlanStep step)
        {
            var summary = step.GetSettings()?.Summary;
            return summary?.ShortSummary();
        }

        /// <summary>
        /// The control returned by GetSettingsControl serves only as a null test. When it exists, a
        /// wrapper built from the settings object and the pane view model is returned instead;
        /// otherwise the result is null.
        /// </summary>
        private Control GetStepSettingsControl(AcquisitionPlanLib.IAcquisitionPlanStep step)
        {
            var stepSettings = step.GetSettings();
            var control =
                stepSettings.GetSettingsControl();
            return control == null
                       ? null
                       : new MaxlineSettingsControlWrapper(stepSettings, _maxlineSettingsPaneViewModel);
        }

        /// <summary>
        /// Uses the same null test as GetStepSettingsControl but wraps the settings in the
        /// wavelength loop edit control, which is also handed this view model.
        /// </summary>
        private Control GetWavelengthStepSettingsControl(AcquisitionPlanLib.IAcquisitionPlanStep step)
        {
            var stepSettings = step.GetSettings();
            var control =
                stepSettings.GetSettingsControl();
            return control == null
                       ? null
                       : new MaxlineWavelengthLoopEditControl(this, stepSettings, _maxlineSettingsPaneViewModel);
        }

        /// <summary>
        /// Draws the image at its own size, so a 16 by 16 source gives the rectangle 0,0,16,16.
        /// </summary>
        private static DrawingBrush CreateIconDrawingBrush(ImageSource imageSource)
        {
            return new DrawingBrush(new ImageDrawing(imageSource, new Rect(0, 0, imageSource.Width, imageSource.Height)));
        }

        /// <summary>
        /// Null steps give an empty collection, and steps without settings are skipped. Each
        /// remaining step gets a designer whose validation changes rerun the loop-wide rollup.
        /// </summary>
        private Collection<FrameworkElement> CreateMaxlineActivityProperties(
            IEnumerable<AcquisitionPlanLib.IAcquisitionPlanStep> acquisitionPlanSteps,
            IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            if (acquisitionPlanSteps == null)
            {
                return new Collection<FrameworkElement>();
            }

            return new Collection<FrameworkElement>(acquisitionPlanSteps
                                                       .Where(step => step.GetSettings() != null)
                                                       .Select(
                                                               step =>
                                                                 {
                                                                     var designer =
                                                                         new MaxlinePropertyDesigner(step,
                                                                                                       maxlineSettingsPaneViewModel);
                                                                     designer.ValidationStateChanged +=
                                                                         MaxlinePropertyDesigner_ValidationStateChanged;
                                                                     return designer;
                                                                 })
                                                       .ToList<FrameworkElement>());
        }

        /// <summary>
        /// A change in any child designer's validation recomputes the aggregate for both loops.
        /// </summary>
        private void MaxlinePropertyDesigner_ValidationStateChanged(object sender, ValidationState e)
        {
            UpdateAllLoopValidationState();
        }

        /// <summary>
        /// The aggregate is Error if any child designer in either loop is not Valid or reports a
        /// user-control error, or if either loop's own state is not Valid. For example, both loops
        /// Valid with one designer at Warning gives Error. Any stops at the first failing designer,
        /// and the error message is discarded.
        /// </summary>
        private void UpdateAllLoopValidationState()
        {
            string errorMessage;
            var anyChildActivityIsError = ReadOrderLoopProperties.Concat(OtherLoopProperties)
                                                                  .OfType<MaxlinePropertyDesigner>().Any(
                                                                                                         property =>
                                                                                                         property
                                                                                                              .ValidationState
                                                                                                          !=
                                                                                                         ValidationState
                                                                                                            .Valid
                                                                                                          ||
                                                                                                         property
                                                                                                             .IsUserControlInErrorState(
                                                                                                                                out
                                                                                                                                        errorMessage));

            LoopNodesChildValidationState = anyChildActivityIsError || ReadOrderLoopValidationState != ValidationState.Valid || OtherLoopValidationState != ValidationState.Valid
                                                ?
                                                    ValidationState.Error
                                                : ValidationState.Valid;
        }

        #region Properties
        public string SwitchToReadOrder
        {
            get { return _switchToReadOrder; }
            set
            {
                _switchToReadOrder = value;
                OnPropertyChanged(nameof(SwitchToReadOrder));
            }
        }

        /// <summary>
        /// Changing this writes the new order into the pane settings through a
        /// MoreSettingsViewModel and then rebuilds every loop view. Assigning the current value
        /// does nothing.
        /// </summary>
        public bool IsWavelengthReadOrder
        {
            get { return _isWavelengthReadOrder; }
            set
            {
                if (_isWavelengthReadOrder == value)
                {
                    return;
                }
                _isWavelengthReadOrder = value;
                var viewModel = new MoreSettingsViewModel(_maxlineSettingsPaneViewModel);
                // IsWavelengthReadOrder already returns the new value here, because the field was
                // assigned just above.
                viewModel.ReadOrderSelectedItem = IsWavelengthReadOrder
                    ? ReadOrder.Wavelength
                    : ReadOrder.Column;
                RefreshLoopViewModels();
                OnPropertyChanged(nameof(IsWavelengthReadOrder));
            }
        }

        public Visibility IsReadOrderSwitchVisible
        {
            get { return _isReadOrderSwitchVisible; }
            set
            {
                _isReadOrderSwitchVisible = value;
                OnPropertyChanged(nameof(IsReadOrderSwitchVisible));
            }
        }


        /// <summary>
        /// Recomputed by UpdateAllLoopValidationState, and returned unchanged by
        /// ValidateChildActivities.
        /// </summary>
        public ValidationState LoopNodesChildValidationState
        {
            get { return _loopNodesChildValidationState; }
            set
            {
                _loopNodesChildValidationState = value;
                OnPropertyChanged(nameof(LoopNodesChildValidationState));
            }
        }

        public bool ReadOrderLoopSelected
        {
            get { return _readOrderLoopSelected; }
            set
            {
                _readOrderLoopSelected = value;
                OnPropertyChanged(nameof(ReadOrderLoopSelected));
            }
        }

        public bool OtherLoopSelected
        {
            get { return _otherLoopSelected; }
            set
            {
                _otherLoopSelected = value;
                OnPropertyChanged(nameof(OtherLoopSelected));
            }
        }

        public DrawingBrush ReadOrderLoopStartIcon
        {
            get { return _readOrderLoopStartIcon; }
            private set
            {
                _readOrderLoopStartIcon = value;
                OnPropertyChanged(nameof(ReadOrderLoopStartIcon));
            }
        }

        public DrawingBrush ReadOrderLoopEndIcon
        {
            get { return _readOrderLoopEndIcon; }
            set
            {
                _readOrderLoopEndIcon = value;
                OnPropertyChanged(nameof(ReadOrderLoopEndIcon));
            }
        }

        public string ReadOrderLoopStartDisplayName
        {
            get { return _readOrderLoopStartDisplayName; }
            private set
            {
                _readOrderLoopStartDisplayName = value;
                OnPropertyChanged(nameof(ReadOrderLoopStartDisplayName));
            }
        }

        /// <summary>
        /// Holds the read-order loop's edit control, or null when the step has no settings control.
        /// RefreshValidations checks whether it is an ISettingsUserControl.
        /// </summary>
        public object ReadOrderLoopEditContent
        {
            get { return _readOrderLoopEditContent; }
            set
            {
                _readOrderLoopEditContent = value;
                OnPropertyChanged(nameof(ReadOrderLoopEditContent));
            }
        }

        private string _otherLoopEndDisplayName;

        public string OtherLoopEndDisplayName
        {
            get { return _otherLoopEndDisplayName; }
            set
            {
                _otherLoopEndDisplayName = value;
                OnPropertyChanged(nameof(OtherLoopEndDisplayName));
            }
        }

        private string _readOrderLoopEndDisplayName;

        public string ReadOrderLoopEndDisplayName
        {
            get { return _readOrderLoopEndDisplayName; }
            set
            {
                _readOrderLoopEndDisplayName = value;
                OnPropertyChanged(nameof(ReadOrderLoopEndDisplayName));
            }
        }

        public Collection<FrameworkElement> ReadOrderLoopProperties
        {
            get { return _readOrderLoopProperties; }
            private set
            {
                _readOrderLoopProperties = value;
                OnPropertyChanged(nameof(ReadOrderLoopProperties));
            }
        }

        public string ReadOrderLoopSummaryContent
        {
            get { return _readOrderLoopSummaryContent; }
            set
            {
                _readOrderLoopSummaryContent = value;
                OnPropertyChanged(nameof(ReadOrderLoopSummaryContent));
            }
        }

        /// <summary>
        /// The aggregate is recomputed before this property's notification, so
        /// LoopNodesChildValidationState has already been updated when listeners hear of this
        /// change.
        /// </summary>
        public ValidationState ReadOrderLoopValidationState
        {
            get { return _readOrderLoopValidationState; }
            set
            {
                _readOrderLoopValidationState = value;
                UpdateAllLoopValidationState();
                OnPropertyChanged(nameof(ReadOrderLoopValidationState));
            }
        }

        public string ReadOrderLoopValidationMessage
        {
            get { return _readOrderLoopValidationMessage; }
            set
            {
                _readOrderLoopValidationMessage = value;
                OnPropertyChanged(nameof(ReadOrderLoopValidationMessage));
            }
        }

        public DrawingBrush OtherLoopStartIcon
        {
            get { return _otherLoopStartIcon; }
            private set
            {
                _otherLoopStartIcon = value;
                OnPropertyChanged(nameof(OtherLoopStartIcon));
            }
        }

        public DrawingBrush OtherLoopEndIcon
        {
            get { return _otherLoopEndIcon; }
            set
            {
                _otherLoopEndIcon = value;
                OnPropertyChanged(nameof(OtherLoopEndIcon));
            }
        }

        public string OtherLoopStartDisplayName
        {
            get { return _otherLoopStartDisplayName; }
            private set
            {
                _otherLoopStartDisplayName = value;
                OnPropertyChanged(nameof(OtherLoopStartDisplayName));
            }
        }

        public object OtherLoopEditContent
        {
            get { return _otherLoopEditContent; }
            set
            {
                _otherLoopEditContent = value;
                OnPropertyChanged(nameof(OtherLoopEditContent));
            }
        }

        public Collection<FrameworkElement> OtherLoopProperties
        {
            get { return _otherLoopProperties; }
            private set
            {
                _otherLoopProperties = value;
                OnPropertyChanged(nameof(OtherLoopProperties));
            }
        }

        public string OtherLoopSummaryContent
        {
            get { return _otherLoopSummaryContent; }
            set
            {
                _otherLoopSummaryContent = value;
                OnPropertyChanged(nameof(OtherLoopSummaryContent));
            }
        }

        /// <summary>
        /// Like ReadOrderLoopValidationState, this recomputes the aggregate before raising its own
        /// notification.
        /// </summary>
        public ValidationState OtherLoopValidationState
        {
            get { return _otherLoopValidationState; }
            set
            {
                _otherLoopValidationState = value;
                UpdateAllLoopValidationState();
                OnPropertyChanged(nameof(OtherLoopValidationState));
            }
        }

        public string OtherLoopValidationMessage
        {
            get { return _otherLoopValidationMessage; }
            set
            {
                _otherLoopValidationMessage = value;
                OnPropertyChanged(nameof(OtherLoopValidationMessage));
            }
        }

        public string OtherLoopStartTooltip
        {
            get { return _otherLoopStartTooltip; }
            set
            {
                _otherLoopStartTooltip = value;
                OnPropertyChanged(nameof(OtherLoopStartTooltip));
            }
        }

        public string OtherLoopEndTooltip
        {
            get { return _otherLoopEndTooltip; }
            set
            {
                _otherLoopEndTooltip = value;
                OnPropertyChanged(nameof(OtherLoopEndTooltip));
            }
        }

        public string ReadOrderLoopStartTooltip
        {
            get { return _readOrderLoopStartTooltip; }
            set
            {
                _readOrderLoopStartTooltip = value;
                OnPropertyChanged(nameof(ReadOrderLoopStartTooltip));
            }
        }

        public string ReadOrderLoopEndTooltip
        {
            get { return _readOrderLoopEndTooltip; }
            set
            {
                _readOrderLoopEndTooltip = value;
                OnPropertyChanged(nameof(ReadOrderLoopEndTooltip));
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Readonly and set in the parameterless constructor, so every subscribe and unsubscribe on
        /// the pane goes through this one instance.
        /// </summary>
        private readonly WeakEventReference<PropertyChangedEventArgs>
            _maxlineSettingsPaneViewModelOnPropertyChanged;

        private string _otherLoopEndTooltip;
        private string _readOrderLoopEndTooltip;
        private string _otherLoopStartTooltip;
        private string _readOrderLoopStartTooltip;
        #endregion

        /// <summary>
        /// Returns the last computed aggregate without recomputing it.
        /// </summary>
        public ValidationState ValidateChildActivities()
        {
            return LoopNodesChildValidationState;
        }
    }
}
