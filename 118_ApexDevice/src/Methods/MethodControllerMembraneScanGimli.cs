/*
 * Adds membrane-scan setup commands for this instrument. It always queues "MODO 0", and when the
 * method is a TRFMembraneMethodGimli it also queues an "SPMT" command carrying that method's PMT
 * gain level. Each response handler restarts the queue timer so the next queued command can go
 * out. A set-gain error is reported through OnError instead, and the timer is not restarted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Apex.Device.Communication;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Device.Filters;

namespace Apex.Device.Methods
{
    public class MethodControllerMembraneScanGimli : MethodControllerMembraneScan
    {
        public MethodControllerMembraneScanGimli(DetectMethodBase method, ILayout lt, FluoroNG instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
        }

        protected override void SpecialReadingSetup(Queue cmdQueue)
        {
            var modoCmd = new InstrCmd("MODO 0", 1, 3, OnModoCommandResponse) {NextCmdDelay = 50};
            cmdQueue.Enqueue(modoCmd);

            // For any other method type, only the MODO command is queued.
            var trfmethod = _mthd as TRFMembraneMethodGimli;
            if (trfmethod == null)
                return;
            
            // The command text is "SPMT", the gain level value, then a literal 0.
            var setGainCmd = new InstrCmd($"SPMT {trfmethod.PmtGainLevel.Value} {0}", 1, 30, OnSetGainResponse) { NextCmdDelay = 50 };
            cmdQueue.Enqueue(setGainCmd);
        }

        protected void OnSetGainResponse(CmdResponseEventArgs args)
        {
            Trace.WriteLine("MethodController::Receiving set gain response");
            if (args.Error != null)
                OnError(new RunMethodErrorEventArgs(args.Error));
            else
                _queueTimer.Start(); /* Moving on */
        }

        protected void OnModoCommandResponse(CmdResponseEventArgs args)
        {
            Trace.WriteLine("MethodControllerMembraneScanGimli::Receiving Modo Command response");
            // Restarts the queue timer without checking args.Error, unlike the gain handler.
            _queueTimer.Start();
        }
    }
}
