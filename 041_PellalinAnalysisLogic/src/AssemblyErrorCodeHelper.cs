using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// AssemblyErrorCodeHelper class generates instances corresponding to AssemblyErrorCode enum.
    /// </summary>
    internal static class AssemblyErrorCodeHelper
    {
        private static readonly IComponentError s_instrumentNotReadyError = new ComponentError(AssemblyErrorCode.InstrumentNotReady);
        private static readonly IComponentError s_experimentDoesNotExistsError = new ComponentError(AssemblyErrorCode.ExperimentDoesNotExists);
        private static readonly IComponentError s_ObjectNotExistError = new ComponentError(AssemblyErrorCode.ObjectNotExist);
        private static readonly IComponentError s_WrongArgumentError = new ComponentError(AssemblyErrorCode.WrongArgument);

        /// <summary>
        /// Access to InstrumentNotReadyError constant error code.
        /// </summary>
        internal static IComponentError InstrumentNotReadyError
        {
            get
            {
                return s_instrumentNotReadyError;
            }
        }

        /// <summary>
        /// Access to ExperimentDoesNotExistsError constant error code.
        /// </summary>
        internal static IComponentError ExperimentDoesNotExistsError
        {
            get
            {
                return s_experimentDoesNotExistsError;
            }
        }

        /// <summary>
        /// Access to ObjectNotExistError constant error code.
        /// </summary>
        internal static IComponentError ObjectNotExistError
        {
            get
            {
                return s_ObjectNotExistError;
            }
        }

        /// <summary>
        /// Access to WrongArgumentError constant error code.
        /// </summary>
        internal static IComponentError WrongArgumentError
        {
            get
            {
                return s_WrongArgumentError;
            }
        }
    }
}
