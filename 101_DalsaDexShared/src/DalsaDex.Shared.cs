/*
 * Declares the shared enums, sort-order tokens and the repository and image-processing contracts
 * that other code implements; no behaviour is implemented here. Storage access is layered through
 * return types: IIndexRepository hands out IExperimentRepository instances, whose AddAnalysis and
 * GetAnalysis return IAnalysisRepository, which in turn exposes ICellDataRepository and
 * IImageStorage. Image work is split between two contracts. IImagePyramid feeds
 * IPyramidSourceImage inputs into an IImagePyramidStorage and yields SourceImageFull records,
 * while IImageProcessor works on raw byte buffers and histograms. Several contracts extend
 * IDisposable, so whoever obtains one of those objects is responsible for releasing it.
 */
namespace DalsaDex.Shared
{
    /// <summary>
    /// Each member has an explicit integer value, so a cast to int always gives the same number:
    /// Failed is always 2 and Cancelled is always 4. Renumbering or reordering members would change
    /// how integers already stored or sent are read back. IExperimentMonitoringRepository's status
    /// update methods take this type.
    /// </summary>
    public enum MonitoringIntStatus : int
    {
        Running = 0,
        Completed = 1,
        Failed = 2,
        Unavailable = 3,
        Cancelled = 4
    }

    /// <summary>
    /// These are const fields, so their values are copied into calling assemblies at compile time;
    /// changing a value requires rebuilding every dependent project. The default string equality is
    /// ordinal and case-sensitive, so "DESC" does not equal Desc.
    /// </summary>
    public static class SortOrder
    {
        public const string Desc = "desc";
        public const string Asc = "asc";
    }

}
namespace DalsaDex.Shared.Helpers
{
    /// <summary>
    /// Explicit values 0 to 2 fix the integer behind each address kind, so stored or transmitted
    /// numbers keep their meaning only while these values stay unchanged.
    /// </summary>
    public enum AddressType
    {
        Device = 0,
        AnalysisService = 1,
        StorageService = 2
    }
}
namespace DalsaDex.Shared.Interfaces.Analysis
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Analysis;

    /// <summary>
    /// A service can be looked up either by id or by address, but RemoveService only accepts the
    /// id. SaveService returns nothing, so a caller wanting the stored form reads it back through
    /// GetService.
    /// </summary>
    public interface IAnalysisServiceRepository
    {
        ICollection<AnalysisServiceRep> GetServices();
        AnalysisServiceRep GetService(string id);
        AnalysisServiceRep GetServiceByAdress(string address);
        void SaveService(AnalysisServiceRep model);
        void RemoveService(string id);
    }
}
namespace DalsaDex.Shared.Interfaces.Analysis
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Analysis;

    public interface IAnalysisTemplateRepository
    {
        IEnumerable<AnalysisTemplateRep> GetTemplates();
        AnalysisTemplateRep GetTemplate(string id);
        /// <summary>
        /// Unlike SaveService and SaveDevice, this returns an AnalysisTemplateRep, so callers can
        /// take the saved form from the result rather than relying on the argument they passed.
        /// </summary>
        AnalysisTemplateRep SaveTemplate(AnalysisTemplateRep template);
        void DeleteTemplate(string id);
    }
}
namespace DalsaDex.Shared.Interfaces.Analysis
{
    using System.Collections.Generic;
    using Models.Analysis;

    public interface ISummaryDataRepository
    {
        /// <summary>
        /// Algorithms are looked up by analysis name, not by an id.
        /// </summary>
        IList<AlgorithmFunction> LoadAlgorithm(string analysisName);
    }
}
namespace DalsaDex.Shared.Interfaces.Analysis
{
    using System.Collections.Generic;
    using Models.Analysis;

