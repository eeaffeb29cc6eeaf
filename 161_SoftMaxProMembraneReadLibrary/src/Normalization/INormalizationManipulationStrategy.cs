namespace SoftMaxPro.MembraneReadLibrary.Normalization
{
    /// <summary>
    /// Interface definition of the normalization strategy.
    /// The normalization strategy scales the pixel of the picture according to a configured maximum / minimum value.
    /// </summary>
    public interface INormalizationManipulationStrategy
    {
        /// <summary>
        /// Will scale the pixel value linear to 0 ... 65535 according to the given maximum and minimum values.
        /// </summary>
        ushort Execute(double value, double maxValue, double minValue);
    }
}
