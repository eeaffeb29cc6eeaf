/*
 * Turns an exception into a text block and sends it to the shared logger at error level. The block
 * is a resource header, a blank line, then AppTextExceptionFormatter output written into a
 * StringBuilder through an invariant-culture StringWriter.
 */
using System;
using System.Globalization;
using System.Text;
using GALRARIX.ExceptionLogging.Properties;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using GALRARIX.CommonComponents.Logging;
using System.IO;


namespace GALRARIX.ExceptionLogging
{
    public static class ExceptionLogger
    {
        public static void LogException(Exception ex)
        {
            if (ex == null)
                return;
            StringBuilder exceptionText = new StringBuilder();
            ExceptionFormatter formatter = new AppTextExceptionFormatter(
                new StringWriter(exceptionText, CultureInfo.InvariantCulture), ex);

            formatter.Format();
            string toLog = Resources.Exception_caught + Environment.NewLine + Environment.NewLine;
            toLog += exceptionText.ToString();
            // The text is built even when no logger is set, and is then dropped.
            if (null != LoggerFactory.Logger)
                LoggerFactory.Logger.Error(toLog);
        }
    }
}
