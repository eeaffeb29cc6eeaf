using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DocumentModelInterface;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// The settings a reader needs for a read. Reader settings classes implement it, mostly through
    /// ReaderSettingsBaseAbstract.
    /// </summary>
    public interface ReaderSettingsBase : ICloneable
    {
        ReadType ReadType { get; set; }
        SettingsType SettingsType { get; }
        int WellScanDensity { get; }
        string WellScanPattern { get; }
        int PointsPerWell { get; }
        int NumberOfSpectralSamples { get; }
        int NumberOfTimeSamples { get; }
        double TimeIntervalInSeconds { get; }
        double RunTimeInSeconds { get; }
        int PlateNumberOfRows { get; }
        int PlateNumberOfColumns { get; }
        bool IsPathCheckUsed { get; }
        bool IsPreReadUsed { get; }
        bool IsFluorescencePolarization { get; }
        RowColumnBase FirstWell { get; }
        void GetPositionInformationForWellScanPoint(int pointIndex, out int xPosition, out int yPosition);
        IList<RowColumnBase> GetWellsToRead();
        void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps);
        Collection<double> GetWavelengths();
        ParameterSuite GetSettingsParameters();
        string[] GetMeasurementLabels();
        double[] GetMaximumDataDisplayValueList();
        double GetSpectrumStartWavelength();
        double GetSpectrumEndWavelength();
        double GetSpectrumStepWavelength();
        bool IsReadFromBottom();
        ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone);
        bool IsExistingReaderSettingsValuesCompatible(ReaderSettingsBase settingsBaseToCompare);
        void ConfigureCuvetteForRead(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, int readingCuvetteIndex);
        void ConfigureCuvettesForReadRef(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<int> cuvettesToRead);
        void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess);
        void SetNumberOfWellsInPlate(int plateSize);
        ReaderDictionary GetReaderDictionary();
        byte[] GetSerializedSettings(bool removeRuntimeInfo);
        void SetSerializedSettings(byte[] serializedSettings);
        void SetReadMode(ReadMode readMode);
        bool IsInterruptOrAppendSupported();
    }

    /// <summary>
    /// Creates reader settings of one type; FullTypeName names that type.
    /// </summary>
    public interface IReaderSettingsFactory
    {
        string FullTypeName { get; }
        ReaderSettingsBase Build();
    }

    /// <summary>
    /// An editor (window) that edits reader settings.
    /// </summary>
    public interface ISettingsEditor
    {
        ReaderSettingsBase GetEditedSettings();
    }

    /// <summary>
    /// Settings header lines for the XML and text exports.
    /// </summary>
    public interface IReaderExportHeaders
    {
        XElement GetSettingsHeaderForXmlExport();
        string GetTabDelimitedSettingsHeaderForTextExport();
    }

    /// <summary>
    /// Settings that offer measurements, zoom well controls and data operations.
    /// ReaderSettingsDerivedExtensions supplies the defaults for settings without it.
    /// </summary>
    public interface IReaderSettingBaseVersion2
    {
        bool IsPlateUsedForRead();
        bool IsMeasurementListAvailable();
        bool IsSaveBeforeDataOperationRequired();
        bool IsOfflineReadCapable();
        IZoomWellControl GetZoomWellControl(IPlateInfo info);
        bool IsZoomWellControlAvailable();
        IReaderDataOperations GetReaderDataOperationsInterface();
        IExternalOperations GetPlateDataOperations();
        string MeasurementChoiceLabelName();
        IEnumerable<IReaderAccessorProperties> Measurements();
    }

    /// <summary>
    /// Settings that keep external data (images, cell data) with the plate.
    /// </summary>
    public interface IReaderSettingBaseVersion3
    {
        bool HasExternalData();
        bool IsBigExternalDataUsed();
        string DefaultExternalDataId();
        string GetParametersForExternalOperation(string operationId);
        void SetParametersForExternalOperation(string operationId, string operationParameters);
        bool ShowOptimizationDialog { get; set; }
    }
}
