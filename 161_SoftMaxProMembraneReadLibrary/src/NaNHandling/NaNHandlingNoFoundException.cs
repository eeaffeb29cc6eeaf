/*
 * Signals an unknown key in NaNHandlingFactory; it is thrown with an empty message.
 */
using System;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling
{
    class NaNHandlingNoFoundException : Exception
    {
        internal NaNHandlingNoFoundException(string message)
            : base(message)
        {
        }
    }
}
