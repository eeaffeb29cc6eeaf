/*
 * Holds the most recent error of one owner and reports it. Each SetLastError overload stores the
 * error and logs failures at Debug level. Unless logOnly is set, it then raises OnError and, when
 * IsThrowException is true, throws ComponentException. All overloads return the stored ErrorID so
 * callers can pass the code straight back.
 */
using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    public class ErrorHandlingImp : IErrorHandling
    {
        /// <summary>
        /// Shared logger taken once from LoggerFactory; when it is null, logging is skipped.
        /// </summary>
        private static readonly Logging.ISoftwareLog s_logObj = Logging.LoggerFactory.Logger;

        public ErrorHandlingImp()
        {
            LastError = new ComponentError();
            this.IsThrowException = false;
        }

        public IComponentError LastError { get; set; }

        public event ErrorEvent OnError;

        public virtual int SetLastError(IComponentError err)
        {
            return this.SetLastError(err, false);
        }

        public int SetLastError(IComponentError err, bool logOnly)
        {
            // A null error is replaced by an empty success error, which LogError skips.
            this.LastError = err ?? new ComponentError();
            this.LogError();
            
            if (!logOnly)
            {
                return this.SendError();
            }
            else
            {
                return this.LastError.ErrorID;
            }
        }

        /// <summary>
        /// Handlers run before any throw, so they see the error even when IsThrowException then
        /// throws ComponentException.
        /// </summary>
        private int SendError()
        {
            if (OnError != null)
            {
                OnError(this, LastError);
            }
            if (this.IsThrowException == true)
            {
               throw new ComponentException(this.LastError);
            }

            return this.LastError.ErrorID;
        }

        public int SetLastError(Enum errorId, bool logOnly = false)
        {
            return SetLastError(errorId, null, null, logOnly);
        }

        public int SetLastError(Enum errorId, System.Exception ex, bool logOnly = false)
        {
            return SetLastError(errorId, null, ex, logOnly);
        }

        public int SetLastError(Enum errorId, object[] values, bool logOnly = false)
        {
            return SetLastError(errorId, values, null, logOnly);
        }

        public int SetLastError(Enum errorId, object[] values, System.Exception ex, bool logOnly = false)
        {
            // The ComponentError is stored before logging, so LogError and the handlers read the
            // new error.
            this.LastError = new ComponentError(errorId, values, ex);
            LogError();
            if (!logOnly)
            {
                return SendError();
            }
            else
            {
                return this.LastError.ErrorID;
            }
        }

        public int GetLastError()
        {
            return this.LastError.ErrorID;
        }



        public Boolean IsThrowException { get; set; }

        /// <summary>
        /// Successful codes (0) are not logged; the message comes from ErrorManager with the
        /// exception text included.
        /// </summary>
        protected void LogError()
        {
            // Dont log successful results.
            if (this.LastError.ErrorID == (Int32)ErrorCommon.CodeSuccess)
            {
                return;
            }

            var errLog = GALRARIX.CommonComponents.ErrorHandling.ErrorManager.GetErrorDescription(this.LastError, true);
            if(s_logObj != null)
            { 
                s_logObj.Debug(errLog);
            }
        }
    }
}
