/*
 * Leaves pixels untouched: a background value passed in is ignored, the reported background value
 * is 0, and Execute returns its input.
 */
namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    internal class BackgroundManipulationNothing : IBackgroundManipulation, IBackgroundManipulationSetter
    {
        public void SetBackgroundValue(object value)
        {
        }

        public double GetBackgroundValue()
        {
            return 0;
        }

        public double Execute(double value)
        {
            return value;
        }
    }
}
