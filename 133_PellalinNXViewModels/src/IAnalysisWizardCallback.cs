/*
 * Adds wizard notifications to the progress dialog contract: configuration changes, image double
 * clicks, step changes from an old index to a new one, and per-step validation errors.
 */
using System;

namespace Pellalin.NX.ViewModels
{
    public interface IAnalysisWizardCallback : IProgressDialog
    {
        void AnalysisConfigurationChanged();
        void ImageWasDoubleClicked(ImageType imageType);
        void ActiveStepChanged(int oldStep, int newStep);
        void ValidationStateChanged(String stepName, String errorText);
    }
}
