using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using PenCache = GALRARIX.SoftMaxPro.CommonWpfLibrary.PenCache;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
	/// <summary>
	///  Model for traces put in a well.
	/// </summary>
	public class TraceVM : NotifyPropertyChanged, IPointCollectionModifier, IDisposable
	{
		#region Member variables

		private object mLockObject = new object();
		private List<Point> mPoints = new List<Point>();
		private string mColorString;
		private const float DefaultLineSize = 2.0f;
		private const int DefaultSymbolsSize = 8;

		private const string InvalidOperationMessageString = "This points collection does not support this operation";
		private string mName;
		private bool disposed;

		private Color mTraceColor = Colors.Black;
		private ChartLineStyleAndSize mLineStyleAndSize = new ChartLineStyleAndSize();

		#endregion Member variables

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public TraceVM()
		{
			// Setting ColorString also sets Color and Pen, so a new trace always has a pen.
			ColorString = "ChartLineColor0";
			ShowSymbols = true;
			IsVisible = true;
			SymbolsSize = DefaultSymbolsSize;
			// These go on the LineStyleAndSize object, not on the separate LineStyle and LineSize
			// properties, which stay at their defaults.
			LineStyleAndSize.LineStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			LineStyleAndSize.LineSize = DefaultLineSize;
		}

		#endregion Constructors

		#region IPointCollectionModifier Members

		/// <summary>
		/// Every read or write of the point list locks on this object; outside code can lock on it
		/// too, to group several calls into one step.
		/// </summary>
		public object LockObject
		{
			get { return this.mLockObject; }
		}

		#endregion IPointCollectionModifier Members

		#region TraceVM Members

		/// <summary>
		/// Gets or sets the Trace name
		/// </summary>
		public string Name
		{
			get { return mName; }
			set
			{
				if (mName != value)
				{
					var oldName = mName;
					mName = value;
					OnNameChanged(oldName, value);
					OnPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		///     Called when Name is changed.
		/// </summary>
		/// <param name="oldName"> The old name. </param>
		/// <param name="newName"> The new name. </param>
		protected virtual void OnNameChanged(string oldName, string newName)
		{
		}

		/// <summary>
		/// Gets the point collection for this trace
		/// </summary>
		/// <returns>Returns the point collection for this trace</returns>
		/// <remarks>A copy of the point collection is returned so the caller can safely enuerate thru it.</remarks>
		public IEnumerable<Point> GetPoints()
		{
			// The copy is made under the lock, so enumerating it does not race with AddPoint or
			// RemovePoint. A new list comes back each time, so a later call does not change
			// what an earlier caller is enumerating.
			lock (LockObject)
			{
				return new List<Point>(mPoints);
			}
		}

		public int GetPointsCount()
		{
			lock (LockObject)
			{
				return mPoints.Count;
			}
		}

		/// <summary>
		/// Returns a default Point (0,0) when the trace is empty, so an empty trace and a real
		/// point at the origin look the same to the caller.
		/// </summary>
		public Point GetFirstPoint()
		{
			lock (LockObject)
			{
				if (mPoints.Count > 0)
				{
					return mPoints[0];
				}
			}

			return new Point();
		}

		/// <summary>
		///  Called when Points changes.
		/// </summary>
		/// <param name="oldPoints"> The old points. </param>
		/// <param name="newPoints"> The new points. </param>
		protected virtual void OnPointsChanged(IEnumerable<Point> oldPoints, IEnumerable<Point> newPoints)
		{
			// Unhooks the old collection before hooking the new one, so a replaced collection no
			// longer raises PointsChanged.
			var oldNotifyCollectionChanges =
				oldPoints as INotifyCollectionChanged;
			if (oldNotifyCollectionChanges != null)
			{
				oldNotifyCollectionChanges.CollectionChanged -= new NotifyCollectionChangedEventHandler(Points_CollectionChanged);

			}

			var newNotifyCollectionChanges =
				newPoints as INotifyCollectionChanged;
			if (newNotifyCollectionChanges != null)
			{
				newNotifyCollectionChanges.CollectionChanged += new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
			}
		}

		/// <summary>
		///     Called when a collection managed by this object changes.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> Event information. </param>
		private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Raised for every change to a watched collection, whatever kind of change it is.
			RaisePointsChanged();
		}

		/// <summary>
		///     Point changed event.
		/// </summary>
		public event EventHandler PointsChanged;

		/// <summary>
		/// Raise point changed event
		/// </summary>
		public void RaisePointsChanged()
		{
			// The handler is copied first so that a subscriber leaving between the null check and
			// the call cannot cause a null reference.
			var handler = PointsChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets or sets the color for this trace
		/// </summary>
		public Color Color
		{
			get { return this.mTraceColor; }
			set
			{
				if (mTraceColor != value)
				{
					var oldColor = mTraceColor;
					mTraceColor = value;
					OnColorChanged(oldColor, value);
					// Pen is rebuilt only when the colour really changes, and always with
					// thickness one, whatever LineSize says.
					Pen = PenCache.GetPenWithThicknessOne(Color);
					OnPropertyChanged("Color");
				}
			}
		}

		protected virtual void OnColorChanged(Color oldColor, Color newColor)
		{
		}

		public string ColorString
		{
			get { return mColorString; }
			set
			{
				if (mColorString != value)
				{
					mColorString = value;
					// Only the colour is read from the named brush resource. If the new name gives
					// the colour already in use, Color does not change and Pen is left as it was.
					Color = XamlResourceHelper.GetBrushColor(mColorString).Color;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the symbol to use when drawing the data points for this trace
		/// </summary>
		public ChartSymbol SymbolName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating if we will draw the symbol representing the data point
		/// </summary>
		public bool ShowSymbols
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the size of the symbols to use when drawing the data points
		/// </summary>
		public int SymbolsSize
		{
			get;
			set;
		}

		public ChartLineStyleAndSize LineStyleAndSize
		{
			get
			{
				return mLineStyleAndSize;
			}

			set
			{
				mLineStyleAndSize = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the dash style to use when drawing the data points
		/// </summary>
		public System.Drawing.Drawing2D.DashStyle LineStyle
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating the width of the line used to draw the data points
		/// </summary>
		public float LineSize
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating if the trace is visible or not.
		/// </summary>
		public bool IsVisible
		{
			get;
			set;
		}

		public System.Windows.Media.Pen Pen
		{
			get;
			private set;
		}

		/// <summary>
		/// gets or set a value indicating if this is a dummy point trace that is used
		/// to comensate for the fact that the trace animation will start a point containing valid values
		/// </summary>
		public bool DummyPointTrace
		{
			get;
			set;
		}

		/// <summary>
		/// Add a range of points to the points collection for this trace
		/// </summary>
		/// <param name="points">The points to add to this trace</param>
		public void AddPointRange(IEnumerable<Point> points)
		{
			lock (LockObject)
			{
				// Points whose Y is NaN are dropped, so the count can end up smaller than the
				// input. NaN in X is kept.
				mPoints.AddRange(points.Where(item => !double.IsNaN(item.Y)));
			}
		}

		/// <summary>
		/// Adds the specified point to the points collection of this trace
		/// </summary>
		/// <param name="point">The single point to add to this trace</param>
		public void AddPoint(Point point)
		{
			lock (LockObject)
			{
				// NaN in Y is ignored here as well, so the point list never holds NaN Y values.
				if (double.IsNaN(point.Y))
					return;

				mPoints.Add(point);
			}
		}

		/// <summary>
		/// Removes the specified point from the points collection of this trace
		/// </summary>
		/// <param name="point">The single point to remove from this trace</param>
		public void RemovePoint(Point point)
		{
			lock (LockObject)
			{
				// Removes only the first point that is equal by value; if no point matches,
				// nothing happens.
				mPoints.Remove(point);
			}
		}

		/// <summary>
		/// returns the number of points currently in the trace
		/// </summary>
		public int CurrentPointCount
		{
			get
			{
				return GetPointsCount();
			}
		}

		/// <summary>
		/// Updates the specifed point in the mPoints collection to be equal to point
		/// </summary>
		/// <param name="point">The update point</param>
		/// <param name="pointIndex">The index of the point to update in mPoints</param>
		public void UpdatePoint(Point point, int pointIndex)
		{
			lock (LockObject)
			{
				// A NaN update is dropped without a message and the old point stays. An index
				// outside the list throws.
				if (double.IsNaN(point.Y))
					return;

				mPoints[pointIndex] = point;
			}
		}

		/// <summary>
		/// Clears this trace so that there is no data associated with it.
		/// </summary>
		public void ClearData()
		{
			lock (LockObject)
			{
				mPoints.Clear();
			}
		}

		#endregion TraceVM Members

		#region --> IDisposable Support <--

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing">Disposing</param>
		private void Dispose(bool disposing)
		{
			// After Dispose the list is null, so any later call to the point methods throws
			// NullReferenceException.
			if (!disposed)
				if (disposing)
				{
					if (mPoints != null)
					{
						mPoints.Clear();
						mPoints = null;
					}
				}

			disposed = true;
		}
		#endregion
	}
}
