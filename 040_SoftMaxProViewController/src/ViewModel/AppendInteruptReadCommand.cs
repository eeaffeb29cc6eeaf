/*
 * Implements one toolbar command that switches between appending a new read to the selected plate
 * or cuvette section and interrupting a read in progress. CanExecute, the icon and the text all
 * depend on CanInterrupt and CanAppend, so the button's appearance follows the reader state.
 * Execution first sets the inherited ReaderTransitioning flag, so further CanExecute calls return
 * false while the reader reports Starting or Stopping. Before an append, the code checks that the
 * section's recorded device info names the connected reader; if it does not, the user is notified
 * and no read starts.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using System;
using System.Linq;
using System.Windows;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class AppendInteruptReadCommand : InstrumentCommandBase
    {
        public AppendInteruptReadCommand(IDocumentController documentController) : base(documentController)
        {
            this.CurrentReaderModelName = string.Empty;
        }

        #region InstrumentCommandBase

        public override void Execute(object parameter)
        {
            AppendPlateOrCuvette();
        }

        public override bool CanExecute(object parameter)
        {
            if (ReaderTransitioning)
                return false;

            // Called here for its side effect and its result is ignored: when the section has no
            // recorded device info, it stores the document reader's model name, which the
            // incompatibility message later shows.
            CheckForAppendCompatibility();
            return CanAppend || CanInterrupt;
        }

        #endregion InstrumentCommandBase

        #region Interface

        public void AppendPlateOrCuvette()
        {
            if (ReaderTransitioning)
                return;

            // Set before either action so that CanExecute and any repeated Execute see the reader
            // as transitioning until it leaves Starting or Stopping.
            ReaderTransitioning = true;

            // Append takes priority when both append and interrupt are possible.
            if (CanAppend)
            {                
                if (this.CheckForAppendCompatibility())
                {
                    this.CurrentReaderModelName = this.ReadController.ReaderName;
                    this.DocumentController.StartAppendRead(null, false);
                }
                else
                {
                    // Formatted with the model name remembered from the last append, interrupt or
                    // compatibility check, plus the currently connected reader's name.
                    string message = string.Format( Properties.Resources.ReaderInCompitableforAppendData, this.CurrentReaderModelName, this.ReadController.ReaderName);
                    string caption = Properties.Resources.SoftMaxPro;
                    this.DocumentController.User.NotifyOrConfirm(new NotificationParameters(caption, message, ConfirmationSequence.OkCancel, ConfirmationOption.Ok, MessageBoxImage.Asterisk));
                }
            }
            else if (CanInterrupt)
            {
                DocumentController.InterruptRead();
                this.CurrentReaderModelName = this.ReadController.ReaderName;
            }
        }

        public override object Image
        {
            get
            {
                if (CanInterrupt)
                    return @"/SoftMaxProApp;component/Resources/PauseCircleIcon.png";
                else
                {
                    return @"/SoftMaxProApp;component/Resources/PlusCircleIcon.png";
                }
            }
        }

        public override string Text
        {
            get { return ButtonTextStrings.Item1; }
        }

        public override string ToolTipHeader
        {
            get { return ButtonTextStrings.Item1; }
        }

        public override string ToolTipContent
        {
            get { return ButtonTextStrings.Item2; }
        }

        #endregion Interface

        /// <summary>
        /// Item1 feeds Text and ToolTipHeader and Item2 feeds ToolTipContent; it uses the same
        /// CanInterrupt test as Image, so the icon and label always match.
        /// </summary>
        Tuple<string, string> ButtonTextStrings
        {
            get
            {
                return CanInterrupt ? Tuple.Create<string, string>(Properties.Resources.InterruptCommand_Name, Properties.Resources.InterruptCommand_Tooltip) : Tuple.Create<string, string>(Properties.Resources.AppendCommand_Name, Properties.Resources.AppendCommand_Tooltip);
            }
        }

        bool CanInterrupt
        {
            get
            {
                // An external lock on the read controller disables interrupting regardless of
                // reader state.
                return ReadController.ExternalLockOnReadControler ? false : ReadController.CanInterrupt();
            }
        }

        bool CanAppend
        {
            get
            {
                // Appending needs no external lock, an instrument able to read the selected plate
                // section, and a selected section that exposes reader data with CanAppendData set.
                return ReadController.ExternalLockOnReadControler ? false : 
                    DocumentController.ApplicationServiceProvider.Instrument.IsReadPossible(GetCurrentPlateSection()) 
                    && (GetCurrentReaderDataSection() != null && GetCurrentReaderDataSection().CanAppendData);
            }
        }

        private string CurrentReaderModelName { get; set; }

        /// <summary>
        /// Looks for a plate section first, then a cuvette section; either must be a
        /// PlateOrCuvetteSetSection to count. Compatibility is a substring test, so the legend's
        /// DeviceInfo must contain ReaderName, and a section with no legend or no device info is
        /// never compatible.
        /// </summary>
        protected bool CheckForAppendCompatibility()
        {
            PlateOrCuvetteSetSection section = GetCurrentPlateSection() as PlateOrCuvetteSetSection;

            if (section == null)
                section = GetCurrentCuvetteSection() as PlateOrCuvetteSetSection;

            if (section == null)
                return false;

            LegendData legend = (section != null) ? section.ReadInfoLegend : null;

            string livingTestInfo = legend?.DeviceInfo;
            if (string.IsNullOrEmpty(livingTestInfo))
                this.CurrentReaderModelName = this.DocumentController.Reader.ModelName;

            return (livingTestInfo != null && livingTestInfo.Contains(this.ReadController.ReaderName));
        }
    }
}
