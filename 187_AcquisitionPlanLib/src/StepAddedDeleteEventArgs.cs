/*
 * Event data carrying one sequence number, which is set in the constructor and read-only
 * afterwards.
 */
using System;

namespace AcquisitionPlanLib
{
    public class StepAddedDeleteEventArgs : EventArgs
    {
        public StepAddedDeleteEventArgs(int sequenceNumber)
        {
            SequenceNumber = sequenceNumber;
        }
         
        public int SequenceNumber
        {
            get; 
            private set;
        }
    }
}
