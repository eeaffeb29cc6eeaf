/*
 * Runs typed commands, either waiting for the result or asynchronously, starts and stops
 * receiving, and offers plain string request-and-response writes with an optional timeout in
 * milliseconds.
 */
using System;

namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    public interface IFwCommunication : IDisposable
    {
        IFwTypedResponse<T> ExecuteCommand<T>(IFwTypedCommand<T> command);
        IFwTypedResponse<T> ExecuteCommmandAsync<T>(IFwTypedCommand<T> command);
        void StartReceiving();
        void StopReceiving();
        string WriteAndGetResponse(string msg);
        string WriteAndGetResponse(string msg, int timeoutMS);
    }
}
