/*
 * Holds the reader model that a reader dialog's view model sends its commands through.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.ReaderUI
{
    public class InstrumentViewModelBase : NotifyPropertyChanged
    {
        public InstrumentViewModelBase(ReaderModelBase reader)
        {
            Reader = reader;
        }

        /// <summary>
        /// Set once, in the constructor.
        /// </summary>
        protected internal ReaderModelBase Reader { get; }
    }
}
