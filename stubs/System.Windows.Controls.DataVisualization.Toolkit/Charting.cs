// Stands in for the chart of the outside WPF Toolkit (System.Windows.Controls.DataVisualization.Charting
// in System.Windows.Controls.DataVisualization.Toolkit), which is not served here. A chart is a plain
// Control that holds its series; a column series is a plain Control that holds its items source and
// the paths of the values it plots.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public interface ISeries
    {
    }

    [ContentProperty("Series")]
    public class Chart : Control
    {
        private readonly Collection<ISeries> _series = new Collection<ISeries>();

        public Collection<ISeries> Series
        {
            get { return _series; }
        }
    }

    public abstract class Series : Control, ISeries
    {
    }

    public abstract class DataPointSeries : Series
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DataPointSeries), new PropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string IndependentValuePath { get; set; }

        public string DependentValuePath { get; set; }
    }

    public class ColumnSeries : DataPointSeries
    {
    }
}
