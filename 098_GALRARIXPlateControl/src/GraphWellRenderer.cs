/*
 * Draws a set of data traces as polylines scaled into the control's content area, reducing a trace
 * to a lowest and highest point per pixel column when it has more than twice as many points as
 * columns. Changes to Traces, to any trace's points, to DataRange or to DataChange only set a
 * dirty flag and request layout, and the next ArrangeOverride rebuilds through _RecreateGeometries
 * and BuildReductionGeometry. Each trace is reduced by a ThumbCalcWell into its own point list:
 * synchronously for one trace, on the thread pool for several. The lists are then frozen into
 * PathGeometry objects and drawn into one DrawingVisual, which a later plain resize only rescales
 * with a matrix transform.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using GALRARIX.CommonComponents.ThreadSynchronization;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace GALRARIX.PlateControl
{
    public class GraphWellRenderer : WellRendererBase
    {
        /// <summary>
        /// Changing the collection moves the PointsChanged subscriptions from the old traces to the
        /// new ones, so later point edits also trigger a rebuild.
        /// </summary>
        public static readonly DependencyProperty TracesProperty = DependencyProperty.Register(
            "Traces", typeof (IEnumerable<TraceVM>), typeof (GraphWellRenderer),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender, OnTracesChanged));

        private static readonly Stopwatch geometryWatch = new Stopwatch();
        private static int counter = 0;

        /// <summary>
        /// Per-trace geometries from the latest rebuild, in Traces order; geometries of empty
        /// traces stay empty and unfrozen.
        /// </summary>
        private List<PathGeometry> mListGeometry;
        private bool mVisualIsDirty;
        /// <summary>
        /// Content size the current visual was built for; ArrangeOverride divides the new size by
        /// it to get the rescale factors.
        /// </summary>
        private Size mVisualSize;

        protected override Size MeasureOverride(Size availableSize)
        {
            // The height is fixed at MinHeight plus the label strip and one pixel, independent of
            // the data; unconstrained width is reported as zero.
            var width = double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width;
            var height = MinHeight + LabelHeight + 1;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The content area drops one pixel of width and the label strip plus one pixel of
            // height, clamped at zero: 201x120 with LabelHeight 19 gives 200x100.
            var newVisSize = new Size(Math.Max(0, finalSize.Width - 1), Math.Max(0, finalSize.Height - LabelHeight - 1));
            // A full rebuild happens only when there is no visual yet, data changed or the visual
            // was built at zero size; a plain resize reuses the built geometry.
            if (MainContentVisual == null || mVisualIsDirty || mVisualSize.Width <= 0 || mVisualSize.Height <= 0)
            {
                _RecreateGeometries(newVisSize);
            }
            else
            {
                if (MainContentVisual != null)
                {
                    var t = MainContentVisual.Transform as MatrixTransform;
                    if (t == null)
                    {
                        // Factors are new size over build size: a visual built at 100x50 and
                        // arranged at 200x50 is scaled by 2 in X and 1 in Y. The zero-size check
                        // above keeps these divisions finite.
                        MainContentVisual.Transform = new MatrixTransform(newVisSize.Width / mVisualSize.Width, 0,
                                                                          0, newVisSize.Height / mVisualSize.Height, 0, 0);
                    }
                    else
                    {
                        var matrix = new Matrix(newVisSize.Width / mVisualSize.Width, 0,
                                                0, newVisSize.Height / mVisualSize.Height, 0, 0);

                        t.Matrix = matrix;
                    }
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        public IEnumerable<TraceVM> Traces
        {
            get { return (IEnumerable<TraceVM>) GetValue(TracesProperty); }
            set { SetValue(TracesProperty, value); }
        }

        private static void OnTracesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (GraphWellRenderer) d;
            var oldTraces = (IEnumerable<TraceVM>) e.OldValue;
            var newTraces = that.Traces;
            that.OnTracesChanged(oldTraces, newTraces);
        }

        protected virtual void OnTracesChanged(IEnumerable<TraceVM> oldTraces, IEnumerable<TraceVM> newTraces)
        {
            if (oldTraces != null)
            {
                // Each collection is copied with ToList before handlers change, and the old traces
                // are unsubscribed so they stop triggering rebuilds of this renderer.
                oldTraces.ToList().ForEach(trace => trace.PointsChanged -= TracePointsChanged);
            }

            if (newTraces != null)
            {
                newTraces.ToList().ForEach(trace => trace.PointsChanged += TracePointsChanged);
            }

            _InvalidateGeometries();
        }

        private void TracePointsChanged(object sender, EventArgs e)
        {
            _InvalidateGeometries();
        }

        /// <summary>
        /// Registered with no layout or render flags; a change reaches the screen only through
        /// _InvalidateGeometries in the callback.
        /// </summary>
        public static readonly DependencyProperty DataRangeProperty =
            DependencyProperty.Register("DataRange", typeof (Rect), typeof (GraphWellRenderer),
                new FrameworkPropertyMetadata(Rect.Empty,
                    FrameworkPropertyMetadataOptions.None, OnDataRangeChanged));

        public Rect DataRange
        {
            get { return (Rect) GetValue(DataRangeProperty); }
            set { SetValue(DataRangeProperty, value); }
        }

        private static void OnDataRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (GraphWellRenderer) d;
            var oldDataRange = (Rect) e.OldValue;
            var newDataRange = that.DataRange;
            that.OnDataRangeChanged(oldDataRange, newDataRange);
        }

        protected virtual void OnDataRangeChanged(Rect oldDataRange, Rect newDataRange)
        {
            _InvalidateGeometries();
        }

        /// <summary>
        /// Carries no data of its own: a new value only forces a rebuild. The property system calls
        /// the change callback only when the value differs, so callers must set a different value,
        /// such as an incremented one.
        /// </summary>
        public static readonly DependencyProperty DataChangeProperty =
            DependencyProperty.Register("DataChange", typeof (int), typeof (GraphWellRenderer),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.None, OnDataChangeChanged));

        public int DataChange
        {
            get { return (int) GetValue(DataChangeProperty); }
            set { SetValue(DataChangeProperty, value); }
        }

        private static void OnDataChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (GraphWellRenderer) d;
            var oldDataChange = (int) e.OldValue;
            var newDataChange = that.DataChange;
            that.OnDataChangeChanged(oldDataChange, newDataChange);
        }

        protected virtual void OnDataChangeChanged(int oldDataChange, int newDataChange)
        {
            _InvalidateGeometries();
        }

        /// <summary>
        /// Builds arrayNum independent empty lists; a negative capacity, as BuildReductionGeometry
        /// passes, gives each list the default capacity.
        /// </summary>
        private static List<List<T>> CreateEmptyArrayList<T>(int arrayNum, int capacity)
        {
            var output = new List<List<T>>(arrayNum);
            for (var i = 0; i < arrayNum; i++)
            {
                if (capacity > -1)
                {
                    output.Add(new List<T>(capacity));
                }
                else
                {
                    output.Add(new List<T>());
                }
            }

            return output;
        }

        internal static class ThreadHelper
        {
            public static void SetThreadsLimits(int numberOutArrays)
            {
                // These settings are process-wide and persist. For 20 traces the minimum becomes
                // 10 + 8 = 18 worker and completion-port threads if the worker minimum is lower,
                // and the maximum becomes 28 only if the worker maximum is below 20.
                var minWorkThreads = numberOutArrays/2;
                var threadsOffset = 8;

                int minWT;
                int minCT;
                ThreadPool.GetMinThreads(out minWT, out minCT);

                int maxWT;
                int maxCT;
                ThreadPool.GetMaxThreads(out maxWT, out maxCT);

                if (minWT < minWorkThreads + threadsOffset)
                {
                    ThreadPool.SetMinThreads(minWorkThreads + threadsOffset, minWorkThreads + threadsOffset);
                }

                if (maxWT < numberOutArrays)
                {
                    ThreadPool.SetMaxThreads(numberOutArrays + threadsOffset, numberOutArrays + threadsOffset);
                }
            }
        }

        /// <summary>
        /// Reduces one trace into its own output list, so parallel instances never share a list.
        /// Each column gets the lowest and highest point of its group of input points, in X order
        /// and already mapped to pixels by Rescale.
        /// </summary>
        private class ThumbCalcWell : ObjectThreadPoolBase
        {
            private IEnumerable<Point> _Points;
            private List<Point> _OutValues;
            private int _totalPoints;
            private int _samplesPerThumbnail;
            private double _dRem;
            private Rect _dataRange;
            private int _width;
            private double _scaleX;
            private double _scaleY;

            public static ThumbCalcWell CreateThumbCalcWell(
                CreateThumbCalcWellParams createThumbCalcWellParams)
            {
                return new ThumbCalcWell(createThumbCalcWellParams.Points, createThumbCalcWellParams.OutValues,
                    createThumbCalcWellParams.Width, createThumbCalcWellParams.Sync,
                    createThumbCalcWellParams.DataRange, createThumbCalcWellParams.ScaleX,
                    createThumbCalcWellParams.ScaleY);
            }

            private int _dataExtra = -1;

            private ThumbCalcWell(
                IEnumerable<Point> points, List<Point> outValues, int width,
                ThreadSynchronization sync, Rect dataRange, double scaleX, double scaleY) : base(sync)
            {
                _dataRange = dataRange;
                _Points = points;
                _width = width;
                _OutValues = outValues;
                _totalPoints = _Points.Count();
                _scaleX = scaleX;
                _scaleY = scaleY;

                long remainder;
                // Width must be nonzero, since Math.DivRem throws on a zero divisor. With 1050
                // points and width 100 each column takes 10 points, and the remainder 50 gives
                // _dRem = 0.5; fewer points than columns still give one point per group.
                _samplesPerThumbnail = (int) Math.DivRem(_Points.Count(), width, out remainder);
                _samplesPerThumbnail = Math.Max(_samplesPerThumbnail, 1);

                if (remainder != 0)
                {
                    _dataExtra = (int) Math.Round(width/(double) remainder);
                    _dRem = remainder/(double) width;
                }
            }

            /// <summary>
            /// Clamps only the upper bounds, X to DataRange.Right and Y to DataRange.Bottom, after
            /// rounding Y to 8 decimals, then flips Y so larger values sit higher: with DataRange
            /// (0,0,10,5) and both scales 20, the point (2,1) maps to (40, 80).
            /// </summary>
            private Point Rescale(Point pointIn)
            {
                var val1 = pointIn.X;
                var val2 = pointIn.Y;

                val2 = Math.Round(val2, 8);

                var maxDataRange = _dataRange.Right;
                val1 = val1 > maxDataRange ? maxDataRange : val1;
                var maxDataRangebottom = _dataRange.Bottom;
                val2 = val2 > maxDataRangebottom ? maxDataRangebottom : val2;

                pointIn.X = (val1 - _dataRange.Left)*_scaleX;
                pointIn.Y = (_dataRange.Height + _dataRange.Top - val2)*_scaleY;
                return pointIn;
            }

            public bool Calculate()
            {
                return Execute();
            }

            /// <summary>
            /// Any exception yields false; points already added to the output list stay there.
            /// </summary>
            protected override bool Execute()
            {
                try
                {
                    if (_Points == null || _Points.Count() == 0)
                    {
                        return true;
                    }

                    // With at most two points per column there is nothing to reduce: width 100 and
                    // 150 points copies all 150 rescaled points.
                    if ((_width*2) >= _totalPoints)
                    {
                        return CopyAllData();
                    }

                    var c = 0;
                    var i = 0;
                    var dRem = _dRem;

                    while (i < _totalPoints)
                    {
                        var maxVal = _Points.ElementAtOrDefault(i);
                        var minVal = maxVal;
                        for (var j = 0; j < _samplesPerThumbnail && i < _totalPoints; i++, j++)
                        {
                            var val = _Points.ElementAtOrDefault(i);
                            if (val.Y > maxVal.Y)
                            {
                                maxVal = val;
                            }
                            else if (val.Y < minVal.Y)
                            {
                                minVal = val;
                            }
                        }

                        // A trailing group past the last column is scanned but produces no output.
                        if (c < _width)
                        {
                            // dRem gains _dRem per column and each time it reaches 1 the column
                            // takes one extra point and 1 is subtracted. With _dRem 0.5 columns
                            // alternate between 10 and 11 points, covering all 1050 points in 100
                            // columns.
                            if (dRem >= 1)
                            {
                                var val = _Points.ElementAtOrDefault(i);
                                if (val.Y > maxVal.Y)
                                {
                                    maxVal = val;
                                }
                                else if (val.Y < minVal.Y)
                                {
                                    minVal = val;
                                }
                                i++;
                                dRem--;
                            }

                            minVal = Rescale(minVal);
                            maxVal = Rescale(maxVal);
                            // The pair goes in left point first so the polyline never steps
                            // backwards in X.
                            if (minVal.X < maxVal.X)
                            {
                                _OutValues.Add(minVal);
                                _OutValues.Add(maxVal);
                            }
                            else
                            {
                                _OutValues.Add(maxVal);
                                _OutValues.Add(minVal);
                            }
                        }

                        c++;
                        dRem += _dRem;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }

            private bool CopyAllData()
            {
                for (int totalPoints = _Points.Count(), i = 0; i < totalPoints; i++)
                {
                    _OutValues.Add(Rescale(_Points.ElementAtOrDefault(i)));
                }
                return true;
            }
        }

        /// <summary>
        /// Milliseconds to wait for all parallel reductions, i.e. 60 seconds.
        /// </summary>
        private static int c_calculationTimeout = 60000;

        /// <summary>
        /// Produces one PathGeometry per trace and a DrawingVisual drawing them with each trace's
        /// Pen and no fill, in trace order so later traces paint over earlier ones. On timeout
        /// graphVisual is null and reducedDataOut holds only empty geometries.
        /// </summary>
        public static void BuildReductionGeometry(
            IEnumerable<TraceVM> rawData, out List<PathGeometry> reducedDataOut, double width,
            Rect dataRange, double scaleX, double scaleY, out DrawingVisual graphVisual)
        {
            geometryWatch.Start();
            counter++;
            var numberOutArrays = rawData.Count();
            reducedDataOut = new List<PathGeometry>(numberOutArrays);
            var lineSegments = new List<PolyLineSegment>(numberOutArrays);
            var pathFigures = new List<PathFigure>(numberOutArrays);
            var valuesListPoints = CreateEmptyArrayList<Point>(numberOutArrays, -1);
            for (var i = 0; i < numberOutArrays; i++)
            {
                reducedDataOut.Add(new PathGeometry());
                pathFigures.Add(new PathFigure());
                lineSegments.Add(new PolyLineSegment() {IsSmoothJoin = true});
            }

            var threadsincroPoints = new ThreadSynchronization(numberOutArrays);
            // One parameter object serves every trace; this works because CreateThumbCalcWell
            // passes Points and OutValues into the new instance before the next iteration
            // overwrites them. Width is truncated to whole pixel columns.
            var threadParameters = new CreateThumbCalcWellParams((int) width, threadsincroPoints, dataRange, scaleX,
                scaleY);

            // A single trace is reduced on the calling thread, leaving the thread pool settings
            // untouched.
            if (numberOutArrays == 1)
            {
                threadParameters.Points = rawData.ElementAt(0).GetPoints();
                threadParameters.OutValues = valuesListPoints[0];
                ThumbCalcWell.CreateThumbCalcWell(threadParameters).Calculate();
            }
            else
            {
                ThreadHelper.SetThreadsLimits(numberOutArrays);
                for (var i = 0; i < numberOutArrays; i++)
                {
                    threadParameters.Points = rawData.ElementAt(i).GetPoints();
                    threadParameters.OutValues = valuesListPoints[i];
                    ThreadPool.QueueUserWorkItem(
                        ThumbCalcWell.CreateThumbCalcWell(threadParameters).ThreadPoolCallback);
                }

                var threadsDonePoints = threadsincroPoints.Complete;
                // Blocks the calling thread until every queued reduction has signalled through the
                // shared ThreadSynchronization or the timeout passes.
                if (!threadsDonePoints.WaitOne(c_calculationTimeout))
                {
                    graphVisual = null;
                    return;
                }
                threadsincroPoints.Reset(numberOutArrays);
            }

            for (var i = 0; i < numberOutArrays; i++)
            {
                // The first reduced point becomes the figure's start and the rest become polyline
                // points; freezing makes each finished geometry immutable.
                if (valuesListPoints[i].Count != 0)
                {
                    pathFigures[i].StartPoint = valuesListPoints[i][0];
                    for (var j = 1; j < valuesListPoints[i].Count; j++)
                    {
                        lineSegments[i].Points.Add(valuesListPoints[i][j]);
                    }
                    pathFigures[i].Segments.Add(lineSegments[i]);
                    reducedDataOut[i].Figures.Add(pathFigures[i]);
                    reducedDataOut[i].Freeze();
                }
            }

            graphVisual = new DrawingVisual();
            DrawingContext drawingVisual = graphVisual.RenderOpen();
            for (var i = 0; i < reducedDataOut.Count(); i++)
            {
                var rawDataTemp = rawData.ElementAtOrDefault(i);
                var reducedDataOutTemp = reducedDataOut.ElementAtOrDefault(i);
                drawingVisual.DrawGeometry(null, rawDataTemp.Pen, reducedDataOutTemp);
            }
            drawingVisual.Close();
        }

        /// <summary>
        /// Only marks the visual dirty and requests layout, so several changes in a row lead to one
        /// rebuild at the next arrange.
        /// </summary>
        private void _InvalidateGeometries()
        {
            mVisualIsDirty = true;
            InvalidateMeasure();
        }

        /// <summary>
        /// The old visual is dropped first, so when Traces is null, the range is empty, a scale is
        /// NaN or the build times out, no visual remains and the next arrange rebuilds because
        /// MainContentVisual is null.
        /// </summary>
        private void _RecreateGeometries(Size size)
        {
            mVisualIsDirty = false;
            mVisualSize = size;

            if (MainContentVisual != null)
            {
                MainContentVisual = null;
            }

            if (Traces != null)
            {
                if (!DataRange.IsEmpty)
                {
                    // Pixels per data unit: 200 content pixels over a range 10 wide give scaleX
                    // 20. NaN comes from 0/0, such as zero content height with a zero-height
                    // range.
                    double scaleX = size.Width/DataRange.Width;
                    double scaleY = size.Height/DataRange.Height;

                    if (double.IsNaN(scaleX) || double.IsNaN(scaleY))
                    {
                        return;
                    }

                    DrawingVisual visual;
                    BuildReductionGeometry(Traces, out mListGeometry, size.Width, DataRange, scaleX, scaleY, out visual);
                    if (visual != null)
                    {
                        MainContentVisual = visual;
                    }
                }
            }
        }
    }
}