    public interface ISummaryProcessing
    {
        /// <summary>
        /// The first argument is a list of SummaryMeasurement even though it is named algorithm.
        /// The result has the same element type as the parameters argument.
        /// </summary>
        IList<AlgorithmParameter> ProcessAlgorithm(IList<SummaryMeasurement> algorithm, IList<AlgorithmParameter> parameters);
    }
}
namespace DalsaDex.Shared.Interfaces.Device
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Device;

    /// <summary>
    /// Same shape as IAnalysisServiceRepository but without a lookup by address; every lookup and
    /// removal goes through the string id.
    /// </summary>
    public interface IDeviceRepository
    {
        ICollection<StoredDeviceModel> GetDevices();
        StoredDeviceModel GetDevice(string id);
        void SaveDevice(StoredDeviceModel model);
        void RemoveDevice(string id);
    }
}
namespace DalsaDex.Shared.Interfaces.Experiment
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using DalsaDex.Shared.Models.Analysis;
    using DalsaDex.Shared.Models.Experiment;

    /// <summary>
    /// Returned by IExperimentRepository.AddAnalysis and GetAnalysis, and IDisposable, so the
    /// holder must dispose it. It also hands out ICellDataRepository and IImageStorage, and the
    /// IImageStorage is itself IDisposable.
    /// </summary>
    public interface IAnalysisRepository : IDisposable
    {
        AnalysisExtended GetAnalysis();
        void UpdateAnalysis(AnalysisExtended analysis);

        /// <summary>
        /// The avatar is a raw byte array; the signature does not fix an image format.
        /// </summary>
        void UpdateAvatar(byte[] image);
        byte[] GetAvatar();

        /// <summary>
        /// Add and Update take the whole DataType, while deletion takes only its Guid.
        /// </summary>
        void AddDataType(DataType type);
        void UpdateDataType(DataType type);
        IEnumerable<DataType> GetDataTypes();
        void DeleteDataType(Guid id);

        void AddSummaryData(AnalysisSummaryData data);
        /// <summary>
        /// Overload for batches; it takes an IEnumerable, so a lazily built sequence is enumerated
        /// by the implementation rather than by the caller.
        /// </summary>
        void AddSummaryData(IEnumerable<AnalysisSummaryData> data);
        void AddAggregateData(AnalysisAggregateData data);
        void AddInputData(AnalysisInputData data);

        void RemoveSegmentation();
        /// <summary>
        /// The predicate is an expression tree, not a delegate, so a lambda with a statement body
        /// cannot be passed. Here it defaults to null, whereas GetSummaryData's predicate has no
        /// default and must be supplied.
        /// </summary>
        void RemoveSummaryData(Expression<Func<AnalysisSummaryData, bool>> searchPredicate = null);
        void RemoveAggregateData();
        void RemoveInputData();
        IEnumerable<AnalysisAggregateData> GetAggregateData();
        IEnumerable<AnalysisInputData> GetInputData();
        ICellDataRepository GetCellStorage();
        IEnumerable<AnalysisSummaryData> GetSummaryData(Expression<Func<AnalysisSummaryData, bool>> searchPredicate);

        void AddAnalyzedWell(Well well);
        void DeleteAnalyzedWell(Guid id);
        IEnumerable<Well> GetAnalyzedWells();

        /// <summary>
        /// Zones are added in batches and deleted all together. Wells, by contrast, are added one
        /// at a time and deleted by Guid.
        /// </summary>
        void AddAnalyzedZones(IEnumerable<ZoneExp> zones);
        void DeleteAnalyzedZones();
        IEnumerable<ZoneExp> GetAnalyzedZones();

        void SetTemplate(AnalysisTemplateRep analysisTemplate);
        /// <summary>
        /// Neither method takes an id, so each repository instance addresses at most one template
        /// through this pair.
        /// </summary>
        AnalysisTemplateRep GetTemplate();

        void AddChannel(ImageChannelExp channel);
        IEnumerable<ImageChannelExp> GetChannels();

        IImageStorage GetImageStorage();
    }
    /// <summary>
    /// Both properties are get-only on the interface, so code holding an ICachedObject can read
    /// Object and Key but cannot replace them through this type.
    /// </summary>
    public interface ICachedObject<TValue>
    {
        TValue Object { get; }

        string Key { get; }
    }
}
namespace DalsaDex.Shared.Interfaces.Experiment
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Models.Experiment;

    public interface ICellDataRepository
    {
        /// <summary>
        /// Cell data is removed by integer data-type indexes, not by the Guid ids that
        /// DeleteDataType uses elsewhere.
        /// </summary>
        void RemoveCellData(List<int> dataTypeIndexes);
        void RemoveChannelsData();

        long AddCellData(IEnumerable<AnalysisCellData> data);
        /// <summary>
        /// With no arguments this means start 0 and count byte.MaxValue, that is CommitCellData(0,
        /// 255).
        /// </summary>
        void CommitCellData(int start = 0, int count = byte.MaxValue);
        /// <summary>
        /// All results come back through out parameters, so every caller must supply three
        /// variables. The min-max dictionary is keyed by byte, so it can hold at most 256 entries.
        /// Every filter, sort and selection argument defaults to null, and start and count default
        /// to 0.
        /// </summary>
        void GetCellData(out int numberZoneNoStartCount, out IEnumerable<AnalysisCellDataZone> cellsOut,
                         out Dictionary<byte, AnalysisCellMinMax> cellsMinMax,
                         Func<int, ReturnDataType, float> getWellDataValue = null,
                         ReturnDataType[] returnDataTypes = null, CellDataSortSimple[] orderDataTypes = null,
                         DataTypeFilterGroup[] filters = null, List<DataTypeFilter[]> selection = null,
                         int[] zones = null, int[] cellIds = null,
                         int start = 0, int count = 0);

        /// <summary>
        /// Takes the same filter, sort, zone, cell and paging arguments as GetCellData. It returns
        /// grouped cells and the number of zones, but no min-max dictionary.
        /// </summary>
        void GetCellDataGroupped(out int numberZoneNoStartCount, out IEnumerable<AnalysisCellDataGroupped> grouppedCellsOut,
                                 Func<int, ReturnDataType, float> getWellDataValue = null,
                                 ReturnDataType[] returnDataTypes = null, CellDataSortSimple[] orderDataTypes = null,
                                 DataTypeFilterGroup[] filters = null, List<DataTypeFilter[]> selection = null,
                                 int[] zones = null, int[] cellIds = null,
                                 int start = 0, int count = 0);
    }
}
namespace DalsaDex.Shared.Interfaces.Experiment
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using DalsaDex.Shared.Models.Experiment;

    /// <summary>
    /// Records are addressed two ways: some members take a key (the same parameter
    /// GetMonitoringRecordByActorName looks up), others an experiment id.
    /// UpdateMonitoringRecord(string, string) takes both. IDisposable, so the holder must release
    /// it.
    /// </summary>
    public interface IExperimentMonitoringRepository : IDisposable
    {
        void AddMonitoringRecord(string key, MonitoringRecord record);
        void UpdateMonitoringRecord(string key, MonitoringRecord record);
        void UpdateMonitoringRecord(string key, string experimentId);
        void UpdateMonitoringStatus(string key, MonitoringIntStatus experimentStatus);
        void UpdateAnalysingStatus(string experimentId, MonitoringIntStatus analysingStatus);
        void UpdateImageProcessingStatus(string experimentId, MonitoringIntStatus imageProcessingStatus);
        void UpdateAcquisitionStatus(string key, MonitoringIntStatus acquisitionStatus);
        /// <summary>
        /// Each progress update passes the current count together with the total, so a changed
        /// total travels with the count it belongs to.
        /// </summary>
        void UpdateMonitoringProcessedFiles(string experimentId, int processedFilesCount, int totalFileCount);
        void UpdateMonitoringAcquiredFilesCount(string experimentId, int acquiredFilesCount, int totalFileCount);
        void UpdateMonitoringAnalisedFilesCount(string experimentId, int analisedFilesCount, int totalFileCount);
        void UpdateMonitoringDateFinish(string experimentId, DateTime finish);
        MonitoringRecord GetMonitoringRecordByActorName(string key);
        MonitoringRecord GetMonitoringRecordByExperimentId(string experimentId);
        /// <summary>
        /// The predicate is an expression tree, so it must be a single-expression lambda; a
        /// statement body will not compile.
        /// </summary>
        IEnumerable<MonitoringRecord> GetMonitoringRecords(Expression<Func<MonitoringRecord, bool>> searchPredicate);
        void ReorganizeMonitoringData();
        /// <summary>
        /// Records are removed by a collection of job ids, while UpdateMonitoringIsDeleted only
        /// sets a flag for one experiment id. These are two separate paths.
        /// </summary>
        void DeleteMonitoringRecords(IEnumerable<string> jobIdsToDelete);
        void UpdateMonitoringIsDeleted(string experimentId, bool isDeleted);
        void SaveCashedRecordsToDatabase();
        void UpdateAnalysisServiceId(string experimentId, string analysisServiceId);
    }
}
namespace DalsaDex.Shared.Interfaces.Experiment
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using DalsaDex.Shared.Models.Analysis;
    using DalsaDex.Shared.Models.Experiment;
    using DalsaDex.Shared.Models.ExperimentTemplate;
    using DalsaDex.Shared.Models.Image;
    using DalsaDex.Shared.Models.Labware;

    /// <summary>
    /// Obtained from IIndexRepository.AddExperiment or GetExperiment. AddAnalysis and GetAnalysis
    /// return disposable IAnalysisRepository objects, whereas GetAnalyses returns plain
    /// AnalysisBase values.
    /// </summary>
    public interface IExperimentRepository : IDisposable
    {
        ExperimentBase GetExperiment();
        void UpdateExperiment(ExperimentBase experiment);

        byte[] GetAvatar();
        void UpdateAvatar(byte[] image);

        LabwareModelExp GetLabware();
        LabwareType GetLabwareType();
        /// <summary>
        /// The labware type and model are written together in one call, although they are read
        /// separately.
        /// </summary>
        void UpdateLabware(LabwareType type, LabwareModelExp labware);
        void DeleteLabware();

        AcquisitionExp GetAcquisition();
        IEnumerable<ImageChannelExp> GetChannels();
        /// <summary>
        /// The input type is AcquisitionRep while GetAcquisition returns AcquisitionExp, so what is
        /// read back is not the same type that was written.
        /// </summary>
        void UpdateAcquisition(AcquisitionRep acquisition);
        void DeleteAcquisition();

        /// <summary>
        /// Channel images are addressed by a pair of channel and image number.
        /// GetAcquisitionChannelImages returns every stored channel for one image number.
        /// </summary>
        void AddAcquisitionChannelImage(int channel, int imageNumber, byte[] image);
        ICollection<ImageData> GetAcquisitionChannelImages(int imageNumber);
        void DeleteAcquisitionChannelImage(int channel, int imageNumber);

        IAnalysisRepository AddAnalysis(AnalysisBase analysis);
        ICollection<AnalysisBase> GetAnalyses(Expression<Func<AnalysisIndex, bool>> searchPredicate);
        IAnalysisRepository GetAnalysis(string id);
        void DeleteAnalysis(string analysisId);

        void AddWells(IEnumerable<Well> wells);
        void DeleteWell(Guid id);
        IEnumerable<Well> GetWells();

        void AddZones(IEnumerable<ZoneExp> zones);
        void DeleteZones();
        IEnumerable<ZoneExp> GetZones();

        /// <summary>
        /// Here AddDataType returns a Guid, unlike IAnalysisRepository.AddDataType, which returns
        /// void.
        /// </summary>
        Guid AddDataType(DataType type);
        void UpdateDataType(DataType type);
        IEnumerable<DataType> GetDataTypes();

        void AddAnnotation(AnnotationData annotation);
        void DeleteAnnotation(Guid id);
        /// <summary>
        /// The predicate here filters DataType, while GetAnnotations filters AnalysisSummaryData.
        /// withData defaults to false.
        /// </summary>
        void DeleteAnnotations(Expression<Func<DataType, bool>> searchPredictor, bool withData = false);
        IEnumerable<AnnotationData> GetAnnotations(Expression<Func<AnalysisSummaryData, bool>> searchPredicate);
        void AddAnnotations(IEnumerable<AnnotationData> annotations);
        void DeleteAllAnnotations();

        /// <summary>
        /// Shared users are always added, updated and deleted as collections, never singly.
        /// </summary>
        void AddSharedUsers(ICollection<SharedUser> users);
        void UpdateSharedUsers(ICollection<SharedUser> users);
        void DeleteSharedUsers(ICollection<SharedUser> users);
        ICollection<SharedUser> GetSharedUsers();

        IImageStorage GetImageStorage();
    }
}
namespace DalsaDex.Shared.Interfaces.Experiment
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using DalsaDex.Shared.Models.Image;
    using DalsaDex.Shared.Models.Experiment;

    public interface IImageStorage : IDisposable
    {
        void AddImage(SourceImageFull image);
        /// <summary>
        /// Takes the images together with histograms keyed by string in one call.
        /// </summary>
        void CommitImages(IEnumerable<SourceImageBase> images, IDictionary<string, ZoneChannelHistogram> histograms);
        void DeleteImage(SourceImageBase image);
        IEnumerable<SourceImageBase> GetImages();
        /// <summary>
        /// zoneIndex is nullable, so callers may pass null. The region is given as coordinates,
        /// size and an integer level.
        /// </summary>
        IEnumerable<SourceImageBase> GetImages(int? zoneIndex, int coordX, int coordY, int sizeX, int sizeY, int level);
        byte[] GetImage(SourceImageBase image);

        void UpdateHistogramMinMax(IEnumerable<HistogramMinMax> histogramMinMax);
        IEnumerable<HistogramMinMaxExtended> GetHistogramMinMax(Expression<Func<HistogramMinMaxExtended, bool>> searchPredictor);
        IEnumerable<HistogramValue> GetHistogramValues(Expression<Func<HistogramValue, bool>> searchPredictor);

        void DeleteAllImages();
        bool HasImages();
    }
}
namespace DalsaDex.Shared.Interfaces.Experiment
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using DalsaDex.Common.Messages.Context;
    using DalsaDex.Shared.Models.Experiment;
    using DalsaDex.Shared.Models.Storage;

    /// <summary>
    /// The entry point for stored experiments. Experiments and analyses are queried with
    /// expression-tree predicates, and the IExperimentRepository it returns is IDisposable and must
    /// be released by the caller.
    /// </summary>
    public interface IIndexRepository : IDisposable
    {
        IEnumerable<ExperimentStorage> GetExperiments(Expression<Func<ExperimentIndex, bool>> searchPredicate);
        /// <summary>
        /// subPath is optional and defaults to null.
        /// </summary>
        IExperimentRepository AddExperiment(ExperimentBase experiment, string subPath = null);
        /// <summary>
        /// readOnly and noDB both default to false, so a plain call GetExperiment(id, userId) asks
        /// for the fully writable form.
        /// </summary>
        IExperimentRepository GetExperiment(string id, string userId, bool readOnly = false, bool noDB = false);
        void DeleteExperiment(string experimentId);
        /// <summary>
        /// Returned as ulong, so the value is never negative.
        /// </summary>
        ulong GetFreeSpace();

        IEnumerable<AnalysisIndex> GetAnalyses(Expression<Func<AnalysisIndex, bool>> searchPredicate);

        void AddExperimentsAndAnalyses(ICollection<ExperimentStorage> experiments, ICollection<AnalysisIndex> analyses);

        /// <summary>
        /// Both filter-and-sort methods take an execution context and a filter model. Both return
        /// ExperimentStorage, even when the query is over analyses.
        /// </summary>
        IEnumerable<ExperimentStorage> GetFilteredAndSortedAnalyses(IExecutionContext executionContext, AnalysisFilterModel filterSortModel);

        IEnumerable<ExperimentStorage> GetFilteredAndSortedExperiments(IExecutionContext executionContext, ExperimentFilterModel filterSortModel);
        void DeleteAll();
    }
}
namespace DalsaDex.Shared.Interfaces.ExperimentTemplate
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.ExperimentTemplate;

    public interface IExperimentTemplateRepository
    {
        /// <summary>
        /// Listing returns ExperimentTemplateRep, while loading one returns ExperimentTemplateBase.
        /// SaveTemplate takes the Base form plus a user string and returns the Rep form.
        /// </summary>
        IEnumerable<ExperimentTemplateRep> LoadTemplates();
        ExperimentTemplateBase LoadTemplate(string id);

        ExperimentTemplateRep SaveTemplate(ExperimentTemplateBase template, string user);
        void DeleteTemplate(string id);
    }
}
namespace DalsaDex.Shared.Interfaces.Image
{
    using System.Collections.Generic;
    using Models.Image;
    using DalsaDex.Shared.Models.Experiment;
    using DalsaDex.Shared.Models.ExperimentTemplate;

