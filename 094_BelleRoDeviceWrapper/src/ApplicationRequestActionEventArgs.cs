using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Notification event that communicates back a hardware event to be handled by an assembly that is
    /// higher in the coding chain.
    /// </summary>
    public class ApplicationRequestActionEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are written only in the constructor, so all handlers of one raise see the
        /// same request.
        /// </summary>
        private ApplicationRequest _requestType;
        private int _requestData;

        /// <summary>
        /// Gets the type of the request.
        /// </summary>
        /// <value>The type of the request.</value>
        public ApplicationRequest RequestType
        {
            get { return _requestType; }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public int Data
        {
            // How this value is read depends on RequestType; nothing here limits its range.
            get { return _requestData; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationRequestActionEventArgs"/> class.
        /// </summary>
        /// <param name="type">The notification type. (Action)</param>
        /// <param name="data">The notification data.</param>
        public ApplicationRequestActionEventArgs(ApplicationRequest type, int data)
        {
            _requestType = type;
            _requestData = data;
        }
    }
}
