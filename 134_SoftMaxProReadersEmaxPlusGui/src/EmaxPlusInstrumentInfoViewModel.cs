/*
 * Declares what the instrument information dialog reads from its view model: identity strings,
 * adjustment state and timing, close and error gating, and the filter items, each of which exposes
 * only a wavelength.
 */
using System.Collections.Generic;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public interface IEmaxPlusInstrumentInfoViewModel
	{
		string AdjustStatus { get; }
		bool AdjustButtonVisible { get; }
		bool AdjustProgressVisible { get; }
		Duration AdjustDuration { get; }
		bool CanClose { get; }
		string ModelName { get; }
		string DeviceNumber { get; }
		string FirmwareVersion { get; }
		string SerialNumber { get; }
		string CanNotCloseReason { get; }
		bool IsError { get; }
		bool IsDeviceError { get; }
		bool CanAdjust { get; }
		void AdjustAll();
		/// <summary>
		/// A false result means the adjustment is risky, and message explains why so the caller can
		/// ask the user first.
		/// </summary>
		bool IsAdjustSafe( out string message );
		IEnumerable<IFilterItem> GetFilterItems();
	}

	public interface IFilterItem
	{
		int Wavelength { get; }
	}
}
