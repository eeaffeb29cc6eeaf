/*
 * Keeps one process-wide reader descriptor in static fields: model name, reader ID, simulation
 * flag and data file name. The defaults are a fixed model name, a null ID, no simulation and an
 * empty file name. The descriptor can be read or written as a whole through the two methods with
 * out and in parameters, or field by field through properties, but the simulation flag has no
 * property of its own. Nothing here is persisted or locked.
 */
namespace SoftMaxPro.ViewController
{
    internal class Preferences
    {
        static private string sReaderModelName = "SPECTRAmax M2";
        static private string sReaderID = null;
        static private bool sReaderSimulated = false;
        static private string sDataFileName = string.Empty;

        /// <summary>
        /// Each call hands out the current values, and a later set does not change what earlier
        /// callers received.
        /// </summary>
        internal static void GetReaderDescriptor(out string outReaderModelName, out string outReaderID, 
                                        out bool outSimulationMode, out string outDataFileName)
        {
            outReaderModelName = Preferences.sReaderModelName;
            outReaderID = Preferences.sReaderID;
            outSimulationMode = Preferences.sReaderSimulated;
            outDataFileName = Preferences.sDataFileName;
        }

        internal static void SetReaderDescriptor(string inReaderModelName, string inReaderID, 
                                        bool inSimulationMode, string inDataFileName)
        {
            Preferences.sReaderModelName = inReaderModelName;
            Preferences.sReaderID = inReaderID;
            Preferences.sReaderSimulated = inSimulationMode;
            Preferences.sDataFileName = inDataFileName;
        }

        internal static string ReaderModelName
        {
            get
            { return Preferences.sReaderModelName; }
            set
            { Preferences.sReaderModelName = value; }
        }

        internal static string ReaderID
        {
            get
            { return Preferences.sReaderID; }
            set
            { Preferences.sReaderID = value; }
        }

        internal static string DataFileName
        {
            get
            { return Preferences.sDataFileName; }
            set
            { Preferences.sDataFileName = value; }
        }
    }
}
