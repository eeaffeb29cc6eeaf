/*
 * WPF view for one plate section that follows its DataContext, which holds a view-controller
 * PlateSection, and builds the matching body control and header-bar buttons. On a DataContext
 * change the old section is unlinked and its control and header items are torn down. The new
 * section is then stored in PlateOrCuvetteSetSection before anything is built, so the choice
 * between the external-data control and the standard plate control reads the new section, and so
 * do the plugin command buttons. The section and this view point at each other through
 * PlateOrCuvetteSetUI, and both DataContext changes and Dispose clear that link. For printing, the
 * visual is stored in mPrintSource and this object is handed to PrintUtility as the print element
 * feeder. CreatePrintElements then reports that visual through its events.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PluginManager;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Reduction.ViewModel;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxProApp.ExternalDataSupport;
using SoftMaxProApp.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for PlateSection.xaml
    /// </summary>
    public partial class PlateSection : AcquiredDataSection, IPlateOrCuvetteSetUI, IDisposable, GALRARIX.Printing.IPrintElementFeeder
    {
        /// <summary>
        /// Body control for the current section. It is null while no section is attached, and
        /// InitializePlateSection treats null as the sign that it still has to build one.
        /// </summary>
        private PlateSectionUserControlBase mUserControl;
        /// <summary>
        /// Plugin command buttons and menus added to the header bar are kept in these lists so that
        /// RemoveExternalButtons can take them out again when the control is rebuilt.
        /// </summary>
        private readonly List< Button > _externalButtons = new List<Button>();
        private readonly List<Menu> _externalButtonGroups = new List<Menu>();
        /// <summary>
        /// Visual handed to the printer. It is set just before each print or preview and read by
        /// CreatePrintElements, which yields no elements while it is null.
        /// </summary>
        private FrameworkElement mPrintSource;
        /// <summary>
        /// Id used to look up external-data command plugins, taken from the section's
        /// DefaultExternalDataId.
        /// </summary>
        private string _externalDataID;


        public PlateSection()
        {
            this.InitializeComponent();
            // The body control is built only once a view-controller PlateSection arrives as
            // DataContext, through this handler.
            DataContextChanged += PlateSection_DataContextChanged;
        }

        private void PlateSection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Both casts give null for any other DataContext type, so such a value only tears down
            // the old section and builds nothing new.
            SoftMaxPro.ViewController.PlateSection oldPlateSection = e.OldValue as SoftMaxPro.ViewController.PlateSection;
            SoftMaxPro.ViewController.PlateSection newPlateSection = e.NewValue as SoftMaxPro.ViewController.PlateSection;
            // Both links between this view and the old section are cleared before its body control
            // and header items are removed.
            if (oldPlateSection != null)
            {
                PlateOrCuvetteSetSection = null;
                oldPlateSection.PlateOrCuvetteSetUI = null;
                UninitializePlateSection();
            }
            if (newPlateSection != null)
            {
                // The section is set before the user control is built, so GetContentControlType
                // and the plugin buttons read the new section; the zoom button is then updated for
                // the built control.
                PlateOrCuvetteSetSection = newPlateSection;
                InitializePlateSection();
                UpdateOnPlateSectionChanged();
                // This is set last, so the section is linked to the view only once the body
                // control and its buttons exist.
                newPlateSection.PlateOrCuvetteSetUI = this;

                // A section flagged to show the wizard opens it right after being attached.
                // OpenPlateWizard clears the flag, so attaching the same section again does not
                // reopen it.
                if ((PlateOrCuvetteSetSection as SoftMaxPro.ViewController.PlateSection).IsShowWizard)
                {
                    OpenPlateWizard();
                }
            }
        }

       

        /// <summary>
        /// Typed view of PlateOrCuvetteSetSection. The direct cast throws if the stored section is
        /// another PlateOrCuvetteSetSection type.
        /// </summary>
        private SoftMaxPro.ViewController.PlateSection ControllerPlateSection
        {
            get
            {
                if (PlateOrCuvetteSetSection == null)
                    return null;
                return (SoftMaxPro.ViewController.PlateSection)PlateOrCuvetteSetSection;
            }
        }

        public override string GetSettingCommandType()
        {
            return Properties.Resources.PlateTabName;
        }

        public override void Settings()
        {
            InvokePlateSettings();
        }

        public override void NewFormula()
        {
            throw new NotImplementedException();
        }

        public override void AcquiredDataDisplay()
        {
            ControllerPlateSection.ShowDisplayOptions(true);
        }

        public override void TemplateEditor()
        {
            // don't open read settings window with the section not selected. 
            ControllerPlateSection.IsExpanded = true;

            ControllerPlateSection.EditTemplate();
        }

        /// <summary>
        /// The flag is ignored: the body control's group view is shown whenever a control exists.
        /// </summary>
        public override void SwitchBetweenViews(bool isAlternateViewSelected)
        {
            if (mUserControl != null)
            {
                mUserControl.ShowGroupView();
            }
        }

        public void InvokePlateSettings()
        {
            // This runs only while the current body control is actually in the body, that is after
            // InitializePlateSection and before UninitializePlateSection.
            if (mBody.Children.Contains(mUserControl))
            {
                // don't open plate settings window with the section not selected. 
                ControllerPlateSection.IsExpanded = true;

                // If the pane is not a CustomizableWindow, nothing is shown and the settings are
                // neither applied nor cancelled.
                CustomizableWindow configUI = ControllerPlateSection.GetReaderSettingsPane() as CustomizableWindow;
                if (configUI == null)
                {
                    return;
                }

                // Owning the dialog by the main window keeps it above that window while ShowDialog
                // blocks.
                configUI.Owner = Application.Current.MainWindow;
                configUI.ShowDialog();

                // DialogResult is a nullable bool. Closing without confirming leaves it false or
                // null, and both cases go to CancelSettingsEdit.
                if (configUI.DialogResult == true)
                {
                    SmpLogger.Trace(TraceEventId.SectionHierarchyWidget, "[PlateSection] Read Settings updated");
                    ControllerPlateSection.UpdateSettings();
                }
                else
                {
                    ControllerPlateSection.CancelSettingsEdit();
                }

                configUI.Dispose();
                
                // New settings can add or remove an external-data control, which changes the body
                // control type needed. In that case the control and all its header buttons are
                // rebuilt.
                if (mUserControl.GetType() != GetContentControlType(PlateOrCuvetteSetSection))
                {
                    UninitializePlateSection();
                    InitializePlateSection();
                }

                // The zoom button is refreshed in either case, since its icon and tooltip come
                // from the current reader settings.
                UpdateOnPlateSectionChanged();
            }
        }


        /// <summary>
        /// Builds the body control, header buttons, click handler and plugin buttons for
        /// PlateOrCuvetteSetSection. It must run after that property is set.
        /// </summary>
        private void InitializePlateSection()
        {
            //Preventing the InitializePlateSection call repetitively.
            if (mUserControl != null)
                return;

            // Creating the control also fills the header bar with the buttons that fit its type.
            mUserControl = CreateContentControlAndUpdateHeader();
            AddToBody(mUserControl);

            //Register our event here
            InitializeEventHandlers();

            AddExternalCommandsButtons();
        }

        /// <summary>
        /// Undoes InitializePlateSection: it removes the control and every header item added for
        /// it, drops the click handler, and disposes the control if it is disposable. With no
        /// control it does nothing, so a second call has no further effect.
        /// </summary>
        private void UninitializePlateSection()
        {
            if (mUserControl != null)
            {
                RemoveFromBody(mUserControl);
                // Clears the wizard button that AddWizardButton placed there.
                specialContentAfterName.Content = null;

                RemoveExternalButtons();
                RemoveAllElementsInHeaderBarGrid();

                UninitializeEventHandlers();
                var disposableContentControl = mUserControl as IDisposable;
                if (disposableContentControl != null)
                {
                    disposableContentControl.Dispose();
                }
                // Resetting to null lets the next InitializePlateSection build a fresh control.
                mUserControl = null;
            }
        }

        /// <summary>
        /// Example: a section with an ExternalDataControl gets PlateSectionExternalDataUserControl,
        /// while a null section or one without such a control gets PlateSectionUserControl.
        /// </summary>
        private static Type GetContentControlType(SoftMaxPro.ViewController.PlateOrCuvetteSetSection plateSection)
        {
            if (plateSection != null && plateSection.ExternalDataControl != null)
            {
                return typeof(PlateSectionExternalDataUserControl);
            }
            return typeof(PlateSectionUserControl);
        }

        private PlateSectionUserControlBase CreateContentControlAndUpdateHeader()
        {
            if(GetContentControlType(PlateOrCuvetteSetSection) == typeof(PlateSectionExternalDataUserControl))
            {
                var customControl = new PlateSectionExternalDataUserControl(PlateOrCuvetteSetSection);
                sectionNameToolbarLabel.MaxWidth = 45;

                AddSettingsButton();

                // The external-data control supplies its own header content. A null header just
                // adds nothing.
                var header = PlateOrCuvetteSetSection.ExternalDataControl.GetControlHeaderUI();
                if (header != null)
                {
                    AddHeaderItem(header);
                    header.IsEnabled = true;
                }
                return customControl;
            }

            var content = new PlateSectionUserControl();
            sectionNameToolbarLabel.MaxWidth = 120;

            // The standard control gets the common header buttons, a 3D graph button and the
            // wizard button. The external-data branch adds only the settings button and its own
            // header.
            AddHeaderBarButtons();
            Add3DGraphButton();
            AddWizardButton();

            return content;
        }


        private void InitializeEventHandlers()
        {
            // The last argument, handledEventsToo, is true, so this handler also sees clicks that
            // a child control has already handled, such as clicks inside the plate.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(MouseLeftButtonDownEventHandler), true);
        }

        private void UninitializeEventHandlers()
        {
            // Delegates compare by target and method, so this new delegate instance removes the
            // one added above.
            RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(MouseLeftButtonDownEventHandler));
        }

        protected override SoftMaxPro.ViewController.PlateOrCuvetteSetSection GetControllerSectionObject()
        {
            return ControllerPlateSection;
        }

        public override FrameworkElement GetFrameworkElementForPrinting()
        {
            return mBody;
        }

        public override void Print()
        {
            // Print and PrintPreview pass the whole section view as the visual to print, while
            // PrintPlate lets a caller pass a different element.
            PrintPlateSection(this);
        }

        public override void PrintPreview()
        {
            Preview(this);
        }

        public void PrintPlate(FrameworkElement plateControl)
        {
            this.PrintPlateSection(plateControl);
        }

        private void MouseLeftButtonDownEventHandler(object sender, RoutedEventArgs e)
        {
            // Do not update the UI if ViewController is already switched to a different plate section.
            if (PlateOrCuvetteSetSection == null)
            {
                return;
            }

            // Wells are deselected only for a click inside this section that is neither on the
            // header bar nor on the plate control, for example on empty space in the body.
            if (!IsHeaderBarClicked(e)
                && !mUserControl.IsMouseOnPlateControl
                && IsMouseOver)
            {
                // Deselect the well when atleast one well is selected and NOT clicked on the Plate View.
                (PlateOrCuvetteSetSection as SoftMaxPro.ViewController.PlateSection).SelectedPlateClone.MainPlateControlViewModel.SelectDeselectAllWells(false);
            }
        }

        public bool IsHeaderBarClicked(RoutedEventArgs e)
        {
            // Walks up the visual parents from the clicked element. It returns true on reaching
            // mHeaderBar, and false when the walk passes the root and gets null.
            DependencyObject dep = e.OriginalSource as DependencyObject;

            // iteratively traverse the visual tree 
            while ((dep != null) && (dep != mHeaderBar))
                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);

            return dep == mHeaderBar;
        }

        /// <summary>
        /// Method to print plate section - may be called from main window
        /// </summary>
        public void PrintPlateSection(FrameworkElement sourceVisual)
        {
            // Only a section chosen for printing is printed. Otherwise nothing happens and
            // mPrintSource keeps its last value.
            if (IsSelectedSectionToBePrinted)
            {
                // The source is stored before the print call because CreatePrintElements reads it
                // through the feeder interface.
                mPrintSource = sourceVisual;
                PrintUtility printUtil = new PrintUtility();

                printUtil.Print(this);
            }
        }

        private void Preview(FrameworkElement sourceVisual)
        {
            if (IsSelectedSectionToBePrinted)
            {
                mPrintSource = sourceVisual;
                PrintUtility printUtil = new PrintUtility();

                printUtil.Print(this);
            }
        }
        
        /// <summary>
        /// Puts a wand-image button into specialContentAfterName. Its enabled state follows
        /// IsPlateSetupHelperEnabled, and its visibility follows the shared header button binding.
        /// </summary>
        public  void AddWizardButton()
        {
            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/Resources/magic_wand.png"));
            var wandImage = new Infragistics.Windows.Controls.AutoDisabledImage { Source = bitmapImage };
            Button button1 = new Button
                                {
                                    Content = wandImage,
                                    Height = (25.0),
                                    Width = (30.0),
                                    Style = (Style)FindResource("HeaderButtonStyle"),
                                };

            // The binding has no Source, so it resolves IsPlateSetupHelperEnabled against the
            // button's inherited DataContext, the view-controller section.
            Binding wizardButtonEnabledBinding = new Binding("IsPlateSetupHelperEnabled")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            button1.SetBinding(IsEnabledProperty, wizardButtonEnabledBinding);
            button1.ToolTip = Properties.Resources.PlateWizard_Button_TT;

            //Binding with Visibility of the HeaderButton.
            button1.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());

            button1.Click += (sender, args) => OpenPlateWizard();

            // Setting the content replaces any earlier wizard button, so repeated calls leave a
            // single button.
            specialContentAfterName.Content = button1;
        }

        public void OpenPlateWizard()
        {
            // The dialog opens on a later dispatcher pass at Input priority, so a caller such as
            // the DataContext handler finishes before the modal loop starts.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                // The section is read when the queued action runs, not when it was queued, so the
                // wizard edits the SelectedPlateClone of whichever section is attached at that
                // moment.
                SoftMaxPro.ViewController.PlateSection plateSection = PlateOrCuvetteSetSection as SoftMaxPro.ViewController.PlateSection;
                // The flag is cleared before the dialog is shown, so a pending wizard request is
                // used up once.
                plateSection.IsShowWizard = false;

                PlateWizard plateWizard = new PlateWizard() 
                {
                    DataContext = plateSection.SelectedPlateClone,
                    Owner = Application.Current.MainWindow
                };

                plateWizard.ShowDialog();

                /*Done to avoid the Outofmemory Exception */
                plateWizard.DataContext = null;
                plateWizard.Owner = null;
            }));
        }

        /// <summary>
        /// These three calls forward to the current body control, so they need
        /// InitializePlateSection to have run.
        /// </summary>
        public void ShowZoomedGraphWindow()
        {
            mUserControl.ShowZoomedGraphWindow();
        }

        public void Show3DGraph()
        {
            mUserControl.Show3DGraphWindow();
        }

        public void ShowOpenTifImage()
        {
            mUserControl.ShowOpenTifImageWindow();
        }

        /// <summary>
        /// Plate level TemplateEditor need to select the wells on current plate first
        /// </summary>
        /// <param name="templateEditorViewModel"></param>
        public void InvokeTemplateEditor(ITemplateEditorViewModel templateEditorViewModel)
        {
            // Copies the plate's selection into the editor's plate view before the shared editor
            // logic runs. Each index is cast to RowColumn, so row 0 column 2 selected on the plate
            // selects row 0 column 2 in the editor.
            foreach (var item in ControllerPlateSection.PlateControlViewModel.SelectedWellsIndices)
            {
                var rowColumnCoordinate = (RowColumn)item;

                templateEditorViewModel
                    .TemplatePlateViewModel
                    .PlateControlViewModel
                    .SetSelectedWell(rowColumnCoordinate.RowIndex, rowColumnCoordinate.ColumnIndex, true);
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

        public void ResetStateForNewSettings()
        {
            // nothing to do
        }

        public void PrepareForRead()
        {
            // nothing to do
        }

        public void InitRead()
        {
            // nothing to do
        }

        /// <summary>
        /// User control placed in the body will be disposed by this method.
        /// </summary>
        public override void Dispose()
        {
            // call the Base Class's method
            base.Dispose();

            // Unlike UninitializePlateSection, this leaves the body control and header items in
            // the tree. It drops the click handler, the section's link to this view and the
            // DataContext hook, then disposes the control.
            RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(MouseLeftButtonDownEventHandler));

            if (PlateOrCuvetteSetSection != null)
                PlateOrCuvetteSetSection.PlateOrCuvetteSetUI = null;

            // Once unhooked, later DataContext changes no longer rebuild the view.
            DataContextChanged -= PlateSection_DataContextChanged;

            if (mUserControl != null)
            {
                var disposableContentControl = mUserControl as IDisposable;
                if (disposableContentControl != null)
                {
                    disposableContentControl.Dispose();
                }

                mUserControl = null;
            }
        }

        /// <summary>
        /// Returns null when there is no section, when its reader settings don't implement
        /// IReaderSettingBaseVersion2, or when the zoom control isn't IZoomWellControlVer1. Callers
        /// then fall back to the default zoom icon and tooltip.
        /// </summary>
        private IZoomWellControlVer1 GetZoomWellControl()
        {
            if (PlateOrCuvetteSetSection != null)
            {
                var readerSetting = PlateOrCuvetteSetSection.CurrentReaderSettings as IReaderSettingBaseVersion2;
                if (readerSetting != null)
                {
                    return readerSetting.GetZoomWellControl(PlateOrCuvetteSetSection.GetPlateInfo()) as IZoomWellControlVer1;
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes the zoom button's icon, tooltip and command from the current reader settings.
        /// It returns early until a body control exists.
        /// </summary>
        protected override void UpdateOnPlateSectionChanged()
        {
            if(mUserControl == null)
            {
                return;
            }
            
            // Example: a zoom control with a non-empty description uses that description as the
            // tooltip, while an empty description or no zoom control keeps ZoomButtonToolTip.
            string toolTipText = ZoomButtonToolTip;
            if (PlateOrCuvetteSetSection != null && mZoomGraphButton != null)
            {
                var zoomWell = GetZoomWellControl();
                BitmapImage bitmapImage = null;
                if (zoomWell != null)
                {
                    bitmapImage = zoomWell.SmallBitmap();

                    var description = zoomWell.Description;
                    if (!string.IsNullOrEmpty(description))
                    {
                        toolTipText = description;
                    }
                }

                // This fallback also covers a zoom control that supplies no bitmap.
                if (bitmapImage == null)
                {
                    bitmapImage = AppButtonUtilities.GetDefaultZoomBitmap();
                }

                var autoDisabledImage = new Infragistics.Windows.Controls.AutoDisabledImage
                {
                    Source = bitmapImage
                };
                mZoomGraphButton.Content = autoDisabledImage;
                mZoomGraphButton.ToolTip = toolTipText;
                // Each refresh also sets the command back to SMPCommands.Zoom.
                mZoomGraphButton.Command = SMPCommands.Zoom;
            }
        }

        private void AddExternalCommandsButtons()
        {
            // If no PlateSection is selected, activity is not created yet or the external data operation is undefined
            if(PlateOrCuvetteSetSection == null)
            {
                return;
            }

            // We need to render for any ExternalDataControl that this PlateSection supports
            _externalDataID = PlateOrCuvetteSetSection.DefaultExternalDataId;
            if(_externalDataID == null)
            {
                return;
            }

            // Here we search ALL plugins for Interface types of IExternalDataCommands
            var pluginsFactories = PluginManagerFactory.OfType<IExternalDataCommands>().GetPlugins(_externalDataID);
            if (pluginsFactories == null)
            {
                return;
            }

            // Generating buttons and button groups for each command and each command group
            // as defined in the Plugin Commands 
            List<IExternalDataCommand> ungroupedCommands = new List<IExternalDataCommand>();
            List<IExternalDataCommandsGroup> commandGroups = new List<IExternalDataCommandsGroup>();
            // Each plugin factory creates a new instance here only to read its command groups.
            foreach (var plgFactory in pluginsFactories)
            {
                var groups = plgFactory.CreatePluginInstance().Groups;
                if (groups != null)
                {
                    foreach (var group in groups)
                    {
                        var commands = group.Commands;
                        if (commands != null)
                        {
                            // A group with two or more commands becomes a drop-down entry, while a
                            // group with one command, or none, is flattened into plain header
                            // buttons. For example, groups of 3 and 1 commands give one menu entry
                            // and one button.
                            if (commands.Count() > 1)
                            {
                                commandGroups.Add(group);
                            }
                            else
                            {
                                ungroupedCommands.AddRange(group.Commands);
                            }
                        }
                    }
                }
            }

            // Add buttons for ungrouped commands
            foreach (var dataCommand in ungroupedCommands)
            {
                Button extButton = AddOperationButton(dataCommand);
                _externalButtons.Add(extButton);
            }

            PopulateGroupedCommands(commandGroups);
        }

        /// <summary>
        /// All multi-command groups share one Menu in the header bar, each group as a top-level
        /// MenuItem holding its commands. The Menu is added even when commandGroups is empty.
        /// </summary>
        private void PopulateGroupedCommands(List<IExternalDataCommandsGroup> commandGroups)
        {
            Menu grpButton = new Menu
            {
                VerticalAlignment = VerticalAlignment.Center,
                MaxWidth = 30,
            };

            foreach (var grp in commandGroups)
            {
                MenuItem extOpButton = new MenuItem();
                // The toolbar menu style is looked up inside the loop and applied to the shared
                // Menu, so with no groups the Menu keeps its default style.
                var menuStyle = TryFindResource(ToolBar.MenuStyleKey) as Style;
                if (menuStyle != null)
                    grpButton.Style = menuStyle;

                extOpButton.Icon = new Infragistics.Windows.Controls.AutoDisabledImage() { Source = grp.SmallBitmap };
                extOpButton.ToolTip = grp.Name;
                extOpButton.Height = 22;

                // Lets the group tooltip show while the menu is disabled by the HasData binding.
                ToolTipService.SetShowOnDisabled(extOpButton, true);

                foreach (var dataCommand in grp.Commands)
                {
                    MenuItem extCmdButton = new MenuItem
                    {
                        Header = dataCommand.OperationInfo.Name,
                        ToolTip = dataCommand.OperationInfo.Description,
                        Icon = new Image
                        {
                            Height = 16,
                            Width = 16,
                            Source = dataCommand.OperationInfo.SmallBitmap()
                        }
                    };

                    // Each command gets its own wrapper, captured by its click handler. The
                    // handler passes PlateOrCuvetteSetSection as it stands at click time.
                    var externalCommand = ExternalDataCommandWrapper.Generate(dataCommand);
                    extCmdButton.Click += (sender, args) => { externalCommand.Execute(PlateOrCuvetteSetSection); };

                    extOpButton.Items.Add(extCmdButton);
                }
                grpButton.Items.Add(extOpButton);
            }
            AddHeaderItem(grpButton);
            // The background is assigned once rather than bound, so a later change to the header
            // bar's Background does not reach the menu.
            grpButton.Background = PART_HeaderBar.Background;
            // This value is replaced right away by the HasData binding set next; the same happens
            // in AddOperationButton.
            grpButton.IsEnabled = true;
            SetIsEnabledBinding(grpButton);
            _externalButtonGroups.Add(grpButton);
        }

        /// <summary>
        /// Builds one header button for a single command: the icon comes from the command, the
        /// tooltip from its description, visibility from the shared header binding, and it is
        /// enabled only while the section has data.
        /// </summary>
        private Button AddOperationButton(IExternalDataCommand dataCommand)
        {
            var externalCommand = ExternalDataCommandWrapper.Generate(dataCommand);
            var bitmap = dataCommand.OperationInfo.SmallBitmap();
            var externalButton = GenerateButton(bitmap, true);
            AddHeaderItem(externalButton);
            externalButton.IsEnabled = true;
            externalButton.ToolTip = dataCommand.OperationInfo.Description;
            externalButton.SetBinding(VisibilityProperty, GetHeaderButtonVisibilityBinding());
            externalButton.Click += (sender, args) => { externalCommand.Execute(PlateOrCuvetteSetSection); };
            SetIsEnabledBinding(externalButton);
            return externalButton;
        }

        private void SetIsEnabledBinding(FrameworkElement element)
        {
            // The binding keeps the section held at this moment as its Source, even if
            // PlateOrCuvetteSetSection changes later.
            Binding extCmdOpBinding = new Binding("HasData") { Source = PlateOrCuvetteSetSection };
            element.SetBinding(IsEnabledProperty, extCmdOpBinding);
        }

        /// <summary>
        /// Removes every plugin button and menu from the header bar and empties both lists, so the
        /// next AddExternalCommandsButtons starts from nothing.
        /// </summary>
        private void RemoveExternalButtons()
        {
            foreach (var extButton in _externalButtons)
            {
                RemoveElementInHeaderBarGrid(extButton);
                extButton.Command = null;
            }
            _externalButtons.Clear();

            foreach (var extMenu in _externalButtonGroups)
            {
                RemoveElementInHeaderBarGrid(extMenu);
            }
            _externalButtonGroups.Clear();
        }

        public override void SetUIOnViewController()
        {
            // Besides the base work, this relinks the current section to this view, the same link
            // the DataContext handler sets.
            base.SetUIOnViewController();
            if (PlateOrCuvetteSetSection != null)
            {
                PlateOrCuvetteSetSection.PlateOrCuvetteSetUI = this;
            }
        }

        #region IPrintElementFeeder Members
        
        public string PrintItemName
        {
            get
            {
                // Name of the selected plate clone, used as the print item name. It needs a
                // view-controller PlateSection to be attached.
                return (PlateOrCuvetteSetSection as SoftMaxPro.ViewController.PlateSection).SelectedPlateClone.Name;
            }
        }

        public void CreatePrintElements()
        {
            List<PrintElement> printElements = null;
            // With no print source, PrintElementCreatedEvent does not fire and listeners receive a
            // null element list.
            if (mPrintSource != null)
            {
                // report the name of section template that is being printed
                if (PrintElementCreatedEvent != null)
                {
                    PrintElementCreatedEvent(this, new PrintElementCreatedEventArgs { ElementName = ControllerPlateSection.Name });
                }

                // The single element carries the stored visual with no page break before it.
                printElements = new List<PrintElement>(){ new PrintElement {Source = mPrintSource, InsertPageBreakBeforeSection = false}};
            }

            if (AllPrintElementsCreatedEvent != null)
            {
                AllPrintElementsCreatedEvent(this, new AllPrintElementsCreatedEventArgs { PrintElements = printElements });
            }
        }

        public event EventHandler<AllPrintElementsCreatedEventArgs> AllPrintElementsCreatedEvent;
        public event PrintElementCreatedEventHandler PrintElementCreatedEvent;

        public string UserDetails
        {
            get
            {
                // get the current user details
                var gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
                User user = gxpPlugin.GetLoggedInUser(gxpPlugin.GetSessionId());
                string printedBy = string.Empty;

                // check for the current user login
                if(user != User.NOT_LOGGED_IN)
                {
                    // get the username
                    string userName = user.GetUserName();

                    // format the user name with the label
                    printedBy = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString("PrintedBy"), userName);
                }

                return printedBy;
            }
        }

        #endregion
    }
}
