namespace BelleRo.Utilities.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>
    /// This static class may be used to deal with calibration values obtained from BelleRo image metadata.
    /// </summary>
    public static class Calibration
    {
        /// <summary>
        /// Gets the calibration values from BelleRo image metadata.
        /// </summary>
        /// <param name="metadata">The image metadata.</param>
        /// <param name="calibrationX">The calibration X.</param>
        /// <param name="calibrationY">The calibration Y.</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static void GetCalibration(PlaneMetadata metadata, out double calibrationX, out double calibrationY)
        {
            // Both factors start at 1 so that missing or null metadata leaves values unchanged, in
            // effect treating pixels as the calibrated unit.
            calibrationX = 1;
            calibrationY = 1;
            if (metadata != null)
            {
                var foundX = false;
                var foundY = false;
                object data;
                if (metadata.Data.TryGetValue("SpatialCalibrationX", out data))
                {
                    // The stored value is unboxed straight to double, so a value of any other
                    // boxed type throws InvalidCastException here.
                    var doubleData = (double)data;
                    // Zero, negative and NaN calibrations are ignored, which keeps the later
                    // divisions by the factor away from zero.
                    if (doubleData > 0)
                    {
                        calibrationX = doubleData;
                        foundX = true;
                    }
                }

                if (metadata.Data.TryGetValue("SpatialCalibrationY", out data))
                {
                    var doubleData = (double)data;
                    if (doubleData > 0)
                    {
                        calibrationY = doubleData;
                        foundY = true;
                    }
                }

                // When only one axis is calibrated, square pixels are assumed and its value is
                // copied to the other axis, e.g. X = 0.5 alone gives Y = 0.5.
                if (foundX && !foundY)
                {
                    calibrationY = calibrationX;
                }
                else if (foundY && !foundX)
                {
                    calibrationX = calibrationY;
                }
            }
        }

        /// <summary>
        /// Converts place area values from square uncalibrated units to square calibrated units.
        /// </summary>
        /// <param name="sourceMetadata">The source image metadata, which as intended to be obtained from the source image of an analysis transform.</param>
        /// <param name="resultData">Analysis feature results, from one or more measurement objects.</param>
        /// <param name="columnsToConvert">Indexes of affected columns.</param>
        public static void ConvertToCalibratedArea(PlaneMetadata sourceMetadata, IEnumerable<double[]> resultData, params int[] columnsToConvert)
        {
            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }

            if (resultData == null)
            {
                throw new ArgumentNullException("resultData");
            }

            if (columnsToConvert == null)
            {
                throw new ArgumentNullException("columnsToConvert");
            }

            double x;
            double y;
            GetCalibration(sourceMetadata, out x, out y);
            // An area scales by both axes, e.g. X = 0.5 and Y = 0.25 give a factor of 0.125, so 40
            // square pixels become 5 square calibrated units.
            var factor = x * y;

            // Rows are changed in place, and null rows are skipped rather than treated as errors.
            foreach (var rowValues in resultData)
            {
                if (rowValues != null)
                {
                    foreach (var columnValue in columnsToConvert)
                    {
                        // Any out-of-range index throws, and columns already scaled in earlier
                        // rows, or earlier in this row, stay scaled.
                        if ((columnValue < 0) || (columnValue >= rowValues.Length))
                        {
                            throw new ArgumentException("Bad column index");
                        }

                        rowValues[columnValue] *= factor;
                    }
                }
            }
        }

        /// <summary>
        /// Converts place distance values from uncalibrated units to calibrated units.
        /// </summary>
        /// <param name="sourceMetadata">The source image metadata, which as intended to be obtained from the source image of an analysis transform.</param>
        /// <param name="resultData">Analysis feature results, from one or more measurement objects.</param>
        /// <param name="columnsToConvert">Indexes of affected columns.</param>
        public static void ConvertToCalibratedDistance(PlaneMetadata sourceMetadata, IEnumerable<double[]> resultData, params int[] columnsToConvert)
        {
            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }

            if (resultData == null)
            {
                throw new ArgumentNullException("resultData");
            }

            if (columnsToConvert == null)
            {
                throw new ArgumentNullException("columnsToConvert");
            }

            double x;
            double y;
            // Only the X factor scales distances, so a Y calibration that differs from X is not
            // used here.
            GetCalibration(sourceMetadata, out x, out y);

            foreach (var rowValues in resultData)
            {
                if (rowValues != null)
                {
                    foreach (var columnValue in columnsToConvert)
                    {
                        if ((columnValue < 0) || (columnValue >= rowValues.Length))
                        {
                            throw new ArgumentException("Bad column index");
                        }

                        rowValues[columnValue] *= x;
                    }
                }
            }
        }

        /// <summary>
        /// Converts areas from calibrated to uncalibrated units - The inverse of ConvertToCalibratedArea()
        /// </summary>
        /// <param name="sourceMetadata">The source image metadata.</param>
        /// <param name="data">The data.</param>
        /// <returns>data in uncalibrated units.</returns>
        public static int ConvertToUncalibratedArea(PlaneMetadata sourceMetadata, double data)
        {
            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }

            double x;
            double y;
            GetCalibration(sourceMetadata, out x, out y);
            var factor = x * y;

            // The result is rounded to the nearest whole pixel and clamped at zero, e.g. 5 / 0.125
            // + 0.5 = 40.5 truncates to 40. Below double.Epsilon the value is only truncated,
            // without scaling.
            return (factor >= double.Epsilon) ? (int)Math.Max((data / factor) + 0.5, 0) : (int)data;
        }

        /// <summary>
        /// Converts distances from calibrated to uncalibrated units - The inverse of ConvertToCalibratedDistance()
        /// </summary>
        /// <param name="sourceMetadata">The source image metadata.</param>
        /// <param name="data">The data.</param>
        /// <returns>data in uncalibrated units.</returns>
        public static int ConvertToUncalibratedDistance(PlaneMetadata sourceMetadata, double data)
        {
            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }

            double x;
            double y;
            GetCalibration(sourceMetadata, out x, out y);

            // With X = 0.5, a distance of 3.2 becomes 3.2 / 0.5 + 0.5 = 6.9, which truncates to 6
            // pixels. Negative distances clamp to 0.
            return (x >= double.Epsilon) ? (int)Math.Max((data / x) + 0.5, 0) : (int)data;
        }
    }
}
