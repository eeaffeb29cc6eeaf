using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.CommonComponents.PlateUtility;

namespace GALRARIX.PlateControl.WellControls.ViewModel

{
    /// <summary>
    /// A GraphWell object inherits from WellControlViewModel.
    /// </summary>
    public class GraphWellVM : WellControlViewModel
    {
        #region ----------Private Variables----------
        /// <summary>
        /// May be any sequence; add and remove need it to be a list or collection, or they throw.
        /// </summary>
        private IEnumerable<TraceVM> mTraces;

        /// <summary>
        /// Starts unbounded on both axes until a range is set.
        /// </summary>
        private Rect mDataRange = new Rect(new Point(Double.NegativeInfinity, Double.NegativeInfinity),
                                        new Point(Double.PositiveInfinity, Double.PositiveInfinity));
        /// <summary>
        /// Set by every trace change so Refresh raises point notifications once per batch, not per
        /// point.
        /// </summary>
        private bool mTraceDirty;

        #endregion

        #region ---------Constructors----------

        public GraphWellVM(int index, int rows, int columns)
            : base(index, rows, columns)
        {

        }

        public GraphWellVM(int index, IWellPlate wellPlate)
            : base(index, wellPlate)
        {

        }

        public GraphWellVM(int row, int column, int rows, int columns)
            : base(row, column, rows, columns)
        {
        }

        public GraphWellVM(int row, int column, IWellPlate wellPlate)
            : base(row, column, wellPlate)
        {

        }

        public GraphWellVM(WellBase well) : base(well)
        {
        }

        public GraphWellVM(IWell well)
            : base(well)
        {
        }

        #endregion

        #region ---------Public Properties----------

        public IEnumerable<TraceVM> Traces
        {
            get { return mTraces; }
            set
            {
                if (mTraces != value)
                {
                    var old = mTraces;
                    mTraces = value;
                    OnTracesChanged(old, value);
                    OnPropertyChanged("Traces");
                }
            }
        }

        /// <summary>
        /// This is the index of the points array that corresponds to the current point being measured.
        /// This updates the ViewModel whenever the current point of ExternalDataStore changes.
        /// </summary>
        public int PointIndex { get; private set; }
        
        /// <summary>
        /// Returns the index of last point that was added
        /// </summary>
        public int LastPointIndex
        {
            get
            {
                return GetLastPointIndex();
            }
        }

        protected virtual void OnTracesChanged(IEnumerable<TraceVM> oldTraces, IEnumerable<TraceVM> newTraces)
        {

        }

        public Rect DataRange
        {
            get { return mDataRange; }
            set
            {
                if (mDataRange != value)
                {
                    var oldDataRange = mDataRange;
                    mDataRange = value;
                    OnDataRangeChanged(oldDataRange, value);
                    OnPropertyChanged("DataRange");
                }
            }
        }

        protected virtual void OnDataRangeChanged(Rect oldDataDataRange, Rect newDataDataRange)
        {

        }
        #endregion

        #region --------Public Methods--------

        /// <summary>
        /// This is the function which is called initially when the update to UI is made.
        /// When the traces are dirty the RaisePointsChanged function is called on every trace VM.
        /// </summary>
        public override void Refresh()
        {
            // Does nothing unless traces changed since the last refresh, which throttles UI
            // updates.
            if (!mTraceDirty)
            {
                return;
            }
            
            mTraceDirty = false;

            if (mTraces == null) 
                return;

            for (int i = 0; i < mTraces.Count(); i++)
            {
                mTraces.ElementAt(i).RaisePointsChanged();
            }
        }

        /// <summary>
        /// Returns minimum data point on X-axis
        /// </summary>
        public double XMin
        {
            get { return mDataRange.Left; }
        }

        /// <summary>
        /// Returns maximum data point on X-axis
        /// </summary>
        public double XMax
        {
            get { return mDataRange.Right; }
        }

