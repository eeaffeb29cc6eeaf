using GALRARIX.CommonComponents;
using Xunit;

namespace Program.Tests
{
    public class CommonComponentsTests
    {
        private enum Colour
        {
            [DisplayString("Deep red")] Red,
            Blue
        }

        [Fact]
        public void EnumDisplayStringComesFromTheAttributeOrTheName()
        {
            Assert.Equal("Deep red", EnumTools.GetDisplayString(Colour.Red));
            Assert.Equal("Blue", EnumTools.GetDisplayString(Colour.Blue));
        }
    }
}
