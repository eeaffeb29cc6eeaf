namespace SoftMaxPro.ReaderInterface.ReadDataTypes
{
    /// <summary>
    /// Marks any data a reader sends with its DataReady event.
    /// </summary>
    public interface IAcquiredData
    {
    }

    /// <summary>
    /// Marks read values of a normal read (AcquiredData).
    /// </summary>
    public interface INormalReadAcquiredData : IAcquiredData
    {
    }

    /// <summary>
    /// A status text to show while a read runs.
    /// </summary>
    public interface IStatusUpdateData : IAcquiredData
    {
        string Status { get; }
    }

    /// <summary>
    /// The temperature measured during a read.
    /// </summary>
    public interface IReadTemperatureUpdateData : IAcquiredData
    {
        float Temperature { get; }
    }

    /// <summary>
    /// The path of an image file a read produced.
    /// </summary>
    public interface IImagePathData : IAcquiredData
    {
        string DataPath { get; }
    }

    /// <summary>
    /// External data a read produced; IsToAppend adds it to the data the plate holds.
    /// </summary>
    public interface IAcquiredExternalData : IAcquiredData
    {
        IExternalData GetExternalData();
        bool IsToAppend { get; }
    }
}
