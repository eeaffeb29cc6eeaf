namespace GALRARIX.DeviceInterface
{
    /// <summary>
    /// All ConnectedDevices must contain a combination of both a Reader Model and communication interface.
    /// </summary>
    public abstract class ConnectedDevice
    {
		/// <summary>
		/// Returns the name of the reader model
		/// </summary>
		public abstract string  ReaderModel { get; }

		/// <summary>
		/// Returns the name of the communication used by the instrument
		/// </summary>
		public abstract string Communication { get; }

		/// <summary>
		/// This class can only be instantiated by derived classes
		/// </summary>
		protected ConnectedDevice()
        {
        }
    }

    /// <summary>
    /// Base class for all ReaderModels
    /// </summary>
    public abstract class DeviceModelBase : IDeviceModel
    {
		/// <summary>
		/// Returns a string with name for the instrument
		/// </summary>
		/// <returns>Name of the instrument</returns>
        public abstract string GetName();

		/// <summary>
		/// Retrieves the instrument family display name
		/// </summary>
		/// <returns>The instrument family display name</returns>
		public abstract string GetFamilyName();
		
		/// <summary>
		/// Returns a bool. True if a device is connected and false if no device is connected.
		/// ConnectedDevices contains information about the connected Device.
		/// </summary>
		/// <param name="connectedDevices">List of connected hardware devices</param>
		/// <returns>True if the device is connected, otherwise false</returns>
		public abstract bool IsDeviceConnected(out ConnectedDevice[] connectedDevices);
	
		/// <summary>
		/// Uninitialize the instrument used 
		/// ReaderModels and communication implements the IDisposable pattern.
		/// if no error return string.Empty else return message describing the error.
		/// </summary>
		/// <returns>Result of Uninitialize</returns>
		public abstract string Uninitialize();
	
		/// <summary>
		/// Display name of reader model
		/// </summary>
		/// <returns>System display for reader module</returns>
		public abstract string DisplayName();	

		/// <summary>
		/// Initializes instance of DeviceModelBase
		/// </summary>
		protected DeviceModelBase()
        {
        }
    }
}
