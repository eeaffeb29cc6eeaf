/*
 * Four settable flags mark whether a running acquisition is at the start or end of a Z series or
 * of a stage position; ClearAllStatus resets all four to false in one call.
 */
namespace BelleRo.Acquisition
{
    public class AcquisitionRunningState
    {
        public bool IsAtStartOfZ { get; set; }
        public bool IsAtEndOfZ { get; set; }
        public bool IsAtStartOfStagePosition { get; set; }
        public bool IsAtEndOfStagePosition { get; set; }
        public void ClearAllStatus()
        {
            IsAtEndOfStagePosition = false;
            IsAtEndOfZ = false;
            IsAtStartOfStagePosition = false;
            IsAtStartOfZ = false;
        }
    }
}
