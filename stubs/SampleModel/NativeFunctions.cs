// Stand-in for the native sample model's exported functions, the C runtime calls and the
// module's native globals that DocumentModelWrapper reaches through Module1 (which derives from
// this class). The native engine is not here: queries give zero, false, null or empty text,
// commands do nothing; only memory copying and allocation do their real work.
using System;
using System.Runtime.InteropServices;

namespace SampleModel
{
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

        #region Native functions

        public static unsafe void _app_exit_callback()
        {
        }

        public static unsafe void _cexit()
        {
        }

        public static unsafe void _exit_callback()
        {
        }

        public static unsafe void _invalid_parameter_noinfo_noreturn()
        {
            throw new ArgumentException();
        }

        public static unsafe SampleModel.CPlot* AddGraphPlotDefault(SampleModel.CGraphSection* p0)
        {
            return null;
        }

        public static unsafe void AddGroupBlankWell(SampleModel.CGroupSectionFromSamples* p0, SampleModel.CSampleContainerSection* p1, ushort p2, ushort p3)
        {
        }

        public static unsafe SampleModel.CFormulaColumn* AddGroupColumn(SampleModel.CGroupSection* p0, string p1, string p2, SampleModel.NumberFormat* p3)
        {
            return null;
        }

        public static unsafe SampleModel.CSample* AddGroupSample(SampleModel.CGroupSectionFromSamples* p0, string p1)
        {
            return null;
        }

        public static unsafe SampleModel.CSample* AddGroupSampleWell(SampleModel.CGroupSectionFromSamples* p0, string p1, SampleModel.CSampleContainerSection* p2, ushort p3, ushort p4)
        {
            return null;
        }

        public static unsafe SampleModel.CNamedFormula* AddSubsectionFormula(SampleModel.CSubsection* p0, string p1, string p2, bool p3)
        {
            return null;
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
        }

