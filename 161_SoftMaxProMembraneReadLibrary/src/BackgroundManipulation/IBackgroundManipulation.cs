namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    /// <summary>
    /// implement one strategy for the background of an image
    /// </summary>
    public interface IBackgroundManipulation
    {
        /// <summary>
        /// returns the value for background
        /// </summary>
        double GetBackgroundValue();

        /// <summary>
        /// returns the value for background after applying the background strategy
        /// </summary>
        double Execute(double value);
    }

    /// <summary>
    /// Kept internal so that only the factory can change the shared background value.
    /// </summary>
    internal interface IBackgroundManipulationSetter
    {
        void SetBackgroundValue(object value);
    }
}
