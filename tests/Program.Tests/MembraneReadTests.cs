/*
 * Tests the membrane read library's value strategies and its data containers. The background, NaN,
 * log, normalization and subtraction strategies come from singleton factories by integer key and
 * are applied to single values, wells or arrays. The scan data is round-tripped through its
 * external-data byte form, and the display options through XML. A helper builds a WellData grid
 * from a 2-D array and gives every cell the same status.
 */
using System;
using System.IO;
using Apex.Extensibility.Data;
using SoftMaxPro.MembraneReadLibrary.BackgroundManipulation;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary.ExternalData;
using SoftMaxPro.MembraneReadLibrary.LogManipulation;
using SoftMaxPro.MembraneReadLibrary.NaNHandling;
using SoftMaxPro.MembraneReadLibrary.Normalization;
using SoftMaxPro.MembraneReadLibrary.ScanData;
using SoftMaxPro.MembraneReadLibrary.Subtraction;
using Xunit;

namespace Program.Tests
{
    public class MembraneReadTests
    {
        /// <summary>
        /// Rows run along the first dimension and columns along the second; put and putStatus take
        /// the row, then the column.
        /// </summary>
        private static WellData Well(double[,] values, WellStatus status)
        {
            WellData well = new WellData(values.GetLength(0), values.GetLength(1));
            for (int y = 0; y < values.GetLength(0); y++)
            {
                for (int x = 0; x < values.GetLength(1); x++)
                {
                    well.put(y, x, values[y, x]);
                    well.putStatus(y, x, status);
                }
            }
            return well;
        }

        #region background, NaN and log strategies

        [Fact]
        public void BackgroundMedian_TakesTheUpperMiddleValueAndNeverGoesBelowZero()
        {
            IBackgroundManipulation median = BackgroundManipulationFactory.Instance.CreateBackgroundManipulation(
                BackgroundManipulationFactory.SubstractMedian, Well(new double[,] { { 4, 1 }, { 3, 2 } }, WellStatus.OK));

            // For the values 1, 2, 3 and 4 the count is even, so the upper middle value 3 is
            // taken, not the mean 2.5.
            Assert.Equal(3, median.GetBackgroundValue());
            Assert.Equal(2, median.Execute(5));
            // 2 minus the background 3 would be -1, so the result is clamped to 0.
            Assert.Equal(0, median.Execute(2));
        }

        [Fact]
        public void BackgroundValue_KeepsTheOldValueWhenGivenNoDouble()
        {
            BackgroundManipulationFactory factory = BackgroundManipulationFactory.Instance;
            IBackgroundManipulation subtract = factory.CreateBackgroundManipulation(BackgroundManipulationFactory.SubstractValue, 10.0);
            // Passing the int 3 rather than a double does not change the value: subtract still
            // removes 10, so 15 gives 5.
            factory.CreateBackgroundManipulation(BackgroundManipulationFactory.SubstractValue, 3);

            Assert.Equal(5, subtract.Execute(15));

            IBackgroundManipulation cut = factory.CreateBackgroundManipulation(BackgroundManipulationFactory.SetValueToZeroIfUnderBackgroundValue, 10.0);
            Assert.Equal(0, cut.Execute(9.9));
            // Values below the background become 0, and a value equal to it is kept.
            Assert.Equal(10, cut.Execute(10));
        }

        [Fact]
        public void NaNHandling_KeepsWellsOnThePlateAndReplacesTheOthers()
        {
            WellData well = Well(new double[,] { { 7, 8, 9 } }, WellStatus.OK);
            well.putStatus(0, 1, WellStatus.no_reading_on_plate);
            well.putStatus(0, 2, WellStatus.Overflow);
            NaNHandlingFactory factory = NaNHandlingFactory.Instance;

            INaNHandlingStrategy toValue = factory.CreateNaNHandling(NaNHandlingFactory.SetToValue, 500);
            // Traced: the OK well keeps 7, the no_reading_on_plate well becomes 0 rather than the
            // substitute, and the overflow well gets 500.
            Assert.Equal(new double[] { 7, 0, 500 }, new[] { toValue.Execute(well, 0, 0), toValue.Execute(well, 0, 1), toValue.Execute(well, 0, 2) });

            INaNHandlingStrategy toZero = factory.CreateNaNHandling(NaNHandlingFactory.SetToZero);
            Assert.Equal(0, toZero.Execute(well, 0, 2));
            // NoOperation returns the stored 9 even for the overflow well.
            Assert.Equal(9, factory.CreateNaNHandling(NaNHandlingFactory.NoOperation).Execute(well, 0, 2));
        }

