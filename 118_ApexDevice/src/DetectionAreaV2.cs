using Apex.Extensibility.Interfaces;
using Apex.Device.Communication;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for DetectionAreaV2
    /// </summary>
    public class DetectionAreaV2 : DetectionAreaFluoro
    {

        /// <summary>
        /// Parameterless constructor leaves the well dimensions and parent to the base class
        /// defaults.
        /// </summary>
        public DetectionAreaV2()
        {
        }
        /// <summary>
        /// Create class DetectionArea (forFluorometer)
        /// </summary>
        /// <param name="xMax">max. number of well columns</param>
        /// <param name="yMax">max. number of well rows</param>
        public DetectionAreaV2(int xMax, int yMax,
            IDetectMethod parent)
            : base(xMax, yMax, parent)
        {
        }
        /// <summary>
        /// Always reports cross-based processing, whatever the base class would return, so every
        /// caller processes wells of this area cross-based.
        /// </summary>
        public override ProcModes WellModeProcessing
        {
            get { return ProcModes.CrossBased; }
        }


    }
}
