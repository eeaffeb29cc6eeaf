/*
 * Describes a named rectangular area of a membrane image, with its index, flags, resolutions,
 * maxima and a preferred reading height. The integer accessors read their values out of the stored
 * Rect, and equality and hashing look only at the name and the rectangle.
 */
using System;
using System.Windows;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class MembraneImageSize
    {
        public MembraneImageSize()
        {
        }

        public MembraneImageSize(int index, string name, Rect locationAndSize,
            bool isPreDefined)
            : this(index, name, locationAndSize, isPreDefined, false)
        {
        }

        /// <summary>
        /// The four-argument constructor chains here with isDefault set to false.
        /// </summary>
        public MembraneImageSize(int index, string name, Rect locationAndSize,
            bool isPreDefined, bool isDefault)
        {
            Index = index;
            Name = name;
            LocationAndSize = locationAndSize;
            IsPreDefined = isPreDefined;
            IsDefault = isDefault;
        }

        public string Name { get; set; }
        internal Rect LocationAndSize { get; set; }
        /// <summary>
        /// The cast truncates toward zero, so a Rect with Left 12.8 reports 12; Top, Width and
        /// Height behave the same way.
        /// </summary>
        internal int Left { get { return (int)LocationAndSize.Left; } }
        internal int Top { get { return (int)LocationAndSize.Top; } }
        internal int Width{ get { return (int)LocationAndSize.Width; } }
        internal int Height { get { return (int)LocationAndSize.Height; } }
        public int Index { get; set; }
        internal bool IsPreDefined { get; set; }
        internal bool IsDefault { get; set; }

        internal double XResolution { get; set; }
        internal double YResolution { get; set; }
        internal double XMaximum { get; set; }
        internal double YMaximum { get; set; }

        internal double PreferredReadingHeight { get; set; }

        /// <summary>
        /// Names match ignoring case under the invariant culture and rectangles must match exactly;
        /// Index, the flags, resolutions, maxima and reading height play no part, so "Spot" and
        /// "SPOT" at the same Rect are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            MembraneImageSize obj2 = obj as MembraneImageSize;

            if (obj2 == null)
                return false;
            else if (Name.Equals(obj2.Name, StringComparison.InvariantCultureIgnoreCase)
                && LocationAndSize.Equals(obj2.LocationAndSize))
            { return true; }

            return false;
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as Equals, so names differing only in case hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name)
                + LocationAndSize.GetHashCode();
        }
    }
}
