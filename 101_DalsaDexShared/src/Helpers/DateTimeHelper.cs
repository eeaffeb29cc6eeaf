/*
 * Converts a DateTime to UTC and returns whole seconds since the Unix epoch, dropping fractions.
 */
using System;

namespace DalsaDex.Shared.Helpers
{
    public static class DateTimeHelper
    {
        public static long ToUnixTimestamp(this DateTime value)
        {
            return (long)Math.Truncate(value.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
        }
    }
}
