/*
 * Hosts a PlateSection controller. It binds the tab control and tab hider to the section and
 * routes the settings, read, delete-clone and rename actions to it. It also finds the PlateCloneUI
 * inside the tab control's template, so that zoom, 3D graph and mouse-over checks can be forwarded
 * to it. The clone UI reference is set by OnApplyTemplate, cleared on Unloaded and looked up again
 * on the next Loaded. The forwarding methods need it set. Dispose releases the clone UI and event
 * handlers, and mIsDisposed ensures that cleanup runs only once.
 */
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using SoftMaxPro.ApplicationController;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using Infragistics.Windows.Ribbon;
using System.Diagnostics;
using SoftMaxPro.Logger;
using System.Xml.Serialization;
using SoftMaxPro.AutomationServer;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    public sealed partial class PlateSectionUserControl : PlateSectionUserControlBase, IDisposable
    {
        #region Private Member Variables


        private SoftMaxPro.ViewController.PlateSection mControllerPlateSection;
        private PlateCloneUI mPlateCloneUI;

        /// <summary>
        /// True only for instances built with the controller constructor, which is the only one
        /// that subscribes Loaded and Unloaded; Dispose checks it before unsubscribing.
        /// </summary>
        bool unloadedSubcribed = false;

        private bool mIsDisposed;

        #endregion

        #region Commands

        /// <summary>
        /// Static, so the one command object is shared by every instance.
        /// </summary>
        public static RoutedCommand DeleteClone = new RoutedCommand();

        #endregion

        #region Constructor and Destructor

        public PlateSectionUserControl()
        {
            InitializeComponent();
            DataContextChanged += PlateSectionUserControl_DataContextChanged;

        }

        private void PlateSectionUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any DataContext change resets the controller, which can replace the one given to the
            // constructor. A new value that is not a PlateSection leaves it null.
            if (e.OldValue != null)
            {
                mControllerPlateSection = null;
            }

            if (e.NewValue != null)
            {
                mControllerPlateSection = e.NewValue as SoftMaxPro.ViewController.PlateSection;
            }
        }

        public void Settings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            (mControllerPlateSection as BaseSection)?.Settings();
        }

        private void Settings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsEditSettingsPermitted(mControllerPlateSection);
        }

        public void ReadPlateOrCuvette_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((PlateOrCuvetteSetSection)mControllerPlateSection)?.ReadData(false, false, false);
        }

        public void ReadPlateOrCuvette_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The && chain short-circuits, so a null section yields false before any member is
            // called on it.
            e.CanExecute = mControllerPlateSection != null && mControllerPlateSection.IsAnyReadInProgress() == false &&
                           SoftMaxPro.ApplicationController.ApplicationController.DocumentController.ReadCanBeStarted() &&
                           SoftMaxPro.ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.Instrument.IsReadPossible(mControllerPlateSection);

            // The Run button's enabled state is kept in step with the command's result each time
            // CanExecute is queried.
            RunButton.IsEnabled = e.CanExecute;
        }

        public PlateSectionUserControl(SoftMaxPro.ViewController.PlateSection controllerPlateSection)
            : this()
        {
            mControllerPlateSection = controllerPlateSection;

            InitializeComponent();

            // The background brush comes from the "PlateBackgroundColor" resource.
            Background = XamlResourceHelper.GetBrushColor("PlateBackgroundColor");
            mPlateTabControl.DataContext = mControllerPlateSection;
            mPlateTabHider.DataContext = mControllerPlateSection;

            this.Unloaded += PlateSectionUserControl_Unloaded;
            this.Loaded += PlateSectionUserControl_Loaded;
            unloadedSubcribed = true;
        }

        private void PlateSectionUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unloaded clears mPlateCloneUI, so a later Loaded runs OnApplyTemplate again to find
            // it.
            if (mPlateCloneUI == null)
            {
                OnApplyTemplate();
            }
        }

        private void PlateSectionUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            mPlateCloneUI = null;
        }

        #endregion

        #region Properties

        public PlateCloneViewModel PlateCloneViewModel
        {
            // Read from the controller on each access, so it always reflects the currently
            // selected clone.
            get { return mControllerPlateSection.SelectedPlateClone; }
        }

        public bool IsGroupViewVisible
        {
            get { return PlateCloneViewModel.IsGroupViewVisible; }
        }

        /// <summary>
        /// Flag is on when MouseOver the PlateControl or its ScrollBars.  Otherwise
        /// it is off.
        /// </summary>
        public override bool IsMouseOnPlateControl
        {
            get
            {
                // Missing parts are traced rather than thrown. A missing plate control still lets
                // the scroll-bar check run, and the result is true if the mouse is over either
                // part.
                if (mPlateCloneUI == null)
                {
                    SmpLogger.Trace(TraceEventId.PlateEditor, "[PlateSectionUserControl] Unexpected null PlateCloneUI detected", "");
                    return false;
                }
                if (mPlateCloneUI.mPlateControl == null)
                {
                    SmpLogger.Trace(TraceEventId.PlateEditor, "[PlateSectionUserControl] Unexpected null PlateControl detected", "");
                }
                else if (mPlateCloneUI.mPlateControl.IsMouseOver)
                {
                    return true;
                }
                if (mPlateCloneUI.mPlateControlScrollBars == null)
                {
                    SmpLogger.Trace(TraceEventId.PlateEditor, "[PlateSectionUserControl] Unexpected null PlateControlScrollBars detected", "");
                }
                else if (mPlateCloneUI.mPlateControlScrollBars.IsMouseOver)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region Public Methods


        public bool ConfirmNewSettingsApply()
        {
            // Shows the "PlateDataDeleteConfirm" confirmation with the section's name and returns
            // the user's choice.
            return CommonDialogs.ConfirmToApplyNewSettings("PlateDataDeleteConfirm",
                mControllerPlateSection.Name);
        }


        internal override void ShowGroupView()
        {
            // Raises a property update for ActivePlateControlViewModel so bindings to it refresh.
            PlateCloneViewModel.UpdateProperty("ActivePlateControlViewModel");
        }
        #endregion

        #region Private Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The tab control's template must be applied first so that its
            // PART_SelectedContentHost presenter exists. The presenter is given the tab's
            // ContentTemplate and applied, so the PART_PlateClone element can be found inside it.
            mPlateTabControl.ApplyTemplate();
            ContentPresenter presenter = mPlateTabControl.Template.FindName("PART_SelectedContentHost", mPlateTabControl)
                as ContentPresenter;
            presenter.ContentTemplate = mPlateTabControl.ContentTemplate;
            presenter.ApplyTemplate();

            mPlateCloneUI = presenter.ContentTemplate.FindName("PART_PlateClone", presenter) as PlateCloneUI;
        }

        private void DeleteCloneExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The clone to delete comes from the Tag of the button that raised the command.
            PlateCloneViewModel viewModel = (sender as Button).Tag as PlateCloneViewModel;
            mControllerPlateSection.DeletePlateClone(viewModel);
        }

        private void DeleteCloneCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission;
        }

        #endregion


        /// <summary>
        /// Shows the zoomed graph window.
        /// </summary>
        public override void ShowZoomedGraphWindow()
        {
            // Forwards to the clone UI, which must already have been found by OnApplyTemplate.
            mPlateCloneUI.ShowZoomedGraphWindow();
        }

        /// <summary>
        /// Shows the 3D graph window.
        /// </summary>
        public override void Show3DGraphWindow()
        {
            mPlateCloneUI.Show3DGraphWindow();
        }



        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Users without default permission cannot rename. A left double click renames the
            // section itself when the original is selected, and the selected clone otherwise.
            if (!SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
            {
                if (mControllerPlateSection.SelectedPlateClone.IsOriginal)
                {
                    mControllerPlateSection.Rename();
                }
                else
                {
                    mControllerPlateSection.SelectedPlateClone.Rename();
                }
                e.Handled = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Cleanup runs through Dispose(true), and finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // mIsDisposed makes repeat calls no-ops.
            if (!mIsDisposed)
            {
                if (disposing)
                {
                    if (mPlateCloneUI != null)
                    {
                        mPlateCloneUI.Dispose();
                        mPlateCloneUI = null;
                    }
                    // The handler is detached before DataContext is set to null, so that
                    // assignment does not run it.
                    DataContextChanged -= PlateSectionUserControl_DataContextChanged;
                    if (unloadedSubcribed)
                    {
                        Unloaded -= PlateSectionUserControl_Unloaded;
                        Loaded -= PlateSectionUserControl_Loaded;
                    }
                    mControllerPlateSection = null;
                    DataContext = null;
                }
            }
            mIsDisposed = true;

        }
        

        #endregion

        }

}
