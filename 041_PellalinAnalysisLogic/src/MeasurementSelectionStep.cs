/*
 * Provides the measurement-selection step, which owns only a name and presence flag and forwards
 * most work to its parent analysis. It builds a dataset's summary table from plane metadata,
 * starts segmentation with the parent's configuration and a transform chosen by analysis type, and
 * reruns classification through the parent's ClassificationStep with that step's stored
 * parameters. Its validation always reports valid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Pellalin.Transforms;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class MeasurementSelectionStep : ParameterSuite, IMiniMaxAnalysisStep
	{
		private const string _MeasurementSelectionStepId = "MeasurementSelectionStepId";
		private const string _NameId = "NameId";
		private const string _IsPresentId = "IsPresentId";

		public ValueParameter<string> Name { get; private set; }
		public ValueParameter<bool> IsPresent { get; private set; }

		internal IMiniMaxAnalysis ParentAnalysis { get; private set; }


		internal MeasurementSelectionStep(IMiniMaxAnalysis parentAnalysis) 
            : base(_MeasurementSelectionStepId)
		{
			// A parent is required because the summary, segmentation and classification members
			// all read from it.
			if (parentAnalysis == null)
			{
				throw new ArgumentNullException("parentAnalysis");
			}

			ParentAnalysis = parentAnalysis;

			IsPresent = ValueParameter<bool>.Create(this, _IsPresentId, string.Empty, string.Empty, true);
			Name = ValueParameter<string>.Create(this, _NameId, UserStrings.MeasurementSelectionStep_DisplayName,
		            UserStrings.MeasurementSelectionStep_Description, string.Empty);
		}

		public SelectableCollectionParameter<SummaryMeasurementInfo> AvailableSummaryMeasurements
		{
			get
			{
		        return ParentAnalysis.AvailableSummaryMeasurements;
			}
		}

		public string GetConfigurationString
		{
			get { return ParentAnalysis.GetConfigurationString(); }
		}

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
		public DataTable GetSummaryDataTable(IDataset dataset)
		{
			if (dataset == null)
			{
				return null;
			}

			// Defaults used when metadata is missing: a 1024 by 1024 image, that is 1,048,576
			// pixels, at 1 square micron per pixel.
			double area = 1024*1024;
			double micronsPerPixelSquared = 1;
			var location = new SinglePlaneLocation(0, 0, 0, 0);
			PlaneMetadata plane;

            // Microscope server stores the results of the minimax output dataset FindModule analysis in the metadata, so we just grab the metadata from the minimax to determine these analysis results.
			try
			{
				// Reads the metadata of the plane at location indices all zero; an
				// ArgumentException from the read ends the method with null instead of a table.
				plane = SynchronousPlaneDataAccess.GetMetadataFromDataset(dataset, location);
			}
			catch (ArgumentException)
			{
				return null;
			}

			if (plane != null)
			{
				var metadata = plane.Data;

				object spatialCalibrationX;
				object spatialCalibrationY;
				if (metadata.TryGetValue("SpatialCalibrationX", out spatialCalibrationX)
					&& metadata.TryGetValue("SpatialCalibrationY", out spatialCalibrationY))
				{
					// Pixel area in square microns is the product of both calibrations, so 0.5 by
					// 0.4 gives 0.2; both keys must be present, otherwise the default of 1 stays.
					micronsPerPixelSquared = Convert.ToDouble(spatialCalibrationX, System.Globalization.CultureInfo.InvariantCulture)
											 *
											 Convert.ToDouble(spatialCalibrationY, System.Globalization.CultureInfo.InvariantCulture);
				}

				object width;
				object height;
				if (metadata.TryGetValue("Width", out width)
				    && metadata.TryGetValue("Height", out height))
				{
					// For example, a width of 2048 and a height of 1536 give 3,145,728 pixels.
					area = Convert.ToInt32(width, System.Globalization.CultureInfo.InvariantCulture)*
					       Convert.ToInt32(height, System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			return SummaryResultsUtilities.CreateSummaryTable(dataset, ParentAnalysis, area, micronsPerPixelSquared);
		}

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
        public void RunSegmentation(IEnumerable<IDataset> datasets)
		{
			var config = SegmentationConfiguration;
			string transformId = _GetTransformId();

			// SegmentationConfiguration is read once so that the factory and the trainer get the
			// same object; it is null when the parent is not a MiniMaxAnalysisBase.
			ISegmentationTrainer trainer = SegmentationTrainerFactory.Create(config);
			trainer.RunSegmentation(datasets, ParentAnalysis.SelectedWavelengthForFind.GetValue(), transformId, config);
		}

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
		public void RunClassification(IEnumerable<IDataset> datasets)
		{
			// Does nothing when the parent has no ClassificationStep.
			var step = ParentAnalysis.GetStep<ClassificationStep>();

			if (step != null)
			{
				step.RefreshClassification(datasets);
			}
		}

		public SegmentationConfigurationBase SegmentationConfiguration
		{
			get
			{
				var miniMaxAnalysis = ParentAnalysis as MiniMaxAnalysisBase;
				if (miniMaxAnalysis != null)
				{
					return miniMaxAnalysis.GetSegmentationConfiguration();
				}

				return null;
			}
		}

		private string _GetTransformId()
		{
			// Per-object analyses use the cell counting transform; every other analysis type uses
			// the confluency one.
			string transformId = 
				ParentAnalysis.AnalysisType.GetValueAsEnum() == AnalysisType.PerObject ? "MachineLearning.TLCountCells" : "MachineLearning.TLConfluency";

			return transformId;
		}

		/// <summary>
		/// No checks apply to this step, so it always reports valid.
		/// </summary>
		public IValidationResponse GetValidationState(double selectedWavelengthForFind, IAnalysisInputParameters currentAvailableWavelengths)
		{
			return ValidationResponse.ValidResponse;
		}
    }
}