    public interface IImageProcessor
    {
        byte[] CombineImages(ICollection<ImageData> images);

        /// <summary>
        /// Raw buffers carry no shape, so the source width, height and bits per pixel must match
        /// the byte array's layout.
        /// </summary>
        byte[] GetImageCenter(byte[] srcImage, int srcSizeX, int srcSizeY, int srcBitsPerPixel, int dstSizeX, int dstSizeY);

        /// <summary>
        /// coordX and coordY are passed by ref, so the implementation may change the caller's
        /// variables; callers should not assume they are unchanged afterwards.
        /// </summary>
        byte[] ResizeMergeImage(MergeImage mi, IPyramidSourceImage sourceImage, ref int coordX, ref int coordY, int sizeX, int sizeY, decimal levelFactor);

        /// <summary>
        /// When oldHistogram is omitted it is null; otherwise an existing histogram is supplied
        /// together with the new data.
        /// </summary>
        int[] AddDataToHistogram(byte[] data, int bitsPerPixel, int[] oldHistogram = null);

        Models.Range GetHistogramMinMax(int bitsPerPixel, Models.Range threshold, int[] histogram);

        /// <summary>
        /// The out parameters must be assigned before any normal return, even when the method
        /// returns false. The result is a bool rather than an exception-only signal.
        /// </summary>
        bool GetTiffData(byte[] srcTiff, out int sizeX, out int sizeY, out int offset, out int bytesPerPixel, Dictionary<string, object> metadata = null);

