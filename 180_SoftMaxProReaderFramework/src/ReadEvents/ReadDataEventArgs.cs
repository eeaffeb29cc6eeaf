/*
 * Event arguments holding one read data object, returned by ReadDataObject. The base ReadData,
 * ReadItems and row columns are never set here, so they stay null.
 */
namespace SoftMaxPro.ReaderFramework.ReadEvents
{
    /// <summary>
    /// Event arguments carrying a read data object.
    /// </summary>
    public class ReadDataEventArgs : ReadEventArgs
    {
        private readonly IReadDataObject _readDataObject;

        public ReadDataEventArgs(IReadDataObject readDataObject)
        {
            _readDataObject = readDataObject;
        }

        public IReadDataObject ReadDataObject()
        {
            return _readDataObject;
        }

    }
}
