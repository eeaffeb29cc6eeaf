using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security;
using BelleRo.Acquisition;
using BelleRo.ErrorHandling;
using BelleRo.Hardware;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
#pragma warning disable SA1402 // File must contain only one class
#pragma warning disable CA1004

    /// <summary>
    /// The class representing a command assigned to the Acquire
    /// Keypad button.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed. Suppression is OK here.")]
    public class KeypadCommand : ParameterSuite
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeypadCommand"/> class.
        /// </summary>
        /// <param name="commandId">The internal ID of this command.</param>
        protected KeypadCommand(string commandId)
            : base(nameof(KeypadCommand))
        {
            // Matched by CreateCommandFromId, so each command type needs a distinct id.
            CommandId = commandId;
        }

        /// <summary>
        /// Gets a value indicating whether the acquisition parameters are available for this command.
        /// </summary>
        protected bool IsAcquisitionAvailable
        {
            get
            {
                // Name and Description of a command are set only when this is true; otherwise they
                // stay null.
                return ApplicationLogic.Acquisition != null && AcquisitionManager.Manager != null;
            }
        }

        /// <summary>
        /// Gets the internal ID of this command.
        /// </summary>
        internal string CommandId { get; private set; }

        /// <summary>
        /// Gets the name of this command, relating to its property in the
        /// AcquisitionUserStrings class.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the description of this command, relating to its property in the
        /// AcquisitionUserStrings class.
        /// </summary>
        public string Description { get; protected set; }

        /// <summary>
        /// The list of available commands to run on a keypad button down event.
        /// </summary>
        /// <remarks>
        /// Please keep this list sorted using StyleCop standards. This versioning
        /// of the list supplants all prior versions for backwards compatibility, and
        /// using StyleCop standards will be backwards compatible with prior versions.
        /// </remarks>
        private static readonly List<KeypadCommand> s_availableCommands = new List<KeypadCommand>
                                                                              {
                                                                                  new KeypadNone(),
                                                                                  new KeypadSnap(),
                                                                                  new KeypadAutoExpose(),
                                                                                  new KeypadAcquire(),
                                                                                  new KeypadToggleLive(),
                                                                                  new KeypadToggleShutter(),
                                                                                  new KeypadSelectChannel(),
                                                                                  new KeypadIncrementChannel(),
                                                                                  new KeypadDecrementChannel(),
                                                                                  new KeypadMoveDevice(),
                                                                                  new KeypadSaveImage(),
                                                                                  new KeypadNewDataset(),
                                                                                  new KeypadRunScript(),
                                                                                  new KeypadSetMouseWheelCommand()
                                                                              };

        /// <summary>
        /// Gets the list of available commands to run on a keypad button down event.
        /// </summary>
        /// <remarks>
        /// This function cannot be a property because deserialization will fail,
        /// see StyleCop Exception CA2227.
        /// </remarks>
        /// <returns>A read-only list of available commands</returns>
        private static IEnumerable<KeypadCommand> _GetAvailableCommands()
        {
            // The list object itself is returned; callers see the shared instances.
            return s_availableCommands;
        }

        /// <summary>
        /// Gets a list of names for the available commands to run on a keypad
        /// button down event.
        /// </summary>
        /// <value>The available commands.</value>
        public static ReadOnlyCollection<string> AvailableCommands
        {
            get
            {
                // Built anew on every read; the names come from the shared instances made when the
                // class was first used, so they keep the values set at that time.
                var commandNames = new Collection<string>();

                foreach (KeypadCommand keypadCommand in _GetAvailableCommands())
                {
                    commandNames.Add(keypadCommand.Name);
                }

                return new ReadOnlyCollection<string>(commandNames);
            }
        }

        /// <summary>
        /// Creates the <c>KeypadCommand</c> from Id of this command.
        /// </summary>
        /// <param name="commandId">The internal Id of a command to create.</param>
        /// <returns>The new Command object, or <c>null</c> if not found.</returns>
        internal static KeypadCommand CreateCommandFromId(string commandId)
        {
            // Null or empty ids return null without searching.
            if (String.IsNullOrEmpty(commandId))
            {
                return null;
            }

            // There should only ever be 1. 
            var matchingCommands = _GetAvailableCommands().Where(c => c.CommandId == commandId);
            // A new instance is built from the matching command's type, never the shared one;
            // matches whose type has no public parameterless constructor are skipped.
            return matchingCommands.Select(_CreateCommand).FirstOrDefault(createdCommand => createdCommand != null);
        }

        /// <summary>
        /// Creates the <c>KeypadCommand</c> from name of this command.
        /// </summary>
        /// <param name="commandName">The name of a command to create.</param>
        /// <returns>The new Command object, or <c>null</c> if not found.</returns>
        internal static KeypadCommand CreateCommandFromName(string commandName)
        {
            // There should only ever be 1. 
            var matchingCommands = _GetAvailableCommands().Where(c => c.Name == commandName);
            // A null name matches any command whose Name is still null.
            return matchingCommands.Select(_CreateCommand).FirstOrDefault(createdCommand => createdCommand != null);
        }

        /// <summary>
        /// Creates a new instance of a keypad command from this instance's type.
        /// </summary>
        /// <param name="command">The command to use to drive the type of the command to create.</param>
        /// <returns>The command instance, or <c>null</c> if a matching constructor was not found.</returns>
        private static KeypadCommand _CreateCommand(KeypadCommand command)
        {
            // Only a public parameterless constructor is found; command types without one can
            // never be created from an id or a name.
            var constructor = command.GetType().GetConstructor(new Type[] { });
            if (constructor != null)
            {
                return constructor.Invoke(new Type[] { }) as KeypadCommand;
            }

            return null;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public virtual void Run()
        {
        }
    }

    /// <summary>
    /// Command to do nothing.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed. Suppression is OK here.")]
    public class KeypadNone : KeypadCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeypadNone"/> class.
        /// </summary>
        public KeypadNone()
            : base("KeypadNone")
        {
            // Name and Description stay null when acquisition is unavailable.
            if (IsAcquisitionAvailable)
            {
                Name = UserStrings.KeypadCommandNoneDisplayName;
                Description = UserStrings.KeypadCommandNoneDescription;
            }
        }
    }
}
