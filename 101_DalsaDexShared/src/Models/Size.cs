/*
 * Two integer dimensions, X and Y, with no range enforced.
 */
namespace DalsaDex.Shared.Models
{
    using System;
    
    [Serializable]
    public class Size
    {
        public int X { get; set; }

        public int Y { get; set; }
        
        public Size()
        {
        }

        public Size(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