        int[] GetImageValuesForRectangleArea(byte[] srcImage, int srcSizeX, int srcSizeY, int srcBitsPerPixel, Models.Rectangle area);
    }
}
namespace DalsaDex.Shared.Interfaces.Image
{
    using System.Collections.Generic;
    using Messages.Image;
    using DalsaDex.Shared.Models.Experiment;
    using DalsaDex.Shared.Models.Image;

    public interface IImagePyramid
    {
        IEnumerable<SourceImageFull> AddImages(IImagePyramidStorage experiment, IEnumerable<IPyramidSourceImage> newImages);

        /// <summary>
        /// Existing images are passed as a dictionary keyed by int, along with a position and the
        /// maxX and maxY limits.
        /// </summary>
        GetImagesResult GetImages(IImagePyramidStorage experiment, IDictionary<int, SourceImageBase[]> expImages, ImagePosition position, int maxX, int maxY);
    }
}
namespace DalsaDex.Shared.Interfaces.Image
{
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using DalsaDex.Shared.Models.Experiment;

    /// <summary>
    /// Declares Dispose as an ordinary method without extending IDisposable, so a using statement
    /// cannot be used on this type; Dispose must be called explicitly.
    /// </summary>
    public interface IImagePyramidStorage
    {
        int TileSizeX { get; set; }
        int TileSizeY { get; set; }

