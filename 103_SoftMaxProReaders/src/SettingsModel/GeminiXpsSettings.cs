/*
 * Narrows the Gemini EM plate settings for the XPS. It turns off bottom reads and the clear-bottom
 * plate flag, raises the emission and luminescence minimums from 250 to 360, and applies the
 * Gemini cutoff filter type. Each override calls the base first and then overwrites, so the XPS
 * values win. The default constructor runs the EM constructor's setup before its own.
 */
using SoftMaxPro.ReaderInterface;
using static SoftMaxPro.Readers.SettingsViewController.EmissionCutoff;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class GeminiXpsSettings : GeminiEmSettings
    {
        public GeminiXpsSettings()
        {
            InitializeReaderFeatures();
        }

        public GeminiXpsSettings(GeminiXpsSettings originalObject)
            : base(originalObject)
        {
            InitializeReaderFeatures();
            // The copy also forces the Gemini cutoff filter, the same value that
            // UpdateWavelengthSettings sets after each base update.
            mWavelengthSettings.CutoffFilterType = CutoffFilterType.GeminiFilter;
        }

        #region Reader command
        protected override void UpdateSensitivitySettings()
        {
            base.UpdateSensitivitySettings();
            // Runs after the EM override turned bottom reads on, and turns them back off for the
            // same three modes.
            if (mReadMode != ReadMode.Fluorescence && mReadMode != ReadMode.Luminescence && mReadMode != ReadMode.TimeResolved)
            {
                return;
            }

            // or fl or lum
            // doesn't support readfrombottom or clearbottomplate
            mSensitivitySettings.IsReadFromBottomSupported = false;
            mSensitivitySettings.IsClearBottomPlate = false;
        }

        protected override void UpdateWavelengthSettings()
        {
            base.UpdateWavelengthSettings();
            mWavelengthSettings.CutoffFilterType = CutoffFilterType.GeminiFilter;
        }
        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }

            // Excitation keeps the EM range of 250 to 850; only the emission and luminescence
            // minimums rise to 360.
            mWavelengthRanges.ExcitationMinimum = 250;
            mWavelengthRanges.ExcitationMaximum = 850;
            mWavelengthRanges.EmissionMinimum = 360;
            mWavelengthRanges.EmissionMaximum = 850;
            mWavelengthRanges.LuminescenceMinimum = 360;
            mWavelengthRanges.LuminescenceMaximum = 850;

            return mWavelengthRanges;
        }
        #endregion

        #region private methods

        private void InitializeReaderFeatures()
        {
            // M2e features
            IsCustomPlatesSupported = true;
            IsCuvetteSupported = false;
            IsPathCheckSupported = false;
        }

        #endregion
    }
}
