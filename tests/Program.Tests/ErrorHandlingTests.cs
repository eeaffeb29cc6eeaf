/*
 * Tests ErrorManager's registry of error texts, loaded from errxml files in temporary folders or
 * written out from RegisteredErrorCode enums, and the descriptions it builds from ComponentError
 * values and their chains. A ComponentError takes an enum value: the enum type's attribute
 * supplies the component id and the numeric value is the code. The expected texts take the form of
 * component id and code, then "Error: " with the text, then the exception message when asked for.
 * The last two tests cover ErrorHandlingImp, which keeps the last error, raises OnError and can
 * throw.
 */
using System;
using System.IO;
using GALRARIX.CommonComponents.ErrorHandling;
using Xunit;

namespace Program.Tests
{
    public class ErrorHandlingTests
    {
        /// <summary>
        /// ComponentID ties these codes to the errxml entries that carry the same ComponentID and
        /// ErrorCode.
        /// </summary>
        [RegisteredErrorCode(ComponentID = "ErrorHandlingTests.File")]
        public enum FileErrors
        {
            Missing = -1,
            Locked = -2
        }

        /// <summary>
        /// No errxml entry in these tests names this component, so its code has no registered text.
        /// </summary>
        [RegisteredErrorCode(ComponentID = "ErrorHandlingTests.Unregistered")]
        public enum UnregisteredErrors
        {
            Never = -1
        }

        /// <summary>
        /// A fresh folder on each call, so registering a whole folder only sees the files the
        /// calling test wrote.
        /// </summary>
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "errtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ErrorsRegisteredFromAnErrxmlFileGiveTheirFormattedText()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "file.errxml"),
                "<Errors>" +
                "<Error ErrorCode=\"-1\" ComponentID=\"ErrorHandlingTests.File\"><ErrorText>File {0} is missing.</ErrorText></Error>" +
                "<Error ErrorCode=\"-2\" ComponentID=\"ErrorHandlingTests.File\"><ErrorText>File is locked.</ErrorText></Error>" +
                "</Errors>");
            // A corrupt file in the same folder is skipped.
            File.WriteAllText(Path.Combine(folder, "broken.errxml"), "<Errors><Error");

            // The broken file must not stop the folder from registering, since the assertions
            // below rely on file.errxml being loaded.
            ErrorManager.RegisterErrorsInFolder(folder);

            var missing = new ComponentError(FileErrors.Missing, new object[] { "a.txt" });
            // {0} is filled from the argument array; false leaves the exception message out, so
            // the text ends with the line break.
            Assert.Equal("ErrorHandlingTests.File -1\r\nError: File a.txt is missing.\r\n",
                         ErrorManager.GetErrorDescription(missing, false));

