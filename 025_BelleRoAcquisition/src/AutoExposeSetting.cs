using System;
using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Saves the settings for a particular instance of AutoExpose.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class AutoExposeSetting : ParameterSuite
	{
		/// <summary>
		/// Unique identifier for the target intensity parameter.
		/// </summary>
		private const string TargetIntensityID = "TargetIntensity";
		/// <summary>
		/// Unique identifier of the autoexpose initial exposure parameter.
		/// </summary>
		private const string AutoExposeInitialExposureID = "InitialExposure";
		/// <summary>
		/// Unique identifier of the autoexpose maximum exposure parameter.
		/// </summary>
		private const string AutoExposeMaximumExposureID = "MaximumExposure";
		/// <summary>
		/// Initializes a new instance of the AutoExposeSetting class.
		/// </summary>
		public AutoExposeSetting()
			: base("AutoExposeSetting")
		{
			// Default target 3000. Limits are 0 to Int32.MaxValue, and targets at or above the
			// camera maximum are rejected at run time.
			TargetIntensity = ValueParameter<int>.Create(
				this,
				TargetIntensityID,
				UserStrings.AutoExposeTargetIntensityDisplayName,
				UserStrings.AutoExposeTargetIntensityDescription,
				Facets.Visible, 3000, new FixedLimitInt(0, Int32.MaxValue), null);
			// Starting exposure defaults to 5 with a floor of 1, matching the runner's minimum
			// exposure.
			InitialExposure = ValueParameter<double>.Create(
				this,
				AutoExposeInitialExposureID,
				UserStrings.AutoExposeInitialExposureDisplayName,
				UserStrings.AutoExposeInitialExposureDescription,
				Facets.Visible, 5, new FixedLimitDouble(1, Double.MaxValue), null);
			// Maximum defaults to 10000 with a floor of 2, which keeps it above the minimum
			// exposure of 1 that the calculator requires.
			MaximumExposure = ValueParameter<double>.Create(
				this,
				AutoExposeMaximumExposureID,
				UserStrings.AutoExposeMaximumExposureDisplayName,
				UserStrings.AutoExposeMaximumExposureDescription,
				Facets.Visible, 10000, new FixedLimitDouble(2, Double.MaxValue), null);
		}
		/// <summary>
		/// Gets the target intensity.
		/// </summary>
		/// <value>The target intensity.</value>
		[Scriptable]
		public ValueParameter<int> TargetIntensity { get; private set; }
		/// <summary>
		/// Gets the initial exposure.
		/// </summary>
		/// <value>The initial exposure.</value>
		[Scriptable]
		public ValueParameter<double> InitialExposure { get; private set; }
		/// <summary>
		/// Gets the maximum exposure.
		/// </summary>
		/// <value>The maximum exposure.</value>
		[Scriptable]
		public ValueParameter<double> MaximumExposure { get; private set; }
		/// <summary>
		/// Copy the setting to this AutoExposeSetting.
		/// </summary>
		public void CopySetting(AutoExposeSetting setting)
		{
			if (setting == null)
			{
				throw new ArgumentNullException("setting");
			}
			// Values are copied in this order. Each SetValue is subject to its parameter's limits.
			TargetIntensity.SetValue(setting.TargetIntensity.GetValue());
			InitialExposure.SetValue(setting.InitialExposure.GetValue());
			MaximumExposure.SetValue(setting.MaximumExposure.GetValue());
		}
	}
}
