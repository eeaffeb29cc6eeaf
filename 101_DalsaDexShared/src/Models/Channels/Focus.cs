/*
 * Focus setting that carries one integer value, which is 0 after the parameterless constructor.
 */
namespace DalsaDex.Shared.Models.Channels
{
    using System;
    using Common;
    
    [Serializable]
    public sealed class Focus
    {
        public int Value { get; set; }

        public Focus()
        {
        }

        public Focus(int value)
        {
            Value = value;
        }
    }
}
