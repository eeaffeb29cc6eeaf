/*
 * Checks the pixel-to-physical calibration helpers, the construction of query filters, the feature
 * parameters that turn physical widths into pixels, and the plane specifier that resolves relative
 * and fixed plane positions. Calibration is read from plane metadata that _Metadata builds from
 * key and value pairs, with SpatialCalibrationX and SpatialCalibrationY as the keys. The parameter
 * tests also check how switching one parameter changes whether the others can be edited or seen.
 */
using System;
using System.Collections.Generic;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using Xunit;

namespace Program.Tests
{
    public class UtilitiesTransformsTests
    {
        /// <summary>
        /// Arguments alternate key, value. Because the dictionary is assigned by index, a repeated
        /// key keeps its last value.
        /// </summary>
        private static PlaneMetadata _Metadata(params object[] pairs)
        {
            var data = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                data[(string)pairs[i]] = pairs[i + 1];
            }
            return new PlaneMetadata(data);
        }

        [Fact]
        public void Calibration_ConvertsPixelsToPhysicalUnitsAndBack()
        {
            var metadata = _Metadata("SpatialCalibrationX", 0.5, "SpatialCalibrationY", 0.25);
            var rows = new List<double[]> { new[] { 40.0, 10.0, 7.0 }, null, new[] { 8.0, 4.0, 1.0 } };

            // With X 0.5 and Y 0.25, areas are multiplied by 0.125 and distances by X alone. So 40
            // becomes 5 in column 0, 10 becomes 5 in column 1, and row 2's 8 and 4 become 1 and 2.
            // Column 2 is left untouched, and the null row is passed over without error.
            Calibration.ConvertToCalibratedArea(metadata, rows, 0);
            Calibration.ConvertToCalibratedDistance(metadata, rows, 1);

            Assert.Equal(new[] { 5.0, 5.0, 7.0 }, rows[0]);
            Assert.Equal(new[] { 1.0, 2.0, 1.0 }, rows[2]);
            // Going back: 5 / 0.125 = 40, and 3.2 / 0.5 = 6.4 comes back as the whole number 6. -3
            // gives 0, not -6, and a column past the end of the rows throws ArgumentException.
            Assert.Equal(40, Calibration.ConvertToUncalibratedArea(metadata, 5));
            Assert.Equal(6, Calibration.ConvertToUncalibratedDistance(metadata, 3.2));
            Assert.Equal(0, Calibration.ConvertToUncalibratedDistance(metadata, -3));
            Assert.Throws<ArgumentException>(() => Calibration.ConvertToCalibratedDistance(metadata, rows, 3));
        }

        [Fact]
        public void Calibration_CopiesASingleAxisAndIgnoresNonPositiveValues()
        {
            double x, y;
            // With only Y set, X is expected to take the same 0.2.
            Calibration.GetCalibration(_Metadata("SpatialCalibrationY", 0.2), out x, out y);
            Assert.Equal(0.2, x);
            Assert.Equal(0.2, y);

            // Zero and negative values are ignored, leaving the default 1.0 on both axes; null
            // metadata gives the same default.
            Calibration.GetCalibration(_Metadata("SpatialCalibrationX", 0.0, "SpatialCalibrationY", -1.0), out x, out y);
            Assert.Equal(1.0, x);
            Assert.Equal(1.0, y);

            Calibration.GetCalibration(null, out x, out y);
            Assert.Equal(1.0, x);
            // The value must be stored as a double, so a boxed int 2 fails the cast.
            Assert.Throws<InvalidCastException>(() => Calibration.GetCalibration(_Metadata("SpatialCalibrationX", 2), out x, out y));
        }

        [Fact]
        public void QueryFilters_KeepTheirKindColumnAndLimits()
        {
            // Each filter takes the column name, the column source and its limit or limits. The
            // last bool comes back as UseInclusiveRange on the min filter and as NonNullData on
            // the null-data filter.
            var min = new MinFilter<double>("Area", ColumnSource.Measurement, 10.5, true);
            var max = new MaxFilter<int>("Count", ColumnSource.Input, 7, false);
            var range = new RangeFilter<double>("Intensity", ColumnSource.PlaneInfo, 1, 2, true);
            var match = new MatchFilter<string>("Class", ColumnSource.Classification, "live", false);
            var nonNull = new NullDataFilter("Area", ColumnSource.Measurement, false);

            Assert.Equal(ConfigureFilterType.MinFilter, min.FilterType);
            Assert.Equal("Area", min.ColumnName.GetValue());
            Assert.Equal(10.5, min.MinValue.GetValue());
            Assert.True(min.UseInclusiveRange.GetValue());
            Assert.Equal(ConfigureFilterType.MaxFilter, max.FilterType);
            Assert.Equal(7, max.MaxValue.GetValue());
            Assert.Equal(ColumnSource.Input, max.ColumnSource);
            Assert.Equal(ConfigureFilterType.RangeFilter, range.FilterType);
            // The int literals 1 and 2 were converted to double limits at construction.
            Assert.Equal(1.0, range.MinValue.GetValue());
            Assert.Equal(2.0, range.MaxValue.GetValue());
            Assert.Equal(ConfigureFilterType.MatchFilter, match.FilterType);
            Assert.Equal("live", match.MatchValue.GetValue());
            Assert.Equal(ConfigureFilterType.NullDataFilter, nonNull.FilterType);
            Assert.False(nonNull.NonNullData.GetValue());
        }

