/*
 * Shows the reader's instrument commands as buttons and separators in a ribbon panel, and rebuilds
 * them each time the reader configuration changes. Initialize sets the data context, subscribes to
 * configuration changes and runs the first build. Each rebuild first detaches the visibility
 * watchers and response handlers of the previous command list and removes its tools. It then adds
 * tools for the new Instrument-group commands and reattaches the watchers and handlers. The view
 * model's Instrument visibility is recomputed after a rebuild, when a button's Visibility changes
 * and when the NVRAM property changes. Command responses aimed at the error log become new note
 * sections in the selected experiment.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using Infragistics.Windows.Ribbon;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.SerializationModel;
using GALRARIX.MovableControls;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for ControlsRibbonGroup.xaml
    /// </summary>
    public sealed partial class ControlsRibbonGroup
    {
        #region Dependency Property

        /// <summary>
        /// Registered under the name "IsNvRamEnabled" with a default of false, and its change
        /// callback refreshes the group visibility. The constructor binds it to the data context's
        /// "IsnvramEnabled" path, so it follows the view model that Initialize assigns.
        /// </summary>
        public static readonly DependencyProperty IsNvramEnabledProperty =
            DependencyProperty.Register(
                "IsNvRamEnabled",
                typeof(bool),
                typeof(ControlsRibbonGroup),
                new PropertyMetadata(false, OnIsNvRamEnabledChanged));

        #endregion
        #region Fields

        /// <summary>
        /// Command list from the last rebuild, kept so the next rebuild can unsubscribe and remove
        /// the tools of exactly those commands. It is null until a list has been fetched.
        /// </summary>
        private Collection<IInternalReaderCommandBase> mInternalReaderCommands;

        /// <summary>
        /// One shared descriptor for ButtonTool.Visibility, used because UIElement has no
        /// Visibility-changed event. Handlers added through AddValueChanged stay registered until
        /// RemoveValueChanged, which is why the rebuild detaches them before it discards any
        /// button.
        /// </summary>
        private static readonly PropertyDescriptor VisibilityPropertyDescriptor =
            DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(ButtonTool));

        /// <summary>
        /// Response target that sends a command response into a new note section, and also the base
        /// name given to those sections.
        /// </summary>
        private const string ErrorLogTarget = "ErrorLog";
        #endregion


        #region Methods

        /// <summary>
        /// Static change callback for the NVRAM property; the property is registered only on this
        /// class, so d is always a ControlsRibbonGroup here.
        /// </summary>
        private static void OnIsNvRamEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ControlsRibbonGroup).SetInstrumentControlGroupVisibility();
        }
        /// <summary>
        /// Used to set if reader is nvram or not programatically
        /// </summary>
        public bool IsNvRamEnabled
        {
            get { return (bool)GetValue(IsNvramEnabledProperty); }
            set { SetValue(IsNvramEnabledProperty, value); }
        }

        #endregion
        /// <summary>
        /// The binding is set before any DataContext exists and resolves once Initialize assigns
        /// the view model.
        /// </summary>
        public ControlsRibbonGroup()
        {
            SetBinding(IsNvramEnabledProperty, new Binding("IsNvramEnabled"));
            InitializeComponent();
        }


        #region InitMethod

        /// <summary>
        /// Must run after construction, on the UI thread, because it sets DataContext and builds
        /// the panel. Each call adds another configuration-changed subscription, which Dispose
        /// removes only once.
        /// </summary>
        public void Initialize()
        {
            DataContext = ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel;
            ApplicationController.DocumentController.ReadController.ReaderConfigurationChanged += ReadController_ReaderConfigurationChanged;
            AddBunchOfCommandsFromPlugIn();
        }

        /// <summary>
        /// The configuration event may be raised on any thread; the rebuild marshals itself to the
        /// UI thread.
        /// </summary>
        private void ReadController_ReaderConfigurationChanged(object sender, EventArgs e)
        {
            AddBunchOfCommandsFromPlugIn();
        }

        #endregion InitMethod

        #region ProtectedMethods
        private void AddBunchOfCommandsFromPlugIn()
        {
            // Off the UI thread the same method is queued asynchronously on the dispatcher and
            // this call returns at once, so panel children are only touched on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(AddBunchOfCommandsFromPlugIn));
                return;
            }

            // Watchers are detached from every ButtonTool in the panel before removal, so buttons
            // that are dropped stop calling back into this group.
            foreach (object child in mInstrumentButtons.Children)
            {
                ButtonTool button = child as ButtonTool;
                if (button != null)
                {
                    VisibilityPropertyDescriptor.RemoveValueChanged(button, OnVisibilityPropertyChanged);
                }
            }
            // Removal must use the old list, before the field is overwritten below.
            RemoveBunchOfCommandsFromPreviousPlugIn();
            IInternalReaderCommandsList readerCommandsList = ApplicationController.DocumentController.ReadController.GetReaderCommandsList();
            // With no commands list the panel is left stripped, and the visibility update at the
            // end of this method is skipped.
            if (readerCommandsList == null)
            {
                return;
            }
            mInternalReaderCommands = readerCommandsList.GetCommandsList();
            if (mInternalReaderCommands == null)
            {
                return;
            }
            // Commands are added in list order, and each requested position is resolved against
            // the panel as it grows during this loop.
            foreach (IInternalReaderCommandBase internalReaderCommand in mInternalReaderCommands)
            {
                //add only instrument commands
                if (internalReaderCommand.Group == CommandGroup.Instrument)
                {
                    // Only non-separators are cast to IInternalReaderCommand and given the
                    // response handler; separators have no ExecuteResponse to subscribe to.
                    if (!internalReaderCommand.IsSeparator)
                    {
                        (internalReaderCommand as IInternalReaderCommand).ExecuteResponse += ProcessResponseFromExecutedCommand;
                    }
                    AddReaderCommandToRibbon(mInstrumentButtons, internalReaderCommand);
                }
            }
            
            // Every ButtonTool now in the panel is watched, including any that did not come from a
            // reader command.
            foreach (object child in mInstrumentButtons.Children)
            {
                ButtonTool button = child as ButtonTool;
                if (button != null)
                {
                    VisibilityPropertyDescriptor.AddValueChanged(button, OnVisibilityPropertyChanged);
                }
            }
            SetInstrumentControlGroupVisibility();
        }

        void OnVisibilityPropertyChanged(object sender, EventArgs e)
        {
            SetInstrumentControlGroupVisibility();
        }

        /// <summary>
        /// Starts from the view model's NVRAM flag, and any button that is Visible forces the group
        /// to be visible. Example: with NVRAM off and three buttons that are Collapsed, Hidden and
        /// Visible, the result is Visible. With all three Collapsed or Hidden, the group is
        /// Collapsed.
        /// </summary>
        void SetInstrumentControlGroupVisibility()
        {
            // If NVRAM is Enabled we need to make the Instrument tab visible
            bool controlGroupVisible = (ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel.IsNvramEnabled);
            // Check if any of the Instrument commands are visible
            foreach (object child in mInstrumentButtons.Children)
            {
                ButtonTool instrumentButton = child as ButtonTool;
                if ((instrumentButton != null) && (instrumentButton.Visibility == Visibility.Visible))
                {
                    controlGroupVisible = true;
                }
            }
            ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel.InstrumentCommandsVisibility =
                controlGroupVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Mirror of the add loop: for each Instrument command of the previous list it unsubscribes
        /// the response handler and removes the tool whose name matches the command.
        /// </summary>
        private void RemoveBunchOfCommandsFromPreviousPlugIn()
        {
            if (mInternalReaderCommands == null)
            {
                return;
            }
            foreach (IInternalReaderCommandBase internalReaderCommand in mInternalReaderCommands)
            {
                //remove only instrument commands
                if (internalReaderCommand.Group == CommandGroup.Instrument)
                {
                    if (!internalReaderCommand.IsSeparator)
                    {
                        (internalReaderCommand as IInternalReaderCommand).ExecuteResponse -= ProcessResponseFromExecutedCommand;
                    }
                    RemoveReaderCommandFromRibbon(mInstrumentButtons, internalReaderCommand);
                }
            }
        }
        /// <summary>
        /// One static handler is shared by all commands; arguments of any other type and any target
        /// other than the error log are ignored.
        /// </summary>
        private static void ProcessResponseFromExecutedCommand(object sender, EventArgs e)
        {
            ExecuteResponseEventArgs responseArgs = e as ExecuteResponseEventArgs;
            if (responseArgs != null)
            {
                string responseTarget = responseArgs.Target;
                if (responseTarget == ErrorLogTarget)
                {
                    ProcessResponseForErrorLog(responseArgs.Value);
                }
            }

        }

        /// <summary>
        /// Values that are not strings or are empty are dropped, as are responses that arrive while
        /// no document or experiment is selected.
        /// </summary>
        private static void ProcessResponseForErrorLog(object value)
        {
            string strValue = value as string;
            if (string.IsNullOrEmpty(strValue))
            {
                return;
            }
            // There is no active instrument document opened
            if ((ApplicationController.DocumentController.SelectedDocument == null) ||
                (ApplicationController.DocumentController.SelectedDocument.SelectedExperiment == null))
            {
                return;
            }

            SoftMaxPro.ViewController.NoteSection noteSection = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.AddNewNoteSection(0);
            noteSection.Name = GetNextErrorLogName(noteSection, ErrorLogTarget);
            // The text is wrapped by the movable-control XML generator and stored as UTF-8 bytes.
            noteSection.NotesContent = System.Text.Encoding.UTF8.GetBytes(MovableObjectContainerXmlGenerator.GenerateXmlString(strValue));
        }

        /// <summary>
        /// Tries the base name first, then appends 1, 2, and so on, and returns the first name that
        /// is not found. Example: if "ErrorLog" and "ErrorLog1" already exist, the probes go
        /// ErrorLog, ErrorLog1, ErrorLog2, and "ErrorLog2" is returned. The prefix increment makes
        /// the first suffix 1 rather than 0.
        /// </summary>
        private static string GetNextErrorLogName(BaseSection section, string originalName)
        {
            int repeatCounter = 0;
            string name = originalName;
            while (section.IsSectionAlreadyExist(section, name))
            {
                name = originalName + ++repeatCounter;
            }
            return name;
        }

        /// <summary>
        /// Null commands are ignored, and the command's IsSeparator flag decides whether a
        /// separator or a button is built.
        /// </summary>
        public static void AddReaderCommandToRibbon(ToolHorizontalWrapPanel panelOfButtons, IInternalReaderCommandBase readerCommand)
        {
            if (readerCommand == null)
            {
                return;
            }
            if (readerCommand.IsSeparator)
            {
                AddSeparatorToRibbon(panelOfButtons, readerCommand);
                return;
            }
            AddButtonToRibbon(panelOfButtons, readerCommand as IInternalReaderCommand);
        }
        /// <summary>
        /// Builds a button whose DataContext is the command, so the name, image and caption
        /// bindings read from the command.
        /// </summary>
        private static void AddButtonToRibbon(ToolHorizontalWrapPanel panelOfButtons, IInternalReaderCommand readerCommand)
        {
            if (readerCommand == null)
            {
                return;
            }

            ButtonTool button = new ButtonTool();
            button.DataContext = readerCommand;
            button.SetBinding(FrameworkElement.NameProperty, new Binding("Name"));
            button.SetBinding(ButtonTool.LargeImageProperty, new Binding("LargeImage"));
            button.SetBinding(ButtonTool.SmallImageProperty, new Binding("SmallImage"));
            button.SetBinding(ButtonTool.CaptionProperty, new Binding("Caption"));
            // The enabled state merges three sources in a fixed order for the converter:
            // instrument idle, the command's own IsEnabled (two-way) and the user's default
            // permission. The idle and permission values come from the command controller, not
            // from the command.
            Binding isEnabled = new Binding("IsEnabled") { Mode = BindingMode.TwoWay };
            Binding userHasDefaultPermission = new Binding("IsUserHasDefaultPermission");
            Binding instrumentServiceIdle = new Binding("IsInstrumentServiceIdle");
            userHasDefaultPermission.Source = ApplicationController.DocumentController.CommandController;
            userHasDefaultPermission.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            instrumentServiceIdle.Source = ApplicationController.DocumentController.CommandController;
            instrumentServiceIdle.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            MultiBinding buttonEnableBinding = new MultiBinding();
            buttonEnableBinding.Converter = new SoftMaxProApp.Converters.MultipleBooleanToEnableConverter();
            buttonEnableBinding.Bindings.Add(instrumentServiceIdle);
            buttonEnableBinding.Bindings.Add(isEnabled);
            buttonEnableBinding.Bindings.Add(userHasDefaultPermission);

            button.SetBinding(UIElement.IsEnabledProperty, buttonEnableBinding);


            // Relies on the Name binding above having already copied the command's name, because
            // DataContext was set first. Removal later finds the button by this name.
            button.Id = button.Name;
            // Only commands with a shortcut get a Visibility binding to IsVisible, where false
            // maps to Collapsed; all other commands keep the default Visible.
            if (!String.IsNullOrEmpty(readerCommand.Shortcut))
            {
                button.SetBinding(UIElement.VisibilityProperty, new Binding("IsVisible") { Converter = new System.Windows.Controls.BooleanToVisibilityConverter() });
            }
            // Medium (the default) becomes a minimum of normal size, Large becomes a maximum of
            // ImageAndTextLarge, and Small becomes a maximum of ImageOnly.
            RibbonToolSizingMode sizingMode = GetSizingMode(readerCommand.ButtonSize);
            if (sizingMode == RibbonToolSizingMode.ImageAndTextNormal)
            {
                //keep the ribbon tool at least at normal size when the command has the button size set to medium
                button.SetValue(RibbonGroup.MinimumSizeProperty, sizingMode);
            }
            else
            {
                //limit the ribbon tool to its size when the command has the button size set to large or small
                button.SetValue(RibbonGroup.MaximumSizeProperty, sizingMode);
            }

            XamRibbonScreenTip xamRibbonScreenTip = null;
            // A screen tip is built only when the command has a tooltip. With a shortcut, the
            // resource format receives the content plus a newline as {0} and the shortcut as {1}.
            if (readerCommand.ToolTip != null)
            {
                xamRibbonScreenTip = new XamRibbonScreenTip();
                xamRibbonScreenTip.Header = readerCommand.ToolTip.Header;
                string tooltipContent = readerCommand.ToolTip.Content;
                if (!String.IsNullOrEmpty(readerCommand.Shortcut))
                {
                    tooltipContent = String.Format(Properties.Resources.RibbonButtonTooltipShortcutAppend, tooltipContent + Environment.NewLine, readerCommand.Shortcut);
                }
                xamRibbonScreenTip.Content = tooltipContent;
                xamRibbonScreenTip.FooterSeparatorVisibility = Visibility.Collapsed;
                button.ToolTip = xamRibbonScreenTip;
            }

            // Each handler is attached only when its delegate exists. Removal detaches all three
            // without checking, which does nothing for handlers that were never attached.
            if (readerCommand.CommandExecute != null)
            {
                //attach the event handler to ribbon button
                button.Click += readerCommand.OnCommandExecute;
            }
            if (readerCommand.CommandStart != null)
            {
                //attach the event handler to ribbon button
                button.PreviewMouseLeftButtonDown += readerCommand.OnCommandStart;
            }
            if (readerCommand.CommandStop != null)
            {
                //attach the event handler to ribbon button
                button.PreviewMouseLeftButtonUp += readerCommand.OnCommandStop;
            }
            // CommandPosition counts from 1, so a value from 1 to the child count is inserted at
            // index CommandPosition minus 1; anything else is appended. Example: with 3 children,
            // position 2 goes to index 1, while position 0 or 5 goes to the end.
            if (readerCommand.CommandPosition > 0 && readerCommand.CommandPosition <= panelOfButtons.Children.Count)
            {
                //insert command at specified position
                panelOfButtons.Children.Insert(readerCommand.CommandPosition - 1, button);
                return;
            }
            //add command at the end
            panelOfButtons.Children.Add(button);
        }
        /// <summary>
        /// Separators follow the same position rule and carry the command's name so that removal
        /// can find them.
        /// </summary>
        private static void AddSeparatorToRibbon(ToolHorizontalWrapPanel panelOfButtons, IInternalReaderCommandBase readerCommand)
        {
            var separator = new SeparatorTool
            {
                Name = readerCommand.Name
            };
            if (readerCommand.CommandPosition > 0 && readerCommand.CommandPosition <= panelOfButtons.Children.Count)
            {
                //insert command at specified position
                panelOfButtons.Children.Insert(readerCommand.CommandPosition - 1, separator);
                return;
            }
            //add command at the end
            panelOfButtons.Children.Add(separator);

        }
        private static RibbonToolSizingMode GetSizingMode(ButtonSize size)
        {
            switch (size)
            {
                case ButtonSize.Large:
                    return RibbonToolSizingMode.ImageAndTextLarge;
                case ButtonSize.Small:
                    return RibbonToolSizingMode.ImageOnly;
                default:
                    return RibbonToolSizingMode.ImageAndTextNormal;
            }
        }
        /// <summary>
        /// Counterpart of AddReaderCommandToRibbon, choosing by IsSeparator and ignoring null
        /// commands.
        /// </summary>
        public static void RemoveReaderCommandFromRibbon(ToolHorizontalWrapPanel panelOfButtons, IInternalReaderCommandBase readerCommand)
        {
            if (readerCommand == null)
            {
                return;
            }
            if (readerCommand.IsSeparator)
            {
                RemoveSeparatorFromRibbon(panelOfButtons, readerCommand);
                return;
            }
            RemoveButtonFromRibbon(panelOfButtons, readerCommand as IInternalReaderCommand);
        }
        /// <summary>
        /// Scans from the end and removes only the last ButtonTool whose name matches, after
        /// detaching its click and mouse handlers. Its visibility watcher was already removed at
        /// the start of the rebuild.
        /// </summary>
        private static void RemoveButtonFromRibbon(ToolHorizontalWrapPanel panelOfButtons, IInternalReaderCommand readerCommand)
        {
            if (readerCommand == null)
            {
                return;
            }
            for (int i = panelOfButtons.Children.Count - 1; i >= 0;i--)
            {
                ButtonTool button = panelOfButtons.Children[i] as ButtonTool;
                if (button != null && button.Name == readerCommand.Name)
                {
                    button.Click -= readerCommand.OnCommandExecute;
                    button.PreviewMouseLeftButtonDown -= readerCommand.OnCommandStart;
                    button.PreviewMouseLeftButtonUp -= readerCommand.OnCommandStop;
                    panelOfButtons.Children.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Removes only the last separator whose name matches; if none matches, nothing changes.
        /// </summary>
        private static void RemoveSeparatorFromRibbon(ToolHorizontalWrapPanel panelOfButtons, IInternalReaderCommandBase readerCommandSeparator)
        {
            for (int i = panelOfButtons.Children.Count - 1; i >= 0; i--)
            {
                SeparatorTool separator = panelOfButtons.Children[i] as SeparatorTool;
                if (separator != null && separator.Name == readerCommandSeparator.Name)
                {
                    panelOfButtons.Children.RemoveAt(i);
                    return;
                }
            }
        }

        #endregion ProtectedMethods

        #region IDispose Members

        /// <summary>
        /// Detaches only the configuration subscription; the buttons, their watchers and the
        /// response handlers stay attached.
        /// </summary>
        public void Dispose()
        {
            ApplicationController.DocumentController.ReadController.ReaderConfigurationChanged -= ReadController_ReaderConfigurationChanged;
        }

        #endregion IDispose Members
    }
}
