/*
 * Tests the document-model wrapper in two ways. Most tests work through a DocumentManager:
 * NewDocument builds the common starting document, which each test then extends with group, graph
 * or cuvette sections and disposes through using. The other tests work on wrapper objects made
 * without a manager, such as summaries, well-read marks on a plate with no document, records read
 * from native struct pointers, and user-function descriptors. The endpoint reader settings come
 * from CreateEndpoint in the imported-plate-data tests. WellValues fixes the first values of every
 * plate, so later assertions can predict them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentModelInterface;
using DocumentModelWrapper;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The document model wrapper: summaries, well-read tracking, reading native record layouts,
    /// the user-function descriptors, and documents built as the view controller builds them over
    /// the stand-in of the native engine, which holds what the code gives it and calculates
    /// nothing.
    /// </summary>
    public class DocumentModelWrapperTests
    {
        /// <summary>
        /// A new document as the view controller's Document.GenerateSections makes it: named, with
        /// one experiment holding a note section and a plate section (a new experiment's
        /// defaults), the plate configured by its reader settings and its first wavelength filled
        /// as a saved file's values are restored.
        /// </summary>
        internal static Document NewDocument(DocumentManager manager, ReaderSettingsBase readerSettings, out ExperimentSection experiment, out NoteSection notes, out PlateSection plate)
        {
            // The manager owns the new document, and each caller disposes the manager, which ends
            // the document with the test.
            Document document = manager.NewDocument();
            document.Name = "Document1";
            experiment = document.AddExperimentSection();
            experiment.Name = "Experiment#1";
            notes = experiment.InsertNoteSection(0);
            notes.Name = "Notes";
            // The plate goes at index 1, after the note section at index 0. Later sections are
            // inserted at index 2, after both.
            plate = experiment.InsertPlateSection(1);
            plate.Name = "Plate1";
            // Configure runs first, so the plate has its rows and columns (8 by 12 with the
            // endpoint settings, as the next test reads back) before every well is filled.
            readerSettings.Configure(plate);
            // Fills index 0 of both sample indexes with WellValues in row order. Every well shares
            // time 12.5 and temperature 25.5.
            plate.SetMeasurementValuesForAllWells(0, 0, WellValues, 12.5, 25.5f);
            return document;
        }

        /// <summary>One value per well, row by row: A1 0, A2 0.01 … H12 0.95.</summary>
        internal static readonly double[] WellValues = Enumerable.Range(0, 96).Select(i => i / 100.0).ToArray();

        [Fact]
        public void NewDocumentHoldsItsExperimentSectionsNamesAndRawWellValues()
        {
            using (var manager = new DocumentManager())
            {
                Document document = NewDocument(manager, ImportedPlateDataSettingsTests.CreateEndpoint(), out ExperimentSection experiment, out NoteSection notes, out PlateSection plate);
                // H12 (row 7, column 11) gets a second point at index 1 that carries both value
                // pairs, and its read count is set to 2.
                plate.SetMeasurement(7, 11, 0, 1, 2.5, 0.25, 30.0, 31.0, 26.5f);
                plate.SetNumPointsRead(7, 11, 2);

                // GetNumDocuments returns an unsigned long, hence 1UL.
                Assert.Equal(1UL, manager.GetNumDocuments());
                Assert.Equal("Document1", document.Name);
                Assert.True(document.ContainsExperiment("Experiment#1"));
                Assert.Equal(new[] { "Notes", "Plate1" }, new[] { notes.Name, plate.Name });
                Assert.Equal(new[] { 8, 12, 1, 2 }, new int[] { plate.GetNumRows(), plate.GetNumCols(), plate.GetNumKineticSamples(3, 4), plate.GetNumSpectralSamples(3, 4) });

                // Index i maps to row i / 12 and column i % 12. For example, i = 13 is row 1,
                // column 1 (B2), with value 0.13, matching the row-by-row order in which
                // WellValues was written.
                Assert.Equal(WellValues, Enumerable.Range(0, 96).Select(i => plate.GetMeasurement((ushort)(i / 12), (ushort)(i % 12), 0, 0).mValue));
                // A1's raw reading keeps the time and temperature it was given when all wells were
                // filled.
                Measurement a1 = plate.GetMeasurementRaw(0, 0, 0, 0);
                Assert.Equal(new[] { 12.5, 25.5 }, new[] { a1.mTime, a1.mTemperature });
                Measurement h12 = plate.GetMeasurement(7, 11, 0, 1);
                Assert.Equal(new[] { 2.5, 0.25, 30.0, 31.0, 26.5 }, new[] { h12.mValue, h12.mValueB, h12.mTime, h12.mTimeB, h12.mTemperature });
                // A value not read yet is NaN, not zero.
                Assert.True(double.IsNaN(plate.GetMeasurement(0, 0, 0, 1).mValue));
                // Only H12 had its count set. A1 reports 0 even though it holds a value, so the
                // read count is kept apart from the stored measurements.
                Assert.Equal(new[] { 2, 0 }, new[] { plate.GetNumPointsRead(7, 11), plate.GetNumPointsRead(0, 0) });

                // The reader settings' properties: the read type as a number, the read mode as text.
                Assert.True(plate.GetProperty("!ReadMode", out double readType));
                // The property comes back as a double, so the enum is compared through its numeric
                // value.
                Assert.Equal((double)ReadType.Endpoint, readType);
                // There is no property under the name !ReadType; the read type is stored under
                // !ReadMode.
                Assert.False(plate.GetProperty("!ReadType", out _));
                // Reductions are the engine's: not calculated.
                Assert.True(double.IsNaN(plate.GetReducedMeasurementValue(0, 0)));
                // The wrapper refuses a well outside the plate's dimensions.
                Assert.Throws<SMPCustomException>(() => plate.SetMeasurement(8, 0, 0, 0, 1.0, 0.0));

                // Deleting by name removes the document from the manager's count.
                manager.DeleteDocument("Document1");
                Assert.Equal(0UL, manager.GetNumDocuments());
            }
        }

        [Fact]
        public void GroupSectionHoldsItsColumnsSamplesBlanksAndFormulasByName()
        {
            using (var manager = new DocumentManager())
            {
                NewDocument(manager, ImportedPlateDataSettingsTests.CreateEndpoint(), out ExperimentSection experiment, out _, out PlateSection plate);
                GroupSectionFromSamples group = experiment.InsertGroupSectionFromSamples("Standards", 2);
                // The third argument, 3, is the decimal-place count that is read back below as
                // mNumDecimalPlaces.
                var format = new DocumentModelWrapper.NumberFormat(false, true, 3, false, 0);
                group.AddColumn("Concentration", "!Conc", format);
                IFormulaColumn values = group.AddColumn("Values", "!WellValues", format);
                // A1 and A2 go to Std01 and B1 to Std02, so the group ends up with two samples,
                // not three.
                group.Add("Std01", plate, 0, 0);
                group.Add("Std01", plate, 0, 1);
                group.Add("Std02", plate, 1, 0);
                // H12 becomes a blank and is not one of the samples.
                group.AddToBlank(plate, 7, 11);

                // Adding a well under a sample's name adds it to that sample.
                Assert.Equal(2u, group.GetNumSamples());
                // Sample index 1 is Std02. Index 2 does not exist, so the setter returns false
                // instead of throwing.
                Assert.True(group.SetNumericalSampleDescriptorValue(1, 0, 12.5));
                Assert.False(group.SetNumericalSampleDescriptorValue(2, 0, 1.0));
                Assert.Equal(12.5, ((Sample)group.GetSampleInterface("Std02")).GetNumericalDescriptorValue(0));
                // Std01's descriptor was never set, so it reads as NaN.
                Assert.True(double.IsNaN(group.GetNumericalSampleDescriptorValue(0, 0)));
                Assert.Null(group.GetSampleInterface("Std03"));
                Assert.True(group.HasBlanks());
                group.ClearBlanks();
                Assert.False(group.HasBlanks());

                // After the rename, the IFormulaColumn reference held in values still reaches the
                // column now called Raw, as the formula check below shows.
                group.RenameColumn("Values", "Raw");
                group.SetColumnFormula("Raw", "!Lm1");
                group.DeleteColumn("Concentration");
                // After the rename no column is called Values, so this delete removes nothing and
                // one column remains.
                group.DeleteColumn("Values");
                Assert.Equal(1u, group.GetNumCols());
                Assert.Equal("!Lm1", values.GetFormula().GetFormula());
                // The number format given to AddColumn survives both the rename and the formula
                // change.
                Assert.Equal(3, values.GetFormula().GetNumberFormat().mNumDecimalPlaces);
                Assert.Equal(string.Empty, values.GetCellContents(0));

                // A section's formulas are found by name in any case; only the engine evaluates them.
                NamedFormula mean = plate.AddFormula("MeanValue", "Average(!WellValues)");
                Assert.True(plate.FindFormula("meanvalue"));
                // The lookup ignores case, and updating the formula it returns changes the object
                // that AddFormula returned, so both refer to the same formula.
                plate.FindNamedFormula("MEANVALUE").Update("Max(!WellValues)");
                Assert.Equal("Max(!WellValues)", mean.GetFormula());
                Assert.Equal(string.Empty, mean.GetValue());
                plate.DeleteFormula("MeanValue");
                Assert.False(plate.FindFormula("MeanValue"));
                Assert.Null(plate.FindNamedFormula("MeanValue"));
            }
        }

        [Fact]
        public void GraphAndPlotsHoldTheirFitSettingsWhileFitResultsStayUncalculated()
        {
            using (var manager = new DocumentManager())
            {
                NewDocument(manager, ImportedPlateDataSettingsTests.CreateEndpoint(), out ExperimentSection experiment, out _, out _);
                GraphSection graph = experiment.AddGraphSection();
                Plot standards = graph.AddPlot();
                Plot unknowns = graph.AddPlot();
                // These graph-level settings are kept apart from each plot's own fit model: the
                // graph keeps FourP while the plots keep their own models.
                graph.SetFitModel(FitModel.FourP);
                graph.SetPerformGlobalFit(true);
                // Reference plot index 1 is the second plot added, unknowns.
                graph.SetPLAReferencePlotIndex(1);
                graph.SetConfidenceIntervalMethod(ConfidenceIntervalMethod.ProfileF);
                graph.SetConfidenceIntervalSignificance(0.95);
                // Parameter 2 is fixed and given the input 1.5. Parameter 1 is left untouched and
                // reads as None below.
                graph.SetParameterFormulaRole(2, ParameterFormulaRole.Fixed);
                graph.SetParameterInputValueFormula(2, "1.5");
                // The plot's own model is set on unknowns only, so standards stays at NoFit.
                unknowns.SetFitModel(FitModel.Linear);
                unknowns.SetXDataFormula("!Conc");
                unknowns.SetUseWeighting(true);
                unknowns.SetCalculateConfidenceInterval(1, true);

                Assert.Equal(2u, graph.GetNumPlots());
                Assert.Equal(FitModel.FourP, graph.GetFitModel());
                Assert.True(graph.GetPerformGlobalFit());
                Assert.Equal(1u, graph.GetPLAReferencePlotIndex());
                Assert.Equal(ConfidenceIntervalMethod.ProfileF, graph.GetConfidenceIntervalMethod());
                Assert.Equal(0.95, graph.GetConfidenceIntervalSignificance());
                Assert.Equal(ParameterFormulaRole.Fixed, graph.GetParameterFormulaRole(2));
                Assert.Equal(ParameterFormulaRole.None, graph.GetParameterFormulaRole(1));
                Assert.Equal("1.5", graph.GetParameterInputValueFormula(2));
                Assert.Equal(FitModel.NoFit, standards.GetFitModel());
                Assert.Equal(FitModel.Linear, unknowns.GetFitModel());
                // The Y formula was never set and reads as an empty string, not null.
                Assert.Equal(new[] { "!Conc", "" }, new[] { unknowns.GetXDataFormula(), unknowns.GetYDataFormula() });
                Assert.True(unknowns.GetUseWeighting());
                // Turning weighting on does not make the weights inverse variances; that is a
                // separate setting, left off here.
                Assert.False(unknowns.WeightsAreInverseVariances());
                Assert.True(unknowns.GetCalculateConfidenceInterval(1));

                // The fit is the engine's: no parameters, no points, no statistics.
                Assert.Empty(unknowns.GetParameterResults());
                Assert.Empty(unknowns.GetValidDataPoints());
                Assert.Empty(graph.GetParameterResults());
                Assert.True(double.IsNaN(unknowns.GetCorrCoeffSqd()));
                Assert.False(unknowns.FitIsGood());

                // DeletePlots removes every plot in one call.
                graph.DeletePlots();
                Assert.Equal(0u, graph.GetNumPlots());
            }
        }

        [Fact]
        public void CuvetteSetKeepsItsCuvettesInOrderWithTheirValues()
        {
            using (var manager = new DocumentManager())
            {
                NewDocument(manager, ImportedPlateDataSettingsTests.CreateEndpoint(), out ExperimentSection experiment, out _, out _);
                CuvetteSetSection cuvettes = experiment.InsertCuvetteSetSection(2);
                cuvettes.SetDimensions(2);
                // Cuvette 0 holds value 0.1 at time 1.0 and 25.0 degrees, and cuvette 1 holds 0.2
                // at time 2.0 and 26.0 degrees.
                cuvettes.InitializeNumericalWellData(2, 1);
                cuvettes.SetMeasurement(0, 0, 0, 0.1, 1.0, 25.0f);
                cuvettes.SetMeasurement(1, 0, 0, 0.2, 2.0, 26.0f);
                // Only cuvette 1 gets reference data, so only it reports GetHasRefData after the
                // moves below.
                cuvettes.InitializeNumericalWellRef(1, 1, 1);
                cuvettes.SetMeasurementRef(1, 0, 0, 0.9, 3.0, 27.0f);
                // Replacing a value keeps its time and temperature.
                cuvettes.SetMeasurement(1, 0, 0, 0.25);

                // Inserting at 0 shifts both existing cuvettes up by one, to indexes 1 and 2.
                // Index 9 is past the end, so that insert is refused.
                Assert.True(cuvettes.InsertCuvette(0, 7));
                Assert.False(cuvettes.InsertCuvette(9, 8));
                // Removing index 1 drops the original first cuvette, which moves the original
                // second back to index 1, next to the inserted cuvette at 0. With two cuvettes
                // left, index 2 no longer exists.
                Assert.True(cuvettes.RemoveCuvette(1));
                Assert.False(cuvettes.RemoveCuvette(2));
                // Grows cuvette 1 to 3 kinetic samples; the added sample at index 2 reads as NaN.
                cuvettes.ExtendNumericalWellData(1, 3);

                Assert.Equal(2u, cuvettes.GetNumberOfCuvettes());
                Measurement moved = cuvettes.GetMeasurement(1, 0, 0);
                // Cuvette 1 is the original second cuvette: the value replaced with 0.25, with its
                // time 2.0 and temperature 26.0 still in place.
                Assert.Equal(new[] { 0.25, 2.0, 26.0 }, new[] { moved.mValue, moved.mTime, moved.mTemperature });
                Assert.Equal(0.9, cuvettes.GetMeasurementRef(1, 0, 0).mValue);
                Assert.Equal(new[] { true, false }, new[] { cuvettes.GetHasRefData(1), cuvettes.GetHasRefData(0) });
                Assert.Equal(new[] { 3, 2 }, new int[] { cuvettes.GetNumberKineticSamples(1), cuvettes.GetNumberKineticSamples(0) });
                Assert.True(double.IsNaN(cuvettes.GetMeasurement(1, 2, 0).mValue));
                // The inserted cuvette has 2 kinetic samples but no values, so it reads as NaN.
                Assert.True(double.IsNaN(cuvettes.GetMeasurement(0, 0, 0).mValue));
            }
        }

        [Fact]
        public void SummaryStepsThroughValueTypesAndFormatsWithTheDecimalPlaces()
        {
            var summary = new Summary(0);
            // The key counts from one above the constructor's argument, so 0 gives Summary#1 and 4
            // gives Summary#5.
            Assert.Equal("Summary#1", summary.Key);

            // Each formula change moves the result type one step, Number, NumberArray,
            // NumberArray2D, String, whatever the formula text is. The results are fixed sample
            // values formatted with the given decimal places, here 2, so the first reads 111.12.
            summary.SetFormulaString("A1", 2);
            summary.GetResults(out FormulaValueType type, out string[,] results, out string units);
            Assert.Equal(FormulaValueType.Number, type);
            Assert.Equal("111.12", results[0, 0]);
            Assert.Equal("nm", units);

            // With no decimal places given, the previous count of 2 is kept, so the values still
            // end in .12.
            summary.SetFormulaString("A2");
            // For NumberArray, x is the length (4) and y is 0. The results are still a 2-D array,
            // one row of four, so the last value sits at [0, 3].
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
            // A String result comes back as the text true.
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

            // Giving only the decimal places (0) reformats 111.12 as 111 without moving to the
            // next type.
            summary.SetFormulaString(0);
            summary.GetResults(out FormulaValueType type, out string[,] results, out _);
            Assert.Equal(FormulaValueType.Number, type);
            Assert.Equal("111", results[0, 0]);

            summary.SetFormulaString("A2");
            // An empty formula does not advance the type, which stays NumberArray. The reported
            // size drops to 0 by 0, but the previous four results remain.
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
            // GetNewSummary only hands out a numbered summary; the summary joins the collection
            // when it is passed to AddSummary.
            collection.GetNewSummary(out Summary first);
            collection.AddSummary(first, "Mean", "mean of all", "Average(A1)");
            collection.GetNewSummary(out Summary second);
            // With Summary#1 held, the next summary is numbered 2. Once the collection is empty
            // again, numbering restarts at 1.
            Assert.Equal("Summary#2", second.Key);
            Assert.Equal("Mean", collection.GetSummary("Summary#1").Name);

            // The same key cannot be added twice, and an unknown key is reported, not ignored.
            Assert.Throws<ArgumentException>(() => collection.AddSummary(first, "Again", "", "A1"));
            Assert.Throws<KeyNotFoundException>(() => collection.GetSummary("Summary#9"));
            Assert.False(collection.RemoveSummary("Summary#9"));

            // Replaces the name, description and formula of the summary held under that key.
            collection.UpdateSummary("Summary#1", "Max", "largest", "Max(A1)");
            Assert.Equal("Max(A1)", collection.GetSummary("Summary#1").FormulaString);

            Assert.True(collection.RemoveSummary("Summary#1"));
            collection.GetNewSummary(out Summary restarted);
            Assert.Equal("Summary#1", restarted.Key);
        }

        [Fact]
        public unsafe void PlateSectionTracksWellsReadOnlyAfterTheListIsStarted()
        {
            // The plate is made from a null argument, with no manager or document, and the
            // well-read marks still work.
            var plate = new PlateSection(null);

            // Before the list exists marks are dropped and every well reads as not read.
            plate.Set_IsWellRead(1, 2, true);
            Assert.False(plate.Get_IsWellRead(1, 2));

            // InitWellsRead starts the list. Marking the same well twice is harmless and one
            // unmark clears it, so the list acts as a set of row and column pairs.
            plate.InitWellsRead();
            plate.Set_IsWellRead(1, 2, true);
            plate.Set_IsWellRead(1, 2, true);
            Assert.True(plate.Get_IsWellRead(1, 2));
            // Well (2, 1) is a different well from (1, 2); row and column are not interchangeable.
            Assert.False(plate.Get_IsWellRead(2, 1));

            plate.Set_IsWellRead(1, 2, false);
            Assert.False(plate.Get_IsWellRead(1, 2));
        }

        [Fact]
        public unsafe void WrappersReadTheNativeRecordLayouts()
        {
            // Each wrapper is built from a pointer to a struct on this method's stack, which stays
            // valid for the whole test.
            var native = new SampleModel.Measurement { mValue = 0.5, mValueB = 0.25, mTime = 12.0, mTimeB = 13.0, mTemperature = 37.5f };
            var measurement = new Measurement(&native);
            Assert.Equal(0.5, measurement.mValue);
            Assert.Equal(0.25, measurement.mValueB);
            Assert.Equal(12.0, measurement.mTime);
            Assert.Equal(13.0, measurement.mTimeB);
            Assert.Equal(37.5f, measurement.mTemperature);

            // Byte 1 drives both flags: significant figures on means decimal places off.
            byte* formatBytes = stackalloc byte[4] { 1, 1, 3, 4 };
            // Going by the assertions below, byte 0 drives scientific notation, byte 1 significant
            // figures, byte 2 the decimal-place count (3) and byte 3 the significant-figure count
            // (4).
            var format = new DocumentModelWrapper.NumberFormat((SampleModel.NumberFormat*)formatBytes);
            Assert.True(format.mUseScientificNotation);
            Assert.True(format.mUseSignificantFigures);
            Assert.False(format.mUseDecimalPlaces);
            Assert.Equal(3, format.mNumDecimalPlaces);
            Assert.Equal(4, format.mNumSignificantFigures);

            // Row 7, column 11 is H12, the last well of an 8 by 12 plate.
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
            // Comparing with null returns false rather than throwing.
            Assert.False(new WellLocation(2, 5).Equals(null));
            // The range is the second value minus the first, so DoubleRange(5, 2) gives 2 - 5 =
            // -3; a reversed range is not reordered.
            Assert.Equal(-3.0, new DoubleRange(5, 2).Range());
        }

        [Fact]
        public void EqualWellLocationsAreOneKeyInAHashSet()
        {
            // Three adds give two distinct wells. For the set to merge the two (2, 5) entries,
            // equal locations must also produce the same hash code.
            var wells = new HashSet<WellLocation> { new WellLocation(2, 5), new WellLocation(2, 5), new WellLocation(5, 2) };

            Assert.Equal(2, wells.Count);
            Assert.Contains(new WellLocation(5, 2), wells);
        }

        [Fact]
        public void DifferentialDescriptorResizesItsComponentsAndKeepsTheirFormulas()
        {
            // Each component keeps one J formula per component, so two components give J lists of
            // length 2.
            var descriptor = new DifferentialFunctionDescriptor("Decay", 2);
            Assert.Equal(2, descriptor.DifferentialComponentDescriptors.Length);
            Assert.Equal(2, descriptor.DifferentialComponentDescriptors[1].JFormulas.Length);
            descriptor.DifferentialComponentDescriptors[0].F0Formula = "A";
            descriptor.DifferentialComponentDescriptors[0].JFormulas[1] = "B*x";
            descriptor.ReferenceComponentIndex = 1;

            // Growing to 3 keeps the existing formulas and appends an empty J formula to each
            // component. Component 0's list becomes "", "B*x", "", and the new third component
            // gets 3 J formulas.
            descriptor.NumComponents = 3;
            // mF0Formula reads back the value set through F0Formula.
            Assert.Equal("A", descriptor.DifferentialComponentDescriptors[0].mF0Formula);
            Assert.Equal(new[] { "", "B*x", "" }, descriptor.DifferentialComponentDescriptors[0].JFormulas);
            Assert.Equal(3, descriptor.DifferentialComponentDescriptors[2].JFormulas.Length);

            // Shrinking below the reference component moves the reference to the last one.
            descriptor.NumComponents = 1;
            Assert.Equal(0, descriptor.ReferenceComponentIndex);
            // Shrinking to 1 also cuts component 0's J list to its first entry, the empty one,
            // which drops B*x.
            Assert.Equal(new[] { "" }, descriptor.DifferentialComponentDescriptors[0].JFormulas);

            // A duplicate owns its own formulas.
            var copy = new DifferentialFunctionDescriptor("Copy", descriptor);
            copy.DifferentialComponentDescriptors[0].F0Formula = "changed";
            Assert.Equal("A", descriptor.DifferentialComponentDescriptors[0].F0Formula);
            Assert.Equal("Copy", copy.Name);
            // A fresh copy is not marked as in use.
            Assert.False(copy.InUse());
        }

        [Fact]
        public void ExplicitDescriptorHasOneDerivativePerParameterAndCopiesThem()
        {
            // A new explicit function starts with five empty derivative formulas.
            var descriptor = new ExplicitFunctionDescriptor("Line");
            Assert.Equal(new[] { "", "", "", "", "" }, descriptor.FunctionDerivativeFormulas);
            descriptor.Formula = "A+B*x";
            descriptor.FunctionDerivativeFormulas[1] = "x";

            // The copy takes the formula and the derivatives under a new name. Changing the copy's
            // derivative array leaves the source's array untouched.
            var copy = new ExplicitFunctionDescriptor("Line2", descriptor);
            copy.FunctionDerivativeFormulas[1] = "2*x";
            Assert.Equal("A+B*x", copy.Formula);
            Assert.Equal("x", descriptor.FunctionDerivativeFormulas[1]);
        }
    }
}
