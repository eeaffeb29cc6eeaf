namespace BelleRo.ImageAnalysis.Transforms
{
	using Core;
	using System.Diagnostics.CodeAnalysis;
	using Utilities.Parameters;
	using Utilities.Transforms;

	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class AutoFindInputParameters : InputParametersBase
	{
		private const string StandardAreaId = "StandardArea";
		public ValueParameter<bool> IsAutoCalculated
		{
			get;
			private set;
		}
		public FeatureDecorator BlobFeatures
		{
			get;
			private set;
		}
		public ValueParameter<bool> ApplyShadingCorrection
		{
			get;
			private set;
		}
		public ValueParameter<double> StandardArea
		{
			get;
			private set;
		}
		private const string _autoCalculationID = "AutoCalculation";
		private const string _shadingCorrectionID = "ShadingCorrection";

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoFindInputParameters"/> class.
		/// </summary>
		public AutoFindInputParameters()
		{
			// Widths are given in microns and become pixels only at run time, through the plane
			// calibration. Changing these defaults changes results for every new parameter set
			// that keeps them.
			BlobFeatures = new FeatureDecorator(
				this,
				UserStrings.AutoFindBlobFeaturesisplayName,
				"ApproxMinWidth", 5,	// min, default values (in microns)
				"ApproxMaxWidth", 30,	// max, default values (microns)
				"MinNucleusIntensity", 100, null, true);// min, default values, null unit, true => avail 0 to 65535 scale

			// Column ids get the "Blob" prefix, so renaming it changes the column names that saved
			// results and exports see.
			BlobFeatures.GenerateColumnInfoIds("Blob");

			// Intensity is not used for this transform.
			BlobFeatures.Intensity.SetIsVisible(false);
			// Hidden is not enough here: the intensity feature must also be unavailable and
			// read-only, so it can never be set from outside the UI.
			BlobFeatures.Intensity.SetIsAvailable(false);
			BlobFeatures.Intensity.SetIsModifiable(false);

			// Is auto calculation enabled. If not, user should have an option to enter approx width
			IsAutoCalculated = ValueParameter<bool>.Create(this,
				_autoCalculationID,
				UserStrings.AutoFindAutoCalculationDisplayName,
				UserStrings.AutoFindAutoCalculationDescription,
				Facets.Visible | Facets.Available | Facets.Modifiable | Facets.Persistent,
				true,
				null,
				null);
			// This extended-data key and text label the parameter's column. Stored results may
			// rely on them, so keep them stable.
			IsAutoCalculated.SetExtendedData("InputColumnNameAndId", "Auto Calculated");

			StandardArea = ValueParameter<double>.Create(this,
				StandardAreaId,
				UserStrings.StandardAreaDisplayName,
				UserStrings.StandardAreaDescription,
				1);
			// Persisted so a saved standard area comes back; Run passes it unchanged to the
			// morphometry calculation.
			StandardArea.SetIsPersistent(true);
			StandardArea.SetExtendedData("InputColumnNameAndId", "Standard Area Value");

			ApplyShadingCorrection = ValueParameter<bool>.Create(this, 
				_shadingCorrectionID, 
				UserStrings.AutoFindApplyShadingCorrectionDisplayName,
				UserStrings.AutoFindApplyShadingCorrectionDescription,
				Facets.Visible | Facets.Available | Facets.Modifiable | Facets.Persistent,
				true,
				null,
				null);
			ApplyShadingCorrection.SetExtendedData("InputColumnNameAndId", "Shading Correction");

			IsAutoCalculated.ValuePropertyChanged += _HandleAutoCalculationValueChanged;
			// Called once by hand so the initial editability matches the default true value. The
			// event only fires on later changes.
			_HandleAutoCalculationValueChanged(null, null);
		}

		/// <summary>
		/// In auto mode the widths, shading flag and find button are locked. Only manual mode lets
		/// the user set them.
		/// </summary>
		private void _HandleAutoCalculationValueChanged(object sender, ValuePropertyChangedEventArgs e)
		{
			BlobFeatures.ApproximateMinimumWidth.SetIsModifiable(!IsAutoCalculated.GetValue());
			BlobFeatures.ApproximateMaximumWidth.SetIsModifiable(!IsAutoCalculated.GetValue());
			ApplyShadingCorrection.SetIsModifiable(!IsAutoCalculated.GetValue());

			//Auto find button should show only in manual mode. I.e., when auto calculation is false
			//By default auto calc is true (i.e., AutoFindControl will be hidden by default)
			BlobFeatures.StartAutoFindControl.SetIsModifiable(!IsAutoCalculated.GetValue());
			BlobFeatures.StartAutoFindControl.SetIsVisible(!IsAutoCalculated.GetValue());
			BlobFeatures.StartAutoFindControl.SetIsAvailable(!IsAutoCalculated.GetValue());
		}
	}
}
