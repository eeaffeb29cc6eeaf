using System;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ReaderInterface;

namespace GALRARIX.MultiModeDeviceWrapper.DataHandling
{
    /// <summary>
    /// Reads the data from the reader.
    /// </summary>
    public interface IReadDataHandler
    {
        /// <summary>
        /// RunMethodEventArgs holds the 1-based cycle, row and column range to take from rawData.
        /// </summary>
        void Process(RunMethodEventArgs args, RawDataContainer rawData);

        /// <summary>
        /// Event fired when data is available.
        /// </summary>
        event EventHandler<DataReadyEventArgs> DataReady;
    }
}
