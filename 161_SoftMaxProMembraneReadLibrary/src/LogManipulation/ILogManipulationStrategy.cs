/*
 * Maps one pixel value to its displayed value, optionally as a logarithm.
 */
namespace SoftMaxPro.MembraneReadLibrary.LogManipulation
{
    internal interface ILogManipulationStrategy
    {
        double Execute(double value);
    }
}
