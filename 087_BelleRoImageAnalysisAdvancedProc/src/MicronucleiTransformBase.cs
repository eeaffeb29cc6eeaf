/*
 * Shared base for micronucleus transforms. It defines the mask levels used in the segmentation
 * output and a fixed colour for each level, and it makes licensing depend on a named feature. It
 * leaves the building of output images to subclasses through ProcessAndAddResultSegmentationData,
 * which the Run part calls with the native routine's feature, overlay and cell-map images.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Media;
	using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
	using BelleRo.ImageAnalysis.Core;
	using BelleRo.Licensing;
	using License = BelleRo.Licensing.License;
	using BelleRo.Utilities.BaseTypes;
	using BelleRo.Utilities.Image;
	using BelleRo.Utilities.Image.Arithmetic;
	using BelleRo.Utilities.Parameters;
	using BelleRo.Utilities.Transforms;
	using MMPrims = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Micronuclei;

	public abstract partial class MicronucleiTransformBase : TransformBase {
		/// <summary>
		/// Pixel values that mark each cell category in the result masks, running from 1 to 10. The
		/// probe A plus probe B level is 0x0A.
		/// </summary>
		protected const int MicronucleiMaskLevelIntensityMononucleated = 0x01;
		protected const int MicronucleiMaskLevelIntensityBinucleated = 0x02;
		protected const int MicronucleiMaskLevelIntensityMultinucleated = 0x03;
		protected const int MicronucleiMaskLevelIntensityMitotic = 0x04;
		protected const int MicronucleiMaskLevelIntensityMicronuclei = 0x05;
		protected const int MicronucleiMaskLevelIntensityApoptotic = 0x06;
		protected const int MicronucleiMaskLevelIntensityNecrotic = 0x07;
		protected const int MicronucleiMaskLevelIntensityProbeA = 0x08;
		protected const int MicronucleiMaskLevelIntensityProbeB = 0x09;
		protected const int MicronucleiMaskLevelIntensityProbeAB = 0x0A;

		/// <summary>
		/// One static dictionary shared by every instance and subclass, with one colour for each
		/// mask level.
		/// </summary>
		private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color> {
			{ MicronucleiMaskLevelIntensityMononucleated, Color.FromRgb(0xC0, 0xC0, 0xE0) },
			{ MicronucleiMaskLevelIntensityBinucleated, Color.FromRgb(0xDC, 0x60, 0x00) },
			{ MicronucleiMaskLevelIntensityMultinucleated, Color.FromRgb(0x00, 0xFF, 0x80) },
			{ MicronucleiMaskLevelIntensityMitotic, Color.FromRgb(0x6E, 0x64, 0xF0) },
			{ MicronucleiMaskLevelIntensityMicronuclei, Colors.Red },
			{ MicronucleiMaskLevelIntensityApoptotic, Color.FromRgb(0xC8, 0x0A, 0xF0) },
			{ MicronucleiMaskLevelIntensityNecrotic, Colors.Lime },
			{ MicronucleiMaskLevelIntensityProbeA, Colors.Green },
			{ MicronucleiMaskLevelIntensityProbeB, Colors.Cyan },
			{ MicronucleiMaskLevelIntensityProbeAB, Colors.Maroon }
		};

		protected MicronucleiTransformBase(String uniqueId, Int32 version)
			: base(uniqueId, version) {
		}

		/// <summary>
		/// The transform reports itself as usable only while the licence enables the "Micronuclei
		/// Application Module" feature.
		/// </summary>
		public override bool IsLicensed {
			get {
				return License.IsFeatureEnabled("Micronuclei Application Module");
			}
		}

		/// <summary>
		/// Called once per Run after the results are stored. The implementation decides which of
		/// the three images become outputs under the given mask names.
		/// </summary>
		protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels overlayResult, Pixels cellMap, StringParameterSuite outputNames);

		/// <summary>
		/// Returns the shared static dictionary itself, so any change made through it is seen by
		/// every instance.
		/// </summary>
		protected Dictionary<Int32, Color> FeatureColorMapping {
			get {
				return s_featureColorMapping;
			}
		}
	}
}
