// Stands in for the data series of the outside SciChart WPF charting library (Abt.Controls.SciChart in
// Abt.Controls.SciChart.Wpf), which is not served here. An x-y series keeps its points in two lists; a
// data-series set is the list of series a chart surface shows.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Abt.Controls.SciChart
{
    public enum SearchMode
    {
        Exact,
        Nearest,
        RoundDown,
        RoundUp
    }

    public interface IDataSeries
    {
        int Count { get; }

        IList XValues { get; }

        IList YValues { get; }

        string SeriesName { get; set; }
    }

    public interface IXyDataSeries<TX, TY> : IDataSeries
    {
        new IList<TX> XValues { get; }

        new IList<TY> YValues { get; }

        void Append(TX x, TY y);

        void Append(IEnumerable<TX> x, IEnumerable<TY> y);
    }

    public class XyDataSeries<TX, TY> : IXyDataSeries<TX, TY>
    {
        private readonly List<TX> _xValues = new List<TX>();
        private readonly List<TY> _yValues = new List<TY>();

        public int Count { get { return _xValues.Count; } }

        public IList<TX> XValues { get { return _xValues; } }

        public IList<TY> YValues { get { return _yValues; } }

        IList IDataSeries.XValues { get { return _xValues; } }

        IList IDataSeries.YValues { get { return _yValues; } }

        public string SeriesName { get; set; }

        public void Append(TX x, TY y)
        {
            _xValues.Add(x);
            _yValues.Add(y);
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            _xValues.AddRange(x);
            _yValues.AddRange(y);
        }
    }

    public interface IDataSeriesSet : IList<IDataSeries>
    {
    }

    public class DataSeriesSet<TX, TY> : ObservableCollection<IDataSeries>, IDataSeriesSet
    {
        public IXyDataSeries<TX, TY> AddSeries()
        {
            var series = new XyDataSeries<TX, TY>();
            Add(series);
            return series;
        }
    }
}

namespace Abt.Controls.SciChart.Extensions
{
    using System;

    public static class DataSeriesExtensions
    {
        /// <summary>
        /// Index of the point whose x value equals x (Exact, -1 if none) or lies nearest to it.
        /// </summary>
        public static int FindIndex(this IDataSeries series, double x, SearchMode searchMode)
        {
            var distances = series.XValues.Cast<object>().Select(value => Math.Abs(Convert.ToDouble(value) - x)).ToList();
            if (distances.Count == 0)
            {
                return -1;
            }
            var nearest = distances.IndexOf(distances.Min());
            return searchMode == SearchMode.Exact && distances[nearest] != 0 ? -1 : nearest;
        }
    }
}
