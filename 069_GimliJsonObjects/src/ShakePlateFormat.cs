/*
 * Serializable plate format for shaking, from 6 to 384 wells.
 */
using System;

namespace Gimli.JsonObjects
{
    [Serializable]
    public enum ShakePlateFormat
    {
        None,
        Wells6,
        Wells12,
        Wells24,
        Wells48,
        Wells96,
        Wells384
    }
}
