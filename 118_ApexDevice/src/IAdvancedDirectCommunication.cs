/*
 * Contract for sending a command that expects a number of responses within a timeout, reported
 * through ResponseReceived.
 */
using System;
using Apex.Device.Communication;

namespace Apex.Device
{
    public interface IAdvancedDirectCommunication
    {
        void SendCommand(string command, int nrOfResponses, int timeout);

        event EventHandler<ResponseReceivedArgs> ResponseReceived;

        void Cancel();

        string UndeliveredResponse { get; }

        ICmdConnector GetCommandConnector();
    }
}
