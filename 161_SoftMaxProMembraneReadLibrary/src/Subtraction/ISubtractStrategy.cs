namespace SoftMaxPro.MembraneReadLibrary.Subtraction
{
    /// <summary>
    /// Defintion of a subtraction strategy.
    /// </summary>
    public interface ISubtractStrategy
    {
        /// <summary>
        /// The first pixel value is subtracted by the second one.
        /// </summary>
        /// <param name="intArray">The array of to subtraction value. The first one is the one that will be changed.</param>
        /// <param name="value"></param>
        uint[] Execute(uint[] intArray, uint value);
    }
}
