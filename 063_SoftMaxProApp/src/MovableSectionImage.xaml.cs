using GALRARIX.MovableControls;
using GALRARIX.PlateControl;
using GALRARIX.Printing;
using GALRARIX.Utilities;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using SoftMaxProApp.Properties;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for MovableSectionImage.xaml
    /// </summary>
    public partial class MovableSectionImage : MovableContentControl
    {
        #region data members

        private MovableSectionImageViewModel mMovableSectionImageViewModel;

        #endregion

        #region constructor

        /// <summary>
        /// The 250 passed to the base constructor comes from this constructor; its meaning is set
        /// by MovableContentControl.
        /// </summary>
        public MovableSectionImage(MovableSectionImageViewModel movableSectionImageViewModel)
            : base(movableSectionImageViewModel, 250)
        {
            InitializeComponent();
            // The handler is hooked before DataContext is assigned, so the first assignment
            // already builds the image.
            DataContextChanged += this.MovableSectionImage_DataContextChanged;
            this.DataContext = movableSectionImageViewModel;
        }

        #endregion

        #region private methods

        private void MovableSectionImage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var movableSectionImagViewModel = e.NewValue as MovableSectionImageViewModel;
            if (movableSectionImagViewModel != null)
            {
                this.mMovableSectionImageViewModel = movableSectionImagViewModel;
                this.SetSectionImage();
            }
        }

        private void SetSectionImage()
        {
            // The old image is cleared first, so a missing reference section leaves no image.
            this.mMovableSectionImageViewModel.ImageSource = null;
            if (this.mMovableSectionImageViewModel.ReferenceSection != null)
            {
                // The section is expanded while the snapshot is taken and then set back to its
                // earlier state.
                bool lastState = this.mMovableSectionImageViewModel.ReferenceSection.IsExpanded;
                this.mMovableSectionImageViewModel.ReferenceSection.IsExpanded = true;

                //when document is saved the snapshot take should not marshal to UI thread else
                //document won't be saved until snapshot is taken UI thread is hanged in SaveAs
                if (SoftMaxPro.ApplicationController.ApplicationController.DocumentController.User.IsPrintInProgress ||
                    SoftMaxPro.ApplicationController.ApplicationController.DocumentController.SMPSerializer.IsExportingShareFormat)
                {
                    // Printing and share-format export take the snapshot at once on the calling
                    // thread instead of queuing it on the dispatcher.
                    this.mMovableSectionImageViewModel.ImageSource = SoftMaxProPrintManager.GetSnapshot(mMovableSectionImageViewModel.ReferenceSection);
                    this.mMovableSectionImageViewModel.ReferenceSection.IsExpanded = lastState;
                }
                else
                {
                    //To show progress in the UI for creating the snapshot from the section
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                    {
                        //After we do Close all, while waiting for this just fired dispatcher to execute - we get NullReferenceException
                        //This is because we set ImageSource = null at the bottom in Cleanup of the view model
                        //This should not be happening because we are in the UI Thread and we fired dispatcher to execute first
                        //Having this check fixes this !
                        if (this.mMovableSectionImageViewModel.ReferenceSection.IsDisposed)
                        {
                            return;
                        }

                        // The wait visual is set and cleared around the snapshot; if GetSnapshot
                        // throws, it is never cleared.
                        SoftMaxPro.ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
                        this.mMovableSectionImageViewModel.ImageSource = SoftMaxProPrintManager.GetSnapshot(this.mMovableSectionImageViewModel.ReferenceSection);
                        SoftMaxPro.ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);

                        this.mMovableSectionImageViewModel.ReferenceSection.IsExpanded = lastState;

                    }));
                }                
            }
        }

        public void RefreshSectionImage()
        {
            this.SetSectionImage();
        }
        #endregion

        #region event handlers

        private void movableSectionImage_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.movableSectionImage.Focus();
        }
        #endregion

        #region public methods

        public override byte[] MovableObjectsContent
        {
            get
            {
                // The image is always rebuilt from the reference section, so the getter stores no
                // bytes, and setting any value only refreshes the snapshot.
                return new byte[0];
            }
            set
            {
                this.SetSectionImage();
            }
        }
        #endregion
    }
}
