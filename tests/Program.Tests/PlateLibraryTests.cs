/*
 * Tests the microplate library: saving and loading it in the binary and XML forms, the built-in
 * plates read from embedded resources, and the lookups that merge user plates with built-in ones.
 * They also cover plate removal, mapping of old plate names, and the equality rule for plates.
 * Each test writes to its own temporary file. Dispose removes that file and resets the
 * process-wide CustomFileName so later tests see the default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SoftMaxPro.PlateLibrary;
using Xunit;

namespace Program.Tests
{
    // PlateLibrarySerializer.CustomFileName is process-wide, so these tests run alone.
    // MicroplateLibrary.SaveMicroplate shows a WPF message box and cannot load under Mono, so plates
    // are added to Plates directly.
    [CollectionDefinition(nameof(PlateLibraryTests), DisableParallelization = true)]
    [Collection(nameof(PlateLibraryTests))]
    public class PlateLibraryTests : IDisposable
    {
        /// <summary>
        /// Name of a plate in the built-in library, used to tell that built-in plates were
        /// consulted.
        /// </summary>
        private const string BuiltIn96 = "96 Well Standard clrbtm";

        /// <summary>
        /// A new test-class instance is made for each test, so each test gets its own file name.
        /// </summary>
        private readonly string mFile = Path.Combine(Path.GetTempPath(), "PlateLibraryTests-" + Guid.NewGuid() + ".plt");

        public void Dispose()
        {
            // Clears the static file name that one test sets, so that it does not leak into other
            // tests.
            PlateLibrarySerializer.CustomFileName = null;
            if (File.Exists(mFile))
            {
                File.Delete(mFile);
            }
        }

        private static Microplate CreatePlate(string name, string group, int wells, params string[] otherGroups)
        {
            // The number of rows is wells / 12, which is 8 rows for 96 wells and 32 for 384.
            return new Microplate
            {
                MicroplateID = name,
                MicroplateName = name,
                MicroplateGroup = group,
                OtherSupportedMicroplateGroups = new Collection<string>(otherGroups.ToList()),
                Manufacturer = "Acme",
                UserInformation = "user note",
                PlateSpecification = new MicroplateSpecification
                {
                    NumberOfWells = wells,
                    NumberOfColumns = 12,
                    NumberOfRows = wells / 12,
                    CenterOfFirstWellX = 14380,
                    CenterOfFirstWellY = 11240,
                    DistanceBetweenWellsX = 9000,
                    DistanceBetweenWellsY = 9000,
                    WellDiameter = 6900,
                    WellDepth = 10800,
                    PlateHeight = 14400,
                    WellVolume = 350,
                    WellBottomThickness = 1200,
                    IsClearBottom = true,
                    PlateLength_X = 127760,
                    PlateLength_Y = 85480,
                    PlateHeightWithLid = 17400,
                    WellShape = "Round",
                    WellBottomShape = "Flat",
                    Label = name
                }
            };
        }

        [Fact]
        public void SavedLibraryLoadsBackWithItsPlatesAndTheBuiltInFallback()
        {
            var library = new MicroplateLibrary();
            library.Plates.Add(CreatePlate("My 96", "MultimodeBasic", 96, "FlexstationIII"));

            // The plate's other groups, user note and extra specification fields are set so the
            // round trip is tested on them.
            Assert.True(PlateLibrarySerializer.SavePlateLibrary(library, mFile));
            var loaded = new PlateLibrarySerializer().LoadPlateLibrary(mFile);

            var plate = Assert.Single(loaded.Plates);
            // The loaded plate equals the saved one; the asserts after it check the fields in
            // detail.
            Assert.Equal(library.Plates[0], plate);
            Assert.Equal(new[] { "FlexstationIII" }, plate.OtherSupportedMicroplateGroups);
            Assert.Equal("user note", plate.UserInformation);
            Assert.Equal(1200, plate.PlateSpecification.WellBottomThickness);
            Assert.Equal(350, plate.PlateSpecification.WellVolume);
            Assert.Equal("Round", plate.PlateSpecification.WellShape);
            // DateOptimized must survive the save and load unchanged.
            Assert.Equal(library.Plates[0].PlateSpecification.DateOptimized, plate.PlateSpecification.DateOptimized);
            // The file holds one user plate, yet the loaded library still finds the built-in plate
            // by name.
            Assert.True(loaded.IsPlateWithNameAlreadyInLibrary(BuiltIn96));
        }

        [Fact]
        public void LoadingWithoutALibraryFileGivesNullOrTheBuiltInPlates()
        {
            // Loading a named file that does not exist gives null.
            Assert.Null(new PlateLibrarySerializer().LoadPlateLibrary(mFile));

            // With the custom name pointing at a missing file, the parameterless load returns a
            // library with no user plates that still answers from the built-in ones.
            PlateLibrarySerializer.CustomFileName = mFile;
            var library = new PlateLibrarySerializer().LoadPlateLibrary();

            Assert.Empty(library.Plates);
            Assert.Equal(BuiltIn96, library.GetFirstPlateInfo(96, "MultimodeBasic").MicroplateName);
        }

        [Fact]
        public void XmlSaveOverwritesOnlyAnExistingFileAndLoadsBack()
        {
            var serializer = new PlateLibrarySerializer();
            var library = new MicroplateLibrary();
            library.Plates.Add(CreatePlate("Xml 384", "SpectraMaxL", 384));

            // The XML save refuses to create a file, so it fails until an empty file exists and
            // then overwrites it.
            Assert.False(serializer.SaveXmlPlateLibrary(mFile, library));
            File.WriteAllText(mFile, string.Empty);
            Assert.True(serializer.SaveXmlPlateLibrary(mFile, library));

            var loaded = serializer.LoadXmlPlateLibrary(mFile);
            Assert.Equal(library.Plates[0], Assert.Single(loaded.Plates));
        }

        [Fact]
        public void BuiltInLibraryLoadsFromTheEmbeddedResource()
        {
            // Reads the built-in plates straight from the assembly, with no file involved.
            var builtIn = new PlateLibrarySerializer().LoadPlateLibraryFromResources();

            Assert.Contains(builtIn.Plates, p => p.MicroplateName == BuiltIn96 && p.PlateSpecification.NumberOfColumns == 12);
        }

        [Fact]
        public void RemoveMatchesTheNameIgnoringCaseWithinTheGroup()
        {
            var library = new MicroplateLibrary();
            library.Plates.Add(CreatePlate("Plate A", "GroupA", 96));
            library.Plates.Add(CreatePlate("Plate B", "GroupA", 96, "GroupB"));

            // The name matches, but the group matches neither the plate's group nor its other
            // groups, so nothing is removed.
            Assert.False(library.RemoveMicroplate(CreatePlate("Plate A", "OtherGroup", 96)));
            // Name and group are both matched ignoring case, and "GROUPB" is found among Plate B's
            // other groups.
            Assert.True(library.RemoveMicroplate(CreatePlate("plate b", "GROUPB", 96)));
            Assert.Equal("Plate A", Assert.Single(library.Plates).MicroplateName);
        }

        [Fact]
        public void GroupsAndPlateNamesMergeUserAndBuiltInPlates()
        {
            // Constructed with true, the library also answers from the built-in plates, as the
            // lookups below show.
            var library = new MicroplateLibrary(true);
            library.Plates.Add(CreatePlate("Custom 96", "UserGroup", 96, "flexstationiii"));
            // A user plate named like the built-in plate but in other case, which must not add a
            // second name.
            library.Plates.Add(CreatePlate("96 WELL STANDARD CLRBTM", "FlexstationIII", 96));

            var groups = library.GetMicroplateGroups();
            Assert.Contains("UserGroup", groups);
            // "FlexstationIII" from the built-in plates and "flexstationiii" from a user plate's
            // other groups appear as one group.
            Assert.Single(groups, g => string.Equals(g, "FlexstationIII", StringComparison.OrdinalIgnoreCase));

            // Names are merged ignoring case and the "Standard" plates sort first.
            Assert.Equal(new[] { BuiltIn96, "Custom 96" }, library.GetPlateNames(96, "FlexstationIII"));
        }

        [Fact]
        public void BestMatchPrefersUserPlatesThenBuiltInThenAnyPlateOfTheGroup()
        {
            var library = new MicroplateLibrary(true);

            // With no user plates, the built-in 96-well plate of the group is chosen.
            Assert.Equal(BuiltIn96, library.GetBestMatchedMicroplateForGroup(96, "SpectraMaxL").MicroplateName);

            library.Plates.Add(CreatePlate("User 96", "SpectraMaxL", 96));
            Assert.Equal("User 96", library.GetBestMatchedMicroplateForGroup(96, "SpectraMaxL").MicroplateName);

            // No plate of 1536 wells: the first plate of the group, of any size, is taken.
            Assert.Equal("User 96", library.GetBestMatchedMicroplateForGroup(1536, "SpectraMaxL").MicroplateName);
            // An unknown group has no plate at all and gives null.
            Assert.Null(library.GetBestMatchedMicroplateForGroup(96, "NoSuchGroup"));
        }

        [Fact]
        public void OldPlateNamesAreMappedToTheirNewNames()
        {
            Assert.Equal("96 Well Corning Half Area opaque", MicroplateLibrary.MapToNewMicroplateName("96 Well Corning Half Area flat btm"));
            // An old name set as MicroplateName is read back as its new name.
            Assert.Equal("96 Well BD FluoroBlok MW Insert", CreatePlate("96 Well BD FluoroBlak MW Insert", "G", 96).MicroplateName);

            var library = new MicroplateLibrary();
            library.Plates.Add(CreatePlate("384 Well GALRARIX HE PS", "G", 384));
            // The plate is stored under its new name, but asking with the old name still finds it.
            Assert.NotNull(library.GetOptimizedOrFirstPlate("384 Well MDC HE PS", "G"));
        }

        [Fact]
        public void GetUpdatedPlateIfChangedReturnsTheLibraryVersionOfAChangedPlate()
        {
            var library = new MicroplateLibrary();
            library.Plates.Add(CreatePlate("Plate A", "GroupA", 96));
            var protocolPlate = CreatePlate("Plate A", "GroupA", 96);

            // When the protocol's plate matches the library's, the same instance that was passed
            // in is returned.
            Assert.Same(protocolPlate, library.GetUpdatedPlateIfChanged(protocolPlate, "GroupA"));

            protocolPlate.PlateSpecification.PlateHeight = 15000;
            // After the height changes from 14400 to 15000 the plates differ, so the library's
            // instance with 14400 is returned.
            var updated = library.GetUpdatedPlateIfChanged(protocolPlate, "GroupA");
            Assert.Same(library.Plates[0], updated);
            Assert.Equal(14400, updated.PlateSpecification.PlateHeight);
        }

        [Fact]
        public void PlatesEqualDespiteOtherGroupsAreFoundInASet()
        {
            var plate = CreatePlate("Plate A", "GroupA", 96, "GroupB");
            var sameWithoutOtherGroups = CreatePlate("Plate A", "GroupA", 96);

            // Equality ignores OtherSupportedMicroplateGroups, and the hash code agrees, since the
            // set finds the plate that lacks them.
            Assert.True(plate.Equals(sameWithoutOtherGroups));
            Assert.True(new HashSet<Microplate> { plate }.Contains(sameWithoutOtherGroups));
        }
    }
}
