/*
 * Describes a horizontal run of Length pixels starting at (X, Y). End, the last covered column, is
 * kept equal to X + Length - 1.
 */
using System;

namespace BelleRo.Utilities.Image
{
    public class PixelRun
    {
        /// <summary>
        /// X is set before Length, so End is correct only after the Length setter runs; X=8 and
        /// Length=4 give End 11.
        /// </summary>
        public PixelRun(int x, int y, int length)
        {
            X = x;
            Y = y;
            Length = length;
        }

        /// <summary>
        /// Moving a run left of column 0 or above row 0 throws through the setters; the X setter
        /// also updates End.
        /// </summary>
        public void AdjustPosition(int deltaX, int deltaY)
        {
            X = X + deltaX;
            Y = Y + deltaY;
        }

        private int _x, _y, _length;
        public int X 
        {
            get { return _x;}
            internal set
            {
                // Negative coordinates and lengths are rejected; a Length of 0 gives End = X - 1.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _x = value;
                End = _x + _length - 1;
            }
        }

        public int Y
        {
            get { return _y;}
            internal set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _y = value;
            }
        }

        public int Length
        {
            get { return _length;}
            internal set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _length = value;
                End = _x + _length - 1;
            }
        }

        public int End { get; private set; }
    }
}
