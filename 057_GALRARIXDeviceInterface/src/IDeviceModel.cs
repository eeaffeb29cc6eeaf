using System.Collections.Generic;

namespace GALRARIX.DeviceInterface
{
    /// <summary>
    /// IDeviceModel interface that each reader module must implement
    /// </summary>
    public interface IDeviceModel
    {
		/// <summary>
		/// Returns a string with name for the instrument
		/// </summary>
		/// <returns>Name of the instrument</returns>
		string GetName();

		/// <summary>
		/// Retrieves the instrument family display name
		/// </summary>
		/// <returns>The instrument family display name</returns>
		string GetFamilyName();

		/// <summary>
		/// Returns a bool. True if a device is connected and false if no device is connected.
		/// ConnectedDevices contains information about the connected Device.
		/// </summary>
		/// <param name="connectedDevices">List of connected hardware devices</param>
		/// <returns>True if the device is connected, otherwise false</returns>
		bool IsDeviceConnected(out ConnectedDevice[] connectedDevices);

		/// <summary>
		/// Uninitialize the instrument used 
		/// ReaderModels and communication implements the IDisposable pattern.
		/// if no error return string.Empty else return message describing the error.
		/// </summary>
		/// <returns>Result of Uninitialize</returns>
		string Uninitialize();

		/// <summary>
		/// Display name of reader model
		/// </summary>
		/// <returns>System display for reader module</returns>
		string DisplayName();
	}
}
