/*
 * Tests the shared Maxline settings model through a minimal absorbance plate subclass: cloning,
 * compatibility, serialization round trips, conversion from 5.x settings, the enum, plate and
 * compound-source converters, the tab-delimited export header, and the visitors that prepare plate
 * data for endpoint, kinetic and spectrum reads. CreateSettings gives settings with a chosen
 * wavelength list, and CreateLegacySettings gives a fake 5.x settings object with a fixed plate,
 * read area and two wavelengths. Visitor tests pass a fake plate data interface to a visitor, run
 * it through the read-mode class from ReadModeFactory, then check the calls the fake recorded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DocumentModelInterface;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    // The settings build their plate from the plate library, whose file name is process-wide, so
    // these tests share the plate library tests' collection. A file that does not exist gives the
    // built-in plates.
    [Collection("PlateLibraryTests")]
    public class ReadersCommonTests : BuiltInPlatesTestBase
    {
        /// <summary>
        /// The smallest concrete Maxline settings: an absorbance plate reader for endpoint,
        /// kinetic and spectrum reads.
        /// </summary>
        public class AbsorbancePlateSettings : MaxlineSettings
        {
            public AbsorbancePlateSettings()
            {
            }

            public AbsorbancePlateSettings(AbsorbancePlateSettings originalObject)
                : base(originalObject)
            {
            }

            public override void UpdateKineticIntervalSettings()
            {
            }

            public override SettingsType SettingsType
            {
                get { return SettingsType.Plate; }
            }

            /// <summary>
            /// Modes, types and combinations agree on absorbance with endpoint, kinetic and
            /// spectrum only; the compatibility and conversion tests use fluorescence as the mode
            /// missing from these lists.
            /// </summary>
            public override Collection<ReadMode> GetSupportedReadModes()
            {
                return new Collection<ReadMode> { ReadMode.Absorbance };
            }

            public override Collection<ReadType> GetSupportedReadTypes()
            {
                return new Collection<ReadType> { ReadType.Endpoint, ReadType.Kinetic, ReadType.Spectrum };
            }

            public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
            {
                return new Collection<ReadModeAndType>
                {
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic),
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.Spectrum)
                };
            }

            /// <summary>
            /// The filter collection is built anew on each call, and it also serves as the
            /// installed filter wavelengths of the supported ranges.
            /// </summary>
            public override Collection<double> GetInstalledPathCheckFilters()
            {
                return new Collection<double> { 900, 1000 };
            }

            protected override WavelengthRanges GetSupportedWavelengthRanges()
            {
                return new WavelengthRanges { AbsorbanceMinimum = 190, AbsorbanceMaximum = 1000, InstalledFilterWavelengths = GetInstalledPathCheckFilters() };
            }

            public override ParameterSuite GetSettingsParameters()
            {
                return new ParameterSuite("ReadSettings");
            }
        }

        /// <summary>
        /// Builds default absorbance plate settings, then sets the wavelength count before writing
        /// each wavelength string by index, so every index exists when it is written;
        /// GetWavelengths later returns the strings as doubles.
        /// </summary>
        private static AbsorbancePlateSettings CreateSettings(params string[] wavelengths)
        {
            var settings = new AbsorbancePlateSettings();
            // The cast relies on a new instance of this subclass holding Maxline absorbance
            // wavelength settings.
            var wavelengthSettings = (MaxlineAbsorbanceWavelengthSettings)settings.WavelengthSettings;
            wavelengthSettings.SetNumberOfWavelengths(wavelengths.Length);
            for (int index = 0; index < wavelengths.Length; index++)
            {
                wavelengthSettings.SetInputWavelength(wavelengths[index], index);
            }
            return settings;
        }

        private static Fake<IReaderSettings5x> CreateLegacySettings(ReadMode readMode, ReadType readType)
        {
            var wavelengths = new[] { new WavelengthRec { wavelength = 405 }, new WavelengthRec { wavelength = 650 } };
            // Each Answer gives the value the fake returns for that member of IReaderSettings5x: a
            // 96-well plate, three columns from column 2, two rows from row 1, two wavelengths,
            // speed read on and a slow carriage. WavesRead answers through a function that casts
            // its first argument to short and indexes the array, so index 0 gives 405 and index 1
            // gives 650.
            return new Fake<IReaderSettings5x>()
                .Answer("GetReadMode", readMode)
                .Answer("GetReadType", readType)
                .Answer("NumberWells", 96)
                .Answer("VarPlateID", 700)
                .Answer("FirstColumnRead", (short)2)
                .Answer("NumColumnsRead", (short)3)
                .Answer("FirstRowRead", (short)1)
                .Answer("NumRowsRead", (short)2)
                .Answer("NumWavelengths", 2)
                .Answer("WavesRead", args => wavelengths[(short)args[0]])
                .Answer("SpeedRead", true)
                .Answer("CarriageSpeed", SoftMaxPro.ReaderInterface.CarriageSpeed.Slow);
        }

        [Fact]
        public void CloneCopiesTheSettingsAndStaysCompatible()
        {
            var settings = CreateSettings("405", "650");

            // Clone gives a distinct object with its own wavelength settings object, and it
            // carries the wavelengths and the 96-well plate across.
            var clone = (AbsorbancePlateSettings)settings.Clone();

            Assert.NotSame(settings, clone);
            Assert.NotSame(settings.WavelengthSettings, clone.WavelengthSettings);
            Assert.Equal(new[] { 405.0, 650.0 }, clone.GetWavelengths());
            Assert.Equal(96, clone.Plate.NumberOfWells);
            Assert.True(clone.IsCompatibleWith(settings));
        }

        [Fact]
        public void SettingsOfAnUnsupportedReadModeAreNotCompatible()
        {
            var settings = CreateSettings("405");
            var fluorescence = CreateSettings("405");
            // The wavelengths are the same, but a read mode the subclass does not list makes the
            // settings incompatible; a plain string is also incompatible, and it is answered with
            // false rather than an exception.
            fluorescence.ReadMode = ReadMode.Fluorescence;

            Assert.False(settings.IsCompatibleWith(fluorescence));
            Assert.False(settings.IsCompatibleWith("not settings"));
        }

        [Fact]
        public void SerializedSettingsReadBackThroughTheSectionReader()
        {
            var settings = CreateSettings("405", "650");
            settings.ReadType = ReadType.Kinetic;
            // After ReadType becomes Kinetic, TimeBasedSettings is cast to the Maxline kinetic
            // settings so the run time and interval can be set.
            var kinetic = (MaxlineKineticSettings)settings.TimeBasedSettings;
            kinetic.RunTimeInSeconds = 600;
            kinetic.TimeIntervalInSeconds = 60;
            ((MaxlineAbsorbanceWavelengthSettings)settings.WavelengthSettings).SetNumberOfWavelengths(2);
            ((MaxlineAbsorbanceWavelengthSettings)settings.WavelengthSettings).SetInputWavelength("405", 0);
            ((MaxlineAbsorbanceWavelengthSettings)settings.WavelengthSettings).SetInputWavelength("650", 1);

            // The bytes from GetSerializedSettings(false) go into a fresh instance, so every value
            // asserted below has to travel through the serialized form.
            byte[] serialized = settings.GetSerializedSettings(false);
            var readBack = new AbsorbancePlateSettings();
            readBack.SetSerializedSettings(serialized);

            Assert.Equal(ReadType.Kinetic, readBack.ReadType);
            Assert.Equal(ReadMode.Absorbance, readBack.ReadMode);
            Assert.Equal(new[] { 405.0, 650.0 }, readBack.GetWavelengths());
            Assert.Equal(600, readBack.RunTimeInSeconds);
            Assert.Equal(60, readBack.TimeIntervalInSeconds);
            // Eleven samples follow from the timing: 600 s / 60 s = 10 intervals, plus the sample
            // at time zero.
            Assert.Equal(11, readBack.NumberOfTimeSamples);
        }

        [Fact]
        public void LegacySettingsAreReadFromThe5XObjectAndConverted()
        {
            var legacy = new Legacy5XReaderSettings(CreateLegacySettings(ReadMode.Absorbance, ReadType.Endpoint).Object);

            // 5.x counts rows and columns from 1, the legacy settings from 0.
            Assert.Equal(1, legacy.FirstColumnIndex);
            Assert.Equal(0, legacy.FirstRowIndex);
            // Three columns by two rows gives six wells; the plate ID from the fake resolves to
            // the built-in plate named below.
            Assert.Equal(6, legacy.GetWellsToRead().Count);
            Assert.Equal("96 Well Standard clrbtm", legacy.Plate.Microplate.MicroplateName);

            var settings = new AbsorbancePlateSettings();
            // Conversion returns true for absorbance and brings over the wavelengths, the six
            // read-area wells, speed read and the carriage speed, which is mapped from the
            // interface's CarriageSpeed enum to the settings model's enum of the same name.
            Assert.True(settings.ConvertFrom5XReaderSettings(legacy));

            Assert.Equal(new[] { 405.0, 650.0 }, settings.GetWavelengths());
            Assert.Equal(6, settings.ReadAreaSettings.SelectedRowColumns.Count);
            Assert.True(settings.SpeedReadSettings.SpeedReadEnabled);
            Assert.Equal(SoftMaxPro.Readers.SettingsModel.CarriageSpeed.Slow, settings.MoreSettings.CarriageSpeed);
        }

        [Fact]
        public void LegacySettingsOfAnUnsupportedReadModeAreNotConverted()
        {
            var legacy = new Legacy5XReaderSettings(CreateLegacySettings(ReadMode.Fluorescence, ReadType.Endpoint).Object);
            var settings = CreateSettings("450");

            // A fluorescence read is refused with false, and the settings keep their absorbance
            // mode and their single 450 wavelength.
            Assert.False(settings.ConvertFrom5XReaderSettings(legacy));
            Assert.Equal(ReadMode.Absorbance, settings.ReadMode);
            Assert.Equal(new[] { 450.0 }, settings.GetWavelengths());
        }

        [Fact]
        public void LegacySettingsWithPreReadKeepThePreReadChoice()
        {
            // On top of the usual answers, the fake answers the two pre-read members with true,
            // and the legacy wrapper then reports pre-read as used.
            var legacy = new Legacy5XReaderSettings(CreateLegacySettings(ReadMode.Absorbance, ReadType.Endpoint)
                .Answer("PrereadOn", true)
                .Answer("UsePrereadData", true).Object);
            Assert.True(legacy.IsPreReadUsed);

            var settings = new AbsorbancePlateSettings();
            Assert.True(settings.ConvertFrom5XReaderSettings(legacy));

            Assert.True(settings.IsPreReadUsed);
        }

        [Fact]
        public void LegacyEnumsPlatesAndCompoundSourcesMapToCurrentValues()
        {
            // With Auto, the order depends on the read type: a well scan reads by wavelength and
            // an endpoint by column. An explicit wavelength priority gives wavelength order, and
            // UseDefault gives column order even for a well scan.
            Assert.Equal(SoftMaxPro.Readers.SettingsModel.ReadOrder.Wavelength, ReaderSettings5XEnumConverter.ReadOrder(ColWavePriorityType.Auto, ReadType.WellScan));
            Assert.Equal(SoftMaxPro.Readers.SettingsModel.ReadOrder.Column, ReaderSettings5XEnumConverter.ReadOrder(ColWavePriorityType.Auto, ReadType.Endpoint));
            Assert.Equal(SoftMaxPro.Readers.SettingsModel.ReadOrder.Wavelength, ReaderSettings5XEnumConverter.ReadOrder(ColWavePriorityType.WavelengthPriority, ReadType.Endpoint));
            Assert.Equal(SoftMaxPro.Readers.SettingsModel.ReadOrder.Column, ReaderSettings5XEnumConverter.ReadOrder(ColWavePriorityType.UseDefault, ReadType.WellScan));

            // PMT settings that have a counterpart map to it, while ManualPerWell maps to Invalid;
            // NoSweep maps to an emission sweep.
            Assert.Equal(PmtSettingType.LR, ReaderSettings5XEnumConverter.PmtSettings(PMTSettingsType.LR));
            Assert.Equal(PmtSettingType.Invalid, ReaderSettings5XEnumConverter.PmtSettings(PMTSettingsType.ManualPerWell));
            Assert.Equal(ExcitationEmission.ExcitationSweep, ReaderSettings5XEnumConverter.SweepOption(SweepOptionType.WavelengthSweepEx));
            Assert.Equal(ExcitationEmission.EmissionSweep, ReaderSettings5XEnumConverter.SweepOption(SweepOptionType.NoSweep));

            // A plate ID without a full name gives null, whereas an unknown compound source gives
            // the string Unknown.
            Assert.Equal("384 Well Standard clrbtm", ReaderSettings5XPlateConverter.GetFullPlateName(715));
            Assert.Null(ReaderSettings5XPlateConverter.GetFullPlateName(713));
            Assert.Equal("Costar Clear", ReaderSettings5XCompoundSourceConverter.GetCompoundSourceName(524419));
            Assert.Equal("Unknown", ReaderSettings5XCompoundSourceConverter.GetCompoundSourceName(1));
        }

        [Fact]
        public void ExportHeaderListsTheAbsorbanceEndpointFieldsInColumnOrder()
        {
            var settings = CreateSettings("405", "650");

            // For the default read area, the header ends with first column 1, 12 columns, 96
            // wells, first row 1 and 8 rows. The endpoint read gives 1 kinetic point, leaves the
            // read-time, interval and spectrum fields empty, and writes the wavelengths
            // space-separated with a trailing space.
            string header = new MaxlineSettingsExportHelper().GetTabDelimitedSettingsHeader(settings);

            // Pre-read, kinetic points, read time, interval, spectrum start/end/step, wavelength
            // count and list, first column, columns, wells, then first row and rows: absorbance
            // leaves out the fluorescence columns.
            Assert.Equal("FALSE\t1\t\t\t\t\t\t2\t405 650 \t1\t12\t96\t1\t8\t", header);
        }

        [Fact]
        public void EndpointVisitorSetsUpThePlateForAnAbsorbanceRead()
        {
            var settings = CreateSettings("405", "650");
            // The fake records every call on the plate data interface, and LastCall looks one up
            // by member name and argument count.
            var plate = new Fake<IPlateOrCuvetteDataAccess>();
            var visitor = new ConfigureEndpointSettings(plate.Object);

            // ReadModeFactory gives the absorbance read-mode class, and Accept hands that class to
            // the endpoint visitor.
            ReadModeFactory.GetReadModeClass(ReadMode.Absorbance, settings).Accept(visitor);

            // An endpoint read sets up one time point and one value per wavelength, (1, 2) for 405
            // and 650, and marks the data as untimed.
            Assert.Equal(new object[] { (ushort)1, (ushort)2 }, plate.LastCall("InitializeNumericalWellData", 2));
            Assert.Equal(new object[] { false }, plate.LastCall("SetDataTimed", 1));
            Assert.Equal("!PlateType", plate.LastCall("SetProperty", 2)[0]);
            Assert.Equal(new[] { 405.0, 650.0 }, visitor.GetEmissionWavelengthList());
            Assert.True(visitor._emwavelengthsSet);
            // This visitor has no imaging support and throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => visitor.VisitImaging(new ImagingReadMode()));
        }

        [Fact]
        public void KineticVisitorMarksTheDataTimedWithTheInterval()
        {
            var settings = CreateSettings("405");
            settings.ReadType = ReadType.Kinetic;
            var kinetic = (MaxlineKineticSettings)settings.TimeBasedSettings;
            kinetic.RunTimeInSeconds = 300;
            // A 300 s run at 30 s intervals gives 300 / 30 + 1 = 11 time points, which are passed
            // with one wavelength and the 30 s interval.
            kinetic.TimeIntervalInSeconds = 30;
            var plate = new Fake<IPlateOrCuvetteDataAccess>();
            var visitor = new ConfigureKineticSettings(plate.Object);

            ReadModeFactory.GetReadModeClass(ReadMode.Absorbance, settings).Accept(visitor);

            Assert.Equal(new object[] { (ushort)11, (ushort)1, 30.0 }, plate.LastCall("InitializeNumericalWellData", 3));
            Assert.Equal(new object[] { true }, plate.LastCall("SetDataTimed", 1));
            Assert.Equal(new object[] { 30.0 }, plate.LastCall("SetTimeInterval", 1));
            // The run time reaches the plate as the !RunTime property, in seconds.
            Assert.Contains(plate.Calls, call => call.Key == "SetProperty" && "!RunTime".Equals(call.Value[0]) && 300.0.Equals(call.Value[1]));
            Assert.Equal(new[] { 405.0 }, visitor.GetEmissionWavelengthList());
        }

        [Fact]
        public void SpectrumVisitorListsEveryWavelengthOfTheSweep()
        {
            var settings = CreateSettings("405");
            settings.ReadType = ReadType.Spectrum;
            var spectrum = (MaxlineAbsorbanceSpectrumWavelengthSettings)settings.WavelengthSettings;
            spectrum.StartWavelength = 400;
            spectrum.StopWavelength = 420;
            // The sweep includes both ends, 400, 410 and 420, so the well data gets one time point
            // and three wavelengths, and the sweep end goes to the plate as !EndSweep.
            spectrum.Step = 10;
            var plate = new Fake<IPlateOrCuvetteDataAccess>();
            var visitor = new ConfigureSpectrumSettings(plate.Object);

            ReadModeFactory.GetReadModeClass(ReadMode.Absorbance, settings).Accept(visitor);

            Assert.Equal(new object[] { (ushort)1, (ushort)3 }, plate.LastCall("InitializeNumericalWellData", 2));
            Assert.Contains(plate.Calls, call => call.Key == "SetProperty" && "!EndSweep".Equals(call.Value[0]) && 420.0.Equals(call.Value[1]));
            Assert.Equal(new[] { 400.0, 410.0, 420.0 }, visitor.GetEmissionWavelengthList());
        }
    }
}
