/*
 * Shared base for mitotic index transforms. It defines two mask levels, interphase and mitotic,
 * each with a fixed display colour, and it gates use on a licence feature. Subclasses turn the
 * overlay and cell map from Run into output images.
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
	using MMPrims = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.MitoticIndex;

	public abstract partial class MitoticIndexTransformBase : TransformBase {
		/// <summary>
		/// Pixel values in the result mask: 1 marks interphase cells and 2 marks mitotic cells.
		/// </summary>
		protected const int MitoticIndexMaskLevelIntensityInterphase = 0x01;
		protected const int MitoticIndexMaskLevelIntensityMitotic = 0x02;

		/// <summary>
		/// Static and shared by all instances. The FeatureColorMapping property returns this same
		/// object.
		/// </summary>
		private static readonly Dictionary<int, Color> s_featureColorMapping = new Dictionary<int, Color> {
			{ MitoticIndexMaskLevelIntensityInterphase, Colors.Red },
			{ MitoticIndexMaskLevelIntensityMitotic, Colors.LightGreen }
		};

		protected MitoticIndexTransformBase(String uniqueId, Int32 version)
			: base(uniqueId, version) {
		}

		/// <summary>
		/// The transform is usable only while the licence enables the "Mitotic Index Application
		/// Module" feature.
		/// </summary>
		public override bool IsLicensed {
			get {
				return License.IsFeatureEnabled("Mitotic Index Application Module");
			}
		}

		/// <summary>
		/// Receives the overlay image from Run as featureResult, together with the cell map and the
		/// output mask names.
		/// </summary>
		protected abstract void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames);

		protected Dictionary<Int32, Color> FeatureColorMapping {
			get {
				return s_featureColorMapping;
			}
		}
	}
}
