/*
 * Base class for the instrument view models; it holds the reader model given at construction and
 * exposes it read-only to subclasses.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
	public class InstrumentViewModelBase : NotifyPropertyChanged
	{
		private readonly FilterMaxReaderModel mReader;

		public InstrumentViewModelBase(FilterMaxReaderModel reader)
		{
			mReader = reader;
		}

		protected internal FilterMaxReaderModel Reader
		{
			get { return mReader; }
		}
	}
}
