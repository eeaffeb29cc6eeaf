using GALRARIX.CommonComponents.ErrorHandling;
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Shared error instances for image acquisition, so callers can report or compare the same
    /// objects.
    /// </summary>
    internal static class AcquisitionErrorStatics
    {
        #region Internal variables
        /// <summary>
        /// This field is public, not read-only, and is declared before the private fields. Static
        /// fields initialise in textual order within the class.
        /// </summary>
        internal static ComponentError s_ErrorCommandNotAccepted = new ComponentError(AcquisitionErrors.CommandNotAccepted);
        #endregion
        #region
        /// <summary>
        /// Throws the exception invalid argument.
        /// </summary>
        /// <returns></returns>
        internal static ComponentException ThrowExceptionInvalidArgument()
        {
            // Always throws. The ComponentException return type only lets callers write "throw
            // ThrowExceptionInvalidArgument()".
            throw new ComponentException(s_InvalidArgumentError);
        }
        #endregion
        #region Internal properties
        /// <summary>
        /// Reads the time out error.
        /// </summary>
        /// <value>
        /// The read time out error.
        /// </value>
        internal static ComponentError ReadTimeOutError
        {
            get { return s_ReadTimeOutError; }
        }
        /// <summary>
        /// Images the subsytem not initialized error.
        /// </summary>
        /// <value>
        /// The Image subsytem not initialized error.
        /// </value>
        internal static ComponentError ImageSubsytemNotInitializedError
        {
            get { return s_ImageSubsystemNotInitialized; }
        }
        /// <summary>
        /// Images the subsytem not initialized error.
        /// </summary>
        /// <value>
        /// The Image subsytem not initialized error.
        /// </value>
        internal static ComponentError ZStageSubsytemNotInitializedError
        {
            get { return s_zStageSubsystemNotInitialized; }
        }
        /// <summary>
        /// Images the subsytem not initialized error.
        /// </summary>
        /// <value>
        /// The Image subsytem not initialized error.
        /// </value>
        internal static ComponentError LMBSubsytemNotInitializedError
        {
            get { return s_LMBSubsystemNotInitialized; }
        }
        /// <summary>
        /// Images the acquisition time out error.
        /// </summary>
        /// <value>
        /// The image acquisition time out error.
        /// </value>
        internal static ComponentError ImageAcquisitionTimeOutError
        {
            get { return s_acquisitionTimeOut; }
        }
        #endregion

        #region Private Static variables
        /// <summary>
        /// These read-only instances are created once, in declaration order, when the class is
        /// first used.
        /// </summary>
        private static readonly ComponentError s_ReadTimeOutError = new ComponentError(AcquisitionErrors.ReadTimeOutError);
        private static readonly ComponentError s_InvalidArgumentError = new ComponentError(AcquisitionErrors.IncorrectParameter);
        private static readonly ComponentError s_ImageSubsystemNotInitialized = new ComponentError(AcquisitionErrors.ImageSubsystemNotInitialized);
        private static readonly ComponentError s_zStageSubsystemNotInitialized = new ComponentError(AcquisitionErrors.ZStageSubsystemNotInitialized);
        private static readonly ComponentError s_LMBSubsystemNotInitialized = new ComponentError(AcquisitionErrors.LMBSubsystemNotInitialized);
        private static readonly ComponentError s_acquisitionTimeOut = new ComponentError(AcquisitionErrors.ImageAcquisitionTimeOutError);
        #endregion
    }
}
