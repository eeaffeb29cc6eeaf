/*
 * Drives a single ribbon button that switches between starting and stopping a read. Its label,
 * tooltips, image and enabled state are all derived from the read controller's status through
 * IsDualReadStopButtonInReadState, and Execute either starts a read on the document controller or
 * stops the current one. Invalidate adds a change notice for IsReadButtonEnabled after the base
 * refresh.
 */
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class ReadStopCommand : InstrumentCommandBase
    {
        internal const string ReadTag = "Read";
        internal const string StopReadTag = "StopRead";
        
        public ReadStopCommand(IDocumentController documentController) : base(documentController)
        {
        }

        public override void Execute(object parameter)
        {
            ReadPlateOrCuvette();
        }

        public override bool CanExecute(object parameter)
        {
            return IsReadButtonEnabled;
        }

        public override string Text
        {
            get
            {
                if (ReadButtonTag == ReadTag)
                {
                    return Resources.ReaderReadButtonText;
                }
                return Resources.ReaderStopButtonText;
            }
        }

        public override object Image
        {
            get
            {
                // During a reference read the image is always Read.png; otherwise it follows the
                // reader state directly.
                if(this.ReadController.IsReadingReference)
                {
                    return @"/SoftMaxProApp;component/Resources/Read.png";
                }

                if (IsDualReadStopButtonInReadState()) 
                {
                    return @"/SoftMaxProApp;component/Resources/Read.png";
                }
                return @"/SoftMaxProApp;component/Resources/Stop.png";
            }
        }

        public override string ToolTipHeader
        {
            get
            {
                if (ReadButtonTag == ReadTag)
                {
                    return Resources.ReadToolTipHeader;
                }
                return Resources.ReaderStopButtonText;
            }
        }

        public override string ToolTipContent
        {
            get
            {
                if (ReadButtonTag == ReadTag)
                {
                    return Resources.ReadToolTipContent;
                }
                return Resources.ReadStopButtonToolTipContent;
            }
        }

        public void ReadPlateOrCuvette()
        {
            // Guards against a second press: this method sets ReaderTransitioning and never clears
            // it, so further calls return at once while it stays true.
            if (ReaderTransitioning) return;
            ReaderTransitioning = true;
            if (ReadButtonTag == ReadTag)
            {
                this.DocumentController.StartRead(null, false);
            }
            else
            {
                this.ReadController.StopRead();
            }
        }

        /// <summary>
        /// Returns Read during a reference read and the state-based tag otherwise; Text and both
        /// tooltips follow this value.
        /// </summary>
        internal string ReadButtonTag
        {
            get
            {
                if (!this.ReadController.IsReadingReference)
                {
                    return GetReadStopButtonTag();
                }
                return ReadTag;
            }
        }

        /// <summary>
        /// Uses the state-based tag directly rather than ReadButtonTag, so during a reference read
        /// the label can say Read while the enabled state follows CanStopRead.
        /// </summary>
        public bool IsReadButtonEnabled
        {
            get
            {
                var value = GetReadStopButtonTag();
                if (value == StopReadTag)
                {
                    return CanStopRead();
                }
                return CanStartRead();
            }
        }

        internal string GetReadStopButtonTag()
        {
            if (IsDualReadStopButtonInReadState())
            {
                return ReadTag;
            }
            return StopReadTag;
        }

        /// <summary>
        /// Returns the read state when the reader is in error, Idle or InternalReadingState, except
        /// when it is Idle with a delayed start pending. Examples: Idle without a delay gives true,
        /// Idle with a delay gives false (Stop), an error with a delay and a non-Idle status gives
        /// true, and any other status gives false.
        /// </summary>
        public bool IsDualReadStopButtonInReadState()
        {
            var readerStatus = ReadController.ReaderStatusEnum;
            var readerHasReadData = this.ReadController.IsReaderInErrorState() || readerStatus == ReaderStatus.Idle;
            readerHasReadData = readerHasReadData || readerStatus == ReaderStatus.InternalReadingState;
            var readerIsIdle = readerStatus == ReaderStatus.Idle;
            var delayedReadFound = this.ReadController.IsDelayedStartReadOn;
            return readerHasReadData && !(readerIsIdle && delayedReadFound);
        }

        internal override void Invalidate()
        {
            base.Invalidate();
            // Makes bindings query IsReadButtonEnabled again after the base refresh.
            OnPropertyChanged("IsReadButtonEnabled");
        }
    }
}
