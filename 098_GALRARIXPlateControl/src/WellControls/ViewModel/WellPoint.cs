/*
 * Holds one value at an integer X,Y position, together with its Color and a frozen SolidColorBrush
 * made from that Color for binding.
 */
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
	public class WellPoint:NotifyPropertyChanged
	{
		public int X { get; private set; }
		public int Y { get; private set; }
		public double Value { get; private set; }
		private Color mColor;

		public Color Color
		{
			get { return mColor; }
			set
			{
				if (mColor != value)
				{
					mColor = value;
					OnPropertyChanged("Color");
					// Every Color change builds a new brush, and the constructor goes through this
					// path, so Brush is set from the start.
					Brush = new SolidColorBrush(mColor);
				}
			}
		}

		private Brush mBrush;

		public Brush Brush
		{
			get { return mBrush; }
			set
			{
				if (!ReferenceEquals(mBrush, value))
				{
					mBrush = value;
					// A frozen brush can no longer be changed and can be used from other threads.
					mBrush.Freeze();
					OnPropertyChanged("Brush");
				}
			}
		}

		public WellPoint(int x, int y, double wellPointValue, Color  wellPointColor)
		{
			X = x;
			Y = y;
			Value = wellPointValue;
			Color = wellPointColor;
		}
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof (WellPoint)) return false;
			return Equals((WellPoint) obj);
		}
		public bool Equals(WellPoint other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Equality uses only X and Y, so points at the same position are equal even when their
			// Value or Color differ. GetHashCode follows the same rule: X=2, Y=3 gives 794 ^ 3 =
			// 793.
			return other.X == X && other.Y == Y;
		}
		public override int GetHashCode()
		{
			unchecked
			{
			    return (X*397) ^ Y;
			}
		}

	}
}
