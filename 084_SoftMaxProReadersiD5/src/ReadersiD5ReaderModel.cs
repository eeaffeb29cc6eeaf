/*
 * Defines the reader models and the plugin registration for this instrument. The plugin factory
 * lazily builds a single plugin whose one descriptor creates a GimliV2ReaderModel, and that model
 * creates the reader together with its instrument detector. ReadersiD5ReaderModel lists connected
 * devices, registers and converts settings types, and prepares settings before the UI wrapper is
 * built. The version helper maps every LMB version to one model name.
 */
using SoftMaxPro.GimliPlugin;
using SoftMaxPro.GimliPlugin.Settings;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersiD5.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using System.IO.Ports;
using SoftMaxPro.LMBPlugIn.Utilities;

namespace SoftMaxPro.ReadersiD5
{
    public class ReadersiD5ReaderModel : GimliReaderModel
    {
        public ReadersiD5ReaderModel(ILmbReader lmbReader) : base(lmbReader)
        {
            mAllowEditOnMissingCartridge = true;
        }
        public override string GetFamilyName()
        {
            return "iD5";
        }
        /// <summary>
        /// Adds one entry for each reported communication, paired with the model name for the
        /// version at the same position. The versions list must be at least as long as the
        /// communications list because both are indexed by i. When not connected, an empty array is
        /// returned.
        /// </summary>
        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            List<ConnectedDevice> device = new List<ConnectedDevice>();
            List<string> communications; List<Apex.Device.LmbVersion> versions;
            bool isConnected = LmbReader.IsConnected(out communications, out versions);

            if (isConnected)
            {
                for (int i = 0; i < communications.Count; i++)
                {
                    device.Add(new ConnectedDeviceInfo()
                    {
                        mCommunication = communications[i],
                        mReaderModel = GimliReaderModelVersions.GetModelName(versions[i], this)
                    });                   
                }
            }
            connectedDevices = device.ToArray();
            return isConnected;
        }

        public static string GetModelName()
        {
            return Properties.Resources.GimliReaderModel_SpectraMax_Gimli_V2;
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Starts from the base factory list and adds factories for three more settings types.
            var factories = new List<IReaderSettingsFactory>(base.GetSettingsFactories());
            factories.Add(new BasicReaderSettingsFactory<GimliSettings>());
            factories.Add(new BasicReaderSettingsFactory<ReadersiD5Settings>());
            factories.Add(new BasicReaderSettingsFactory<MaxlineConverter>());
            return factories;
        }

        protected override ILMBSettings GetEmptySettingsOfReaderModel()
        {
            return new ReadersiD5Settings();
        }

        /// <summary>
        /// Converts incoming settings against a fresh empty instance of this model's settings type.
        /// </summary>
        protected override ILMBSettings ConvertSettingsToRightType(ILMBSettings settings)
        {
            return ConvertSettings(settings, GetEmptySettingsOfReaderModel());
        }

        /// <summary>
        /// Before the base wrapper is built, membrane-scan reads get their detect method looked up
        /// from the selected cartridge and method. Spectrum reads that already have a detect method
        /// get their excitation filter strings from its first parameter.
        /// </summary>
        protected override ReaderSettingsUIWrapper GetSettingsUIWrapper(IParadigmSettings settings)
        {
            if (ReadTypeHelper.IsMembraneScanKind(settings.ReadType))
            {
                settings.DetectMethod = GetDetectMethod(settings.SelectedCartridge, settings.SelectedMethod);
            }

            if (settings.ReadType == ReadType.Spectrum)
            {
                ParadigmTuneSpectrumWavelengthSettings settingsSpectrum = settings.WavelengthSettings as ParadigmTuneSpectrumWavelengthSettings;
                if (settingsSpectrum == null)
                    return base.GetSettingsUIWrapper(settings);
                if (settings.DetectMethod != null) 
                {                       
                    settingsSpectrum.ExFilters = SoftMaxPro.ParadigmPlugIn.Utilities.FilterUtil.GetAllFiltersOnSlideString(settings.DetectMethod.Parameters[0], 1);
                }
            }


            return base.GetSettingsUIWrapper(settings);
        }
    }

    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class LMBModelPluginFactory
    {
        /// <summary>
        /// Lazy builds the plugin once, on the first Activator call, and the default Lazy mode is
        /// thread-safe, so later calls return the same instance.
        /// </summary>
        private static readonly Lazy<ReaderModelPlugin> ReadersiD5 = new Lazy<ReaderModelPlugin>(() =>
        {
            var builders = new List<DescriptorBuilder>();
            builders.Add(new DescriptorBuilder(
                   new InstrumentDescription(GimliV2ReaderModel.GetModelName(), GimliV2ReaderModel.GetDisplayName(), "Gimli"),
                   GimliV2ReaderModel.GenerateLmbReaderModelDevice));
            return new ReaderModelPlugin(builders);
        });

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            return ReadersiD5.Value;
        }

    }

    /// <summary>
    /// The constructor is protected, so instances come from GenerateLmbReaderModelDevice, which the
    /// plugin descriptor uses. The model name, display name and GetName all return the same
    /// resource string.
    /// </summary>
    internal class GimliV2ReaderModel : ReadersiD5ReaderModel
    {

        protected GimliV2ReaderModel(ILmbReader lmbReader) : base(lmbReader)
        {
            mSettingsViewFactory = LmbSettingsViewFactory.Generate("SoftMaxPro.GimliAcquisitionPlanManager", "AcquisitionPlanEditor.GimliReaderSettings");
        }

        internal static GimliV2ReaderModel GenerateLmbReaderModelDevice()
        {
            var lmbReader = new ReadersiD5Reader(false, DeviceDetection.ReadersiD5Detector.GenerateInstrumentDetector(ParadigmDetectorFactory.DefaultCommServer));
            return new GimliV2ReaderModel(lmbReader);
        }

        public static string GetModelName()
        {
            return Properties.Resources.GimliReaderModel_SpectraMax_Gimli_V2;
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
            return (int)Apex.Device.LmbVersion.P4;
        }
    }

    internal static class GimliReaderModelVersions
    {
        /// <summary>
        /// Every version, P4 or any other, falls through to the same model name.
        /// </summary>
        internal static string GetModelName(Apex.Device.LmbVersion lmbVersion, ReadersiD5ReaderModel model)
        {

            switch (lmbVersion)
            {
                case Apex.Device.LmbVersion.P4:
                default:
                    return GimliV2ReaderModel.GetModelName();
            }
        }
    }




}
