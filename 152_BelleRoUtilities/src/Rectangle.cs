namespace BelleRo.Utilities
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Integer pixel rectangle whose width and height are always at least 1; X and Y may be
	/// negative.
	/// </summary>
	[System.CLSCompliant(true)]
	public class Rectangle
	{
        public int X { get; set; }
        
		public int Y { get; set; }
		
		int _width;
		public int Width {
            get
            {
                return _width;
            }
            set
            {
                // Zero or negative sizes are rejected, so a failed constructor call creates no
                // object.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                _width = value;
            }
        }

        int _height;
		public int Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				
				_height = value;
			}
		}
		
		
		/// <summary>
		/// Initializes a new instance of the Rectangle class.
		/// </summary>
		/// <param name="x">
		/// Pixel offset from the left of the plane.
		/// </param>
		/// <param name="y">
		/// Pixel offset from the top of the plane.
		/// </param>
		/// <param name="width">
		/// Pixel width of the rectangle. Must be greater than zero.
		/// </param>
		/// <param name="height">
		/// Pixel height of the rectangle. Must be greater than zero.
		/// </param>
		public Rectangle(int x, int y, int width, int height)
		{
			this.X = x;
			this.Y = y;
			this.Width = width;
			this.Height = height;
		}
		
		public override string ToString()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"X={0}, Y={1}, Width={2}, Height={3}",
				this.X,
				this.Y,
				this.Width,
				this.Height);
		}

		public override int GetHashCode()
		{
			// Hashing the formatted text keeps equal rectangles on equal hashes, since Equals
			// compares the same four values.
			return this.ToString().GetHashCode();
		}
		
		public override bool Equals(object obj)
		{
			// The exact runtime type must match, so a subclass instance never equals a base
			// instance.
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}
				
			bool ret = false;
			Rectangle plane = (Rectangle)obj;
				
			if (this.X == plane.X &&
			    this.Y == plane.Y &&
				this.Width == plane.Width &&
				this.Height == plane.Height)
			{
				ret = true;
			}
				
			return ret;
		}
	}
}