        /// <summary>
        /// Returns minimum data point on Y-axis
        /// </summary>
        public double YMin
        {
            // Top is the smaller Y, so this is the minimum as the Rect is built from two corners.
            get { return mDataRange.Top; }
        }

        /// <summary>
        /// Returns maximum data point on Y-axis
        /// </summary>
        public double YMax
        {
            get { return mDataRange.Bottom; }
        }


        /// <summary>
        /// Sets maximum and minimum points of both the axes.
        /// </summary>
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        public void SetDataRange(double xMin, double xMax, double yMin, double yMax)
        {
            // Rect normalizes the corners, so a min given larger than its max is swapped silently.
            DataRange = new Rect(new Point(xMin, yMin), new Point(xMax, yMax));
        }

        ///<summary>
        ///This function updates the trace at the given trace index with the latest data points to plot the graph
        ///dynamically. The point at the point index is updated if it exists, otherwise the data point is added.
        ///</summary>
        public void AddPointToTraces(Collection<System.Windows.Point> dataPoints, int pointIndex, int traceIndex)
        {
            // Every value in dataPoints goes to the single trace at traceIndex, so several values
            // at one point index overwrite each other; once the trace is short of that index, each
            // value is appended instead.
            if (mTraces != null && mTraces.Count() > 0)
            {
                for (int i = 0; i < dataPoints.Count; i++)
                {
                    if (traceIndex < mTraces.Count())
                    {
                        if (mTraces.ElementAt(traceIndex).GetPointsCount() > pointIndex)
                        {
                            mTraces.ElementAt(traceIndex).UpdatePoint(dataPoints[i], pointIndex);
                        }
                        else
                        {
                            mTraces.ElementAt(traceIndex).AddPoint(dataPoints[i]);
                        }
                    }
                }
            }
            // The index and dirty flag are set even when there are no traces, so the next Refresh
            // still runs.
            PointIndex = pointIndex;
            mTraceDirty = true;
        }

        /// <summary>
        /// This function updates each trace with its latest data point to plot the graph dynamically.
        /// Data points beyond the number of traces being owned by the well are ignored.
        /// </summary>
        /// <param name="dataPoints"></param>
        /// <param name="pointIndex"></param>
        public void AddPointToTraces(Collection<System.Windows.Point> dataPoints, int pointIndex)
        {
            if (mTraces != null && mTraces.Count() > 0)
            {
                // Value i goes to trace i. It updates in place when the trace already has that
                // point, otherwise it appends whatever the trace's length.
                for (int traceNumber = 0; traceNumber < dataPoints.Count; traceNumber++)
                {
                    if (traceNumber < mTraces.Count())
                    {
                        if (mTraces.ElementAt(traceNumber).GetPointsCount() > pointIndex)
                        {
                            mTraces.ElementAt(traceNumber).UpdatePoint(dataPoints[traceNumber], pointIndex);
                        }
                        else
                        {
                            mTraces.ElementAt(traceNumber).AddPoint(dataPoints[traceNumber]);
                        }
                    }
                }
            }
            PointIndex = pointIndex;
            mTraceDirty = true;
        }

        public void AddTrace(TraceVM traceVM)
        {
            // Throws if Traces is null. Removing inside the loop is only safe because of the break
            // right after.
            foreach (TraceVM eachTrace in mTraces)
            {
                // If trace name exists, replace it
                if (eachTrace.Name == traceVM.Name)
                {
                    RemoveTracesFromTracesList(eachTrace);
                    break;
                }
            }
          

            AddTraceToTracesList(traceVM);
            OnPropertyChanged("Traces");
        }

        public void UpdatePointIndex(int pointIndex)
        {
            PointIndex = pointIndex;
        }

