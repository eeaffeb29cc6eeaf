/*
 * Contract for a command link to the instrument: plug or unplug with an optional scan, send
 * commands, update firmware, and raise connection-status and instrument-request events.
 * ICmdConnectorFactory creates instances.
 */
using System;
using Apex.Device.InstrumentRequests;
using Apex.Remoting;

namespace Apex.Device.Communication
{
   /// <summary>
   /// Receives only the response args and no sender object.
   /// </summary>
   public delegate void CmdResponseEventHandler(CmdResponseEventArgs args);

   public interface ICmdConnector
   {

      void Stop();

      void Plug(bool doScan);
      void Unplug();

      /// <summary>
      /// wait4Done chooses whether Send waits for the command to finish before returning its
      /// string.
      /// </summary>
      string Send(InstrCmd ic, bool wait4Done);

      bool IsPluged { get; }

      // FW-Update
      void FWUpdate(FWTypes type, string file, int wait2Reconnect);
      InstrCmd CurrentCommand { get; }
      bool Active { get; }

      event EventHandler<ConnectionStatusChangedArgs> ConnectionStatusChanged;

      event EventHandler<InstrumentRequestArgs> InstrumentRequestReceived;

      void SetInstrumetRequests(Device.InstrumentRequests.InstrumentRequests instrumentRequests);

      #region --- Methods ---
      /// <summary>
      /// gets the undelivered response from instrument
      /// set by connector-main-thread
      /// </summary>
      string UndeliveredResponse { get; }

      void ProcessUndeliveredResponse(InstrCmd ic);
      #endregion

   }

}
