/*
 * Wraps a list of reader commands that are sent as one group; the queued variant adds an expected
 * data-set count and a settings type as unchecked properties.
 */
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers
{
    public class ReaderCommandGroup
    {
        private readonly Collection<ReaderCommand> mCommandsToSend;

        public ReaderCommandGroup(Collection<ReaderCommand> commandsToSend)
        {
            // Keeps the caller's collection itself, so later changes to it show through
            // CommandsToSend; readonly fixes only the reference.
            mCommandsToSend = commandsToSend;
        }

        public Collection<ReaderCommand> CommandsToSend
        {
            get { return mCommandsToSend; }
        }
    }

    public class QueuedReaderCommandGroup : ReaderCommandGroup
    {
        public QueuedReaderCommandGroup(Collection<ReaderCommand> commandsToSend)
            : base(commandsToSend)
        {
        }

        public int ExpectedNumberOfDataSets
        {
            get;
            set;
        }

        public SoftMaxPro.ReaderInterface.SettingsType PlateOrCuvetteSet
        {
            get;
            set;
        }
    }
}
