namespace BelleRo.Utilities.Transforms
{
    using System.Globalization;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A class to collect up all the parameters describing a simple to parametrize feature - diameter and intensity are the only supported ones for now.
    /// </summary>
    public class FeatureDecorator
    {
        /// <summary>
        /// A string constant used for making a minimum width result column.
        /// </summary>
        public const string MinWidthColumnId = "Minimum Width";

        /// <summary>
        /// A string constant used for making a maximum width result column.
        /// </summary>
        public const string MaxWidthColumnId = "Maximum Width";

        /// <summary>
        /// A string constant used for making a intensity result column.
        /// </summary>
        public const string IntensityColumnId = "Intensity Above Local Background";

        /// <summary>
        /// A string constant used for making a stained area result column.
        /// </summary>
        public const string StainedAreaColumnId = "Area Stained";

        /// <summary>
        /// A flag to indicate if the autofind is to be shown or hidden
        /// </summary>
        private readonly bool _isAutofindControlUsed;

        /// <summary>
        /// Gets the approximate minimum diameter of the feature.
        /// </summary>
        /// <value>
        /// The approximate minimum diameter of the feature expressed in pixels.
        /// </value>
        public ValueParameter<double> ApproximateMinimumWidth { get; private set; }

        /// <summary>
        /// Gets the approximate minimum diameter of the feature.
        /// </summary>
        /// <param name="metadata">The source image metadata.</param>
        /// <value>
        /// The approximate minimum diameter of the feature expressed in pixels.
        /// </value>
        public int ApproximateMinimumWidthInPixels(PlaneMetadata metadata)
        {
            // With no minimum-width parameter, int.MinValue is returned so that no lower size
            // limit applies.
            return (ApproximateMinimumWidth == null) ? int.MinValue : Calibration.ConvertToUncalibratedDistance(metadata, ApproximateMinimumWidth.GetValue());
        }

        /// <summary>
        /// Gets the approximate maximum diameter of the feature.
        /// </summary>
        /// <value>
        /// The approximate maximum diameter of the feature, expressed in pixels.
        /// </value>
        public ValueParameter<double> ApproximateMaximumWidth { get; private set; }

        /// <summary>
        /// Gets the approximate maximum diameter of the feature.
        /// </summary>
        /// <param name="metadata">The source image metadata.</param>
        /// <value>
        /// The approximate maximum diameter of the feature, expressed in pixels.
        /// </value>
        public int ApproximateMaximumWidthInPixels(PlaneMetadata metadata)
        {
            // With no maximum-width parameter, int.MaxValue is returned so that no upper size
            // limit applies.
            return (ApproximateMaximumWidth == null) ? int.MaxValue : Calibration.ConvertToUncalibratedDistance(metadata, ApproximateMaximumWidth.GetValue());
        }

        /// <summary>
        /// Gets the approximate intensity of the feature, over background.
        /// </summary>
        /// <value>
        /// The approximate intensity.
        /// </value>
        public ValueParameter<int> Intensity { get; private set; }

        /// <summary>
        /// Gets the user enable boolean.
        /// </summary>
        /// <value>The boolean used to enable the feature.</value>
        /// <remarks>Note that each of the above ValueParameters contains a reference to the same 'enable' parameter</remarks>
        public ValueParameter<bool> UseFeature { get; private set; }

