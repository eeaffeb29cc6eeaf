using GALRARIX.ImageProcessingExtensions;
using System;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Provides extension methods for imaging server command type.
    /// </summary>
    internal static class CommandCategoryHelper
    {
        /// <summary>
        /// Identifies a command category of imaging server.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        /// <returns><c>True</c> if experiment command; otherwise <c>false</c>.</returns>
        public static Boolean IsExperimentCommand(this ImagingServerCommandType commandType) 
            => Category(commandType) == CommandCategory.Experiment;

        /// <summary>
        /// Gets command category of imaging server.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        /// <returns>CommandCategory.</returns>
        public static CommandCategory Category(this ImagingServerCommandType commandType) 
            => commandType switch
            {   ImagingServerCommandType.ExperimentDone => CommandCategory.Experiment,
                ImagingServerCommandType.AcquireImage => CommandCategory.Experiment,
                ImagingServerCommandType.ExperimentSettings => CommandCategory.Experiment,
                ImagingServerCommandType.DatasetResults => CommandCategory.Experiment,
                ImagingServerCommandType.ImageResults => CommandCategory.Experiment,
                _ => CommandCategory.Instrument,
            };
    }
}
