using System.Linq;
using System.Runtime.Serialization;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Each value of the reader enums answers to one name, so the texts built from a value's name
    /// and the lists built from an enum's values are the same on every run.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class EnumNamesTests : BuiltInPlatesTestBase
    {
        [Fact]
        public void AbsorbanceReadDictionary_NamesTheModeAbsorbance()
        {
            // New Maxline settings start as an absorbance read.
            var settings = new SpectraMaxM2Settings();

            Assert.Equal("Absorbance", settings.GetReaderDictionary().FindStringItem("ModeName"));
        }

        [Fact]
        public void ParadigmReadModeAndTypeCombinations_ListEachPairOnce()
        {
            // The settings' constructor builds WPF-bound wavelength settings, which do not load here;
            // the combinations are built from the enums alone.
            var settings = (ParadigmSettings)FormatterServices.GetUninitializedObject(typeof(ParadigmSettings));
            var combinations = settings.GetSupportedReadModeAndTypeCombinations();

            Assert.NotEmpty(combinations);
            Assert.Equal(combinations.Count, combinations.Select(c => new { c.ReadMode, c.ReadType }).Distinct().Count());
        }
    }
}
