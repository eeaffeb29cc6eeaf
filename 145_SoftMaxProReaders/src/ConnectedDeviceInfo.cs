using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// A reader found by device detection: the model name it answered with and the port it answered on.
    /// </summary>
    public class ConnectedDeviceInfo : ConnectedDevice
    {
        public string mCommunication;

        public string mReaderModel;

        public override string ReaderModel
        {
            get { return mReaderModel; }
        }

        public override string Communication
        {
            get { return mCommunication; }
        }
    }
}
