/*
 * Serializable mutable pair of a name and an integer counter.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;

    [Serializable]
    public class StringForDict
    {
        public string Name;

        public int Counter;
    }
}
