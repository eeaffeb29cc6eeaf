// Stand-in for the native sample model's exported functions, the C runtime calls and the
// module's native globals that DocumentModelWrapper reaches through Module1 (which derives from
// this class). The native engine is not here; the stand-in holds what the program's code gives
// it and calculates nothing. Each function does what its caller in DocumentModelWrapper uses it
// for, which its name does not always tell (the wrapper's SetDimensions calls
// SwapPlateSectionCells, its NewDocument calls GetActiveDocument). The objects the code creates or
// asks for (NativeObjects.cs) are live: later calls find them again, and deleting takes them out
// of their parent's list; what the code sets (settings, properties, raw well and cuvette values,
// formula text, document and experiment names) is what the getters give back, and collections
// hold what was added, in order. What only the engine computes (formula results, reductions,
// ranges, fits, plot points, syntax checks, operator lists) stays empty, NaN, false or zero.
// Memory copying and allocation do their real work, and FormatNumber formats a value by its
// number format's settings in the forms SoftMaxPro.Utilities' NumericFormatter uses for the same
// cases (short scientific form, significant figures, decimal places).
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace SampleModel
{
    /// <summary>
    /// Holds, as static members, the module's globals and the exported functions the wrapper calls.
    /// The private helpers at the top turn an address handed in back into its live object through
    /// NativeObject.Find. Most exports that find no object there return null, zero, NaN, false or
    /// an empty string, or do nothing.
    /// </summary>
    public class NativeFunctions
    {
        #region Module globals

        /// <summary>The rounding bias shared by every document manager.</summary>
        public static bool bar;

        public static uint __scrt_native_dllmain_reason;
        public static __scrt_native_startup_state __scrt_current_native_startup_state;
        public static bool NativeProcessStarted;
        public static bool NativeDomainStarted;
        public static bool NativeStartupComplete;
        public static bool NativeExitPending;
        public static int ExitHandlersEnabled;
        public static int ExitInProgress;
        public static bool IsInitialized;
        public static d.Progress CloseProgress;
        public static d.Progress SeekProgress;
        public static d.Progress ReadProgress;
        public static d.Progress WriteProgress;

        #endregion

        #region Held state

        /// <summary>An empty vector: what the code gets where only the engine would fill one.</summary>
        private static readonly IntPtr EmptyVector = NativeObject.Allocate(12);

        /// <summary>What a measurement outside the data reads as.</summary>
        private static readonly unsafe SampleModel.Measurement* NotReadMeasurement = WellObject.NewMeasurements(1);

        private static unsafe void Forget(void* address)
        {
            NativeObject.Find<NativeObject>(address)?.Remove();
        }

        private static unsafe WellObject ContainerWell(void* section, ushort rowIndex, ushort colIndex)
        {
            SampleContainerObject container = NativeObject.Find<SampleContainerObject>(section);
            return (container != null) ? container.Well(rowIndex, colIndex) : null;
        }

        private static unsafe void InitializeContainer(void* section, ushort rowIndex, ushort colIndex)
        {
            SampleContainerObject container = NativeObject.Find<SampleContainerObject>(section);
            if (container != null)
                container.Initialize(rowIndex, colIndex);
        }

        private static unsafe void* InsertSection(SampleModel.CExperimentSection* experimentSection, uint index, NativeObject section)
        {
            ExperimentObject experiment = NativeObject.Find<ExperimentObject>(experimentSection);
            return (experiment != null) ? (void*)NativeObject.Insert(experiment.Sections, index, section).Address : null;
        }

        /// <summary>The group's sample of the name, added when the group has none yet.</summary>
        private static unsafe SampleObject GroupSample(SampleModel.CGroupSectionFromSamples* groupSection, string name)
        {
            GroupObject group = NativeObject.Find<GroupObject>(groupSection);
            if (group == null)
                return null;
            return (SampleObject)NativeObject.Named(group.Samples, name) ?? NativeObject.Add(group.Samples, new SampleObject { Name = name });
        }

        private static double SampleValue(SampleObject sample, uint descriptorIndex)
        {
            double value;
            return (sample != null && sample.Values.TryGetValue(descriptorIndex, out value)) ? value : double.NaN;
        }

        private static unsafe FitParameter Parameter(void* graphOrPlot, uint parameterIndex)
        {
            FitObject fit = NativeObject.Find<FitObject>(graphOrPlot);
            return (fit != null) ? fit.Parameter(parameterIndex) : new FitParameter();
        }

        private static unsafe void SetMeasurement(SampleModel.Measurement* measurement, double value, double time, float temperature)
        {
            if (measurement != null)
            {
                measurement->mValue = value;
                measurement->mTime = time;
                measurement->mTemperature = temperature;
            }
        }

        private static unsafe void SetProperty(SampleModel.CSampleContainerSection* section, string key, object value)
        {
            SampleContainerObject container = NativeObject.Find<SampleContainerObject>(section);
            if (container != null)
                container.Properties[key] = value;
        }

        private static unsafe void FillNaN(double* values, long count)
        {
            for (long i = 0; i < count; i++)
                values[i] = double.NaN;
        }

        /// <summary>
        /// A vector over a copy of the values, laid out as the 32-bit native module lays it out
        /// (first and last element as 32-bit addresses), valid until the next call. A 64-bit
        /// process cannot hand over a buffer that way unless it lies below 2 GB, so there the
        /// vector is empty.
        /// </summary>
        private static unsafe std.DoubleVector* DoubleVectorOf(double[] values)
        {
            Marshal.FreeHGlobal(sVectorBuffer);
            sVectorBuffer = NativeObject.Allocate(Math.Max(1, values.Length) * sizeof(double));
            Marshal.Copy(values, 0, sVectorBuffer, values.Length);
            long first = (long)sVectorBuffer;
            if (first + values.Length * sizeof(double) > int.MaxValue)
                return (std.DoubleVector*)EmptyVector;
            int* vector = (int*)sVector;
            vector[0] = (int)first;
            vector[1] = vector[2] = (int)first + values.Length * sizeof(double);
            return (std.DoubleVector*)vector;
        }

        private static IntPtr sVectorBuffer;
        private static readonly IntPtr sVector = NativeObject.Allocate(12);

        #endregion

        #region Native functions

        public static unsafe void _app_exit_callback()
        {
        }

        /// <summary>
        /// The C runtime's _cexit runs the registered atexit and _onexit routines and flushes all
        /// open streams, without ending the process. This stub does nothing, so no exit-time
        /// cleanup runs here.
        /// </summary>
        public static unsafe void _cexit()
        {
        }

        public static unsafe void _exit_callback()
        {
        }

        /// <summary>
        /// In the C runtime this call invokes the invalid-parameter handler and then ends the
        /// process; it never returns. This stub throws an ArgumentException instead, which a caller
        /// can catch, so execution can go on past the failed check.
        /// </summary>
        public static unsafe void _invalid_parameter_noinfo_noreturn()
        {
            throw new ArgumentException();
        }

        public static unsafe SampleModel.CPlot* AddGraphPlotDefault(SampleModel.CGraphSection* p0)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            return (graph != null) ? (SampleModel.CPlot*)NativeObject.Add(graph.Plots, new PlotObject()).Address : null;
        }

        public static unsafe void AddGroupBlankWell(SampleModel.CGroupSectionFromSamples* p0, SampleModel.CSampleContainerSection* p1, ushort p2, ushort p3)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group != null)
                group.Blank.Wells.Add(new SampleWell { Container = (IntPtr)p1, Row = p2, Column = p3 });
        }

        public static unsafe SampleModel.CFormulaColumn* AddGroupColumn(SampleModel.CGroupSection* p0, string p1, string p2, SampleModel.NumberFormat* p3)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group == null)
                return null;
            ColumnObject column = NativeObject.Add(group.Columns, new ColumnObject(p1, p2));
            *column.Formula.Format = *p3;
            return (SampleModel.CFormulaColumn*)column.Address;
        }

        public static unsafe SampleModel.CSample* AddGroupSample(SampleModel.CGroupSectionFromSamples* p0, string p1)
        {
            SampleObject sample = GroupSample(p0, p1);
            return (sample != null) ? (SampleModel.CSample*)sample.Address : null;
        }

        public static unsafe SampleModel.CSample* AddGroupSampleWell(SampleModel.CGroupSectionFromSamples* p0, string p1, SampleModel.CSampleContainerSection* p2, ushort p3, ushort p4)
        {
            SampleObject sample = GroupSample(p0, p1);
            if (sample == null)
                return null;
            sample.Wells.Add(new SampleWell { Container = (IntPtr)p2, Row = p3, Column = p4 });
            return (SampleModel.CSample*)sample.Address;
        }

        public static unsafe SampleModel.CNamedFormula* AddSubsectionFormula(SampleModel.CSubsection* p0, string p1, string p2, bool p3)
        {
            SubsectionObject subsection = NativeObject.Find<SubsectionObject>(p0);
            return (subsection != null) ? (SampleModel.CNamedFormula*)NativeObject.Add(subsection.Formulas, new FormulaObject(p1, p2)).Address : null;
        }

        public static unsafe void* AllocateHeadNode(std.IntBase* p0)
        {
            return null;
        }

        public static unsafe void* AllocateNative(uint size)
        {
            return (void*)Marshal.AllocHGlobal((int)size);
        }

        public static unsafe void AssignString(std.DataHandle* p0, std.DataHandle* p1)
        {
        }

        public static unsafe void ClearGraphSection(SampleModel.CGraphSection* p0)
        {
        }

        public static unsafe void ClearGroupSamples(SampleModel.CGroupSectionFromSamples* p0)
        {
        }

        public static unsafe void ClearGroupSection(SampleModel.CGroupSection* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group != null)
                NativeObject.Clear(group.Columns);
        }

        public static unsafe void ClearPlateSectionCell(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            InitializeContainer(p0, p1, p2);
        }

        public static unsafe void ClearPlot(SampleModel.CPlot* p0)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                plot.FunctionName = string.Empty;
        }

        public static unsafe void ClearPlotFormulas(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ClearPlotGroups(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ClearSampleContainer(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
            {
                foreach (WellObject well in section.Wells)
                    well.Masked = false;
            }
        }

        public static unsafe void ClearSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3)
        {
        }

        public static unsafe void CloseAllDocuments(SampleModel.CDocumentManager* p0)
        {
            DocumentManagerObject manager = NativeObject.Find<DocumentManagerObject>(p0);
            if (manager != null)
                NativeObject.Clear(manager.Documents);
        }

        public static unsafe void ConstructOptionalLocale(boost.optional_detail.OptionalValue* p0, std.locale* p1)
        {
        }

        public static unsafe void CopyConstructRawPointer(boost.io.detail.RawPointer* p0, boost.io.detail.RawPointer* p1)
        {
        }

        public static unsafe void CopyPlateSection(SampleModel.CPlateSection* p0, SampleModel.CPlateSection* p1)
        {
            SampleContainerObject target = NativeObject.Find<SampleContainerObject>(p0);
            SampleContainerObject source = NativeObject.Find<SampleContainerObject>(p1);
            if (target == null || source == null)
                return;
            for (ushort row = 0; row < Math.Min(target.Rows, source.Rows); row++)
            {
                for (ushort col = 0; col < Math.Min(target.Columns, source.Columns); col++)
                {
                    WellObject to = target.Well(row, col);
                    WellObject from = source.Well(row, col);
                    *to.TimeReference = *from.TimeReference;
                    to.TimeReferenceIndex = from.TimeReferenceIndex;
                    for (ushort spectral = 0; spectral < Math.Min(to.SpectralSamples, from.SpectralSamples); spectral++)
                        *to.TimeOrigin(spectral) = *from.TimeOrigin(spectral);
                }
            }
        }

        public static unsafe boost.io.detail.RawPointer* CopyRawPointerRange(boost.io.detail.RawPointer* p0, boost.io.detail.RawPointer* p1, boost.io.detail.RawPointer* p2, std.RawAllocator* p3, std._Nonscalar_ptr_iterator_tag p4)
        {
            return null;
        }

        public static unsafe void delete(void* p0)
        {
            Forget(p0);
            Marshal.FreeHGlobal((IntPtr)p0);
        }

        public static unsafe void delete(void* p0, uint p1)
        {
            Forget(p0);
            Marshal.FreeHGlobal((IntPtr)p0);
        }

        public static unsafe void delete(void* p0, void* p1)
        {
            // Placement delete frees nothing.
        }

        public static unsafe void DeleteCuvetteSetSection(SampleModel.CCuvetteSetSection* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteDifferentialFormulaFitFunction(CurveFitModel.CDifferentialFormulaFitFunction* p0)
        {
        }

        public static unsafe void DeleteFormulaColumn(SampleModel.CFormulaColumn* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteFormulaFitFunction(CurveFitModel.CFormulaFitFunction* p0)
        {
        }

        public static unsafe void DeleteGraphSection(SampleModel.CGraphSection* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteGroupColumn(SampleModel.CGroupSection* p0, string p1)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group != null)
                NativeObject.Named(group.Columns, p1)?.Remove();
        }

        public static unsafe void DeleteGroupSectionFromSamples(SampleModel.CGroupSectionFromSamples* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteImplicitFormulaFitFunction(CurveFitModel.CImplicitFormulaFitFunction* p0)
        {
        }

        public static unsafe void DeleteNamedFormula(SampleModel.CNamedFormula* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteNoteSection(SampleModel.CNoteSection* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeletePlateSection(SampleModel.CPlateSection* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeletePlot(SampleModel.CPlot* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteSample(SampleModel.CSample* p0)
        {
            Forget(p0);
        }

        public static unsafe void DeleteSubsectionFormula(SampleModel.CSubsection* p0, string p1)
        {
            SubsectionObject subsection = NativeObject.Find<SubsectionObject>(p0);
            if (subsection != null)
                NativeObject.Named(subsection.Formulas, p1, StringComparison.OrdinalIgnoreCase)?.Remove();
        }

        public static unsafe void DestroyRawPointer(boost.io.detail.RawPointer* p0)
        {
        }

        public static unsafe void DestructDataReductionSettings(SampleModel.CDataReductionSettings* p0)
        {
        }

        public static unsafe void dmf(void* p0)
        {
        }

        public static unsafe void dnt(void* p0, void* p1)
        {
        }

        public static unsafe void ErasePlateSectionUnreadData(SampleModel.CPlateSection* p0)
        {
        }

        public static unsafe string EvaluateSubsectionFormula(SampleModel.CSubsection* p0, SampleModel.NumberFormat* p1, uint* p2, uint* p3)
        {
            return string.Empty;
        }

        public static unsafe SampleModel.CSample* FindGroupSample(SampleModel.CGroupSectionFromSamples* p0, string p1)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            NativeObject sample = (group != null) ? NativeObject.Named(group.Samples, p1) : null;
            return (sample != null) ? (SampleModel.CSample*)sample.Address : null;
        }

        public static unsafe void* FindLowerBound(std.MapStorage* p0, std.DataHandle* p1)
        {
            return null;
        }

        public static unsafe SampleModel.CNamedFormula* FindSubsectionFormula(SampleModel.CSubsection* p0, string p1)
        {
            SubsectionObject subsection = NativeObject.Find<SubsectionObject>(p0);
            NativeObject formula = (subsection != null) ? NativeObject.Named(subsection.Formulas, p1, StringComparison.OrdinalIgnoreCase) : null;
            return (formula != null) ? (SampleModel.CNamedFormula*)formula.Address : null;
        }

        /// <summary>
        /// The value in the form the format's settings give: scientific with its decimal places in
        /// the short form (a sign only on a negative exponent), else its significant figures, else
        /// its decimal places.
        /// </summary>
        public static unsafe string FormatNumber(SampleModel.NumberFormat* p0, double p1)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            if (p0->mUseScientificNotation.data != 0)
                return p1.ToString("0." + new string('0', p0->mNumDecimalPlaces) + "e-0", culture);
            if (p0->mUseSignificantFigures.data == 0)
                return p1.ToString("F" + p0->mNumDecimalPlaces, culture);
            double rounded = double.Parse(p1.ToString("E" + (p0->mNumSignificantFigures - 1), culture), culture);
            int exponent = (rounded == 0) ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
            return rounded.ToString("F" + Math.Max(0, p0->mNumSignificantFigures - 1 - exponent), culture);
        }

        /// <summary>
        /// DocumentManager.NewDocument asks for this: a new document, which the manager holds
        /// from then on.
        /// </summary>
        public static unsafe SampleModel.CDocument* GetActiveDocument(SampleModel.CDocumentManager* p0)
        {
            DocumentManagerObject manager = NativeObject.Find<DocumentManagerObject>(p0);
            return (manager != null) ? (SampleModel.CDocument*)NativeObject.Add(manager.Documents, new DocumentObject()).Address : null;
        }

        public static unsafe bool GetBoolPropertyValue(SampleModel.CPropertyMap* p0, std.DataHandle* p1, bool* p2)
        {
            return false;
        }

        public static unsafe SampleModel.CWellData* GetCuvetteDataAt(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            return (well != null) ? (SampleModel.CWellData*)well.Address : null;
        }

        public static unsafe SampleModel.CNumericalWellData* GetCuvetteNumericalDataCopy(SampleModel.CWellData* p0)
        {
            return (SampleModel.CNumericalWellData*)p0;
        }

        public static unsafe uint GetCuvetteSetCellUnsigned(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? well.PointsRead : 0;
        }

        public static unsafe double GetCuvetteSetCellValue(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            return double.NaN;
        }

        public static unsafe float GetCuvetteSetFloat(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return float.NaN;
        }

        public static unsafe void GetCuvetteSetPairValue(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            InitializeContainer(p0, p1, p2);
        }

        public static unsafe uint GetCuvetteSetSize(SampleModel.CCuvetteSetSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? (uint)section.Wells.Count : 0;
        }

        public static unsafe uint GetCuvetteSetUnsigned(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            return (well != null) ? well.PointsRead : 0;
        }

        public static unsafe std.DoubleVector* GetCuvetteSetWavelengthCombinations(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            return (std.DoubleVector*)EmptyVector;
        }

        public static unsafe uint GetDifferentialComponentAt(CurveFitModel.CDifferentialComponent* p0, uint p1)
        {
            return 0;
        }

        public static unsafe string GetDifferentialComponentBaseName()
        {
            return string.Empty;
        }

        public static unsafe uint GetDifferentialComponentCount(CurveFitModel.CDifferentialComponent* p0)
        {
            return 0;
        }

        public static unsafe uint GetDifferentialComponentIndex(CurveFitModel.CDifferentialComponent* p0)
        {
            return 0;
        }

        public static unsafe uint GetDifferentialComponentSize(CurveFitModel.CDifferentialComponent* p0)
        {
            return 0;
        }

        public static unsafe CurveFitModel.CDifferentialComponent* GetDifferentialFitComponent(CurveFitModel.CDifferentialFormulaFitFunction* p0, uint p1)
        {
            return null;
        }

        public static unsafe uint GetDifferentialFitCount(CurveFitModel.CDifferentialFormulaFitFunction* p0)
        {
            return 0;
        }

        public static unsafe uint GetDifferentialMaxComponents()
        {
            return 0;
        }

        public static unsafe uint GetDocumentManagerCount(SampleModel.CDocumentManager* p0)
        {
            DocumentManagerObject manager = NativeObject.Find<DocumentManagerObject>(p0);
            return (manager != null) ? (uint)manager.Documents.Count : 0;
        }

        public static unsafe bool GetDoublePropertyValue(SampleModel.CPropertyMap* p0, std.DataHandle* p1, double* p2)
        {
            return false;
        }

        public static unsafe string GetFormulaColumnCell(SampleModel.CFormulaColumn* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe uint GetFormulaColumnCount(SampleModel.CFormulaColumn* p0)
        {
            return 0;
        }

        public static unsafe uint GetFormulaColumnIndex(SampleModel.CFormulaColumn* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.CNamedFormula* GetFormulaColumnNamed(SampleModel.CFormulaColumn* p0)
        {
            ColumnObject column = NativeObject.Find<ColumnObject>(p0);
            return (column != null) ? (SampleModel.CNamedFormula*)column.Formula.Address : null;
        }

        public static unsafe uint GetFormulaFitCount(CurveFitModel.CFormulaFitFunction* p0, uint p1)
        {
            return 0;
        }

        public static unsafe uint GetFormulaFitIndex(CurveFitModel.CFormulaFitFunction* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.FitSettings* GetGraphFitSettings(SampleModel.CGraphSection* p0)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            return (graph != null) ? (SampleModel.FitSettings*)graph.FitSettings : null;
        }

        public static unsafe SampleModel.ParameterSettings.FormulaRole GetGraphFormulaRole(SampleModel.CGraphSection* p0, uint p1)
        {
            return Parameter(p0, p1).Role;
        }

        public static unsafe string GetGraphParameterFormula(SampleModel.CGraphSection* p0, uint p1)
        {
            return Parameter(p0, p1).Formula;
        }

        public static unsafe string GetGraphParameterName(SampleModel.CGraphSection* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe uint GetGraphPlotCount(SampleModel.CGraphSection* p0)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            return (graph != null) ? (uint)graph.Plots.Count : 0;
        }

        public static unsafe double GetGraphScale(SampleModel.CGraphSection* p0)
        {
            return double.NaN;
        }

        public static unsafe std.ParameterDataVector* GetGraphValueRange(SampleModel.CGraphSection* p0)
        {
            return (std.ParameterDataVector*)EmptyVector;
        }

        public static unsafe string GetGroupCellContents(SampleModel.CGroupSection* p0, string p1, uint p2)
        {
            return string.Empty;
        }

        public static unsafe void GetGroupBlankAverage(SampleModel.CGroupSectionFromSamples* p0, uint p1, uint p2, SampleModel.Measurement* p3)
        {
            *p3 = WellObject.NotRead;
        }

        public static unsafe SampleModel.CSample* GetGroupSample(SampleModel.CGroupSectionFromSamples* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            return (group != null) ? (SampleModel.CSample*)group.Blank.Address : null;
        }

        public static unsafe double GetGroupSampleAverage(SampleModel.CGroupSectionFromSamples* p0, uint p1, uint p2)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            return (group != null && p1 < group.Samples.Count) ? SampleValue((SampleObject)group.Samples[(int)p1], p2) : double.NaN;
        }

        public static unsafe int GetGroupSampleCount(SampleModel.CGroupSectionFromSamples* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.CSampleDescriptor* GetGroupSampleDescriptor(SampleModel.CGroupSectionFromSamples* p0, uint p1)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group == null)
                return null;
            while (group.Descriptors.Count <= p1)
                NativeObject.Add(group.Descriptors, new NativeObject());
            return (SampleModel.CSampleDescriptor*)group.Descriptors[(int)p1].Address;
        }

        public static unsafe uint GetGroupSampleIndex(SampleModel.CGroupSectionFromSamples* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            return (group != null) ? (uint)group.Samples.Count : 0;
        }

        public static unsafe uint GetGroupSampleTotal(SampleModel.CGroupSectionFromSamples* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            return (group != null) ? (uint)group.Descriptors.Count : 0;
        }

        public static unsafe uint GetGroupSize(SampleModel.CGroupSection* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            return (group != null) ? (uint)group.Columns.Count : 0;
        }

        public static unsafe SampleModel.NumberFormat* GetNamedFormulaFormat(SampleModel.CNamedFormula* p0)
        {
            FormulaObject formula = NativeObject.Find<FormulaObject>(p0);
            return (formula != null) ? formula.Format : null;
        }

        public static unsafe string GetNamedFormulaText(SampleModel.CNamedFormula* p0)
        {
            FormulaObject formula = NativeObject.Find<FormulaObject>(p0);
            return (formula != null) ? formula.Text : string.Empty;
        }

        public static unsafe string GetNamedFormulaValue(SampleModel.CNamedFormula* p0)
        {
            return string.Empty;
        }

        public static unsafe string GetNaNString(int p0)
        {
            return string.Empty;
        }

        public static unsafe ushort GetNumericalWellColumns(SampleModel.CNumericalWellData* p0)
        {
            WellObject well = NativeObject.Find<WellObject>(p0);
            return (well != null) ? well.TimeSamples : (ushort)0;
        }

        public static unsafe uint GetNumericalWellCount(SampleModel.CNumericalWellData* p0)
        {
            WellObject well = NativeObject.Find<WellObject>(p0);
            return (well != null) ? (uint)(well.TimeSamples * well.SpectralSamples) : 0;
        }

        public static unsafe ushort GetNumericalWellRows(SampleModel.CNumericalWellData* p0)
        {
            WellObject well = NativeObject.Find<WellObject>(p0);
            return (well != null) ? well.SpectralSamples : (ushort)0;
        }

        public static unsafe SampleModel.CNumericalWellData* GetPlateNumericalDataCopy(SampleModel.CWellData* p0)
        {
            return (SampleModel.CNumericalWellData*)p0;
        }

        public static unsafe float GetPlateSectionAverage(SampleModel.CPlateSection* p0)
        {
            return float.NaN;
        }

        public static unsafe SampleModel.CWellData* GetPlateSectionCell(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? (SampleModel.CWellData*)well.Address : null;
        }

        public static unsafe uint GetPlateSectionCellCount(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? well.PointsRead : 0;
        }

        public static unsafe double GetPlateSectionCellValue(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return double.NaN;
        }

        public static unsafe ushort GetPlateSectionColumns(SampleModel.CPlateSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.Columns : (ushort)0;
        }

        public static unsafe int GetPlateSectionCount(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe std.DoubleVector* GetPlateSectionExternalMeasurements(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? DoubleVectorOf(well.External) : (std.DoubleVector*)EmptyVector;
        }

        public static unsafe std.StringVector* GetPlateSectionHandler(SampleModel.CPlateSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? (std.StringVector*)section.ExternalDataTypes.Address : null;
        }

        public static unsafe uint GetPlateSectionIndex(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe double GetPlateSectionOffset(SampleModel.CPlateSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.PathCheck900 : 0;
        }

        public static unsafe ushort GetPlateSectionRows(SampleModel.CPlateSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.Rows : (ushort)0;
        }

        public static unsafe double GetPlateSectionScale(SampleModel.CPlateSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.PathCheck998 : 0;
        }

        public static unsafe std.DoubleVector* GetPlateSectionWavelengthCombinations(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return (std.DoubleVector*)EmptyVector;
        }

        public static unsafe void GetPlotBounds(SampleModel.CPlot* p0, double* p1, double* p2, double* p3, double* p4)
        {
            FillNaN(p3, p2 - p1);
            FillNaN(p4, p2 - p1);
        }

        public static unsafe std.WeightedPointsVectorBase* GetPlotDataVector(SampleModel.CPlot* p0)
        {
            return (std.WeightedPointsVectorBase*)EmptyVector;
        }

        public static unsafe SampleModel.FitSettings* GetPlotFitSettings(SampleModel.CPlot* p0)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            return (plot != null) ? (SampleModel.FitSettings*)plot.FitSettings : null;
        }

        public static unsafe std.DoubleVector* GetPlotFitValues(SampleModel.CPlot* p0)
        {
            return (std.DoubleVector*)EmptyVector;
        }

        public static unsafe string GetPlotFormulaFunctionName(SampleModel.CPlot* p0)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            return (plot != null) ? plot.FunctionName : string.Empty;
        }

        public static unsafe SampleModel.ParameterSettings.FormulaRole GetPlotFormulaRole(SampleModel.CPlot* p0, uint p1)
        {
            return Parameter(p0, p1).Role;
        }

        public static unsafe uint GetPlotItemCount(SampleModel.CPlot* p0)
        {
            return 0;
        }

        public static unsafe string GetPlotParameterFormula(SampleModel.CPlot* p0, uint p1)
        {
            return Parameter(p0, p1).Formula;
        }

        public static unsafe string GetPlotParameterName(SampleModel.CPlot* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe void GetPlotRange(SampleModel.CPlot* p0, double* p1, double* p2, double* p3)
        {
            FillNaN(p3, p2 - p1);
        }

        public static unsafe double GetPlotScale(SampleModel.CPlot* p0)
        {
            return double.NaN;
        }

        public static unsafe double GetPlotScaleAt(SampleModel.CPlot* p0, double p1)
        {
            return double.NaN;
        }

        public static unsafe double GetPlotValueAt(SampleModel.CPlot* p0, double p1)
        {
            return double.NaN;
        }

        public static unsafe std.ParameterDataVector* GetPlotValueRange(SampleModel.CPlot* p0)
        {
            return (std.ParameterDataVector*)EmptyVector;
        }

        public static unsafe SampleModel.WellLocation* GetSampleContainerBlankAt(SampleModel.CSampleContainerSection* p0, uint p1)
        {
            return (SampleModel.WellLocation*)NativeObject.Find<SampleContainerObject>(p0).Blanks[(int)p1];
        }

        public static unsafe void GetSampleContainerBlankAverage(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, SampleModel.Measurement* p3)
        {
            *p3 = WellObject.NotRead;
        }

        public static unsafe uint GetSampleContainerBlankCount(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? (uint)section.Blanks.Count : 0;
        }

        public static unsafe ushort GetSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? well.TimeReferenceIndex : (ushort)0;
        }

        public static unsafe double GetSampleContainerCurrentTime(SampleModel.CSampleContainerSection* p0)
        {
            return double.NaN;
        }

        public static unsafe SampleModel.Measurement* GetSampleContainerMeasurement(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3, ushort p4)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            SampleModel.Measurement* measurement = (well != null) ? well.Sample(p3, p4) : null;
            return (measurement != null) ? measurement : NotReadMeasurement;
        }

        public static unsafe string GetSampleContainerReadByUserName(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.ReadByUserName : string.Empty;
        }

        public static unsafe string GetSampleContainerReadStartTime(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.ReadStartTime : string.Empty;
        }

        public static unsafe double GetSampleContainerScale(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.TimeInterval : 0;
        }

        public static unsafe double GetSampleContainerTemperatureSetPoint(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return (section != null) ? section.TemperatureSetPoint : 0;
        }

        public static unsafe SampleModel.CTimePoint* GetSampleContainerTime(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? well.TimeReference : null;
        }

        public static unsafe SampleModel.CTimePoint* GetSampleContainerTimeAt(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return (well != null) ? well.TimeOrigin(p3) : null;
        }

        public static unsafe double GetSampleValue(SampleModel.CSample* p0, uint p1)
        {
            return SampleValue(NativeObject.Find<SampleObject>(p0), p1);
        }

        public static unsafe uint GetStringVectorCount(std.StringVector* p0)
        {
            StringVectorObject vector = NativeObject.Find<StringVectorObject>(p0);
            return (vector != null) ? (uint)vector.Items.Length : 0;
        }

        public static unsafe string GetStringVectorItem(std.StringVector* p0, uint p1)
        {
            return NativeObject.Find<StringVectorObject>(p0).Items[p1];
        }

        public static unsafe int GetSubsectionCount(SampleModel.CSubsection* p0)
        {
            return 0;
        }

        public static unsafe int GetSubsectionError(SampleModel.CSubsection* p0, int p1, int* p2, int* p3)
        {
            return 0;
        }

        public static unsafe int GetSubsectionErrorCount(SampleModel.CSubsection* p0)
        {
            return 0;
        }

        public static unsafe string GetSubsectionNextFormulaName(SampleModel.CSubsection* p0)
        {
            return string.Empty;
        }

        public static unsafe uint GetSubsectionOperatorCount(SampleModel.CSubsection* p0, SampleModel.OperatorList p1)
        {
            return 0;
        }

        public static unsafe string GetSubsectionOperatorName(SampleModel.CSubsection* p0, SampleModel.OperatorList p1, uint p2)
        {
            return string.Empty;
        }

        public static unsafe uint GetSubsectionOperatorOverloadCount(SampleModel.CSubsection* p0, string p1)
        {
            return 0;
        }

        public static unsafe int GetSubsectionOperatorParameterCount(SampleModel.CSubsection* p0, string p1, uint p2)
        {
            return 0;
        }

        public static unsafe int GetSubsectionOperatorParameterType(SampleModel.CSubsection* p0, string p1, uint p2, uint p3)
        {
            return 0;
        }

        public static unsafe int GetSubsectionOperatorType(SampleModel.CSubsection* p0, SampleModel.OperatorList p1, uint p2)
        {
            return 0;
        }

        public static unsafe uint GetSubsectionPlotCount(SampleModel.CSubsection* p0)
        {
            return 0;
        }

        public static unsafe string GetSubsectionQualifiedPlotName(SampleModel.CSubsection* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe string GetSubsectionReferenceServerScope(SampleModel.CSubsection* p0, string p1)
        {
            return string.Empty;
        }

        public static unsafe string GetSubsectionToken(SampleModel.CSubsection* p0, int p1, int* p2, int* p3, int* p4)
        {
            return string.Empty;
        }

        public static unsafe string GetSubsectionTokenBefore(SampleModel.CSubsection* p0, uint p1, short* p2)
        {
            return string.Empty;
        }

        public static unsafe double GetTimePointValue(SampleModel.CTimePoint* p0)
        {
            return (p0 != null) ? p0->mTime : double.NaN;
        }

        public static unsafe bool GetUnitsPropertyValue(SampleModel.CPropertyMap* p0, std.DataHandle* p1, std.DataHandle* p2)
        {
            return false;
        }

        public static unsafe bool HasCuvetteSetAt(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section == null || p1 >= section.Wells.Count)
                return false;
            section.Wells[p1].Release();
            section.Wells.RemoveAt(p1);
            return true;
        }

        public static unsafe bool HasCuvetteSetIndex(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section == null)
                return false;
            section.Columns = 1;
            section.Wells.Add(new WellObject(section.TimeSamples, section.SpectralSamples));
            return true;
        }

        public static unsafe bool HasCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return false;
        }

        public static unsafe bool HasCuvetteSetPair(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section == null || p1 > section.Wells.Count)
                return false;
            section.Columns = 1;
            section.Wells.Insert(p1, new WellObject(section.TimeSamples, section.SpectralSamples));
            return true;
        }

        public static unsafe bool HasDifferentialComponent(CurveFitModel.CDifferentialComponent* p0)
        {
            return false;
        }

        public static unsafe bool HasDifferentialComponentAt(CurveFitModel.CDifferentialComponent* p0, uint p1)
        {
            return false;
        }

        public static unsafe bool HasFormulaFitAt(CurveFitModel.CFormulaFitFunction* p0, uint p1)
        {
            return false;
        }

        public static unsafe bool HasGraphFormulaRole(SampleModel.CGraphSection* p0, SampleModel.ParameterSettings.FormulaRole p1)
        {
            return false;
        }

        public static unsafe bool HasPlotFormulaRole(SampleModel.CPlot* p0, SampleModel.ParameterSettings.FormulaRole p1)
        {
            return false;
        }

        public static unsafe bool HasSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            return false;
        }

        public static unsafe bool HasValueKind(SampleModel.CSubsection* p0, ValueKind p1)
        {
            return false;
        }

        public static unsafe void InitializeCuvetteData(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            if (well != null)
                well.Initialize(p2, p3);
        }

        public static unsafe void InitializeCuvetteDataWithInterval(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, double p4)
        {
            InitializeCuvetteData(p0, p1, p2, p3);
        }

        public static unsafe void InitializeCuvetteReference(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            if (well != null)
                well.InitializeReference(p2, p3);
        }

        public static unsafe void InitializeNativeDomain()
        {
        }

        public static unsafe bool IsDifferentialComponentSet(CurveFitModel.CDifferentialComponent* p0)
        {
            return false;
        }

        public static unsafe bool IsDifferentialComponentValid(CurveFitModel.CDifferentialComponent* p0)
        {
            return false;
        }

        public static unsafe bool IsDifferentialFitValid(CurveFitModel.CDifferentialFormulaFitFunction* p0)
        {
            return false;
        }

        public static unsafe bool IsDocumentManagerFlagSet(SampleModel.CDocumentManager* p0)
        {
            DocumentManagerObject manager = NativeObject.Find<DocumentManagerObject>(p0);
            return manager != null && manager.CalculationsEnabled;
        }

        public static unsafe bool IsDomainStartup()
        {
            return false;
        }

        public static unsafe bool IsFormulaColumnEmpty(SampleModel.CFormulaColumn* p0)
        {
            return false;
        }

        public static unsafe bool IsFormulaColumnValid(SampleModel.CFormulaColumn* p0)
        {
            return false;
        }

        public static unsafe bool IsFormulaFitValid(CurveFitModel.CFormulaFitFunction* p0)
        {
            return false;
        }

        public static unsafe bool IsFunctionParameterSet(CurveFitModel.CFunctionOfParameters* p0, uint p1)
        {
            return false;
        }

        public static unsafe bool IsGraphItemVisible(SampleModel.CGraphSection* p0, uint p1)
        {
            return Parameter(p0, p1).CalculateConfidenceInterval;
        }

        public static unsafe bool IsGroupSamplesEmpty(SampleModel.CGroupSectionFromSamples* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            return group != null && group.Blank.Wells.Count > 0;
        }

        public static unsafe bool IsPlateSectionCellSet(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3)
        {
            return false;
        }

        public static unsafe bool IsPlotEnabled(SampleModel.CPlot* p0)
        {
            return false;
        }

        public static unsafe bool IsPlotHidden(SampleModel.CPlot* p0)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            return plot != null && plot.UseWeighting;
        }

        public static unsafe bool IsPlotItemVisible(SampleModel.CPlot* p0, uint p1)
        {
            return Parameter(p0, p1).CalculateConfidenceInterval;
        }

        public static unsafe bool IsPlotLocked(SampleModel.CPlot* p0)
        {
            return false;
        }

        public static unsafe bool IsPlotSelected(SampleModel.CPlot* p0)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            return plot != null && plot.WeightsAreInverseVariances;
        }

        public static unsafe bool IsPlotVisible(SampleModel.CPlot* p0)
        {
            return false;
        }

        public static unsafe bool IsProcessStartup()
        {
            return false;
        }

        public static unsafe bool IsSampleContainerEnabled(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return section != null && section.DataSpectral;
        }

        public static unsafe bool IsSampleContainerFlagSet(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return section != null && section.DataIsDualRead;
        }

        public static unsafe bool IsSampleContainerHidden(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return section != null && section.DataTimed;
        }

        public static unsafe bool IsSampleContainerLocked(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return section != null && section.DataIsFP;
        }

        public static unsafe bool IsSampleContainerSelected(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return section != null && section.TimeIntervalIsConstant;
        }

        public static unsafe bool IsSampleContainerVisible(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            return section != null && section.DataIsWellScan;
        }

        public static unsafe bool IsStringLess(std.DataHandle* p0, std.DataHandle* p1)
        {
            return false;
        }

        public static unsafe bool IsSubsectionOperatorVisible(SampleModel.CSubsection* p0, SampleModel.OperatorList p1, uint p2)
        {
            return false;
        }

        public static unsafe bool IsSubsectionValid(SampleModel.CSubsection* p0)
        {
            return false;
        }

        public static unsafe void* memmove(void* destination, void* source, uint count)
        {
            Buffer.MemoryCopy(source, destination, count, count);
            return destination;
        }

        public static unsafe SampleModel.CDocumentManager* NewDocumentManager()
        {
            return (SampleModel.CDocumentManager*)new DocumentManagerObject().Address;
        }

        public static unsafe CurveFitModel.CDifferentialFormulaFitFunction* NewDifferentialFormulaFitFunction(string p0, uint p1, uint p2, bool p3)
        {
            return null;
        }

        public static unsafe CurveFitModel.CFormulaFitFunction* NewFormulaFitFunction(string p0, string[] p1)
        {
            return null;
        }

        public static unsafe CurveFitModel.CImplicitFormulaFitFunction* NewImplicitFormulaFitFunction(string p0)
        {
            return null;
        }

        public static unsafe void RefreshGroupSamples(SampleModel.CGroupSectionFromSamples* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group != null)
                NativeObject.Clear(group.Samples);
        }

        public static unsafe void RefreshPlot(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void RefreshSampleContainer(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.Properties.Clear();
        }

        public static unsafe void RemoveCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.SetDimensions(p1, 1);
        }

        public static unsafe void RemovePlateSectionRow(SampleModel.CPlateSection* p0, ushort p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
            {
                foreach (WellObject well in section.Wells)
                    well.Extend(p1);
            }
        }

        public static unsafe void RenameGroupColumn(SampleModel.CGroupSection* p0, string p1, string p2)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            ColumnObject column = (group != null) ? (ColumnObject)NativeObject.Named(group.Columns, p1) : null;
            if (column != null)
                column.Name = column.Formula.Name = p2;
        }

        public static unsafe void ResetCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
        }

        public static unsafe void ResetCuvetteSetItems(SampleModel.CCuvetteSetSection* p0)
        {
        }

        public static unsafe void ResetGraphPlots(SampleModel.CGraphSection* p0)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                NativeObject.Clear(graph.Plots);
        }

        public static unsafe void ResetGroupSamples(SampleModel.CGroupSectionFromSamples* p0)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group != null)
                group.Blank.Wells.Clear();
        }

        public static unsafe void ResetOptional(boost.optional_detail.OptionalValue* p0)
        {
        }

        public static unsafe void ResetPlateSection(SampleModel.CPlateSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.Initialize(section.TimeSamples, section.SpectralSamples);
        }

        public static unsafe void ResetPlateSectionCell(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            InitializeContainer(p0, p1, p2);
        }

        public static unsafe void ResetPlot(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ResetSampleContainer(SampleModel.CSampleContainerSection* p0)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section == null)
                return;
            foreach (IntPtr blank in section.Blanks)
                Marshal.FreeHGlobal(blank);
            section.Blanks.Clear();
        }

        public static unsafe void ResetSampleContainerCount(SampleModel.CSampleContainerSection* p0)
        {
        }

        public static unsafe short RoundToShort(double p0)
        {
            return 0;
        }

        /// <summary>Kind 0: values, 1: second values, 2: times, 3: temperatures, 4: reference values.</summary>
        public static unsafe void GetSampleContainerRange(SampleModel.CSampleContainerSection* p0, int p1, int p2, double* p3, double* p4)
        {
            *p3 = double.NaN;
            *p4 = double.NaN;
        }

        public static unsafe void GetSampleContainerVMaxResults(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, CVMaxResults* p3)
        {
            FillNaN((double*)p3, sizeof(CVMaxResults) / sizeof(double));
        }

        public static unsafe void SetSampleContainerMask(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, bool p3)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            if (well != null)
                well.Masked = p3;
        }

        public static unsafe bool IsSampleContainerMasked(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            return well != null && well.Masked;
        }

        public static unsafe void SetPlateSectionExternalValues(SampleModel.CPlateSection* p0, int p1, double[] p2)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section == null)
                return;
            for (int i = 0; i < section.Wells.Count && (i + 1) * p1 <= p2.Length; i++)
            {
                section.Wells[i].External = new double[p1];
                Array.Copy(p2, i * p1, section.Wells[i].External, 0, p1);
            }
        }

        /// <summary>Formula kind 0: x data, 1: y data, 2: weighting.</summary>
        public static unsafe string GetPlotDataFormula(SampleModel.CPlot* p0, int p1)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            return (plot != null) ? plot.DataFormulas[p1] : string.Empty;
        }

        public static unsafe void SetPlotDataFormula(SampleModel.CPlot* p0, int p1, string p2)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                plot.DataFormulas[p1] = p2;
        }

        public static unsafe void SetPlotFormulaFunction(SampleModel.CPlot* p0, string p1)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                plot.FunctionName = p1;
        }

        public static unsafe void CalculatePlotYErrors(SampleModel.CPlot* p0, bool p1)
        {
        }

        public static unsafe void GetPlotPLARelativePotency(SampleModel.CPlot* p0, SampleModel.ParameterData* p1)
        {
            FillNaN((double*)p1, sizeof(SampleModel.ParameterData) / sizeof(double));
        }

        public static unsafe SampleModel.CPlot* GetGraphPlotByName(SampleModel.CGraphSection* p0, string p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            NativeObject plot = (graph != null) ? NativeObject.Named(graph.Plots, p1) : null;
            return (plot != null) ? (SampleModel.CPlot*)plot.Address : null;
        }

        public static unsafe void DeleteGraphPlotByName(SampleModel.CGraphSection* p0, string p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                NativeObject.Named(graph.Plots, p1)?.Remove();
        }

        public static unsafe bool GetGraphPLAStatistics(SampleModel.CGraphSection* p0, double* p1, double* p2, double* p3)
        {
            *p1 = *p2 = *p3 = double.NaN;
            return false;
        }

        public static unsafe void DeleteManagedDocument(SampleModel.CDocumentManager* p0, string p1)
        {
            DocumentManagerObject manager = NativeObject.Find<DocumentManagerObject>(p0);
            if (manager != null)
                NativeObject.Named(manager.Documents, p1)?.Remove();
        }

        public static unsafe void AddNumericalWellAttribute(string p0)
        {
        }

        public static unsafe string GetDocumentName(SampleModel.CDocument* p0)
        {
            DocumentObject document = NativeObject.Find<DocumentObject>(p0);
            return (document != null) ? document.Name : null;
        }

        public static unsafe void SetDocumentName(SampleModel.CDocument* p0, string p1)
        {
            DocumentObject document = NativeObject.Find<DocumentObject>(p0);
            if (document != null)
                document.Name = p1;
        }

        public static unsafe string GetExperimentName(SampleModel.CExperimentSection* p0)
        {
            ExperimentObject experiment = NativeObject.Find<ExperimentObject>(p0);
            return (experiment != null) ? experiment.Name : null;
        }

        public static unsafe void SetExperimentName(SampleModel.CExperimentSection* p0, string p1)
        {
            ExperimentObject experiment = NativeObject.Find<ExperimentObject>(p0);
            if (experiment != null)
                experiment.Name = p1;
        }

        public static unsafe SampleModel.CExperimentSection* AddDocumentExperiment(SampleModel.CDocument* p0)
        {
            DocumentObject document = NativeObject.Find<DocumentObject>(p0);
            return (document != null) ? (SampleModel.CExperimentSection*)NativeObject.Add(document.Experiments, new ExperimentObject()).Address : null;
        }

        public static unsafe void DeleteDocumentExperiment(SampleModel.CDocument* p0, string p1)
        {
            DocumentObject document = NativeObject.Find<DocumentObject>(p0);
            if (document != null)
                NativeObject.Named(document.Experiments, p1)?.Remove();
        }

        public static unsafe void MoveDocumentExperiment(SampleModel.CDocument* p0, uint p1, uint p2)
        {
            DocumentObject document = NativeObject.Find<DocumentObject>(p0);
            if (document != null)
                NativeObject.Move(document.Experiments, p1, p2);
        }

        public static unsafe bool HasDocumentExperiment(SampleModel.CDocument* p0, string p1)
        {
            DocumentObject document = NativeObject.Find<DocumentObject>(p0);
            return document != null && NativeObject.Named(document.Experiments, p1) != null;
        }

        public static unsafe void CalculateDocument(SampleModel.CDocument* p0, bool p1)
        {
        }

        public static unsafe void CalculateDocumentCalculator(SampleModel.CDocument* p0, SampleModel.CCalculator* p1)
        {
        }

        public static unsafe void UpdateDocumentCalculators(SampleModel.CDocument* p0, SampleModel.CCalculator* p1)
        {
        }

        public static unsafe void UpdateDocumentNamedObject(SampleModel.CDocument* p0, SampleModel.CReferableObject* p1)
        {
        }

        public static unsafe bool HasDocumentCircularReference(SampleModel.CDocument* p0)
        {
            return false;
        }

        public static unsafe string GetDocumentGraphViz(SampleModel.CDocument* p0)
        {
            return string.Empty;
        }

        public static unsafe SampleModel.CPlateSection* InsertExperimentPlateSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return (SampleModel.CPlateSection*)InsertSection(p0, p1, new SampleContainerObject());
        }

        public static unsafe SampleModel.CCuvetteSetSection* InsertExperimentCuvetteSetSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return (SampleModel.CCuvetteSetSection*)InsertSection(p0, p1, new SampleContainerObject());
        }

        public static unsafe SampleModel.CNoteSection* InsertExperimentNoteSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return (SampleModel.CNoteSection*)InsertSection(p0, p1, new NoteObject());
        }

        public static unsafe SampleModel.CGraphSection* InsertExperimentGraphSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return (SampleModel.CGraphSection*)InsertSection(p0, p1, new GraphObject());
        }

        public static unsafe SampleModel.CGraphSection* AddExperimentGraphSection(SampleModel.CExperimentSection* p0)
        {
            return (SampleModel.CGraphSection*)InsertSection(p0, uint.MaxValue, new GraphObject());
        }

        public static unsafe SampleModel.CGroupSectionFromSamples* InsertExperimentGroupSection(SampleModel.CExperimentSection* p0, string p1, uint p2)
        {
            return (SampleModel.CGroupSectionFromSamples*)InsertSection(p0, p2, new GroupObject { Name = p1 });
        }

        public static unsafe void DeleteExperimentGroupSection(SampleModel.CExperimentSection* p0, string p1)
        {
            ExperimentObject experiment = NativeObject.Find<ExperimentObject>(p0);
            if (experiment != null)
                NativeObject.Named(experiment.Sections, p1)?.Remove();
        }

        public static unsafe void DeleteExperimentSubsection(SampleModel.CExperimentSection* p0, string p1)
        {
            ExperimentObject experiment = NativeObject.Find<ExperimentObject>(p0);
            if (experiment != null)
                NativeObject.Named(experiment.Sections, p1)?.Remove();
        }

        public static unsafe void MoveExperimentSubsection(SampleModel.CExperimentSection* p0, uint p1, uint p2)
        {
            ExperimentObject experiment = NativeObject.Find<ExperimentObject>(p0);
            if (experiment != null)
                NativeObject.Move(experiment.Sections, p1, p2);
        }

        public static unsafe void GetCuvetteMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, SampleModel.Measurement* p4)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            SampleModel.Measurement* measurement = (well != null) ? well.Sample(p2, p3) : null;
            *p4 = (measurement != null) ? *measurement : WellObject.NotRead;
        }

        public static unsafe void GetCuvetteReferenceMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, SampleModel.Measurement* p4)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            SampleModel.Measurement* measurement = (well != null) ? well.ReferenceSample(p2, p3) : null;
            *p4 = (measurement != null) ? *measurement : WellObject.NotRead;
        }

        public static unsafe bool HasCuvetteReference(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            return well != null && well.ReferenceTimeSamples * well.ReferenceSpectralSamples > 0;
        }

        public static unsafe void SetCuvetteMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, double p4, double p5, float p6)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            SetMeasurement((well != null) ? well.Sample(p2, p3) : null, p4, p5, p6);
        }

        public static unsafe void SetCuvetteReferenceMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, double p4, double p5, float p6)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            SetMeasurement((well != null) ? well.ReferenceSample(p2, p3) : null, p4, p5, p6);
        }

        public static unsafe void SetCuvetteSetCount(SampleModel.CCuvetteSetSection* p0, uint p1)
        {
            SetPlateSectionCount((SampleModel.CPlateSection*)p0, p1);
        }

        public static unsafe void SetCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void SetCuvetteSetItemCount(SampleModel.CCuvetteSetSection* p0, ushort p1, uint p2)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            if (well != null)
                well.PointsRead = p2;
        }

        public static unsafe void SetCuvetteSetPosition(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3)
        {
        }

        public static unsafe void SetCuvetteSetUnsigned(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, uint p3)
        {
            SetPlateSectionCellCount((SampleModel.CPlateSection*)p0, p1, p2, p3);
        }

        public static unsafe void SetCuvetteSetValue(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, double p3)
        {
            InitializeContainer(p0, p1, p2);
        }

        public static unsafe void SetDifferentialComponentFormulas(CurveFitModel.CDifferentialFormulaFitFunction* p0, uint p1, string p2, string p3, string p4, string[] p5)
        {
        }

        public static unsafe void SetDocumentManagerFlag(SampleModel.CDocumentManager* p0, bool p1)
        {
        }

        public static unsafe void SetDocumentManagerVisible(SampleModel.CDocumentManager* p0, bool p1)
        {
            DocumentManagerObject manager = NativeObject.Find<DocumentManagerObject>(p0);
            if (manager != null)
                manager.CalculationsEnabled = p1;
        }

        public static unsafe void SetGraphConfidenceMethod(SampleModel.CGraphSection* p0, SampleModel.ConfidenceIntervalMethod p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                *(int*)(graph.FitSettings + 48) = (int)p1;
        }

        public static unsafe void SetGraphEnabled(SampleModel.CGraphSection* p0, bool p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                graph.FitSettings[64] = (byte)(p1 ? 1 : 0);
        }

        public static unsafe void SetGraphFitModel(SampleModel.CGraphSection* p0, CurveFitModel.FitModel p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                *(int*)graph.FitSettings = (int)p1;
        }

        public static unsafe void SetGraphFormulaRole(SampleModel.CGraphSection* p0, uint p1, SampleModel.ParameterSettings.FormulaRole p2)
        {
            Parameter(p0, p1).Role = p2;
        }

        public static unsafe void SetGraphIndex(SampleModel.CGraphSection* p0, uint p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                *(uint*)(graph.FitSettings + 44) = p1;
        }

        public static unsafe void SetGraphItemVisible(SampleModel.CGraphSection* p0, uint p1, bool p2)
        {
            Parameter(p0, p1).CalculateConfidenceInterval = p2;
        }

        public static unsafe void SetGraphLocked(SampleModel.CGraphSection* p0, bool p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                graph.FitSettings[40] = (byte)(p1 ? 1 : 0);
        }

        public static unsafe void SetGraphParameterFormula(SampleModel.CGraphSection* p0, uint p1, string p2)
        {
            Parameter(p0, p1).Formula = p2;
        }

        public static unsafe void SetGraphScale(SampleModel.CGraphSection* p0, double p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                *(double*)(graph.FitSettings + 56) = p1;
        }

        public static unsafe void SetGraphVisible(SampleModel.CGraphSection* p0, bool p1)
        {
            GraphObject graph = NativeObject.Find<GraphObject>(p0);
            if (graph != null)
                graph.FitSettings[65] = (byte)(p1 ? 1 : 0);
        }

        public static unsafe void SetGroupColumnFormula(SampleModel.CGroupSection* p0, string p1, string p2)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            ColumnObject column = (group != null) ? (ColumnObject)NativeObject.Named(group.Columns, p1) : null;
            if (column != null)
                column.Formula.Text = p2;
        }

        public static unsafe bool SetGroupSampleAverage(SampleModel.CGroupSectionFromSamples* p0, uint p1, uint p2, double p3)
        {
            GroupObject group = NativeObject.Find<GroupObject>(p0);
            if (group == null || p1 >= group.Samples.Count)
                return false;
            ((SampleObject)group.Samples[(int)p1]).Values[p2] = p3;
            return true;
        }

        public static unsafe void SetNamedFormulaText(SampleModel.CNamedFormula* p0, string p1)
        {
            FormulaObject formula = NativeObject.Find<FormulaObject>(p0);
            if (formula != null)
                formula.Text = p1;
        }

        public static unsafe void SetHandleTarget(AppDomainContext* p0, string p1)
        {
        }

        public static unsafe void SetPlateSectionCellCount(SampleModel.CPlateSection* p0, ushort p1, ushort p2, uint p3)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            if (well != null)
                well.PointsRead = p3;
        }

        public static unsafe void SetPlateSectionCellValue(SampleModel.CPlateSection* p0, ushort p1, ushort p2, double p3)
        {
            InitializeContainer(p0, p1, p2);
        }

        public static unsafe void SetPlateSectionCount(SampleModel.CPlateSection* p0, uint p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
            {
                foreach (WellObject well in section.Wells)
                    well.PointsRead = p1;
            }
        }

        public static unsafe void SetPlateSectionExternalDataTypes(SampleModel.CPlateSection* p0, string[] p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.ExternalDataTypes.Items = (string[])p1.Clone();
        }

        public static unsafe bool SetPlateSectionExternalMeasurement(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, string p4, double p5)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            WellObject well = ContainerWell(p0, p1, p2);
            int index = (section != null) ? Array.IndexOf(section.ExternalDataTypes.Items, p4) : -1;
            if (well == null || index < 0)
                return false;
            if (well.External.Length < section.ExternalDataTypes.Items.Length)
                Array.Resize(ref well.External, section.ExternalDataTypes.Items.Length);
            well.External[index] = p5;
            return true;
        }

        public static unsafe void SetPlateSectionRange(SampleModel.CPlateSection* p0, double p1, double p2)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
            {
                section.PathCheck900 = p1;
                section.PathCheck998 = p2;
            }
        }

        public static unsafe void SetPlateSectionRegion(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, ushort p4, double p5, double p6)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            SampleModel.Measurement* measurement = (well != null) ? well.Sample(p3, p4) : null;
            if (measurement != null)
            {
                measurement->mValue = p5;
                measurement->mValueB = p6;
            }
        }

        public static unsafe void SetPlateSectionRegionDetailed(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, ushort p4, double p5, double p6, double p7, double p8, float p9)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            SampleModel.Measurement* measurement = (well != null) ? well.Sample(p3, p4) : null;
            if (measurement != null)
                *measurement = new SampleModel.Measurement { mValue = p5, mValueB = p6, mTime = p7, mTimeB = p8, mTemperature = p9 };
        }

        public static unsafe void SetPlateSectionRegionWithScale(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, ushort p4, double p5, double p6, double p7)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            SampleModel.Measurement* measurement = (well != null) ? well.Sample(p3, p4) : null;
            if (measurement != null)
            {
                measurement->mValue = p5;
                measurement->mValueB = p6;
                measurement->mTime = p7;
            }
        }

        public static unsafe void SetPlateSectionScale(SampleModel.CPlateSection* p0, double p1)
        {
        }

        public static unsafe void SetPlotBounds(SampleModel.CPlot* p0, double* p1, double* p2, double* p3, double* p4)
        {
            FillNaN(p3, p2 - p1);
            FillNaN(p4, p2 - p1);
        }

        public static unsafe void SetPlotEnabled(SampleModel.CPlot* p0, bool p1)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                plot.UseWeighting = p1;
        }

        public static unsafe void SetPlotFitModel(SampleModel.CPlot* p0, CurveFitModel.FitModel p1)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                *(int*)plot.FitSettings = (int)p1;
        }

        public static unsafe void SetPlotFormulaColumn(SampleModel.CPlot* p0, SampleModel.CFormulaColumn* p1)
        {
        }

        public static unsafe void SetPlotFormulaFunctionName(SampleModel.CPlot* p0, string p1)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                plot.FunctionName = p1;
        }

        public static unsafe void SetPlotFormulaRole(SampleModel.CPlot* p0, uint p1, SampleModel.ParameterSettings.FormulaRole p2)
        {
            Parameter(p0, p1).Role = p2;
        }

        public static unsafe void SetPlotGroupColumn(SampleModel.CPlot* p0, SampleModel.CGroupSection* p1, SampleModel.CFormulaColumn* p2)
        {
        }

        public static unsafe void SetPlotGroupFormula(SampleModel.CPlot* p0, SampleModel.CGroupSection* p1, SampleModel.CFormulaColumn* p2)
        {
        }

        public static unsafe void SetPlotItemVisible(SampleModel.CPlot* p0, uint p1, bool p2)
        {
            Parameter(p0, p1).CalculateConfidenceInterval = p2;
        }

        public static unsafe void SetPlotParameterFormula(SampleModel.CPlot* p0, uint p1, string p2)
        {
            Parameter(p0, p1).Formula = p2;
        }

        public static unsafe void SetPlotVisible(SampleModel.CPlot* p0, bool p1)
        {
            PlotObject plot = NativeObject.Find<PlotObject>(p0);
            if (plot != null)
                plot.WeightsAreInverseVariances = p1;
        }

        public static unsafe void SetSampleContainerBlank(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.AddBlank(p1, p2);
        }

        public static unsafe void SetSampleContainerBlankRange(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3, ushort p4)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            for (ushort row = p1; section != null && row <= p3; row++)
            {
                for (ushort col = p2; col <= p4; col++)
                    section.AddBlank(row, col);
            }
        }

        public static unsafe void SetSampleContainerBlock(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3, ushort p4)
        {
        }

        public static unsafe void SetSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3)
        {
            WellObject well = ContainerWell(p0, p1, p2);
            if (well != null)
                well.TimeReferenceIndex = p3;
        }

        public static unsafe void SetSampleContainerCount(SampleModel.CSampleContainerSection* p0, int p1)
        {
        }

        public static unsafe void SetSampleContainerEnabled(SampleModel.CSampleContainerSection* p0, bool p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.DataSpectral = p1;
        }

        public static unsafe void SetSampleContainerFlag(SampleModel.CSampleContainerSection* p0, bool p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.DataIsDualRead = p1;
        }

        public static unsafe void SetSampleContainerHidden(SampleModel.CSampleContainerSection* p0, bool p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.DataTimed = p1;
        }

        public static unsafe void SetSampleContainerLocked(SampleModel.CSampleContainerSection* p0, bool p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.DataIsFP = p1;
        }

        public static unsafe bool GetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, double* p2)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            object value;
            if (section == null || !section.Properties.TryGetValue(p1, out value) || !(value is double))
                return false;
            *p2 = (double)value;
            return true;
        }

        public static unsafe void SetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, bool p2)
        {
            SetProperty(p0, p1, p2);
        }

        public static unsafe void SetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, double p2)
        {
            SetProperty(p0, p1, p2);
        }

        public static unsafe void SetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, string p2)
        {
            SetProperty(p0, p1, p2);
        }

        public static unsafe void SetSampleContainerReadByUserName(SampleModel.CSampleContainerSection* p0, string p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.ReadByUserName = p1;
        }

        public static unsafe void SetSampleContainerReadStartTime(SampleModel.CSampleContainerSection* p0, string p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.ReadStartTime = p1;
        }

        public static unsafe void SetSampleContainerScale(SampleModel.CSampleContainerSection* p0, double p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.TimeInterval = p1;
        }

        public static unsafe void SetSampleContainerSelected(SampleModel.CSampleContainerSection* p0, bool p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.TimeIntervalIsConstant = p1;
        }

        public static unsafe void SetSampleContainerTemperatureSetPoint(SampleModel.CSampleContainerSection* p0, double p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.TemperatureSetPoint = p1;
        }

        public static unsafe void SetSampleContainerVisible(SampleModel.CSampleContainerSection* p0, bool p1)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.DataIsWellScan = p1;
        }

        public static unsafe void SetSampleDescriptorName(SampleModel.CSampleDescriptor* p0, string p1)
        {
        }

        public static unsafe void SetSampleDescriptorUnits(SampleModel.CSampleDescriptor* p0, string p1)
        {
        }

        public static unsafe void SetSampleValue(SampleModel.CSample* p0, uint p1, double p2)
        {
            SampleObject sample = NativeObject.Find<SampleObject>(p0);
            if (sample != null)
                sample.Values[p1] = p2;
        }

        public static unsafe void SetTimePointValue(SampleModel.CTimePoint* p0, double p1)
        {
            if (p0 != null)
                p0->mTime = p1;
        }

        public static unsafe void SwapCuvetteSetItems(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            WellObject well = ContainerWell(p0, p1, 0);
            if (well != null)
                well.Extend(p2);
        }

        public static unsafe void SwapPlateSectionCells(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            SampleContainerObject section = NativeObject.Find<SampleContainerObject>(p0);
            if (section != null)
                section.SetDimensions(p1, p2);
        }

        public static unsafe void ThrowNativeError()
        {
            throw new OutOfMemoryException();
        }

        public static unsafe void ToggleCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            RemovePlateSectionRow((SampleModel.CPlateSection*)p0, p1);
        }

        public static unsafe int UpdateAndEvaluateSubsectionFormula(SampleModel.CSubsection* p0, string p1, bool p2)
        {
            return 0;
        }

        public static unsafe void UpdateSubsectionFormula(SampleModel.CSubsection* p0, SampleModel.CNamedFormula* p1)
        {
        }

        public static unsafe bool UpdateSubsectionFormulaText(SampleModel.CSubsection* p0, string p1)
        {
            return false;
        }

        public static unsafe bool UpdateSubsectionNamedFormula(SampleModel.CSubsection* p0, string p1, string p2)
        {
            SubsectionObject subsection = NativeObject.Find<SubsectionObject>(p0);
            if (subsection == null)
                return false;
            FormulaObject formula = (FormulaObject)NativeObject.Named(subsection.Formulas, p1, StringComparison.OrdinalIgnoreCase);
            if (formula != null)
                formula.Text = p2;
            else
                NativeObject.Add(subsection.Formulas, new FormulaObject(p1, p2));
            return true;
        }

        #endregion
    }
}
