using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.NX.Logic;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Represents the reserved "Sources" step in custom analysis.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SourcesCustomTransformStep : ParameterSuite, ICustomTransformStep
    {
        #region Fields

        /// <summary>
        /// Fixed first step of a custom analysis that supplies the source images; it cannot be
        /// deleted.
        /// </summary>
        private readonly CustomAnalysis _customAnalysis;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the SourcesCustomTransformStep class.
        /// </summary>
        public SourcesCustomTransformStep(
            CustomAnalysis customAnalysis, 
            int timeStep, int maxTimeStep, 
            int stageStep, int maxStageStep, 
            int zStep, int maxZStep,
            CustomTransform transform) :
            base("step0")
        {
            if (customAnalysis == null)
            {
                throw new ArgumentNullException("customAnalysis");
            }
            if (transform == null)
            {
                throw new ArgumentNullException("transform");
            }
            
            _customAnalysis = customAnalysis;
            
            var parameters = new SourcesStepParameters(
                timeStep, maxTimeStep,
                stageStep, maxStageStep,
                zStep, maxZStep,
                transform.Definition.TransformInputImageNames,
                customAnalysis.SelectNewSourceImage);
            // Any change to the source parameters marks every later step as modified.
            parameters.ValuePropertyChanged += _HandleSourcesParametersPropertyChanged;
            
            StepSettings = new TransformParameters(
                "parameters", transform.UniqueId, transform.Version,
                parameters,
                new InputImageNames { UiIsVisible = false },
                new InputMaskNames { UiIsVisible = false },
                new OutputImageNames { UiIsVisible = false },
                new OutputMaskNames { UiIsVisible = false },
                null);

            // Watches each input name so renames propagate through the analysis; the same handlers
            // are removed in Close.
            var inputKeys = StepSettings.InputParameters.OfType<IValue>();
            foreach (var inputKey in inputKeys)
            {
                inputKey.ValuePropertyChanged += _HandleSourceNamesChanged;
            }

            HasBeenModified = ValueParameter<bool>.Create(this, "HasBeenModified", string.Empty, string.Empty, false);

            // The sources step must always exist in the analysis.
            IsDeletable = false;
        }

        private void _HandleSourcesParametersPropertyChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            // Regenerate all output images for all transforms whenever the source parameters (output image
            // names, time, etc.) change.  Useful for those studies that consist of all transforms having the same
            // version number (e.g., "ImAdvLib.TransformStep.v0");  otherwise, changes made to, say, output image
            // names would cause all downstream transforms to regenerate, *except* those whose transform versions
            // have been modified since then.  The cost of recomputing all these images should be reasonable, however,
            // considering this is not a continuous update process.  (Image data has already been loaded, so only
            // justgenerating thumbnails (downsized images) again.)
            _customAnalysis.ForceAllStepsModified();
        }

        /// <summary>
        /// Implements ICustomTransformStep.Close.
        /// </summary>
        public void Close()
        {
            // Must mirror the subscriptions made in the constructor, or the analysis keeps
            // receiving rename calls from this step.
            var inputKeys = StepSettings.InputParameters.OfType<IValue>();
            foreach (var inputKey in inputKeys)
            {
                inputKey.ValuePropertyChanged -= _HandleSourceNamesChanged;
            }
        }

        void _HandleSourceNamesChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            // Names that are not strings fall through as null and are treated like an empty name.
            var oldValue = e.OldValue as string;
            var newValue = e.NewValue as string;
                var valueParameter = sender as ValueParameter<string>;
                if (valueParameter != null)
                {
                    // An empty name is rejected by putting the previous value back, so a source
                    // image is never left unnamed.
                    if (string.IsNullOrEmpty(newValue))
                    {
                        if (oldValue != null)
                        {
                            valueParameter.SetValue(oldValue);
                        }
                    }
                    else if (!newValue.Equals(oldValue) && !string.IsNullOrEmpty(oldValue))
                    {
                        // Only a real change from an existing name is renamed; the first
                        // assignment of a name triggers nothing.
                        _customAnalysis.RenameOutputImage(oldValue, newValue);
                    }
                }
        }

        #endregion Public Methods

        #region Interface Properties

        /// <summary>
        /// Gets values for all input and output names for this step.
        /// </summary>
        public TransformParameters StepSettings { get; private set; }

        /// <summary>
        /// Gets the has been modified value.
        /// </summary>
        public ValueParameter<bool> HasBeenModified { get; private set; }

        /// <summary>
        /// Gets the is deletable value;
        /// </summary>
        public bool IsDeletable { get; private set; }

        #endregion Interface Properties
    }
}
