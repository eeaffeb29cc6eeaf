/*
 * Signals an unknown key in LogManipulationFactory; the factory always passes an empty message.
 */
using System;

namespace SoftMaxPro.MembraneReadLibrary.LogManipulation
{
    class LogManipulationNoFoundException : Exception
    {
        internal LogManipulationNoFoundException(string message)
            : base(message)
        {
        }
    }
}
