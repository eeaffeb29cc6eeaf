/*
 * Exercises UemStorage, a static store of parameter suites. In these tests, Initialize reads its
 * first path and writes its second at Shutdown. Suites are loaded and tracked by type and id, and
 * single suites can also be exported to and imported from their own files. Each test uses a suite
 * with one persistent integer, binning, and a per-test temporary folder that Dispose removes.
 * Initialize and Shutdown bracket each use, because shutting down or loading without Initialize is
 * refused.
 */
using System;
using System.IO;
using BelleRo.PersistentStorage;
using BelleRo.Utilities.Parameters;
using Xunit;

namespace Program.Tests
{
    // UemStorage is one static store for the whole process, so its tests run one at a time.
    [Collection("UemStorage")]
    public class PersistentStorageTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own unique folder
        /// under the temporary path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "uem-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Some tests never create the folder, so it is only deleted when it exists.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private static ParameterSuite _MakeSuite(int binning)
        {
            var suite = new ParameterSuite("camera", "Camera");
            // The binning parameter is marked persistent and defaults to 1; the store is expected
            // to save and restore this value, and SetValue then overrides the default.
            ValueParameter<int>.Create(suite, "binning", "Binning", string.Empty, 1).SetIsPersistent(true);
            ((ValueParameter<int>)suite["binning"]).SetValue(binning);
            return suite;
        }

        private static int _Binning(ParameterSuite suite)
        {
            return ((ValueParameter<int>)suite["binning"]).GetValue();
        }

        [Fact]
        public void TrackedParameter_IsSavedAtShutdownAndLoadedAtTheNextStart()
        {
            // The file is passed as the second path, so nothing is loaded and the tracked values
            // are written there at shutdown.
            var file = Path.Combine(_folder, "uem.xml");
            UemStorage.Initialize(null, file);
            var tracked = _MakeSuite(1);
            UemStorage.LoadAndTrackConfiguration(tracked, false);
            ((ValueParameter<int>)tracked["binning"]).SetValue(4);
            UemStorage.Shutdown();

            // The written file carries the ParisUemConfiguration element, the same one the
            // old-format test below writes by hand.
            Assert.Contains("ParisUemConfiguration", File.ReadAllText(file));

            // The file written at the last shutdown is now the one read.
            UemStorage.Initialize(file, null);
            try
            {
                var loaded = _MakeSuite(1);
                UemStorage.LoadConfiguration(loaded);
                // A plain load gives the 4 saved earlier, not the suite's own 1.
                Assert.Equal(4, _Binning(loaded));

                // A specific configuration is kept apart from the general one of the same type.
                var specific = _MakeSuite(8);
                UemStorage.SaveSpecificConfiguration(specific);
                var other = _MakeSuite(1);
                // Loading with camera, the suite's name, gives the 8 from the specific save rather
                // than the general 4.
                UemStorage.LoadConfiguration(other, "camera");
                Assert.Equal(8, _Binning(other));
            }
            finally
            {
                UemStorage.Shutdown();
            }
        }

        [Fact]
        public void StopTracking_LetsTheSameTypeAndIdBeTrackedAgain_WhileASecondOneIsRefused()
        {
            // Initialized with no files, so nothing is loaded or written.
            UemStorage.Initialize(null, null);
            try
            {
                var first = _MakeSuite(1);
                UemStorage.LoadAndTrackConfiguration(first, "id", false);
                // A second suite with the same type and id is refused while the first one is still
                // tracked.
                Assert.Throws<UemFailureException>(() => UemStorage.LoadAndTrackConfiguration(_MakeSuite(1), "id", false));

                UemStorage.StopTracking(first, "id");
                // After StopTracking, the same type and id can be tracked again without an
                // exception.
                UemStorage.LoadAndTrackConfiguration(_MakeSuite(1), "id", false);
            }
            finally
            {
                UemStorage.Shutdown();
            }
        }

        [Fact]
        public void Shutdown_WithoutInitialize_IsRefused()
        {
            // The other tests in this class shut the store down in finally blocks, so it is not
            // initialized here.
            Assert.False(UemStorage.IsInitialized);
            Assert.Throws<UemFailureException>(() => UemStorage.Shutdown());
            Assert.Throws<UemFailureException>(() => UemStorage.LoadConfiguration(_MakeSuite(1), string.Empty));
        }

        [Fact]
        public void ExportedParameter_ImportsBack_AlsoUnderItsObsoleteTypeName()
        {
            var file = Path.Combine(_folder, "camera.xml");
            // Export works without Initialize and writes into the test folder, which no earlier
            // step created.
            UemStorage.ExportParameterToDisk(_MakeSuite(3), file);

            var imported = _MakeSuite(1);
            UemStorage.ImportParameterFromDisk(imported, file);
            Assert.Equal(3, _Binning(imported));

            // Files written under the old namespace name are renamed before the import.
            File.WriteAllText(file, File.ReadAllText(file).Replace("BelleRo.Utilities.Parameters.", "BelleRo.ParameterUtilities."));
            var renamed = _MakeSuite(1);
            UemStorage.ImportParameterFromDisk(renamed, file);
            // The import still gives 3 after every type name in the file has been rewritten to
            // BelleRo.ParameterUtilities.
            Assert.Equal(3, _Binning(renamed));
        }

        [Fact]
        public void StoredTypeOfTheOldTransformSettingsCollection_IsReadAsTransformSettings()
        {
            var file = Path.Combine(_folder, "old.xml");
            Directory.CreateDirectory(_folder);
            // A hand-written file whose only type entry uses the old collection type name.
            File.WriteAllText(file, "<ParisUemConfiguration><TypeConfiguration Type=\"BelleRo.ParisLogic.TransformSettingsCollection\" /></ParisUemConfiguration>");
            UemStorage.Initialize(file, null);
            try
            {
                var saved = Path.Combine(_folder, "new.xml");
                // Saving writes that entry under the new TransformSettings type name.
                UemStorage.SaveConfigurationToSpecifiedLocation(saved);
                Assert.Contains("Type=\"BelleRo.NX.Logic.TransformSettings\"", File.ReadAllText(saved));
            }
            finally
            {
                UemStorage.Shutdown();
            }
        }

        [Fact]
        public void Import_OfAMissingOrForeignFile_FailsWithUemFailure()
        {
            // A file that does not exist fails with UemFailureException.
            Assert.Throws<UemFailureException>(() => UemStorage.ImportParameterFromDisk(_MakeSuite(1), Path.Combine(_folder, "none.xml")));

            var file = Path.Combine(_folder, "list.xml");
            UemStorage.ExportParameterToDisk(CollectionParameter<ParameterSuite>.Create(null, "list", string.Empty, string.Empty), file);
            // A file holding an exported collection parameter cannot be imported into a suite.
            Assert.Throws<UemFailureException>(() => UemStorage.ImportParameterFromDisk(_MakeSuite(1), file));
        }
    }
}
