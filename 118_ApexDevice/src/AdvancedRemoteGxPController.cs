/*
 * Asks the instrument over the command connector whether GxP lock is on. Each read of IsLocked
 * sends one query, waits for the reply and writes it to the trace.
 */
using Apex.Device.Communication;
using System;
using System.Diagnostics;

namespace Apex.Device
{
    public class AdvancedRemoteGxPController : IAdvancedGxPController
    {
        private readonly ICmdConnector mCmdConnector;

        public static IAdvancedGxPController Generate(ICmdConnector commandConnector)
        {
            if (commandConnector == null)
            {
                throw new ArgumentNullException("commandConnector");
            }

            return new AdvancedRemoteGxPController(commandConnector);
        }

        private AdvancedRemoteGxPController(ICmdConnector commandConnector)
        {
            mCmdConnector = commandConnector;
        }

        public bool IsLocked
        {
            get
            {
                string response = mCmdConnector.Send(new InstrCmd("REMOTE_GXP_ISLOCKED", 1, 15), true).ToLowerInvariant();
                Trace.WriteLine("GxP-Lock Status: " + response);
                // The reply is lowercased first, so a reply such as "+ True" counts as locked and
                // any text without "true" counts as unlocked.
                return response.Contains(bool.TrueString.ToLowerInvariant());
            }
        }
    }
}
