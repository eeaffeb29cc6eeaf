/*
 * Probes one port for a listening instrument and returns its configuration text; an empty string
 * means nothing answered, and the result feeds the detector's install and online decisions.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Remoting
{
    using DalsaDex.Common;

    public class DeviceDetector
    {
        public static string CheckForListener(ConnectablePort port, bool pollNonAstm, object actorService, object eventReceiver)
        {
            // Excluded ports are reported as silent without any probe.
            if (port.Exclude)
            {
                return string.Empty;
            }

            if (port.Name.Equals("USB"))
            {
                return USBDialog.CheckForListener(port);
            }
            
            
            
            if (port.SystemName.Contains("SpectraMax_iDx"))
            {
                // Network instruments need the connection service; without it the port is logged
                // and treated as silent.
                if (!InProcessServerStub.IsAkkaNetworkConnectionRunning)
                {
                    LoggerFactory.Logger.Debug($"Akka instrument connection service is not running. {port.SystemName} removed from list.");
                    return string.Empty;
                }

                // A temporary dialog on a fresh device for this port exists only for this probe
                // and is ended right after it.
                var dialog = new NetDialog("", new CommDevice(port), actorService as IActorService, eventReceiver as IInstrumentEventReceiver);
                var connectionConfig = dialog.CheckForListener(port.IpAddress);
                dialog.End(true, false);
                LoggerFactory.Logger.Debug($"DeviceDetector.CheckForListener(): Returning for port {port.SystemName} config: {connectionConfig}");
                return connectionConfig;
            }

            // Serial probes run in order: ASTM first, then STX/ETX if that gave nothing, then
            // ASCII only when pollNonAstm is set. The first non-empty answer is returned.
            var cnfg = SerialASTMDialog.CheckForListener(port);
            if (string.IsNullOrEmpty(cnfg))
            {
                cnfg = SerialStxEtxDialog.CheckForListener(port);
            }

            if (pollNonAstm && string.IsNullOrEmpty(cnfg))
            {
                return SerialASCIIDialog.CheckForListener(port);
            }

            return cnfg;
        }
    }
}
