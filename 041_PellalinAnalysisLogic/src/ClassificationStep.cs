/*
 * Holds the classification settings of an analysis as parameters, trains a classifier from
 * user-marked objects, reruns it on datasets, and checks that a stored model still fits the
 * current channels. CreateAndApplyClassification builds a trainer through the injected factory,
 * stores the returned training parameters (which also fill the two label parameters) and turns the
 * step on. GetValidationState compares the transform's ordered column names with those stored at
 * training time and records any mismatch in ClassificationError, which RunClassification checks
 * before running a model. ValidationResponse carries the valid or invalid outcome with its message
 * and tooltip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using Pellalin.Transforms;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using GALRARIX.ImagingDeviceInterface;


namespace Pellalin.Analysis.Logic
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class ClassificationStep : ParameterSuite, IMiniMaxAnalysisStep
	{
		private const string _NameId = "NameId";
		private const string _IsPresentId = "IsPresentId";
		private const string _IsEnabledId = "IsEnabledId";
		private const string _ClassificationStepId = "ClassificationStepId";
		private const string _ClassificationLabel1Id = "ClassificationLabel1";
		private const string _ClassificationLabel2Id = "ClassificationLabel2";
		private ClassificationTrainingParameters _classificationTrainingParameters;


		/// <summary>
		/// Builds a trainer for a set of datasets; tests can pass their own, otherwise the
		/// constructor falls back to ClassificationTrainer.
		/// </summary>
		internal delegate IClassificationTrainer ClassificationFactory(IEnumerable<IDataset> datasets);
		private readonly ClassificationFactory _classificationFactory;

#region ValidationInfo
		/// <summary>
		/// Gets/sets whether the classification selections are valid.
		/// </summary>
		public bool AreClassificationSelectionsValid { get; set; }

#endregion

		public ValueParameter<string> Name { get; private set; }

		public ValueParameter<bool> IsPresent { get; private set; }

		public ValueParameter<bool> IsEnabled { get; private set; }

		public ClassificationTrainingParameters ClassificationTrainingParameters		
		{
			get
			{
			    return _classificationTrainingParameters;
			}
		    // Besides storing the value, copies the label names of the first two key-info entries
		    // into ClassificationLabel1 and ClassificationLabel2; with null or fewer than two
		    // entries the labels keep their current values.
		    private set
		    {
		        _classificationTrainingParameters = value;
		        if (value == null)
		        {
		            return;
		        }

                var infoArray = value.ClassificationKeyInfoCollection.Values.ToArray();

                if (infoArray.Length < 2)
                {
                    return;
                }

                ClassificationLabel1.SetValue(infoArray[0].LabelName);
                ClassificationLabel2.SetValue(infoArray[1].LabelName);
		    }
		}


		public ValueParameter<string> ClassificationLabel1 { get; private set; }
		public ValueParameter<string> ClassificationLabel2 { get; private set; }

		/// <summary>
		/// Gets the "Exclude" group name used for classification.
		/// </summary>
		public static string ClassificationExcludeLabel
		{
			get { return UserStrings.ClassificationExcludeGroupName; }
		}

        public IDictionary<int, Color> ClassificationKeyToColorDictionary
	    {
	        get { return _classificationKeyToColorDictionary; }
	    }

        /// <summary>
        /// Keys 2, 3 and 4 map the first category, the second category and the excluded group to
        /// their colors; CreateAndApplyClassification passes keys and colors as two lists, and
        /// since a dictionary's Keys and Values enumerate in matching order, index i of both lists
        /// refers to the same entry.
        /// </summary>
        private readonly IDictionary<int, Color> _classificationKeyToColorDictionary = new Dictionary<int, Color>()
        {
            {2, BelleRo.Globals.ColorConstant.Category1Color},
            {3, BelleRo.Globals.ColorConstant.Category2Color},
            {4, BelleRo.Globals.ColorConstant.ExcludedColor}
        };

		//Internal constructor for unit testing, that takes the trainer factory as a parameter.
		internal ClassificationStep(ClassificationFactory classificationFactory = null)
			: base(_ClassificationStepId)
		{
			_classificationFactory = classificationFactory ?? (d => new ClassificationTrainer(d));

            IsPresent = ValueParameter<bool>.Create(this, _IsPresentId, string.Empty, string.Empty, true);
            Name = ValueParameter<string>.Create(this, _NameId, UserStrings.ClassificationStepName,
	            UserStrings.ClassificationStepDescription, string.Empty);
			IsEnabled = ValueParameter<bool>.Create(this, _IsEnabledId, UserStrings.ClassificationIsEnabledDisplayName,
				UserStrings.ClassificationIsEnabledDescription, false);
			ClassificationTrainingParameters = new ClassificationTrainingParameters();

			//Constructor the limiters, so that each selection limits the options of the other selections.
			var classSelectionLimit1 = new ClassificationLabelLimiter(null);
			// Each label accepts free text as well as offered choices, and its limiter narrows
			// those choices using the other label.
			ClassificationLabel1 = ValueParameter<string>.Create(this, _ClassificationLabel1Id, string.Empty, UserStrings.ClassificationTypeADescription,
				Facets.DefaultFlags | Facets.AllowArbitraryText, UserStrings.ClassificationTypeAGroupName,
				classSelectionLimit1);

			var classSelectionLimit2 = new ClassificationLabelLimiter(ClassificationLabel1);
			ClassificationLabel2 = ValueParameter<string>.Create(this, _ClassificationLabel2Id, string.Empty, UserStrings.ClassificationTypeBDescription,
				Facets.DefaultFlags | Facets.AllowArbitraryText, UserStrings.ClassificationTypeBGroupName,
				classSelectionLimit2);

			// The first limiter was built before ClassificationLabel2 existed, so its sibling is
			// attached here to make the limiting work in both directions.
			classSelectionLimit1.SetSiblingParameter(ClassificationLabel2);
		}



		/// <summary>
		/// Run the machine learning classification trainer on the given datasets using the
		/// specified classification training parameters. This should only be called after the
		/// step has been configured by the user.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
		public void RunClassification(
			IEnumerable<IDataset> datasets, ClassificationTrainingParameters classificationTraining)
		{
			if (datasets == null)
			{
				throw new ArgumentNullException("datasets");
			}

			// Returns without doing anything when classification is off, no model has been
			// trained, or the last validation found a channel mismatch; ClassificationError starts
			// out null, which IsNullOrEmpty treats as no error, so runs go ahead until
			// GetValidationState flags one.
			if (!classificationTraining.UseClassification
				|| string.IsNullOrEmpty(classificationTraining.ClassificationModel)
				|| !string.IsNullOrEmpty(ClassificationError))
			{
				return;
			}

			var trainer = _classificationFactory(datasets);
			trainer.RunClassification(classificationTraining);
		}

		internal void RefreshClassification(IEnumerable<IDataset> datasets)
		{
			// Reruns with the parameters stored on this step, as MeasurementSelectionStep does
			// when it refreshes classification.
			RunClassification(datasets, ClassificationTrainingParameters);
		}

		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "datasets")]
		public void CreateAndApplyClassification(IEnumerable<IDataset> datasets, IList<ObjectSelectionDictionary> objectClassifications)
		{
			if (datasets == null)
			{
				throw new ArgumentNullException("datasets");
			}

			// The order here, first label, second label, then the exclude group, matches the order
			// in which keys 2, 3 and 4 were added to the color dictionary, so each name lines up
			// by position with its key and color.
			var classificationNames = new List<string>()
				{
					ClassificationLabel1.GetValue(),
					ClassificationLabel2.GetValue(),
					ClassificationExcludeLabel
				};

			var trainer = _classificationFactory(datasets);
			// Storing the result through the property setter also refreshes the two label
			// parameters from the trained key info.
			ClassificationTrainingParameters = trainer.TrainAndRunClassification(classificationNames, ClassificationKeyToColorDictionary.Values.ToList(), ClassificationKeyToColorDictionary.Keys.ToList(), objectClassifications);
			
			IsEnabled.SetValue(true);
		}

		public void UpdateClassificationTrainingParameters(ClassificationTrainingParameters classificationTrainingParameters)
		{
			ClassificationTrainingParameters = classificationTrainingParameters;
		}

		/// <summary>
		/// Validation only matters when classification is on and a model exists; otherwise
		/// GetValidationState reports valid at once.
		/// </summary>
		public bool IsValidationNeeded()
		{
			return ClassificationTrainingParameters.UseClassification
				   && !string.IsNullOrEmpty(ClassificationTrainingParameters.ClassificationModel);
		}

		public IValidationResponse GetValidationState(double selectedWavelengthForFind,
													  IAnalysisInputParameters currentAvailableWavelengths)
		{
			if (!IsValidationNeeded())
			{
				return ValidationResponse.ValidResponse;
			}

			// The columns are always taken from the transform registered under the cell counting
			// id.
			IMachineLearningTransform colocValTransform = _GetTransform();

			// Get classification channel names.
			var classificationCols =
				colocValTransform.GetOrderedMeasurementColumnNames(selectedWavelengthForFind,
															currentAvailableWavelengths.Channels.Select(
																_NormalizedWavelength)).ToList();

			// Consistent means the same count and the same name at every index; for example,
			// stored A, B against current A, C fails at index 1, and A, B against A, B, C fails on
			// count.
			bool isConsistent = ((classificationCols.Count == ClassificationTrainingParameters.ClassificationResultColumnNames.Count)
								 && !classificationCols.Where((n, i) => n != ClassificationTrainingParameters.ClassificationResultColumnNames[i]).Any());

			// Cleared on success so that a later RunClassification is not blocked by an earlier
			// mismatch.
			ClassificationError = isConsistent ? string.Empty : UserStrings.ClassificationErrorText;

			if (!isConsistent)
			{
				return ValidationResponse.CreateInvalidResponse(string.Empty,
																UserStrings.ToolTip_ErrorIcon_ClassificationChannelMismatch);
			}

			return ValidationResponse.ValidResponse;
		}


		public string ClassificationError { get; private set; }

		private double _NormalizedWavelength(ChannelInfo channelInfo)
		{
			// Normalize HAL by rouding down (so not to miss differences that don't change correct rounding).
			return channelInfo.IsTransmittedLight
				? 0.0
				: Math.Floor(channelInfo.EmissionWavelength);
		}

		private IMachineLearningTransform _GetTransform()
		{
			ITransformFunction fct = TransformCatalog.Catalog.GetTransformByUniqueId("MachineLearning.TLCountCells");

			// The as cast yields null if the catalog entry does not implement
			// IMachineLearningTransform.
			return fct as IMachineLearningTransform;
		}

        
    }

	/// <summary>
	/// Outcome of a step's validation: a valid flag plus a message for the results pane and a
	/// tooltip for the error icon.
	/// </summary>
	internal class ValidationResponse 
		: IValidationResponse
	{
		public static IValidationResponse ValidResponse
		{
			get { return s_validResponse; }
		}

		/// <summary>
        /// Generates an invalid ValidationResponse, with the given message (which is used in the validation results pane) and tooltipText (which is used for the balloon tooltip description on hover for the validation icon).
		/// </summary>
		/// <param name="message"></param>
		/// <param name="tooltipText"></param>
        public static IValidationResponse CreateInvalidResponse(string message, string tooltipText)
		{
			return new ValidationResponse(false, message, tooltipText);
		}

		private ValidationResponse(bool isValid, string message, string tooltipText)
		{
			IsValid = isValid;
			Message = message;
			ToolTip = tooltipText;			
		}

		/// <summary>
		/// One shared instance serves every valid result, since it carries no message or tooltip.
		/// </summary>
		private static readonly IValidationResponse s_validResponse = new ValidationResponse(true, string.Empty, string.Empty);

		public bool IsValid { get; protected set; }
		public string Message { get; protected set; }
		public string ToolTip { get; protected set; }
	}
}
