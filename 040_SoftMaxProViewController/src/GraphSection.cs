using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.AuditTrail;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.PlateMapModel;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.Logger;
using DocumentModelWrapper;
using GroupSection = SoftMaxPro.ViewController.GroupSection;
using SoftMaxPro.Constants;
using SoftMaxPro.Utilities;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController
{
    #region Class GraphSection

    /// <summary>
    /// The Graph section declaration.
    /// </summary>    
    public class GraphSection : BaseSection, IGraphSection, IExperimentsChildSection
    {
        #region Private Members

        /// <summary>
        /// The list of GraphPlotVM objects.
        /// </summary>
        private ObservableCollection<GraphPlotVM> mPlots = new ObservableCollection<GraphPlotVM>();

        /// <summary>
        /// The list of CurveFitComboItems.
        /// </summary>
        private List<CurveFitOptionComboItem> mCurveFitComboItems = new List<CurveFitOptionComboItem>();

        /// <summary>
        /// The list of the global fit curve parameters.
        /// </summary>
        private ObservableCollection<CurveFitParameter> mGlobalCurveFitParameters =
            new ObservableCollection<CurveFitParameter>();

        /// <summary>
        /// Graph settings for this graph section
        /// </summary>
        private GraphOptions mGraphOptions;

        /// <summary>
        /// A flag to indicate if the data range is to be reset to that of the latest data
        /// </summary>
        private bool mIsGraphOptionsDataRangeNeedsReset = true;

        /// <summary>
        /// This variable is used to maintain a list of plots from the original 
        /// graph section which could be of some use to retain its's association to the new graph
        /// section plots. This will come to use while editing a graph section
        /// </summary>
        private Dictionary<GraphPlotVM, GraphPlotVM> mPlotPairing;

        /// <summary>
        /// This is a flag to indicate the Expander control state on UI(Curve Fit Result),
        /// this should persist for the session only.
        /// </summary>
        private bool mIsCurveFitResultExpanded = true;

        /// <summary>
        /// Model's graph section.
        /// </summary>
        private readonly DocumentModelWrapper.GraphSection mModelGraphSection;

        /// <summary>
        /// View model of the plot control showing this graph.
        /// </summary>
        private GraphPlotControlVM mGraphPlotControlVM;

        private CurveFitOptionComboItem _selectedGlobalFit;
        private ICurveFitOptionFactory _fitOptionFactory;
        private readonly ISectionImageProvider mUiSnapshotProvider;
        private GraphClipboardCopyPasteService mCopyPasteService;

        private IEnumerable<IContextRelayCommand> mGraphCommands;

        /// <summary>
        /// Stores selected graph type.
        /// </summary>
        private GraphType mSelectedGraphType = GraphType.ScatterPlot;

        #endregion

        #region Constructors

        public GraphSection(IExperimentSection parentExperiment, DocumentModelWrapper.GraphSection modelGraphSection,
            IDocumentController documentController)
            : base(parentExperiment, documentController, parentExperiment.ParentDocument)
        {
            ParentExperimentSection = parentExperiment;
            mModelGraphSection = modelGraphSection;
            GraphTitle = modelGraphSection.Name;

            mGraphOptions = new GraphOptions();

            mGraphOptions.GraphTitleFontType.FontSize = 14;

            mGraphPlotControlVM = new GraphPlotControlVM(this);

            //if the DocumentController is invalid then DocumentController will be null.
            if (documentController != null && DocumentController.CommandController != null)
            {

                mSelectedGraphType = DocumentController.CommandController.SelectedGraphType;
                DocumentController.CommandController.OnSelectedGraphTypeChangedEventHandler +=
                    CommandController_OnSelectedGraphTypeChangedEventHandler;

                DocumentController.CommandController.MenuUpdated += OnMenuUpdated;
            }

            if (documentController != null)
            {
                mUiSnapshotProvider = documentController.User;
            }

            FitOptionFactory = parentExperiment.ParentDocument.CurveFitOptionFactory;

            mCalculateConfidenceBand = false;
            mCalculatePredictionBand = false;
        }

        /// <summary>
        /// Constructs a GraphSection copying original graphSection regardless of the fact that the original Graph 
        /// Section can be belonging to an different Experiment Section.
        /// </summary>
        /// <param name="parentExperiment"></param>
        /// <param name="modelGraphSection"></param>
        /// <param name="originalGraphSection"></param>
        public GraphSection(IExperimentSection parentExperiment, DocumentModelWrapper.GraphSection modelGraphSection,
            GraphSection originalGraphSection, IDocumentController documentController)
            : base(parentExperiment, documentController, parentExperiment.ParentDocument)
        {
            ParentExperimentSection = parentExperiment;
            mModelGraphSection = modelGraphSection;
            //This is the newly added code to update the appearance panel with the recent graph options.
            mGraphOptions = new GraphOptions();

            // This dereferences originalGraphSection before the null check below. A null original
            // therefore throws here, and so does the loop that follows.
            FitOptionFactory = originalGraphSection._fitOptionFactory;
            if (originalGraphSection != null)
            {
                //Set all the property values on the graph section
                CopyFrom(originalGraphSection);
            }

            //This is we need to ensure that the YAxis sources are reset from the Edit option.
            for (int index = 0; index < mPlots.Count; index++)
            {
                GraphPlotVM currentPlotVM = mPlots[index];
                GraphPlotVM originalPlotVM =
                    originalGraphSection.Plots.ElementAt(index);
                SetDataSourcesFromCurrentExperiment(currentPlotVM, originalPlotVM);
            }

            mGraphPlotControlVM = new GraphPlotControlVM(this);

            //if the DocumentController is invalid then DocumentController will be null.
            if (documentController != null && DocumentController.CommandController != null)
            {
                mSelectedGraphType = DocumentController.CommandController.SelectedGraphType;
                DocumentController.CommandController.OnSelectedGraphTypeChangedEventHandler +=
                    CommandController_OnSelectedGraphTypeChangedEventHandler;

                DocumentController.CommandController.MenuUpdated += OnMenuUpdated;
            }

            if (documentController != null)
            {
                mUiSnapshotProvider = documentController.User;
            }
            mCalculateConfidenceBand = originalGraphSection.mCalculateConfidenceBand;
            mCalculatePredictionBand = originalGraphSection.mCalculatePredictionBand;

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Event handler for "Selected graph type" change event. User can select one of the graph line types 
        /// from the drop-down list or select another graph type (scatterplot), using icons on the ribbon.
        /// When user clicks on the ribbon option, the graph type setting of this section changes to the newly 
        /// selected graph type.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandController_OnSelectedGraphTypeChangedEventHandler(object sender, EventArgs e)
        {
            //only update the value when the specified Graph is the one that is focused
            if (DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection == this)
            {
                // The ribbon raises this event for every open graph. Only the single selected
                // section applies the change, and only when the type really differs.
                if (SelectedGraphType != DocumentController.CommandController.SelectedGraphType)
                {
                    bool axisValuesUpdated = false;

                    // store the old values for the display options.
                    var oldGraphOptions = new GraphOptions();
                    // The old options are captured first. Switching to Scatter forces X autoscale
                    // and a linear X axis, and the comparison below detects that reset so the user
                    // can be notified.
                    GraphOptions.CopyTo(oldGraphOptions);

                    this.SelectedGraphType = DocumentController.CommandController.SelectedGraphType;
                    // This is true only if the type setter changed X autoscale or the X scale. For
                    // example, going from Line with a log X axis to Scatter makes it true.
                    axisValuesUpdated = GraphOptions.AutoscaleXAxis != oldGraphOptions.AutoscaleXAxis
                                        || GraphOptions.XAxisScaleProperty != oldGraphOptions.XAxisScaleProperty;
                    //Check if any display options are reset. If yes issue a notificaiton dialog
                    if (axisValuesUpdated)
                    {
                        IUser user = DocumentController.User;
                        user.NotifyOrConfirm(new NotificationParameters()
                        {
                            Caption = Resources.GraphSection_X_AxisResetNotificationDialog_CaptionText,
                            ConfirmationOptions = ConfirmationOption.Ok,
                            MessageText = Resources.GraphSection_X_AxisResetNotificationDialog_Message,

                        });
                    }

                    OnPropertyChanged("IsCurveFitSettingsVisible");
                    OnPropertyChanged("SelectedGraphType");
                }
            }
        }

        /// <summary>
        /// Resets the values from the document controller.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuUpdated(object sender, EventArgs e)
        {
            if (DocumentController != null && DocumentController.SelectedDocument != null
                && DocumentController.SelectedDocument.SelectedExperiment != null)
            {
                if (DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection == this)
                {
                    // This runs the other way: the menu is refreshed from the selected section's
                    // own graph type. Because the value is only written when it differs, each
                    // update does not write it again.
                    if (DocumentController.CommandController.SelectedGraphType != SelectedGraphType)
                    {
                        DocumentController.CommandController.SelectedGraphType = SelectedGraphType;
                    }
                }
            }
        }

        protected override void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            base.CommandController_OnUpdatePermissionChangedEventHandler(sender, e);
            OnPropertyChanged("IsEditGraphButtonEnabled");
            OnPropertyChanged("IsGraphAppearanceButtonEnabled");
            OnPropertyChanged("IsGraphSettingsButtonEnabled");
            OnPropertyChanged("IsCurveFitSettingsVisible");
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Graph section object from the model
        /// </summary>
        public override INamedObject NamedModelObject
        {
            get { return mModelGraphSection; }
        }

        /// <summary>
        /// Graph section name.
        /// </summary>
        public override string Name
        {
            get { return mModelGraphSection.Name; }
            set
            {
                mModelGraphSection.Name = value;
                RaiseSectionModifiedEvent(this, null);
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Link for graph image.
        /// </summary>
        public override string IconPath
        {
            get { return "/SoftMaxProApp;component/Resources/newgraph.png"; }
        }

        /// <summary>
        /// Used to display the Graph Section's name on the main screen.
        /// </summary>
        public string GraphTitle { get; set; }

        /// <summary>
        /// Returns the model Graph Section of type IReferable
        /// </summary>
        public IReferable ReferrableModelGraphSection
        {
            get { return mModelGraphSection; }
        }

        /// <summary>
        /// Document of the parent experiment section.
        /// </summary>
        public override IDocument ParentDocument
        {
            get
            {
                var experimentSection = Parent as ExperimentSection;
                return experimentSection != null ? experimentSection.ParentDocument : null;
            }
        }

        public override bool IsSelectedSectionLocked
        {
            get { return base.IsSelectedSectionLocked; }

            set
            {
                base.IsSelectedSectionLocked = value;
                OnPropertyChanged("IsEditGraphButtonEnabled");
                OnPropertyChanged("IsGraphAppearanceButtonEnabled");
                OnPropertyChanged("IsGraphSettingsButtonEnabled");
                OnPropertyChanged("IsCurveFitSettingsVisible");
            }
        }

        /// <summary>
        /// View model of the plot control showing this graph.
        /// </summary>
        public GraphPlotControlVM GraphPlotControlVM
        {
            get { return mGraphPlotControlVM; }
        }

        /// <summary>
        /// The parameters of the global curve fit.
        /// </summary>
        public ObservableCollection<CurveFitParameter> GlobalCurveFitParameters
        {
            get { return mGlobalCurveFitParameters; }
        }

        #endregion //Public Properties



        #region Fit Curve Settings

        /// <summary>
        /// Returns collection of CurveFitOptionComboItem to bind in Combo.
        /// </summary>
        public IEnumerable<CurveFitOptionComboItem> CurveFits
        {
            get
            {
                return mCurveFitComboItems;
            }
        }

        /// <summary>
        /// Graph type of this section; it is applied to all the plots of the graph.
        /// </summary>
        public GraphType SelectedGraphType
        {
            get
            {
                return mSelectedGraphType;
            }

            set
            {
                // Setting the same type returns early, so there is no recalculation, no modified
                // event and no scatter axis reset.
                if (SelectedGraphType == value)
                    return;

                mSelectedGraphType = value;

                foreach (var plot in mPlots)
                {
                    if (plot.SelectedGraphType != value)
                    {
                        plot.SelectedGraphType = value;
                    }
                }

                mGraphOptions.SelectedGraphType = mSelectedGraphType;

                // Scatter graphs hide the curve fit settings (IsCurveFitSettingsVisible is true
                // only for Line) and force a linear autoscaled X axis.
                if (mSelectedGraphType == GraphType.ScatterPlot)
                {
                    GraphOptions.AutoscaleXAxis = true;
                    GraphOptions.XAxisScaleProperty = AxisScale.Linear;
                }
                else
                {
                    OnPropertyChanged("SelectedCurveFit");
                }

                CalculateAndRefreshGraphSection();
                RaiseSectionModifiedEvent(this, null);
                OnPropertyChanged("IsCurveFitSettingsVisible");
            }
        }

        /// <summary>
        /// Indicates if Confidence Band should be calculated for the Independent fit graph.
        /// </summary>
        private bool mCalculateConfidenceBand;
        public bool GetCalculateConfidenceBand()
        {
            return mCalculateConfidenceBand;
        }

        public void SetCalculateConfidenceBand(bool value)
        {
            mCalculateConfidenceBand = value;
        }

        /// <summary>
        /// Indicates if Prediction Band should be calculated for the Independent fit graph.
        /// </summary>
        private bool mCalculatePredictionBand;
        public bool GetCalculatePredictionBand()
        {
            return mCalculatePredictionBand;
        }

        public void SetCalculatePredictionBand(bool value)
        {
            mCalculatePredictionBand = value;
        }

        /// <summary>
        /// Marks global fit selection and also sets the FitModel on model graph section,
        /// and recreates fit parameters, if the new selection is different.
        /// </summary>
        /// <param name="model">FitModel</param>
        /// <returns>If new fit selection is set then returns true else false.</returns>
        public bool SetGlobalCurveFitSelection(FitModel model, string id = null)
        {
            CurveFitOptionComboItem option = _fitOptionFactory.GetOption(model, id);
            // The 'Multiple' entry only describes independent plots that differ. It is never a fit
            // that can be applied, so it is rejected here and in SetIndependentCurveFitSelection.
            if (option == null ||
                option.Equals(_fitOptionFactory.GetMultipleCurveFitOption()))
                return false;

            bool optionSettled = false;

            // The model and parameters are rebuilt only when the selection changes. A return of
            // false therefore means either "unchanged" or "invalid".
            if (!Equals(_selectedGlobalFit, option))
            {
                _selectedGlobalFit = option;
                optionSettled = true;
                mModelGraphSection.SetFitModel(option.Option);
                UpdateCurveFitParameters();
            }

            return optionSettled;// true : Option set successfully.
        }

        /// <summary>
        /// Returns the curve fit option for the given fit model and custom fit id.
        /// </summary>
        /// <param name="fitModel">FitModel</param>
        /// <param name="fitID">Id : Formula name of custom fit.</param>
        /// <returns>The matching curve fit option.</returns>
        public CurveFitOptionComboItem GetCurveFitOptionComboItem(FitModel fitModel, string fitID)
        {
            return _fitOptionFactory.GetOption(fitModel, fitID);
        }

        /// <summary>
        /// Marks independent curve fit selection and also sets the FitModel, Id on all the graph plots.
        /// </summary>
        /// <param name="model">FitModel</param>
        /// <param name="id">Id : Formula name of custom fit.</param>
        /// <returns>true : Option set successfully else false.</returns>
        public bool SetIndependentCurveFitSelection(FitModel model, string id = null)
        {
            CurveFitOptionComboItem option = GetCurveFitOptionComboItem(model, id);
            if (option == null ||
                option.Equals(_fitOptionFactory.GetMultipleCurveFitOption()))
                return false;



            bool optionSetInAnyPlot = false;

            foreach (GraphPlotVM plot in mPlots)
            {
                CurveFitOptionComboItem comboFit = GetCurveFitOptionComboItem(plot.FitModel, plot.CurveFitId);
                // Only plots whose fit differs are updated. The result is true if at least one
                // plot changed.
                if (!Equals(comboFit, option))
                {
                    plot.FitModel = option.Option;
                    plot.CurveFitId = option.Id;
                    plot.UpdateCurveFitParametersFromSettings();

                    optionSetInAnyPlot = true;
                }
            }

            if (optionSetInAnyPlot)
            {
                //  Resetting CurveFits collection to remove 'Multiple (Independent)' option
                mCurveFitComboItems.Remove(FitOptionFactory.GetMultipleCurveFitOption());
                OnPropertyChanged("IndependentPlotsGroupByCurveFit");// reload collection of IndependentPlotsGroupByCurveFit
            }

            return optionSetInAnyPlot;
        }

        public CurveFitOptionComboItem SelectedGlobalCurveFit
        {
            get
            {
                return _selectedGlobalFit ?? _fitOptionFactory.GetOption(ModelGraphSection.GetFitModel());
            }
        }

        /// <summary>
        /// To display currently selected curve fit option on fit controls and also to set a new selection.
        /// </summary>
        public CurveFitOptionComboItem SelectedCurveFit
        {
            get
            {

                if (IsDisposed)
                    return FitOptionFactory.GetOption(FitModel.NoFit);

                if (mModelGraphSection.GetPerformGlobalFit())
                {
                    return _selectedGlobalFit ?? _fitOptionFactory.GetOption(ModelGraphSection.GetFitModel());
                }

                return GetCurveFitModelForIndependent();
            }

            set
            {
                // The comparison with the current selection stops the combobox from re-raising the
                // same value and triggering a recalculation.
                if (value == null || value.Equals(SelectedCurveFit)) return;

                // Setting option from Combobox selection and UI triggers Graph update,
                // as it is on UI need not to calculate or update the UI.
                bool settledFit;
                if (ModelGraphSection.GetPerformGlobalFit())
                    settledFit = SetGlobalCurveFitSelection(value.Option, value.Id);
                else
                    settledFit = SetIndependentCurveFitSelection(value.Option, value.Id);

                if (settledFit)
                {
                    // The axis scales follow the new fit, for example a log X axis for Logistic.
                    // The reset must happen before recalculation so that the data range is
                    // refreshed in UpdateView.
                    ResetAxisSettings(); // reset axis as per the fit
                    CalculateAndRefreshGraphSection();
                    RaiseSectionModifiedEvent(this, null);

                    OnPropertyChanged("IsParametersAvailable");
                    OnPropertyChanged("SelectedCurveFit");
                    AuditLog.Audit(new GraphSectionCurveFitChangedAuditMessage(AuditObjectIdentifier, this, value.ToString()));
                }
            }
        }

        private CurveFitOptionComboItem GetCurveFitModelForIndependent()
        {
            if (mPlots.Count > 0)
            {
                // With two or more plots that differ, the getter rebuilds the combo items as a
                // side effect and reports the 'Multiple' option. With no plots, it reports None.
                if (mPlots.Count == 1 || IsAllPlotHasSameFitModel)
                    return GetCurveFitOptionComboItem(mPlots[0].FitModel, mPlots[0].CurveFitId);

                if (!IsGlobalFit)
                {
                    ResetCurveFitOptions();
                    return FitOptionFactory.GetMultipleCurveFitOption();
                }
            }

            return FitOptionFactory.GetOption(FitModel.NoFit);
        }

        /// <summary>
        /// Checks if all plots have same fit model and same custom fit(if fit model is custom) 
        /// </summary>
        public bool IsAllPlotHasSameFitModel
        {
            get
            {
                if (mPlots.Count > 1)
                {
                    for (int index = 1; index < mPlots.Count; ++index)
                    {
                        if (!GraphPlotVM.EqualFits(mPlots[index], mPlots[0])) return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the plots grouped by their curve fit.
        /// </summary>
        public ObservableCollection<IndependentCurveFitLegend> IndependentPlotsGroupByCurveFit
        {
            get
            {
                return GetIndependentPlotsGroupByCurveFit();
            }
        }

        private ObservableCollection<IndependentCurveFitLegend> GetIndependentPlotsGroupByCurveFit()
        {
            var independentGroups = new ObservableCollection<IndependentCurveFitLegend>();
            var fitPlotGroups = mPlots.GroupBy(plotVM => plotVM.PlotKey);

            foreach (var fitPlotGroup in fitPlotGroups)
            {
                var independentPlotLegend = new IndependentCurveFitLegend();
                independentPlotLegend.FitModelOfLegend = fitPlotGroup.Key.FitModel;
                independentPlotLegend.FitEquationLabel = String.Format(CultureInfo.CurrentCulture, Resources.CurveFit,
                    GetCurveFitOptionComboItem(fitPlotGroup.Key.FitModel, fitPlotGroup.Key.FitID).DisplayText);
                independentPlotLegend.Plots = GetPlots(fitPlotGroup);

                independentGroups.Add(independentPlotLegend);
            }

            return independentGroups;
        }

        private static ObservableCollection<GraphPlotVM> GetPlots(IGrouping<GraphPlotGroupByKey, GraphPlotVM> fitPlotGroup)
        {
            var plots = new ObservableCollection<GraphPlotVM>();

            foreach (var plot in fitPlotGroup)
            {
                plots.Add(plot);
            }

            return plots;
        }

        /// <summary>
        /// Resets the axis scales and autoscaling according to the current curve fit.
        /// </summary>
        private void ResetAxisSettings()
        {
            // if fit is logistic, probit etc then 
            // reset Axis Display on Edit Graph -> Y-Axis Linear = false, Log = true.
            GraphOptions.ShowXAxisMinorGridlines = false;
            GraphOptions.ShowYAxisMinorGridlines = false;

            bool isXLinear;
            bool isYLinear;
            if (IsGlobalFit)
            {
                GetAxisTypesForFitModel(out isXLinear, out isYLinear, SelectedCurveFit.Option);
            }
            else
            {
                // For this path fit model of each plot is visible on Plot Options section.
                // For Independent fit graphs the axis settings on Graph Options should depend 
                // upon the combined "Axis Scales" of all plot's fit model.
                // For e.g : if X - Axis for linear fit and None are the only options available
                // then X - Axis will be set as linear. 
                // Similarly any of the Y - Axis option(Linear, Log) will be available for None
                // but for Probit, logistic or any other custom log fit only Log will be available. 
                GetCombinedAxisTypeForPlots(out isXLinear, out isYLinear, mPlots);
            }

            if (isXLinear)
            {
                this.GraphOptions.XAxisScaleProperty = AxisScale.Linear;
            }
            else
            {
                this.GraphOptions.XAxisScaleProperty = AxisScale.Log;
                this.GraphOptions.ShowXAxisMinorGridlines = true;
            }

            if (isYLinear)
            {
                this.GraphOptions.YAxisScaleProperty = AxisScale.Linear;
            }
            else
            {
                this.GraphOptions.YAxisScaleProperty = AxisScale.Log;
                this.GraphOptions.ShowYAxisMinorGridlines = true;
            }

            GraphOptions.AutoscaleXAxis = true;
            GraphOptions.AutoscaleYAxis = true;

            // This makes the next UpdateView reset the displayed data range from the current data.
            mIsGraphOptionsDataRangeNeedsReset = true;
        }

        private static void GetCombinedAxisTypeForPlots(out bool combinedIsXLinear, out bool combinedIsYLinear, IEnumerable<GraphPlotVM> plots)
        {
            // With no plots, both axes default to linear.
            if (plots.Count() == 0)
            {
                combinedIsXLinear = true;
                combinedIsYLinear = true;
            }
            else
            {
                // here at least one plot must have linear fit model,so only one of the axis, either X or Y
                // can be linear for the fit models available in DM.
                // But in future if DM enables new fit model which needs both axis to be linear 
                // then below loop will bring entire code to fault.
                combinedIsXLinear = false;
                combinedIsYLinear = false;

                foreach (GraphPlotVM plot in plots)
                {
                    bool isXLinear;
                    bool isYLinear;

                    GetAxisTypesForFitModel(out isXLinear, out isYLinear, plot.FitModel);

                    if (isXLinear)
                        combinedIsXLinear = true;// axis settings derived from linear fit is present for current plot
                    if (isYLinear)
                        combinedIsYLinear = true;// axis settings derived from linear fit is present for current plot
                }
            }
        }

        /// <summary>
        /// Unknown fit models fall to the default and are treated as linear on both axes.
        /// </summary>
        private static void GetAxisTypesForFitModel(out bool isXLinear, out bool isYLinear, FitModel fitModel)
        {
            switch (fitModel)
            {
                case FitModel.NoFit:
                case FitModel.Linear:
                case FitModel.Polynomial:
                case FitModel.CubicSpline:
                case FitModel.Weighted:
                case FitModel.FormulaFunction:
                    isXLinear = true;
                    isYLinear = true;
                    break;
                case FitModel.Log10:
                case FitModel.Log:
                case FitModel.Logistic:
                case FitModel.Probit:
                case FitModel.LogLogit:
                case FitModel.Rodbard:
                case FitModel.Gaussian:
                case FitModel.Weibull:
                    isXLinear = false;
                    isYLinear = true;
                    break;
                case FitModel.LogLog:
                    isXLinear = false;
                    isYLinear = false;
                    break;
                default:
                    isXLinear = true;
                    isYLinear = true;
                    break;
            }
        }

        #endregion //Fit Curve Settings


        #region Private Methods 

        /// <summary>
        /// Independent ModelGraphSection shares the ModelFormulaPlot as FitFormulaPlot,
        /// so use method with caution else it introduces conflict in model(rather it replaces) for same formula between Plot and it's ModelGraphSection.
        /// </summary>
        private void UpdateCurveFitParameters()
        {
            if (IsDisposed)
                return;

            mGlobalCurveFitParameters.Clear();

            uint numberOfParameters = mModelGraphSection.GetNumberOfParameters();

            for (uint index = 0; index < numberOfParameters; ++index)
            {
                mGlobalCurveFitParameters.Add(new CurveFitParameter(mModelGraphSection, index));
            }
        }

        /// <summary>
        /// Sets the datasource for the axis in the current plotVM, if the original plotVM has
        /// a datasource
        /// </summary>
        /// <param name="currentPlotVM"></param>
        /// <param name="originalPlotVM"></param>
        private void SetDataSourcesFromCurrentExperiment(GraphPlotVM currentPlotVM, GraphPlotVM originalPlotVM)
        {
            if (originalPlotVM.GroupSectionOfThePlot != null)
            {
                // Data sources are rebound to the group in this section's own experiment that has
                // the same Id. When no such group exists, the copied sources stay as they were.
                var experimentSection = this.Parent as ExperimentSection;
                var groupSection =
                    experimentSection.SectionList.SingleOrDefault(section =>
                        section.GetType() == typeof (GroupSection) &&
                        (section as GroupSection).Id == originalPlotVM.GroupSectionOfThePlot.Id) as GroupSection;
                if (groupSection != null)
                {
                    GraphAxisDataSource originalXAxisDataSource =
                        currentPlotVM.XAxis.DataSource;
                    GraphAxisDataSource originalYAxisDataSource =
                        currentPlotVM.YAxis.DataSource;
                    GraphAxisDataSource originalYAxisErrorDataSource = currentPlotVM.YAxis.ErrorDataSource;

                    // Set the XAxis datasource only if it is not a custom formula and there is a datasource
                    // not null present.
                    if (!currentPlotVM.XAxis.IsCustomFormula &&
                        originalXAxisDataSource != null)
                    {
                        currentPlotVM.XAxis.DataSource = new GraphAxisDataSource()
                        {
                            GroupSection = groupSection,
                            Column = FindEquivalentGroupColumn(groupSection.Columns,
                                originalXAxisDataSource.Column)
                        };
                    }

                    // Set the YAxis datasource only if it is not a custom formula and there is a datasource
                    // not null présent.
                    if (!currentPlotVM.YAxis.IsCustomFormula &&
                        originalYAxisDataSource != null)
                    {
                        currentPlotVM.YAxis.DataSource = new GraphAxisDataSource()
                        {
                            GroupSection = groupSection,
                            Column = FindEquivalentGroupColumn(groupSection.Columns,
                                originalYAxisDataSource.Column)
                        };
                    }

                    // Set the YAxis error datasource only if it is not a custom formula and there is a datasource
                    // not null present.
                    if (!currentPlotVM.YAxis.IsCustomFormula &&
                        originalYAxisErrorDataSource != null)
                    {
                        currentPlotVM.YAxis.ErrorDataSource = new GraphAxisDataSource()
                        {
                            GroupSection = groupSection,
                            Column = FindEquivalentGroupColumn(groupSection.Columns,
                                originalYAxisErrorDataSource.Column)
                        };
                    }
                }
            }
        }

        #endregion

        #region Commands

        #region Appearance Command
        /// <summary>
        /// Get the current graph settings
        /// </summary>
        /// <returns></returns>
        public GraphOptions EditAppearance()
        {
            var newGraphOptions = new GraphOptions(GraphOptions);
            return newGraphOptions;
        }

        /// <summary>
        /// Commits graph property edit and closes the dialog.
        /// </summary>
        /// <param name="editedGraphOptions">the edited graph settings</param>
        public void CommitAppearanceEditedGraphSection(GraphOptions editedGraphOptions)
        {
            GraphOptions = editedGraphOptions;
            mGraphPlotControlVM.RaiseDataUpdated();
            RaiseSectionModifiedEvent(this, null);
        }

        #endregion //Appearance Command

        #region Plot Commands

        /// <summary>
        /// Adds a new plot to the graph, based on the currently selected plot if one is given.
        /// </summary>
        /// <param name="currentlySelectedPlot">The plot to base the new plot on.</param>
        internal void AddNewPlot(GraphPlotVM currentlySelectedPlot = null)
        {
            Plot modelPlot = mModelGraphSection.AddPlot();
            GraphPlotVM newPlotVM;
            if (currentlySelectedPlot == null)
                newPlotVM = new GraphPlotVM(modelPlot, (Parent as ExperimentSection).Name, this);
            else
                newPlotVM = new GraphPlotVM(modelPlot, currentlySelectedPlot);

            // A new plot takes the section's current fit, graph type and Y axis scale, so that it
            // matches the existing plots.
            newPlotVM.FitModel = SelectedCurveFit.Option;
            newPlotVM.CurveFitId = SelectedCurveFit.Id;
            newPlotVM.SelectedGraphType = SelectedGraphType;
            newPlotVM.YLinearNumericAxisType = this.GraphOptions.YAxisScaleProperty == AxisScale.Linear;
            newPlotVM.YLogNumericAxisType = this.GraphOptions.YAxisScaleProperty == AxisScale.Log;
            mPlots.Add(newPlotVM);
        }

        /// <summary>
        /// Removes the given plot from the graph and from the plot pairing.
        /// </summary>
        /// <param name="mSelectedPlot">The plot to remove.</param>
        internal void DeletePlot(GraphPlotVM mSelectedPlot)
        {
            if (IsDisposed) return;

            mModelGraphSection.DeletePlot(mSelectedPlot.Name);
            mPlots.Remove(mSelectedPlot);

            if (mPlotPairing != null)
            {
                foreach (var pair in mPlotPairing)
                {
                    if (pair.Value == mSelectedPlot)
                    {
                        mPlotPairing.Remove(pair.Key);
                        break;
                    }
                }
            }
        }

        #endregion //Plot Commands

        #region Edit Graph Command

        /// <summary>
        /// Edit button command - This method returns a shallow copy of this graph section
        /// to the caller.
        /// </summary>
        /// <returns></returns>
        public GraphSectionEditVM EditGraphSection()
        {
            // The edit dialog gets a separate section whose model plots are new. The original
            // stays unchanged until CommitEditedGraphSection copies the edits back.
            var graphSection = (this.Parent as ExperimentSection)
                .GetNewGraphSection();
            graphSection.CopyFrom(this);
            var vm = new GraphSectionEditVM(graphSection, false);
            //Set the original graph section here so that it can be used to reset the data
            //sources on edit dialog
            vm.OriginalGraphSection = this;
            return vm;
        }

        /// <summary>
        /// This method returns a shallow copy of the original graph section for Edit Fit Settings, having the same audit log reference and document controler.
        /// Also copy the fit option factory to compute custom actions.
        /// </summary>
        /// <returns></returns>
        public GraphSettingsEditVM EditFitSettings()
        {
            var graphSection = (this.Parent as ExperimentSection).GetNewGraphSection();
            // The factory is set before CopyFrom, because CopyFrom looks up fit options through
            // it.
            graphSection.FitOptionFactory = FitOptionFactory;
            graphSection.CopyFrom(this);
            // Changes made in the settings dialog copy are not audited. Auditing happens when the
            // edits are committed.
            graphSection.AuditLog = new NullAudit();
            var vm = new GraphSettingsEditVM(graphSection);
            //Set the original graph section here so that it can be used to reset the data
            vm.OriginalGraphSection = this;
            return vm;
        }

        public void VerifyAndResetPlotSources()
        {
            foreach (var plot in mPlots)
            {
                VerifyAndResetAxisSource(plot.XAxis);
                VerifyAndResetAxisSource(plot.YAxis);
            }

            OnPropertyChanged("IndependentPlotsGroupByCurveFit");
        }

        private void VerifyAndResetAxisSource(IAxisVm axisVM)
        {
            var experimentSection = Parent as ExperimentSection;

            var axisDataSource = axisVM.SelectedValue as GraphAxisDataSource;
            var axisErrDataSource = axisVM.SelectedErrorValue as GraphAxisDataSource;

            if (axisDataSource != null)
            {
                GroupSection axisSourceGroup = axisDataSource.GroupSection;
                IDocument document = experimentSection.ParentDocument;

                // Check if the experiment section has been deleted
                if (!document.ExperimentList.Contains(axisSourceGroup.Parent as ExperimentSection))
                {
                    axisVM.SelectedValue = Resources.GraphAxisCustomFormulaLabel;
                    axisVM.SelectedErrorValue = Resources.GraphAxisCustomErrorFormulaLabel;

                }
                else
                    // Check if the group section has been deleted.
                    if (!document.ExperimentList.Any(experiment => experiment.SectionList.Contains(axisSourceGroup)))
                    {
                        axisVM.SelectedValue = Resources.GraphAxisCustomFormulaLabel;
                        axisVM.SelectedErrorValue = Resources.GraphAxisCustomErrorFormulaLabel;
                    }
                    else
                    {
                        #region Verify and set Value axis source

                        var axisDataSourceColumn = axisDataSource.Column;
                        var axisSourceColumns = axisSourceGroup.Columns;
                        // Check if the column has not been removed from the source group sections.
                        if (!axisSourceColumns.Contains(axisDataSourceColumn))
                        {
                            // Get an equivalent GroupColumn
                            GroupColumn equivalentColumn = FindEquivalentGroupColumn(axisSourceColumns,
                                axisDataSourceColumn);

                            if (equivalentColumn != null)
                                axisVM.SelectedValue = new GraphAxisDataSource()
                                {
                                    Column = equivalentColumn,
                                    GroupSection = axisSourceGroup
                                };
                            else
                            {
                                axisVM.SelectedValue = Resources.GraphAxisCustomFormulaLabel;
                            }
                        }
                        else
                        {
                            // Group section and column are still present. 
                            //Update the group section and col to ensure that it is-
                            //   1. in the right gs
                            //   2. has the right properties.
                            axisVM.SetAxisDataSourceToModelObjects();
                        }

                        #endregion
                    }
            }

            #region Verify and set Error axis source

            // The error source is checked even when the value source was reset above, so a stale
            // group here is only checked for its columns.
            if (axisErrDataSource != null)
            {
                GroupSection gs = axisErrDataSource.GroupSection;
                GroupColumn axisErrDataSourceColumn = axisErrDataSource.Column;
                Collection<GroupColumn> axisErrSourceColumns = axisErrDataSource.GroupSection.Columns;

                // Check if the column has not been removed from the source group sections.
                if (!axisErrSourceColumns.Contains(axisErrDataSourceColumn))
                {
                    // Get an equivalent GroupColumn
                    GroupColumn equivalentColumn = FindEquivalentGroupColumn(axisErrSourceColumns,
                        axisErrDataSourceColumn);

                    if (equivalentColumn != null)
                        axisVM.SelectedErrorValue = new GraphAxisDataSource()
                        {
                            Column = equivalentColumn,
                            GroupSection = gs
                        };
                    else
                    {
                        axisVM.SelectedErrorValue = Resources.GraphAxisCustomErrorFormulaLabel;
                    }
                }
                else
                {
                    // Group section and column are still present. 
                    //Update the group section and col to ensure that it is-
                    //   1. in the right gs
                    //   2. has the right properties.
                    axisVM.SetAxisErrorDataSourceToModelObjects();
                }
            }

            #endregion
        }

        /// <summary>
        /// Find an equivalent GroupColumn with the following same properties
        /// ddescription converter, name, headerlabel, formula
        /// </summary>
        /// <param name="groupColumns"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        private static GroupColumn FindEquivalentGroupColumn(IEnumerable<GroupColumn> groupColumns, GroupColumn column)
        {
            GroupColumn foundGroupColumn = null;

            var dataConverterColumn = column as DescriptionColumn;
            //If the column was a off the shelf column that is 
            //a description converter
            //match with the converter guid
            if (dataConverterColumn != null)
            {
                // Description columns match only on DescriptionId. Name and formula are ignored,
                // so a renamed converter column still matches.
                foundGroupColumn = GetGroupColumn(groupColumns, 
                    (groupColumn) => groupColumn is DescriptionColumn &&
                          Equals((groupColumn as DescriptionColumn)
                              .DescriptionId, dataConverterColumn.DescriptionId));
            }
            else
            {
                // Other columns need name, header label and formula all equal. The first match in
                // collection order wins.
                foundGroupColumn = GetGroupColumn(groupColumns, (groupColumn) =>
                    Equals(groupColumn.Name, column.Name) &&
                    Equals(groupColumn.HeaderLabel, column.HeaderLabel) &&
                    Equals(groupColumn.Formula, column.Formula));
            }
            return foundGroupColumn;
        }

        /// <summary>
        /// Returns the first column that satisfies the condition, or null when none does or the
        /// sequence is empty.
        /// </summary>
        public static GroupColumn GetGroupColumn(IEnumerable<GroupColumn> mGroupColumns, 
            Func<GroupColumn, bool> conditionForValue)
        {
            foreach (GroupColumn groupColumn in mGroupColumns)
            {
                if (conditionForValue(groupColumn))
                {
                    return groupColumn;
                }
            }

            return null;
        }

        #endregion //Edit Graph Command

        #region GraphPlotControl Command

        public void CalculateAndRefreshGraphSection()
        {
            if (IsDisposed) return;
            foreach (GraphPlotVM plot in mPlots)
                plot.ModelPlot.CalculateYErrors(true);

            // A global fit calculates the whole section at once. Independent fits calculate per
            // plot, with one plot passed alone and several passed as an array.
            if (mModelGraphSection.GetPerformGlobalFit()) ParentDocument.Calculate(mModelGraphSection);
            else
            {
                int numberOfPlots = mPlots.Count;
                if (numberOfPlots == 1)
                    ParentDocument.Calculate(mPlots[0].ModelPlot);
                else
                {
                    int count = 0;
                    Plot[] plots = new Plot[numberOfPlots];
                    foreach (GraphPlotVM plot in mPlots)
                        plots[count++] = plot.ModelPlot;

                    ParentDocument.Calculate(plots);
                }
            }
        }

        #endregion //GraphPlotControl Command



        /// <summary>
        /// This method provides a list of valid CurveFitComboItem objects 
        /// which are to be bound in the combo box to select the Curve
        /// </summary>
        /// <returns>A collection of CurveFitComboItems.</returns>
        public Collection<CurveFitOptionComboItem> GetCurveFitComboItems()
        {
            Collection<CurveFitOptionComboItem> resultingCollection = new Collection<CurveFitOptionComboItem>(FitOptionFactory.GetOptions(IsGlobalFit).ToList());
            return resultingCollection;
        }

        /// <summary>
        /// Update plot name in all the graph's formula after edit.
        /// </summary>
        /// <param name="graphSection"></param>
        public void UpdateFormulasIfAnyPlotNameChanged(GraphSection graphSection)
        {
            if (IsDisposed)
            {
                return;
            }
            // This reads the pairing of the edited copy. Its keys are this section's original
            // plots and its values are the edited plots, so a differing name means that plot was
            // renamed in the edit. The method throws if the copy never ran CopyFrom, because
            // mPlotPairing is still null.
            foreach (KeyValuePair<GraphPlotVM, GraphPlotVM> pair in (graphSection).mPlotPairing)
            {
                string name = pair.Key.Name;
                string newName = pair.Value.Name;

                if (newName != name)
                {
                    // The lookup uses the old name, so it must run before any plot in this model
                    // is renamed. A plot that was deleted in the edit returns null and is skipped.
                    var model = mModelGraphSection.GetPlot(name);
                    if (model != null)
                    {
                        model.Name = newName;
                        ParentDocument.UpdateCalculators(model);
                    }
                }
            }
        }

        /// <summary>
        /// Method used to update the current graph section from the passed in graph section.
        /// The graph sections are copied from overridden CopyFrom() within the baseSection class.
        /// Usage of this method is restricted to a Graphsection only from various list of sections.
        /// </summary>
        /// <param name="originalGraphSection"></param>
        private void CopyFrom(GraphSection originalGraphSection)
        {
            mModelGraphSection.Name = originalGraphSection.Name; //Sets the value on the model graph section
            GraphTitle = originalGraphSection.GraphTitle;

            IsExpanded = originalGraphSection.IsExpanded;
            IsEnabled = originalGraphSection.IsEnabled;
            IsSelectedSectionToBePrinted = originalGraphSection.IsSelectedSectionToBePrinted;
            IsSelectedSectionLocked = originalGraphSection.IsSelectedSectionLocked;
            IsSelectedSectionToBeExported = originalGraphSection.IsSelectedSectionToBeExported;

            this.GraphOptions = new GraphOptions(originalGraphSection.GraphOptions);

            if (mPlotPairing == null)
                mPlotPairing = new Dictionary<GraphPlotVM, GraphPlotVM>();
            else
                mPlotPairing.Clear();

            // Old model plots are deleted before the global fit is set and before plots are added.
            // Without this, the copied plots would be appended to the existing ones.
            mModelGraphSection.DeletePlots();
            mPlots.Clear();

            mModelGraphSection.SetPerformGlobalFit(
                originalGraphSection.ModelGraphSection.GetPerformGlobalFit());

            //Ensure that the previously selected curve fit is selected
            CurveFitOptionComboItem selectedCurveFit = originalGraphSection.SelectedGlobalCurveFit;
            // This sets the model fit and rebuilds mGlobalCurveFitParameters. The parameter copy
            // below depends on that, with the count taken from the model. If the option is already
            // selected, nothing is rebuilt, and the counts still match the original.
            SetGlobalCurveFitSelection(selectedCurveFit.Option, selectedCurveFit.Id);

            int numParameters = (int)mModelGraphSection.GetNumberOfParameters();
            for (int i = 0; i < numParameters; i++)
            {
                // The index assumes the original has at least as many parameters as this model
                // reports. That holds because both use the same fit option.
                mGlobalCurveFitParameters[i].CopyFrom(originalGraphSection.mGlobalCurveFitParameters[i]);
            }

            foreach (var plot in originalGraphSection.Plots)
            {
                GraphPlotVM newPlotVM = new GraphPlotVM(mModelGraphSection.AddPlot(), (Parent as ExperimentSection).Name, this);
                newPlotVM.CopyFrom(plot);
                // Each new plot's Y axis flags follow the options copied above. Because of that,
                // GraphOptions must be assigned before this loop.
                newPlotVM.YLinearNumericAxisType = this.GraphOptions.YAxisScaleProperty == AxisScale.Linear;
                newPlotVM.YLogNumericAxisType = this.GraphOptions.YAxisScaleProperty == AxisScale.Log;
                // Keys are plots of the original section. DeletePlot and
                // UpdateFormulasIfAnyPlotNameChanged rely on this direction.
                mPlotPairing.Add(plot, newPlotVM);
                mPlots.Add(newPlotVM);
            }

            mModelGraphSection.SetCalculateRelativePotencyConfidenceIntervals(originalGraphSection.ModelGraphSection.GetCalculateRelativePotencyConfidenceIntervals());
            mModelGraphSection.SetPLAReferencePlotIndex(originalGraphSection.ModelGraphSection.GetPLAReferencePlotIndex());
            mModelGraphSection.SetConfidenceIntervalMethod(originalGraphSection.ModelGraphSection.GetConfidenceIntervalMethod());
            mModelGraphSection.SetConfidenceIntervalSignificance(originalGraphSection.ModelGraphSection.GetConfidenceIntervalSignificance());
            mModelGraphSection.SetCalculateParameterDependencies(originalGraphSection.ModelGraphSection.GetCalculateParameterDependencies());

            mCalculateConfidenceBand = originalGraphSection.mCalculateConfidenceBand;
            mCalculatePredictionBand = originalGraphSection.mCalculatePredictionBand;
        }

        /// <summary>
        /// Method to recalcualte and reset the CurveFit options in the 
        /// combo box.
        /// </summary>
        public void ResetCurveFitOptions()
        {
            var fitOptions = GetCurveFitComboItems();
            mCurveFitComboItems = new List<CurveFitOptionComboItem>();
            foreach (var fitOption in fitOptions)
            {
                mCurveFitComboItems.Add(fitOption);
            }

            //Not global and Not all plots have same fit model, add multiple option.
            if (!IsGlobalFit && !IsAllPlotHasSameFitModel)
            {
                mCurveFitComboItems.Add(FitOptionFactory.GetMultipleCurveFitOption());
            }

            OnPropertyChanged("CurveFits");
        }

        public void UpdateCustomCurveFits(Dictionary<string, string> oldNewNameMap)
        {
            // We can have a reference to the custom fit in plot even when curve formula is deleted.
            // Now since methods works fine with such "dangling" reference, we only have to update CurveFits
            // when some fitmodels are updated.
            if (oldNewNameMap.Count > 0)
            {
                // Renames update plot references. If the map is not empty but no plot changed, the
                // grouping legend is not refreshed, though the combo items always are.
                bool atLeastOnePlotUpdated = false;
                foreach (var plot in Plots)
                    if (plot.UpdateCustomCurveFits(oldNewNameMap))
                    {
                        ParentDocument.Calculate(plot.ModelPlot);
                        atLeastOnePlotUpdated = true;
                    }

                if (atLeastOnePlotUpdated)
                {
                    foreach (var pair in oldNewNameMap)
                        if (!string.Equals(pair.Key, pair.Value, StringComparison.Ordinal))
                        {
                            OnPropertyChanged("IndependentPlotsGroupByCurveFit");
                            break;//just raise event once
                        }
                }
            }

            ResetCurveFitOptions();
        }

        /// <summary>
        /// Implmeneted from the interface to update the view when the event
        /// notifies the change from any children.
        /// </summary>
        public override void UpdateView()
        {
            // no need to update view when section is already disposed
            if (IsDisposed) return;

            // The data range is reset at most once per request. The flag is cleared immediately so
            // that later refreshes keep the range the user set.
            mGraphPlotControlVM.RefreshPlotTraceVMs(mIsGraphOptionsDataRangeNeedsReset);

            mIsGraphOptionsDataRangeNeedsReset = false;

            UpdateParametersResults();

            // Calculation-changed flags are cleared only after the view has used them.
            foreach (var plot in Plots)
                if (plot.ModelPlot.CalculationChanged())
                    plot.ModelPlot.ClearCalculationChanged();

            OnPropertyChanged("IsDataSourceAvailable");

            OnPropertyChanged("IsPLAStatisticsDependenceColumnVisible");
            OnPropertyChanged("IsPLAStatisticsDependenceProgressBarVisible");
            OnPropertyChanged("IsGlobalFitConfidenceIntervalVisible");
            OnPropertyChanged("IsGlobalRelativeConfidenceIntervalVisible");
        }

        /// <summary>
        /// The graph section does not subscribe to item collection changes.
        /// </summary>
        public override void SubscribeToItemsCollectionChanged()
        {
        }

        /// <summary>
        /// A graph section holds no formula results.
        /// </summary>
        /// <param name="formulaName"></param>
        /// <returns>Always null.</returns>
        public override NamedFormula GetFormulaResult(string formulaName)
        {
            return null;
        }

        /// <summary>
        /// Returns the name of the parent experiment.
        /// </summary>
        /// <returns></returns>
        public override string GetExperimentName()
        {
            return ParentExperimentSection.Name;
        }

        /// <summary>
        /// Returns fit formula for current fit.
        /// </summary>
        public string FitEquationLabel
        {
            get
            {
                //Null is not allowed for string.Format
                return String.Format(CultureInfo.CurrentCulture, Resources.CurveFit, SelectedCurveFit);
            }
        }

        /// <summary>
        /// Returns fit formula image path for current fit.
        /// </summary>
        public string FitEquationImagePath
        {
            get
            {
                return GraphUtility.GetFitEquationImage(SelectedCurveFit.Option);
            }
        }

        /// <summary>
        /// Request for axis changes - if need to set  log/linear settings and XScaleProperty settings on graph display options for graph.
        /// </summary>
        /// <param name="editedGraphSection"></param>
        public bool AxisUpdateRequiredByEdit(GraphSection editedGraphSection)
        {
            // Equals compares both the fit Id and the fit model, since two built-in fits can share an Id.
            return !SelectedCurveFit.Equals(editedGraphSection.SelectedCurveFit);
        }

        /// <summary>
        /// Commits the edited graph section and copies over the required properties of
        /// the graph from the shallow copied edited graph section for this view.
        /// </summary>
        /// <param name="editedGraphSection">the edited graph section.</param>
        public void CommitEditedGraphSection(GraphSection editedGraphSection, bool updateAxisSettings)
        {
            CopyFrom(editedGraphSection);

            // Update axis settings if needed
            if (updateAxisSettings)
            {
                ResetAxisSettings();
            }

            // Raise following events to refresh UI.

            OnPropertyChanged("Name");
            OnPropertyChanged("Plots");
            OnPropertyChanged("IndependentPlotsGroupByCurveFit");
            OnPropertyChanged("IsGlobalFit");
            OnPropertyChanged("FitModel");
            OnPropertyChanged("SelectedCurveFit");
            OnPropertyChanged("IsParametersAvailable");
            OnPropertyChanged("LegendWeightingInformation");
            OnPropertyChanged("WeightingLegendVisibility");

            RaiseSectionModifiedEvent(this, null);
        }

        /// <summary>
        /// Returns is there is atleast one column generated from the dataconverters - this is passed
        /// into the graph section care so that the pla statistics toggle buttons can be enabled.
        /// </summary>
        public bool IsDataSourceAvailable
        {
            // This reads the first plot trace. It throws when the control has no plots.
            get { return mGraphPlotControlVM.Plots.ElementAt(0).Trace.GetPointsCount() != 0; }
        }

        /// <summary>
        /// Update parameters results on graph
        /// </summary>
        private void UpdateParametersResults()
        {
            OnPropertyChanged("FitEquationLabel");
            OnPropertyChanged("FitEquationImagePath");

            foreach (GraphPlotVM graphPlotVM in mPlots)
            {
                graphPlotVM.UpdateParameterResults();
            }

            OnPropertyChanged("RSquareValue");
            OnPropertyChanged("GlobalFitStatistics");
            OnPropertyChanged("GlobalCurveFitParameters");
            OnPropertyChanged("LegendWeightingInformation");
            OnPropertyChanged("WeightingLegendVisibility");

            foreach (CurveFitParameter curveFitParameter in mGlobalCurveFitParameters)
            {
                ((ICurveFitParameterValue)curveFitParameter).UpdateParameterResults();
            }
        }

        /// <summary>
        /// R Square value, fit can be changed and reevaluated and then its value is requred
        /// </summary>
        public string RSquareValue
        {
            get
            {
                if (IsDisposed) return string.Empty;

                double rSqd = mModelGraphSection.GetCorrCoeffSqd();

                return NumericFormatter.FormatNumber(rSqd);
            }
        }

        /// <summary>
        /// Global fit statistics
        /// </summary>
        public string GlobalFitStatistics
        {
            get
            {
                double chisqr, normchisqr, sqrt;
                if (mModelGraphSection.GetPLAStatistics(out chisqr, out normchisqr, out sqrt))
                {
                    StringBuilder statsBuilder = new StringBuilder();
                    // A NaN normalised chi-square means only R² and chi-square are shown.
                    // Otherwise all four statistics are shown.
                    if (double.IsNaN(normchisqr))
                        return statsBuilder.AppendFormat(SoftMaxPro.ViewController.Properties.Resources.FitLegendChiSquared,
                            RSquareValue, NumericFormatter.FormatNumber(chisqr)).ToString();

                    return statsBuilder.AppendFormat(SoftMaxPro.ViewController.Properties.Resources.FitLegendPLAStatistics,
                        RSquareValue, NumericFormatter.FormatNumber(chisqr), NumericFormatter.FormatNumber(normchisqr),
                        NumericFormatter.FormatNumber(sqrt)).ToString();
                }
                else
                    return RSquareValue;
            }
        }

        /// <summary>
        /// Returns/Raises change to display results for parameters on UI(GraphPage)
        /// </summary>
        public bool IsParametersAvailable
        {
            get
            {
                if (IsDisposed) return false;

                return mModelGraphSection.GetNumberOfParameters() != 0;
            }
        }

        internal DocumentModelWrapper.GraphSection ModelGraphSection
        {
            get { return mModelGraphSection; }
        }

        /// <summary>
        /// Holds the font size and graph title for display.
        /// </summary>
        public GraphOptions GraphOptions
        {
            get { return mGraphOptions; }
            set { mGraphOptions = value; }
        }

        /// <summary>
        /// Get's or sets the value indicating whether fit result expander is in expanded state.
        /// </summary>
        public bool IsCurveFitResultExpanded
        {
            get { return mIsCurveFitResultExpanded; }
            set
            {
                mIsCurveFitResultExpanded = value;
                OnPropertyChanged("IsCurveFitResultExpanded");
            }
        }


        public void EnableOrDisableControls()
        {
            OnPropertyChanged("IsEditGraphButtonEnabled");
            OnPropertyChanged("IsGraphAppearanceButtonEnabled");
            OnPropertyChanged("IsGraphSettingsButtonEnabled");
            OnPropertyChanged("IsCurveFitSettingsVisible");
        }
        /// <summary>
        /// Global fit controls enabling property observes this property
        /// </summary>
        public bool IsGlobalFit
        {
            get
            {
                if (IsDisposed) return false;

                return mModelGraphSection.GetPerformGlobalFit();
            }
        }

        IEnumerable<IGraphPlotVM> IGraphSection.Plots
        {
            get { return mPlots; }
        }

        public IEnumerable<GraphPlotVM> Plots
        {
            get { return mPlots; }
        }

        /// <summary>
        /// Visibility of PLA Stats column on Graph.
        /// </summary>
        public bool IsPLAStatisticsDependenceColumnVisible
        {
            get
            {
                if (IsDisposed) return false;

                return ModelGraphSection.GetCalculateParameterDependencies();
            }
        }

        /// <summary>
        /// Visibility of PLA Stats progressbar on Graph.
        /// </summary>
        public bool IsPLAStatisticsDependenceProgressBarVisible
        {
            get
            {
                //This code calculates whether the progressbar is to be shown for the first graph
                return IsPLAStatisticsDependenceColumnVisible
                && mGraphPlotControlVM.Plots.ElementAt(0).IsDependenceProgressBarVisible;
            }
        }
        public bool IsGlobalRelativeConfidenceIntervalVisible
        {
            get
            {
                if (IsDisposed) return false;

                if (!ModelGraphSection.GetCalculateRelativePotencyConfidenceIntervals()) return false;
                else return true;

            }
        }
        public bool IsGlobalFitConfidenceIntervalVisible
        {
            get
            {
                if (mGlobalCurveFitParameters.Count == 0) return false;
                bool value = false;
                foreach (CurveFitParameter item in mGlobalCurveFitParameters)
                {
                    if (item.IsConfidenceInterval) value = true;
                }
                return value;
            }
        }

        /// <summary>
        /// Enable or disable (true/false) graph action buttons - ApperarancePanel
        /// </summary>
        public bool IsGraphSettingsButtonEnabled
        {
            get
            {
                return !IsSelectedSectionLocked && DocumentController.CommandController.IsGraphHeaderEnabled;
            }

        }

        /// <summary>
        /// Enable or disable (true/false) graph action buttons - FitSettings
        /// </summary>
        public bool IsEditGraphButtonEnabled
        {
            get
            {
                return !IsSelectedSectionLocked && DocumentController.CommandController.IsGraphHeaderEnabled;
            }
        }

        /// <summary>
        /// Enable or disable (true/false) graph action buttons - GraphAppearance
        /// </summary>
        public bool IsGraphAppearanceButtonEnabled
        {
            get
            {
                return !IsSelectedSectionLocked && DocumentController.CommandController.IsGraphHeaderEnabled;
            }
        }

        /// <summary>
        /// Enable or disable (true/false) graph action buttons
        /// </summary>
        public bool IsGraphHeaderEnabled
        {
            get
            {
                return !IsSelectedSectionLocked && DocumentController.CommandController.IsGraphHeaderEnabled;
            }
        }

        /// <summary>
        /// Visibility of Curve Fit Settings Control for graph types.
        /// </summary>
        public bool IsCurveFitSettingsVisible
        {
            get
            {
                return SelectedGraphType == GraphType.ScatterPlot;
            }
        }

        /// <summary>
        /// return weighting legend Visibility column on Legend.
        /// </summary>
        public Visibility WeightingLegendVisibility
        {
            get
            {
                foreach (GraphPlotVM graphPlotVM in mPlots)
                    if (graphPlotVM.IsWeightingFormula) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// return weighting legend Information for the each plot.
        /// </summary>
        public string LegendWeightingInformation
        {
            get
            {
                int numberOfPlots = mPlots.Count;
                // With no plots, the text is empty and has no prefix. Otherwise the prefix is
                // followed by the weightings joined by the separator, for example prefix + "a, b"
                // for two plots.
                if (numberOfPlots == 0) return string.Empty;
                StringBuilder legendInfo = new StringBuilder();
                legendInfo.Append(Resources.PlotLegendWeightingPrefix);
                for (int count = 0; count < numberOfPlots; count++)
                {
                    legendInfo.Append(mPlots[count].Weighting);
                    if (count < numberOfPlots - 1) //don't add separator after last content
                        legendInfo.Append(Resources.PlotLegendWeightingSeparator);
                }
                return legendInfo.ToString();
            }
        }

        #region Private Properties

        private IExperimentSection ParentExperimentSection { get; set; }

        #endregion //Private Properties

        IExperimentSection IExperimentsChildSection.ParentExperiment
        {
            get
            {
                return ParentExperimentSection;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="ICurveFitOptionFactory"/> to get Curve options
        /// </summary>
        public ICurveFitOptionFactory FitOptionFactory
        {
            get { return _fitOptionFactory; }
            private set
            {
                // Assigning the same factory does not rebuild the combo items. Any other
                // assignment rebuilds them, including the one from the constructor.
                if (_fitOptionFactory == value) return;
                _fitOptionFactory = value;
                ResetCurveFitOptions();
            }
        }

        /// <summary>
        /// UXSF-1355
        /// Need to override ApproximateHeight by SectionType.
        /// </summary>
        public override double ApproximateHeight
        {
            get
            {
                return 450d;
            }
        }

        public override void Dispose()
        {
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        public override bool IsCopyEnabled()
        {
            return CopyPasteService.IsCopyPermittedAndSupported();
        }

        public override bool IsPasteEnabled()
        {
            return CopyPasteService.IsPasteEnabled();
        }

        public override void Copy()
        {
            if (IsDisposed) return;
            // Copy only copies an image and does not select the section on the clipboard.
            // SelectSection keeps the graph selected so that its command buttons stay enabled.
            if (!IsCopyEnabled()) throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
            CopyPasteService.Copy();
            //Need to set the IsSelectedSection for the Graph section to be true
            //because we don't copy the section on clipboard which can cause the command buttons to be disabled
            //see SMAX-9897
            SelectSection();
        }

        public override bool Paste()
        {
            return CopyPasteService.Paste();
        }

        internal ICopyPasteService CopyPasteService
        {
            get
            {
                // Created on first use. The constructor throws ArgumentNullException when
                // mUiSnapshotProvider is null, which happens when the section was built without a
                // document controller, so copy and paste checks fail on such a section.
                return mCopyPasteService 
                    ?? (mCopyPasteService = new GraphClipboardCopyPasteService(this, mUiSnapshotProvider, DocumentController.User));
            }
        }

        private void Dispose(bool disposing)
        {
            // Plots and parameters are disposed before base.Dispose marks the section disposed.
            // The IsDisposed guards elsewhere then make getters return their defaults.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (mPlots != null)
                    {
                        mPlots.ToList().ForEach(plot => plot.Dispose());
                        mPlots.Clear();
                    }

                    if (mGlobalCurveFitParameters != null)
                    {
                        mGlobalCurveFitParameters.ToList().ForEach(curveFitParameter => curveFitParameter.Dispose());
                    }
                }
            }
        }

        public IEnumerable<IContextRelayCommand> GraphCommands {
            get { return mGraphCommands ?? (mGraphCommands = GetContextMenuCommandsForGraph()); }
        }

        public IEnumerable<IContextRelayCommand> GetContextMenuCommandsForGraph()
        {
            List<IContextRelayCommand> commands = new List<IContextRelayCommand> {
                ContextRelayCommand.Generate(Properties.Resources.CopyGraphData, o => Copy(), o => !IsDisposed && IsCopyEnabled())
            };
            return commands;
        }

        #endregion //Public Methods

        #region InternalStructs

        internal class GraphClipboardCopyPasteService : ICopyPasteService
        {

            private const int CopiedImageDpi = 300;

            readonly private ISectionImageProvider _uiSnapshotProvider;
            readonly GraphSection _baseSection;

            private RenderTargetBitmap _bitmapGraphImage = null;
            private readonly IUser _userInterface;

            public GraphClipboardCopyPasteService(GraphSection baseSection,
               ISectionImageProvider uiSnapshotProvider,
               IUser userInterface)
            {
                if (baseSection == null) throw new ArgumentNullException("baseSection");
                if (uiSnapshotProvider == null) throw new ArgumentNullException("uiSnapshotProvider");
                _baseSection = baseSection;
                _uiSnapshotProvider = uiSnapshotProvider;
                _userInterface = userInterface;
                Clipboard = new ClipboardService();
            }

            internal IClipboardService Clipboard { get; set; }

            public bool IsCopyPermittedAndSupported()
            {
                return true;
            }

            public bool IsPasteEnabled()
            {
                return false;
            }

            public void Copy()
            {
                if (!IsCopyPermittedAndSupported())
                {
                    throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
                }
                _bitmapGraphImage = CopyGraphToClipboard(_baseSection, _uiSnapshotProvider);
                var clipboardObject = new DataObject();
                clipboardObject.SetImage(_bitmapGraphImage);

                // A failed clipboard write does not throw. It only shows a warning to the user,
                // and the rendered image stays in _bitmapGraphImage.
                if (!Clipboard.TrySetClipboard(clipboardObject, false))
                {
                    _userInterface.NotifyOrConfirm(new NotificationParameters(Resources.SoftMaxPro, Resources.ClipboardCopyFailed, ConfirmationOption.Ok, MessageBoxImage.Warning));
                }
            }

            public bool Paste()
            {
                throw new NotSupportedException();
            }

            public string GetCopyContentAsString()
            {
                throw new NotSupportedException();
            }

            public bool CopyHasInternalData()
            {
                throw new NotSupportedException();
            }

            public RenderTargetBitmap CopyGraphToClipboard(BaseSection graphSection, ISectionImageProvider uiSnapShotProvider)
            {
                // The image comes from the snapshot provider held in the field. The
                // uiSnapShotProvider argument is not read. The image is rendered at CopiedImageDpi
                // (300).
                RenderTargetBitmap graphImage = _uiSnapshotProvider.GetSectionImage(graphSection, CopiedImageDpi);
                return graphImage;
            }

        }

        #endregion
    }
    #endregion
}
