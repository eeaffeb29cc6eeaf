/*
 * Carries one data-set offset, fixed at construction, for reading plate data.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    public class ReadPlateDataArgs : IReadPlateDataArgs
    {
        public ReadPlateDataArgs(int dataSetOffset)
        {
            DataSetOffset = dataSetOffset;
        }
        public int DataSetOffset { get; }
    }
}
