/*
 * Tests the imaging view-model code that runs without WPF. It covers the plate data string passed
 * to the well viewer, which is written and then parsed back, and the conversions between palettes
 * and colour modes. It also checks the auto-scale range rule, the property change a measurement
 * step raises when its view activates, and the text filters used by number boxes.
 */
using System.Collections.Generic;
using System.Linq;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;
using Pellalin.Analysis.Logic;
using Pellalin.NX.ViewModels;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The parts of the imaging view-models (133) that run without WPF: the plate data sent to the
    /// well viewer, the palette and scale helpers, and the number-box input filters.
    /// </summary>
    public class PellalinNXViewModelsTests
    {
        [Fact]
        public void PlateData_IsReadBackAsItWasWritten()
        {
            // Built from its parts, the serializer produces SerializedData, which a second
            // serializer parses.
            var written = new PlateDataSerializer("<cfg/>", "/data/plate", new[] { "A01.dataset", "B02.dataset" }, 3, 2, new[] { "A01", "B02" });

            var read = new PlateDataSerializer(written.SerializedData);

            Assert.Equal("<cfg/>", read.Configuration);
            Assert.Equal("/data/plate", read.DatasetDirectory);
            Assert.Equal(new[] { "A01.dataset", "B02.dataset" }, read.WellFileNames.ToArray());
            Assert.Equal(new[] { "A01", "B02" }, read.WellNames.ToArray());
            Assert.Equal(3, read.XSiteCount);
            Assert.Equal(2, read.YSiteCount);
        }

        [Fact]
        public void PlateData_WithMissingOrBadSiteCounts_ReadsOneSiteAndNoWells()
        {
            // An unreadable x count and a missing y count both read as 1, and the missing
            // configuration and well list come back empty rather than null.
            var read = new PlateDataSerializer("<wellData><xSiteCount>many</xSiteCount></wellData>");

            Assert.Equal(1, read.XSiteCount);
            Assert.Equal(1, read.YSiteCount);
            Assert.Equal(string.Empty, read.Configuration);
            Assert.Empty(read.WellFileNames);
        }

        [Fact]
        public void Palettes_MapToColorModes_AndUnlistedOnesToNone()
        {
            Assert.Equal(ColorMode.ByColorRed, ImagePalette.Red.ToColorMode());
            Assert.Equal(ColorMode.ByWavelength, ImagePalette.Wavelength.ToColorMode());
            // Monochrome has no colour mode of its own and maps to Disabled.
            Assert.Equal(ColorMode.Disabled, ImagePalette.Monochrome.ToColorMode());
            Assert.Equal(ImagePalette.Wavelength, ColorMode.PaletteWavelength.ToImagePalette());
            // ByColorMap has no palette and maps back to Monochrome.
            Assert.Equal(ImagePalette.Monochrome, ColorMode.ByColorMap.ToImagePalette());
        }

        [Fact]
        public void AutoScale_KeepsAtLeastTheMinimumRangeWithinZeroAnd4095()
        {
            // A range of 100 is widened upward to 1000, giving 100..1100.
            var widened = WellImageDisplayViewModel.CalculateAutoScaleAdjustment(100, 200);
            Assert.Equal(100, widened.Min);
            Assert.Equal(1100, widened.Max);

            // Widening upward from 4000 would pass 4095, so the range is kept at 1000 by moving
            // the minimum down: 3095..4095.
            var atTop = WellImageDisplayViewModel.CalculateAutoScaleAdjustment(4000, 4050);
            Assert.Equal(3095, atTop.Min);
            Assert.Equal(4095, atTop.Max);
        }

        [Fact]
        public void MeasurementSelection_ReportsTheListItRebuildsWhenItsViewActivates()
        {
            // The fake answers the AvailableSummaryMeasurements getter with an empty selectable
            // collection.
            var analysis = new Fake<IMiniMaxAnalysis>().Answer("get_AvailableSummaryMeasurements",
                SelectableCollectionParameter<SummaryMeasurementInfo>.Create(null, "measurements", string.Empty, string.Empty));
            var viewModel = new MeasurementSelectionStepViewModel(new MeasurementSelectionStep(analysis.Object), new Fake<IProgressDialog>().Object);
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Activation rebuilds the measurement list and reports it through PropertyChanged.
            viewModel.ViewIsActivating(viewModel);

            Assert.Contains("AvailableSummaryMeasurements", changed);
        }

        [Fact]
        public void InputFilters_AcceptDigitsOnly_AndALoneDecimalSeparator()
        {
            Assert.True(UserInputFilters.IntegerInputTextFilter("123"));
            Assert.False(UserInputFilters.IntegerInputTextFilter("1.5"));
            // The decimal separator on its own is taken from the current culture, since it is
            // allowed as the first character typed.
            Assert.True(UserInputFilters.FixedPointInputTextFilter(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
            Assert.False(UserInputFilters.FixedPointInputTextFilter("1a"));
        }
    }
}
