using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using System.Collections.Generic;


namespace SoftMaxPro.ParadigmPlugIn
{
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using System;
    using System.Linq;

    /// <summary>
    /// Summary description for ParadigmFilterMaxReader.
    /// </summary>
    public abstract class ParadigmFilterMaxReader : MultiModeReader
    {
        /// <summary>
        /// Can method change read height.
        /// It determines whether a FluoroNG instrument can change its read height for a specific method.
        /// </summary>
        /// <param name="pdmSettings">Paradigm instrument settings</param>
        /// <param name="method">Method</param>
        /// <returns>True of possible to change read height, otherwise false.</returns>
        public bool CanMethodChangeReadHeight(SoftMaxPro.ParadigmPlugIn.Settings.IMultimodeSettings pdmSettings, IDetectMethod method)
        {
            // Any reader that is not a FluoroNG, or a null method, is reported as unable to change
            // read height rather than throwing.
            if (method == null || this.Reader as FluoroNG == null)
            {
                return false;
            }

            // The cast through object is needed because Reader's declared type does not convert
            // directly to FluoroNG.
            FluoroNG fng = (FluoroNG)(object)Reader;
            MeasureTech technique = method.MeasTech;
            List<IDetectMethod> measureMethods = new List<IDetectMethod>();
            measureMethods.Add(method);

            // Missing sensitivity settings are passed as a top read, so bottom reading is assumed
            // only when the settings say so.
            return fng.CanSetReadHeight(
                technique,
                measureMethods,
                pdmSettings.SensitivitySettings != null && pdmSettings.SensitivitySettings.IsReadFromBottom);
        }

        /// <summary>
        /// Get list of supported plate orientation
        /// </summary>
        /// <returns>List of supported plate orientation</returns>
        public List<PlateOrientation> GetSupportedPlateOrientations(ProcModes procMode, MeasureTech measureTech)
        {
            return Reader.GetSupportedPlateOrientation(procMode, measureTech);
        }

        /// <summary>
        /// Gets the compatible method.
        /// Go though each method provider, can check exhaustively all filter sets.
        /// </summary>
        /// <param name="wlSettings">wavelength settings to check against.</param>
        /// <param name="technique">Measurement technique</param>
        /// <returns>The compatible method.</returns>
        public IDetectMethod GetCompatibleMethod(ParadigmWavelengthSettings wlSettings, MeasureTech technique)
        {
            // Providers are tried in array order and the first compatible method wins, so provider
            // order decides which method is returned.
            MethodProvider[] methodProviders = ((FluoroNG)(object)Reader).DetectionMethodProviders;

            foreach (MethodProvider mp in methodProviders)
            {
                IDetectMethod method = GetCompatibleMethodFromProvider(mp, wlSettings, technique);
                if (method != null)
                {
                    return method;
                }
            }

            return null;
        }

        /// <summary>
        /// Get compatble method, if any, from specified provider. 
        /// First choice: get the method using empty string or "Selectable Wavelength". 
        /// Second choice: get method using filterset from provider exhaustively.
        /// </summary>
        /// <param name="mp">Method provider</param>
        /// <param name="wlSettings">Wavelength settings to check against</param>
        /// <param name="technique">Measurement technique</param>
        /// <returns>Compatible method</returns>
        private IDetectMethod GetCompatibleMethodFromProvider(
            MethodProvider mp,
            ParadigmWavelengthSettings wlSettings,
            MeasureTech technique)
        {
            if (mp.Technique == technique)
            {
                IDetectMethod potentialMethod;

                // A provider with no filter sets is asked for its method by empty filter-set name.
                if (mp.FilterSets.Length == 0)
                {
                    potentialMethod = mp.GetMethod(string.Empty, (FluoroNG)(object)Reader, string.Empty);
                }
                else
                {
                    // "Selectable Wavelength" is preferred; if it does not fit the settings, the
                    // merged filter sets are tried next instead of giving up.
                    if (mp.FilterSets.Contains("Selectable Wavelength"))
                    {
                        potentialMethod = mp.GetMethod(string.Empty, (FluoroNG)(object)Reader, "Selectable Wavelength");

                        if (IsMethodCompatibleWithSettings(potentialMethod, wlSettings))
                        {
                            return potentialMethod;
                        }
                    }

                    // All fixed filter sets are combined into one method, so the check below runs
                    // once against their union rather than once per set.
                    potentialMethod = GetMethodFromProviderUsingFilterSets(mp);
                }

                if (IsMethodCompatibleWithSettings(potentialMethod, wlSettings))
                {
                    return potentialMethod;
                }
            }

            // Also returned when the provider's technique differs, letting the caller move on to
            // the next provider.
            return null;
        }

        /// <summary>
        /// Merge all filter sets to one method
        /// </summary>
        /// <param name="mp">method provider</param>
        /// <returns>merged filter sets</returns>
        private IDetectMethod GetMethodFromProviderUsingFilterSets(MethodProvider mp)
        {
            // One method is built per filter set, in the provider's filter-set order, before
            // merging.
            var filters = mp.FilterSets.Select(fset => mp.GetMethod(string.Empty, (FluoroNG)(object)Reader, fset)).ToList();

            return DetectionMethodUtil.MergeFilters(filters);
        }

        /// <summary>
        /// Determines whether the potential method is compatible with specified settings(for emission and excitation).
        /// </summary>
        /// <param name="potentialMethod">the potential method.</param>
        /// <param name="wlSettings">the wave length settings to check against.</param>
        /// <returns>true if it's compatible</returns>
        protected bool IsMethodCompatibleWithSettings(IDetectMethod potentialMethod, ParadigmWavelengthSettings wlSettings)
        {
            if (potentialMethod == null || wlSettings == null)
            {
                return false;
            }

            // Compatibility is tested by trying the wavelength setup itself; any exception it
            // throws means "not compatible", so no error escapes this method.
            try
            {
                // This call acts on the candidate method, so a method found compatible already
                // carries these wavelength parameters when returned.
                DetectionMethodSetup.SetupXMethodWavelengthParameters(potentialMethod, wlSettings);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