            // The exception text is appended when asked for.
            var locked = new ComponentError(FileErrors.Locked, new IOException("in use"));
            // True appends the exception's message "in use" after the line break that ends the
            // text.
            Assert.Equal("ErrorHandlingTests.File -2\r\nError: File is locked.\r\nin use",
                         ErrorManager.GetErrorDescription(locked, true));
        }

        [Fact]
        public void RegisteringACorruptFileThrowsAFileIOComponentException()
        {
            string file = Path.Combine(NewFolder(), "broken.errxml");
            File.WriteAllText(file, "<Errors><Error");

            // Loading the same kind of file on its own, rather than as part of a folder, throws
            // instead of skipping it.
            var ex = Assert.Throws<ComponentException>(() => ErrorManager.RegisterFile(file));

            // The error carries the FileIO code from the error handling component's own
            // ErrorCommon enum.
            Assert.Equal((int)ErrorCommon.FileIO, ex.GetLastError().ErrorID);
            Assert.Equal("GALRARIX.CommonComponents.ErrorHandling", ex.GetLastError().ComponentID);
        }

        [Fact]
        public void EnumAttributesAreWrittenToAnErrxmlFileAndRegistered()
        {
            string folder = NewFolder();
            // ErrorFileFolder is static, so it is swapped only for the registration call and
            // restored in finally to leave later tests unaffected.
            string oldFolder = ErrorRegistrations.ErrorFileFolder;
            try
            {
                ErrorRegistrations.ErrorFileFolder = folder;
                // One file per component: the ErrorCommon enum of the error handling assembly.
                AssemblyErrorHelper.RegisterAssemblyErrors(typeof(ErrorCommon).Assembly, false);
            }
            finally
            {
                ErrorRegistrations.ErrorFileFolder = oldFolder;
            }

            // The written file is named after the component id.
            string file = Path.Combine(folder, "GALRARIX.CommonComponents.ErrorHandling.errxml");
            Assert.Contains("<ErrorText>Cannot create or open file {0}.</ErrorText>", File.ReadAllText(file));
            // The written file is then loaded like any other errxml folder.
            ErrorManager.RegisterErrorsInFolder(folder);

            // FileCreateFailed has code -11, and its {0} takes "a.txt".
            Assert.Equal("GALRARIX.CommonComponents.ErrorHandling -11\r\nError: Cannot create or open file a.txt.\r\n",
                         ErrorManager.GetErrorDescription(new ComponentError(ErrorCommon.FileCreateFailed, new object[] { "a.txt" }), false));
        }

        [Fact]
        public void AnErrorWithNoRegisteredTextFallsBackToTheExceptionOrTheGenericText()
        {
            // Without registered text the description is the generic text, with no component
            // header.
            Assert.Equal("Unexpected Error.",
                         ErrorManager.GetErrorDescription(new ComponentError(UnregisteredErrors.Never), false));
            // When exception text is asked for, the exception's message replaces the generic text.
            Assert.Equal("boom",
                         ErrorManager.GetErrorDescription(new ComponentError(UnregisteredErrors.Never, new Exception("boom")), true));
            // A null error gives the generic text as well.
            Assert.Equal("Unexpected Error.", ErrorManager.GetFullErrorDescription(null));
        }

        [Fact]
        public void AChainOfErrorsIsDescribedFromTheOutermostToTheFirstCause()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "chain.errxml"),
                "<Errors>" +
                "<Error ErrorCode=\"-1\" ComponentID=\"ErrorHandlingTests.Chain\"><ErrorText>Outer.</ErrorText></Error>" +
                "<Error ErrorCode=\"-2\" ComponentID=\"ErrorHandlingTests.Chain\"><ErrorText>Middle.</ErrorText></Error>" +
                "<Error ErrorCode=\"-3\" ComponentID=\"ErrorHandlingTests.Chain\"><ErrorText>Root.</ErrorText></Error>" +
                "</Errors>");
            // ChainErrors is declared further down in this class and is bound to the same
            // component id as these entries.
            ErrorManager.RegisterFile(Path.Combine(folder, "chain.errxml"));

            var root = new ComponentError(ChainErrors.Root, new Exception("disk"));
            // Each error wraps the next inner one in a ComponentException, giving the chain outer,
            // middle, root.
            var middle = new ComponentError(ChainErrors.Middle, new ComponentException(root));
            var outer = new ComponentError(ChainErrors.Outer, new ComponentException(middle));

            // FirstError follows the chain down to the innermost error.
            Assert.Same(root, outer.FirstError);
            // Links are joined outermost first with a comma line between them; only the root's
            // exception is not a ComponentException, and only its message "disk" is appended.
            Assert.Equal("ErrorHandlingTests.Chain -1\r\nError: Outer.\r\n,\r\n" +
                         "ErrorHandlingTests.Chain -2\r\nError: Middle.\r\n,\r\n" +
                         "ErrorHandlingTests.Chain -3\r\nError: Root.\r\ndisk",
                         ErrorManager.GetFullErrorDescription(outer));
            // Only the outermost and the root are described, with a blank line between them
            // instead of the comma; the middle link is skipped.
            Assert.Equal("ErrorHandlingTests.Chain -1\r\nError: Outer.\r\n\r\n\r\n" +
                         "ErrorHandlingTests.Chain -3\r\nError: Root.\r\ndisk",
                         ErrorManager.GetFirstAndLastErrorDescription(outer));
        }

        [RegisteredErrorCode(ComponentID = "ErrorHandlingTests.Chain")]
        public enum ChainErrors
        {
            Outer = -1,
            Middle = -2,
            Root = -3
        }

        [Fact]
        public void SetLastErrorKeepsTheErrorAndRaisesOnError()
        {
            var handler = new ErrorHandlingImp();
            IComponentError raised = null;
            // The handler hands over the error object, captured here to compare with LastError.
            handler.OnError += (sender, error) => raised = error;

            // SetLastError returns as an int the code it was given.
            Assert.Equal((int)ErrorCommon.Timeout, handler.SetLastError(ErrorCommon.Timeout));
            Assert.Equal((int)ErrorCommon.Timeout, handler.GetLastError());
            Assert.Same(handler.LastError, raised);

            // Log only: kept but not raised.
            raised = null;
            // True keeps the error as LastError without raising OnError.
            handler.SetLastError(ErrorCommon.EOF, true);
            Assert.Equal((int)ErrorCommon.EOF, handler.LastError.ErrorID);
            Assert.Null(raised);

            // Null stands for success.
            handler.SetLastError((IComponentError)null);
            // The null passed just before sets the code back to CodeSuccess.
            Assert.Equal((int)ErrorCommon.CodeSuccess, handler.GetLastError());
        }

        [Fact]
        public void SetLastErrorThrowsAfterRaisingWhenExceptionsAreOn()
        {
            // With IsThrowException on, OnError is still raised before the throw, and the thrown
            // exception holds that same error.
            var handler = new ErrorHandlingImp { IsThrowException = true };
            IComponentError raised = null;
            handler.OnError += (sender, error) => raised = error;

            var ex = Assert.Throws<ComponentException>(() => handler.SetLastError(ErrorCommon.Communication, new object[] { 3 }));

            Assert.Same(raised, ex.GetLastError());
            Assert.Equal((int)ErrorCommon.Communication, ex.GetLastError().ErrorID);
            // The arguments given to SetLastError end up as the error's ErrorArgs.
            Assert.Equal(new object[] { 3 }, ex.GetLastError().ErrorArgs);
        }
    }
}
