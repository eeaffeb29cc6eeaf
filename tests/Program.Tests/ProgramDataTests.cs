/*
 * Tests of the MiniMax calibration that run against a fresh temp folder for each test, with its
 * "usb" subfolder standing in for the flash drive through UsbFolder. A test either puts
 * calibration files on the fake drive and in the per-serial cache and runs
 * SmmProgramDataFileLoader.LoadFiles, or writes straight into the current calibration folder. It
 * then reads the result through the SmmCalibrationFactory singleton. The factory keeps the
 * calibration it last read, so every direct write is followed by ClearMiniMaxCalibration. Dispose
 * clears it as well, so the next test does not see this test's calibration.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The MiniMax calibration of 102: the folder finder, the flash-drive cache and the
    /// calibration factory. They share static state, so the cases run one after another here.
    /// </summary>
    public class ProgramDataTests : IDisposable
    {
        /// <summary>
        /// A version 0.0 calibration with one illumination power and one blue-light focus offset,
        /// and no LED or filter lists; the upgrade test expects these two values to land on the
        /// single LED and emission filter of the 1.0 form.
        /// </summary>
        private const string CalV00Xml =
            "<MiniMaxCalibration>" +
            "<Version>0.0</Version><FocusOffsetBlueLightUM>7</FocusOffsetBlueLightUM>" +
            "<A1XOffsetUM>1.5</A1XOffsetUM><A1YOffsetUM>-2</A1YOffsetUM>" +
            "<IlluminationPower>300</IlluminationPower><MaximumTLExposureMS>20</MaximumTLExposureMS>" +
            "</MiniMaxCalibration>";

        /// <summary>
        /// A format string whose only placeholder is the emission filter position: "2" gives a
        /// valid file and "9" gives one the factory refuses. The shading file name keeps its
        /// surrounding spaces so the shading test can show that the path is built from the trimmed
        /// name.
        /// </summary>
        private const string CalV10Xml =
            "<MiniMaxCalibration>" +
            "<Version>1.0</Version><A1XOffsetUM>0</A1XOffsetUM><A1YOffsetUM>0</A1YOffsetUM>" +
            "<MaximumTLExposureMS>15</MaximumTLExposureMS>" +
            "<ExcitationLEDs><ExcitationLED><PartNumber>P1</PartNumber><Power>400</Power>" +
            "<CenterWavelengthNM>470</CenterWavelengthNM><ShadingCorrectionFileName> Shading_470.raw </ShadingCorrectionFileName>" +
            "<FilterCenterWavelengthNM>470</FilterCenterWavelengthNM><FilterPassbandNM>20</FilterPassbandNM></ExcitationLED></ExcitationLEDs>" +
            "<EmissionFilters><EmissionFilter><PartNumber>F1</PartNumber><Position>{0}</Position>" +
            "<PixelShiftX>0</PixelShiftX><PixelShiftY>0</PixelShiftY><Passbands><Passband>" +
            "<CenterWavelengthNM>535</CenterWavelengthNM><PassbandNM>40</PassbandNM>" +
            "<FocusOffsetUM>12</FocusOffsetUM><FocusOffsetTemperatureC>25</FocusOffsetTemperatureC>" +
            "</Passband></Passbands></EmissionFilter></EmissionFilters>" +
            "<DarkImageFileName>DarkImage_1.raw</DarkImageFileName>" +
            "<FocusOffsetWellBottomThicknessUM>300</FocusOffsetWellBottomThicknessUM>" +
            "</MiniMaxCalibration>";

        /// <summary>
        /// Each test instance gets its own GUID-named root, so cache and current folders from one
        /// test never leak into another.
        /// </summary>
        private readonly string mRoot = Path.Combine(Path.GetTempPath(), "ProgramDataTests-" + Guid.NewGuid());
        private readonly string mUsb;
        /// <summary>
        /// Built in the constructor for this test's root; SmmDirectoryFinder.Get then returns the
        /// finder most recently initialized, so each test replaces the static finder.
        /// </summary>
        private readonly ISmmDirectoryFinder mFinder;

        public ProgramDataTests()
        {
            // The fake drive folder sits under the root, so the single recursive delete in Dispose
            // removes it too.
            mUsb = Path.Combine(mRoot, "usb");
            Directory.CreateDirectory(mUsb);
            mFinder = SmmDirectoryFinder.InitializeWithApplicationDataFolder(mRoot);
        }

        public void Dispose()
        {
            // This runs before the folder is deleted, so the factory does not keep a calibration
            // read from files that no longer exist.
            SmmCalibrationFactory.Instance.ClearMiniMaxCalibration();
            Directory.Delete(mRoot, true);
        }

        /// <summary>
        /// Replaces the real drive lookup: a null path gives a null MiniMaxUsbDirInfo, which the
        /// loader treats as no drive attached.
        /// </summary>
        private class UsbFolder : ISmmUsbFinder
        {
            public UsbFolder(string path)
            {
                MiniMaxUsbDirInfo = path == null ? null : new DirectoryInfo(path);
            }

            public DirectoryInfo MiniMaxUsbDirInfo { get; private set; }
        }

        private static void Write(string folder, string name, string text)
        {
            // The cache and current folders do not exist until a test creates them, so the folder
            // is made first.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), text);
        }

        [Fact]
        public void DirectoryFinderStripsATrailingMiniMaxAndRejectsABlankFolder()
        {
            // The trailing space is trimmed and the trailing MiniMax is not doubled: root\MiniMax
            // plus a space gives MiniMaxDirectory root\MiniMax, not root\MiniMax\MiniMax.
            ISmmDirectoryFinder finder = SmmDirectoryFinder.InitializeWithApplicationDataFolder(Path.Combine(mRoot, "MiniMax") + " ");

            Assert.Same(finder, SmmDirectoryFinder.Get());
            Assert.Equal(Path.Combine(mRoot, "MiniMax"), finder.MiniMaxDirectory);
            Assert.Equal(Path.Combine(mRoot, "MiniMax", "SMMxxxxx"), finder.CurrentMiniMaxCalDirectory);
            // A folder that is only whitespace is rejected with ArgumentException rather than
            // trimmed to an empty path.
            Assert.Throws<ArgumentException>(() => SmmDirectoryFinder.InitializeWithApplicationDataFolder(" "));
        }

        [Fact]
        public void SimulationFilesLoadThroughTheCacheIntoTheCurrentCalibration()
        {
            // A return of 0 is the success code; the simulation files go into the cache for serial
            // number 0, SMM00000.
            Assert.Equal(0, SmmCalibrationFactory.Instance.CreateSimulationCalibrationFiles(mFinder));
            Assert.True(File.Exists(Path.Combine(mFinder.MiniMaxDirectory, "SMM00000", "MiniMax.cal")));

            // No drive: the cache of serial number 0 is kept and copied to the current folder.
            SmmProgramDataFileLoader.LoadFiles(0, mFinder, new UsbFolder(null));

            Assert.True(File.Exists(Path.Combine(mFinder.CurrentMiniMaxCalDirectory, "MiniMax.cal")));
            ISmmWavelengths wavelengths = SmmCalibrationFactory.Instance.GetWavelengths();
            // The simulation calibration has two excitation LEDs (456 and 625) and two emission
            // bands (541 and 713.5), and its transmitted-light excitation reports 0.
            Assert.Equal(new[] { 456.0, 625.0 }, wavelengths.ExcitationWavelengths.Select(w => w.CenterWavelengthNM));
            Assert.Equal(new[] { 541.0, 713.5 }, wavelengths.EmissionWavelengths.Select(w => w.CenterWavelengthNM));
            Assert.Equal(0.0, wavelengths.ExcitationWavelengthTL.CenterWavelengthNM);

            ISmmCalibration cal = SmmCalibrationFactory.Instance.GetMiniMaxCal();
            // The LED is found by its wavelength object: the last excitation entry, 625, maps to
            // the LED whose channel value is "625" and whose power is 500.
            ISmmExcitationLED led = cal.GetExcitationLED(wavelengths.ExcitationWavelengths.Last());
            Assert.Equal("625", led.Channel.Value);
            Assert.Equal(500, led.Power);
            Assert.Same(FilterPosition.Position1, cal.GetEmissionFilter(wavelengths.EmissionWavelengths.First()).Position);
            Assert.Equal("1.0", ((ISmmCalibrationUpgrade)cal).Version);
        }

        [Fact]
        public void V00CalibrationFromTheDriveIsUpgradedToV10()
        {
            Write(mUsb, "MiniMax.cal", CalV00Xml);
            Write(mUsb, "Version.cal", "guid-1");
            Write(mUsb, "Readme.txt", "not a calibration file");

            // Serial 7 is zero-padded to five digits, which gives the cache folder SMM00007
            // checked below.
            SmmProgramDataFileLoader.LoadFiles(7, mFinder, new UsbFolder(mUsb));

            string cache = Path.Combine(mFinder.MiniMaxDirectory, "SMM00007");
            // The upgraded 1.0 text is written back into the cache, not only held in memory.
            Assert.Contains("<Version>1.0</Version>", File.ReadAllText(Path.Combine(cache, "MiniMax.cal")));
            // Readme.txt on the drive is not copied: only the two .cal files reach the current
            // folder. The names are sorted so the check does not depend on the order GetFiles
            // returns them in.
            Assert.Equal(new[] { "MiniMax.cal", "Version.cal" },
                Directory.GetFiles(mFinder.CurrentMiniMaxCalDirectory).Select(Path.GetFileName).OrderBy(n => n));

            ISmmCalibration cal = SmmCalibrationFactory.Instance.GetMiniMaxCal();
            ISmmWavelengths wavelengths = SmmCalibrationFactory.Instance.GetWavelengths();
            Assert.Equal("1.0", ((ISmmCalibrationUpgrade)cal).Version);
            Assert.Equal(1.5, cal.A1XOffsetUM);
            Assert.Equal(-2.0, cal.A1YOffsetUM);
            Assert.Equal(20, cal.MaximumTLExposureMS);
            // The older illumination power and blue focus offset go to the SMM200 LED and filter.
            Assert.Equal(300, cal.GetExcitationLED(wavelengths.ExcitationWavelengths.Single()).Power);
            Assert.Equal(7.0, cal.GetFocusOffsetUM(wavelengths.EmissionWavelengths.Single()));
        }

        [Fact]
        public void CacheIsKeptWithoutTheDriveAndReplacedWhenTheDriveVersionDiffers()
        {
            // The cache for serial 3 is seeded with the 0.0 file and the version text "old" before
            // any drive is present.
            string cache = Path.Combine(mFinder.MiniMaxDirectory, "SMM00003");
            Write(cache, "MiniMax.cal", CalV00Xml);
            Write(cache, "Version.cal", "old");

            SmmProgramDataFileLoader.LoadFiles(3, mFinder, new UsbFolder(null));
            // With no drive the cached 0.0 file is used, so the exposure is its 20.
            Assert.Equal(20, SmmCalibrationFactory.Instance.GetMiniMaxCal().MaximumTLExposureMS);

            // The drive now holds a 1.0 file whose Version.cal text, "new", differs from the
            // cache's "old".
            Write(mUsb, "MiniMax.cal", string.Format(CalV10Xml, "2"));
            Write(mUsb, "Version.cal", "new");

            SmmProgramDataFileLoader.LoadFiles(3, mFinder, new UsbFolder(mUsb));
            Assert.Equal("new", File.ReadAllText(Path.Combine(cache, "Version.cal")));
            // The exposure becomes 15 without a call to ClearMiniMaxCalibration, so LoadFiles
            // itself makes the factory drop the calibration it read for serial 3.
            Assert.Equal(15, SmmCalibrationFactory.Instance.GetMiniMaxCal().MaximumTLExposureMS);

            // The real drive lookup finds no drive labelled SMM00004 and there is no cache, so the
            // current folder is left empty.
            SmmProgramDataFileLoader.LoadFiles(4, mFinder);
            // The current folder held serial 3's files a moment ago; after a load that finds
            // nothing for serial 4, the folder does not exist at all.
            Assert.False(Directory.Exists(mFinder.CurrentMiniMaxCalDirectory));
            Assert.Null(SmmUsbFinder.GetMiniMaxUsbFinder(4).MiniMaxUsbDirInfo);
        }

        [Fact]
        public void FocusOffsetsAndShadingFilesComeFromTheCurrentCalibration()
        {
            // This write bypasses the loader, so the factory must be cleared before it will read
            // the new file.
            Write(mFinder.CurrentMiniMaxCalDirectory, "MiniMax.cal", string.Format(CalV10Xml, "2"));
            SmmCalibrationFactory.Instance.ClearMiniMaxCalibration();

            ISmmCalibration cal = SmmCalibrationFactory.Instance.GetMiniMaxCal();
            ISmmWavelength em = SmmCalibrationFactory.Instance.GetWavelengths().EmissionWavelengths.Single();
            // The focus offset and its temperature come from the emission filter's passband, and
            // the well-bottom thickness from the top level.
            Assert.Equal(12.0, cal.GetFocusOffsetUM(em));
            Assert.Equal(25.0, cal.GetFocusOffsetTemperatureC(em));
            Assert.Equal(300.0, cal.FocusOffsetWellBottomThicknessUM);
            Assert.Same(FilterPosition.Position2, cal.GetEmissionFilter(em).Position);

            ISmmShadingCorrection shading = SmmCalibrationFactory.Instance.GetShadingCorrection();
            // The shading path is looked up by LED centre wavelength: 470 matches the only LED and
            // gives the current folder joined with the trimmed name; 460 matches no LED and gives
            // null.
            Assert.Equal(Path.Combine(mFinder.CurrentMiniMaxCalDirectory, "Shading_470.raw"), shading.GetShadingCorrectionFilePath(470));
            Assert.Null(shading.GetShadingCorrectionFilePath(460));
            Assert.Equal(Path.Combine(mFinder.CurrentMiniMaxCalDirectory, "DarkImage_1.raw"), shading.DarkImageFilePath);
        }

        [Fact]
        public void AFractionalLedWavelengthIsReadTheSameUnderACommaCulture()
        {
            // Only the LED's centre wavelength becomes 470.5. The filter's
            // FilterCenterWavelengthNM tag does not begin with "<CenterWavelengthNM", and the
            // passband's value is 535, so neither matches.
            Write(mFinder.CurrentMiniMaxCalDirectory, "MiniMax.cal",
                string.Format(CalV10Xml, "2").Replace("<CenterWavelengthNM>470</", "<CenterWavelengthNM>470.5</"));
            SmmCalibrationFactory.Instance.ClearMiniMaxCalibration();

            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so the expected 470.5 shows that
            // "470.5" is parsed without regard to the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ISmmWavelength ex = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengths.Single();
                Assert.Equal(470.5, ex.CenterWavelengthNM);
                Assert.Equal(470.5, SmmCalibrationFactory.Instance.GetMiniMaxCal().GetExcitationLED(ex).CenterWavelengthNM);
            }
            finally
            {
                // The culture is restored in finally so later tests on this thread keep the
                // original one even when an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void InvalidOrMissingCalibrationGivesTheEmptyDefault()
        {
            // Filter position 9 does not exist, so the calibration is refused.
            Write(mFinder.CurrentMiniMaxCalDirectory, "MiniMax.cal", string.Format(CalV10Xml, "9"));
            SmmCalibrationFactory.Instance.ClearMiniMaxCalibration();

            ISmmWavelengths wavelengths = SmmCalibrationFactory.Instance.GetWavelengths();
            // A refused file gives empty excitation and emission lists, but the transmitted-light
            // wavelength is still an object, not null.
            Assert.Empty(wavelengths.ExcitationWavelengths);
            Assert.Empty(wavelengths.EmissionWavelengths);
            Assert.NotNull(wavelengths.ExcitationWavelengthTL);

            // No file anywhere: loading and upgrading both fail.
            File.Delete(Path.Combine(mFinder.CurrentMiniMaxCalDirectory, "MiniMax.cal"));
            SmmCalibrationFactory.Instance.ClearMiniMaxCalibration();

            ISmmCalibration cal = SmmCalibrationFactory.Instance.GetMiniMaxCal();
            Assert.Empty(cal.GetAllEmissionFilters());
            // The empty default has no emission filters and a maximum transmitted-light exposure
            // of 10.
            Assert.Equal(10, cal.MaximumTLExposureMS);
        }
    }
}
