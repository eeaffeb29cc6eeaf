/*
 * Specializes the Paradigm detector for one reader model. It reports the model name, builds online
 * readers from that model's skin as it is, and builds offline readers whose feature set comes from
 * a version number. For those readers the skin is rebuilt with the chosen features before the
 * reader is created. IsConnected turns each detected instrument version into an LMB version and
 * collects the ports.
 */
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;

using System;

using System.Collections.Generic;




using Apex.Remoting;

using Apex.Device;

namespace SoftMaxPro.LMBPlugIn.DeviceDetection
{
    public class LmbDetector : SoftMaxPro.ParadigmPlugIn.DeviceDetection.ParadigmDetector
    {
        /// <summary>
        /// Callers obtain detectors through this factory, since the constructor is protected.
        /// </summary>
        public static IInstrumentDetector GenerateInstrumentDetector(Apex.Remoting.ICommServer commServer)
        {
            return new LmbDetector(commServer);
        }

        protected LmbDetector(Apex.Remoting.ICommServer commServer)
            : base(commServer)
        {
        }

        public override string GetModelName()
        {
            return "SpectraMax iX";
        }

        #region "Interfaces"

        public override FluoroNG CreateOnlineReader()
        {
            // The skin is looked up by the fixed model name and used unchanged.
            return new Apex.Device.FluoroLmb(this.InstrumentCreator.GetSkinWithName(GetModelName()), null);
        }

        public override FluoroNG CreateOfflineReader(int version)
        {
            // The version first picks a feature set, a copy of the skin carrying those features is
            // made, and the reader is created from that copy with all cartridges.
            return Apex.Device.FluoroLmb.CreateReaderObjectWithAllCartridges(
                LmbDetector.CustomizeInstrumentFeatures(
                    this.InstrumentCreator.GetSkinWithName(GetModelName()),
                    GetLmbFeaturesFromVersion(version)));
        }

        /// <summary>
        /// The int is cast straight to LmbVersion, so any value matching none of the three named
        /// cases, including undefined ones, gets the plain LMB feature set.
        /// </summary>
        private static FluoroFeatures GetLmbFeaturesFromVersion(int version)
        {
            switch((Apex.Device.LmbVersion) version)
            {
                case LmbVersion.HSFeatureSetLmb:
                    return FluoroFeatures.LMBHS;
                case LmbVersion.NanoFeatureSetLmb:
                    return FluoroFeatures.LMBNano;
                case LmbVersion.VersatileFeatureSetLmb:
                    return FluoroFeatures.LMBVersatile;
                default:
                    return FluoroFeatures.LMB;
            }
        }

        public bool IsConnected(out List<string> ports, out List<LmbVersion> lmbVersions)
        {
            lmbVersions = new List<LmbVersion>();

            foreach (InstrumentVersion version in GetPortsForConnectedReaders(out ports, true))
            {
                lmbVersions.Add((LmbVersion)version);
            }

            // True when at least one port was found; an empty port list gives false.
            return (ports.Count > 0);
        }

        #endregion "Interfaces"

        protected override string InstrumentRecognitionString
        {
            get
            {
                // The base value is stored in MRecognitionString, but the property itself returns
                // only the fixed token.
                MRecognitionString = base.InstrumentRecognitionString;
                return "ix";
            }
        }

        public static InstrumentSkin CustomizeInstrumentFeatures(InstrumentSkin instrumentSkin, FluoroFeatures features)
        {
            using (DSInstrumentSkin skinDS = new DSInstrumentSkin())
            {
                // Every column is copied from the given skin except the last, which takes the
                // features cast to int; the new row is wrapped before the dataset is disposed.
                return new InstrumentSkin(skinDS.InstrumentSkin.AddInstrumentSkinRow(
                        instrumentSkin.Name,
                        instrumentSkin.Company,
                        (int)instrumentSkin.Family,
                        (int)instrumentSkin.Version,
                        instrumentSkin.TypeCode,
                        instrumentSkin.FilterConfig,
                        instrumentSkin.ImplementingAssembly,
                        instrumentSkin.ImplementingClass,
                        instrumentSkin.SerialBaudRate,
                        instrumentSkin.InstallableManually,
                        (int)instrumentSkin.Protocol,
                        instrumentSkin.DefaultName,
                        (int)instrumentSkin.ConnectionManagement,
                        (int) features
                ));
            }
        }
    }
}
