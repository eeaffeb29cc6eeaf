namespace GALRARIX.DeviceDetection
{
    using DeviceInterface;

    /// <summary>
    /// Contains device communication and device model 
    /// Corresponding device model will be populated in 
    /// this object after auto detection or specific port detection. 
    /// </summary>
    public sealed class DetectedDevice
    {
        /// <summary>
        /// Only code inside this assembly creates these; the detector builds one per communication
        /// name with the model mapped to it.
        /// </summary>
        internal DetectedDevice(string communicationName, IDeviceModel device)
        {
            Device = device;
            CommunicationName = communicationName;
        }

        /// <summary>
        /// Key of the detection map, so it is unique within one detection run.
        /// </summary>
        public string CommunicationName { get; private set; }

        public IDeviceModel Device { get; private set; }
    }
}
