/*
 * Describes one command sent to a device: its name, sequence number, parameters, full command
 * string, raw response, timeout settings, and a completion event with an OnCommandDone hook.
 */
using System;


namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
	public interface IFwCommand
    {
        event EventHandler CommandCompletedEventHandler;
          
        
        string CommandName { get; }
        int SequenceNumber { get; }
        string Parameters { get; }
        string CommandString { get; }
        IFwResponse RawResponse { get; }
        bool ResetTimeoutOnResponse { get; }
        int TimeoutMs { get; set; }
        DateTime TimeoutDateTime { get; set; }
        String ToString();
        void OnCommandDone();
    }
}
