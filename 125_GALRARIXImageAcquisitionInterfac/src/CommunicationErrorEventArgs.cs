/*
 * Carries a device communication failure, as an IComponentError, to handlers of the
 * CommunicationError delegate; the error is set once in the constructor.
 */
using System;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.ImageAcquisitionInterface
{
    public class CommunicationErrorEventArgs : EventArgs
    {
        public CommunicationErrorEventArgs(IComponentError error)
        {
            Error = error;
        }

        public IComponentError Error { get; private set; }
    }

    public delegate void CommunicationError(object sender, CommunicationErrorEventArgs e);
}
