/*
 * Checks the shared reader-interface types in isolation: the typed item dictionary, the settings
 * factory, the defaults the settings extension methods give a null settings object, the starting
 * state of read data, the event argument classes, equality of the settings records and the
 * read-mode classifications. Each test builds its own objects, so no state passes between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    public class ReaderInterfaceTests
    {
        [Fact]
        public void ReaderDictionaryKeepsFirstValueAndLooksUpByKind()
        {
            var dictionary = new ReaderDictionary();

            // AddItem returns false for a key already present and keeps the first value, so Mode
            // stays FP.
            Assert.True(dictionary.AddItem("Mode", "FP"));
            Assert.False(dictionary.AddItem("Mode", "Abs"));
            Assert.True(dictionary.AddItem("IsFluorescencePolarization", true));
            Assert.True(dictionary.AddItem("Wells", 96));

            Assert.Equal("FP", dictionary.FindStringItem("Mode"));
            // A missing key gives an empty string, but a key holding a value that is not a string
            // gives null.
            Assert.Equal(string.Empty, dictionary.FindStringItem("Missing"));
            Assert.Null(dictionary.FindStringItem("Wells"));
            Assert.True(dictionary.FindBoolItem("IsFluorescencePolarization"));
            // FindBoolItem gives false for a missing key, and throws InvalidCastException when the
            // stored value is a string.
            Assert.False(dictionary.FindBoolItem("Missing"));
            Assert.Throws<InvalidCastException>(() => dictionary.FindBoolItem("Mode"));
            // ToString lists entries in insertion order as key:value, each followed by a comma and
            // a space, the last one included.
            Assert.Equal("Mode:FP, IsFluorescencePolarization:True, Wells:96, ", dictionary.ToString());
        }

        [Fact]
        public void ReaderDictionaryUpdateAddsMissingKeysAndClearEmpties()
        {
            var dictionary = new ReaderDictionary();

            // Unlike AddItem, UpdateItem adds a missing key and also overwrites an existing one,
            // returning true both times.
            Assert.True(dictionary.UpdateItem("PathCheck", true));
            Assert.True(dictionary.UpdateItem("PathCheck", false));
            Assert.False(dictionary.FindBoolItem("PathCheck"));

            dictionary.Clear();
            Assert.Equal(string.Empty, dictionary.ToString());
        }

        [Fact]
        public void SettingsFactoryNamesItsTypeAndBuildsOnEachCall()
        {
            int builds = 0;
            // The builder counts its calls and returns null, so the test can see that Build passes
            // the builder's result through unchanged.
            var factory = new BasicReaderSettingsFactory<ReaderSettingsBaseAbstract>(() => { builds++; return null; });

            Assert.Equal("SoftMaxPro.ReaderInterface.ReaderSettingsBaseAbstract", factory.FullTypeName);
            Assert.Null(factory.Build());
            factory.Build();
            Assert.Equal(2, builds);
            // A null builder is refused when the factory is constructed, not later at Build.
            Assert.Throws<ArgumentNullException>(() => new BasicReaderSettingsFactory<ReaderSettingsBaseAbstract>(null));
            // The default factory creates T with Activator, which fails for an abstract T at Build.
            Assert.Throws<MissingMethodException>(() => new BasicReaderSettingsFactory<ReaderSettingsBaseAbstract>().Build());
        }

        [Fact]
        public void DerivedExtensionsGiveDefaultsForSettingsWithoutVersion2()
        {
            // Each extension method is called on null and answers with a default instead of
            // throwing: the plate is used, the optional features are unavailable, the label and
            // zoom control are null, and the measurement list is empty rather than null.
            ReaderSettingsBase settings = null;

            Assert.True(settings.IsPlateUsedForRead());
            Assert.False(settings.IsMeasurementListAvailable());
            Assert.False(settings.IsOfflineReadCapable());
            Assert.False(settings.IsZoomWellControlAvailable());
            Assert.Null(settings.GetZoomWellControl(null));
            Assert.Null(settings.MeasurementChoiceLabelName());
            Assert.Empty(settings.Measurements());
        }

        [Fact]
        public void ReadDataStartsNotAcquiredAndSharesItsMap()
        {
            var data = new ReadData();

            // Value and TimeB start as NaN rather than zero.
            Assert.True(double.IsNaN(data.Value));
            Assert.True(double.IsNaN(data.TimeB));
            Assert.False(data.IsKeyValueData);
            data.MapData["OD"] = 0.5;
            Assert.Equal(0.5, data.MapData["OD"]);
        }

        [Fact]
        public void ReadEventArgsCarryTheirValues()
        {
            // With one status, that status becomes OldReaderStatus and the status string stays
            // null; with two, the second one is OldReaderStatus.
            var status = new StatusChangedEventArgs(ReaderStatus.MeasurementRunning);
            Assert.Equal(ReaderStatus.MeasurementRunning, status.OldReaderStatus);
            Assert.Null(status.ReadStatusString);
            Assert.Equal(ReaderStatus.NotConnected, new StatusChangedEventArgs(ReaderStatus.LampActive, ReaderStatus.NotConnected).OldReaderStatus);

            Assert.False(new ReadCompletedEventArgs(true).Interrupted);
            Assert.True(new ReadCompletedEventArgs(false, true).Interrupted);

            var accessorData = new Dictionary<string, object> { { "Plate", "96" } };
            // The accessor dictionary is kept by reference, and ReaderString stays null until it
            // is set; SetReaderInfo later sets the simulated flag.
            var start = StartReadEventWithInfoArgs.CreateStartReadEventWithInfoArgs("Mode=Abs", "info", "12.5", 37.0, accessorData);
            Assert.Equal("info", start.ReadInfo);
            Assert.Equal(37.0, start.TemperatureSetPoint);
            Assert.Same(accessorData, start.AccessorData);
            Assert.Null(start.ReaderString);
            start.SetReaderInfo("SpectraMax_M2", true);
            Assert.True(start.IsSimulated);
        }

        [Fact]
        public void SettingsRecordsCompareByAllFields()
        {
            var filter500 = new WavelengthRec { wavelength = 500, isFilter = true };
            var plain501 = new WavelengthRec { wavelength = 501, isFilter = false };

            Assert.True(filter500 == new WavelengthRec { wavelength = 500, isFilter = true });
            // Equals against a boxed int gives false rather than an exception.
            Assert.False(filter500.Equals((object)500));
            // Equal hashes do not make the records equal.
            Assert.Equal(filter500.GetHashCode(), plain501.GetHashCode());
            Assert.True(filter500 != plain501);

            // Each field compares with its counterpart, so swapping the level and duration values
            // gives unequal records.
            Assert.NotEqual(new AutomixRec { preMixLevel = 1, preMixDuration = 2 }, new AutomixRec { preMixLevel = 2, preMixDuration = 1 });
            // NaN never compares equal to NaN, so two records holding NaN set points are unequal.
            Assert.NotEqual(new TempControlRec { tempSetPoint = double.NaN }, new TempControlRec { tempSetPoint = double.NaN });
            Assert.False(null == new WavelengthObject());
        }

        [Fact]
        public void ReadHelpersClassifyImagingAndMembraneReads()
        {
            // Distinct drops any value that Enum.GetValues repeats for members sharing a number,
            // so each imaging mode appears only once.
            var imaging = Enum.GetValues(typeof(ReadMode)).Cast<ReadMode>().Where(mode => mode.IsImagingKind()).Distinct().ToArray();

            Assert.Equal(new[] { ReadMode.Imaging, ReadMode.ImageAnalysis }, imaging);
            Assert.True(ReadType.MembraneScan.IsMembraneScanKind());
            Assert.False(ReadType.WellScan.IsMembraneScanKind());
        }
    }
}
