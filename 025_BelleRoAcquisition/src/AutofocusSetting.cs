/*
 * Holds the persisted autofocus parameters that AutofocusRunner reads on every count and position
 * calculation: whether only the best image is displayed, plus the search range, step size,
 * accuracy and scoring algorithm.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AutofocusSetting : ParameterSuite
    {
        public AutofocusSetting()
            : base("AutofocusSetting")
        { 
            // With the default true the runner snaps visibly and may save its last image.
            this.IsOnlyBestFocusImageDisplayed = ValueParameter<bool>.Create(
            this,
            IsOnlyBestFocusImageDisplayedID,
            UserStrings.IsOnlyBestFocusImageDisplayedDisplayName,
            UserStrings.IsOnlyBestFocusImageDisplayedDescription,
            (Facets.DefaultFlags | Facets.Persistent),
            true);

            // StepSize and Accuracy have a lower limit of double.Epsilon, so they stay above zero;
            // Range may be 0, for which the runner counts no step moves.
            this.StepSize = ValueParameter<double>.Create(
            this,
            AutofocusStepSizeID,
            UserStrings.AutofocusStepSizeDisplayName,
            UserStrings.AutofocusStepSizeDescription,
            (Facets.DefaultFlags | Facets.Persistent),
            1,
            new FixedLimitDouble(double.Epsilon, double.MaxValue));

            this.Range = ValueParameter<double>.Create(
            this,
            AutofocusRangeID,
            UserStrings.AutofocusRangeDisplayName,
            UserStrings.AutofocusRangeDescription,
            (Facets.DefaultFlags | Facets.Persistent),
            1,
            new FixedLimitDouble(0, double.MaxValue));

            // With all defaults the runner makes ceil(1/1) = 1 step move at spacing 1/2 = 0.5,
            // which does not exceed Accuracy 1, so no binary moves follow: two snaps in total.
            this.Accuracy = ValueParameter<double>.Create(
            this,
            AutofocusAccuracyID,
            UserStrings.AutofocusAccuracyDisplayName,
            UserStrings.AutofocusAccuracyDescription,
            (Facets.DefaultFlags | Facets.Persistent),
            1,
            new FixedLimitDouble(double.Epsilon, double.MaxValue));

            // Stored as index 0; the runner casts it to AutofocusAlgorithm when scoring.
            this.Algorithm = FixedEnumParameter<AutofocusAlgorithm>.Create(
                this,
                AutofocusAlgorithmID,
                UserStrings.AutofocusAlgorithmDisplayName,
                UserStrings.AutofocusAlgorithmDescription,
                (Facets.DefaultFlags | Facets.Persistent),
                0);
        }

        private const string IsOnlyBestFocusImageDisplayedID = "IsOnlyBestFocusImageDisplayed";
        private const string AutofocusAccuracyID = "Accuracy";
        private const string AutofocusAlgorithmID = "Algorithm";
        private const string AutofocusRangeID = "Range";
        private const string AutofocusStepSizeID = "StepSize";

        public ValueParameter<bool> IsOnlyBestFocusImageDisplayed { get; private set; }

        public ValueParameter<double> Range { get; private set; }

        public ValueParameter<double> StepSize { get; private set; }

        public ValueParameter<double> Accuracy { get; private set; }

        public FixedEnumParameter<AutofocusAlgorithm> Algorithm { get; private set; }
    }
}
