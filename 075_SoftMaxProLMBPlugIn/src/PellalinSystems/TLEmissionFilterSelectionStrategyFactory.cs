/*
 * Picks the emission wavelength used for TL from calibration data. The factory returns one of two
 * strategies. The calibration-based strategy reads all emission filters and returns the first
 * wavelength of the single filter. The strategy from CreateDefaultForV0SMM200 returns the first
 * stored emission wavelength. Missing or empty data gives null in both, and the calibration-based
 * strategy throws NotSupportedException when more than one filter is present.
 */
using System;
using System.Linq;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class TLEmissionFilterSelectionStrategyFactory
    {
        /// <summary>
        /// Uses the shared calibration factory instance; Create accepts any other factory.
        /// </summary>
        public static ITLEmissionFilterSelectionStrategy CreateDefault()
        {
            return Create(SmmCalibrationFactory.Instance);
        }

        public static ITLEmissionFilterSelectionStrategy Create(ISmmCalibrationFactory calibrationFactory)
        {
            return new DefaultTLEmissionFilterSelectionStrategy(calibrationFactory);
        }

        public static ITLEmissionFilterSelectionStrategy CreateDefaultForV0SMM200()
        {
            return new DefaultV0SMM200TLEmissionFilterSelectionStrategy();
        }

        private class DefaultTLEmissionFilterSelectionStrategy : ITLEmissionFilterSelectionStrategy
        {
            /// <summary>
            /// The constructor overwrites this initializer, so the factory passed to Create is the
            /// one used.
            /// </summary>
            private readonly ISmmCalibrationFactory _calibrationFactory = SmmCalibrationFactory.Instance;

            internal DefaultTLEmissionFilterSelectionStrategy(ISmmCalibrationFactory calibrationFactory)
            {
                this._calibrationFactory = calibrationFactory;
            }

            public ISmmWavelength GetEmissionWavelengthForTL()
            {
                var emissionFilters = this._calibrationFactory.GetMiniMaxCal().GetAllEmissionFilters();
                if (emissionFilters == null)
                {
                    return null;
                }
                // Turned into an array once so the emptiness and count checks do not enumerate the
                // source twice.
                var emissionFiltersArray = emissionFilters.ToArray();
                if (!emissionFiltersArray.Any())
                {
                    return null;
                }

                // One filter gives that filter's first emission wavelength, or null if it has
                // none; two or more filters throw.
                if (emissionFiltersArray.Count() == 1)
                {
                    // if there is one filter, use it's wavelength
                    return this._calibrationFactory.GetMiniMaxCal().GetEmissionWavelengths(emissionFiltersArray.FirstOrDefault()).FirstOrDefault();
                }
                else
                {
                    // more than one emission filter is not supported
                    throw new NotSupportedException();
                }
            }
        }

        private class DefaultV0SMM200TLEmissionFilterSelectionStrategy : ITLEmissionFilterSelectionStrategy
        {
            public ISmmWavelength GetEmissionWavelengthForTL()
            {
                // Does not take a calibration factory and always reads the shared instance. Null
                // data at either level gives null.
                var v0WavelengthsForABI = SmmCalibrationFactory.Instance.GetV0SMM200Wavelengths();
                if (v0WavelengthsForABI == null)
                {
                    return null;
                }
                var wavelengthsForABI = v0WavelengthsForABI.EmissionWavelengths;
                if (wavelengthsForABI == null)
                {
                    return null;
                }
                var wavelengthsForABIArray = wavelengthsForABI.ToArray();
                // Returns the first wavelength in stored order, or null when the list is empty.
                return wavelengthsForABIArray.FirstOrDefault();
            }
        }
    }
}
