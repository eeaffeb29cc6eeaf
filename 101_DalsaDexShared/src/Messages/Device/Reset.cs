/*
 * Serializable signal with no members and an explicit empty constructor.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class Reset
    {
        public Reset()
        {
        }
    }
}
