using System.Windows;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// What the application hands a reader when it starts a read: the plate, the region of external
    /// data to read, where the data set goes and whether a workflow runs the read.
    /// </summary>
    public interface IReadArgsBase
    {
        IPlateInfo PlateInfo { get; }
        IExternalDataReadArgs ExternalDataReadArgs { get; }
        IReadPlateDataArgs ReadPlateDataArgs { get; }
        bool IsWorkflowRunning { get; }
    }

    /// <summary>
    /// The region of a plate's external data (e.g. a membrane image) selected for a read.
    /// </summary>
    public interface IExternalDataReadArgs
    {
        Rect SelectedRegion { get; }
        Size WholeArea { get; }
    }

    /// <summary>
    /// Where the read data set goes in the plate's data.
    /// </summary>
    public interface IReadPlateDataArgs
    {
        int DataSetOffset { get; }
    }
}