        [Fact]
        public void NaNHandling_SharesOneStrategySoTheLastSubstituteWinsAndUnknownKeysThrow()
        {
            WellData well = Well(new double[,] { { 7 } }, WellStatus.Overflow);
            NaNHandlingFactory factory = NaNHandlingFactory.Instance;

            INaNHandlingStrategy first = factory.CreateNaNHandling(NaNHandlingFactory.SetToValue, 500);
            // Creating SetToValue again without a value changes the shared strategy, so first now
            // gives 0 instead of 500.
            factory.CreateNaNHandling(NaNHandlingFactory.SetToValue);

            Assert.Equal(0, first.Execute(well, 0, 0));
            // Key 99 matches no strategy, so the factory throws instead of returning a strategy.
            Assert.Throws<NaNHandlingNoFoundException>(() => factory.CreateNaNHandling(99));
        }

        [Fact]
        public void Log_IsBase10AndGivesZeroForNonPositiveValues()
        {
            LogManipulationFactory factory = LogManipulationFactory.Instance;
            ILogManipulationStrategy log = factory.CreateLogManipulation(LogManipulationFactory.UseLog);

            // log10 of 1000 is 3, compared here to 10 decimal places.
            Assert.Equal(3, log.Execute(1000), 10);
            Assert.Equal(0, log.Execute(0));
            // Zero and NaN, which have no real logarithm, both give 0.
            Assert.Equal(0, log.Execute(double.NaN));
            Assert.Equal(0.5, factory.CreateLogManipulation(LogManipulationFactory.NoLog).Execute(0.5));
        }

        #endregion

        #region scaling and subtraction

        [Fact]
        public void Normalize_MapsTheRangeOnto16BitsAndClamps()
        {
            INormalizationManipulationStrategy normalize = NormalizationManipulationFactory.Instance.CreateNormalizationManipulationStrategy(NormalizationManipulationFactory.Normalize);

            // The arguments are the value, the maximum and the minimum: (150-100)/(200-100) = 0.5
            // of 65535 is 32767.5, which gives 32767 with the fraction dropped; values outside the
            // range clamp to 65535 and 0.
            Assert.Equal(32767, normalize.Execute(150, 200, 100));
            Assert.Equal(65535, normalize.Execute(250, 200, 100));
            Assert.Equal(0, normalize.Execute(50, 200, 100));
        }

        [Fact]
        public void Subtract_ChangesTheArrayInPlaceAndStopsAtZero()
        {
            uint[] values = { 5, 10, 3 };

            uint[] result = SubtractFactory.Instance.CreateResolutionManipulationStrategy(SubtractFactory.Subtract).Execute(values, 4);

            // The input array itself is returned, so callers see their own values changed.
            Assert.Same(values, result);
            // Unsigned values stop at 0: 3 minus 4 gives 0, not a wrapped large number.
            Assert.Equal(new uint[] { 1, 6, 0 }, result);
        }

        #endregion

        #region scan data and display options

        [Fact]
        public void ScanData_RoundTripsThroughTheExternalData()
        {
            byte[] raw = { 1, 2, 3, 250 };

            SoftMaxPro.ReaderInterface.IExternalData external = MembraneScanDataFactory.Generate(raw).GetExternalData();
            IMembraneScanData back = MembraneScanDataFactory.GetFromSerialized(external.GetData());

            Assert.Equal(ExternalDataDefinitions.c_MembrabeDataId, external.ID);
            // The raw bytes, 250 included, come back unchanged, and the version read back is 1.
            Assert.Equal(raw, back.RawBytes);
            Assert.Equal(1, back.GetVersion());
        }

        [Fact]
        public void ScanData_WithoutTheMembraneHeaderIsRejected()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // BinaryWriter writes a length-prefixed string and then a 4-byte int, the
            // header-and-version shape, but with a header that is not the membrane one.
            writer.Write("OtherData");
            writer.Write(1);
            writer.Flush();

            Assert.Throws<InvalidDataException>(() => MembraneScanDataFactory.GetFromSerialized(stream.ToArray()));
        }

        [Fact]
        public void DisplayOptions_RoundTripThroughXmlAndUnreadableXmlGivesDefaults()
        {
            IMembraneImageDisplayOptions options = MembraneImageDisplayOptions.Generate();
            options.IsLog = false;
            options.SubtractValue = 12;
            options.SelectedImageResolution = "High";

            // Serialize gives XML text that Generate reads back into a new options object.
            IMembraneImageDisplayOptions back = MembraneImageDisplayOptions.Generate(options.Serialize());
            IMembraneImageDisplayOptions broken = MembraneImageDisplayOptions.Generate("<MembraneImageDisplayOptions><IsLog>maybe");

            Assert.False(back.IsLog);
            Assert.Equal(12, back.SubtractValue);
            Assert.Equal("High", back.SelectedImageResolution);
            // Malformed XML does not throw; the defaults are used instead, IsLog true and
            // resolution Low.
            Assert.True(broken.IsLog);
            Assert.Equal("Low", broken.SelectedImageResolution);
        }

        #endregion
    }
}
