/*
 * Pair of integer bounds, Left and Right, stored as given; the code never checks that Left is at
 * most Right.
 */
namespace DalsaDex.Shared.Models
{
    using System;
    
    [Serializable]
    public class Range
    {
        public int Left { get; set; }

        public int Right { get; set; }

        public Range()
        {
        }

        public Range(int left, int right)
        {
            Left = left;
            Right = right;
        }
    }
}
