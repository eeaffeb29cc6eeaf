/*
 * Sets up transform parameters for the common one-image cases and adds a stained-area choice to
 * feature settings. Each name class registers exactly one entry in its constructor, so its
 * SourceImage or ResultImage property can read index 0. The decorator creates a persistent
 * stained-area parameter that defaults to Background. When a use-feature id is given, the
 * parameter can be changed only while the use-feature value is true. Defining CODE_ANALYSIS keeps
 * the SuppressMessage attributes below in effect, because that attribute only applies when the
 * symbol is defined.
 */
#define CODE_ANALYSIS

namespace BelleRo.ImageAnalysis.AdvancedProcessing {
    using System;
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SingleInputImageName : InputImageNames {
        public ValueParameter<String> SourceImage {
            get { return this[0]; }
        }

        /// <summary>
        /// The default source image name serves as both the id and the display name of the input.
        /// </summary>
        public SingleInputImageName(String transformDisplayName)  {
            this.AddName(TransformBase.DefaultSourceImageName, TransformBase.DefaultSourceImageName, transformDisplayName);
        }

        public SingleInputImageName(String inputImageDisplayName, String transformDisplayName)  {
            this.AddName(TransformBase.DefaultSourceImageName, inputImageDisplayName, transformDisplayName);
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SingleOutputImageName : OutputImageNames {
        private const String _resultId = "Result";

        public ValueParameter<String> ResultImage { get { return this[0]; } }

        public SingleOutputImageName(String transformDisplayNameAndDefaultOutputName) {
            // The one argument is both the transform display name and the default output name, and
            // the id is always Result.
            this.AddName(_resultId, TransformBase.DefaultResultImageName, transformDisplayNameAndDefaultOutputName, transformDisplayNameAndDefaultOutputName);
        }
    }

    public class StainedFeatureDecorator : FeatureDecorator {
        public FixedEnumParameter<StainedAreaType> StainedArea { get; private set; }

        public StainedFeatureDecorator(ParameterSuite parent, 
            String featureDisplayName, 
            String minimumWidthId, 
            Double defaultMinimumWidth, 
            String maximumWidthId, 
            Double defaultMaximumWidth, 
            String intensityId,
            Int32 defaultIntensity,
            String stainedAreaId,
            String useFeatureId)
            : base(parent, featureDisplayName, minimumWidthId, defaultMinimumWidth, maximumWidthId, defaultMaximumWidth, intensityId, defaultIntensity, useFeatureId, true) {
                this.StainedArea = FixedEnumParameter<StainedAreaType>.Create(parent, stainedAreaId, UserStrings.FeatureStainedAreaDisplayName, UserStrings.FeatureStainedAreaDescription, (int)StainedAreaType.Background);
                this.StainedArea.SetIsPersistent(true);

                // Without a use-feature id no dependency is registered, so later use-feature
                // changes do not affect whether StainedArea can be modified.
                if (useFeatureId != null) {
                    this.StainedArea.AddDependencyOn(this.UseFeature, (f) => this._HandleUseChange(f));
                }
        }

        private void _HandleUseChange(Facets f) {
            // Only value changes matter and other facet notifications are ignored. Switching the
            // feature off makes StainedArea non-modifiable.
            if (f == Facets.Value) {
                this.StainedArea.SetIsModifiable(this.UseFeature.GetValue());
            }
        }

        public override void RefreshEnableState() {
            base.RefreshEnableState();
            // Applies the handler directly so the stained-area state matches the current
            // use-feature value even when no change event has fired.
            this._HandleUseChange(Facets.Value);
        }

        public override void GenerateColumnInfoIds(String groupPrefix) {
            base.GenerateColumnInfoIds(groupPrefix);

            String prefix = String.Empty;
            // For example, groupPrefix "Nuclei" gives the column name "Nuclei Area Stained", and a
            // null or empty prefix gives "Area Stained".
            if (!String.IsNullOrEmpty(groupPrefix)) {
                prefix = groupPrefix + " ";
            }

            this.StainedArea.SetExtendedData("InputColumnNameAndId", prefix + "Area Stained");
        }
    }
}
