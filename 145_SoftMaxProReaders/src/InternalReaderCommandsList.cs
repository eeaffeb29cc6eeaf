using System;
using System.Collections.ObjectModel;
using System.Linq;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// The commands and separators a reader model shows on the ribbon, in the order they were
    /// added; the ribbon places each by its CommandPosition. Shortcuts name the key that drives a
    /// command: its key-down starts the command and its key-up stops it.
    /// </summary>
    public class InternalReaderCommandsList : IInternalReaderCommandsList
    {
        private readonly Collection<IInternalReaderCommandBase> mCommands = new Collection<IInternalReaderCommandBase>();

        public Collection<IInternalReaderCommandBase> GetCommandsList()
        {
            return mCommands;
        }

        public void AddInternalCommand(IInternalReaderCommandBase command)
        {
            mCommands.Add(command);
        }

        public void RemoveInternalCommand(string name)
        {
            foreach (var command in mCommands.Where(command => command.Name == name).ToList())
            {
                mCommands.Remove(command);
            }
        }

        /// <summary>
        /// Commands that set SuppressSetAllIsEnabled keep their state.
        /// </summary>
        public void SetAllIsEnabled(bool isEnabled)
        {
            foreach (var command in Commands().Where(command => !command.SuppressSetAllIsEnabled))
            {
                command.IsEnabled = isEnabled;
            }
        }

        public void SetIsVisibleForShortcut(string shortcut, bool isVisible)
        {
            foreach (var command in CommandsFor(shortcut))
            {
                command.IsVisible = isVisible;
            }
        }

        /// <summary>
        /// Key down on the shortcut of an enabled command.
        /// </summary>
        public void StartAction(string shortcut)
        {
            foreach (var command in CommandsFor(shortcut).Where(command => command.IsEnabled))
            {
                command.OnCommandStart(this, null);
            }
        }

        /// <summary>
        /// Key up on the shortcut of an enabled command.
        /// </summary>
        public void EndAction(string shortcut)
        {
            foreach (var command in CommandsFor(shortcut).Where(command => command.IsEnabled))
            {
                command.OnCommandStop(this, null);
            }
        }

        private IInternalReaderCommand[] Commands()
        {
            return mCommands.OfType<IInternalReaderCommand>().ToArray();
        }

        private IInternalReaderCommand[] CommandsFor(string shortcut)
        {
            return Commands().Where(command => string.Equals(command.Shortcut, shortcut, StringComparison.Ordinal)).ToArray();
        }
    }
}