        decimal[] LevelFactors { get; set; }

        void AddImage(SourceImageFull image);
        void DeleteImage(SourceImageBase image);
        byte[] GetImage(SourceImageBase image);
        IEnumerable<SourceImageBase> GetImages(int? zoneIndex, int coordX, int coordY, int sizeX, int sizeY, int level);
        IEnumerable<SourceImageBase> GetImages();

        /// <summary>
        /// The filter is a plain Func, so it runs as compiled code; the histogram queries below
        /// take expression trees instead.
        /// </summary>
        SourceImageBase GetIncompleteImage(SourceImageBase image, System.Func<SourceImageBase, bool> searchPredicate);

        IEnumerable<HistogramValue> GetHistogramValues(Expression<System.Func<HistogramValue, bool>> searchPredictor);

        void AddHistogramData(SourceImageBase image, int[] histogram);
        int[] GetHistogramData(SourceImageBase image);

        /// <summary>
        /// Takes no arguments, unlike IImageStorage.CommitImages, which receives the images and
        /// histograms directly.
        /// </summary>
        void CommitImages();

        void UpdateHistogramMinMax(IEnumerable<HistogramMinMax> histogramMinMax);
        IEnumerable<HistogramMinMaxExtended> GetHistogramMinMax(Expression<System.Func<HistogramMinMaxExtended, bool>> searchPredictor);

