namespace BelleRo.ImageAnalysis.Transforms
{
#pragma warning disable 0067, 0680
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.Globalization;
  using System.Linq;
  using System.Windows.Media;
  using System.Xml.Linq;

  using BelleRo.ImageAnalysis.Core;
  using BelleRo.StatusOutput;
  using BelleRo.Utilities.BaseTypes;
  using BelleRo.Utilities.Image;
  using BelleRo.Utilities.Image.Arithmetic;
  using BelleRo.Utilities.Parameters;
  using BelleRo.Utilities.Transforms;

  /// <summary>
  /// Measures features that are associated with objects from a mask for the objects of interest
  /// </summary>
  [Export(typeof(ITransformFunction))]
  [System.Diagnostics.CodeAnalysis.SuppressMessage(
    "StyleCop.CSharp.MaintainabilityRules",
    "SA1402:FileMayOnlyContainASingleClass",
    Justification = "Reviewed. Suppression is OK here.")]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class MeasureMaskTransform : TransformBase
  {
    /// <summary>
    /// The class version
    /// </summary>
    private const int _Version = 2;

    /// <summary>
    /// Number of measured features
    /// </summary>
    private const int _FeaturesCount = 28;

    /// <summary>
    /// All features plus feature count
    /// </summary>
    internal const int MeasureDataLogCount = _FeaturesCount + 1;

    /// <summary>
    /// The standard area parameter id
    /// </summary>
    public const string StandardAreaId = "StandardArea";
    
    /// <summary>
    /// The should create object overlay parameter id
    /// </summary>
    public const string ShouldCreateObjectOverlayId = "ShouldCreateObjectOverlay";

    /// <summary>
    /// The objects image identifier
    /// </summary>
    public const string ObjectsImageId = "Objects Image";

    /// <summary>
    /// The object definition selector identifier
    /// </summary>
    public const string ObjectDefinitionSelectorId = "Object Definition";

    /// <summary>
    /// Dictionary to manage column name indexes
    /// Includes feature count indexed by the feature count measurement name
    /// </summary>
    private static Dictionary<string, int> s_transformColumnNames;

    /// <summary>
    /// The feature measurement names
    /// </summary>
    private static List<string> s_featureMeasurementNames;

    /// <summary>
    /// Gets the class' version number
    /// </summary>
    /// <value>The class version.</value>
    public static int ClassVersion
    {
      get { return _Version; }
    }

    /// <summary>
    /// Gets the feature count measurement name.
    /// </summary>
    /// <value>The feature count measurement name.</value>
    public static string FeatureCountMeasurementName
    {
      get { return UserStrings.FeaturesCount; }
    }

    /// <summary>
    /// Gets all the feature measurement names.
    /// </summary>
    /// <value>The feature measurement names.</value>
    public static IEnumerable<string> FeatureMeasurementNames
    {
      get
      {
        // Built once and cached in a static field, with the object id column removed and the count
        // name added at the end.
        if (s_featureMeasurementNames == null)
        {
          s_featureMeasurementNames = MorphometryCalculations.ColumnNames.ToList();
          s_featureMeasurementNames.Remove(MorphometryCalculations.ObjectIdColumnName);
          s_featureMeasurementNames.Add(FeatureCountMeasurementName);
        }

        return s_featureMeasurementNames;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MeasureMaskTransform"/> class.
    /// </summary>
    public MeasureMaskTransform()
      : base("Transform.MeasureMask", _Version)
    {
      // initialize column names if not all ready done
      if (s_transformColumnNames == null)
      {
        int index = 0;
        s_transformColumnNames = new Dictionary<string, int>();
        foreach (string name in MorphometryCalculations.ColumnNames)
        {
          s_transformColumnNames[name] = index++;
        }

        s_transformColumnNames[UserStrings.FeaturesCount] = index;
      }

      // we need a copy of the base properties we will override
      Properties = new TransformBaseProperties(
                             UserStrings.MeasureMaskTransformDisplayName,
                             _Version,
                             true,            // StandAlone
                             false,           // MeasuresImageVolume
                             s_transformColumnNames.Keys,  // MeasurementColumnNames
                             true,            // DisplayInTaskInfo
                             false,           // ShowAsMeasurement
                             false,           // IsForSourceCollection
                             false);          // IsForTilingUpdate

      // The property was built as stand-alone and is then turned off as a measurement.
      Properties.IsStandAloneMeasurement.SetValue(false);
    }

    /// <summary>
    /// Creates the default parameter list.
    /// </summary>
    public override TransformParameters CreateDefaultParameterList()
    {
      base.CreateDefaultParameterList();
      TransformParameters transformParameters = new TransformParameters(
                                                        UserStrings.MeasureMaskTransformDisplayName,
                                                        UniqueId,
                                                        _Version,
                                                        new MeasureMaskInputParameters(),
                                                        new MeasureMaskInputImageNames(),
                                                        new MeasureMaskInputMaskNames(),
                                                        new OutputImageNames(),
                                                        new OutputMaskNames(),
                                                        _UpdateFunction);

      return transformParameters;
    }

    /// <summary>
    /// Updates a parameter set.
    /// </summary>
    /// <param name="parameterSettings">The parameter settings.</param>
    private static void _UpdateFunction(IParameterBase parameterSettings)
    {
      // finally check that the transform parameter is the correct type
      TransformParameters transformparameters = parameterSettings as TransformParameters;
      if (transformparameters == null)
      {
        throw new TransformFunctionException();
      }

      if (transformparameters.ID != "Transform.MeasureMask")
      {
        throw new TransformFunctionException(UserStrings.ExceptionCustomMeasurementIncompatibleVersion);
      }

      // Version 1 settings are rewritten in place to the version 2 layout: one image row per mask
      // row, with an added empty measurement row at index 0 for the object definition. For
      // example, a version 1 set with three masks and two measurement rows ends with three images,
      // three measurement rows and three grouping values.
      if (transformparameters.TransformVersion.GetValue() == 1)
      {
        int measurementPairedRows = transformparameters.InputMaskNames.Count;

        if (transformparameters.InputMaskNames.Count < 2)
        {
          throw new TransformFunctionException(UserStrings.ExceptionCustomMeasureMaskIncompatibleVersion);
        }
        else if (transformparameters.InputImageNames.Count < measurementPairedRows)
        {
          List<ValueParameter<string>> maskNames = new List<ValueParameter<string>>(transformparameters.InputImageNames);
          transformparameters.InputImageNames.ClearNames();
          ValueParameter<string> objectsImageName = maskNames[0];
          transformparameters.InputImageNames.AddName(
                                    _GetUniqueName(maskNames),
                                    objectsImageName.GetValue(),
                                    transformparameters.DisplayName);

          foreach (ValueParameter<string> parameter in maskNames)
          {
            transformparameters.InputImageNames.AddName(parameter);
          }
        }
        else if (transformparameters.InputImageNames.Count == measurementPairedRows)
        {
          // only copy first parameter, as that is all that could have been used in version 1
          transformparameters.InputImageNames[0].SetValue(transformparameters.InputImageNames[1].GetValue());
        }

        // Every branch above must leave exactly one image per mask, or the pairing used by Run
        // breaks.
        if (transformparameters.InputImageNames.Count != measurementPairedRows)
        {
          throw new TransformFunctionException(UserStrings.ExceptionCustomMeasureMaskIncompatibleVersion);
        }

        if (transformparameters.InputParameters as MeasureMaskInputParametersBase is MeasureMaskInputParametersBase
            inputParameters)
        {
          // Version 1 keeps one measurement row per feature mask, which is one fewer than the
          // masks including the definition.
          if (inputParameters.MeasureMaskMeasurementSettings.Count != measurementPairedRows - 1)
          {
            throw new TransformFunctionException(UserStrings.ExceptionCustomMeasureMaskIncompatibleVersion);
          }

          // add first empty measurement selection settings
          inputParameters.AddPairMeasurementAt(0, -1);

          // make sure average/sum measurements are not in the 0 index as expected for v2
          foreach (MeasureMaskMeasurementItem measurementItem in inputParameters.MeasureMaskMeasurementSettings[0].PairMeasurementSettings)
          {
            measurementItem.IsAverageCalculated.SetIsModifiable(true);
            measurementItem.IsAverageCalculated.SetValue(false);
            measurementItem.IsSumCalculated.SetIsModifiable(true);
            measurementItem.IsSumCalculated.SetValue(false);
          }

          // Groupings are only padded up to the row count; more groupings than rows cannot be
          // mapped and are rejected.
          if (inputParameters.FeatureGrouping.Count > measurementPairedRows)
          {
            throw new TransformFunctionException(UserStrings.ExceptionCustomMeasureMaskIncompatibleVersion);
          }

          // fill in feature grouping value to keep them equal
          while (inputParameters.FeatureGrouping.Count < measurementPairedRows)
          {
            inputParameters.FeatureGrouping.Add(-1);
          }

          // ensure feature grouping indexes are unique
          int uniqueIndex = -1;

          for (int index = 0; index < measurementPairedRows; index++)
          {
            inputParameters.FeatureGrouping[index] = uniqueIndex++;
          }

          // The version is raised only after every check and rewrite has succeeded, so the final
          // version check below accepts the upgraded set.
          transformparameters.TransformVersion.SetValue(_Version);
        }
        else
        {
          throw new TransformFunctionException(UserStrings.ExceptionCustomMeasureMaskIncompatibleVersion);
        }
      } 

      // This also rejects settings saved by a version newer than this class.
      if (ClassVersion != transformparameters.TransformVersion.GetValue())
      {
        throw new TransformFunctionException(UserStrings.ExceptionCustomMeasureMaskIncompatibleVersion);
      }
    }

    /// <summary>
    /// Gets first available unique name in list based on first name.
    /// </summary>
    /// <param name="inputImageNames">The input image names.</param>
    /// <returns>String of unique name.</returns>
    private static string _GetUniqueName(IList<ValueParameter<string>> inputImageNames)
    {
      // Appends 1, 2, ... to the first row's ID until the name matches no existing ID. With IDs
      // "A" and "A1" the result is "A2".
      string objectsImageName = inputImageNames[0].ID;
      int i = 1;
      string name;
      do
      {
        name = string.Format(CultureInfo.InvariantCulture, "{0}{1}", objectsImageName, i++);
      }
      while (inputImageNames.Select(n => n.ID).Contains(name));

      return name;
    }

    /// <summary>
    /// Gets the ordered measurement column names.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="dataSource">The data source.</param>
    /// <returns>An enumerable of names.</returns>
    protected override IEnumerable<string> GetOrderedMeasurementColumnNames(
                                                       TransformParameters parameters, 
                                                       IDataSource dataSource)
    {
      return GetOrderedColumnNames(parameters);
    }

    /// <summary>
    /// Gets the ordered column names.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <returns>An enumerable of names</returns>
    /// <exception cref="System.ArgumentException">Invalid transform parameters</exception>
    public static IEnumerable<string> GetOrderedColumnNames(TransformParameters parameters)
    {
      // Only this transform's own input parameter type is accepted.
      if (parameters.InputParameters as MeasureMaskInputParameters is not MeasureMaskInputParameters transformParameters)
      {
        throw new ArgumentException("Invalid transform parameters");
      }     
      
      // The object id column comes first, matching column 0 of the result rows built in Run.
      List<String> columnNames = new List<string>() { MorphometryCalculations.ObjectIdColumnName};

      columnNames.AddRange(MeasureMaskMeasurementSelectionSettings.GetUniqueMeasurementNames(transformParameters.MeasureMaskMeasurementSettings));

      return columnNames;
    }

    /// <summary>
    /// Gets all features in object definition and combines all distinct features into
    /// on object.
    /// </summary>
    /// <param name="definitionObject">The definition object.</param>
    /// <param name="featurePixels">The feature pixels.</param>
    /// <param name="offsetX">The offset x.</param>
    /// <param name="offsetY">The offset y.</param>
    /// <returns>List of combines features.</returns>
    private Dictionary<int, ObjectSegmentation> _GetFeaturesInObjectDefinition(ObjectSegmentation definitionObject, Pixels16 featurePixels, out int offsetX, out int offsetY)
    {
      // Hold and Release are paired here and in the caller, so each buffer is held for exactly the
      // span that uses it.
      featurePixels.Hold();

      System.Windows.Rect rect = definitionObject.BoundingRectangle;
      offsetX = (int)rect.X;
      offsetY = (int)rect.Y;

      // The bounding rectangle is taken as inclusive, so width and height get one extra pixel; run
      // positions are shifted by the rectangle origin into this local mask.
      Pixels16 mask = new((int)rect.Width + 1, (int)rect.Height + 1);
      mask.Hold();
      PixelOperations.ZeroPixels(mask);

      IList<PixelRun> runList = definitionObject.GetFeatureRunList(SegmentationType.Area);

      if (runList != null)
      {         
        foreach (PixelRun run in runList)
        {
          unsafe
          {
            ushort* pRow = featurePixels[run.Y];
            int row = run.Y - offsetY;
            int col = run.X - offsetX;
            // Only pixels lying both in the definition object's runs and nonzero in the feature
            // map are set, so a feature is clipped to the part inside the object.
            for (int x = run.X; x <= run.End; x++, col++)
            {
              if (pRow[x] > 0)
              {
                mask[row][col] = 1;
              }
            }
          }
        }
      }

      // The local mask is split again into connected features, so one feature label crossing the
      // object edge can become several pieces. The returned coordinates are local and need the
      // offsets passed out.
      Dictionary<int, ObjectSegmentation> featureObjects = SegmentationDataUtilities.ObjectSegmentationsFromBinaryMask(
                                                                                           mask,
                                                                                           false,    // connected to the edge
                                                                                           false,    // use 4 cell connections
                                                                                           false,    // do not use shade alike
                                                                                           true);    // do fill holes

      mask.Release();
      featurePixels.Release();

      return featureObjects;
    }

    /// <summary>
    /// Runs the transform to measure the specified masked object data.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="sourceData">The source data.</param>
    /// <param name="resultData">The result data.</param>
    /// <exception cref="System.ArgumentException">
    /// Parameters do not match transform
    /// or
    /// Source pixels null
    /// </exception>
    public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
    {
      base.Run(parameters, sourceData, resultData);

      if (parameters.InputParameters as MeasureMaskInputParameters is not MeasureMaskInputParameters transformParameters)
      {
        throw new ArgumentException("Parameters do not match transform");
      }

      if (parameters.InputImageNames is not InputImageNames imageNames)
      {
        throw new ArgumentException("Parameters do not match transform");
      }

      if (parameters.InputMaskNames is not MeasureMaskInputMaskNames maskNames)
      {
        throw new ArgumentException("Parameters do not match transform");
      }

      // Images and masks are paired by index, so the two lists must have the same length.
      if (imageNames.Count != maskNames.Count)
      {
        throw new ArgumentException("Parameters do not match transform");
      }
      
      // get the definition mask
      PlaneSegmentation featureObjectDescriptions;
      PlaneMetadata scale;

      if (!sourceData.GetSourceSegmentationData(maskNames.ObjectDefinition.GetValue(), out featureObjectDescriptions, out scale) || featureObjectDescriptions == null)
      {
        throw new TransformFunctionException("Cannot run MeasureMaskTransform if object segmentation is null");
      }

      // Objects are taken before Hold; the collection is used throughout the run.
      Dictionary<int, ObjectSegmentation> descriptionObjects = featureObjectDescriptions.GetSegmentationObjects();

      try
      {
        featureObjectDescriptions.Hold();

        double um;
        double res;
        Calibration.GetCalibration(scale, out um, out res);

        // construct data for result table
        // measurement data is 2d array, first index is each object in definition
        double[][] descriptionMeasurementsResult = new double[descriptionObjects.Count][];

        // second index is 0 for the object index in definition and one for each feature measurement
        int descriptionResultColumns = transformParameters.FeatureMeasurementCount + 1;
        for (int objectIndex = 0; objectIndex < descriptionMeasurementsResult.Length; objectIndex++)
        {
          descriptionMeasurementsResult[objectIndex] = new double[descriptionResultColumns];
        }

        // for each column of measurements
        CollectionParameter<MeasureMaskMeasurementSelectionSettings> measurementsSettingsCollection = transformParameters.MeasureMaskMeasurementSettings;            
        
        PlaneMetadata measurementMetaData = null;
        // The overlay starts from a copy of the definition segmentation, and the features of every
        // pair are added to it as the pairs are run.
        PlaneSegmentation featureSegmentationObjects = featureObjectDescriptions.Clone();
        
        for (int measurementPairIndex = 0; measurementPairIndex < imageNames.Count; measurementPairIndex++)
        {
          MeasureMaskMeasurementSelectionSettings measurementSelectionSettings = measurementsSettingsCollection[measurementPairIndex];

          // A pair without settings is skipped; its image and mask are never read.
          if (measurementSelectionSettings != null)
          {
            // get objects image
            Pixels sourcePixels;
            // Metadata from the last pair read is the one given to the overlay.
            sourceData.GetSourcePixelsData(imageNames[measurementPairIndex].GetValue(), out sourcePixels, out measurementMetaData);
            if (sourcePixels == null)
            {
              throw new ArgumentException("Source pixels null");
            }

            // get features mask
            PlaneSegmentation featureObjects = null;
            PlaneMetadata maskScaleData = null;
            if (!sourceData.GetSourceSegmentationData(maskNames[measurementPairIndex].GetValue(), out featureObjects, out maskScaleData) || featureObjects == null)
            {
              throw new TransformFunctionException("Cannot run MeasureMaskTransform if feature segmentation is null");
            }

            try
            {
              sourcePixels.Hold();
              featureObjects.Hold();

              MorphometryCalculations objectMeasurements = new();

              // for each object description
              foreach (ObjectSegmentation desriptionObject in descriptionObjects.Values)
              {
                // measure the objectified features in the object and average the results and store them
                Dictionary<int, ObjectSegmentation> objectFeatures = _GetFeaturesInObjectDefinition(desriptionObject, featureObjects.GetCellMap() as Pixels16, out int offsetX, out int offsetY);

                // get only 16 bit object as we need
                Pixels16 features16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(sourcePixels) as Pixels16;
                if (features16 == null)
                {
                  throw new TransformFunctionException("Measure transform only handles 16 bit images");
                }

                double[] measurements = new double[MeasureDataLogCount];
                double[] averageAll = new double[MeasureDataLogCount];
                // An object with no features reports NaN for every average and sum, but a feature
                // count of 0.
                if (objectFeatures.Count < 1)
                {
                  _InitializeArray(averageAll, double.NaN);
                  _InitializeArray(measurements, double.NaN);
                  // The last slot holds the feature count, not a measured value.
                  measurements[_FeaturesCount] = 0;
                }
                else
                {
                  List<double[]> averageData = new();
                  foreach (ObjectSegmentation featureObject in objectFeatures.Values)
                  {
                    // Offsets map the local feature coordinates back into the image.
                    double[] measurement = objectMeasurements.MeasureObject(features16, featureObject, desriptionObject.ObjectId, false, transformParameters.StandardArea.GetValue(), um, res, offsetX, offsetY);
                    averageData.Add(measurement);

                    IList<PixelRun> runList = featureObject.GetFeatureRunList(SegmentationType.Area);
                    System.Windows.Media.Color featureColor = FeatureColor.MaskColor(measurementPairIndex);
                    // The features are tagged with the pair index and colored by it, so each mask
                    // can be told apart in the overlay.
                    featureSegmentationObjects.AddFeature(desriptionObject.ObjectId, measurementPairIndex.ToString(CultureInfo.InvariantCulture), featureColor, runList, offsetX, offsetY);
                  }

                  averageAll = _AverageFeatureMeasurements(averageData);
                  measurements = _SumFeatureMeasurements(averageData);
                  // The averages and the sums are both indexed by the column index in
                  // s_transformColumnNames, and the feature count is at index _FeaturesCount.
                  measurements[_FeaturesCount] = averageData.Count;                  
                }

                // Rows are indexed by ObjectId - 1, so definition object ids must run 1..N with no
                // gaps; an id of 0 or above the object count indexes outside the result array. For
                // example, ids 1, 2, 4 in a three-object mask would try to write row 3 of a
                // three-row array.
                var objectCompareColumnNumber = desriptionObject.ObjectId - 1;
                // Only the first pair sets the id; if the first pair has no settings, column 0
                // stays 0 and the object is sent with id 0.
                if (measurementPairIndex == 0)
                {
                  // set the first column to the object id
                  // but only for the first pair
                  descriptionMeasurementsResult[objectCompareColumnNumber][0] = desriptionObject.ObjectId;
                }

                var selectedMeasurementItems = measurementSelectionSettings.PairMeasurementSettings
                                                                           .Where(s => s.IsItemMeasured());
                foreach (var measurementItem in selectedMeasurementItems)
                {
                  // The name must be among the MorphometryCalculations columns or the features
                  // count name, or the lookup throws.
                  int columnNameIndex = s_transformColumnNames[measurementItem.MeasurementName];
                  
                  if (measurementItem.IsAverageCalculated.GetValue())
                  {
                    descriptionMeasurementsResult[objectCompareColumnNumber][measurementItem.AverageColumnOrderIndex.GetValue()] = averageAll[columnNameIndex];
                  }

                  if (measurementItem.IsSumCalculated.GetValue())
                  {
                    descriptionMeasurementsResult[objectCompareColumnNumber][measurementItem.SumColumnOrderIndex.GetValue()] = measurements[columnNameIndex];
                  }
                }
              }
            }
            finally
            {
              sourcePixels.Release();
              featureObjects.Release();
            }
          }
        }

        // send down measurement
        foreach (double[] measurementsArray in descriptionMeasurementsResult)
        {
          // The id is read back from column 0, which pair 0 wrote.
          int objectId = (int)measurementsArray[0];
          resultData.AddResultMeasurements(new SinglePlaneLocation(0, 0, 0, 0), objectId, measurementsArray);
        }

        // send down segmentation
        bool shouldCreateObjectOverlay = transformParameters.ShouldCreateObjectOverlay.GetValue();
        if (shouldCreateObjectOverlay)
        {
          // The defined objects are removed so that only the added features remain in the overlay.
          featureSegmentationObjects.RemoveFeatureByType(SegmentationType.DefinedObjects);

          resultData.AddResultSegmentationData(
            DefaultResultMaskName,
            featureSegmentationObjects,
            measurementMetaData);
        }
      }
      finally
      {
        featureObjectDescriptions.Release();
      }
    }

    /// <summary>
    /// Averages the feature measurements.
    /// </summary>
    /// <param name="objectFeaturesMeasurement">The measurements.</param>
    /// <returns>Averaged data.</returns>
    private double[] _AverageFeatureMeasurements(ICollection<double[]> objectFeaturesMeasurement)
    {
      // The result is sized for all features plus the count slot, and the count slot is left at 0.
      double[] feature = new double[MeasureDataLogCount];

      if (objectFeaturesMeasurement.Count == 0)
      {
        _InitializeArray(feature, 0);
      }
      else
      {
        for (int index = 0; index < _FeaturesCount; index++)
        {
          int arrayIndex = index;
          // The divide is by the number of features, so each value is a plain mean over the
          // features of one object.
          feature[arrayIndex] = objectFeaturesMeasurement.Sum(m => m[arrayIndex]) / objectFeaturesMeasurement.Count;
        }
      }

      return feature;
    }

    /// <summary>
    /// Sum the feature measurements.
    /// </summary>
    /// <param name="objectFeaturesMeasurement">The measurements.</param>
    /// <returns>Sum of data.</returns>
    private double[] _SumFeatureMeasurements(IEnumerable<double[]> objectFeaturesMeasurement)
    {
      double[] feature = new double[MeasureDataLogCount];

      double[][] measurements = objectFeaturesMeasurement.ToArray();
      for (int index = 0; index < _FeaturesCount; index++)
      {
        int arrayIndex = index;
        feature[arrayIndex] = measurements.Sum(m => m[arrayIndex]);
      }

      return feature;
    }

    /// <summary>
    /// Optimized for speed way to initialize arrays in high speed loops.
    /// </summary>
    /// <typeparam name="T">Type of array.</typeparam>
    /// <param name="array">The array.</param>
    /// <param name="value">The value to initialize with.</param>
    private void _InitializeArray<T>(IList<T> array, T value)
    {
      for (int i = 0; i < array.Count; i++)
      {
        array[i] = value;
      }
    }

    /// <summary>
    /// MeasureMaskInputParameters
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Naming",
      "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    private class MeasureMaskInputParameters : MeasureMaskInputParametersBase
    {
      /// <summary>
      /// Gets the Standard Area
      /// </summary>
      /// <value>The standard area.</value>
      public ValueParameter<double> StandardArea { get; private set; }

      /// <summary>
      /// Gets a value indicating whether should create object screen.
      /// </summary>
      /// <value>
      ///   <c>true</c> if a screen needs to be created otherwise, <c>false</c>.
      /// </value>
      public ValueParameter<bool> ShouldCreateObjectOverlay { get; private set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="MeasureMaskInputParameters"/> class.
      /// </summary>
      public MeasureMaskInputParameters()
      {
        StandardArea = ValueParameter<double>.Create(
                                       this,
                                       StandardAreaId,
                                       UserStrings.StandardAreaDisplayName,
                                       UserStrings.StandardAreaDescription,
                                       1.0);
        StandardArea.SetIsPersistent(true);

        ShouldCreateObjectOverlay = ValueParameter<bool>.Create(
                                                           this,
                                                           ShouldCreateObjectOverlayId,
                                                           UserStrings.ShouldCreateObjectOverlayName,
                                                           UserStrings.ShouldCreateObjectOverlayDescription,
                                                           true);
        ShouldCreateObjectOverlay.SetIsPersistent(true);
      }
    }

    /// <summary>
    /// MeasureMaskInputImageNames
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Naming",
      "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class MeasureMaskInputImageNames : InputImageNames
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="MeasureMaskInputImageNames" /> class.
      /// </summary>
      public MeasureMaskInputImageNames()
      {
        AddName(
                ObjectsImageId,
                UserStrings.MeasureMaskTransformImageName,
                UserStrings.MeasureMaskTransformDisplayName,
                UserStrings.MeasureMaskTransformImageName);
      }

      /// <summary>
      /// initialize object from Xml.
      /// </summary>
      /// <param name="xmlElement">The element to initialize from.</param>
      public override void FromXml(XElement xmlElement)
      {
        // The list is cleared first, so loading replaces the default row and does not add to it.
        Clear();
        base.FromXml(xmlElement);
        FromXmlHelper(xmlElement);
      }

      /// <summary>
      /// Copies the values from.
      /// </summary>
      /// <param name="sourceItem">The source item.</param>
      public override void CopyValuesFrom(IParameterBase sourceItem)
      {
        // The list is cleared first, so copying does not keep the default row.
        Clear();
        base.CopyValuesFrom(sourceItem);
        CopyValuesFromHelper(sourceItem);
      }
    }

    /// <summary>
    /// MeasureMaskInputMaskNames
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Naming",
      "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class MeasureMaskInputMaskNames : InputMaskNames
    {
      /// <summary>
      /// Gets the mask selector parameter
      /// </summary>
      /// <value>The object definition mask.</value>
      new public ValueParameter<string> ObjectDefinition
      {
        // The definition mask is always the first mask row, and the feature masks follow it.
        get { return this[0]; }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="MeasureMaskInputMaskNames" /> class.
      /// </summary>
      public MeasureMaskInputMaskNames()
      {
        AddName(
                ObjectDefinitionSelectorId,
                UserStrings.MeasureMaskTransformObjectsSelectorDisplayName,
                UserStrings.MeasureMaskTransformObjectsSelectorDisplayName,
                DefaultSourceMaskName);
      }

      /// <summary>
      /// initialize object from Xml.
      /// </summary>
      /// <param name="xmlElement">The element to initialize from.</param>
      public override void FromXml(XElement xmlElement)
      {
        Clear();
        base.FromXml(xmlElement);
        FromXmlHelper(xmlElement);
      }

      /// <summary>
      /// Copies the values from.
      /// </summary>
      /// <param name="sourceItem">The source item.</param>
      public override void CopyValuesFrom(IParameterBase sourceItem)
      {
        Clear();
        base.CopyValuesFrom(sourceItem);
        CopyValuesFromHelper(sourceItem);
      }
    }
  }
}
