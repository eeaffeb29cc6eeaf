/*
 * Trains and applies an object classifier on the segmentation measurements of one or more
 * datasets. The constructor reads measurement set 1 from each dataset's DatasetMeasurementManager
 * into a ClassificationInputData, which holds double measurements column by column, the object IDs
 * and the plane segmentation. TrainAndRunClassification gathers the measurements of user-labeled
 * objects across all datasets and asks the machine learning library for a model. It then passes
 * the resulting parameters to RunClassification, which can also be called directly with existing
 * parameters. For each dataset, _Classify predicts a class per object, stores it on the plane
 * segmentation and writes a new measurement set with the measurements plus one indicator column
 * per class. _measurementDataColumnNames comes from the first dataset only, and _labelColumnNames
 * must be set before ColumnHeaders or ColumnNames are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BelleRo.Measurement;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using System.Windows.Media;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
    internal class ClassificationTrainer : IClassificationTrainer
    {
        /// <summary>
        /// Measurement set index used for every dataset's source table and plane segmentation.
        /// </summary>
        private const int _DefaultSegmentationMeasurementIndex = 1;
        /// <summary>
        /// Measurement set index that _ClearExistingClassificationMeasurement deletes before each
        /// new classification set is written.
        /// </summary>
        private const int _DefaultClassificationMeasurementIndex = 2;
        private const string _DefaultClassificationMeasurementId = "Classification Measurement";
        private const string _ClassificationMeasurementDisplayName = "Classification Measurement Data";
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ClassificationTrainer));
        /// <summary>
        /// One entry per dataset, in constructor order; TrainAndRunClassification matches
        /// knownObjectClassification to it by position.
        /// </summary>
        private readonly List<ClassificationInputData> _classificationDataCollection;
        /// <summary>
        /// ObjectId followed by the double column names of the first dataset's table; it is set
        /// once and never reset, so later datasets are assumed to share that layout.
        /// </summary>
        private List<string> _measurementDataColumnNames;
        /// <summary>
        /// Class label names, set by TrainAndRunClassification and again by RunClassification; they
        /// become the trailing columns of the written classification set.
        /// </summary>
        private IList<string> _labelColumnNames;

        /// <summary>
        /// Holds one dataset's measurements column by column: MeasurementData[m][r] is measurement
        /// m of the object whose ID is ObjectsIdArray[r].
        /// </summary>
        internal class ClassificationInputData
        {
            internal List<double[]> MeasurementData { get; private set; }
            internal int[] ObjectsIdArray { get; private set; }
            internal PlaneSegmentation PlaneSegmentation { get; private set; }
            internal bool AnyItemInMeasurementData { get; private set; }
            internal DatasetMeasurementManager Manager { get; private set; }

            /// <summary>
            /// Only double-typed columns are kept, so ObjectId, which the constructor reads as
            /// long, is skipped. Each kept column becomes one array with an entry per row, in row
            /// order, which keeps the arrays aligned with ObjectsIdArray. Example: columns
            /// ObjectId, Area, Intensity with 3 rows yield 2 arrays of length 3.
            /// </summary>
            private List<double[]> _GetMeasurementData(DataTable measurementDataTable)
            {
                List<double[]> measurementResult = new List<double[]>();
                for (int index = 0; index < measurementDataTable.Columns.Count; ++index)
                {
                    if (measurementDataTable.Columns[index].DataType == typeof(double))
                    {
                        double[] result =
                            measurementDataTable.Rows.Cast<DataRow>().Select(row => row[index]).Cast<double>().
                                ToArray();
                        measurementResult.Add(result);
                    }
                }

                // Kept separately because a table with no rows still yields one empty array per
                // double column, which passes the constructor's count check.
                AnyItemInMeasurementData = measurementDataTable.Rows.Count > 0;
                return measurementResult;
            }

            internal ClassificationInputData(DataTable measurementTable, PlaneSegmentation planeSegmentation, DatasetMeasurementManager manager)
            {
                if (measurementTable == null)
                {
                    throw new ArgumentNullException("measurementTable");
                }

                if (planeSegmentation == null)
                {
                    throw new ArgumentNullException("planeSegmentation");
                }

                if (manager == null)
                {
                    throw new ArgumentNullException("manager");
                }

                // Each row's ID pairs that row's measurements with an object in the plane
                // segmentation.
                int objectIdIndex = measurementTable.Columns.IndexOf(DbConstants.ObjectId.Name);
                if (objectIdIndex == -1)
                {
                    throw new PellalinAnalysisAppLogicFailureException(
                        "measurementTable does not contain ObjectId column");
                }

                MeasurementData = _GetMeasurementData(measurementTable);
                // Counts columns, not rows: a table with double columns but no rows passes, and
                // _Classify then skips the library call.
                if (MeasurementData.Count <= 0)
                {
                    throw new PellalinAnalysisAppLogicFailureException(
                        "Should at least have 1 measurement for classification");
                }

                PlaneSegmentation = planeSegmentation;

                // Cast<long> unboxes each cell, so the ObjectId column must hold long values;
                // Convert.ToInt32 then throws OverflowException for IDs outside the int range.
                long[]
                    objectsId =
                        measurementTable.Rows.Cast<DataRow>().Select(row => row[objectIdIndex]).Cast<long>().ToArray();
                ObjectsIdArray = Array.ConvertAll(objectsId, Convert.ToInt32);
                Manager = manager;
            }
        }

        /// <summary>
        /// Headers for the written set: measurement names (ObjectId first) flagged false, then
        /// label names flagged true, in the same order as each row built by
        /// _CreateObjectsMeasurementResult.
        /// </summary>
        private List<ObjectMeasurementHeader> ColumnHeaders
        {
            get
            {
                List<ObjectMeasurementHeader> measurementHeaders =
                    _measurementDataColumnNames.Select(n => new ObjectMeasurementHeader(n, false)).ToList();

                measurementHeaders.AddRange(_labelColumnNames.Select(i => new ObjectMeasurementHeader(i, true))
                    .ToList());

                return measurementHeaders;
            }
        }

        /// <summary>
        /// Same names as ColumnHeaders without flags; its count sets the width of each result row.
        /// </summary>
        private IEnumerable<string> ColumnNames
        {
            get
            {
                List<string> names = _measurementDataColumnNames.ToList();
                names.AddRange(_labelColumnNames);
                return names;
            }
        }

        /// <summary>
        /// Throws on null or empty input and on any dataset whose MeasurementManager is not a
        /// DatasetMeasurementManager; each dataset's table is read here, so all must already have
        /// measurement set 1.
        /// </summary>
        public ClassificationTrainer(IEnumerable<IDataset> datasets)
        {
            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }

            if (!datasets.Any())
            {
                throw new ArgumentException("Invalid classification input datasets");
            }

            _classificationDataCollection = new List<ClassificationInputData>();
            DatasetMeasurementManager[] datasetMeasurementManager =
                datasets.Select(dataset => dataset.MeasurementManager as DatasetMeasurementManager).ToArray();

            foreach (DatasetMeasurementManager manager in datasetMeasurementManager)
            {
                if (manager == null)
                {
                    throw new PellalinAnalysisAppLogicFailureException("Unable to retrieve measurement manager");
                }

                ClassificationInputData classificationData = _RetrieveClassifierInputData(manager);
                _classificationDataCollection.Add(classificationData);
            }
        }

        /// <summary>
        /// Besides null checks, labels, colors and keys must have equal counts, and there must be
        /// exactly one selection dictionary per dataset because TrainAndRunClassification indexes
        /// both lists side by side.
        /// </summary>
        private void _ValidateTrainingInputs(IList<string> classificationLabels,
                                             IEnumerable<Color> classificationColors,
                                             IEnumerable<int> classificationKeys,
                                             IList<ObjectSelectionDictionary> classificationSelectionLabels)
        {
            if (classificationLabels == null)
            {
                throw new ArgumentNullException("classificationLabels");
            }

            if (classificationColors == null)
            {
                throw new ArgumentNullException("classificationColors");
            }

            if (classificationKeys == null)
            {
                throw new ArgumentNullException("classificationKeys");
            }

            if (classificationSelectionLabels == null)
            {
                throw new ArgumentNullException("classificationSelectionLabels");
            }

            if (classificationSelectionLabels.Any(k => k == null))
            {
                throw new ArgumentException("Classification keys contains null item");
            }

            if (classificationLabels.Count() != classificationColors.Count())
            {
                throw new ArgumentException("There must be the same number of labels as colors");
            }

            if (classificationLabels.Count() != classificationKeys.Count())
            {
                throw new ArgumentException("There must be the same number of labels as keys");
            }

            if (classificationSelectionLabels.Count != _classificationDataCollection.Count)
            {
                s_log.ErrorFormat(CultureInfo.InvariantCulture,
                                  "Selection labels count: {0}, classification data collection count: {1}",
                                  classificationSelectionLabels.Count, _classificationDataCollection.Count);
                throw new PellalinAnalysisAppLogicFailureException(
                    "Classification keys input and classification input data are different sizes");
            }
        }

        /// <summary>
        /// Applies an existing model to every dataset. Label names and the indicator keys used in
        /// _CreateObjectsMeasurementResult both come from ClassificationKeyInfoCollection, so the
        /// label columns follow that collection's order.
        /// </summary>
        public void RunClassification(ClassificationTrainingParameters trainingParameters)
        {
            if (trainingParameters == null)
            {
                throw new ArgumentNullException("trainingParameters");
            }

            if (string.IsNullOrEmpty(trainingParameters.ClassificationModel))
            {
                throw new ArgumentException("ClassificationModel should not be null or empty");
            }

            _labelColumnNames =
                trainingParameters.ClassificationKeyInfoCollection.Select(i => i.Value.LabelName).ToList();
            foreach (ClassificationInputData inputData in _classificationDataCollection)
            {
                _Classify(inputData, trainingParameters);
            }
        }

        /// <summary>
        /// Returns the parameters of the newly trained model after applying it, or null when no
        /// object is labeled or the library fails to create a model.
        /// </summary>
        public ClassificationTrainingParameters TrainAndRunClassification(
            IList<string> classificationLabels,
            IList<Color> classificationColors, IList<int> classificationKeys,
            IList<ObjectSelectionDictionary> knownObjectClassification)
        {
            _ValidateTrainingInputs(classificationLabels, classificationColors, classificationKeys,
                                    knownObjectClassification);

            _labelColumnNames = classificationLabels;

            List<int> combinedSelectionLabels = new List<int>();
            List<List<double>> combinedMeasurementData = new List<List<double>>();
            // Training data is laid out like MeasurementData: one list per measurement, sized from
            // the first dataset, so every dataset needs at least that many measurement columns.
            int measurementSetCount = _classificationDataCollection[0].MeasurementData.Count;
            for (int i = 0; i < measurementSetCount; i++)
            {
                combinedMeasurementData.Add(new List<double>());
            }

            for (int indexDataSet = 0; indexDataSet < _classificationDataCollection.Count; indexDataSet++)
            {
                List<double[]> dataSetMeasurement = _classificationDataCollection[indexDataSet].MeasurementData;
                ObjectSelectionDictionary dataSetSelectionLabels = knownObjectClassification[indexDataSet];
                int[] objectsIdIndex = _classificationDataCollection[indexDataSet].ObjectsIdArray;
                // Each entry maps an object ID to its class key. Example: ObjectsIdArray {5, 7, 9}
                // and entry (7, 2) find index 1, append 2 to the labels and element 1 of every
                // measurement array to the matching lists, so labels and feature lists grow in
                // step.
                foreach (KeyValuePair<int, int> labels in dataSetSelectionLabels)
                {
                    combinedSelectionLabels.Add(labels.Value);
                    int knownObjectIdMeasurementIndex = Array.IndexOf(objectsIdIndex, labels.Key);
                    if (knownObjectIdMeasurementIndex < 0)
                    {
                        throw new ArgumentOutOfRangeException("knownObjectClassification",
                                                              "selection labels includes objects that are not in the object data");
                    }
                    for (int indexMeasureData = 0; indexMeasureData < measurementSetCount; indexMeasureData++)
                    {
                        combinedMeasurementData[indexMeasureData]
                            .Add(dataSetMeasurement[indexMeasureData][knownObjectIdMeasurementIndex]);
                    }
                }
            }

            // Returns null without training when every selection dictionary is empty.
            if (combinedSelectionLabels.Count <= 0)
            {
                return null;
            }
            ClassificationTrainingParameters initialTrainingParameter = null;
            string classificationModel = null;
            // The second parameter flag is true only when the library returned a non-empty model
            // string.
            if (
                MachineLearningLibraryManager.MachineLearningLibrary.CreateObjectClassificationTrainingModel(
                    combinedMeasurementData.Select(i => i.ToArray()).ToArray(),
                    combinedSelectionLabels.ToArray(), out classificationModel))
            {
                initialTrainingParameter =
                    new ClassificationTrainingParameters(classificationModel, !string.IsNullOrEmpty(classificationModel),
                                                         _measurementDataColumnNames, classificationKeys,
                                                         classificationLabels, classificationColors);

                // RunClassification replaces _labelColumnNames with the label names held in the
                // new parameters.
                RunClassification(initialTrainingParameter);
            }
            return initialTrainingParameter;
        }


        /// <summary>
        /// Removes the old set, predicts a class key per object, pushes the results onto the plane
        /// segmentation, then writes a new measurement set from the rows built by
        /// _CreateObjectsMeasurementResult.
        /// </summary>
        private void _Classify(ClassificationInputData classificationInputData,
                               ClassificationTrainingParameters trainingParameters)
        {
            List<double[]> measurementData = classificationInputData.MeasurementData;
            _ClearExistingClassificationMeasurement(classificationInputData.Manager);
            int[] classificationResult = new int[0];

            // With no rows the library is not called and the empty result array is used;
            // _CreateObjectsMeasurementResult then builds no rows because each measurement array
            // is empty.
            if (classificationInputData.AnyItemInMeasurementData &&
                !MachineLearningLibraryManager.MachineLearningLibrary.PerformObjectClassification(
                    measurementData.ToArray(), trainingParameters.ClassificationModel, ref classificationResult))
            {
                throw new PellalinAnalysisAppLogicFailureException("Run object classification failed");
            }

            PlaneSegmentation planeSegmentation = classificationInputData.PlaneSegmentation;

            planeSegmentation.SetObjectsClassification(classificationInputData.ObjectsIdArray,
                                                       classificationResult,
                                                       trainingParameters.CreateClassificationColorDictionary(),
                                                       trainingParameters.CreateClassificationTypeDictionary());

            IList<double[]> objectsMeasurementResult
                = _CreateObjectsMeasurementResult(trainingParameters.ClassificationKeyInfoCollection.Keys,
                                                  classificationInputData,
                                                  classificationResult);

            // The using block disposes the inserter even if writing throws; StartMeasurementSet,
            // AddPlaneMeasurements and EndMeasurementSet run in that order inside it.
            using (
                ThreadSafeDataInserter threadSafeDataInserter =
                    new ThreadSafeDataInserter(classificationInputData.Manager))
            {
                threadSafeDataInserter.StartMeasurementSet(_DefaultClassificationMeasurementId,
                                                           _ClassificationMeasurementDisplayName,
                                                           _ClassificationMeasurementDisplayName,
                                                           _ClassificationMeasurementDisplayName);
                threadSafeDataInserter.AddPlaneMeasurements(SinglePlaneLocation.Default, null, ColumnHeaders,
                                                            objectsMeasurementResult, new[] {planeSegmentation});
                threadSafeDataInserter.EndMeasurementSet();
            }
        }

        /// <summary>
        /// Builds one row per object: its ID, each measurement value, then a 0/1 column per class
        /// key in the order keys enumerates. Example: measurements a, b, keys {1, 2, 3} and
        /// predicted key 2 give [id, a, b, 0, 1, 0].
        /// </summary>
        private IList<double[]> _CreateObjectsMeasurementResult(
            IEnumerable<int> keys,
            ClassificationInputData inputMeasurementData, IList<int> classificationResult)
        {
            List<double[]> objectsMeasurementResult = new List<double[]>();

            List<double[]> sourceMeasurementData = inputMeasurementData.MeasurementData;

            int numberOfObject = sourceMeasurementData[0].Count();
            int numberOfMeasurements = sourceMeasurementData.Count;

            for (int objectIndex = 0; objectIndex < numberOfObject; objectIndex++)
            {
                // Width is 1 plus the first dataset's measurement count plus the label count,
                // which must equal this dataset's layout for the writes below to fit.
                double[] result = new double[ColumnNames.Count()];

                int index = 0;
                result[index++] = inputMeasurementData.ObjectsIdArray[objectIndex];
                // Slot 0 holds the ID, so index runs from 1 to numberOfMeasurements and reads the
                // measurement at index - 1.
                for (; index <= numberOfMeasurements; index++)
                {
                    result[index] = sourceMeasurementData[index - 1][objectIndex];
                }

                foreach (int key in keys)
                {
                    // A predicted key matching none of the keys leaves every indicator column at
                    // 0.
                    result[index++] = classificationResult[objectIndex] == key ? 1 : 0;
                }

                objectsMeasurementResult.Add(result);
            }

            return objectsMeasurementResult;
        }

        /// <summary>
        /// Removes the set at index 2 only when the catalog has more than 2 entries; otherwise
        /// nothing is deleted.
        /// </summary>
        private void _ClearExistingClassificationMeasurement(DatasetMeasurementManager manager)
        {
            MeasurementCatalog measurementCatalog = manager.GetMeasurementCatalog();
            if (measurementCatalog.Count > _DefaultClassificationMeasurementIndex)
            {
                manager.DeleteMeasurementSet(_DefaultClassificationMeasurementIndex);
            }
        }

        /// <summary>
        /// Reads set 1 into a table, records column names on the first call only, and fetches the
        /// plane segmentation of the same set.
        /// </summary>
        private ClassificationInputData _RetrieveClassifierInputData(DatasetMeasurementManager manager)
        {
            DataTable measurementTable = _GetSegmentationMeasurementTable(manager);
            _SetMeasurementDataColumnNames(measurementTable);

            PlaneSegmentation dataPlaneSegmentation = manager.GetPlaneSegmentation(SinglePlaneLocation.Default,
                                                                                   _DefaultSegmentationMeasurementIndex);
            return new ClassificationInputData(measurementTable, dataPlaneSegmentation, manager);
        }

        private void _SetMeasurementDataColumnNames(DataTable measurementTable)
        {
            // Later tables are not compared with the names taken from the first one.
            if (_measurementDataColumnNames == null)
            {
                var columnList = new List<string> { DbConstants.ObjectId.Name };
                columnList.AddRange(
                    measurementTable.Columns.Cast<DataColumn>().Where(i => i.DataType == typeof(double)).Select(
                        i => i.ColumnName).ToList());
                _measurementDataColumnNames = columnList;
            }
        }

        /// <summary>
        /// Throws when set 1 has no index or no query; the table returned after
        /// EnableDefaultColumns must contain ObjectId for ClassificationInputData to accept it.
        /// </summary>
        private static DataTable _GetSegmentationMeasurementTable(DatasetMeasurementManager manager)
        {
            int index = manager.GetMeasurementSetIndex(_DefaultSegmentationMeasurementIndex);
            if (index < 0)
            {
                throw new PellalinAnalysisAppLogicFailureException("Unable to retrieve segmentation measurement");
            }

            MeasurementSetQuery setQuery = manager.GetMeasurementSetQuery(_DefaultSegmentationMeasurementIndex);
            if (setQuery == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("Unable to retrieve measurement set query");
            }

            setQuery.EnableDefaultColumns();
            DataTable measurementTable = manager.RunQuery(setQuery);
            return measurementTable;
        }
    }
}
