/*
 * Places a cuvette-set user control inside an acquired-data section and acts as the UI side of the
 * controller's cuvette-set section through IPlateOrCuvetteSetUI. When the DataContext changes, the
 * section moves its registration and its PropertyChanged subscription from the old controller
 * section to the new one. Selection and data changes then queue refreshes of the zoom and mask
 * buttons on the dispatcher. Commands such as settings, template editing and display options are
 * passed on to the controller or to common helpers in the base class. Printing builds snapshot
 * bitmaps of the three legends and of every cuvette, together with their page-break candidates,
 * and Dispose detaches from the controller and disposes the user control one time.
 */
using System;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.PlateMap.ViewModel;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.Logger;
using System.Collections.Generic;
using System.Threading;
using GALRARIX.Printing;
using System.Windows.Controls;
using SoftMaxPro.Reduction.ViewModel;
using System.Linq;
using SoftMaxPro.DataPersistence;
using System.Windows.Threading;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
    public class CuvetteSetSection : AcquiredDataSection, IPlateOrCuvetteSetUI
    {
        #region Private Fields

        /// <summary>
        /// Created once in the constructor and added to the body; printing later reads it back as
        /// the first child of mBody.
        /// </summary>
        private CuvetteSetUserControl mUserControl;

        /// <summary>
        /// Dispose flag.
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        public CuvetteSetSection() : base()
        {
            // The body and the header buttons are built before the DataContext handler is
            // attached, so the button refresh it triggers can find them.
            InitializeCuvetteSetSection();
            DataContextChanged += CuvetteSetSection_DataContextChanged;
        }

        void CuvetteSetSection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as casts give null for any DataContext that is not a controller cuvette-set
            // section, so that side of the switch is skipped.
            SoftMaxPro.ViewController.CuvetteSetSection oldCuvetteSetSection = e.OldValue as SoftMaxPro.ViewController.CuvetteSetSection;
            SoftMaxPro.ViewController.CuvetteSetSection newCuvetteSetSection = e.NewValue as SoftMaxPro.ViewController.CuvetteSetSection;

            if (oldCuvetteSetSection != null)
            {
                // Clearing the back-reference and the handler on the old section stops it from
                // driving this UI after the switch.
                oldCuvetteSetSection.PlateOrCuvetteSetUI = null;
                oldCuvetteSetSection.PropertyChanged -= mControllerCuvetteSetSection_PropertyChanged;
            }

            if (newCuvetteSetSection != null)
            {
                newCuvetteSetSection.PlateOrCuvetteSetUI = this;
                // Button states are refreshed right away, because the new section has not yet
                // raised any PropertyChanged that would do it.
                UpdateZoomWindowButtonEnabled();
                UpdateMaskButtonEnabled();
                newCuvetteSetSection.PropertyChanged += mControllerCuvetteSetSection_PropertyChanged;
            }
        }

        #endregion

        #region Private Properties

        private SoftMaxPro.ViewController.CuvetteSetSection ControllerCuvetteSetSection
        {
            // This is a direct cast, so a section of any other type throws InvalidCastException; a
            // null passes through, and the Loaded and unsubscribe paths test for it.
            get { return (SoftMaxPro.ViewController.CuvetteSetSection)PlateOrCuvetteSetSection; }
        }

        public override string GetSettingCommandType()
        {
            return SoftMaxProApp.Properties.Resources.CuvetteTabName;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Mehtod for the instantiation of the CuvetteSetSection.
        /// </summary>
        private void InitializeCuvetteSetSection()
        {
            SnapsToDevicePixels = true;
            mUserControl = new CuvetteSetUserControl();
            mUserControl.SnapsToDevicePixels = true;
            AddToBody(mUserControl);
            AddHeaderBarButtons();
            Loaded += CuvetteSetSection_Loaded;
        }

        /// <summary>
        /// Method that is used to enable or disable the Open Zoom Window Button.
        /// </summary>
        private void UpdateZoomWindowButtonEnabled()
        {
            // When either the controller section or the button is absent, the update does nothing.
            if (PlateOrCuvetteSetSection == null || mZoomGraphButton == null)
            {
                return;
            }
            mZoomGraphButton.IsEnabled = PlateOrCuvetteSetSection.IsZoomEnabled();
        }

        /// <summary>
        /// Method that is used to enable or disable the Mask Button.
        /// </summary>
        private void UpdateMaskButtonEnabled()
        {
            if (PlateOrCuvetteSetSection == null || mMaskButton == null)
            {
                return;
            }
            mMaskButton.IsEnabled = PlateOrCuvetteSetSection.IsMaskEnabled();
        }

        protected override PlateOrCuvetteSetSection GetControllerSectionObject()
        {
            return this.ControllerCuvetteSetSection;
        }

        public override FrameworkElement GetFrameworkElementForPrinting()
        {
            // Returns an empty canvas with the body's current rendered width and height.
            return new Canvas { Width = mBody.ActualWidth, Height = mBody.ActualHeight };
        }

        public override IEnumerable<SnapshotBitmap> GetOtherBitmapsForPrinting(double scaleX, double scaleY, out double[] pageBreakCandidates)
        {
            List<SnapshotBitmap> listSnapshotBitmaps = new List<SnapshotBitmap>();
            double[] childrenPageBreakCandidates;
            // A null result from the base becomes an empty list, because AddRange would throw
            // ArgumentNullException on null.
            listSnapshotBitmaps.AddRange(base.GetOtherBitmapsForPrinting(scaleX, scaleY, out childrenPageBreakCandidates) ?? new List<SnapshotBitmap>());

            List<double> listPageBreakCandidates = new List<double>();

            if (childrenPageBreakCandidates != null)
            {
                listPageBreakCandidates.AddRange(childrenPageBreakCandidates);
            }

            // This relies on the user control added in InitializeCuvetteSetSection being the first
            // child of the body.
            CuvetteSetUserControl cuvetteSetUserControl = ((CuvetteSetUserControl)mBody.Children[0]);
            // Plate settings tree view
            listSnapshotBitmaps.Add(PrintUtility.GetControlsSnapshotBitmap(cuvetteSetUserControl.mSettingsTreeViewLegend, mBody, out childrenPageBreakCandidates));
            if (childrenPageBreakCandidates != null)
            {
                listPageBreakCandidates.AddRange(childrenPageBreakCandidates);
            }

            // Plate read tree view
            listSnapshotBitmaps.Add(PrintUtility.GetControlsSnapshotBitmap(cuvetteSetUserControl.mPlateReadLegend, mBody, out childrenPageBreakCandidates));
            if (childrenPageBreakCandidates != null)
            {
                listPageBreakCandidates.AddRange(childrenPageBreakCandidates);
            }

            // Plate Reduction
            listSnapshotBitmaps.Add(PrintUtility.GetControlsSnapshotBitmap(cuvetteSetUserControl.mPlateReductionSettingsLegend, mBody, out childrenPageBreakCandidates));
            if (childrenPageBreakCandidates != null)
            {
                listPageBreakCandidates.AddRange(childrenPageBreakCandidates);
            }

            // Plates grid
            listSnapshotBitmaps.AddRange(cuvetteSetUserControl.mCuvetteSetControl.Items.Cast<CuvetteControl>().Select(cuvetteItem =>
                {
                    double[] childPageBreakCandidates;
                    SnapshotBitmap bitmap =  PrintUtility.GetControlsSnapshotBitmap(cuvetteItem, null, out childPageBreakCandidates);
                    if (childPageBreakCandidates != null)
                    {
                        listPageBreakCandidates.AddRange(childPageBreakCandidates);
                    }

                    return bitmap;
                })); 
            // Candidates are joined in the same order as the bitmaps (base, three legends, then
            // the cuvettes) and are neither sorted nor deduplicated.
            pageBreakCandidates = listPageBreakCandidates.ToArray();
            return listSnapshotBitmaps;
        }

        #endregion

        #region Events

        private void CuvetteSetSection_Loaded(object sender, RoutedEventArgs e)
        {
            // Data is pushed to the views only when the controller section exists and already has
            // data.
            if (ControllerCuvetteSetSection != null && ControllerCuvetteSetSection.HasData)
            {
                ControllerCuvetteSetSection.PushAllDataToAllViews();
            }
        }

        void mControllerCuvetteSetSection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three property names trigger a refresh of the zoom and mask buttons;
            // every other change is ignored.
            if (e.PropertyName == "CuvetteSelection" || e.PropertyName == "ReadingCuvetteDataReady" || e.PropertyName == "CuvetteSet")
            {
                // BeginInvoke queues both updates on this element's dispatcher without waiting, so
                // they run on the UI thread whichever thread raised the change.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(UpdateZoomWindowButtonEnabled));
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(UpdateMaskButtonEnabled));
            }
        }
        #endregion

        #region Public Methods

        public override void Settings()
        {
            InvokeCuvetteSettings();
        }

        public override void TemplateEditor()
        {
            // The section is expanded before the template editor opens.
            this.ControllerCuvetteSetSection.IsExpanded = true;
            this.ControllerCuvetteSetSection.EditTemplate();
        }

        public override void AcquiredDataDisplay()
        {
            this.ControllerCuvetteSetSection.ShowDisplayOptions(false);
        }

        public override void NewFormula()
        {
            throw new NotImplementedException();
        }

        public override void SwitchBetweenViews(bool isAlternateViewSelected)
        {
            if (mUserControl != null)
            {
                mUserControl.ShowRefView(isAlternateViewSelected);
            }
        }

        #endregion

        #region IPlateOrCuvetteSetUI

        public void InvokeCuvetteSettings()
        {
            // Settings open only while the user control is a child of the body.
            if (mBody.Children.Contains(mUserControl))
            {
                this.ControllerCuvetteSetSection.IsExpanded = true;
                // The as cast leaves the pane null for any other pane type, and then no dialog is
                // shown.
                CustomizableWindow readerSettingsPane = this.ControllerCuvetteSetSection.GetReaderSettingsPane() as CustomizableWindow;
                if (readerSettingsPane != null)
                {
                    readerSettingsPane.Owner = Application.Current.MainWindow;
                    readerSettingsPane.ShowDialog();
                    // DialogResult is a nullable bool, so a dialog closed without an explicit true
                    // counts as cancelled and the settings edit is rolled back.
                    if (readerSettingsPane.DialogResult == true)
                    {
                        SmpLogger.Trace(TraceEventId.CuvetteSetSectionReadSettingsUpdated, "[CuvetteSetSection] Read Settings updated");
                        this.ControllerCuvetteSetSection.UpdateSettings();
                    }
                    else
                    {
                        this.ControllerCuvetteSetSection.CancelSettingsEdit();
                    }

                    // The pane is disposed after either outcome, once the modal dialog has
                    // returned.
                    readerSettingsPane.Dispose();
                }
            }
        }

        public void ShowZoomedGraphWindow()
        {
            if (PlateOrCuvetteSetSection == null)
            {
                return;
            }
            // The controller's selected cuvette wells are handed to the user control's zoom
            // window.
            mUserControl.ShowZoomedGraphWindow((PlateOrCuvetteSetSection as SoftMaxPro.ViewController.CuvetteSetSection).SelectedCuvetteWellVMs);
        }

        public void Show3DGraph()
        {
        }

        public void ShowOpenTifImage()
        {
        }

        public void InvokeTemplateEditor(ITemplateEditorViewModel templateEditorViewModel)
        {
            // Copies the cuvette selection into the template plate: a selected cuvette at row 0,
            // column 2 selects the well at row 0, column 2; wells of unselected cuvettes are left
            // as they are.
            foreach (CuvetteViewModel cuvetteViewModel in ControllerCuvetteSetSection.CuvetteSet)
            {
                if (cuvetteViewModel.IsSelected)
                {
                    templateEditorViewModel.TemplatePlateViewModel.PlateControlViewModel.SetSelectedWell(cuvetteViewModel.RowColumn.RowIndex, cuvetteViewModel.RowColumn.ColumnIndex, true);
                }
            }

            InvokeTemplateEditorCommon(templateEditorViewModel);
        }

        public void InvokeReduction(ReductionViewModel reductionViewModel)
        {
            InvokeReductionCommon(reductionViewModel);
        }

        public void InvokeDisplayOptions(AcquiredDataDisplayOptionsViewModel acquiredDataDisplayOptionsViewModel)
        {
            InvokeDisplayOptionsCommon(acquiredDataDisplayOptionsViewModel);
        }

        public void OpenPlateWizard()
        {
        }

        public void PrepareForRead()
        {
        }

        public void InitRead()
        {
        }

        public void ResetStateForNewSettings()
        {
            // The cuvette view models are rebuilt first, so the button checks read the state that
            // matches the new settings.
            mUserControl.ResetCuvetteSetViewModels();
            UpdateZoomWindowButtonEnabled();
            UpdateMaskButtonEnabled();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Dispose method.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose implementation.
        /// </summary>
        /// <param name="disposing"></param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry)",
                                  Justification = "Entry to log is not required")]
        private void Dispose(bool disposing)
        {
            // The flag is set after the first call whichever path ran, so later calls do nothing
            // and the user control is disposed only once.
            if (!disposed)
            {
                if (disposing)
                {
                    base.Dispose();
                    UnsubscribeEvents();
                    mUserControl.Dispose();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            // Clearing PlateOrCuvetteSetUI removes the controller's reference back to this
            // section.
            if (ControllerCuvetteSetSection != null)
            {
                ControllerCuvetteSetSection.PropertyChanged -= mControllerCuvetteSetSection_PropertyChanged;
                ControllerCuvetteSetSection.PlateOrCuvetteSetUI = null;
            }
            // Remove CuvetteSetSection.Loaded event handler
            Loaded -= CuvetteSetSection_Loaded;
            // Both constructor-time subscriptions are removed, so this section no longer reacts to
            // Loaded or DataContext changes.
            DataContextChanged -= CuvetteSetSection_DataContextChanged;
        }

        public override void SetUIOnViewController()
        {
            // After the base registration, this section registers itself as the controller's UI
            // when a controller section exists.
            base.SetUIOnViewController();
            if (PlateOrCuvetteSetSection != null)
            {
                PlateOrCuvetteSetSection.PlateOrCuvetteSetUI = this;
            }
        }
        #endregion
    }
}
