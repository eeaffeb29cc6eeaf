namespace BelleRo.NX.Logic
{
    using System;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using BelleRo.ErrorHandling;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;
    using ParameterSuite = BelleRo.Utilities.Parameters.ParameterSuite;

    /// <summary>
    /// The KeypadSnap command captures a live image from the microscope.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadSnap : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadSnap()
            : base("KeypadSnap")
        {
            // Without acquisition the name and description keep whatever the base constructor set.
            if (IsAcquisitionAvailable)
            {
                Name = ApplicationLogic.Acquisition.SnapFrameCommand.DisplayName;
                Description = ApplicationLogic.Acquisition.SnapFrameCommand.Description;
            }
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                CommandParameter command = ApplicationLogic.Acquisition.SnapFrameCommand;
                // The command runs only while it is both modifiable and available, so key presses
                // during a blocked state do nothing.
                if (command.GetIsModifiable() && command.GetIsAvailable())
                {
                    ApplicationLogic.Acquisition.SnapFrameCommand.Execute(null);
                }
            }
        }
    }


    /// <summary>
    /// KeypadToggleLive starts and stops the live acquisition.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadToggleLive : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadToggleLive()
            : base("KeypadToggleLive")
        {
            if (IsAcquisitionAvailable)
            {
                Name = ApplicationLogic.Acquisition.ToggleLiveModeCommand.DisplayName;
                Description = ApplicationLogic.Acquisition.ToggleLiveModeCommand.Description;
            }
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                CommandParameter command = ApplicationLogic.Acquisition.ToggleLiveModeCommand;
                if (command.GetIsModifiable() && command.GetIsAvailable())
                {
                    ApplicationLogic.Acquisition.ToggleLiveModeCommand.Execute(null);
                }
            }
        }
    }


    /// <summary>
    /// KeypadToggleShutter toggles the active shutters.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadToggleShutter : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadToggleShutter()
            : base("KeypadToggleShutter")
        {
            // These strings are set unconditionally, unlike the acquisition-backed commands, so
            // this entry is listed even when acquisition is absent.
            Name = UserStrings.KeypadToggleShutterName;
            Description = UserStrings.KeypadToggleShutterDescription;
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                ValueParameter<bool> command = Acquisition.AcquisitionManager.Manager.AreActiveShuttersOpen;
                if (command.GetIsModifiable() && command.GetIsAvailable())
                {
                    // This flips the current open state of the active shutters, so each key press
                    // alternates between open and closed.
                    command.SetValue(!command.GetValue());
                }
            }
        }
    }


    /// <summary>
    /// The KeypadAcquire command acquires an image from the microscope.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadAcquire : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadAcquire()
            : base("KeypadAcquire")
        {
            if (IsAcquisitionAvailable)
            {
                Name = ApplicationLogic.Acquisition.Acquire.DisplayName;
                Description = ApplicationLogic.Acquisition.Acquire.Description;
            }
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                StateAccessParameter source = ApplicationLogic.Acquisition.AcquireStateAccess;
                // Availability is checked on the acquire state access, not on the Acquire command
                // itself.
                if (source.GetIsModifiable() && source.GetIsAvailable())
                {
                    // In all-channels mode the acquisition goes through the single-image path for
                    // every channel. Otherwise only the current channel is acquired through the
                    // Acquire command.
                    if (Acquisition.AcquisitionManager.Manager.ProtocolManager.AcquisitionMode.GetValueAsEnum() == Globals.AcquisitionModeType.AllChannels)
                    {
                        ApplicationLogic.SingleImageAcquisition.AcquireAllChannels();
                    }
                    else
                    {
                        ApplicationLogic.Acquisition.Acquire.Execute(null);
                    }
                }
            }
        }
    }


    /// <summary>
    /// The KeypadAutoExpose command runs the automatic exposure.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadAutoExpose : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadAutoExpose()
            : base("KeypadAutoExpose")
        {
            if (IsAcquisitionAvailable)
            {
                Name = ApplicationLogic.Acquisition.AutoExposeCommand.DisplayName;
                Description = ApplicationLogic.Acquisition.AutoExposeCommand.Description;
            }
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                CommandParameter command = ApplicationLogic.Acquisition.AutoExposeCommand;
                if (command.GetIsModifiable() && command.GetIsAvailable())
                {
                    ApplicationLogic.Acquisition.AutoExposeCommand.Execute(null);
                }
            }
        }
    }


    /// <summary>
    /// The KeypadSelectChannel command selects a channel.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadSelectChannel : KeypadCommand
    {
        /// <summary>
        /// Gets the <see cref="ValueParameter{T}" /> that defines the channel number.
        /// </summary>
        /// <value>
        /// The <see cref="ValueParameter{T}" /> that defines the channel number.
        /// </value>
        public ValueParameter<int> ChannelNumber { get; private set; }


        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadSelectChannel()
            : base("KeypadSelectChannel")
        {
            if (IsAcquisitionAvailable)
            {
                Name = UserStrings.KeypadSelectChannelName;
                Description = UserStrings.KeypadSelectChannelDescription;
                // The parameter only exists when acquisition is available. Run reads it only under
                // the same condition, so the two checks must stay in step.
                ChannelNumber = ValueParameter<int>.Create(this, "ChannelNumber", "Channel #", "Number of the channel to be selected", 0);
                // This is persisted so the chosen channel survives when key bindings are saved and
                // reloaded.
                ChannelNumber.SetIsPersistent(true);
            }
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                SelectableCollectionParameter<Acquisition.ChannelSettings> source = ApplicationLogic.Acquisition.ProtocolManager.ActiveProtocol.ChannelSeries.ChannelSettingsCollection;
                // Channel numbers outside 0..Count-1 are ignored silently instead of throwing. The
                // number is zero-based, so 0 selects the first channel.
                if (source.GetIsModifiable()
                    && source.GetIsAvailable()
                    && ChannelNumber.GetValue() >= 0
                    && ChannelNumber.GetValue() < source.Count)
                {
                    source.SelectedIndex = ChannelNumber.GetValue();
                }
            }
        }
    }


    /// <summary>
    /// The KeypadIncrementChannel command selects the next channel in the series. When it reaches the 
    /// maximum channel number it resets to channel 0.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadIncrementChannel : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadIncrementChannel()
            : base("KeypadIncrementChannel")
        {
            Name = UserStrings.KeypadIncrementChannelName;
            Description = UserStrings.KeypadIncrementChannelDescription;
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                SelectableCollectionParameter<Acquisition.ChannelSettings> source = ApplicationLogic.Acquisition.ProtocolManager.ActiveProtocol.ChannelSeries.ChannelSettingsCollection;
                if (source.GetIsModifiable()
                    && source.GetIsAvailable())
                {
                    // When no channel is selected, SelectedIndex is presumably -1, so adding one
                    // gives 0. Past the end the index wraps to 0; for example, with 3 channels,
                    // index 2 goes to 0.
                    int newIndex = source.SelectedIndex + 1;
                    if (newIndex >= source.Count)
                    {
                        newIndex = 0;
                    }
                    // This guard stops the assignment when the collection is empty, because then 0
                    // is not less than a Count of 0.
                    if (newIndex >= 0 && newIndex < source.Count)
                    {
                        source.SelectedIndex = newIndex;
                    }
                }
            }
        }
    }


    /// <summary>
    /// The KeypadDecrementChannel command selects the previous channel in the series.
    /// When it reaches the channel 0 it resets to the maximum channel number.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadDecrementChannel : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadDecrementChannel()
            : base("KeypadDecrementChannel")
        {
            Name = UserStrings.KeypadDecrementChannelName;
            Description = UserStrings.KeypadDecrementChannelDescription;
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                SelectableCollectionParameter<Acquisition.ChannelSettings> source = ApplicationLogic.Acquisition.ProtocolManager.ActiveProtocol.ChannelSeries.ChannelSettingsCollection;
                if (source.GetIsModifiable()
                    && source.GetIsAvailable())
                {
                    // Going below the first channel wraps to the last one; for example, with 3
                    // channels, index 0 goes to 2.
                    int newIndex = source.SelectedIndex - 1;
                    if (newIndex < 0)
                    {
                        newIndex = source.Count - 1;
                    }
                    // With an empty collection the wrap gives -1, and this check prevents that
                    // from being assigned.
                    if (newIndex >= 0 && newIndex < source.Count)
                    {
                        source.SelectedIndex = newIndex;
                    }
                }
            }
        }
    }


    /// <summary>
    /// The KeypadSaveImage command saves images in the local image buffer.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadSaveImage : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadSaveImage()
            : base("KeypadSaveImage")
        {
            Name = UserStrings.KeypadSaveImageName;
            Description = UserStrings.KeypadSaveImageDescription;
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                CommandParameter command = ApplicationLogic.SingleImageAcquisition.SaveImages;
                if (command.GetIsModifiable() && command.GetIsAvailable())
                {
                    command.Execute(null);
                }
            }
        }
    }


    /// <summary>
    /// The KeypadNewDataset command starts a new dataset for saving the next acquired image.
    /// </summary>
    [BelleRo.Utilities.BaseTypes.Scriptable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public class KeypadNewDataset : KeypadCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadNewDataset()
            : base("KeypadNewDataset")
        {
            Name = UserStrings.KeypadNewDatasetDisplayName;
            Description = UserStrings.KeypadNewDatasetDescription;
        }

        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            if (IsAcquisitionAvailable)
            {
                // Clearing the target dataset makes the next saved acquisition start a new dataset
                // instead of adding to the current one.
                ApplicationLogic.SingleImageAcquisition.TargetDataset = null;
            }
        }
    }


    /// <summary>
    /// The MoveDevice command moves a device, optionally a number of times corresponding to the distance to be moved.
    /// </summary>
    [BelleRo.Utilities.BaseTypes.Scriptable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadMoveDevice : KeypadCommand
    {
        /// <summary>
        /// Gets or sets the setting for the device to be moved.
        /// </summary>
        /// <value>
        /// The setting for the device to be moved.
        /// </value>
        public Acquisition.AdjustableContinuousDeviceSettings MoveSettings { get; private set; }


        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadMoveDevice()
            : base("KeypadMoveDevice")
        {
            this.Name = UserStrings.KeypadMoveDeviceName;
            this.Description = UserStrings.KeypadMoveDeviceName;

            this.MoveSettings = new Acquisition.AdjustableContinuousDeviceSettings();
            this.AddParameter(this.MoveSettings);
        }


        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            // A plain key press moves the device by one step.
            Run(1);
        }


        /// <summary>
        /// Runs the specified count.
        /// </summary>
        /// <param name="count">The count.</param>
        public void Run(int count)
        {
            // Movement is allowed only while the snap-frame command is modifiable and available.
            // That state is used as the gate for device control.
            CommandParameter command = ApplicationLogic.Acquisition.SnapFrameCommand;
            if (command.GetIsModifiable() && command.GetIsAvailable())
            {
                // The count is passed as a number of wheel steps, so distance moved equals count
                // times the selected device's spin unit. For example, 3 steps with a unit of 0.5
                // moves 1.5.
                this.MoveSettings.RouteMouseWheelMovementToDevice(count);
            }
        }


        /// <summary>
        /// Sets the device.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        [BelleRo.Utilities.BaseTypes.Scriptable]
        public void SetDevice(string deviceName)
        {
            // Only the first device whose name matches is selected. If none matches, the selection
            // stays as it was.
            foreach (Acquisition.MouseControlSettingItem setting in this.MoveSettings.MouseControllableDevices.Where(setting => setting.DeviceName.GetValue() == deviceName))
            {
                this.MoveSettings.MouseControllableDevices.SelectedParameter = setting;
                break;
            }
        }


        /// <summary>
        /// Sets the distance.
        /// </summary>
        /// <param name="distance">The distance.</param>
        [BelleRo.Utilities.BaseTypes.Scriptable]
        public void SetDistance(double distance)
        {
            // Without a selected device the distance is dropped with no error.
            if (this.MoveSettings.MouseControllableDevices.SelectedParameter != null)
            {
                this.MoveSettings.MouseControllableDevices.SelectedParameter.SpinUnit.SetValue(distance);
            }
        }
    }


    /// <summary>
    /// The SetMouseWheelCommand will set the specific device for the MouseWheel.
    /// </summary>
    [BelleRo.Utilities.BaseTypes.Scriptable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadSetMouseWheelCommand : KeypadCommand
    {
        /// <summary>
        /// Gets or sets the <see cref="Acquisition.AdjustableContinuousDeviceSettings" /> that defines the device bound to the MouseWheel.
        /// </summary>
        /// <value>
        /// The <see cref="Acquisition.AdjustableContinuousDeviceSettings" /> that defines the device bound to the MouseWheel.
        /// </value>
        [BelleRo.Utilities.BaseTypes.Scriptable]
        public Acquisition.AdjustableContinuousDeviceSettings MoveSettings { get; private set; }


        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadSetMouseWheelCommand()
            : base("KeypadSetMouseWheelCommand")
        {
            Name = UserStrings.KeypadSetMouseWheelCommandName;
            Description = UserStrings.KeypadSetMouseWheelCommandDescription;

            // Offline, MoveSettings is never created and stays null.
            if (!ApplicationLogic.IsOffline)
            {
                MoveSettings = new Acquisition.AdjustableContinuousDeviceSettings();

                AddParameter(MoveSettings);
            }
        }


        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            // This copies the chosen device and its spin unit onto the shared mouse-wheel move
            // command, so later wheel movements drive that device.
            KeypadMoveDevice moveCommand = ApplicationLogic.UniqueInstance.KeypadConfiguration.MouseWheelCommand;

            if (MoveSettings == null)
            {
                return;
            }

            var selectedParameter = MoveSettings.MouseControllableDevices.SelectedParameter;

            // Matching is done by device name, because the two settings objects hold separate item
            // instances.
            foreach (Acquisition.MouseControlSettingItem i in moveCommand.MoveSettings.MouseControllableDevices.Where(i => i.DeviceName.GetValue() == selectedParameter.DeviceName.GetValue()))
            {
                moveCommand.MoveSettings.MouseControllableDevices.SelectedParameter = i;
                i.SpinUnit.SetValue(selectedParameter.SpinUnit.GetValue());
            }            
        }
    }


    /// <summary>
    /// The RunScript command runs a user selected script file.
    /// </summary>
    [BelleRo.Utilities.BaseTypes.Scriptable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeypadRunScript : KeypadCommand
    {
        /// <summary>
        /// This id is the key under which the script path is persisted, so changing it stops saved
        /// paths from loading.
        /// </summary>
        private const string _ScriptFileId = "ScriptFile";


        /// <summary>
        /// Gets the <see cref="PathParameter" /> that defines the path of the script file to be run.
        /// </summary>
        /// <value>
        /// The <see cref="PathParameter" /> that defines the path of the script file to be run.
        /// </value>
        [BelleRo.Utilities.BaseTypes.Scriptable]
        public PathParameter ScriptFile { get; private set; }


        /// <summary>
        /// Constructor.
        /// </summary>
        public KeypadRunScript()
            : base("KeypadRunScript")
        {
            Name = UserStrings.KeypadRunScriptDisplayName;
            Description = UserStrings.KeypadRunScriptDescription;

            // The default script path is the experiment load directory followed directly by the
            // default file name, with no separator added here.
            string initialValue = ApplicationLogic.ExperimentComponent.Settings.ExperimentLoadDirectoryPath.GetValue() + UserStrings.KeypadRunScriptScriptFileDefaultFileName;
            ScriptFile = PathParameter.CreatePathParameter(this, KeypadRunScript._ScriptFileId, UserStrings.KeypadRunScriptScriptFileDisplayName, UserStrings.KeypadRunScriptScriptFileDescription, initialValue, PathType.FileOpen);
            ScriptFile.DialogTitle = UserStrings.ScriptFileOpenDialogTitle;
            ScriptFile.BrowsingFilter = UserStrings.ScriptFileFilter;
            // This is persisted so a chosen script path is written out with the binding;
            // KeyBoundCommand.ToXml nests the command for this reason.
            ScriptFile.SetIsPersistent(true);
        }


        /// <summary>
        /// Execution method for the command.
        /// </summary>
        public override void Run()
        {
            // if the device control is not available just return
            if ((null != ApplicationLogic.Acquisition) && !ApplicationLogic.Acquisition.DeviceControlStateAccess.GetIsModifiable())
            {
                // Device control being busy blocks scripts only when an acquisition component
                // exists. Without one, this check is skipped.
                return;
            }

            // if scripting is not available, return
            if (!ApplicationLogic.Scripting.ScriptingIdleState.GetIsModifiable())
            {
                return;
            }

            // Run the script
            ApplicationLogic.Scripting.BeginRunFile(ScriptFile.GetValue());

        }
    }


    /// <summary>
    /// The KeyBoundCommand class assigns a keypad command to a trigger key.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class KeyBoundCommand : ParameterSuite
    {
        /// <summary>
        /// These ids and element names form the saved XML layout. Renaming any of them breaks
        /// reading earlier saved bindings.
        /// </summary>
        private const string _TriggeringStringId   = "TriggeringString";
        private const string _KeypadPrologue       = "KeyBoundCommand";
        private const string _CommandPrologue      = "KeypadCommand";
        private const string _CommandIdAttribute   = "CommandId";

        /// <summary>
        /// Gets or sets the <see cref="ValueParameter{T}" /> that defines the key triggering the command.
        /// </summary>
        /// <value>
        /// The <see cref="ValueParameter{T}" /> that defines the key triggering the command.
        /// </value>
        [ScriptableAttribute]
        public ValueParameter<string> TriggerAsString { get; private set; }


        /// <summary>
        /// Gets or sets the command triggered by the key specified by <see cref="TriggerAsString" />.
        /// </summary>
        /// <value>
        /// The command triggered by the key specified by <see cref="TriggerAsString" />.
        /// </value>
        [ScriptableAttribute]
        public KeypadCommand Command { get; private set; }

        [ScriptableAttribute]
        public string CommandName
        {
            get
            {
                // This throws if Command is null. The constructors and FromXml always assign a
                // command, so only outside changes could leave it null.
                return Command.Name;
            }

            set
            {
                // Setting the name replaces the whole command object with a new instance, so any
                // parameter values on the previous command are lost. The change event is raised
                // for "Command", not "CommandName", because that is the property that changed
                // identity.
                Command = KeypadCommand.CreateCommandFromName(value);
                this.RaisePropertyChangedEvent("Command");
            }
        }


        /// <summary>
        /// Writes out the contents of this class using the specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">A description of the parameter.</param>
        public override void ToXml(XmlWriter xmlWriter)
        {
            // OK the base KeypadCommand class should act as an abstract class. What that means is, if for instance KeypadRunScript was a command that gets bound to keypad,
            //   what is dumped if you don't do the following is "parameterItem itemType=KeypadCommand" only which is fine, except if for instance KeypadRunScript has a parameter
            //   that needs to be serialized, like a path, that never goes out because it's impossible to do a dynamic cast to a string and force the conversion otherwise...
            // 
            // This is ugly, but it kinda works in that it will force a subclass to be dumped.
            base.ToXmlPrologue(xmlWriter, _KeypadPrologue);

                // The command is written as its own nested "KeypadCommand" item so that FromXml
                // can find it by itemType and read back the concrete subclass's parameters, such
                // as a script path; a plain parameter item would only record the base type.
                base.ToXmlPrologue(xmlWriter, _CommandPrologue);
                
                    // The CommandId attribute has to be written straight after the prologue and
                    // before any child element, because attributes can only go on the element that
                    // is still open. FromXml reads this attribute to decide which subclass to
                    // create.
                    xmlWriter.WriteAttributeString(KeyBoundCommand._CommandIdAttribute, this.Command.CommandId);
                    this.Command.ToXml(xmlWriter);

                // This closes the nested command element. The binding's own parameters, such as
                // the trigger key, are written after it as siblings, so the reader's loop sees
                // them as ordinary parameter items.
                ParameterSuite.ToXmlEpilogue(xmlWriter);

                foreach (IParameterBase parameter in this)
                {
                    parameter.ToXml(xmlWriter);
                }

            // This closes the outer KeyBoundCommand element opened by the first prologue.
            // Prologues and epilogues must stay paired in this order, or the XML nesting breaks.
            ParameterSuite.ToXmlEpilogue(xmlWriter);
        }

        /// <summary>
        /// Copies the bits from the corresponding XML element to this class.
        /// </summary>
        /// <param name="xmlElement">A description of the parameter.</param>
        public override void FromXml(XElement xmlElement)
        {
            base.FromXmlPrologue(xmlElement, KeyBoundCommand._KeypadPrologue);

            foreach (XElement childElement in xmlElement.Elements("parameterItem"))
            {
                XAttribute itemTypeAttribute = childElement.Attribute("itemType");
                // Only the nested command item gets special handling. Every other child element,
                // such as the trigger key, goes through the ordinary parameter reader below.
                if (itemTypeAttribute != null && itemTypeAttribute.Value == KeyBoundCommand._CommandPrologue)
                {
                    XAttribute commandIdAttribute = childElement.Attribute(KeyBoundCommand._CommandIdAttribute);
                    // A command item that has no CommandId attribute is skipped, and Command keeps
                    // the KeypadNone set by the constructor.
                    if( commandIdAttribute != null )
                    {
                        string commandId = commandIdAttribute.Value;
                        
                        // Add the specific command object to this keyboard binding
                        Command = KeypadCommand.CreateCommandFromId(commandId);
                        // If the stored id maps to no known command, the binding gets a do-nothing
                        // placeholder instead of null. This keeps CommandName and ToXml working on
                        // data saved with ids that are no longer recognized.
                        if( Command == null )
                        {
                            // Just use this as a place holder. This happens when we try to read an older version from XML.
                            Command = new KeypadNone();
                        }
                        else
                        {
                            // Each nested parameter item is passed to the concrete command, so
                            // settings such as a script path or channel number come back onto the
                            // new instance.
                            foreach (XElement parameterElement in childElement.Elements("parameterItem"))
                            {
                                Command.FromXml(parameterElement);
                            }
                        }
                    }
                }
                else
                {
                    ParameterFromXml(childElement);
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public KeyBoundCommand() : this("Z")
        {
        }

        /// <summary>
        /// Each binding gets a fresh Guid as its suite id, so two bindings on the same key stay
        /// distinct objects in the collection. The command starts as KeypadNone, so Command is
        /// never null after construction.
        /// </summary>
        internal KeyBoundCommand(string keyCode) : base(Guid.NewGuid().ToString())
        {
            TriggerAsString = ValueParameter<string>.Create(this, _TriggeringStringId, UserStrings.KeyBoundCommandTriggerAsStringDisplayName, UserStrings.KeyBoundCommandTriggerAsStringDescription, keyCode);
            TriggerAsString.SetIsPersistent(true);
            Command = new KeypadNone();
        }
    }


    /// <summary>
    /// The CommandsBoundToKeypad class contains a list of commands to be associated with keyboard triggers.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [ScriptableAttribute]
    public class CommandsBoundToKeypad : SelectableCollectionParameter<KeyBoundCommand>
    {
        private const string _CommandsBoundToKeypadId = "CommandsBoundToKeypad";


        /// <summary>
        /// The collection is created with no owner. Its id and display text match the constant
        /// declared above.
        /// </summary>
        internal CommandsBoundToKeypad()
            : base(null, "CommandsBoundToKeypad", UserStrings.KeypadCommandsBoundToKeys, UserStrings.KeypadCommandsBoundToKeys)
        {
        }

        [ScriptableAttribute]
        public void AddCommand(string commandName, string keyCode)
        {
            KeyBoundCommand kbc = new KeyBoundCommand(keyCode);
            // The command is set after construction, so the binding briefly holds KeypadNone
            // before the named command replaces it.
            kbc.CommandName = commandName;
            Add(kbc);
        }

        [ScriptableAttribute]
        public void RemoveCommand(KeyBoundCommand command)
        {
            if (command != null)
            {
                // A null argument is ignored, so scripts can pass an unresolved lookup without an
                // error.
                Remove(command);
            }
        }
    }
}
