/*
 * Signals an unknown key in BackgroundManipulationFactory; the factory always passes an empty
 * message.
 */
using System;

namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    class BackgroundManipulationNoFoundException : Exception
    {
        internal BackgroundManipulationNoFoundException(string message)
            : base(message)
        {
        }
    }
}
