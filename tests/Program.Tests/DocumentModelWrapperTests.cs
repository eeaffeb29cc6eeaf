using System;
using System.Collections.Generic;
using DocumentModelWrapper;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The managed logic of the document model wrapper: summaries, well-read tracking, reading
    /// native record layouts, and the user-function descriptors. Nothing here needs the native
    /// engine.
    /// </summary>
    public class DocumentModelWrapperTests
    {
        [Fact]
        public void SummaryStepsThroughValueTypesAndFormatsWithTheDecimalPlaces()
        {
            var summary = new Summary(0);
            Assert.Equal("Summary#1", summary.Key);

            summary.SetFormulaString("A1", 2);
            summary.GetResults(out FormulaValueType type, out string[,] results, out string units);
            Assert.Equal(FormulaValueType.Number, type);
            Assert.Equal("111.12", results[0, 0]);
            Assert.Equal("nm", units);

            summary.SetFormulaString("A2");
            summary.GetFormulaValueTypeData(out type, out int x, out int y);
            summary.GetResults(out _, out results, out _);
            Assert.Equal(FormulaValueType.NumberArray, type);
            Assert.Equal(4, x);
            Assert.Equal(0, y);
            Assert.Equal("444.12", results[0, 3]);

            summary.SetFormulaString("A3");
            summary.GetFormulaValueTypeData(out type, out x, out y);
            Assert.Equal(FormulaValueType.NumberArray2D, type);
            Assert.Equal(3, x);
            Assert.Equal(4, y);

            // After String the next formula change wraps round to Number.
            summary.SetFormulaString("A4");
            summary.GetResults(out type, out results, out _);
            Assert.Equal(FormulaValueType.String, type);
            Assert.Equal("true", results[0, 0]);
            summary.SetFormulaString("A5");
            summary.GetResults(out type, out _, out _);
            Assert.Equal(FormulaValueType.Number, type);
        }

        [Fact]
        public void SummaryKeepsItsTypeWhenOnlyDecimalsChangeAndAnEmptyFormulaKeepsOldResults()
        {
            var summary = new Summary(4);
            Assert.Equal("Summary#5", summary.Key);
            summary.SetFormulaString("A1", 2);

            summary.SetFormulaString(0);
            summary.GetResults(out FormulaValueType type, out string[,] results, out _);
            Assert.Equal(FormulaValueType.Number, type);
            Assert.Equal("111", results[0, 0]);

            summary.SetFormulaString("A2");
            summary.SetFormulaString(string.Empty);
            summary.GetFormulaValueTypeData(out type, out int x, out int y);
            summary.GetResults(out _, out results, out _);
            Assert.Equal(FormulaValueType.NumberArray, type);
            Assert.Equal(0, x);
            Assert.Equal(0, y);
            Assert.Equal(4, results.Length);
        }

        [Fact]
        public void SummaryCollectionNumbersNewSummariesAndRestartsWhenEmpty()
        {
            var collection = new SummaryCollection();
            collection.GetNewSummary(out Summary first);
            collection.AddSummary(first, "Mean", "mean of all", "Average(A1)");
            collection.GetNewSummary(out Summary second);
            Assert.Equal("Summary#2", second.Key);
            Assert.Equal("Mean", collection.GetSummary("Summary#1").Name);

            // The same key cannot be added twice, and an unknown key is reported, not ignored.
            Assert.Throws<ArgumentException>(() => collection.AddSummary(first, "Again", "", "A1"));
            Assert.Throws<KeyNotFoundException>(() => collection.GetSummary("Summary#9"));
            Assert.False(collection.RemoveSummary("Summary#9"));

            collection.UpdateSummary("Summary#1", "Max", "largest", "Max(A1)");
            Assert.Equal("Max(A1)", collection.GetSummary("Summary#1").FormulaString);

            Assert.True(collection.RemoveSummary("Summary#1"));
            collection.GetNewSummary(out Summary restarted);
            Assert.Equal("Summary#1", restarted.Key);
        }

        [Fact]
        public unsafe void PlateSectionTracksWellsReadOnlyAfterTheListIsStarted()
        {
            var plate = new PlateSection(null);

            // Before the list exists marks are dropped and every well reads as not read.
            plate.Set_IsWellRead(1, 2, true);
            Assert.False(plate.Get_IsWellRead(1, 2));

            plate.InitWellsRead();
            plate.Set_IsWellRead(1, 2, true);
            plate.Set_IsWellRead(1, 2, true);
            Assert.True(plate.Get_IsWellRead(1, 2));
            Assert.False(plate.Get_IsWellRead(2, 1));

            plate.Set_IsWellRead(1, 2, false);
            Assert.False(plate.Get_IsWellRead(1, 2));
        }

        [Fact]
        public unsafe void WrappersReadTheNativeRecordLayouts()
        {
            var native = new SampleModel.Measurement { mValue = 0.5, mValueB = 0.25, mTime = 12.0, mTimeB = 13.0, mTemperature = 37.5f };
            var measurement = new Measurement(&native);
            Assert.Equal(0.5, measurement.mValue);
            Assert.Equal(0.25, measurement.mValueB);
            Assert.Equal(12.0, measurement.mTime);
            Assert.Equal(13.0, measurement.mTimeB);
            Assert.Equal(37.5f, measurement.mTemperature);

            // Byte 1 drives both flags: significant figures on means decimal places off.
            byte* formatBytes = stackalloc byte[4] { 1, 1, 3, 4 };
            var format = new DocumentModelWrapper.NumberFormat((SampleModel.NumberFormat*)formatBytes);
            Assert.True(format.mUseScientificNotation);
            Assert.True(format.mUseSignificantFigures);
            Assert.False(format.mUseDecimalPlaces);
            Assert.Equal(3, format.mNumDecimalPlaces);
            Assert.Equal(4, format.mNumSignificantFigures);

            var nativeWell = new SampleModel.WellLocation { mRowIndex = 7, mColIndex = 11 };
            var well = new WellLocation(&nativeWell);
            Assert.Equal(7, well.mRowIndex);
            Assert.Equal(11, well.mColIndex);

            var nativePoint = new CurveFitModel.WeightedDataPoint { mX = 1.0, mY = 2.0, mW = 0.5 };
            var point = new WeightedDataPoint(&nativePoint);
            Assert.Equal(new[] { 1.0, 2.0, 0.5 }, new[] { point.mX, point.mY, point.mW });

            var nativeParameter = new SampleModel.ParameterData { mValue = 3.0, mStandardError = 0.1, mCILower = 2.8, mCIUpper = 3.2, mIndependence = 0.9 };
            var parameter = new ParameterData(&nativeParameter);
            Assert.Equal(new[] { 3.0, 0.1, 2.8, 3.2, 0.9 }, new[] { parameter.mValue, parameter.mStandardError, parameter.mCILower, parameter.mCIUpper, parameter.mIndependence });
        }

        [Fact]
        public void WellLocationsAreEqualOnlyForTheSameRowAndColumn()
        {
            Assert.True(new WellLocation(2, 5).Equals(new WellLocation(2, 5)));
            Assert.False(new WellLocation(2, 5).Equals(new WellLocation(5, 2)));
            Assert.False(new WellLocation(2, 5).Equals(null));
            Assert.Equal(-3.0, new DoubleRange(5, 2).Range());
        }

        [Fact]
        public void DifferentialDescriptorResizesItsComponentsAndKeepsTheirFormulas()
        {
            var descriptor = new DifferentialFunctionDescriptor("Decay", 2);
            Assert.Equal(2, descriptor.DifferentialComponentDescriptors.Length);
            Assert.Equal(2, descriptor.DifferentialComponentDescriptors[1].JFormulas.Length);
            descriptor.DifferentialComponentDescriptors[0].F0Formula = "A";
            descriptor.DifferentialComponentDescriptors[0].JFormulas[1] = "B*x";
            descriptor.ReferenceComponentIndex = 1;

            descriptor.NumComponents = 3;
            Assert.Equal("A", descriptor.DifferentialComponentDescriptors[0].mF0Formula);
            Assert.Equal(new[] { "", "B*x", "" }, descriptor.DifferentialComponentDescriptors[0].JFormulas);
            Assert.Equal(3, descriptor.DifferentialComponentDescriptors[2].JFormulas.Length);

            // Shrinking below the reference component moves the reference to the last one.
            descriptor.NumComponents = 1;
            Assert.Equal(0, descriptor.ReferenceComponentIndex);
            Assert.Equal(new[] { "" }, descriptor.DifferentialComponentDescriptors[0].JFormulas);

            // A duplicate owns its own formulas.
            var copy = new DifferentialFunctionDescriptor("Copy", descriptor);
            copy.DifferentialComponentDescriptors[0].F0Formula = "changed";
            Assert.Equal("A", descriptor.DifferentialComponentDescriptors[0].F0Formula);
            Assert.Equal("Copy", copy.Name);
            Assert.False(copy.InUse());
        }

        [Fact]
        public void ExplicitDescriptorHasOneDerivativePerParameterAndCopiesThem()
        {
            var descriptor = new ExplicitFunctionDescriptor("Line");
            Assert.Equal(new[] { "", "", "", "", "" }, descriptor.FunctionDerivativeFormulas);
            descriptor.Formula = "A+B*x";
            descriptor.FunctionDerivativeFormulas[1] = "x";

            var copy = new ExplicitFunctionDescriptor("Line2", descriptor);
            copy.FunctionDerivativeFormulas[1] = "2*x";
            Assert.Equal("A+B*x", copy.Formula);
            Assert.Equal("x", descriptor.FunctionDerivativeFormulas[1]);
        }
    }
}
