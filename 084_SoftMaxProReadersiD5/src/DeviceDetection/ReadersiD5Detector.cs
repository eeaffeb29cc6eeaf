/*
 * Identifies one reader model during device detection by giving the base detector a fixed model
 * name and a lowercase recognition string. It also builds the reader object, online with a null
 * second argument or offline with all cartridges, both from the skin looked up by that model name.
 * Instances come only from the static factory, because the constructor is private.
 */
using Apex.Device;
using Apex.Remoting;
using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;

namespace SoftMaxPro.ReadersiD5.DeviceDetection
{
    public class ReadersiD5Detector : LmbXDetector
    {
        private ReadersiD5Detector(ICommServer commServer) : base(commServer)
        {
        }

        public static IInstrumentDetector GenerateInstrumentDetector(
            ICommServer commServer) => new ReadersiD5Detector(commServer);

        public override FluoroNG CreateOnlineReader() => new FluoroGimli(
            InstrumentCreator.GetSkinWithName(GetModelName()), null);

        public override FluoroNG CreateOfflineReader(int version) => FluoroGimli.CreateReaderObjectWithAllCartridges(
            InstrumentCreator.GetSkinWithName(GetModelName()));

        public override string GetModelName()
        {
            base.GetModelName();
            return "SpectraMax iD5";
        }

        protected override string InstrumentRecognitionString
        {
            get
            {
                // The base value is stored in MRecognitionString, but the getter still returns the
                // fixed lowercase string.
                MRecognitionString = base.InstrumentRecognitionString;
                return "spectramax id5";
            }
        }

        /// <summary>
        /// The device is not queried; every device reports V2.
        /// </summary>
        protected override InstrumentVersion GetInstrumentVersionFromDevice(ICommDevice device) => InstrumentVersion.V2;
    }
}
