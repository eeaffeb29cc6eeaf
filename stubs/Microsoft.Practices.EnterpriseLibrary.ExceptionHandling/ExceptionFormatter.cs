// Stands in for the exception formatters of the Enterprise Library exception handling block
// (Microsoft.Practices.EnterpriseLibrary.ExceptionHandling): an exception, its inner exceptions
// and some facts about the process, written as text.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    /// <summary>
    /// Writes a description, the time, then each exception from the outermost in; the additional
    /// info follows the outermost exception only.
    /// </summary>
    public abstract class ExceptionFormatter
    {
        NameValueCollection _additionalInfo;

        protected ExceptionFormatter(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public NameValueCollection AdditionalInfo
        {
            get
            {
                if (_additionalInfo == null)
                {
                    // The library also adds a "WindowsIdentity" entry; this stub's collection
                    // stops at the thread identity.
                    _additionalInfo = new NameValueCollection
                    {
                        { "MachineName", Environment.MachineName },
                        { "TimeStamp", DateTime.UtcNow.ToString(CultureInfo.CurrentCulture) },
                        { "FullName", typeof(ExceptionFormatter).Assembly.FullName },
                        { "AppDomainName", AppDomain.CurrentDomain.FriendlyName },
                        { "ThreadIdentity", Thread.CurrentPrincipal.Identity.Name }
                    };
                }
                return _additionalInfo;
            }
        }

        public virtual void Format()
        {
            WriteDescription();
            WriteDateTime(DateTime.UtcNow);
            WriteException(Exception, null);
        }

        /// <summary>
        /// Unlike the library's formatter, this stub writes no help link and no reflected
        /// properties or fields of the exception, only type, message, source and stack trace.
        /// </summary>
        protected virtual void WriteException(Exception exceptionToFormat, Exception outerException)
        {
            WriteExceptionType(exceptionToFormat.GetType());
            WriteMessage(exceptionToFormat.Message);
            WriteSource(exceptionToFormat.Source);
            WriteStackTrace(exceptionToFormat.StackTrace);

            if (outerException == null)
            {
                WriteAdditionalInfo(AdditionalInfo);
            }

            if (exceptionToFormat.InnerException != null)
            {
                WriteException(exceptionToFormat.InnerException, exceptionToFormat);
            }
        }

        protected abstract void WriteDescription();

        protected abstract void WriteDateTime(DateTime utcNow);

        protected abstract void WriteExceptionType(Type exceptionType);

        protected abstract void WriteMessage(string message);

        protected abstract void WriteSource(string source);

        protected abstract void WriteStackTrace(string stackTrace);

        protected abstract void WriteAdditionalInfo(NameValueCollection additionalInformation);
    }

    /// <summary>
    /// Writes "Label : value" lines to a TextWriter; each inner exception is indented one tab more
    /// and headed "Inner Exception".
    /// </summary>
    public class TextExceptionFormatter : ExceptionFormatter
    {
        int _innerDepth;

        public TextExceptionFormatter(TextWriter writer, Exception exception)
            : base(exception)
        {
            Writer = writer;
        }

        public TextWriter Writer { get; private set; }

        protected virtual void Indent()
        {
            for (int i = 0; i < _innerDepth; i++)
            {
                Writer.Write("\t");
            }
        }

        protected override void WriteException(Exception exceptionToFormat, Exception outerException)
        {
            if (outerException != null)
            {
                _innerDepth++;
                Indent();
                Writer.WriteLine("Inner Exception");
                Indent();
                Writer.WriteLine("---------------");
            }

            base.WriteException(exceptionToFormat, outerException);

            if (outerException != null)
            {
                _innerDepth--;
            }
        }

        protected override void WriteDescription()
        {
            string description = string.Format(CultureInfo.CurrentCulture, "An exception of type '{0}' occurred and was caught.",
                                               Exception.GetType().FullName);
            Writer.WriteLine(description);
            Writer.WriteLine(new string('-', description.Length));
        }

        protected override void WriteDateTime(DateTime utcNow)
        {
            Writer.WriteLine(utcNow.ToLocalTime().ToString("G", CultureInfo.CurrentCulture));
        }

        protected override void WriteExceptionType(Type exceptionType)
        {
            Indent();
            Writer.WriteLine("Type : {0}", exceptionType.AssemblyQualifiedName);
        }

        protected override void WriteMessage(string message)
        {
            Indent();
            Writer.WriteLine("Message : {0}", message);
        }

        protected override void WriteSource(string source)
        {
            Indent();
            Writer.WriteLine("Source : {0}", source);
        }

        protected override void WriteStackTrace(string stackTrace)
        {
            Indent();
            Writer.WriteLine("Stack Trace : {0}", stackTrace ?? "The stack trace is unavailable.");
        }

        protected override void WriteAdditionalInfo(NameValueCollection additionalInformation)
        {
            Writer.WriteLine("Additional Info:");
            foreach (string name in additionalInformation.AllKeys)
            {
                Writer.WriteLine("{0} : {1}", name, additionalInformation[name]);
            }
        }
    }
}
