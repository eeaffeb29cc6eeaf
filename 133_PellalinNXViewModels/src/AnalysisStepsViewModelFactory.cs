/*
 * Maps a wizard step from the analysis logic to its view model by testing the step against four
 * concrete types in a fixed order and returning the first match. The segmentation,
 * measurement-selection and classification view models also receive the callback handler. Any
 * other step type raises an exception.
 */
using Pellalin.Analysis.Logic;

namespace Pellalin.NX.ViewModels
{
    static class AnalysisStepsViewModelFactory
    {
        public static IAnalysisStepViewModel Create(IAnalysisWizardCallback callbackHandler, IMiniMaxAnalysisStep step)
        {
            {
                var suite = step as AnalysisConfigurationSuite;
                if (suite != null)
                    return new Legacy63AnalysisSetupWizard(suite);
            }
            {
                var par = step as SegmentationStep;
                if (par != null)
                    return new SegmentationStepViewModel(par, callbackHandler);
            }
            {
                var measurementSelection = step as MeasurementSelectionStep;
                if (measurementSelection != null)
                    return new MeasurementSelectionStepViewModel(measurementSelection, callbackHandler);
            }

            {
                var classification = step as ClassificationStep;
                if (classification != null)
                    return new ClassificationStepViewModel(classification, callbackHandler);
            }


            // Also reached when step is null, because every as-cast above then yields null.
            throw new PellalinNXViewModelsFailureException("Unknown step type");
        }
    }
}
