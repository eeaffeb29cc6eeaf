/*
 * Keeps a set of named integer and boolean parameters describing a grid view (grid and window
 * size, offsets, visible Z and time ranges, scroll units, slider visibility) in step with a
 * dataset and with the current stage, Z and time positions in the grid settings. Each derived
 * parameter gets a recompute action through AddValueChangeHandler, which runs it once at once and
 * then again when a parameter it depends on changes value, when the dataset's plane collection
 * changes, or both. Changes that call for a full rebuild are reported as a "NewDataset" property
 * change, and plane changes as "DatasetPlanesChanged" after the parameters have been recomputed.
 * Close undoes every subscription made in the constructor and by the handler registrations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public abstract class ViewModeStrategyBase : ParameterSuite, IViewModeStrategy
    {
        /// <summary>
        /// Facets given to every parameter this class creates, so each one supports enabling,
        /// visibility and limits as well as its value.
        /// </summary>
        private const Facets StrategyParameterFacets = Facets.Enabled | Facets.Visible | Facets.Limits;

        /// <summary>
        /// Backing field of Dataset; the Limited* properties read it directly.
        /// </summary>
        private IDataset _dataset;
        /// <summary>
        /// Set as the constructor's last step, so the NewDataset event cannot be raised while the
        /// object is still being built, including by the Dataset setter in the constructor.
        /// </summary>
        private readonly bool _initialized;
        /// <summary>
        /// One helper per registered (parameter, dependency) pair, kept so Close can remove each
        /// dependency again.
        /// </summary>
        private readonly IList<ValueChangeHelper> _valueChangeHelpers;
        /// <summary>
        /// Recompute actions run, in registration order, whenever the dataset's plane collection
        /// changes.
        /// </summary>
        private readonly IList<Action> _planeChangeActions;

        /// <summary>
        /// Chooses what re-runs a handler: Value means a value change in a depended-on parameter,
        /// DatasetPlanes means a plane collection change, and ValueAndDatasetPlanes means either.
        /// </summary>
        protected enum ChangeMode
        {
            Value,

            [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
            DatasetPlanes,

            [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
            ValueAndDatasetPlanes
        }

        public ValueParameter<int> GridXSize { get; private set; }

        public ValueParameter<int> GridYSize { get; private set; }

        public ValueParameter<int> WindowXSize { get; private set; }

        public ValueParameter<int> WindowYSize { get; private set; }

        public ValueParameter<int> WindowXOffset { get; private set; }

        public ValueParameter<int> WindowYOffset { get; private set; }

        public ValueParameter<int> RepresentativeItemGridXPosition { get; private set; }

        public ValueParameter<int> RepresentativeItemGridYPosition { get; private set; }

        public ValueParameter<int> FirstZPositionInWindow { get; private set; }

        public ValueParameter<int> MaxFirstZPositionInWindow { get; private set; }

        public ValueParameter<int> LastZPositionInWindow { get; private set; }

        public ValueParameter<int> ZColumnScrollUnit { get; private set; }

        public ValueParameter<int> ZWindowScrollUnit { get; private set; }

        public ValueParameter<int> FirstTimePositionInWindow { get; private set; }

        public ValueParameter<int> MaxFirstTimePositionInWindow { get; private set; }

        public ValueParameter<int> LastTimePositionInWindow { get; private set; }

        public ValueParameter<int> TimeColumnScrollUnit { get; private set; }

        public ValueParameter<int> TimeWindowScrollUnit { get; private set; }

        /// <summary>
        /// Follows GridSettings.DisplayedChannelCount once the constructor has registered its
        /// handler; it stays at 0 when there are no grid settings.
        /// </summary>
        protected ValueParameter<int> NumberOfDisplayedChannels { get; private set; }

        /// <summary>
        /// Set true when time steps change the displayed collection and there is more than one, or
        /// when the time window can scroll (MaxFirstTimePositionInWindow above 0).
        /// </summary>
        public ValueParameter<bool> IsTimeSliderVisible { get; private set; }

        public ValueParameter<bool> IsZSliderVisible { get; private set; }

        /// <summary>
        /// Derived classes decide how a grid cell maps onto dataset positions; these four queries
        /// answer for one cell.
        /// </summary>
        public abstract bool DoesGridPositionHaveData(int gridXPosition, int gridYPosition);

        public abstract int GetGridItemZPosition(int gridXPosition, int gridYPosition);

        public abstract int GetGridItemTimePosition(int gridXPosition, int gridYPosition);

        public abstract int GetGridItemChannelPosition(int gridXPosition, int gridYPosition);

        /// <summary>
        /// When true, a change of the current time step raises NewDataset and counts toward the
        /// time slider's visibility.
        /// </summary>
        protected bool DoesTimeStepChangeCollection { get; set; }

        /// <summary>
        /// Same role as DoesTimeStepChangeCollection, for the Z step and the Z slider.
        /// </summary>
        protected bool DoesZStepChangeCollection { get; set; }

        public bool DoesStageStepChangeCollection { get; protected set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        protected IDataset Dataset
        {
            get { return _dataset; }
            // Setting the dataset reports a new dataset, but only once construction has finished.
            private set
            {
                _dataset = value;
                _OnNewDataset();
            }
        }

        protected DVGridSettings GridSettings { get; private set; }

        /// <summary>
        /// Clamps the current Z step into 0..NumberOfZSteps-1, e.g. 5 steps and current 7 gives
        /// min(4, 7) = 4. Max is applied last, so zero steps gives min(-1, x) then 0, and the
        /// result is never negative.
        /// </summary>
        public int LimitedZStep
        {
            get
            {
                if (GridSettings == null) return 0;
                var limitedZStep = GridSettings.CurrentZStep.GetValue();
                limitedZStep = Math.Min(_dataset.NumberOfZSteps - 1, limitedZStep);
                limitedZStep = Math.Max(limitedZStep, 0);
                return limitedZStep;
            }
        }

        /// <summary>
        /// Same clamp as LimitedZStep for the time step: 3 time steps and current -2 gives
        /// max(min(2, -2), 0) = 0.
        /// </summary>
        public int LimitedTimeStep
        {
            get
            {
                if (GridSettings == null) return 0;
                var limitedTimeStep = GridSettings.CurrentTimeStep.GetValue();
                limitedTimeStep = Math.Min(_dataset.NumberOfTimeSteps - 1, limitedTimeStep);
                limitedTimeStep = Math.Max(limitedTimeStep, 0);
                return limitedTimeStep;
            }
        }

        /// <summary>
        /// Same clamp for the stage position against NumberOfStageSteps.
        /// </summary>
        public int LimitedStagePosition
        {
            get
            {
                if (GridSettings == null) return 0;
                var limitedStagePosition = GridSettings.CurrentStagePosition.GetValue();
                limitedStagePosition = Math.Min(_dataset.NumberOfStageSteps - 1, limitedStagePosition);
                limitedStagePosition = Math.Max(limitedStagePosition, 0);
                return limitedStagePosition;
            }
        }

        /// <summary>
        /// Subscribes to position changes before Dataset is assigned, then builds every parameter
        /// and registers the base handlers; the handler lists must exist before any
        /// AddValueChangeHandler call.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        protected ViewModeStrategyBase(IDataset dataset, DVGridSettings gridSettings)
            : base("ViewModeStrategy")
        {
            GridSettings = gridSettings;
            if (GridSettings != null)
            {
                GridSettings.CurrentStagePosition.PropertyChanged += _HandleStagePositionChanged;
                GridSettings.CurrentZStep.PropertyChanged += _HandleZPositionChanged;
                GridSettings.CurrentTimeStep.PropertyChanged += _HandleTimePositionChanged;
            }

            // Assigned through the property; _initialized is still false here, so no NewDataset
            // event is raised.
            Dataset = dataset;

            _valueChangeHelpers = new List<ValueChangeHelper>();
            _planeChangeActions = new List<Action>();

            // Arguments after the name are description, unit, facets, initial value and two nulls;
            // sizes start at 0 and window sizes at 1.
            GridXSize = ValueParameter<int>.Create(this, "GridXSize", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            GridYSize = ValueParameter<int>.Create(this, "GridYSize", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);

            WindowXSize = ValueParameter<int>.Create(this, "WindowXSize", string.Empty, string.Empty, StrategyParameterFacets, 1, null, null);
            WindowYSize = ValueParameter<int>.Create(this, "WindowYSize", string.Empty, string.Empty, StrategyParameterFacets, 1, null, null);

            WindowXOffset = ValueParameter<int>.Create(this, "WindowXOffset", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            WindowYOffset = ValueParameter<int>.Create(this, "WindowYOffset", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);

            // A special 'representative' grid item is { -1, -1 } for this value
            RepresentativeItemGridXPosition = ValueParameter<int>.Create(this, "RepresentativeItemGridXPosition", string.Empty, string.Empty, StrategyParameterFacets, -1, null, null);
            RepresentativeItemGridYPosition = ValueParameter<int>.Create(this, "RepresentativeItemGridYPosition", string.Empty, string.Empty, StrategyParameterFacets, -1, null, null);

            FirstZPositionInWindow = ValueParameter<int>.Create(this, "FirstZPositionInWindow", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            MaxFirstZPositionInWindow = ValueParameter<int>.Create(this, "MaxFirstZPositionInWindow", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            LastZPositionInWindow = ValueParameter<int>.Create(this, "LastZPositionInWindow", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            // Scroll units start at 1; the standard Z and time configurations below may later tie
            // them to the window size.
            ZColumnScrollUnit = ValueParameter<int>.Create(this, "ZColumnScrollUnit", string.Empty, string.Empty, StrategyParameterFacets, 1, null, null);
            ZWindowScrollUnit = ValueParameter<int>.Create(this, "ZWindowScrollUnit", string.Empty, string.Empty, StrategyParameterFacets, 1, null, null);

            FirstTimePositionInWindow = ValueParameter<int>.Create(this, "FirstTimePositionInWindow", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            MaxFirstTimePositionInWindow = ValueParameter<int>.Create(this, "MaxFirstTimePositionInWindow", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            LastTimePositionInWindow = ValueParameter<int>.Create(this, "LastTimePositionInWindow", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);
            TimeColumnScrollUnit = ValueParameter<int>.Create(this, "TimeColumnScrollUnit", string.Empty, string.Empty, StrategyParameterFacets, 1, null, null);
            TimeWindowScrollUnit = ValueParameter<int>.Create(this, "TimeWindowScrollUnit", string.Empty, string.Empty, StrategyParameterFacets, 1, null, null);

            NumberOfDisplayedChannels = ValueParameter<int>.Create(this, "NumberOfDisplayedChannels", string.Empty, string.Empty, StrategyParameterFacets, 0, null, null);

            IsTimeSliderVisible = ValueParameter<bool>.Create(this, "IsTimeSliderVisible", string.Empty, string.Empty, StrategyParameterFacets, false, null, null);
            IsZSliderVisible = ValueParameter<bool>.Create(this, "IsZSliderVisible", string.Empty, string.Empty, StrategyParameterFacets, false, null, null);

            // Runs again on plane changes, since the number of time steps may differ, and when
            // MaxFirstTimePositionInWindow changes value.
            AddValueChangeHandler(IsTimeSliderVisible, ChangeMode.ValueAndDatasetPlanes, () =>
                IsTimeSliderVisible.SetValue((DoesTimeStepChangeCollection && Dataset.NumberOfTimeSteps > 1)
                                             || MaxFirstTimePositionInWindow.GetValue() > 0), MaxFirstTimePositionInWindow);

            // Same rule as the time slider, using the Z step count and MaxFirstZPositionInWindow.
            AddValueChangeHandler(IsZSliderVisible, ChangeMode.ValueAndDatasetPlanes, () =>
                IsZSliderVisible.SetValue((DoesZStepChangeCollection && Dataset.NumberOfZSteps > 1) ||
                                          MaxFirstZPositionInWindow.GetValue() > 0), MaxFirstZPositionInWindow);

            // Only registered with grid settings present, because DisplayedChannelCount is the
            // parameter it depends on.
            if (GridSettings != null)
            {
                AddValueChangeHandler(NumberOfDisplayedChannels, ChangeMode.Value, () =>
                    NumberOfDisplayedChannels.SetValue(GridSettings == null ? 0 : GridSettings.DisplayedChannelCount.GetValue()), GridSettings.DisplayedChannelCount);
            }

            // Without a dataset there are no plane change notifications, so DatasetPlanes handlers
            // then run only once, at registration.
            if (Dataset != null)
                Dataset.PlaneCollectionChanged += _HandleDatasetPlanesChanged;

            _initialized = true;
        }

        /// <summary>
        /// Any stage position change is treated as a new dataset, whatever the Z and time flags
        /// say.
        /// </summary>
        private void _HandleStagePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            _OnNewDataset();
        }

        /// <summary>
        /// Z changes matter only when they change the displayed collection; otherwise the Z
        /// handlers deal with them.
        /// </summary>
        private void _HandleZPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DoesZStepChangeCollection)
            {
                _OnNewDataset();
            }
        }

        private void _HandleTimePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DoesTimeStepChangeCollection)
            {
                _OnNewDataset();
            }
        }

        /// <summary>
        /// Wires the Z window so that it can start at any Z step: its maximum first position is the
        /// last step index, and scrolling moves one step at a time, by column or by window.
        /// </summary>
        protected void ConfigureStandardZHandlers()
        {
            // FirstZPositionInWindow changed when current z changes +
            // when MaxFirstZPosition changes
            AddValueChangeHandler(FirstZPositionInWindow, ChangeMode.Value, () =>
            {
                // Registered before MaxFirstZPositionInWindow's handler, so on its first run it
                // sees that parameter at its default 0; later value changes of either dependency
                // recompute it. Example: 5 Z steps and current step 3 give min(3, 4) = 3.
                FirstZPositionInWindow.SetValue(GridSettings == null
                                                    ? 0
                                                    : Math.Min(LimitedZStep, MaxFirstZPositionInWindow.GetValue()));
            }, GridSettings.CurrentZStep, MaxFirstZPositionInWindow);

            // LastZPositionInWindow triggered by current Z change
            AddValueChangeHandler(LastZPositionInWindow, ChangeMode.Value,
                                  () => LastZPositionInWindow.SetValue(LimitedZStep),
                                  GridSettings.CurrentZStep);

            // Fixed scroll units with no handler, so they keep these values.
            ZColumnScrollUnit.SetValue(1);
            ZWindowScrollUnit.SetValue(1);

            // MaxFirstZPositionInWindows depends on current dataset planes
            AddValueChangeHandler(MaxFirstZPositionInWindow, ChangeMode.DatasetPlanes,
                                  () => MaxFirstZPositionInWindow.SetValue(Dataset == null
                                                                               ? 0
                                                                               : (Dataset.NumberOfZSteps - 1)));
        }

        /// <summary>
        /// Wires the time window; the caller supplies how the first and last visible time positions
        /// are worked out from the current state.
        /// </summary>
        protected void ConfigureStandardTimeHandlers(Func<int> getFirstTimePositionInWindow,
                                                     Func<int> getLastTimePositionInWindow)
        {
            AddValueChangeHandler(FirstTimePositionInWindow, ChangeMode.Value, () =>
                FirstTimePositionInWindow.SetValue(getFirstTimePositionInWindow()),
                GridSettings.CurrentTimeStep, MaxFirstTimePositionInWindow);

            // The furthest start that still fills the window: 10 time steps and WindowXSize 4 give
            // 6, while a window of 12 gives max(-2, 0) = 0, meaning no scrolling.
            AddValueChangeHandler(MaxFirstTimePositionInWindow, ChangeMode.ValueAndDatasetPlanes, () =>
                MaxFirstTimePositionInWindow.SetValue(Dataset == null
                                                          ? 0
                                                          : (Math.Max(Dataset.NumberOfTimeSteps - WindowXSize.GetValue(),
                                                                      0))), WindowXSize);

            // Recomputed whenever the current time step, the window width or the grid width
            // changes, and also on plane changes.
            AddValueChangeHandler(LastTimePositionInWindow, ChangeMode.ValueAndDatasetPlanes, () =>
                LastTimePositionInWindow.SetValue(getLastTimePositionInWindow()),
                GridSettings.CurrentTimeStep, WindowXSize, GridXSize);

            TimeColumnScrollUnit.SetValue(1);

            // A window scroll moves by one full window width, so it follows WindowXSize.
            AddValueChangeHandler(TimeWindowScrollUnit, ChangeMode.Value,
                                  () => TimeWindowScrollUnit.SetValue(WindowXSize.GetValue()), WindowXSize);
        }

        /// <summary>
        /// Removes the dependency registered by each helper and detaches from the dataset and grid
        /// settings, so no handler of this strategy runs afterwards.
        /// </summary>
        public void Close()
        {
            foreach (var valueChangeHelper in _valueChangeHelpers)
            {
                valueChangeHelper.RemoveChangeHandler();
            }

            if (Dataset != null)
                Dataset.PlaneCollectionChanged -= _HandleDatasetPlanesChanged;

            if (GridSettings != null)
            {
                GridSettings.CurrentStagePosition.PropertyChanged -= _HandleStagePositionChanged;
                GridSettings.CurrentZStep.PropertyChanged -= _HandleZPositionChanged;
                GridSettings.CurrentTimeStep.PropertyChanged -= _HandleTimePositionChanged;
            }
        }

        /// <summary>
        /// Plane actions run first so that listeners to DatasetPlanesChanged read updated
        /// parameters.
        /// </summary>
        private void _HandleDatasetPlanesChanged(object sender, DatasetPlanesChangedEventArgs e)
        {
            foreach (var action in _planeChangeActions)
            {
                action();
            }
            RaisePropertyChangedEvent("DatasetPlanesChanged");
        }

        private void _OnNewDataset()
        {
            if (_initialized) RaisePropertyChangedEvent("NewDataset");
        }

        /// <summary>
        /// Lets callers force the NewDataset notification without changing the dataset or
        /// positions.
        /// </summary>
        public void TriggerReset()
        {
            _OnNewDataset();
        }

        /// <summary>
        /// dependedOnParameters are used only for Value and ValueAndDatasetPlanes; with
        /// DatasetPlanes alone they are ignored. Each dependency gets its own helper, so a handler
        /// with three dependencies is wired three times and runs on any of them.
        /// </summary>
        protected void AddValueChangeHandler(ValueParameter strategyParameter, ChangeMode changeMode, Action changeHandler,
                                             params ValueParameter<int>[] dependedOnParameters)
        {
            if (changeMode == ChangeMode.Value || changeMode == ChangeMode.ValueAndDatasetPlanes)
            {
                foreach (var paramerer in dependedOnParameters)
                {
                    var changeHelper = new ValueChangeHelper(strategyParameter, paramerer, changeHandler);
                    _valueChangeHelpers.Add(changeHelper);
                }
            }

            // Order of registration is the order these actions run on a plane change.
            if (changeMode == ChangeMode.ValueAndDatasetPlanes || changeMode == ChangeMode.DatasetPlanes)
            {
                _planeChangeActions.Add(changeHandler);
            }

            // Call event handler immediately to get the parameter into a valid state
            changeHandler();
        }

        /// <summary>
        /// Links one strategy parameter to one parameter it depends on and calls the shared
        /// recompute action on value changes only.
        /// </summary>
        private class ValueChangeHelper
        {
            private readonly ValueParameter _strategyParameter;
            private readonly ValueParameter _dependedOnParameter;
            private readonly Action _handleValueChange;

            public ValueChangeHelper(ValueParameter strategyParameter, ValueParameter dependedOnParameter, Action handleValueChange)
            {
                _strategyParameter = strategyParameter;
                _dependedOnParameter = dependedOnParameter;
                _handleValueChange = handleValueChange;

                // Registers the dependency at once, so the helper is active from construction
                // until RemoveChangeHandler.
                _strategyParameter.AddDependencyOn(_dependedOnParameter, _HandleValueChange);
            }

            /// <summary>
            /// Ignores changes of the Enabled, Visible and Limits facets, so only a new value
            /// triggers the recompute.
            /// </summary>
            private void _HandleValueChange(Facets facet)
            {
                if (facet == Facets.Value)
                {
                    _handleValueChange();
                }
            }

            /// <summary>
            /// Removes the dependency registered in the constructor for this pair.
            /// </summary>
            public void RemoveChangeHandler()
            {
                _strategyParameter.RemoveDependencyOn(_dependedOnParameter);
            }
        }

    }
}
