/*
 * Exposes the object-mask stage of angiogenesis analysis as a shared MEF transform. It builds
 * default parameters with one hidden input image and four named output masks. It then turns the
 * base class's feature result into those masks. The mask names in s_resultMaskNames pair by index
 * with the level lists in ProcessAndAddResultSegmentationData, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// The Angiogenesis Transform, providing objects
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ITransformFunction))]
	public class AngiogenesisObjectsTransform : AngiogenesisTransformBase
	{
		#region Constants

		private const int _version = 1;
		private static readonly List<string> s_resultMaskNames = new List<string>()
		    {
				UserStrings.AngiogenesisObjectsVesselsDisplayName,
				UserStrings.AngiogenesisObjectsNodesDisplayName,
				UserStrings.AngiogenesisObjectsSegmentsDisplayName,
				UserStrings.AngiogenesisObjectsJunctionsDisplayName
			};

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AngiogenesisObjectsTransform class.
		/// </summary>
		public AngiogenesisObjectsTransform()
			: base("ApplicationModuleObjects.Angiogenesis", _version)
		{
			Properties = new TransformBaseProperties(UserStrings.AngiogenesisObjectsTransformDisplayName, _version, false, true, new List<string>(), true, false, false, true, false, true);
		}

		#endregion
		#region Methods

		/// <summary>
		/// Creates the default transform parameter list used when there is no previous record of the transform being used.
		/// </summary>
		/// <returns>
		/// A default transform parameter list.
		/// </returns>
		public override TransformParameters CreateDefaultParameterList()
		{
			base.CreateDefaultParameterList();
			// Hidden from the UI, so the user cannot pick a different input image for this stage.
			var inputImageNames = new SingleInputImageName(UserStrings.AngiogenesisTransformDisplayName,
															UserStrings.AngiogenesisObjectsTransformDisplayName)
			                      	{UiIsVisible = false};
			var outputMaskNames = new MultipleOutputMaskNames(s_resultMaskNames,
															  UserStrings.AngiogenesisObjectsTransformDisplayName);

			return new TransformParameters(UserStrings.AngiogenesisObjectsTransformDisplayName, UniqueId,
											Version,
											new AngiogenesisInputParameters(), inputImageNames,
											new InputMaskNames(), new OutputImageNames(), outputMaskNames);
		}

		protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
																	Pixels featureResult, StringParameterSuite outputNames)
		{
			// Each list holds the featureResult levels that go into one mask, and levels may
			// appear in more than one mask: level 2 lands in both vessels and segments, and level
			// 3 in both vessels and junctions.
			var vessels = new List<int> { 4, 2, 3 };
			var nodes = new List<int> { 1 };
			var segments = new List<int> { 2 };
			var junctions = new List<int> { 3 };
			// The order vessels, nodes, segments, junctions matches the default name order in
			// s_resultMaskNames.
			var range = new List<IList<int>> { vessels, nodes, segments, junctions };
			// Reads the current mask names in their stored order. Range and names are handed over
			// side by side and are paired by position.
			var names = (from ValueParameter<string> name in outputNames select name.GetValue()).ToList();
			AnalysisHelperFunctions.CreateResultMasks(featureResult, range, resultData, names, metadata);
		}
		#endregion
	}
}
