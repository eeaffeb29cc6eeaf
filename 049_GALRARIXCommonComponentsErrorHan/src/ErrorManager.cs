/*
 * Keeps the process-wide registry of error texts, loaded from .errxml files into an
 * ErrorDictionary keyed by component ID, and turns IComponentError chains into messages. The
 * description methods follow LastError links: one formats the whole chain, another only the top
 * and the deepest error. Each public method falls back to the display name of CodeFailGeneral when
 * its result is null. Registered texts only appear after the matching files are registered;
 * unregistered codes give just exception text or the fallback.
 */
using System.IO;
using System.Collections.Generic;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    public static class ErrorManager
    {
        static readonly List<string> s_registeredFiles;
        static readonly ErrorDictionary s_registeredErrors;
        static readonly IComponentError s_defaultError;
        static readonly string s_defaultErrorMessage;

        /// <summary>
        /// s_defaultError is the error described when a null error is passed in.
        /// </summary>
        static ErrorManager()
        {
            s_registeredFiles = new List<string>();
            s_registeredErrors = new ErrorDictionary();
            s_defaultError = new ComponentError(ErrorCommon.CodeFailGeneral, null);
            s_defaultErrorMessage = EnumTools.EnumDisplayName(ErrorCommon.CodeFailGeneral);
        }

        /// <summary>
        /// A name already in s_registeredFiles returns true without reading the file. Otherwise the
        /// file's entries are added, and entries whose component and code are already registered
        /// keep their earlier text. Any failure is rethrown as a ComponentException carrying FileIO
        /// and the original exception.
        /// </summary>
        public static bool RegisterFile(string fileName)
        {
            try
            {
                if (s_registeredFiles.Contains(fileName))
                {
                    return true;
                }
                return s_registeredErrors.LoadUniqueErrorsFromFile(fileName);
            }
            catch (System.Exception ex)
            {
                var errorObj = new ComponentError(ErrorCommon.FileIO, ex);
                throw new ComponentException(errorObj);
            }
        }

        /// <summary>
        /// For A linked to B linked to C, the result is A's message without exception text, a blank
        /// line, then C's message with exception text. An error with no chain gives its own message
        /// including the exception.
        /// </summary>
        public static string GetFirstAndLastErrorDescription(IComponentError errorIn, IErrorFormatInterface formatting = null)
        {

            var error = errorIn ?? s_defaultError;
            var lastErrorMessage = GetLastErrorDescription(error.LastError, formatting);
            var originatErr = GetOriginalError(error.LastError);

            if(originatErr != null)
            { 
                lastErrorMessage = s_registeredErrors.GetErrorMessage(originatErr, true, formatting);
            }
            var errMessage = s_registeredErrors.GetErrorMessage(error, originatErr is null, formatting);  /*Don't include orignal error msg*/

            if (!string.IsNullOrEmpty(lastErrorMessage))
            {
                errMessage = errMessage + "\r\n\r\n" + lastErrorMessage;
            }

            return errMessage ?? s_defaultErrorMessage;
        }

        public static string GetFullErrorDescription(IComponentError errorIn, IErrorFormatInterface formatting = null)
        {
            var error = errorIn ?? s_defaultError;
            var resultMsg = GetRecursiveFullErrorDescription(error, formatting);

            return resultMsg ?? s_defaultErrorMessage;
        }

        /// <summary>
        /// Formats the error and then its LastError chain recursively, joined by ",\r\n"; only the
        /// deepest error includes its exception text, e.g. A, B, C gives msgA, msgB, then msgC with
        /// exception.
        /// </summary>
        static string GetRecursiveFullErrorDescription(IComponentError error, IErrorFormatInterface formatting)
        {
            if (error is null) return null;

            var fullChain = GetRecursiveFullErrorDescription(error.LastError, formatting);

            var errMessage = s_registeredErrors.GetErrorMessage(error, error.LastError is null, formatting);

            if (!string.IsNullOrEmpty(fullChain))
            {
                errMessage = errMessage + ",\r\n" + fullChain;
            }

            return errMessage;
        }

        static string GetLastErrorDescription(IComponentError error, IErrorFormatInterface formatting)
        {
            if (error is null) return null;

            if (error.LastError is null)
            {
                return s_registeredErrors.GetErrorMessage(error, true, formatting);
            }
           
            return GetLastErrorDescription(error.LastError, formatting);
        }

        static IComponentError GetOriginalError(IComponentError error)
        {
            if (error is null) return null;
            if (error.LastError is null)
            {
                return error;
            }
            return GetOriginalError(error.LastError);
        }

        /// <summary>
        /// Formats one error without following its chain; a null formatting uses the dictionary's
        /// default formatting.
        /// </summary>
        public static string GetErrorDescription(IComponentError error, bool includeException, IErrorFormatInterface formatting = null)
        {
            var result = s_registeredErrors.GetErrorMessage(error, includeException, formatting);

            return result ?? s_defaultErrorMessage;
        }

        /// <summary>
        /// Files are loaded one at a time from path and all its subfolders. A file that fails is
        /// skipped, but a missing folder throws from GetFiles.
        /// </summary>
        public static void RegisterErrorsInFolder(string path, string pattern = "*.errxml")
        {
            DirectoryInfo pathInfo = new DirectoryInfo(path);
            var fileList = pathInfo.GetFiles(pattern, SearchOption.AllDirectories);
            foreach (var file in fileList)
            {
                try
                {
                    RegisterFile(file.FullName);
                }
                catch (System.Exception)
                {
                    // May be permission preventing access, or otherwise corrupt file
                }
            }
        }

    }
}