        /// <summary>
        /// Gets the parameter used to control the autofind perameters configuration dialog.
        /// </summary>
        /// <value>The boolean used to enable the autofind dialog.</value>
        public ValueParameter<bool> StartAutoFindControl { get; private set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Constructs the FeatureDecorator object, initializing each of its Value parameters.
        /// </summary>
        /// <param name="parent">The parent suite, if any.</param>
        /// <param name="featureDisplayName">The display name of the feature.</param>
        /// <param name="minimumWidthId">The long ID.</param>
        /// <param name="defaultMinimumWidth">Default minimum diameter in microns.</param>
        /// <param name="maximumWidthId">The long ID.</param>
        /// <param name="defaultMaximumWidth">Default maximum diameter in microns.</param>
        /// <param name="intensityId">The long ID.</param>
        /// <param name="defaultIntensity">Default intensity.</param>
        /// <param name="useFeatureId">The use feature boolean ID parameter.</param>
        /// <param name="useAutoFindControl">A flag to indicate if the auto find control should be shown.</param>
        public FeatureDecorator(ParameterSuite parent, string featureDisplayName, string minimumWidthId, double defaultMinimumWidth, string maximumWidthId, double defaultMaximumWidth, string intensityId, int defaultIntensity, string useFeatureId, bool useAutoFindControl)
        {
            this.DisplayName = featureDisplayName;
            this._isAutofindControlUsed = useAutoFindControl;

            // Passing NaN as a default leaves that width parameter null. Every later use checks
            // for null, and the pixel accessors then fall back to the extreme int limits.
            if (!double.IsNaN(defaultMinimumWidth))
            {
                // Widths are held in calibrated units, limited to zero or more, and are turned
                // into pixels only through the metadata.
                this.ApproximateMinimumWidth = ValueParameter<double>.Create(parent, minimumWidthId, UserStrings.TransformApproximateMinimumWidthParameterDisplayName, UserStrings.TransformApproximateMinimumWidthParameterDescription, Facets.Modifiable | Facets.Visible | Facets.Available, defaultMinimumWidth, new FixedLimitDouble(0, double.MaxValue), null);
                this.ApproximateMinimumWidth.SetIsPersistent(true);
            }

            if (!double.IsNaN(defaultMaximumWidth))
            {
                this.ApproximateMaximumWidth = ValueParameter<double>.Create(parent, maximumWidthId, UserStrings.TransformApproximateMaximumWidthParameterDisplayName, UserStrings.TransformApproximateMaximumWidthParameterDescription, Facets.Modifiable | Facets.Visible | Facets.Available, defaultMaximumWidth, new FixedLimitDouble(0, double.MaxValue), null);
                this.ApproximateMaximumWidth.SetIsPersistent(true);
            }

            this.Intensity = ValueParameter<int>.Create(parent, intensityId, UserStrings.TransformIntensityParameterDisplayName, UserStrings.TransformIntensityParameterDescription, Facets.Modifiable | Facets.Visible | Facets.Available, defaultIntensity, new FixedLimitInt(0, int.MaxValue), null);
            this.Intensity.SetIsPersistent(true);

            // The autofind switch is created with no parent suite and is never made persistent, so
            // it is not stored with the feature settings.
            this.StartAutoFindControl = ValueParameter<bool>.Create(null, "UseAutoFind", string.Empty, UserStrings.TransformStartAutoFindControlParameterDescription, false);
            // The control is editable, visible and available only when the constructor enabled
            // autofind. It is re-evaluated against UseFeature whenever that changes.
            this.StartAutoFindControl.SetIsModifiable(this._isAutofindControlUsed);
            this.StartAutoFindControl.SetIsVisible(this._isAutofindControlUsed);
            this.StartAutoFindControl.SetIsAvailable(this._isAutofindControlUsed);

            // Without a use-feature ID the feature is always on: no enable switch exists and the
            // other parameters stay modifiable.
            if (useFeatureId != null)
            {
                this.UseFeature = ValueParameter<bool>.Create(parent, useFeatureId, string.Format(CultureInfo.CurrentCulture, UserStrings.TransformUseAbcParametersDisplayName, featureDisplayName), UserStrings.TransformUseAbcParametersDescription, true);
                this.UseFeature.SetIsPersistent(true);

                if (this.ApproximateMinimumWidth != null)
                {
                    // Each parameter that exists registers the same handler on UseFeature, so
                    // toggling the switch locks or unlocks them all together.
                    this.ApproximateMinimumWidth.AddDependencyOn(this.UseFeature, this._HandleUseChange);
                }

                if (this.ApproximateMaximumWidth != null)
                {
                    this.ApproximateMaximumWidth.AddDependencyOn(this.UseFeature, this._HandleUseChange);
                }

                this.Intensity.AddDependencyOn(this.UseFeature, this._HandleUseChange);
            }
        }

        /// <summary>
        /// Handles the use change, and enables / disables the diameter / intensity controls.
        /// </summary>
        /// <param name="facet">The facet being changed.</param>
        private void _HandleUseChange(Facets facet)
        {
            // Only attribute changes are acted on, and other facet notifications are ignored.
            if (facet == Facets.Value)
            {
                if (this.UseFeature != null)
                {
                    if (this.ApproximateMinimumWidth != null)
                    {
                        this.ApproximateMinimumWidth.SetIsModifiable(this.UseFeature.GetValue());
                    }

                    if (this.ApproximateMaximumWidth != null)
                    {
                        this.ApproximateMaximumWidth.SetIsModifiable(this.UseFeature.GetValue());
                    }

                    // If not using the feature, make sure autofind is turned off.
                    if (!this.UseFeature.GetValue() && this.StartAutoFindControl.GetValue())
                    {
                        this.StartAutoFindControl.SetValue(false);
                    }

                    this.Intensity.SetIsModifiable(this.UseFeature.GetValue());

                    this.StartAutoFindControl.SetIsModifiable(this.UseFeature.GetValue() && this._isAutofindControlUsed);
                    this.StartAutoFindControl.SetIsVisible(this.UseFeature.GetValue() && this._isAutofindControlUsed);
                    this.StartAutoFindControl.SetIsAvailable(this.UseFeature.GetValue() && this._isAutofindControlUsed);
                }
            }
        }

        /// <summary>
        /// Configures the dependent parameters to enable each time the enable column is changed to true.
        /// </summary>
        public virtual void RefreshEnableState()
        {
            // This repeats the handler by hand, for instance after loaded values set UseFeature
            // without a change notification.
            this._HandleUseChange(Facets.Value);
        }

        /// <summary>
        /// Generates the column information identifier strings, which are used in subsequent Query dialogs to identify which result columns come from each feature.
        /// </summary>
        /// <param name="groupPrefix">The prefix.</param>
        public virtual void GenerateColumnInfoIds(string groupPrefix)
        {
            var prefix = string.Empty;
            if (!string.IsNullOrEmpty(groupPrefix))
            {
                // The prefix and its separating space are added only for a non-empty group, so
                // ungrouped IDs carry no leading space.
                prefix = groupPrefix + " ";
            }

            if (this.ApproximateMinimumWidth != null)
            {
                this.ApproximateMinimumWidth.SetExtendedData("InputColumnNameAndId", prefix + FeatureDecorator.MinWidthColumnId);
            }

            if (this.ApproximateMaximumWidth != null)
            {
                this.ApproximateMaximumWidth.SetExtendedData("InputColumnNameAndId", prefix + FeatureDecorator.MaxWidthColumnId);
            }

            this.Intensity.SetExtendedData("InputColumnNameAndId", prefix + FeatureDecorator.IntensityColumnId);

            if (this.UseFeature != null)
            {
                // This ID reads "Use <prefix>Stain", built from the prefix plus fixed words rather
                // than from one of the column constants.
                this.UseFeature.SetExtendedData("InputColumnNameAndId", "Use " + prefix + "Stain");
            }
        }

        /// <summary>
        /// Validates the parameter values.
        /// </summary>
        /// <returns>True or false for the parameter settings being valid.</returns>
        public bool Validate()
        {
            bool isValid = ((this.ApproximateMinimumWidth == null) || this.ApproximateMinimumWidth.IsValueWithinLimits())
                           && ((this.ApproximateMaximumWidth == null) || this.ApproximateMaximumWidth.IsValueWithinLimits())
                           && this.Intensity.IsValueWithinLimits();

            // A minimum above the maximum fails validation even when each value is within its own
            // limits. Equal values pass.
            if ((this.ApproximateMinimumWidth != null) && (this.ApproximateMaximumWidth != null))
            {
                if (this.ApproximateMinimumWidth.GetValue() > this.ApproximateMaximumWidth.GetValue())
                {
                    return false;
                }
            }

            // The enable switch is checked only when it exists, since features with no use-feature
            // ID have none.
            if (this.UseFeature != null)
            {
                isValid = isValid && this.UseFeature.IsValueWithinLimits();
            }

            return isValid;
        }
    }
}
