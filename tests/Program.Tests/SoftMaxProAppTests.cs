using SoftMaxProApp;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The desktop program's own logic that runs without its windows: the rounding of a graph
    /// axis step up to the next 1, 2 or 5 times a power of ten, which sets the tick increment of
    /// the scatter and bar graphs. Everything else the program holds is WPF or WinForms.
    /// </summary>
    public class SoftMaxProAppTests
    {
        [Theory]
        [InlineData(1.0, 1.0)]
        [InlineData(0.013, 0.02)]
        [InlineData(340.0, 500.0)]
        [InlineData(7.2, 10.0)]
        public void AxisStepRoundsUpToOneTwoOrFiveTimesAPowerOfTen(double step, double expected)
        {
            double rounded = new MantissaExponent(step).Ceiling().ToDouble();

            Assert.Equal(expected, rounded, 9);
        }
    }
}
