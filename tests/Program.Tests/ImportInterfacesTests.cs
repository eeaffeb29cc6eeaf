/*
 * Checks that XYPair compares by its coordinates: equal pairs collapse under Distinct in
 * first-seen order, and swapping X and Y gives an unequal pair.
 */
using System.Linq;
using GALRARIX.Import.Interfaces.Utility;
using Xunit;

namespace Program.Tests
{
    public class ImportInterfacesTests
    {
        [Fact]
        public void XYPairsWithSameCoordinatesAreEqualAndCollapse()
        {
            var positions = new[] { new XYPair(1, 2), new XYPair(1, 2), new XYPair(2, 1) };

            Assert.Equal(new[] { new XYPair(1, 2), new XYPair(2, 1) }, positions.Distinct());
            Assert.NotEqual(new XYPair(1, 2), new XYPair(2, 1));
        }
    }
}
