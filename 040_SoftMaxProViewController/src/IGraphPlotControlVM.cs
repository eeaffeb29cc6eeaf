/*
 * Declares the view-model contracts for graphs. IGraphPlotControlVM holds a graph's type, options,
 * title, axis ranges and plots. IGraphPlotVM describes one plot: its data trace, error traces,
 * curve-fit parameters, fit trace and confidence and prediction band traces. The control raises
 * DataUpdated, and each plot reports changes through INotifyPropertyChanged.
 */
namespace SoftMaxPro.ViewController
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using DocumentModelWrapper;

  public interface IGraphPlotControlVM
  {
    GraphType GraphType { get; }
    IGraphOptions GraphPlotOptions { get; }

    double XAxisRangeMin { get; }
    double XAxisRangeMax { get; }
    double YAxisRangeMin { get; }
    double YAxisRangeMax { get; }

    string GraphTitle { get; }
    IEnumerable<IGraphPlotVM> Plots { get; }

    double MinXValue { get; set; }
    double MaxXValue { get; set; }

    /// <summary>
    /// EditGraphAppearance returns a GraphOptions, the same type CommitAppearanceEditedGraphSection
    /// accepts, so an edited instance can be passed back through that method.
    /// </summary>
    GraphOptions EditGraphAppearance { get; }

    void UpdateGraphOptionsXAndYValues();
    double RoundToNearestScale(double d);
    event EventHandler DataUpdated;
    void CommitAppearanceEditedGraphSection(GraphOptions clonedGraphPlotOptions);
  }

  public interface IGraphPlotVM : INotifyPropertyChanged
  {
    GraphType SelectedGraphType { get; set; }
    GALRARIX.PlateControl.WellControls.ViewModel.TraceVM Trace { get; }
    System.Collections.ObjectModel.Collection<ErrorTraceInfo> ErrorTraceInfo { get; }
    bool IsDependenceProgressBarVisible { get; }
    ObservableCollection<CurveFitParameter> CurveFitParameters { get; }
    Collection<GALRARIX.PlateControl.WellControls.ViewModel.TraceVM> ErrorTraces { get; }
    GALRARIX.PlateControl.WellControls.ViewModel.TraceVM FitTrace { get; }

    IAxisVm XAxis { get; }
    string XAxisSource { get; }
    string DataSourceGroupName { get; }
    IAxisVm YAxis { get; }
    string YAxisSource { get; }
    string Name { get; }

    /// <summary>
    /// Fills the fit trace from an x width and the concrete control view model; kind defaults to
    /// FitTraceKind.FunctionValue.
    /// </summary>
    void FillInFitTrace(double xWidth, GraphPlotControlVM graphPlotControlVM, FitTraceKind kind = FitTraceKind.FunctionValue);

    GALRARIX.PlateControl.WellControls.ViewModel.TraceVM FitCILowerTrace { get; }
    GALRARIX.PlateControl.WellControls.ViewModel.TraceVM FitCIUpperTrace { get; }
    GALRARIX.PlateControl.WellControls.ViewModel.TraceVM FitPILowerTrace { get; }
    GALRARIX.PlateControl.WellControls.ViewModel.TraceVM FitPIUpperTrace { get; }
    bool CalculateConfidenceBand { get;  }
    bool CalculatePredictionBand { get;  }
  }
}
