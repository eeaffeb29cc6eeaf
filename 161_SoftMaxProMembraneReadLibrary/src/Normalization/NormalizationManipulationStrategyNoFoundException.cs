/*
 * Signals an unknown key in NormalizationManipulationFactory, carrying the message "Strategy not
 * found."
 */
using System;

namespace SoftMaxPro.MembraneReadLibrary.Normalization
{
    class NormalizationManipulationStrategyNoFoundException : Exception
    {
        internal NormalizationManipulationStrategyNoFoundException(string message)
            : base(message)
        {
        }
    }
}
