/*
 * Hooks the error dialog into Enterprise Library exception handling as a custom handler that
 * configuration can name. When a policy calls it, the exception is shown modally in
 * SMPCommonErrorDialog, which also logs it. The same exception object is returned unchanged,
 * leaving the next step to the policy.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration;


namespace GALRARIX.ExceptionLogging
{
    [ConfigurationElementType(typeof(CustomHandlerData))]
    public class SmpMessageExceptionHandler : IExceptionHandler
    {
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "ignoredParameter")]
        public SmpMessageExceptionHandler(NameValueCollection ignoredParameter)
        {
    
        }
        public Exception HandleException(Exception exception, Guid handlingInstanceId)
        {
            ShowThreadExceptionDialog(exception);
            return exception;
        }

      

        private static void ShowThreadExceptionDialog(Exception ex)
        {
            // Passing false marks the exception as non-terminating, so the dialog asks to close
            // only when IsErrorFatal says so.
            UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(ex, false);
            SMPCommonErrorDialog dialog = new SMPCommonErrorDialog(args);
            dialog.ShowDialog();
            dialog.Dispose();
        }
    }
}