        void Dispose();
    }
}
namespace DalsaDex.Shared.Interfaces.Image
{
    using DalsaDex.Shared.Models.Experiment;

    /// <summary>
    /// Represents a source image, converts the source data to a pyramid format.
    /// </summary>
    public interface IPyramidSourceImage
    {
        /// <summary>
        /// PrepareForPyramid receives tile dimensions, just as IImagePyramidStorage exposes
        /// TileSizeX and TileSizeY. Draw writes into a caller-owned buffer described by destRect,
        /// destSizeX and bitsPerPixel.
        /// </summary>
        void PrepareForPyramid(int tileSizeX, int tileSizeY);
        void Draw(byte[] destImage, Models.Rectangle destRect, int destSizeX,
                  ref int coordX, ref int coordY, decimal levelFactor, int bitsPerPixel);

        SourceImageBase Meta { get; set; }
    }
}
namespace DalsaDex.Shared.Interfaces.Image
{
    using System.Collections.Generic;
    using Models.Image;
    using DalsaDex.Shared.Models.ExperimentTemplate;

    public interface IZoneAdjuster
    {
        int AdjustDirection(IList<Interval> sourceZones, int photoSizeNm, int cavitySizeNm);
        /// <summary>
        /// Shift, photo size and cavity size are passed as separate X and Y ints.
        /// </summary>
        IEnumerable<Zone> GetPhotos(int shiftXNm, int shiftYNm, IEnumerable<Zone> sourceZones, int photoSizeXNm,
                                        int photoSizeYNm, int cavitySizeXNm, int cavitySizeYNm);
    }
}
namespace DalsaDex.Shared.Interfaces.Labware
{
    using System.Collections.Generic;
    using Models.Labware;

