/*
 * Tests the Flex3 reader settings: that the minimum kinetic interval grows with the wells read,
 * that the fluidic overflow check counts only transfers assigned to an assay column, that
 * serialized settings read back equal, and which read mode and type combinations are offered. Each
 * test builds its own settings objects. The "PlateLibraryTests" collection and the built-in plates
 * base class put these tests with the other plate library tests, and xUnit does not run tests of
 * one collection in parallel.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.View;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Flex3 reader settings: the minimum kinetic interval, the fluidic (compound transfer)
    /// rules and the settings' serialization. The settings panes need WPF at run time, so they
    /// are not loaded here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class Flex3SettingsTests : BuiltInPlatesTestBase
    {
        // rows A.. of columns 1 and 2
        private static ReadAreaSettings ReadArea(int rows)
        {
            // Worked example: rows = 2 selects rows A and B of both columns, four wells; rows = 8
            // selects sixteen wells on the 96-well plate.
            return new ReadAreaSettings { SelectedRowColumns = new Collection<RowColumnBase>(SerialReplies.Wells(0, 0, rows - 1, 1)) };
        }

        [Fact]
        public void MinimumKineticInterval_GrowsWithTheWellsRead()
        {
            var settings = new Flex3Settings { ReadMode = ReadMode.Fluorescence, ReadType = ReadType.Kinetic, IsForFlexRead = true };
            // The kinetic settings hold a reference to settings, so the later changes to
            // settings.ReadAreaSettings are what the two GetMinimumInterval calls see.
            var kineticSettings = new Flex3KineticSettings { PlateMinimumInterval = new Flex3KineticPlateIntervalModel(), KineticReaderSettings = settings };
            settings.Plate = new PlateDescriptor(96);
            // The cast relies on fluorescence mode giving Maxline fluorescence wavelength
            // settings; any other type would make it throw.
            var wavelengths = (MaxlineFluorescenceWavelengthSettings)settings.WavelengthSettings;
            wavelengths.SetNumberOfWavelengths(1);
            wavelengths.WavelengthList[0] = new FluorescenceWavelength(485, 525, 515);
            // The wavelength and flash count stay fixed, so the read area is the only thing that
            // differs between the two interval calls.
            settings.SensitivitySettings.FlashesPerRead = 1;

            settings.ReadAreaSettings = ReadArea(2);
            // Four wells here against sixteen below.
            var twoRows = kineticSettings.GetMinimumInterval();
            settings.ReadAreaSettings = ReadArea(8);
            var eightRows = kineticSettings.GetMinimumInterval();

            // the first commit's own tests expect 1.14 s for eight rows, within 5 %
            Assert.InRange(eightRows, 1.14 * 0.95, 1.14 * 1.05);
            // Fewer wells must give a strictly shorter interval.
            Assert.True(twoRows < eightRows);
        }

        private static void Transfer(FluidicSettings settings, int transfer, double volume, bool assigned)
        {
            // Each transfer gets the volume, and assay column 0 gets compound and tip 1 when
            // assigned, or 0 for both when not.
            var transferSetting = settings.GetCompoundTransferSetting(transfer);
            transferSetting.TransferVolume = volume;
            transferSetting.SetCompoundForAssayColumn(0, assigned ? 1 : 0);
            transferSetting.SetTipForAssayColumn(0, assigned ? 1 : 0);
        }

        [Fact]
        public void OverflowOnAssayWells_CountsOnlyAssignedTransfers()
        {
            var settings = new FluidicSettings();
            // The 12-column assay plate takes its well volume from the compound plate's source
            // specification.
            settings.UpdatePlateTypeBasedSettings(new PlateDescriptor
            {
                Microplate = new Microplate { PlateSpecification = new MicroplateSpecification { NumberOfColumns = 12, WellVolume = settings.CompoundPlate.SourceSpecification.WellVolume } }
            });
            settings.NumberOfTransfers = 3;
            settings.InitialAssayVolume = 2000;

            // 3 x 150 uL on top of 2000 would give 2450 uL, but no transfer is assigned to a
            // column yet, so no overflow is reported.
            for (var i = 0; i < 3; i++)
                Transfer(settings, i, 150, false);
            Assert.False(settings.CheckForOverflowOnAssayWells());

            for (var i = 0; i < 3; i++)
                Transfer(settings, i, 20, true);
            // 2000 + 3 x 20 stays under 90 % of the 2300 uL well
            Assert.False(settings.CheckForOverflowOnAssayWells());

            // 2000 + 3 x 150 = 2450 uL, above 90 % of 2300 (2070 uL), so the now-assigned
            // transfers overflow. The 20 uL case above gives 2060 uL, just under.
            for (var i = 0; i < 3; i++)
                Transfer(settings, i, 150, true);
            Assert.True(settings.CheckForOverflowOnAssayWells());
        }

        [Fact]
        public void SerializedSettings_ReadBackEqual()
        {
            var settings = new Flex3Settings();
            settings.FluidicSettings = new FluidicSettings { NumberOfTransfers = 2 };
            var changed = (Flex3Settings)settings.Clone();
            changed.FluidicSettings.GetCompoundTransferSetting(0).TransferVolume = 44;
            // This only fails if the clone has its own fluidic settings; a shared object would
            // make the change show on both sides.
            Assert.False(changed.Equals(settings));

            var readBack = new Flex3Settings();
            readBack.SetSerializedSettings(changed.GetSerializedSettings(true));
            // Set by hand, so the Equals check does not depend on whether the serialized text
            // carries this display flag.
            readBack.MoreSettings.IsCarriageSpeedDisplayed = changed.MoreSettings.IsCarriageSpeedDisplayed;
            Assert.True(readBack.Equals(changed));
            Assert.Equal(44, readBack.FluidicSettings.GetCompoundTransferSetting(0).TransferVolume);
        }

        [Fact]
        public void SupportedReadModeAndTypeCombinations_AddFretAndKineticFlexReads()
        {
            var baseCombinations = CommonPlateSettingsGenerator.GetSupportedReadModeAndTypeCombinations();
            var combinations = new Flex3Settings().GetSupportedReadModeAndTypeCombinations();

            // Five more than the common set. The asserts below check that fluorescence
            // polarization comes as endpoint and kinetic, and that there are three flex entries.
            Assert.Equal(baseCombinations.Count + 5, combinations.Count);
            Assert.Equal(new[] { ReadType.Endpoint, ReadType.Kinetic },
                combinations.Where(c => c.ReadMode == ReadMode.FluorescencePolarization).Select(c => c.ReadType).OrderBy(t => t).ToArray());
            // Flex entries are picked out by their subclass, not by a field.
            var flex = combinations.OfType<FlexReadModeAndType>().ToList();
            Assert.Equal(new[] { ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence }, flex.Select(c => c.ReadMode).OrderBy(m => m).ToArray());
            Assert.All(flex, c => Assert.Equal(ReadType.Kinetic, c.ReadType));
        }
    }
}
