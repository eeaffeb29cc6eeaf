/*
 * Exception carrying an ErrorTypes category and an optional parameter string alongside its
 * message; both are read-only after construction.
 */
using System;

namespace MultiStack
{
    public class WorkflowException : Exception
    {
        private ErrorTypes errorType;
        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        private string parameter;
        public WorkflowException(ErrorTypes type, string message) : base(message) {
            this.errorType = type;
        }

        public WorkflowException(ErrorTypes type, string message, string parameter) : this(type, message)
        {
            this.parameter = parameter;
        }

        public ErrorTypes ErrorType
        {
            get { return errorType; }
        }

        public string Parameter
        {
            get { return parameter; }
        }
    }
}
