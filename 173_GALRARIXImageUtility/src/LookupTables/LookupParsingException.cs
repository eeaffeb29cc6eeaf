/*
 * Signals that a lookup table file did not yield a table; it carries no message or extra data.
 */
using System;

namespace GALRARIX.ImageUtility.LookupTables
{
    public class LookupParsingException : Exception
    {
        public LookupParsingException()
        {
        }
    }
}
