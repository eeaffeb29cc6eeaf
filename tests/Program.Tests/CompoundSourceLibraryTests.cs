/*
 * Tests the compound source library: adding, replacing and removing user sources, saving to and
 * loading from a file, reading XML from a stream, loading the built-in library from the embedded
 * resource, and the selection view model. A library built with true is used where built-in sources
 * must be found, and lookups by name and type ignore case. Each test instance writes to its own
 * temporary file, which Dispose deletes after the test.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using SoftMaxPro.CompoundSourceLibrary;
using Xunit;

namespace Program.Tests
{
    public class CompoundSourceLibraryTests : IDisposable
    {
        /// <summary>
        /// Reader group string shared by most sources and lookups below.
        /// </summary>
        private const string Flex = "FlexstationIII";

        /// <summary>
        /// xUnit creates a new instance per test, so the GUID gives each test its own file.
        /// </summary>
        private readonly string mFile = Path.Combine(Path.GetTempPath(), "CompoundSourceLibraryTests-" + Guid.NewGuid() + ".csl");

        public void Dispose()
        {
            if (File.Exists(mFile))
            {
                File.Delete(mFile);
            }
        }

        /// <summary>
        /// Builds a user source with a full 96-well geometry; lengths are whole numbers that the Mm
        /// properties divide by 1000, so DistanceBetweenWellsX 9000 reads as 9.0.
        /// </summary>
        private static CompoundSource CreateSource(string name, string type, string readerGroup, params string[] otherGroups)
        {
            return new CompoundSource
            {
                CompoundSourceName = name,
                CompoundSourceType = type,
                ReaderGroup = readerGroup,
                OtherSupportedReaderGroups = new Collection<string>(otherGroups.ToList()),
                Manufacturer = "Acme",
                SourceSpecification = new CompoundSourceSpecification
                {
                    CenterOfFirstWellX = 14380,
                    CenterOfFirstWellY = 11240,
                    NumberOfColumns = 12,
                    NumberOfRows = 8,
                    NumberOfWells = 96,
                    DistanceBetweenWellsX = 9000,
                    DistanceBetweenWellsY = 9000,
                    XSection = 7000,
                    WellDepth = 39000,
                    PlateHeight = 42000,
                    WellVolume = 2000,
                    PlateLengthX = 127760,
                    PlateLengthY = 85480,
                    Supports96Wells = true,
                    Supports384Wells = true
                }
            };
        }

        [Fact]
        public void SavedLibraryLoadsBackWithItsSourcesAndTheBuiltInFallback()
        {
            var library = new CompoundSourceLibrary();
            var source = CreateSource("My Deep Well", "96 Well Plates", Flex, "Paradigm");
            library.SaveCompoundSource(source);
            // The note is set on the entry stored in CompoundSources, which the replace test shows
            // is not the object passed to SaveCompoundSource.
            library.CompoundSources[0].UserInformation = "user note";

            // Saving returns true on success; the loaded library holds only the user source, yet
            // built-in lookups still answer through it, and a missing file yields null rather than
            // an exception.
            Assert.True(new CompoundSourceLibrarySerializer().SaveCompoundSourceLibrary(library, mFile));
            var loaded = new CompoundSourceLibrarySerializer().LoadCompoundSourceLibrary(mFile);

            var read = Assert.Single(loaded.CompoundSources);
            Assert.Equal(library.CompoundSources[0], read);
            // The extra reader group and the free-text note survive the round trip as well as the
            // equality compared above.
            Assert.Equal(new[] { "Paradigm" }, read.OtherSupportedReaderGroups);
            Assert.Equal("user note", read.UserInformation);
            Assert.Equal(9.0, read.DistanceBetweenWellsXMm);
            Assert.NotNull(loaded.GetCompoundSource("Beckman 96 2.3mL", Flex));
            Assert.Null(new CompoundSourceLibrarySerializer().LoadCompoundSourceLibrary(mFile + ".missing"));
        }

        [Fact]
        public void BuiltInLibraryLoadsFromTheEmbeddedResource()
        {
            var builtIn = new CompoundSourceLibrarySerializer().LoadCompoundSourceLibraryFromResources();

            // Type lookup ignores case, so "96 well plates" finds the built-in entry; no built-in
            // type is expected for the other reader group.
            Assert.Equal("Beckman 96 2.3mL", builtIn.GetFirstCompoundSourceOfType("96 well plates", Flex).CompoundSourceName);
            Assert.Equal(8, builtIn.GetCompoundSource("Beckman 20mL Trough", Flex).NumberOfColumns);
            Assert.Empty(builtIn.GetAllSourceTypes("Paradigm"));
        }

        [Fact]
        public void XmlLibraryIsReadFromAStream()
        {
            const string xml =
                "<CompoundSourceLibrary><CompoundSources><CompoundSource>" +
                "<CompoundSourceName>Tube Rack</CompoundSourceName><CompoundSourceType>Racks</CompoundSourceType>" +
                "<ReaderGroup>Paradigm</ReaderGroup><OtherSupportedReaderGroups><string>FlexstationIII</string></OtherSupportedReaderGroups>" +
                "<Manufacturer>Acme</Manufacturer><SourceSpecification><NumberOfColumns>6</NumberOfColumns><XSection>12000</XSection></SourceSpecification>" +
                "</CompoundSource></CompoundSources></CompoundSourceLibrary>";

            var library = new CompoundSourceLibrarySerializer().LoadXmlCompoundSourceLibrary(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            var rack = library.GetCompoundSource("tube rack");
            Assert.Equal(6, rack.NumberOfColumns);
            // XSection 12000 reads back as 12.0 millimetres; name lookup without a reader group
            // also ignores case.
            Assert.Equal(12.0, rack.XSectionMm);
        }

        [Fact]
        public void SourceNamesAndTypesMergeUserAndBuiltInSourcesOfTheReaderGroup()
        {
            // Passing true gives the library its built-in sources; the name list for a type merges
            // them with user sources.
            var library = new CompoundSourceLibrary(true);
            // Acme 96 has the other group as its own and Flex only as an extra supported group;
            // "Paradigm only" lacks Flex and is left out of the name list below.
            library.SaveCompoundSource(CreateSource("Acme 96", "96 Well Plates", "Paradigm", Flex));
            library.SaveCompoundSource(CreateSource("BECKMAN 96 2.3ML", "96 Well Plates", Flex));
            library.SaveCompoundSource(CreateSource("Paradigm only", "96 Well Plates", "Paradigm"));
            library.SaveCompoundSource(CreateSource("Acme Rack", "Racks", Flex));

            // The built-in name is kept once, whatever the case, and the result is sorted.
            Assert.Equal(new[] { "Acme 96", "Beckman 96 2.3mL" }, library.GetSourceNames("96 well plates"));
            // The sorted types of Flex end with the user-only "Racks"; the other group lists only
            // the type of its user sources.
            Assert.Equal("Racks", library.GetAllSourceTypes(Flex).Last());
            Assert.Equal(new[] { "96 Well Plates" }, library.GetAllSourceTypes("Paradigm"));
        }

        [Fact]
        public void SavingASourceOfTheSameNameAndGroupReplacesItButBuiltInSourcesStay()
        {
            var library = new CompoundSourceLibrary(true);
            library.SaveCompoundSource(CreateSource("Acme 96", "96 Well Plates", Flex));
            // Same name in other case and same group, so it replaces the first source instead of
            // adding a second.
            var changed = CreateSource("ACME 96", "96 Well Plates", Flex);
            changed.SourceSpecification.NumberOfColumns = 6;
            library.SaveCompoundSource(changed);

            var saved = Assert.Single(library.CompoundSources);
            Assert.Equal(6, saved.NumberOfColumns);
            Assert.NotSame(changed, saved);

            // Removing a source that matches only a built-in entry returns false; removing the
            // user source matches its name whatever the case.
            Assert.False(library.RemoveCompoundSource(CreateSource("Beckman 96 2.3mL", "96 Well Plates", Flex)));
            Assert.True(library.RemoveCompoundSource(CreateSource("acme 96", "96 Well Plates", Flex)));
            Assert.Empty(library.CompoundSources);
            Assert.Null(library.GetCompoundSource("Acme 96"));
        }

        [Fact]
        public void SelectionViewModelListsThePlatesOfTheChosenTypeAndPicksTheFirst()
        {
            var library = new CompoundSourceLibrary(true);
            // The view model opens on the type of the given built-in plate and lists the well
            // sizes, troughs among them, for Flex.
            var model = new CompoundSourceSelectionViewModel(library, library.GetCompoundSource("Beckman 96 2.3mL"), Flex);

            Assert.Equal(new[] { "Beckman 96 2.3mL" }, model.PlateNames);
            Assert.Contains("Troughs", model.WellNumbers);

            // Changing the well size refills PlateNames and selects the first entry, which also
            // sets SelectedCompoundSource.
            model.SelectedWellSize = "Troughs";

            Assert.Equal(new[] { "Beckman 20mL Trough" }, model.PlateNames);
            Assert.Equal("Beckman 20mL Trough", model.SelectedPlateName);
            Assert.Equal("Beckman 20mL Trough", model.SelectedCompoundSource.CompoundSourceName);
        }
    }
}
