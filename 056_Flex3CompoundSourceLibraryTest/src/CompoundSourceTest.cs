/*
 * NUnit tests for CompoundSource covering reader-group acceptance, Equals against null and
 * unrelated objects, and CopyFrom turning a default instance into an equal copy.
 * CreateCompoundSource builds a populated instance with its nested specification for each test.
 * TestCompoundSource is a public static checker that asserts a source's name and specification
 * values. The only shared state is the reader-group constant.
 */
using System.Collections.ObjectModel;
using NUnit.Framework;
using SoftMaxPro.CompoundSourceLibrary;
using Is = NUnit.Framework.Is;

namespace Flex3CompoundSourceLibraryTest
{
    [TestFixture]
    public class CompoundSourceTest
    {
        private const string mTestReaderGroup = "FlexstationIII";

        [SetUp]
        public void SetUp()
        {
        }

        [Test]
        public void TestCompoundSourceCanUseWithReaderGroups()
        {
            // The primary group comes from the constant and "Paradigm" only from the extra groups,
            // so the two asserts cover both sources of support.
            var source = CreateCompoundSource(mTestReaderGroup, "any", "noname", 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, new Collection<string> {"Paradigm"});
            Assert.That(source.CanUseWithReaderGroup(mTestReaderGroup));
            Assert.That(source.CanUseWithReaderGroup("Paradigm"));
        }

        [Test]
        public void TestEquals()
        {
            // Typed as object so the Equals(object) overload is the one exercised.
            object source = CreateCompoundSource(mTestReaderGroup, "any", "noname", 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, new Collection<string> {"Paradigm"});
            Assert.That(!source.Equals(null));
            Assert.That(!source.Equals(new object()));
        }

        [Test]
        public void TestCopyFrom()
        {
            var src1 = CreateCompoundSource(mTestReaderGroup, "any", "noname", 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, new Collection<string> {"Paradigm"});
            var src2 = new CompoundSource();

            // Checking inequality first shows that the later equality comes from CopyFrom, not
            // from the defaults.
            Assert.That(!src1.Equals(src2));
            src2.CopyFrom(src1);
            Assert.That(src1.Equals(src2));
        }

        /// <summary>
        /// Doubles are compared exactly, so expected values must match what was stored. The
        /// parameter order differs from the assert order: area is checked against XSection and
        /// length against PlateLengthX.
        /// </summary>
        public static void TestCompoundSource(CompoundSource source, string name, double centerX, double distX, double area, double vol, double height, double depth, double length)
        {
            Assert.That(source, Is.Not.Null);
            Assert.That(source.CompoundSourceName, Is.EqualTo(name));
            Assert.That(source.SourceSpecification, Is.Not.Null);

            var src = source.GetCompoundSourceSpecification();
            Assert.That(src.CenterOfFirstWellX, Is.EqualTo(centerX));
            Assert.That(src.DistanceBetweenWellsX, Is.EqualTo(distX));
            Assert.That(src.PlateHeight, Is.EqualTo(height));
            Assert.That(src.WellDepth, Is.EqualTo(depth));
            Assert.That(src.WellVolume, Is.EqualTo(vol));
            Assert.That(src.XSection, Is.EqualTo(area));
            Assert.That(src.PlateLengthX, Is.EqualTo(length));
        }

        /// <summary>
        /// A null otherGroups becomes an empty collection, so OtherSupportedReaderGroups is never
        /// null here. With only the first three arguments, all seven dimensions are 0.0.
        /// </summary>
        public static CompoundSource CreateCompoundSource(string readerGroup, string type, string name, double centerX = 0.0, double distX = 0.0, double area = 0.0,
                                                          double vol = 0.0, double height = 0.0, double depth = 0.0, double length = 0.0, Collection<string> otherGroups = null)
        {
            return new CompoundSource
            {
                CompoundSourceName = name,
                CompoundSourceType = type,
                ReaderGroup = readerGroup,
                OtherSupportedReaderGroups = otherGroups ?? new Collection<string>(),
                SourceSpecification = new CompoundSourceSpecification
                {
                    CenterOfFirstWellX = centerX,
                    DistanceBetweenWellsX = distX,
                    PlateHeight = height,
                    WellDepth = depth,
                    WellVolume = vol,
                    XSection = area,
                    PlateLengthX = length
                }
            };
        }
    }
}
