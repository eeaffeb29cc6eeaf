/*
 * Detector for one instrument model: it builds on LmbDetector and replaces the model name and
 * recognition string with fixed values.
 */
using Apex.Remoting;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;

namespace SoftMaxPro.LMBPlugIn.DeviceDetection
{
    /// <summary>
    /// Identifies connected instruments.
    /// </summary>
    public class LmbXDetector : LmbDetector
    {
        protected LmbXDetector(ICommServer commServer) : base(commServer)
        {
        }


        /// <summary>
        /// Factory used in place of the protected constructor.
        /// </summary>
        public static IInstrumentDetector GenerateInstrumentDetector(ICommServer commServer)
        {
            return new LmbXDetector(commServer);
        }

        public override string GetModelName()
        {
            // The base call still runs, but its result is discarded and a fixed name is returned.
            base.GetModelName();
            return "SpectraMax i3x";
        }

        protected override string InstrumentRecognitionString
        {
            get
            {
                // Stores the base string in MRecognitionString first, then returns a fixed string
                // instead of it.
                MRecognitionString = base.InstrumentRecognitionString;
                return "i3x";
            }
        }
    }
}
