using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Pellalin.Analysis.Logic;
using GALRARIX.CommonComponents.ErrorHandling;
using BelleRo.Controls.Charts;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace Pellalin.NX.ViewModels
{
	/// <summary>
	/// View model for the measurement selection step. 
	/// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasurementSelectionStepViewModel : ParameterSuite, IAnalysisStepViewModel, INotifyPropertyChanged
    {

        #region Ctor and Private Members

        /// <summary>
        /// Creates an instance of MeasurementSelectionStepViewModel.
        /// </summary>
        /// <param name="step"> The wrapped measurement selection step. </param>
        /// <param name="progressDialogCallback"> The callback object to control progress dialog. </param>
        /// <exception cref="System.ArgumentNullException"> step or progressDialogCallback is null.</exception>
        public MeasurementSelectionStepViewModel(MeasurementSelectionStep step, IProgressDialog progressDialogCallback)
            : base(_ClassId)
        {
            // Both arguments are required because every command and refresh uses them; no null
            // checks are made for them later.
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            if (progressDialogCallback == null)
            {
                throw new ArgumentNullException("progressDialogCallback");
            }

            _step = step;
            _progressDialogCallback = progressDialogCallback;

            // Analysis data starts as unavailable until ViewIsActivating or a finished measurement
            // updates it.
            this.IsAnalysisDataAvailable = ValueParameter<bool>.Create(
                this,
                _IsAnalysisPerformedId,
                string.Empty,
                string.Empty,
                false);

            this.StepName = ValueParameter<string>.Create(
                this,
                _NameId,
                _step.Name.DisplayName,
                _step.Name.Description,
                string.Empty);
            // The step name is display only and cannot be edited by the user.
            this.StepName.SetIsModifiable(false);

            this.IsSelectionEnabled = ValueParameter<bool>.Create(
                this,
                _IsSelectionEnabledId,
                UserStrings.MeasurementSelection_SelectMeasurements_DisplayName,
                UserStrings.MeasurementSelection_SelectMeasurements_Description,
                false);

            this.AddAll = CommandParameter.Create(
                this,
                _AddAllId,
                UserStrings.MeasurementSelection_AddAll_DisplayName,
                UserStrings.MeasurementSelection_AddAll_Description,
                _OnSelectAll);

            this.RemoveAll = CommandParameter.Create(
                this,
                _RemoveAllId,
                UserStrings.MeasurementSelection_RemoveAll_DisplayName,
                UserStrings.MeasurementSelection_RemoveAll_Description,
                _OnRemoveAll);

            this.Measure = CommandParameter.Create(
                this,
                _MeasureId,
                UserStrings.MeasurementSelection_Measure_DisplayName,
                UserStrings.MeasurementSelection_Measure_Description,
                _OnMeasure);

            // The list is built from the step's measurements at construction and replaced with a
            // new collection each time the view activates, so bindings must follow the property
            // rather than keep the old collection.
            this.AvailableSummaryMeasurements =
                SummaryMeasurementDataViewModel.BuildCollection(
                                                _step.AvailableSummaryMeasurements);
        }

        #endregion Ctor and Private Members

        #region Public Methods
        /// <summary>
        /// Fires whenever active view is changed to a different step view model
        /// </summary>
        /// <param name="viewModel">Step view model that view is moving out of</param>
        public void ViewIsActivating(IAnalysisStepViewModel viewModel)
        {
            // Only the step becoming active refreshes itself; activation of other steps is
            // ignored. The collection is rebuilt before the tables are applied so the list
            // reflects the step's current measurements.
            if (viewModel == this)
            {
                // Update analysis completion status and summary measurement list 
                _UpdateIsAnalysisPerformedStatus();
                this.AvailableSummaryMeasurements =
                    SummaryMeasurementDataViewModel.BuildCollection(
                                                    _step.AvailableSummaryMeasurements);
                RaisePropertyChangedEvent("AvailableSummaryMeasurements");
                _UpdateMeasurementList();
            }
        }
        /// <summary>
        /// Fires whenever active view is changed to a different step view model
        /// </summary>
        /// <param name="viewModel">step view model that view is moving to</param>
        public void ViewIsDeactivating(IAnalysisStepViewModel viewModel)
        {

        }


        private void _UpdateMeasurementList()
        {
            DataTable positiveTable = _step.GetSummaryDataTable(_positiveDataset);
            DataTable negativeTable = _step.GetSummaryDataTable(_negativeDataset);
            // The list is only updated when summary tables exist for both controls, since the
            // comparison needs positive and negative values; otherwise the freshly built list is
            // left as is.
            if (negativeTable != null && positiveTable != null)
            {
                SummaryMeasurementDataViewModel.UpdateMeasurementsList(
                   this.AvailableSummaryMeasurements,
                   positiveTable,
                   negativeTable);
            }
        }

        /// <summary>
        /// Tells the view model that it is no longer apparent in view model stack.
        /// </summary>
        public void Close()
        {
            this.IsClosed = true;
        }

        /// <summary>
        /// Updates dataset references if they are changed in the parent setup wizard.
        /// </summary>
        /// <param name="positiveDataset">New positive dataset</param>
        /// <param name="negativeDataset">New negative dataset</param>
        public void SetWells(WellDataset positiveDataset, WellDataset negativeDataset)
        {
            // A closed step ignores dataset changes from the wizard, so its datasets stay as they
            // were when it closed.
            if (this.IsClosed)
            {
                return;
            }
            _positiveDataset = positiveDataset;
            _negativeDataset = negativeDataset;
        }


        private void _UpdateIsAnalysisPerformedStatus()
        {
           // Without both control datasets nothing can be measured or shown, so the command is
           // disabled and the data marked unavailable before any dataset is touched.
           if (_positiveDataset == null ||
                _negativeDataset == null)
            {
                this.IsAnalysisDataAvailable.SetValue(false);
                this.Measure.SetIsModifiable(false);
                return;
            }
            
            bool isMeasureReady =
                _step.SegmentationConfiguration.IsConfigurationValid;

            DatasetMeasurementManager positiveMeasurementManager =
                _positiveDataset.MeasurementManager as DatasetMeasurementManager;
            DatasetMeasurementManager negativeMeasurementManager =
                _negativeDataset.MeasurementManager as DatasetMeasurementManager;
            // Both managers must be DatasetMeasurementManager instances and both must hold non
            // plane info measurement sets; if either dataset lacks them the data is treated as
            // unavailable.
            bool isAnalysisDataAvailable =
                (positiveMeasurementManager != null) &&
                positiveMeasurementManager.
                AreNonPlaneInfoMeasurementSetsAvailable &&
                (negativeMeasurementManager != null) &&
                negativeMeasurementManager.
                AreNonPlaneInfoMeasurementSetsAvailable;

            // Existing measurement sets on both datasets mean measuring would repeat finished
            // work, so the Measure command is disabled even when the segmentation configuration is
            // valid.
            if (isAnalysisDataAvailable)
            {
                // No need to measure as analysis has been previously performed
                isMeasureReady = false;
            }
            this.IsAnalysisDataAvailable.SetValue(isAnalysisDataAvailable);
            this.Measure.SetIsModifiable(isMeasureReady);
        }

        /// <summary>
        /// Creates new view model with min and max image for displaying well zoom view.
        /// </summary>
        /// <returns>Create WellZoomFacadeViewModel</returns>
        public WellZoomFacadeViewModel CreateWellZoomFacadeViewModel()
        {
            // Returns null when either control dataset is missing; callers must handle that.
            if (_positiveDataset == null || _negativeDataset == null)
            {
                return null;
            }

            string configString = _step.GetConfigurationString;
            // The order of datasets must match the order of captions: the positive dataset is
            // shown with the max image caption and the negative with the min image caption.
            WellDataset[] datasets = new WellDataset[] 
            { 
                _positiveDataset, 
                _negativeDataset 
            };

            string[] captions = 
            {
                UserStrings.MeasurementSelection_MaxImage_Caption,
                UserStrings.MeasurementSelection_MinImage_Caption
            };

            return WellZoomFacadeViewModel.CreateWellZoomFacadeViewModel(
                                            configString,
                                           datasets,
                                           captions);
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// Exposes status for automation tests by 
        /// enabling or disabling group box controls in MeasurementSelectionStepView. 
        /// </summary>		
        public ValueParameter<bool> IsAnalysisDataAvailable { get; private set; }

        /// <summary>
        /// Read only parameter for the name of this analysis step. 
        /// This name will be displayed along with user selected step file name 
        /// in left navigation panel in setup wizard view.
        /// </summary>		
        public ValueParameter<string> StepName { get; private set; }

        /// <summary>
        /// IsSelectionEnabled parameter to control selecting summary measurements.
        /// </summary>		
        public ValueParameter<bool> IsSelectionEnabled { get; private set; }

        /// <summary>
        /// Available list of summary measurements.
        /// </summary>		
        public ICollection<SummaryMeasurementDataViewModel>
                                                AvailableSummaryMeasurements { get; private set; }

        /// <summary>
        /// Command parameter for all button.
        /// </summary>		
        public CommandParameter AddAll { get; private set; }

        /// <summary>
        /// Command parameter for remove all button.
        /// </summary>		
        public CommandParameter RemoveAll { get; private set; }

        /// <summary>
        /// Command parameter for measure button.
        /// </summary>		
        public CommandParameter Measure { get; private set; }

        /// <summary>
        /// Gets whether the view model is closed or not.
        /// This flag can also be viewed as an indicator about 
        /// apparent state of the associating tab item in the setup wizard.
        /// </summary>
        public bool IsClosed { get; private set; }

        #endregion Properties

        #region Event handlers

        /// <summary>
        /// Performs segmentation and classification using the latest configuration settings.
        /// </summary>
        /// <param name="obj"> The command parameter.</param>
        private void _OnMeasure(object obj)
        {
            // The dialog is created through a queued dispatcher call rather than directly, so it
            // may appear after the background task has started. The cleanup closes it in a finally
            // block regardless of outcome.
            AppContext.BeginInvoke((System.Action)(
                () =>
                 {
                     _progressDialogCallback.CreateProgressDialog(
                         UserStrings.ProgressDialogTitle,
                         UserStrings.RunMeasureProgressDisplayMessage);
                 }));

            // The continuation is scheduled on the synchronization context captured here, which is
            // the UI thread because commands are invoked from the view, so the status and list
            // refresh in the cleanup run where parameter changes and collection updates are
            // allowed. The continuation runs whether the work faulted or not.
            Task.Factory.StartNew(_RunSegmentationAndClassification).ContinueWith(
                _CleanupProgressDialog,
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        [SuppressMessage(
            "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _RunSegmentationAndClassification()
        {
            // The step may have been closed between the click and the task starting; in that case
            // no work is run and the cleanup still refreshes and closes the dialog.
            if (this.IsClosed)
            {
                return;
            }

            // Segmentation must run before classification on the same pair of datasets. The
            // datasets are read when the task runs, so a SetWells call after the click but before
            // this line changes which wells are processed.
            _step.RunSegmentation(new WellDataset[] { _positiveDataset, _negativeDataset });
            _step.RunClassification(new WellDataset[] { _positiveDataset, _negativeDataset });
        }

        [SuppressMessage(
            "Microsoft.Design", 
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _CleanupProgressDialog(Task task)
        {
            // The finally guarantees the progress dialog is closed on every path, including when
            // reporting the error itself throws, so the user is never left behind a modal dialog.
            try
            {
                // A faulted task wraps the original failure in an AggregateException; only the
                // first inner exception is reported, with code 3001 for a failure during
                // segmentation or classification.
                if (task.IsFaulted)
                {
                    AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(
                        new PellalinComponentError(
                            "MiniMax Measurement Selection",
                            task.Exception.InnerException,
                            3001));
                }
                else
                {
                    // Failures while refreshing status and the measurement list after a successful
                    // run are reported separately with code 3002, so the two kinds of failure can
                    // be told apart.
                    try
                    {
                        _UpdateIsAnalysisPerformedStatus();
                        _UpdateMeasurementList();
                    }
                    catch (Exception ex)
                    {
                        AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(
                                                    new PellalinComponentError(
                                                        "MiniMax Measurement Selection",
                                                        ex,
                                                        3002));
                    }
                }
            }
            finally
            {
                _progressDialogCallback.CloseProgressDialog();
            }
        }

        /// <summary>
        /// Deselects all available summary measurements
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void _OnRemoveAll(object obj)
        {
            // Only the measurements in the current collection are cleared; measurements added by a
            // later rebuild are not affected.
            foreach (SummaryMeasurementDataViewModel summaryMeasurement in this.AvailableSummaryMeasurements)
            {
                summaryMeasurement.Info.IsSelected.SetValue(false);
            }
        }


        /// <summary>
        /// Selects all of the available summary measurements.
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void _OnSelectAll(object obj)
        {
            foreach (SummaryMeasurementDataViewModel summaryMeasurement in this.AvailableSummaryMeasurements)
            {
                summaryMeasurement.Info.IsSelected.SetValue(true);
            }
        }


        #endregion Event handlers

        #region Private Fields

        /// <summary>
        /// The local class id as a name of the parameter suite.
        /// </summary>
        private const string _ClassId = "MeasurementSelectionStepViewModelId";

        /// <summary>
        /// The identifier string for name. This should be unique within this parameter suite.
        /// </summary>
        private const string _NameId = "MeasurementSelectionStepNameId";

        /// <summary>
        /// The identifier string IsSelectionEnabled. 
        /// This should be unique within this parameter suite.
        /// </summary>
        private const string _IsSelectionEnabledId = "IsSelectionEnabledId";

        /// <summary>
        /// The identifier string for IsAnalysisPerformed. 
        /// This should be unique within this parameter suite.
        /// </summary>
        private const string _IsAnalysisPerformedId = "IsAnalysisPerformedId";

        /// <summary>
        /// The identifier string for AddAll. This should be unique within this parameter suite.
        /// </summary>
        private const string _AddAllId = "AddAllId";

        /// <summary>
        /// The identifier string for RemoveAll. This should be unique within this parameter suite.
        /// </summary>
        private const string _RemoveAllId = "RemoveAllId";

        /// <summary>
        /// The identifier string for Measure. This should be unique within this parameter suite.
        /// </summary>
        private const string _MeasureId = "MeasureId";

        private readonly MeasurementSelectionStep _step;

        private WellDataset _positiveDataset;
        private WellDataset _negativeDataset;

        private readonly IProgressDialog _progressDialogCallback;

        #endregion Private Fields
    }
}
