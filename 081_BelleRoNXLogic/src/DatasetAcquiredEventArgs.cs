/*
 * Event data pairing an acquisition id with the dataset it produced; only code in the same
 * assembly can create it, and both values stay fixed after construction.
 */
using System;
using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public class DatasetAcquiredEventArgs : EventArgs
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        internal DatasetAcquiredEventArgs(int acquisitionId, IDataset dataset)
        {
            AcquisitionID = acquisitionId;
            Dataset = dataset;
        }

        public int AcquisitionID { get; private set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset Dataset { get; private set; }
    }
}
