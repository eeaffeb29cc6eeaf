/*
 * Formats an exception as plain text with the Enterprise Library text formatter, changing how
 * three sections are written. The type and the stack trace each get a short labelled line, and
 * additional info is printed under a dashed separator without its TimeStamp entry. The base class
 * decides when each section is written, and these overrides only write to its Writer.
 */
using System;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using System.Collections.Specialized;

namespace GALRARIX.ExceptionLogging
{
    public class AppTextExceptionFormatter : TextExceptionFormatter
    {
        public AppTextExceptionFormatter(TextWriter writer, Exception exception)
            : base(writer, exception)
        {
        }

        protected override void WriteStackTrace(string stackTrace)
        {
            this.Indent();
            this.Writer.WriteLine("StackTrace : {0}",stackTrace);

        }

        protected override void WriteExceptionType(Type exceptionType)
        {
            this.Indent();
            this.Writer.WriteLine("Type : {0}", exceptionType.FullName);

        }

        protected override void WriteAdditionalInfo(NameValueCollection additionalInformation)
        {
            this.Writer.WriteLine("--------------------------------------------------------------------------------");
            this.Writer.WriteLine("Additional Info:");
            foreach (string key in additionalInformation.AllKeys)
            {
                // This is an exact, case-sensitive match, so only a key spelled TimeStamp is
                // dropped. Every other key prints as key, colon, space and value on its own line.
                if (!key.Equals("TimeStamp"))
                {
                    this.Writer.Write(key);
                    this.Writer.Write(": ");
                    this.Writer.Write(additionalInformation[key]);
                    this.Writer.WriteLine();
                }
            }
        }
    }
}
