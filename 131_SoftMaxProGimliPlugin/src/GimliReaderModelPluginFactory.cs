/*
 * Registers the Gimli reader model with the plugin framework. The factory class is marked as a
 * reader-model plugin, and its Activator hands out one shared ReaderModelPlugin that is built on
 * first use. That plugin holds a single descriptor whose generator creates a GimliV1ReaderModel.
 * The model wraps a new GimliReader using a GimliDetector on the default Paradigm comm server. The
 * V1 model derives its name, display name and GetName from one resource string, reports reader
 * version 1, and its settings view comes from the Gimli acquisition plan manager.
 */
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.GimliPlugin;
using SoftMaxPro.GimliPlugin.Properties;
using SoftMaxPro.GimliPlugIn.DeviceDetection;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.GimliPlugIn
{
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class LMBModelPluginFactory
    {
        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            return GimliPlugin.Value;
        }

        /// <summary>
        /// Lazy with a factory delegate uses thread-safe ExecutionAndPublication mode, so
        /// concurrent first calls to Activator still receive the same plugin instance.
        /// </summary>
        private static readonly Lazy<ReaderModelPlugin> GimliPlugin = new Lazy<ReaderModelPlugin>(
        () => new ReaderModelPlugin(new List<DescriptorBuilder>
        {
            new DescriptorBuilder(new InstrumentDescription(GimliV1ReaderModel.GetModelName(),
                                  GimliV1ReaderModel.GetDisplayName(), "Gimli"),
                                  GimliV1ReaderModel.GenerateLmbReaderModelDevice),
        }));
    }

    class GimliV1ReaderModel : GimliReaderModel
    {
        protected GimliV1ReaderModel(ILmbReader lmbReader) : base(lmbReader)
        {
            // The view factory is created per model instance and points at the Gimli
            // reader-settings editor within the Gimli acquisition plan manager.
            mSettingsViewFactory = LmbSettingsViewFactory.Generate("SoftMaxPro.GimliAcquisitionPlanManager",
                                                                   "AcquisitionPlanEditor.GimliReaderSettings");
        }

        internal static GimliV1ReaderModel GenerateLmbReaderModelDevice()
        {
            // Each call builds a new reader and a new detector, so every generated model owns its
            // own device objects.
            return new GimliV1ReaderModel(new GimliReader(false, 
                                                          GimliDetector.GenerateInstrumentDetector(ParadigmDetectorFactory.DefaultCommServer)));
        }

        public static string GetModelName()
        {
            return Resources.LMBReaderModel_SpectraMax_Gimli_V1;
        }

        public static string GetDisplayName()
        {
            return GetModelName();
        }

        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GetModelName();
        }

        protected override int GetReaderVersion()
        {
            return 1;
        }
    }

    static class GimliReaderModelVersions
    {
        /// <summary>
        /// Both arguments are ignored; every LMB version maps to the single V1 model name.
        /// </summary>
        internal static string GetModelName(Apex.Device.LmbVersion lmbVersion, GimliReaderModel model)
        {
            return GimliV1ReaderModel.GetModelName();
        }
    }
}
