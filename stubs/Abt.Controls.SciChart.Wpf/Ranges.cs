// Stands in for the value ranges of the outside SciChart WPF charting library (Abt.Controls.SciChart in
// Abt.Controls.SciChart.Wpf), which is not served here. A range keeps its minimum and maximum.
using System;

namespace Abt.Controls.SciChart
{
    public interface IRange
    {
        DoubleRange AsDoubleRange();
    }

    public class Range<T> : IRange where T : IComparable
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public virtual DoubleRange AsDoubleRange()
        {
            return new DoubleRange(Convert.ToDouble(Min), Convert.ToDouble(Max));
        }
    }

    public class DoubleRange : Range<double>
    {
        public DoubleRange(double min, double max) : base(min, max)
        {
        }

        public double Diff { get { return Max - Min; } }

        public override DoubleRange AsDoubleRange()
        {
            return this;
        }
    }
}
