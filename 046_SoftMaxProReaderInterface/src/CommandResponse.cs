using System;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Holds the functions that execute a command and check its parameters.
    /// </summary>
    public class CommandExecutor
    {
        /// <summary>
        /// Either delegate may be null. Callers must check before invoking.
        /// </summary>
        public Func<object, CommandResponse> Execute { get; set; }

        public Func<object, bool> CheckParameters { get; set; }
    }

    /// <summary>
    /// Result and response of an executed command.
    /// </summary>
    public class CommandResponse
    {
        public CommandResult Result { get; set; }

        /// <summary>
        /// The response type depends on the command, so callers must cast it themselves.
        /// </summary>
        public object Response { get; set; }
    }
}
