/*
 * Presents a measurement filter's wavelength, bandwidth, name and technique as display strings,
 * reading them from the wrapped filter on every get.
 */
using Apex.Device.Filters;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
	public class FilterInfoViewModel : NotifyPropertyChanged
	{
		private MeasFilter mFilter;

		public FilterInfoViewModel(MeasFilter filter)
		{
			mFilter = filter;
		}

		public string Wavelength
		{
			get { return mFilter.Wavelength.ToString(); }
		}

		public string Bandwidth
		{
			get { return mFilter.BandWidth.ToString(); }
		}

		public string Name
		{
			get { return mFilter.Name; }
		}

		public string Technique
		{
			get { return mFilter.ApplyTo.ToString(); }
		}

		public string Comment
		{
			get
			{
				// A supported filter gets an empty comment; only an unsupported one shows the
				// localized warning text.
				if (mFilter.IsSupported)
					return "";
				else
					return SoftMaxPro.FilterMaxPlugIn.Properties.Resources.FilterNotSupportedByDevice;
			}
		}
	}
}
