/*
 * Flags enum: each value is a distinct bit, so item types combine.
 */
using System;

namespace Gimli.JsonObjects.Enums
{
    [Flags]
    public enum ItemType
    {
        Protocol = 1,
        Standard = 2,
        Result = 4,
        LastUpdated = 8,
        Quick = 16
    }
}