        public static unsafe void ClearPlateSectionCell(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void ClearPlot(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ClearPlotFormulas(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ClearPlotGroups(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ClearSampleContainer(SampleModel.CSampleContainerSection* p0)
        {
        }

        public static unsafe void ClearSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3)
        {
        }

        public static unsafe void CloseAllDocuments(SampleModel.CDocumentManager* p0)
        {
        }

        public static unsafe void ConstructOptionalLocale(boost.optional_detail.OptionalValue* p0, std.locale* p1)
        {
        }

        public static unsafe void CopyConstructRawPointer(boost.io.detail.RawPointer* p0, boost.io.detail.RawPointer* p1)
        {
        }

        public static unsafe void CopyPlateSection(SampleModel.CPlateSection* p0, SampleModel.CPlateSection* p1)
        {
        }

        public static unsafe boost.io.detail.RawPointer* CopyRawPointerRange(boost.io.detail.RawPointer* p0, boost.io.detail.RawPointer* p1, boost.io.detail.RawPointer* p2, std.RawAllocator* p3, std._Nonscalar_ptr_iterator_tag p4)
        {
            return null;
        }

        public static unsafe void delete(void* p0)
        {
            Marshal.FreeHGlobal((IntPtr)p0);
        }

        public static unsafe void delete(void* p0, uint p1)
        {
            Marshal.FreeHGlobal((IntPtr)p0);
        }

        public static unsafe void delete(void* p0, void* p1)
        {
            // Placement delete frees nothing.
        }

        public static unsafe void DeleteCuvetteSetSection(SampleModel.CCuvetteSetSection* p0)
        {
        }

        public static unsafe void DeleteDifferentialFormulaFitFunction(CurveFitModel.CDifferentialFormulaFitFunction* p0)
        {
        }

        public static unsafe void DeleteFormulaColumn(SampleModel.CFormulaColumn* p0)
        {
        }

        public static unsafe void DeleteFormulaFitFunction(CurveFitModel.CFormulaFitFunction* p0)
        {
        }

        public static unsafe void DeleteGraphSection(SampleModel.CGraphSection* p0)
        {
        }

        public static unsafe void DeleteGroupColumn(SampleModel.CGroupSection* p0, string p1)
        {
        }

        public static unsafe void DeleteGroupSectionFromSamples(SampleModel.CGroupSectionFromSamples* p0)
        {
        }

        public static unsafe void DeleteImplicitFormulaFitFunction(CurveFitModel.CImplicitFormulaFitFunction* p0)
        {
        }

        public static unsafe void DeleteNamedFormula(SampleModel.CNamedFormula* p0)
        {
        }

        public static unsafe void DeleteNoteSection(SampleModel.CNoteSection* p0)
        {
        }

        public static unsafe void DeletePlateSection(SampleModel.CPlateSection* p0)
        {
        }

        public static unsafe void DeletePlot(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void DeleteSample(SampleModel.CSample* p0)
        {
        }

        public static unsafe void DeleteSubsectionFormula(SampleModel.CSubsection* p0, string p1)
        {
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
            return null;
        }

        public static unsafe void* FindLowerBound(std.MapStorage* p0, std.DataHandle* p1)
        {
            return null;
        }

        public static unsafe SampleModel.CNamedFormula* FindSubsectionFormula(SampleModel.CSubsection* p0, string p1)
        {
            return null;
        }

        public static unsafe string FormatNumber(SampleModel.NumberFormat* p0, double p1)
        {
            return string.Empty;
        }

        public static unsafe SampleModel.CDocument* GetActiveDocument(SampleModel.CDocumentManager* p0)
        {
            return null;
        }

        public static unsafe bool GetBoolPropertyValue(SampleModel.CPropertyMap* p0, std.DataHandle* p1, bool* p2)
        {
            return false;
        }

        public static unsafe SampleModel.CWellData* GetCuvetteDataAt(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return null;
        }

        public static unsafe SampleModel.CNumericalWellData* GetCuvetteNumericalDataCopy(SampleModel.CWellData* p0)
        {
            return null;
        }

        public static unsafe uint GetCuvetteSetCellUnsigned(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe double GetCuvetteSetCellValue(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe float GetCuvetteSetFloat(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return 0;
        }

        public static unsafe void GetCuvetteSetPairValue(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe uint GetCuvetteSetSize(SampleModel.CCuvetteSetSection* p0)
        {
            return 0;
        }

        public static unsafe uint GetCuvetteSetUnsigned(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return 0;
        }

        public static unsafe std.DoubleVector* GetCuvetteSetWavelengthCombinations(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            return null;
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
            return 0;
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
            return null;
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
            return null;
        }

        public static unsafe SampleModel.ParameterSettings.FormulaRole GetGraphFormulaRole(SampleModel.CGraphSection* p0, uint p1)
        {
            return 0;
        }

        public static unsafe string GetGraphParameterFormula(SampleModel.CGraphSection* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe string GetGraphParameterName(SampleModel.CGraphSection* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe uint GetGraphPlotCount(SampleModel.CGraphSection* p0)
        {
            return 0;
        }

        public static unsafe double GetGraphScale(SampleModel.CGraphSection* p0)
        {
            return 0;
        }

        public static unsafe std.ParameterDataVector* GetGraphValueRange(SampleModel.CGraphSection* p0)
        {
            return null;
        }

        public static unsafe string GetGroupCellContents(SampleModel.CGroupSection* p0, string p1, uint p2)
        {
            return string.Empty;
        }

        public static unsafe void GetGroupBlankAverage(SampleModel.CGroupSectionFromSamples* p0, uint p1, uint p2, SampleModel.Measurement* p3)
        {
        }

        public static unsafe SampleModel.CSample* GetGroupSample(SampleModel.CGroupSectionFromSamples* p0)
        {
            return null;
        }

        public static unsafe double GetGroupSampleAverage(SampleModel.CGroupSectionFromSamples* p0, uint p1, uint p2)
        {
            return 0;
        }

        public static unsafe int GetGroupSampleCount(SampleModel.CGroupSectionFromSamples* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.CSampleDescriptor* GetGroupSampleDescriptor(SampleModel.CGroupSectionFromSamples* p0, uint p1)
        {
            return null;
        }

        public static unsafe uint GetGroupSampleIndex(SampleModel.CGroupSectionFromSamples* p0)
        {
            return 0;
        }

        public static unsafe uint GetGroupSampleTotal(SampleModel.CGroupSectionFromSamples* p0)
        {
            return 0;
        }

        public static unsafe uint GetGroupSize(SampleModel.CGroupSection* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.NumberFormat* GetNamedFormulaFormat(SampleModel.CNamedFormula* p0)
        {
            return null;
        }

        public static unsafe string GetNamedFormulaText(SampleModel.CNamedFormula* p0)
        {
            return string.Empty;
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
            return 0;
        }

        public static unsafe uint GetNumericalWellCount(SampleModel.CNumericalWellData* p0)
        {
            return 0;
        }

        public static unsafe ushort GetNumericalWellRows(SampleModel.CNumericalWellData* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.CNumericalWellData* GetPlateNumericalDataCopy(SampleModel.CWellData* p0)
        {
            return null;
        }

        public static unsafe float GetPlateSectionAverage(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.CWellData* GetPlateSectionCell(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return null;
        }

        public static unsafe uint GetPlateSectionCellCount(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe double GetPlateSectionCellValue(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe ushort GetPlateSectionColumns(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe int GetPlateSectionCount(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe std.DoubleVector* GetPlateSectionExternalMeasurements(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return null;
        }

        public static unsafe std.StringVector* GetPlateSectionHandler(SampleModel.CPlateSection* p0)
        {
            return null;
        }

        public static unsafe uint GetPlateSectionIndex(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe double GetPlateSectionOffset(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe ushort GetPlateSectionRows(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe double GetPlateSectionScale(SampleModel.CPlateSection* p0)
        {
            return 0;
        }

        public static unsafe std.DoubleVector* GetPlateSectionWavelengthCombinations(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
            return null;
        }

        public static unsafe void GetPlotBounds(SampleModel.CPlot* p0, double* p1, double* p2, double* p3, double* p4)
        {
        }

        public static unsafe std.WeightedPointsVectorBase* GetPlotDataVector(SampleModel.CPlot* p0)
        {
            return null;
        }

        public static unsafe SampleModel.FitSettings* GetPlotFitSettings(SampleModel.CPlot* p0)
        {
            return null;
        }

        public static unsafe std.DoubleVector* GetPlotFitValues(SampleModel.CPlot* p0)
        {
            return null;
        }

        public static unsafe string GetPlotFormulaFunctionName(SampleModel.CPlot* p0)
        {
            return string.Empty;
        }

        public static unsafe SampleModel.ParameterSettings.FormulaRole GetPlotFormulaRole(SampleModel.CPlot* p0, uint p1)
        {
            return 0;
        }

        public static unsafe uint GetPlotItemCount(SampleModel.CPlot* p0)
        {
            return 0;
        }

        public static unsafe string GetPlotParameterFormula(SampleModel.CPlot* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe string GetPlotParameterName(SampleModel.CPlot* p0, uint p1)
        {
            return string.Empty;
        }

        public static unsafe void GetPlotRange(SampleModel.CPlot* p0, double* p1, double* p2, double* p3)
        {
        }

        public static unsafe double GetPlotScale(SampleModel.CPlot* p0)
        {
            return 0;
        }

        public static unsafe double GetPlotScaleAt(SampleModel.CPlot* p0, double p1)
        {
            return 0;
        }

        public static unsafe double GetPlotValueAt(SampleModel.CPlot* p0, double p1)
        {
            return 0;
        }

        public static unsafe std.ParameterDataVector* GetPlotValueRange(SampleModel.CPlot* p0)
        {
            return null;
        }

        public static unsafe SampleModel.WellLocation* GetSampleContainerBlankAt(SampleModel.CSampleContainerSection* p0, uint p1)
        {
            return null;
        }

        public static unsafe void GetSampleContainerBlankAverage(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, SampleModel.Measurement* p3)
        {
        }

        public static unsafe uint GetSampleContainerBlankCount(SampleModel.CSampleContainerSection* p0)
        {
            return 0;
        }

        public static unsafe ushort GetSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            return 0;
        }

        public static unsafe double GetSampleContainerCurrentTime(SampleModel.CSampleContainerSection* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.Measurement* GetSampleContainerMeasurement(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3, ushort p4)
        {
            return null;
        }

        public static unsafe string GetSampleContainerReadByUserName(SampleModel.CSampleContainerSection* p0)
        {
            return string.Empty;
        }

        public static unsafe string GetSampleContainerReadStartTime(SampleModel.CSampleContainerSection* p0)
        {
            return string.Empty;
        }

        public static unsafe double GetSampleContainerScale(SampleModel.CSampleContainerSection* p0)
        {
            return 0;
        }

        public static unsafe double GetSampleContainerTemperatureSetPoint(SampleModel.CSampleContainerSection* p0)
        {
            return 0;
        }

        public static unsafe SampleModel.CTimePoint* GetSampleContainerTime(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            return null;
        }

        public static unsafe SampleModel.CTimePoint* GetSampleContainerTimeAt(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3)
        {
            return null;
        }

        public static unsafe double GetSampleValue(SampleModel.CSample* p0, uint p1)
        {
            return 0;
        }

        public static unsafe uint GetStringVectorCount(std.StringVector* p0)
        {
            return 0;
        }

        public static unsafe string GetStringVectorItem(std.StringVector* p0, uint p1)
        {
            return string.Empty;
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
            return 0;
        }

        public static unsafe bool GetUnitsPropertyValue(SampleModel.CPropertyMap* p0, std.DataHandle* p1, std.DataHandle* p2)
        {
            return false;
        }

        public static unsafe bool HasCuvetteSetAt(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return false;
        }

        public static unsafe bool HasCuvetteSetIndex(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return false;
        }

        public static unsafe bool HasCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return false;
        }

        public static unsafe bool HasCuvetteSetPair(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
            return false;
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
        }

        public static unsafe void InitializeCuvetteDataWithInterval(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, double p4)
        {
        }

        public static unsafe void InitializeCuvetteReference(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3)
        {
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
            return false;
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
            return false;
        }

        public static unsafe bool IsGroupSamplesEmpty(SampleModel.CGroupSectionFromSamples* p0)
        {
            return false;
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
            return false;
        }

        public static unsafe bool IsPlotItemVisible(SampleModel.CPlot* p0, uint p1)
        {
            return false;
        }

        public static unsafe bool IsPlotLocked(SampleModel.CPlot* p0)
        {
            return false;
        }

        public static unsafe bool IsPlotSelected(SampleModel.CPlot* p0)
        {
            return false;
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
            return false;
        }

        public static unsafe bool IsSampleContainerFlagSet(SampleModel.CSampleContainerSection* p0)
        {
            return false;
        }

        public static unsafe bool IsSampleContainerHidden(SampleModel.CSampleContainerSection* p0)
        {
            return false;
        }

        public static unsafe bool IsSampleContainerLocked(SampleModel.CSampleContainerSection* p0)
        {
            return false;
        }

        public static unsafe bool IsSampleContainerSelected(SampleModel.CSampleContainerSection* p0)
        {
            return false;
        }

        public static unsafe bool IsSampleContainerVisible(SampleModel.CSampleContainerSection* p0)
        {
            return false;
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
            return null;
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
        }

        public static unsafe void RefreshPlot(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void RefreshSampleContainer(SampleModel.CSampleContainerSection* p0)
        {
        }

        public static unsafe void RemoveCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
        }

        public static unsafe void RemovePlateSectionRow(SampleModel.CPlateSection* p0, ushort p1)
        {
        }

        public static unsafe void RenameGroupColumn(SampleModel.CGroupSection* p0, string p1, string p2)
        {
        }

        public static unsafe void ResetCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
        }

        public static unsafe void ResetCuvetteSetItems(SampleModel.CCuvetteSetSection* p0)
        {
        }

        public static unsafe void ResetGraphPlots(SampleModel.CGraphSection* p0)
        {
        }

        public static unsafe void ResetGroupSamples(SampleModel.CGroupSectionFromSamples* p0)
        {
        }

        public static unsafe void ResetOptional(boost.optional_detail.OptionalValue* p0)
        {
        }

        public static unsafe void ResetPlateSection(SampleModel.CPlateSection* p0)
        {
        }

        public static unsafe void ResetPlateSectionCell(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void ResetPlot(SampleModel.CPlot* p0)
        {
        }

        public static unsafe void ResetSampleContainer(SampleModel.CSampleContainerSection* p0)
        {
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
        }

        public static unsafe void SetSampleContainerMask(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, bool p3)
        {
        }

        public static unsafe bool IsSampleContainerMasked(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
            return false;
        }

        public static unsafe void SetPlateSectionExternalValues(SampleModel.CPlateSection* p0, int p1, double[] p2)
        {
        }

        /// <summary>Formula kind 0: x data, 1: y data, 2: weighting.</summary>
        public static unsafe string GetPlotDataFormula(SampleModel.CPlot* p0, int p1)
        {
            return string.Empty;
        }

        public static unsafe void SetPlotDataFormula(SampleModel.CPlot* p0, int p1, string p2)
        {
        }

        public static unsafe void SetPlotFormulaFunction(SampleModel.CPlot* p0, string p1)
        {
        }

        public static unsafe void CalculatePlotYErrors(SampleModel.CPlot* p0, bool p1)
        {
        }

        public static unsafe void GetPlotPLARelativePotency(SampleModel.CPlot* p0, SampleModel.ParameterData* p1)
        {
            *p1 = new SampleModel.ParameterData { mValue = double.NaN, mStandardError = double.NaN, mCILower = double.NaN, mCIUpper = double.NaN, mIndependence = double.NaN };
        }

        public static unsafe SampleModel.CPlot* GetGraphPlotByName(SampleModel.CGraphSection* p0, string p1)
        {
            return null;
        }

        public static unsafe void DeleteGraphPlotByName(SampleModel.CGraphSection* p0, string p1)
        {
        }

        public static unsafe bool GetGraphPLAStatistics(SampleModel.CGraphSection* p0, double* p1, double* p2, double* p3)
        {
            *p1 = double.NaN;
            *p2 = double.NaN;
            *p3 = double.NaN;
            return false;
        }

        public static unsafe void DeleteManagedDocument(SampleModel.CDocumentManager* p0, string p1)
        {
        }

        public static unsafe void AddNumericalWellAttribute(string p0)
        {
        }

        public static unsafe SampleModel.CExperimentSection* AddDocumentExperiment(SampleModel.CDocument* p0)
        {
            return null;
        }

        public static unsafe void DeleteDocumentExperiment(SampleModel.CDocument* p0, string p1)
        {
        }

        public static unsafe void MoveDocumentExperiment(SampleModel.CDocument* p0, uint p1, uint p2)
        {
        }

        public static unsafe bool HasDocumentExperiment(SampleModel.CDocument* p0, string p1)
        {
            return false;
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
            return null;
        }

        public static unsafe SampleModel.CCuvetteSetSection* InsertExperimentCuvetteSetSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return null;
        }

        public static unsafe SampleModel.CNoteSection* InsertExperimentNoteSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return null;
        }

        public static unsafe SampleModel.CGraphSection* InsertExperimentGraphSection(SampleModel.CExperimentSection* p0, uint p1)
        {
            return null;
        }

        public static unsafe SampleModel.CGraphSection* AddExperimentGraphSection(SampleModel.CExperimentSection* p0)
        {
            return null;
        }

        public static unsafe SampleModel.CGroupSectionFromSamples* InsertExperimentGroupSection(SampleModel.CExperimentSection* p0, string p1, uint p2)
        {
            return null;
        }

        public static unsafe void DeleteExperimentGroupSection(SampleModel.CExperimentSection* p0, string p1)
        {
        }

        public static unsafe void DeleteExperimentSubsection(SampleModel.CExperimentSection* p0, string p1)
        {
        }

        public static unsafe void MoveExperimentSubsection(SampleModel.CExperimentSection* p0, uint p1, uint p2)
        {
        }

        public static unsafe void GetCuvetteMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, SampleModel.Measurement* p4)
        {
            *p4 = default(SampleModel.Measurement);
        }

        public static unsafe void GetCuvetteReferenceMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, SampleModel.Measurement* p4)
        {
            *p4 = default(SampleModel.Measurement);
        }

        public static unsafe bool HasCuvetteReference(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
            return false;
        }

        public static unsafe void SetCuvetteMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, double p4, double p5, float p6)
        {
        }

        public static unsafe void SetCuvetteReferenceMeasurement(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3, double p4, double p5, float p6)
        {
        }

        public static unsafe void SetCuvetteSetCount(SampleModel.CCuvetteSetSection* p0, uint p1)
        {
        }

        public static unsafe void SetCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void SetCuvetteSetItemCount(SampleModel.CCuvetteSetSection* p0, ushort p1, uint p2)
        {
        }

        public static unsafe void SetCuvetteSetPosition(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, ushort p3)
        {
        }

        public static unsafe void SetCuvetteSetUnsigned(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, uint p3)
        {
        }

        public static unsafe void SetCuvetteSetValue(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2, double p3)
        {
        }

        public static unsafe void SetDifferentialComponentFormulas(CurveFitModel.CDifferentialFormulaFitFunction* p0, uint p1, string p2, string p3, string p4, string[] p5)
        {
        }

        public static unsafe void SetDocumentManagerFlag(SampleModel.CDocumentManager* p0, bool p1)
        {
        }

        public static unsafe void SetDocumentManagerVisible(SampleModel.CDocumentManager* p0, bool p1)
        {
        }

        public static unsafe void SetGraphConfidenceMethod(SampleModel.CGraphSection* p0, SampleModel.ConfidenceIntervalMethod p1)
        {
        }

        public static unsafe void SetGraphEnabled(SampleModel.CGraphSection* p0, bool p1)
        {
        }

        public static unsafe void SetGraphFitModel(SampleModel.CGraphSection* p0, CurveFitModel.FitModel p1)
        {
        }

        public static unsafe void SetGraphFormulaRole(SampleModel.CGraphSection* p0, uint p1, SampleModel.ParameterSettings.FormulaRole p2)
        {
        }

        public static unsafe void SetGraphIndex(SampleModel.CGraphSection* p0, uint p1)
        {
        }

        public static unsafe void SetGraphItemVisible(SampleModel.CGraphSection* p0, uint p1, bool p2)
        {
        }

        public static unsafe void SetGraphLocked(SampleModel.CGraphSection* p0, bool p1)
        {
        }

        public static unsafe void SetGraphParameterFormula(SampleModel.CGraphSection* p0, uint p1, string p2)
        {
        }

        public static unsafe void SetGraphScale(SampleModel.CGraphSection* p0, double p1)
        {
        }

        public static unsafe void SetGraphVisible(SampleModel.CGraphSection* p0, bool p1)
        {
        }

        public static unsafe void SetGroupColumnFormula(SampleModel.CGroupSection* p0, string p1, string p2)
        {
        }

        public static unsafe bool SetGroupSampleAverage(SampleModel.CGroupSectionFromSamples* p0, uint p1, uint p2, double p3)
        {
            return false;
        }

        public static unsafe void SetNamedFormulaText(SampleModel.CNamedFormula* p0, string p1)
        {
        }

        public static unsafe void SetHandleTarget(AppDomainContext* p0, string p1)
        {
        }

        public static unsafe void SetPlateSectionCellCount(SampleModel.CPlateSection* p0, ushort p1, ushort p2, uint p3)
        {
        }

        public static unsafe void SetPlateSectionCellValue(SampleModel.CPlateSection* p0, ushort p1, ushort p2, double p3)
        {
        }

        public static unsafe void SetPlateSectionCount(SampleModel.CPlateSection* p0, uint p1)
        {
        }

        public static unsafe void SetPlateSectionExternalDataTypes(SampleModel.CPlateSection* p0, string[] p1)
        {
        }

        public static unsafe bool SetPlateSectionExternalMeasurement(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, string p4, double p5)
        {
            return false;
        }

        public static unsafe void SetPlateSectionRange(SampleModel.CPlateSection* p0, double p1, double p2)
        {
        }

        public static unsafe void SetPlateSectionRegion(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, ushort p4, double p5, double p6)
        {
        }

        public static unsafe void SetPlateSectionRegionDetailed(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, ushort p4, double p5, double p6, double p7, double p8, float p9)
        {
        }

        public static unsafe void SetPlateSectionRegionWithScale(SampleModel.CPlateSection* p0, ushort p1, ushort p2, ushort p3, ushort p4, double p5, double p6, double p7)
        {
        }

        public static unsafe void SetPlateSectionScale(SampleModel.CPlateSection* p0, double p1)
        {
        }

        public static unsafe void SetPlotBounds(SampleModel.CPlot* p0, double* p1, double* p2, double* p3, double* p4)
        {
        }

        public static unsafe void SetPlotEnabled(SampleModel.CPlot* p0, bool p1)
        {
        }

        public static unsafe void SetPlotFitModel(SampleModel.CPlot* p0, CurveFitModel.FitModel p1)
        {
        }

        public static unsafe void SetPlotFormulaColumn(SampleModel.CPlot* p0, SampleModel.CFormulaColumn* p1)
        {
        }

        public static unsafe void SetPlotFormulaFunctionName(SampleModel.CPlot* p0, string p1)
        {
        }

        public static unsafe void SetPlotFormulaRole(SampleModel.CPlot* p0, uint p1, SampleModel.ParameterSettings.FormulaRole p2)
        {
        }

        public static unsafe void SetPlotGroupColumn(SampleModel.CPlot* p0, SampleModel.CGroupSection* p1, SampleModel.CFormulaColumn* p2)
        {
        }

        public static unsafe void SetPlotGroupFormula(SampleModel.CPlot* p0, SampleModel.CGroupSection* p1, SampleModel.CFormulaColumn* p2)
        {
        }

        public static unsafe void SetPlotItemVisible(SampleModel.CPlot* p0, uint p1, bool p2)
        {
        }

        public static unsafe void SetPlotParameterFormula(SampleModel.CPlot* p0, uint p1, string p2)
        {
        }

        public static unsafe void SetPlotVisible(SampleModel.CPlot* p0, bool p1)
        {
        }

        public static unsafe void SetSampleContainerBlank(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void SetSampleContainerBlankRange(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3, ushort p4)
        {
        }

        public static unsafe void SetSampleContainerBlock(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3, ushort p4)
        {
        }

        public static unsafe void SetSampleContainerCell(SampleModel.CSampleContainerSection* p0, ushort p1, ushort p2, ushort p3)
        {
        }

        public static unsafe void SetSampleContainerCount(SampleModel.CSampleContainerSection* p0, int p1)
        {
        }

        public static unsafe void SetSampleContainerEnabled(SampleModel.CSampleContainerSection* p0, bool p1)
        {
        }

        public static unsafe void SetSampleContainerFlag(SampleModel.CSampleContainerSection* p0, bool p1)
        {
        }

        public static unsafe void SetSampleContainerHidden(SampleModel.CSampleContainerSection* p0, bool p1)
        {
        }

        public static unsafe void SetSampleContainerLocked(SampleModel.CSampleContainerSection* p0, bool p1)
        {
        }

        public static unsafe bool GetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, double* p2)
        {
            return false;
        }

        public static unsafe void SetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, bool p2)
        {
        }

        public static unsafe void SetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, double p2)
        {
        }

        public static unsafe void SetSampleContainerProperty(SampleModel.CSampleContainerSection* p0, string p1, string p2)
        {
        }

        public static unsafe void SetSampleContainerReadByUserName(SampleModel.CSampleContainerSection* p0, string p1)
        {
        }

        public static unsafe void SetSampleContainerReadStartTime(SampleModel.CSampleContainerSection* p0, string p1)
        {
        }

        public static unsafe void SetSampleContainerScale(SampleModel.CSampleContainerSection* p0, double p1)
        {
        }

        public static unsafe void SetSampleContainerSelected(SampleModel.CSampleContainerSection* p0, bool p1)
        {
        }

        public static unsafe void SetSampleContainerTemperatureSetPoint(SampleModel.CSampleContainerSection* p0, double p1)
        {
        }

        public static unsafe void SetSampleContainerVisible(SampleModel.CSampleContainerSection* p0, bool p1)
        {
        }

        public static unsafe void SetSampleDescriptorName(SampleModel.CSampleDescriptor* p0, string p1)
        {
        }

        public static unsafe void SetSampleDescriptorUnits(SampleModel.CSampleDescriptor* p0, string p1)
        {
        }

        public static unsafe void SetSampleValue(SampleModel.CSample* p0, uint p1, double p2)
        {
        }

        public static unsafe void SetTimePointValue(SampleModel.CTimePoint* p0, double p1)
        {
        }

        public static unsafe void SwapCuvetteSetItems(SampleModel.CCuvetteSetSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void SwapPlateSectionCells(SampleModel.CPlateSection* p0, ushort p1, ushort p2)
        {
        }

        public static unsafe void ThrowNativeError()
        {
            throw new OutOfMemoryException();
        }

        public static unsafe void ToggleCuvetteSetItem(SampleModel.CCuvetteSetSection* p0, ushort p1)
        {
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
            return false;
        }

        #endregion
    }
}
