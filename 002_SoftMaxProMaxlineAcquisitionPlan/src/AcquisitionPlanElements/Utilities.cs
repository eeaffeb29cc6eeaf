/*
 * Extension helpers. They list the read type choices allowed for a read mode, pull time-resolved
 * settings out of either time-resolved wavelength settings type, and flatten parameter trees into
 * display text. The text helpers recurse into each other: AppendParameters handles one node, and
 * BuildParameterString walks a suite's children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GALRARIX.Utilities;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    internal static class Utilities
    {
        /// <summary>
        /// FluorescencePolarization offers two choices, Endpoint and Kinetic. Every other mode
        /// offers four: Endpoint, Kinetic, Spectrum and WellScan.
        /// </summary>
        internal static IEnumerable<ElementWrapperStep> GetReadTypeSelectionItems(
            this IReadModeElement readModeElement)
        {
            IEnumerable<IReadTypeElement> readTypeElements;

            if (readModeElement.GetReadMode() == SoftMaxPro.ReaderInterface.ReadMode.FluorescencePolarization)
            {
                readTypeElements = new IReadTypeElement[] { new EndpointReadTypeElement(), new KineticReadTypeElement() };
            }
            else
            {
                readTypeElements = new IReadTypeElement[]
                {
                    new EndpointReadTypeElement(),
                    new KineticReadTypeElement(),
                    new SpectrumReadTypeElement(),
                    new WellScanReadTypeElement()
                };
            }

            // Select is deferred, so each enumeration of the result creates new wrapper steps
            // around the same element instances.
            return readTypeElements.Select(readTypeElement => new ElementWrapperStep(readTypeElement));
        }

        /// <summary>
        /// Returns the TimeResolvedSettings of whichever time-resolved type the settings are,
        /// checking the plain wavelength type first. Any other type, including null, gives null.
        /// </summary>
        public static MaxlineTimeResolvedSettings GetTimeResolvedSettings(this WavelengthSettings wavelengthSettings)
        {
            var tResWavelengthSettings = wavelengthSettings as MaxlineTimeResolvedWavelengthSettings;
            var tResSpectrumWavelengthSettings = wavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings;
            MaxlineTimeResolvedSettings currentTimeResolvedSettings = null;

            if (tResWavelengthSettings != null)
            {
                currentTimeResolvedSettings = tResWavelengthSettings.TimeResolvedSettings;
            }
            else if (tResSpectrumWavelengthSettings != null)
            {
                currentTimeResolvedSettings = tResSpectrumWavelengthSettings.TimeResolvedSettings;
            }

            return currentTimeResolvedSettings;
        }

        /// <summary>
        /// A null node gives an empty string. A ParameterSuite gives one line per child. A
        /// ValueParameter gives "DisplayName Value". Any other type gives an empty string.
        /// </summary>
        public static string AppendParameters(this IParameterBase summary)
        {
            if (summary == null) return string.Empty;

            var parameterSuite = summary as ParameterSuite;
            var valueParameter = summary as ValueParameter;

            // The suite check comes before the value check, so an object that is both is rendered
            // as a suite.
            if (parameterSuite != null)
            {
                return parameterSuite.BuildParameterString();
            }

            if (valueParameter != null)
            {
                return string.Format("{0} {1}", valueParameter.DisplayName, valueParameter.Value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Every child adds its text followed by "\n"; children of other types are skipped. The
        /// final Trim strips newlines only at the ends.
        /// </summary>
        private static string BuildParameterString(this ParameterSuite rootParameterSuite)
        {
            var strBuilder = new StringBuilder();
            foreach (var parameter in rootParameterSuite.Parameters)
            {
                var parameterSuite = parameter as ParameterSuite;
                var valueParameter = parameter as ValueParameter;

                if (valueParameter != null)
                {
                    strBuilder.Append(string.Format("{0} {1}", valueParameter.DisplayName, valueParameter.Value));
                    strBuilder.Append("\n");
                }
                else if (parameterSuite != null)
                {
                    // Nested suites recurse through AppendParameters. An empty nested suite adds
                    // only "\n", so children Temp=37, an empty suite and Time=5 give "Temp
                    // 37\n\nTime 5".
                    strBuilder.Append(parameterSuite.AppendParameters());
                    strBuilder.Append("\n");
                }
            }

            // For children A=1 and B=2 the builder holds "A 1\nB 2\n", which is returned as "A
            // 1\nB 2".
            return strBuilder.ToString().Trim('\n');
        }
    }
}