    public interface ILabwareRepository
    {
        bool Exists(string id);

        ICollection<Material> GetMaterials();
        ICollection<LabwareType> GetTypes();
        LabwareType GetType(string id);
        /// <summary>
        /// Both GetType methods are overloads with parameters. A parameterless GetType() call on an
        /// implementation still resolves to System.Object's runtime-type method. The section counts
        /// are uint, so they cannot be negative.
        /// </summary>
        LabwareType GetType(LabwareCategory type, uint sectionsX, uint sectionsY);

        ICollection<LabwareModel> GetLabwares();
        LabwareModel GetLabware(string id);
        /// <summary>
        /// Save returns a LabwareModel, so callers can use the returned instance as the saved form;
        /// deletion takes only the id.
        /// </summary>
        LabwareModel Save(LabwareModel labware);
        void Delete(string id);
    }
}
namespace DalsaDex.Shared.Interfaces.Libraries
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Library;

    /// <summary>
    /// Interface provides access to library of colors
    /// </summary>
    public interface IColorsRepository
    {
        /// <summary>
        /// Retrieves list with all stored color definitions
        /// </summary>
        IList<ColorModel> GetColorTable();

        /// <summary>
        /// Adds a new color to the library list
        /// </summary>
        bool AddColor(ColorModel color);

        /// <summary>
        /// Change a color item in the library list
        /// </summary>
        bool ChangeColor(ColorModel color);

        /// <summary>
        /// Delete a color item from the library list
        /// </summary>
        bool DeleteColor(string name);
    }
}
namespace DalsaDex.Shared.Interfaces.Libraries
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Library;

    public interface IObjectivesRepository
    {
        IList<ObjectiveModel> LoadObjectiveTemplates();
    }
}
namespace DalsaDex.Shared.Interfaces.Libraries
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Library;

    /// <summary>
    /// Interface for stains library
    /// </summary>
    public interface IStainsRepository
    {
        ICollection<StainRepositoryModel> GetStainTemplates();
        /// <summary>
        /// Add and Update return a bool result, while DeleteStain works by id rather than by model.
        /// </summary>
        bool UpdateStain(StainRepositoryModel stain);
        bool AddStain(StainRepositoryModel stain);
        bool DeleteStain(string id);
    }
}
namespace DalsaDex.Shared.Interfaces.Libraries
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Library;

    public interface ITlsRepository
    {
        ICollection<TlRepositoryModel> GetTlsTemplates();
    }
}
namespace DalsaDex.Shared.Interfaces.Storage
{
    using System.Collections.Generic;

