using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using SoftMaxPro.Utilities;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
	public class WellPointsVM : WellControlViewModel
	{
		private bool bHasData = false;

		private int _density = 1;
		public int Density
		{
			get { return _density; }
			set
			{
				if (_density != value)
				{
					var oldDensity = _density;
					_density = value;
					OnDensityChanged(oldDensity, value);
					OnPropertyChanged("Density");
				}
			}
		}

		/// <summary>
		///     Called when Density changes.
		/// </summary>
		/// <param name="oldDensity"> The old density. </param>
		/// <param name="newDensity"> The new density. </param>
		protected virtual void OnDensityChanged(int oldDensity, int newDensity)
		{
		}

		private double mMin = double.MaxValue;
		private double mMax = double.MinValue;

		/// <summary>
		/// Replaced as a whole on every change and never edited in place, so the getter's copy is a
		/// consistent snapshot.
		/// </summary>
		private IEnumerable<WellPoint> mWellPoints = new List<WellPoint>();

		public IEnumerable<WellPoint> WellPoints
		{
			get
			{
				List<WellPoint> newWellPoints;
				// The lock is on the current list instance, and the setter swaps that instance, so
				// two threads can end up holding different locks.
				lock (mWellPoints)
				{
					newWellPoints = new List<WellPoint>(mWellPoints);
				}
				return newWellPoints;
			}

			set
			{
				if (!ReferenceEquals(mWellPoints, value))
				{
					lock (mWellPoints)
					{
						var oldWellpoints = mWellPoints;
						mWellPoints = value;
						OnWellPointsChanged(oldWellpoints, value);
						OnPropertyChanged("WellPoints");
					}
				}
			}
		}

		/// <summary>
		///     Called when WellPoints changes.
		/// </summary>
		/// <param name="oldDataPoints"> The old data points. </param>
		/// <param name="newDataPoints"> The new data points. </param>
		protected virtual void OnWellPointsChanged(IEnumerable<WellPoint> oldDataPoints,
			IEnumerable<WellPoint> newDataPoints)
		{
		}

		#region Constructors
		public WellPointsVM(int index, int rows, int columns) : base(index, rows, columns)
		{

		}

		public WellPointsVM(int index, IWellPlate wellPlate) : base(index, wellPlate)
		{

		}

		public WellPointsVM(int row, int column, int rows, int columns) : base(row, column, rows, columns)
		{

		}

		public WellPointsVM(int row, int column, IWellPlate wellPlate) : base(row, column, wellPlate)
		{

		}

		public WellPointsVM(WellBase well) : base(well)
		{
		}

		#endregion Constructors

		#region Public Members
		/// <summary>
		/// Set the min and max for the color heat-ramp. Need to update color for datapoints separately.
		/// </summary>
		public void SetDataRange(double minY, double maxY)
		{
			// Nothing happens when the range is unchanged. If there is no data yet, the range is
			// saved but colours are not updated.
			if ( mMin != minY || mMax != maxY)
			{
				mMin = minY;
				mMax = maxY;
				RecalculateColor(minY, maxY);
			}
		}

		/// <summary>
		/// Add a well point to this WellPointsVm. Density is the number of points using convolution around the specified
		/// x and y position with half the density going in the positive position and half going in the negative position.
		/// Added for WellHit. Assume the convolution is dealt with outside of this class.
		/// </summary>
		public void AddWellPoint(int xPosition, int yPosition, double value, Color color)
		{
			// bHasData becomes true only if some point added here had a real value. Points given
			// through UpdateWellPointsArray set it from their own values.
			if (!double.IsNaN(value))
				bHasData = true;

			// Copies the whole list on every call, so adding n points costs O(n²).
			var wps = new List<WellPoint>(WellPoints);
			var newWellPoint = new WellPoint(xPosition, yPosition, value, color);

			// A point at the same X,Y replaces the old one. The new point is added at the end, so
			// the order of points changes.
			if (wps.Contains(newWellPoint))
			{
				var olditem = wps.Single(wellPoint => wellPoint.Equals(newWellPoint));
				wps.Remove(olditem);
			}

			wps.Add(newWellPoint);
			WellPoints = wps;
		}

		/// <summary>
		/// This is another hack found because of the design of the application.
		/// The AddWellPoint, is to slow, so wee need to be able to update the complete datapoint.
		/// The color heatramp can then be applied later as well.
		/// </summary>
		/// <param name="density"></param>
		/// <param name="wellPoints"></param>
		public void UpdateWellPointsArray(int density, List<WellPoint> wellPoints)
		{
			Density = density;
			WellPoints =  new List<WellPoint>(wellPoints);
			bHasData = wellPoints.Any(wellPoint => !double.IsNaN(wellPoint.Value));
		}

		public override void Clear()
		{
			base.Clear();
			ClearData();
			bHasData = false;
		}

		public void ClearData()
		{
			var wps = new List<WellPoint>();
			WellPoints = wps;
			bHasData = false;
		}

		public bool HasData()
		{
			return bHasData;
		}
		#endregion Public Members



		#region Private members
		private void RecalculateColor(double minY, double maxY)
		{
			if (!bHasData)
				return;

			// Every point gets its colour from the current min and max, and NaN values are passed
			// to GetColor just like real ones.
			var heatRamp = new ColorMapper(SMPHeatColors.GetSMPHeatColorList(), minY, maxY);

			var wps = new List<WellPoint>();

			foreach (var wellPoint in WellPoints)
			{
				wps.Add(new WellPoint(wellPoint.X, wellPoint.Y, wellPoint.Value, heatRamp.GetColor(wellPoint.Value)));
			}
			
			WellPoints = wps;
			// This raises WellPoints a second time, because the setter above has already raised
			// it.
			OnPropertyChanged("WellPoints");
		}

		#endregion Private members
	}
}
