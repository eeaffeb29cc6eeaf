using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Diagnostics;

using Apex.Extensibility.Interfaces;

using GALRARIX.Utilities;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    /// <summary>
    /// ResourceHelper handles accessing String or File resources for the Spectramax Plugin.
    /// </summary>
    public class ResourceHelper : IResourceHelper
    {   
        // Mapping of the BaseReadType and the associated resource file key.
        // This is required as SoftMaxPro navigation defines that the Fluorescence read type is 'FL'
        // where as the lifetime read type is 'FLTrfIntensity'. Other read type have the last part of the string.
        // the obvous way to do this is to parse and take the last three characters. That does not work so well
        // as the BaseReadType can ba a combination of states or have multiple values that woul break this
        // where as sufixing with 'Intensity' would break on FL94.
        public static readonly Dictionary<MeasureTech, string> ReadModeResourceKeyMapPlugIn = new Dictionary<MeasureTech, string>()
        {
            {MeasureTech.Absorbance, "ABS"}, 
            {MeasureTech.Luminescence, "LUM"},
            {MeasureTech.KineticLuminescence, "LUM"},
            {MeasureTech.ComboKineticLuminescence, "LUM"},
            {MeasureTech.EnhancedLuminescence, "LUM"},
            {MeasureTech.Fret, "FRET"}, 
            {MeasureTech.FluorescenceIntensityTop, "FL"},
            {MeasureTech.FluorescenceKinetic, "FL"},
            {MeasureTech.Fp, "FP"},
            {MeasureTech.TotalFluorescenceKinetic, "FL"},
            {MeasureTech.Trf, "TRF"},
            {MeasureTech.TrfKineticTrace, "TRF"},
            {MeasureTech.TrFrET, "TRF-DUAL"},
            {MeasureTech.FluorescencePolarization, "ALPHA"},
            {MeasureTech.WhiteLight, "WLIGHT"},
            {MeasureTech.OnBoardInjection, "INJECT"},
        }; 

        /// <summary>
        /// Get the help ParameterSuite associated with an Instrument Settings tab.
        /// </summary>
        /// <param name="settings">The Instrument settings to get resource key for.</param>
        /// <param name="tabTypeResourceKey">The InstrumentSettings Tab to get help for.</param>
        /// <returns>The help ParameterSuite associated with the Instrument settings tab.</returns>
        public ParameterSuite GetHelpParameterSuiteForSettingsTab(string tabTypeResourceKey, ISMPReaderSettings settings)
        {
            // Key is prefix, optional "_cartridge" part, then "_" and the tab key, e.g. prefix
            // "XY", cartridge "_AB1", tab "Read" gives "XY_AB1_Read".
            string key = String.Format(
                CultureInfo.InvariantCulture,
                "{0}{1}_{2}",
                GetResourceKeyPrefixForInstrumentSettings(settings),
                GetCartridgeName(settings as IMaxlineSettings),
                tabTypeResourceKey);

            // The cartridge-specific key is kept only when its help label resolves to a non-empty
            // string; otherwise the cartridge part is dropped.
            if (String.IsNullOrEmpty(HelpInformationResourceHelperGetString(
                String.Format(
                CultureInfo.InvariantCulture,
                "{0}_{1}", 
                key, SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HelpLabel]))))
            {
                //fallback to the key without the cartridge name
                Trace.Write(key + " - not found in Resources. Using ");
                // The fallback key has the same shape without the cartridge part, so every
                // cartridge shares the generic help text.
                key = String.Format(
                CultureInfo.InvariantCulture,
                "{0}_{1}",
                GetResourceKeyPrefixForInstrumentSettings(settings),
                tabTypeResourceKey);
                Trace.WriteLine(key + " instead.");
            }

            //help parametersuites to be overritten by plugins, and context sensitive IDs in resources
            var HelpParameterSuite = new ParameterSuite(HelpInformationResourceHelperGetString("HelpParameterSuiteID"));
            // A lookup failure only loses the help parameter; the suite is still returned, holding
            // no parameters.
            try
            {
                var contextParameter = new ValueParameter(
                    null,
                    HelpInformationResourceHelperGetString("HelpValueParameterID"),
                    HelpInformationResourceHelperGetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", key, SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HelpLabel])),
                    HelpInformationResourceHelperGetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", key, SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HelpImage])),
                    "");
                // Topic ids come from the help topic resources, keyed the same way as the help
                // label.
                contextParameter.HelpTopicId = ContextSensitiveTopicHelperGetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", key, SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HelpLabel]));
                HelpParameterSuite.AddParameter(contextParameter);
            }
            catch (Exception x)
            {
                Trace.WriteLine(key + " - " + x.Message, "GetHelpParameterSuiteForSettingsTab");
            }

            return HelpParameterSuite;
        }

        /// <summary>
        /// Returns "" for non-Paradigm settings, null settings or no cartridge, so the key gains no
        /// cartridge part; hyphens and spaces are stripped, e.g. "AB-1 X" gives "_AB1X".
        /// </summary>
        private string GetCartridgeName(IMaxlineSettings settings)
        {
            // The "is" test is false for null, so a null argument returns "" before any cast.
            if (!(settings is ParadigmSettings)) return "";
            if (string.IsNullOrEmpty(((ParadigmSettings)(object)settings).SelectedCartridge)) return "";
            return "_" + ((ParadigmSettings)(object)settings).SelectedCartridge.Replace("-", "").Replace(" ", "");
        }

        /// <summary>
        /// Get the Resource Key Prefix for the Instrument Settings.
        /// </summary>
        /// <param name="settings">The InstrumentSettings to get the Resource Key Prefix.</param>
        /// <returns>The Resource Key Prefix associated with the IR.
        /// The first part is the Settings Type Prefix, the second part is the Read Type Prefix
        /// and the final part is the Read Mode Prefix.</returns>
        public string GetResourceKeyPrefixForInstrumentSettings(ISMPReaderSettings settings)
        {
            // Throws if the settings are not ParadigmSettings, or if any of the three maps lacks
            // the key; SelectedMethod must be one of the MeasureTech values in
            // ReadModeResourceKeyMapPlugIn.
            return String.Format(
                 CultureInfo.InvariantCulture,
                 "{0}{1}{2}",
                 SoftMaxPro.Readers.ResourceHelper.SettingTypeResourceKeyMap[settings.SettingsType],
                 SoftMaxPro.Readers.ResourceHelper.ReadTypeResourceKeyMap[settings.ReadType], 
                 ReadModeResourceKeyMapPlugIn[((ParadigmSettings)(object)settings).SelectedMethod]);
        }

        /// <summary>
        /// Gets the help string for a given resource name. If null, then Reader2.5 resource helper is used
        ///  </summary>
        /// <param name="resourceName">The label for the help string</param>
        /// <returns>The string representing the help information</returns>
        public string HelpInformationResourceHelperGetString(string resourceName)
        {
            // Plug-in resources win; the shared reader resources are consulted only when the
            // plug-in has no entry or an empty one.
            var resourceManager = Properties.Resources.ResourceManager;
            var resource = resourceManager.GetString(resourceName);
            if (string.IsNullOrEmpty(resource))
                resource = new SoftMaxPro.Readers.ResourceHelper().HelpInformationResourceHelperGetString(resourceName);
            return resource;
        }

        /// <summary>
        /// Gets the context sensitive topic for a given resource name. If null, then Reader2.5 resource helper is used
        /// </summary>
        /// <param name="resourceName">The resource id (contains all info about the desired result)</param>
        /// <returns>The topic that has content for that setting</returns>
        public string ContextSensitiveTopicHelperGetString(string resourceName)
        {
            // Same lookup order as the help strings: plug-in topics first, then the shared reader
            // topics.
            var resourceManager = Properties.ReadersHelpTopicResources.ResourceManager;
            var resource = resourceManager.GetString(resourceName);
            if (string.IsNullOrEmpty(resource))
                resource = new SoftMaxPro.Readers.ResourceHelper().ContextSensitiveTopicHelperGetString(resourceName);
            return resource;
        }
    }
}