        /// <summary>
        /// This function gets the count of data points in the collection and subtracts 1 from the value
        /// as the collection is always 
        /// index based and the index starts at 0
        /// </summary>
        /// <returns></returns>
        private int GetLastPointIndex()
        {
            // Appending 0 keeps Max from throwing on no traces, so the result is -1 when there is
            // no data. Throws if Traces is null.
            return mTraces
                .Select(trace => trace.CurrentPointCount)
                .Concat(new[] { 0 }).Max() - 1;
        }

        /// <summary>
        /// Delete a trace from the well.
        /// </summary>
        /// <param name="traceName"></param>
        /// <returns></returns>
        public bool DeleteTrace(string traceName)
        {
            bool iretVal = false;
            // Clears the trace's data before removing it, so other holders of that trace also see
            // it empty.
            foreach (TraceVM eachTrace in mTraces)
            {
                // If trace name exists, delete it
                if (eachTrace.Name == traceName)
                {
                    eachTrace.ClearData();
                    RemoveTracesFromTracesList(eachTrace);
                    iretVal = true;
                    OnPropertyChanged("Traces");
                    break;
                }
            }
            return iretVal;
        }

        /// <summary>
        /// This function is used to clear all the data from the cache before the data is displayed in the UI0
        /// </summary>
        public void ClearTraceData()
        {
            if (mTraces == null)
                return;
            foreach (TraceVM trace in mTraces)
            {
                trace.ClearData();
            }
            OnPropertyChanged("Traces");
            mTraceDirty = true;
        }

        public override void Clear()
        {
            base.Clear();
            ClearTraceData();
        }

        #endregion

        #region Other Methods


        /// <summary>
        /// This function is used to update the UI when the number of traces on the Unit changes 
        /// </summary>
        /// <param name="traces"></param>
        public void SetTraces(Collection<TraceVM> traces)
        {
            // The dirty flag is set even when the same collection is assigned and the setter does
            // nothing.
            Traces = traces;
            mTraceDirty = true;
        }

        /// <summary>
        /// Removes the trace at the given index from the list of traces.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveTrace(int index)
        {
            RemoveAtTracesList(index);
            OnPropertyChanged("Traces");
            mTraceDirty = true;
        }

        private void AddTraceToTracesList(TraceVM traceVM)
        {
            if (mTraces is IList<TraceVM>)
            {
                (mTraces as IList<TraceVM>).Add(traceVM);
            }
            else if (mTraces is ICollection<TraceVM>)
            {
                (mTraces as ICollection<TraceVM>).Add(traceVM);
            }
            else if (mTraces is IList)
            {
                (mTraces as IList).Add(traceVM);
            }
            else
            {
                throw new Exception("Operation not possible");
            }
            mTraceDirty = true;
        }

        private void RemoveTracesFromTracesList(TraceVM traceVM)
        {
            if (mTraces is IList<TraceVM>)
            {
                (mTraces as IList<TraceVM>).Remove(traceVM);
            }
            else if (mTraces is ICollection<TraceVM>)
            {
                (mTraces as ICollection<TraceVM>).Remove(traceVM);
            }
            else if (mTraces is IList)
            {
                (mTraces as IList).Remove(traceVM);
            }
            else
            {
                throw new Exception("Operation not possible");
            }
            mTraceDirty = true;
        }

        private void RemoveAtTracesList(int index)
        {
            if (mTraces is IList<TraceVM>)
            {
                (mTraces as IList<TraceVM>).RemoveAt(index);
            }
            else if (mTraces is ICollection<TraceVM>)
            {
                // A plain collection has no positional remove, so removing by index is refused.
                throw new Exception("Operation not possible");
            }
            else if (mTraces is IList)
            {
                (mTraces as IList).RemoveAt(index);
            }
            else
            {
                throw new Exception("Operation not possible");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (Traces != null)
                    {
                        foreach (TraceVM trace in Traces)
                        {
                            trace.Dispose();
                        }
                        // Setting to null goes through the setter, so change notifications fire
                        // during disposal.
                        Traces = null;
                    }
                }
            }
           
            IsDisposed = true;
        }
        #endregion
    }
}
