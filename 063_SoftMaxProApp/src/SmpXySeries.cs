/*
 * Wraps one trace view model as a chart XY series. The constructor gives the series the trace's
 * colour and name, then copies the trace's points into it, optionally ordered by X. An empty trace
 * is drawn as a single point at the origin and flagged as a dummy, which ShowSymbols reads to hide
 * its marker.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.UltraChart.Resources.Appearance;
using GALRARIX.PlateControl.WellControls.ViewModel;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;
using System.Drawing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Globalization;

namespace SoftMaxProApp
{
    /// <summary>
    /// Extends the Infragisitcs XYSeries to provide access to the TraceVM and other convenience methods.
    /// </summary>
    public class SmpXySeries : XYSeries
    {
        public SmpXySeries(TraceVM traceVM, bool sortByX)
        {
            mTraceVM = traceVM;
            SetSeriesColor();
            Label = traceVM.Name;
            RenderSeries(sortByX);
        }

        public SmpXySeries(TraceVM traceVM) : this(traceVM, false)
        {

        }

        public TraceVM TraceVM { get { return mTraceVM; } }

        public bool ShowSymbols
        {
            // This is false for dummy traces, so the placeholder point at the origin shows no
            // symbol; it depends on RenderSeries having set the flag.
            get { return mTraceVM.ShowSymbols && !mTraceVM.DummyPointTrace; }
        }

        public int LastPlotDataIndex
        {
            get { return mLastPlotDataIndex; }
            set { mLastPlotDataIndex = value; }
        }

        public Image GetSymbolImage()
        {
            // The trace's WPF colour is rebuilt channel by channel as a System.Drawing colour, and
            // SymbolsSize is used for both width and height.
            return ImageFactory.GetImage(mTraceVM.SymbolName, System.Drawing.Color.FromArgb(mTraceVM.Color.A, mTraceVM.Color.R, mTraceVM.Color.G, mTraceVM.Color.B), mTraceVM.SymbolsSize, mTraceVM.SymbolsSize);
        }

	    public bool IsSeriesFor(TraceVM traceVM)
	    {
			// Compares by reference, so an equal but separate trace view model does not match.
			return ReferenceEquals(traceVM, mTraceVM);
		}

        private void SetSeriesColor()
        {
            var pe = new PaintElement(Color.FromArgb(mTraceVM.Color.A,mTraceVM.Color.R, mTraceVM.Color.G, mTraceVM.Color.B));
            PEs.Add(pe);
        }

        private static int ComparePointsXAscending(Point p1, Point p2)
        {
            if (p1.X < p2.X)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        private void RenderSeries(bool sortByX)
        {
            var points = new List<Point>();
            Points.Clear();
            if (mTraceVM.GetPointsCount() == 0)
            {
                points.Add(new Point(0,0));
                mTraceVM.DummyPointTrace = true;
            }
            else
            {
                mTraceVM.DummyPointTrace = false;
                points = mTraceVM.GetPoints().ToList();
            }

            if (sortByX)
            {
                points.Sort(ComparePointsXAscending);
            }

            foreach (var p in points)
            {
                // Each point's label is its X value formatted in the current culture.
                var xydp = new XYDataPoint(p.X, p.Y, p.X.ToString(CultureInfo.CurrentCulture), false);
                Points.Add(xydp);
            }
        }

        private readonly TraceVM mTraceVM;

        /// <summary>
        /// Starts at -1; only callers of the setter change it.
        /// </summary>
        private int mLastPlotDataIndex = -1;
    }
}
