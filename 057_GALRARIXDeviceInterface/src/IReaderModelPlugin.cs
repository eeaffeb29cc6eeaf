using System.Collections.Generic;

namespace GALRARIX.DeviceInterface
{
	/// <summary>
	/// IReaderModelPlugin interface that is used with the instrument plugin
	/// </summary>
	public interface IReaderModelPlugin
	{
		/// <summary>
		/// Returns a list of supported reader models
		/// </summary>
		ICollection<IInstrumentDescriptor> GetSupportedReaderModels();
		
		/// <summary>
		/// Generates a new instance of an IDeviceModel
		/// </summary>
		/// <param name="instrumentDescriptor">Instrument descriptor to create reader model for</param>
		/// <returns>Generated reader model</returns>
		IDeviceModel GenerateReaderModelBase(IInstrumentDescriptor instrumentDescriptor);
	}
}