    public interface IFilterSortResult<TValue>
    {
        /// <summary>
        /// Both members are settable, so the result collection and the count can be replaced after
        /// the object is built.
        /// </summary>
        ICollection<TValue> ResultCollection { get; set; }
        int NumberNoStartCount { get; set; }
    }
}
namespace DalsaDex.Shared.Interfaces.Storage
{
    using System.Collections.Generic;

    public interface ILocationActorPathsRepository
    {
        IList<string> LoadStorageLocationActorPaths();
        /// <summary>
        /// Paths are added and removed by their string value.
        /// </summary>
        void AddStorageLocationActorPath(string path);
        void RemoveStorageLocationActorPath(string path);
    }
}
namespace DalsaDex.Shared.Interfaces.Storage
{
    using System.Collections.Generic;
    using DalsaDex.Shared.Models.Storage;

    public interface IStorageFolderInfoRepository
    {
        IList<StorageFolderInfo> LoadStorageFolderInfo();

        void AddStorageFolderInfo(StorageFolderInfo info);

        /// <summary>
        /// Entries are removed by folder path rather than by passing the StorageFolderInfo object.
        /// </summary>
        void RemoveStorageFolderInfo(string folderPath);
    }
}
namespace DalsaDex.Shared.Interfaces.User
{
    using System;
    using DalsaDex.Shared.Models.User;

    public interface IUserRepository
    {
        /// <summary>
        /// The caller supplies the Guid at login, and every later call (Logout, SetActivity,
        /// GetActivity, GetUserName, SetUserSettings) takes that Guid.
        /// </summary>
        string Login(string login, string password, Guid userIdentifier);
        bool Logout(Guid guid);
        UserMapperModel SetActivity(Guid guid);
        DateTime GetActivity(Guid guid);
        string GetUserName(Guid guid);
        /// <summary>
        /// SettingsModel is written fully qualified, so this signature resolves to the User models
        /// type.
        /// </summary>
        void SetUserSettings(Guid guid, DalsaDex.Shared.Models.User.SettingsModel settings);
    }
}
