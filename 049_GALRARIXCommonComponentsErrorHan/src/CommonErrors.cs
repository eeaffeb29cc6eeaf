/*
 * Defines the error codes of the GALRARIX.CommonComponents.ErrorHandling component itself: success
 * is 0 and failures are negative. Each member carries display text that registration writes into
 * the component's error file. CommonError exposes a few codes as integer constants and maps raw
 * integers back onto the enum.
 */
using System;
using GALRARIX.CommonComponents;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    /// <summary>
    /// The attribute ties every member to this component ID, which AssemblyErrorHelper uses to name
    /// and fill its error file; SuccessValue marks 0 as the non-error code.
    /// </summary>
    [RegisteredErrorCode(ComponentID = "GALRARIX.CommonComponents.ErrorHandling", SuccessValue = (int)ErrorCommon.CodeSuccess)]
    public enum ErrorCommon
    {
        /// <summary>
        /// CodeFailGeneral is the catch-all: ErrorManager uses it as its default error and its
        /// display name as the fallback message, and ConvertToEnum maps unknown codes to it.
        /// </summary>
        [DisplayString("Unexpected Error.")]
        CodeFailGeneral = -100,
        
        [DisplayString("Success.")]
        CodeSuccess = 0,
        
        [DisplayString("Invalid file format.")]
        InvalidFileFormat = -1,

        [DisplayString("File operation error.")]
        FileIO = -2,

        [DisplayString("Object does not exist.")]
        ObjectNotExist = -3,

        [DisplayString("End of file reached.")]
        EOF = -4,

        [DisplayString("Communication error occurred.")]
        Communication = -5,

        [DisplayString("Time out error occurred.")]
        Timeout = -6,

        [DisplayString("Uninitialized object.")]
        UninitializedObject = -7,

        [DisplayString("Calcualtion failed.")]
        CalculationFailed = -8,

        [DisplayString("Thread Queue error.")]
        ThreadedQueue = -9,

        [DisplayString("Unregistered assembly.")]
        UnregisteredAssembly = -10,

        /// <summary>
        /// DefaultErrorFormatting fills the {0} placeholder from ErrorArgs when args are supplied;
        /// without args the placeholder stays in the text.
        /// </summary>
        [DisplayString("Cannot create or open file {0}.")]
        FileCreateFailed = -11,

        [DisplayString("Device activation failed.")]
        DeviceActivationFailed = -12,

        // Codes below are the ones that 177 (ThreadedQueue, ObjectThreadPoolBase) and 156 (readers
        // and writers) set.
        [DisplayString("Execution error.")]
        ExecutionError = -13,

        [DisplayString("Multi-thread execution error.")]
        MultiThreadError = -14,

        [DisplayString("Unexpected error.")]
        UnexpectedError = -15,

        [DisplayString("Unhandled exception.")]
        UnHandledException = -16,

        [DisplayString("Input/output failure.")]
        IOFailureException = -17,

        [DisplayString("Stream cannot be initialized.")]
        StreamCantBeInitializedException = -18,

        [DisplayString("Object cannot be initialized.")]
        ObjectCanNotInitializedException = -19,

        [DisplayString("Invalid file data.")]
        InvalidFileData = -20,

        [DisplayString("Invalid format.")]
        Invalid_Format = -21,

        [DisplayString("Corrupted file.")]
        Corrupted_File = -22,

        [DisplayString("Empty stream.")]
        EmtpyStream = -23,

        [DisplayString("Path {0} does not exist.")]
        PathDoesntExists = -24
    }

    public sealed class CommonError
    {
        public const Int32 c_errorCodeSuccess = 0;
        public const Int32 c_errorInvalidFileFormat = (Int32)ErrorCommon.InvalidFileFormat;
        public const Int32 c_errorFileIO = (Int32)ErrorCommon.FileIO;
        public const Int32 c_errorEOF = (Int32)ErrorCommon.EOF;

        /// <summary>
        /// Returns the member whose value equals errorCode, e.g. -4 gives EOF, while a code with no
        /// member, such as -25 or 5, gives CodeFailGeneral.
        /// </summary>
        internal static ErrorCommon ConvertToEnum(int errorCode)
        {
            if (Enum.IsDefined(typeof(ErrorCommon), errorCode))
            {
                return (ErrorCommon)errorCode;
            }
            else
            {
                return ErrorCommon.CodeFailGeneral;
            }
        }
        
    }
}
