/*
 * Base class for sections that show acquired plate or cuvette data. It builds the image buttons in
 * the section's header bar and tracks the PlateOrCuvetteSetSection controller that arrives as the
 * DataContext. It opens the template, display and reduction dialogs and hands their view models
 * back to that controller. DataContext changes flow through the PlateOrCuvetteSetSection property,
 * so subclasses react in UpdateOnPlateSectionChanged. Subclasses call AddHeaderBarButtons (and
 * Add3DGraphButton if needed) to fill the header. Dispose breaks the controller's link back to
 * this UI and detaches the DataContext handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.PlateMap;
using GALRARIX.PlateMap.ViewModel;
using SoftMaxPro.ApplicationController;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController;
using System.Windows.Media.Imaging;
using Infragistics.Windows.DataPresenter;
using SoftMaxPro.Constants;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ReaderFramework;
using SMPProperties = SoftMaxProApp.Properties;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.Reduction.ViewModel;
using SoftMaxPro.Reduction.UI;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    public abstract class AcquiredDataSection : SubsectionBase
    {

        #region Fields


        /// <summary>
        /// Backing field for the current controller section; always assign it through the
        /// PlateOrCuvetteSetSection property so the change hook runs.
        /// </summary>
        private PlateOrCuvetteSetSection _plateOrCuvetteSetSection;

        /// <summary>
        /// Guards Dispose so a second call does nothing.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region Header Bar Buttons

        #region Settings

        /// <summary>
        /// Header buttons stay null until their matching Add method runs, so code that touches them
        /// must run after the header bar is built.
        /// </summary>
        protected System.Windows.Controls.Button mSettingsButton;

        /// <summary>
        /// The tooltip properties are static and read from the resource file, so their text follows
        /// the application's resources rather than being hard-coded.
        /// </summary>
        protected static string SettingsButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_Settings_Button_TT;
            }
        }

        #endregion

        #region Template

        protected static string TemplateButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_Template_Button_TT;
            }
        }

        #endregion

        #region Reduction

        protected static string ReductionButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_Reduction_Button_TT;
            }
        }

        #endregion

        #region Display

        protected static string DisplayButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_Display_Button_TT;
            }
        }

        #endregion

        #region Mask

        protected static string MaskButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_Mask_Button_TT;
            }
        }

        #endregion

        #region Zoom

        protected static string ZoomButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_Zoom_Button_TT;
            }
        }

        #endregion

        #region 3D

        protected static string ThreeDButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_3D_Button_TT;
            }
        }

        #endregion

        #region TifImage

        protected static string OpenTifImageButtonToolTip
        {
            get
            {
                return SMPProperties.Resources.PlateCuvetteSet_OpenTifImage_Button_TT;
            }
        }

        #endregion

        /// <summary>
        /// Set by the Add methods below; a button whose Add method was never called stays null.
        /// </summary>
        protected System.Windows.Controls.Button mZoomGraphButton;
        protected System.Windows.Controls.Button m3DGraphButton;
        protected System.Windows.Controls.Button mTifImageButton;
        protected System.Windows.Controls.Button mMaskButton;
        protected System.Windows.Controls.Button mTemplateEditorButton;
        protected System.Windows.Controls.Button mReductionButton;
        protected System.Windows.Controls.Button mDisplayButton;

        #endregion

        #region Properties

        /// <summary>
        /// Each concrete section must supply this string.
        /// </summary>
        public abstract string GetSettingCommandType();

        /// <summary>
        /// Holds the controller for the data currently shown; null when no PlateOrCuvetteSetSection
        /// is the DataContext.
        /// </summary>
        protected PlateOrCuvetteSetSection PlateOrCuvetteSetSection
        {
            get { return _plateOrCuvetteSetSection; }
            set
            {
                _plateOrCuvetteSetSection = value;
                // Every assignment, including null, runs the subclass hook, so subclasses can both
                // detach from an old section and attach to a new one.
                UpdateOnPlateSectionChanged();
            }
        }

        #endregion


        #region Constructor

        protected AcquiredDataSection()
        {
            // Subscribed for the object's lifetime and removed again in UnsubscribeEvents during
            // Dispose.
            DataContextChanged += AcquiredDataSection_DataContextChanged;
        }

        #endregion


        /// <summary>
        /// Override this for each subclass
        /// </summary>
        protected virtual void UpdateOnPlateSectionChanged()
        {
        }

        /// <summary>
        /// Gets the controller section object of this section
        /// </summary>
        protected abstract PlateOrCuvetteSetSection GetControllerSectionObject();

        /// <summary>
        /// Called when the datacontext of acquired data section is updated 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AcquiredDataSection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Both values use "as", so a DataContext of any other type counts as null here and
            // leaves the property untouched.
            var oldDataContext = e.OldValue as PlateOrCuvetteSetSection;
            var newDataContext = e.NewValue as PlateOrCuvetteSetSection;

            //If there was an old datacontext, unsubscribe with PlateOrCuvetteSetUI
            if (oldDataContext != null)
            {
                // Clearing first makes the hook run with null before the new section arrives.
                // Switching from section A to B runs UpdateOnPlateSectionChanged twice: once with
                // null, then with B.
                PlateOrCuvetteSetSection = null;
            }

            //Subscribe with PlateOrCuvetteSetUI with a new datacontext
            if (newDataContext != null)
            {
                // If the new DataContext is null or not a section, nothing is assigned here, so
                // after a switch away from a section the property stays null.
                PlateOrCuvetteSetSection = newDataContext;

            }
        }

        #region IDisposable

        /// <summary>
        /// Public entry point; does the full managed cleanup and suppresses finalization.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag is set even when disposing is false, so cleanup can run only once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Base cleanup runs before this class clears its own references.
                    base.Dispose();

                    // Removes the controller's reference back to this UI so the section no longer
                    // points at a disposed control.
                    if (PlateOrCuvetteSetSection != null)
                    {
                        PlateOrCuvetteSetSection.PlateOrCuvetteSetUI = null;
                    }
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Undoes the subscription made in the constructor.
        /// </summary>
        private void UnsubscribeEvents()
        {
            DataContextChanged -= AcquiredDataSection_DataContextChanged;
        }




        #endregion IDisposable



        #region HeaderBar


        /// <summary>
        /// Buttons are added in call order: settings, template, reduction and display, then a
        /// spacer of 10, then mask and zoom, so the spacer separates the two groups. The 3D button
        /// is not part of this set.
        /// </summary>
        protected void AddHeaderBarButtons()
        {
            AddSettingsButton();
            AddTemplateButton();
            AddReductionButton();
            AddDisplayButton();
            AddSpaceAfterLastHeaderBarItem(10);
            AddMaskButton();
            AddZoomGraphButton();

            mReductionButton.Command = SMPCommands.Reduction;
        }

        #region AddSettingsButton


        /// <summary>
        /// Each Add method follows the same steps: load a pack-URI image from the application's
        /// Resources, create a header button, enable it, set its tooltip, bind visibility through
        /// GetHeaderButtonVisibilityBinding and attach a routed command.
        /// </summary>
        protected void AddSettingsButton()
        {
            const string settingsButtonBitmap = @"pack://application:,,,/Resources/plSettings.png";
            BitmapImage settingsImage = new BitmapImage(new Uri(settingsButtonBitmap));

            // The returned button is kept in a field so later code can reach it.
            mSettingsButton = AddCompositeHeaderButton(settingsImage);
            mSettingsButton.IsEnabled = true;
            mSettingsButton.ToolTip = SettingsButtonToolTip;
            // Visibility is bound rather than set, so the button shows or hides as the bound
            // source changes.
            mSettingsButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mSettingsButton.Command = SMPCommands.Settings;
            // Passes the concrete subclass's runtime type, so the Settings command handler can
            // tell which kind of section raised it.
            mSettingsButton.CommandParameter = GetType();

        }
        #endregion

        #region AddTemplateButton



        /// <summary>
        /// Same steps as the settings button, but with no command parameter.
        /// </summary>
        private void AddTemplateButton()
        {
            const string templateButtonBitmap = @"pack://application:,,,/Resources/plTemplate.png";
            BitmapImage templateImage = new BitmapImage(new Uri(templateButtonBitmap));

            mTemplateEditorButton = AddCompositeHeaderButton(templateImage);
            mTemplateEditorButton.IsEnabled = true;
            mTemplateEditorButton.ToolTip = TemplateButtonToolTip;
            mTemplateEditorButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mTemplateEditorButton.Command = SMPCommands.Template;
        }

        #endregion

        #region AddReductionButton

        /// <summary>
        /// Wires the reduction command without a command parameter.
        /// </summary>
        private void AddReductionButton()
        {
            const string reductionButtonBitmap = @"pack://application:,,,/Resources/plReduction.png";
            BitmapImage reductionImage = new BitmapImage(new Uri(reductionButtonBitmap));

            mReductionButton = AddCompositeHeaderButton(reductionImage);
            mReductionButton.IsEnabled = true;
            mReductionButton.ToolTip = ReductionButtonToolTip;
            mReductionButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mReductionButton.Command = SMPCommands.Reduction;
        }

        #endregion

        #region AddDisplayButton

        /// <summary>
        /// Wires the display command.
        /// </summary>
        private void AddDisplayButton()
        {
            const string displayButtonBitmap = @"pack://application:,,,/Resources/plDisplay.png";
            BitmapImage displayImage = new BitmapImage(new Uri(displayButtonBitmap));

            mDisplayButton = AddCompositeHeaderButton(displayImage);
            mDisplayButton.IsEnabled = true;
            mDisplayButton.ToolTip = DisplayButtonToolTip;
            mDisplayButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mDisplayButton.Command = SMPCommands.Display;
            
        }

        #endregion

        #region AddZoomGraphButton

        /// <summary>
        /// Protected, unlike most other Add methods, so subclasses can add a zoom button on its
        /// own.
        /// </summary>
        protected void AddZoomGraphButton()
        {
            // The image comes from a shared helper rather than a pack URI in this class.
            BitmapImage zoomImage = AppButtonUtilities.GetDefaultZoomBitmap();

            mZoomGraphButton = AddCompositeHeaderButton(zoomImage);
            mZoomGraphButton.IsEnabled = true;
            mZoomGraphButton.ToolTip = ZoomButtonToolTip;
            mZoomGraphButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mZoomGraphButton.Command = SMPCommands.Zoom;
        }
        #endregion

        #region Add3DGraphButton

        /// <summary>
        /// Public and not called by AddHeaderBarButtons; callers add the 3D button on their own,
        /// after the other buttons if it should appear last.
        /// </summary>
        public void Add3DGraphButton()
        {
            const string threeDGraphButtonBitmap = @"pack://application:,,,/Resources/pl3DGraph.png";
            BitmapImage threeDGraphImage = new BitmapImage(new Uri(threeDGraphButtonBitmap));

            m3DGraphButton = AddCompositeHeaderButton(threeDGraphImage);
            m3DGraphButton.IsEnabled = true;
            m3DGraphButton.ToolTip = ThreeDButtonToolTip;
            m3DGraphButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            m3DGraphButton.Command = SMPCommands.ThreeDGraph;
        }
        #endregion

        #region AddMaskButton

        /// <summary>
        /// The mask image uses a different file naming scheme from the other header icons.
        /// </summary>
        private void AddMaskButton()
        {
            const string maskBitmap = @"pack://application:,,,/Resources/Mask16.png";
            BitmapImage maskImage = new BitmapImage(new Uri(maskBitmap));

            mMaskButton = AddCompositeHeaderButton(maskImage);
            mMaskButton.IsEnabled = true;
            mMaskButton.ToolTip = MaskButtonToolTip;
            mMaskButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mMaskButton.Command = SMPCommands.Mask;
        } 
        #endregion

        #endregion

        #region Empty Commands


        /// <summary>
        /// These overrides do nothing, so Print, PrintPreview, Settings and GraphSettings requests
        /// reaching an acquired data section have no effect here.
        /// </summary>
        public override void Print()
        {
        }

        public override void PrintPreview()
        {
        }

        public override void Settings()
        {
        }

        public override void GraphSettings()
        { }

        #endregion Empty Commands

        #region invokes

        #region Template


        /// <summary>
        /// Does nothing when no controller section is attached.
        /// </summary>
        public void InvokeTemplateEditorCommon(ITemplateEditorViewModel templateEditorViewModel)
        {
            if (PlateOrCuvetteSetSection == null)
            {
                return;
            }

            // The editor receives the selected document's header and footer view model and its
            // dirty flag, and is owned by the main window so it stays modal over the application.
            var plateMapDialog = new TemplateEditor(templateEditorViewModel, SoftMaxPro.ApplicationController.ApplicationController.DocumentController.SelectedDocument.CustomizableHeaderAndFooterViewModel,SoftMaxPro.ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDirty) {Owner = Application.Current.MainWindow};

            plateMapDialog.ShowDialog();
            // Disposed right after the modal dialog returns, before the results are applied.
            plateMapDialog.Dispose();

            // Applies the view model's state once the dialog closes; this method checks no accept
            // flag.
            PlateOrCuvetteSetSection.ApplyTemplate(templateEditorViewModel);

            // If the plate wizard is open, select this section again
            if (PlateWizard.IsPlateWizardOpen)
            {
                // While the plate wizard is open, reselecting the section with a single click and
                // no modifier key keeps it as the wizard's current selection.
                PlateOrCuvetteSetSection.SelectSection(ClickedOn.Section, KeyboardKeyPressed.None, ClickCount.SingleClick);
            }
        }

        #endregion

        #region Display


        /// <summary>
        /// Unlike the other invoke methods, the dialog is shown before the controller section is
        /// checked.
        /// </summary>
        public void InvokeDisplayOptionsCommon(AcquiredDataDisplayOptionsViewModel acquiredDataDisplayOptionsViewModel)
        {

            var dialog = new DataDisplayOptionsDialog(acquiredDataDisplayOptionsViewModel);
            dialog.ShowDialog();
            // Options are applied only when the dialog sets AcceptResults; a cancelled dialog
            // leaves the section unchanged.
            if (acquiredDataDisplayOptionsViewModel.AcceptResults)
            {
                // The null check is reached only after the user accepts.
                if (PlateOrCuvetteSetSection == null)
                {
                    return;
                }
                PlateOrCuvetteSetSection.ApplyDisplayOptions(acquiredDataDisplayOptionsViewModel);
            }
            // Disposal happens after the options are applied, or right after the dialog closes if
            // they were not accepted.
            dialog.Dispose();
        }


        #endregion

        #region Reduction

        /// <summary>
        /// Returns without opening the dialog when no controller section is attached.
        /// </summary>
        public void InvokeReductionCommon(ReductionViewModel reductionViewModel)
        {
            if (PlateOrCuvetteSetSection == null)
            {
                return;
            }

            // The dialog edits the passed view model in place while shown modally.
            var reductionDialog = new ReductionDialog(reductionViewModel);
            reductionDialog.ShowDialog();
            reductionDialog.Dispose();

            // The edited settings are handed to the section after the dialog is closed and
            // disposed, whatever way it was closed.
            PlateOrCuvetteSetSection.SetEditedReductionSettings(reductionViewModel);
        }

        #endregion


        #endregion  //invokes

    }
}