        [Fact]
        public void FeatureDecorator_ConvertsWidthsToPixelsAndChecksTheirOrder()
        {
            var suite = new ParameterSuite("findBlobs");
            // The arguments pair each parameter name with its value: minimum width 4, maximum
            // width 10 and intensity 50, with no use-feature parameter.
            var feature = new FeatureDecorator(suite, "Nuclei", "minWidth", 4, "maxWidth", 10, "intensity", 50, null, false);
            var metadata = _Metadata("SpatialCalibrationX", 0.5);

            // Only X is calibrated, at 0.5, so the widths in pixels are 4 / 0.5 = 8 and 10 / 0.5 =
            // 20.
            Assert.Equal(8, feature.ApproximateMinimumWidthInPixels(metadata));
            Assert.Equal(20, feature.ApproximateMaximumWidthInPixels(metadata));
            Assert.True(feature.Validate());

            // A minimum of 12, above the maximum of 10, must fail validation.
            feature.ApproximateMinimumWidth.SetValue(12);
            Assert.False(feature.Validate());

            // NaN widths create no width parameters. The pixel bounds then open out to the full
            // int range, and validation passes.
            var noWidths = new FeatureDecorator(suite, "Stain", "minW", double.NaN, "maxW", double.NaN, "int", 5, null, false);
            Assert.Null(noWidths.ApproximateMinimumWidth);
            Assert.Equal(int.MinValue, noWidths.ApproximateMinimumWidthInPixels(metadata));
            Assert.Equal(int.MaxValue, noWidths.ApproximateMaximumWidthInPixels(metadata));
            Assert.True(noWidths.Validate());
        }

        [Fact]
        public void FeatureDecorator_TurningTheFeatureOffLocksItsParametersAndStopsAutoFind()
        {
            var suite = new ParameterSuite("findBlobs");
            var feature = new FeatureDecorator(suite, "Nuclei", "minWidth", 4, "maxWidth", 10, "intensity", 50, "useNuclei", true);
            // Auto-find is turned on first so the test can see that switching the feature off
            // clears it.
            feature.StartAutoFindControl.SetValue(true);

            feature.UseFeature.SetValue(false);

            Assert.False(feature.ApproximateMinimumWidth.GetIsModifiable());
            Assert.False(feature.Intensity.GetIsModifiable());
            Assert.False(feature.StartAutoFindControl.GetValue());
            Assert.False(feature.StartAutoFindControl.GetIsVisible());

            // Switching the feature back on makes its parameters editable and auto-find available
            // again.
            feature.UseFeature.SetValue(true);
            Assert.True(feature.ApproximateMaximumWidth.GetIsModifiable());
            Assert.True(feature.StartAutoFindControl.GetIsAvailable());
        }

        [Fact]
        public void PlaneSpecifier_TranslatesRelativeAndFixedPositionsIntoAnAbsoluteLocation()
        {
            var specifier = new PlaneSpecifier();
            // The numbers are set with ForceSetValue because a fresh specifier's number is not
            // modifiable, as the last assertion shows.
            specifier.ZStepSpecifier.SetValue((int)DimensionSpecifier.Relative);
            specifier.ZStepNumber.ForceSetValue(-7);
            specifier.TimePointSpecifier.SetValue((int)DimensionSpecifier.Specified);
            specifier.TimePointNumber.ForceSetValue(3);
            specifier.StagePointSpecifier.SetValue((int)DimensionSpecifier.First);

            // Z moves -7 from the given location, which goes below zero and is expected to stop at
            // 0. Time is fixed at 3, the stage goes to its first position, 0, and the channel,
            // which is not specified here, comes through as 2.
            var location = specifier.GetAbsolutePlaneLocation(new PlaneLocation(5, 1, 2, 4));

            Assert.Equal(0, location.ZStep);
            Assert.Equal(3, location.TimeStep);
            Assert.Equal(2, location.ChannelStep);
            Assert.Equal(0, location.StageStep);
            Assert.False(new PlaneSpecifier().ZStepNumber.GetIsModifiable());
        }

        [Fact]
        public void PlaneSpecifier_MakesTheNumberEditableWhenTheSpecifierTurnsToSpecified()
        {
            var specifier = new PlaneSpecifier();

            // Only the switch to Specified is made; the number is expected to become editable as a
            // result.
            specifier.TimePointSpecifier.SetValue((int)DimensionSpecifier.Specified);

            Assert.True(specifier.TimePointNumber.GetIsModifiable());
        }
    }
}
