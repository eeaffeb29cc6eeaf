/*
 * Signals a key or resolution name unknown to ResolutionManipulationFactory; the message is
 * "Strategy not found."
 */
using System;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    class ResolutionManipulationStrategyNoFoundException : Exception
    {
        internal ResolutionManipulationStrategyNoFoundException(string message)
            : base(message)
        {
        }
    }
}
