/*
 * Drives a suspend/resume toggle button and a recalculate-now command against the document
 * controller. The controller's IsSuspendCalculation flag is the source of truth. ButtonContent
 * caches a caption derived from that flag, and CalculationImage follows the caption. The tooltip
 * properties read the flag directly and are refreshed by notifications after each toggle. Both
 * commands are enabled when the user has default permission or guest permission is enabled.
 * RecalculateNow lifts suspension for one calculation and then restores whatever suspend state was
 * there before.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController.Properties;
using System.Windows.Input;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// This Class encapsulate all data and command related to toggling suspend and recalculating all calculations
    /// </summary>
    public class CalculationViewModel : ViewModelControllerBase
    {
        private string mButtonContent; 

        private RelayCommand mResumeOrSuspendCalculation;
        private RelayCommand mRecalculateNowCommand;
        
        public CalculationViewModel(IDocumentController documentController) : base(documentController)
        {
            // The caption is set from the controller's current suspend state, so the button
            // matches the document as soon as the view model exists.
            ButtonContent = GetButtonContent();
        }

        /// <summary>
        /// Button content which indicates what will happen when you will press it
        /// </summary>
        public string ButtonContent
        {
            get
            {
                return mButtonContent;
            }
            set
            {
                mButtonContent = value;
                OnPropertyChanged(nameof(ButtonContent));
                // CalculationImage is computed from the caption, so it must be notified along with
                // it; otherwise the bound image would keep the old icon.
                OnPropertyChanged(nameof(CalculationImage));
            }
        }


        /// <summary>
        /// This presents the button image
        /// </summary>
        public object CalculationImage
        {
            get
            {
                // Only a caption equal to the suspend text gives the suspend icon, shown while
                // calculations are running; any other caption, including the resume text, gives
                // the resume icon.
                if (ButtonContent.Equals(Resources.SuspendCalculations))
                {
                    return "/SoftMaxProApp;component/Resources/SuspendCalculation.png";
                }
                else
                    return "/SoftMaxProApp;component/Resources/ResumeCalculation.png";
            }
        }

        public bool IsCalculationSuspended
        {
            get { return DocumentController.IsSuspendCalculation; }
        }

        /// <summary>
        /// Command which stops\resume calculation
        /// </summary>
        public ICommand ResumeOrSuspendCalculation
        {
            get
            {
                // The command is created on first access and reused afterwards, so every binding
                // gets the same instance.
                if (mResumeOrSuspendCalculation == null)
                {
                    mResumeOrSuspendCalculation = new RelayCommand(param => ToggleSuspendCalculation(),
                                              param => IsToggleSuspendCalculationEnabled());
                }
                return mResumeOrSuspendCalculation;
            }
        }


        /// <summary>
        /// Command which recalculate all formula and calculation data
        /// </summary>
        public ICommand RecalculateNowCommand
        {
            get
            {
                if (mRecalculateNowCommand == null)
                {
                    mRecalculateNowCommand = new RelayCommand(param => RecalculateNow(),
                                              param => IsRecalculateNowEnabled());
                }
                return mRecalculateNowCommand;
            }
        }

        public void ToggleSuspendCalculation()
        {
            // Flips the flag; for example, running (false) becomes suspended (true). The caption
            // is refreshed afterwards so that it reads the new state.
            DocumentController.SetSuspendCalculation(!DocumentController.IsSuspendCalculation);
            ButtonContent = GetButtonContent();  // update the button caption

            // Suspending triggers no calculation; only the resume branch recalculates.
            if (!DocumentController.IsSuspendCalculation)
            {
                DocumentController.CalculateAllDocuments(true);  // in case the calculations are changed between suspending and resuming, we have to recalc right away               
            }

            // The tooltip getters read the controller flag directly, so they are notified only
            // after the flag has changed.
            OnPropertyChanged(nameof(this.ResumeSuspendTooltipHeader));
            OnPropertyChanged(nameof(this.ResumeSuspendTooltipContent));

        }


        public string ResumeSuspendTooltipHeader
        {
            get
            {
                if (!DocumentController.IsSuspendCalculation)
                    return Resources.SuspendCalculations;
                else
                    return Resources.ResumeCalculations;
            }
        }


        public string ResumeSuspendTooltipContent
        {
            get
            {
                if (!DocumentController.IsSuspendCalculation)
                    return Resources.SuspendCalculationsContent;
                else
                    return Resources.ResumeCalculationsContent;
            }
        }

        public bool IsToggleSuspendCalculationEnabled()
        {
            // Disabled only when both flags are false; if either is true the command can run.
            if (!DocumentController.CommandController.IsUserHasDefaultPermission && !DocumentController.CommandController.IsGuestPermissionEnabled)
                return false;

            return true;
        }

        public void RecalculateNow()
        {
            // need to reset suspend state to allow recalc, then restore suspend state if is suspended

            bool isOriginallySuspended = IsCalculationSuspended;
            // The suspend state has already been saved, so the SetSuspendCalculation call below
            // restores it; a document that was suspended is suspended again after this one
            // calculation.
            DocumentController.ResumeCalculation();
            DocumentController.Calculate(true);
            // ButtonContent is not refreshed here, which matches the result, because the final
            // suspend state equals the starting one.
            DocumentController.SetSuspendCalculation(isOriginallySuspended);
        }

        public bool IsRecalculateNowEnabled()
        {
            if (!DocumentController.CommandController.IsUserHasDefaultPermission && !DocumentController.CommandController.IsGuestPermissionEnabled)
                return false;

            return true;
        }

        private string GetButtonContent()
        {
            // The caption names the action the button will perform: when suspended it offers
            // resume, and when running it offers suspend.
            return IsCalculationSuspended ? Resources.ResumeCalculations : Resources.SuspendCalculations;
        }
    }
}
