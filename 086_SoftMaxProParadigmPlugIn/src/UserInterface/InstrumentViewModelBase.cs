/*
 * Base view model that keeps the reader model passed at construction and exposes it to derived
 * classes and the rest of the assembly as ReaderModel.
 */
namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
	using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

	public class InstrumentViewModelBase : NotifyPropertyChanged
	{
		#region Data
		private readonly IParadigmReaderModel mReader;
		#endregion Data

		#region Constructors...
		
		public InstrumentViewModelBase(IParadigmReaderModel reader)
		{
			mReader = reader;
		}
		
		#endregion
		
		#region Properties
		
		protected internal IParadigmReaderModel ReaderModel => mReader;

		#endregion Properties
	}
}
