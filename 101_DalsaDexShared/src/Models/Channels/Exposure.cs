/*
 * Exposure setting made of an integer value and an Auto flag.
 */
namespace DalsaDex.Shared.Models.Channels
{
    using System;
    
    [Serializable]
    public sealed class Exposure
    {
        public int Value { get; set; }

        public bool Auto { get; set; }

        public Exposure()
        {
        }

        /// <summary>
        /// Auto is false when only a value is passed.
        /// </summary>
        public Exposure(int value, bool auto = false)
        {
            Value = value;
            Auto = auto;
        }
    }
}
