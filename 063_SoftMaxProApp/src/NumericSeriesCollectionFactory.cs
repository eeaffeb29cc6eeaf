/*
 * Chooses a numeric series collection class from the axis's Name string and builds it from the
 * view model's plot options and plots.
 */
using System;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    public class NumericSeriesCollectionFactory : INumericSeriesCollectionFactory
    {
        public INumericSeriesCollection Create(IGraphPlotControlVM graphPlotControlVm, IAxisType barGraphAxis, AllowPointDelegate allowPointDelegate)
        {
            switch (barGraphAxis.Name)
            {
                // Only the evenly spaced collection receives the point filter delegate; the other
                // two do not get it.
                case ("EvenlySpacedAxis"):
                    {
                        return new EvenlySpacedNumericSeriesCollection(graphPlotControlVm.GraphPlotOptions, graphPlotControlVm.Plots, allowPointDelegate);
                    }
                case ("SeparatedAxis"):
                    return new SeparatedNumericSeriesCollection(graphPlotControlVm.GraphPlotOptions, graphPlotControlVm.Plots);
                case ("XYSeriesAxis"):
                    {
                        return new XYNumericSeriesCollection(graphPlotControlVm.GraphPlotOptions, graphPlotControlVm.Plots);
                    }
                // Names are matched exactly and case-sensitively; any other name throws.
                default:
                    throw (new Exception("Invalid Axis Type"));
            }
        }
    }
}
