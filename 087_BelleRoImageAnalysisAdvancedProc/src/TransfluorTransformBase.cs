/*
 * Runs the Transfluor analysis. Run checks the parameter and image-name types, loads two 16-bit
 * planes and validates all three feature groups. It then packs their settings into a Parameters
 * object and passes raw pixel pointers to ApplicationModules.Gpcr. On success, selected columns of
 * the returned result table become calibrated areas, the table goes to the sink, and the feature
 * and segmentation images go to the subclass's ProcessAndAddResultSegmentationData. Subclasses
 * also get the mask-level constants and a shared colour mapping for those outputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Gpcr;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
  public abstract class TransfluorTransformBase : TransformBase
  {
    /// <summary>
    /// These mask levels separate nuclei from pit and vesicle pixels on or outside nuclei, and they
    /// are the keys of FeatureColorMapping.
    /// </summary>
    protected const int TransfluorMaskLevelIntensityNuclei = 1;
    protected const int TransfluorMaskLevelIntensityPitsOnNuclei = 2;
    protected const int TransfluorMaskLevelIntensityPitsOutsideNuclei = 3;
    protected const int TransfluorMaskLevelIntensityVesiclesOnNuclei = 4;
    protected const int TransfluorMaskLevelIntensityVesiclesOutsideNuclei = 5;

    protected TransfluorTransformBase(string uniqueId, int version) : base(uniqueId, version) { }

    /// <summary>
    /// This subclass hook runs only after a successful Gpcr call. It receives the feature and
    /// segmented images that the call filled, plus the output mask names.
    /// </summary>
    protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

    /// <summary>
    /// Every instance and caller gets the same static dictionary. The on-nucleus and
    /// outside-nucleus levels share a colour: levels 2 and 3 are both white, and levels 4 and 5 are
    /// both red.
    /// </summary>
    protected Dictionary<int, Color> FeatureColorMapping { get { return s_featureColorMapping; } }

    private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color>()
      {
        { TransfluorMaskLevelIntensityNuclei, Colors.LightGreen },
        { TransfluorMaskLevelIntensityPitsOnNuclei, Colors.White },
        { TransfluorMaskLevelIntensityPitsOutsideNuclei, Colors.White },
        { TransfluorMaskLevelIntensityVesiclesOnNuclei, Colors.Red },
        { TransfluorMaskLevelIntensityVesiclesOutsideNuclei, Colors.Red },
      };

    public override bool IsLicensed
    {
      get
      {
        // The transform is available only when the license enables this named feature.
        return License.IsFeatureEnabled("Transfluor Application Module");
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
    public unsafe override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
    {
      // The base run happens first; the type checks below then throw ArgumentException for
      // parameters or image names of the wrong kind.
      base.Run(parameters, sourceData, resultData);

      var actualParameters = parameters.InputParameters as TransfluorInputParameters;
      if (actualParameters == null)
      {
        throw new ArgumentException("Transform parameters not valid for this transform");
      }

      // Entry 0 is the analysed plane and entry 1 is loaded as the dark plane; both are read as
      // 16-bit with their metadata.
      var imageNames = parameters.InputImageNames as MultipleInputImageNames;
      if (imageNames == null)
      {
        throw new ArgumentException("parameters do not match transform");
      }

      Pixels16 inputPixels;
      PlaneMetadata metadata;
      ObtainSourceDataAs16Bit(sourceData, imageNames[0].GetValue(), out inputPixels, out metadata);
      Pixels16 darkPixels;
      PlaneMetadata darkMetadata;
      ObtainSourceDataAs16Bit(sourceData, imageNames[1].GetValue(), out darkPixels, out darkMetadata);
      // Both output buffers, this one and featurePixels, take the input plane's width and height.
      var segmentedPixels = new Pixels16(inputPixels.Width, inputPixels.Height);

      // All three groups are validated before any value is read, so out-of-range settings throw
      // before the Gpcr call.
      if (!actualParameters.PitsFeature.Validate())
      {
        throw new ArgumentException("Pit values are out of range");
      }

      if (!actualParameters.VesiclesFeature.Validate())
      {
        throw new ArgumentException("Vesicle values are out of range");
      }

      if (!actualParameters.NuclearFeature.Validate())
      {
        throw new ArgumentException("Nuclear values are out of range");
      }

      // Pit feature
      var pitUse = actualParameters.PitsFeature.UseFeature.GetValue();
      // Widths come out in pixels through the plane metadata, so the same setting can give
      // different pixel widths for planes with different metadata.
      var pitApproximateMinimumWidth = actualParameters.PitsFeature.ApproximateMinimumWidthInPixels(metadata);
      var pitApproximateMaximumWidth = actualParameters.PitsFeature.ApproximateMaximumWidthInPixels(metadata);
      var pitMinimumIntensity = actualParameters.PitsFeature.Intensity.GetValue();

      // Vesicle feature
      var vesicleUse = actualParameters.VesiclesFeature.UseFeature.GetValue();
      var vesicleApproximateMinimumWidth = actualParameters.VesiclesFeature.ApproximateMinimumWidthInPixels(metadata);
      var vesicleApproximateMaximumWidth = actualParameters.VesiclesFeature.ApproximateMaximumWidthInPixels(metadata);
      var vesicleMinimumIntensity = actualParameters.VesiclesFeature.Intensity.GetValue();

      // Nuclear feature
      const bool nuclearUse = true;
      var nuclearApproximateMinimumWidth = actualParameters.NuclearFeature.ApproximateMinimumWidthInPixels(metadata);
      var nuclearApproximateMaximumWidth = actualParameters.NuclearFeature.ApproximateMaximumWidthInPixels(metadata);
      var nuclearMinIntensity = actualParameters.NuclearFeature.Intensity.GetValue();

      // pitCreateResultImage is always set true, and featurePixels is later handed to the
      // segmentation hook.
      var gpcrParameters = new Parameters()
      {
        pitUse = pitUse,
        pitApproximateMinimumWidth = pitApproximateMinimumWidth,
        pitApproximateMaximumWidth = pitApproximateMaximumWidth,
        pitMinimumIntensity = pitMinimumIntensity,
        vesicleUse = vesicleUse,
        vesicleApproximateMinimumWidth = vesicleApproximateMinimumWidth,
        vesicleMinimumIntensity = vesicleMinimumIntensity,
        vesicleApproximateMaximumWidth = vesicleApproximateMaximumWidth,
        nuclearUseImage = nuclearUse,
        nuclearApproximateMinimumWidth = nuclearApproximateMinimumWidth,
        nuclearApproximateMaximumWidth = nuclearApproximateMaximumWidth,
        nuclearMinIntensity = nuclearMinIntensity,
        pitCreateResultImage = true,
        rootAlgorithm = actualParameters.RootAlgorithmType.EnumValue
      };

      // The table starts null and is passed by ref so the Gpcr call can supply it.
      double[][] results = null;

      var featurePixels = new Pixels16(inputPixels.Width, inputPixels.Height);
      // ToPointer passes raw pointers to each buffer, which is why Run is declared unsafe; a false
      // return is turned into a TransformFunctionException.
      if (ApplicationModules.Gpcr(
        inputPixels.PixelData.ToPointer(), inputPixels.Width, inputPixels.Height, inputPixels.BitDepth, // In
        darkPixels.PixelData.ToPointer(), darkPixels.Width, darkPixels.Height, darkPixels.BitDepth,
        featurePixels.PixelData.ToPointer(), featurePixels.Width, featurePixels.Height, featurePixels.BitDepth,
        segmentedPixels.PixelData.ToPointer(), segmentedPixels.Width, segmentedPixels.Height, segmentedPixels.BitDepth,
        gpcrParameters,
        ref results))  // Out
      {
        // Columns 2, 6 and 9 are converted to calibrated area using the input plane's metadata
        // before the table is added to the sink.
        Calibration.ConvertToCalibratedArea(metadata, results, new[] { 2, 6, 9 });
        AddCellDataResults(resultData, results);
        ProcessAndAddResultSegmentationData(resultData, metadata, featurePixels, segmentedPixels, parameters.OutputMaskNames);
      }
      else
      {
        throw new TransformFunctionException("An error occurred while running transform");
      }

      // The two loaded planes are released once the results have been handed off; the feature and
      // segmented buffers go to the hook instead.
      inputPixels.Release();
      darkPixels.Release();
    }

  }
}
