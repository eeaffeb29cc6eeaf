using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represent Chart Line Style And Size to be supplied to the horizontal and vertical line images.
    /// </summary>
    public class ChartLineStyleAndSize : IEquatable<ChartLineStyleAndSize>
    {
        private DashStyle mLineStyle;
        private float mLineSize;

        /// <summary>
        /// Gets or sets the LineStyle property.
        /// </summary>
        public DashStyle LineStyle
        {
            set
            {
                mLineStyle = value;
            }
            get
            {
                return mLineStyle;
            }
        }

        /// <summary>
        /// Gets or sets the LineSize property.
        /// </summary>
        public float LineSize
        {
            set
            {
                mLineSize = value;
            }
            get
            {
                return mLineSize;
            }
        }

        /// <summary>
        /// A hash code for the current instance.
        /// </summary>               
        public override int GetHashCode()
        {
            // Hashes only the style, so equal objects hash alike; items of the same style but
            // different sizes land in one bucket.
            return LineStyle.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified instance is equal to another instance.
        /// </summary>        
        public bool Equals(ChartLineStyleAndSize other)
        {
            if (other != null && other.LineStyle == this.LineStyle && other.LineSize == this.LineSize)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified instance is equal to another instance.
        /// </summary>        
        public override bool Equals(object obj)
        {
            ChartLineStyleAndSize l = obj as ChartLineStyleAndSize;
            if (l == null)
            {
                // Any null or non-ChartLineStyleAndSize argument goes through object.Equals with
                // null, which returns false.
                return base.Equals(l);
            }

            return this.Equals(l);
        }
    }
}
