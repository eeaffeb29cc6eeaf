/*
 * Builds the detector and reader objects for the SpectraMax jx on top of the LmbX detector base.
 * The static factory wraps a comm server in a detector. The online reader is created from the
 * instrument skin alone. The offline reader's features are derived from a numeric version and
 * applied to that skin, then a reader with all cartridges is built. The model name, recognition
 * string and instrument version are all fixed values.
 */
using Apex.Device;
using Apex.Remoting;
using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.GimliPlugIn.DeviceDetection
{
    public class GimliDetector : LmbXDetector
    {
        private GimliDetector(ICommServer commServer)
            : base(commServer)
        {
        }

        public static IInstrumentDetector GenerateInstrumentDetector(ICommServer commServer)
        {
            // The constructor is private, so detectors can only be obtained through this factory
            // method.
            return new GimliDetector(commServer);
        }

        public override FluoroNG CreateOnlineReader()
        {
            return new FluoroGimli(InstrumentCreator.GetSkinWithName(GetModelName()), null);
        }

        public override FluoroNG CreateOfflineReader(int version)
        {
            var features = GetLmbFeaturesFromVersion(version);
            // The int is cast to LmbVersion and mapped to a feature set: P5 gives
            // SpeedReadPlateCams and P4 gives RebelGimliFeatures. P3 combines the auto-PMT flag
            // with the LMB luminescence features, and any other value falls back to plain LMB.
            // That set then customizes the skin looked up by the fixed model name.
            return FluoroGimli.CreateReaderObjectWithAllCartridges(LmbDetector.CustomizeInstrumentFeatures(InstrumentCreator.GetSkinWithName(GetModelName()), features));
        }

        // Return the model name (nice name) of the supported reader.
        public override string GetModelName()
        {
            // The base result is discarded, so the name returned here never depends on the base
            // class.
            base.GetModelName();
            return "SpectraMax jx";
        }

        protected override string InstrumentRecognitionString
        {
            get
            {
                // The base recognition string is stored in MRecognitionString, but the property
                // itself returns the fixed lowercase text.
                MRecognitionString = base.InstrumentRecognitionString;
                return "spectramax jx";
            }
        }

        private static FluoroFeatures GetLmbFeaturesFromVersion(int version)
        {
            switch ((LmbVersion)version)
            {
                case LmbVersion.P5:
                    return FluoroFeatures.SpeedReadPlateCams;
                case LmbVersion.P4:
                    return FluoroFeatures.RebelGimliFeatures;
                case LmbVersion.P3:
                    return FluoroFeatures.autoPmtSensitivityFlag | FluoroFeatures.LmbLumiFeatures;
                default:
                    return FluoroFeatures.LMB;
            }
        }

        protected override InstrumentVersion GetInstrumentVersionFromDevice(ICommDevice device)
        {
            // The device is not queried; every detected instrument is reported as V1.
            return InstrumentVersion.V1;
        }
    }
}
