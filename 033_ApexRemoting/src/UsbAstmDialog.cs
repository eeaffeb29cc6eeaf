/*
 * Probes a USB port by opening it by serial number and fetching a configuration text through an
 * ENQ/ACK exchange, then closing the port again. Any exception ends the probe with an empty
 * string.
 */
using System;
using System.Runtime.Remoting;
using System.Text;
using System.Linq;
using Apex.Remoting.Utilities;
using Trace = System.Diagnostics.Trace;

namespace Apex.Remoting
{
    /// <summary>
    /// Astm dialogue (over USB)
    /// </summary>
    public class UsbAstmDialog : USBDialog
    {
        private const int AcqTimeoutInMilisec = 200;
        private const int NumberOfRetries = 8;

        public UsbAstmDialog(string attendeeId, CommDevice dev)
            : base(attendeeId, dev)
        { }

        public static string CheckForListener(ConnectablePort port)
        {
            IUSBPort usb = null;
            try
            {
                usb = USBPort.GenerateFromSN(port.SystemName);
                return GetConfigFromReader(usb);
            }
            catch
            {
            }
            finally
            {
                // The port is closed on every path, including a failed exchange.
                if (usb != null)
                {
                    usb.Close();
                }
            }
            return string.Empty;
        }

        private static string GetConfigFromReader(IUSBPort usb)
        {
            // Both loops share retries, so the more ENQ attempts were needed, the fewer read
            // passes remain. After an ACK on the first ENQ it reads up to 19 times; after eight
            // unanswered ENQs, up to 12 times.
            int retries = 0;
            var sb = new StringBuilder();

            string resp;
            do
            {
                resp = SendEnqAndGetResp(usb);
            } while (++retries < NumberOfRetries && !resp.EndsWith("\x06"));

            // The query is sent even when no ENQ was acknowledged; only the replies that follow
            // decide the result.
            usb.Write("\x02?\x03");
            Trace.WriteLine("Tx: " + DebuggingHelper.ConvertForDiag("\x02?\x03"));

            usb.WaitOnReceive.WaitOne(100, false);
            resp = usb.Read(1);
            Trace.WriteLine("Rx: " + DebuggingHelper.ConvertForDiag(resp));
            // The reader must ACK the query and then send ENQ within 3 s; the probe answers with
            // ACK and collects the text.
            if (resp == "\x06")
            {
                usb.WaitOnReceive.WaitOne(3000, false);
                resp = usb.Read(1);
                Trace.WriteLine("Rx: " + DebuggingHelper.ConvertForDiag(resp));
                if (resp == "\x05")
                {
                    usb.Write("\x06");
                    Trace.WriteLine("Tx: " + DebuggingHelper.ConvertForDiag("\x06"));

                    while (retries++ < 20)
                    {
                        usb.WaitOnReceive.WaitOne(50, false);
                        var msg = usb.Read();
                        sb.Append(msg);
                        Trace.WriteLine("Rx: " + DebuggingHelper.ConvertForDiag(msg));

                        // Each read waits up to 50 ms. A text ending in ETX is acknowledged and
                        // returned with any leading ACK or ENQ characters removed.
                        if (sb.ToString().EndsWith("\x03"))
                        {
                            usb.Write("\x06");
                            Trace.WriteLine("Tx: " + DebuggingHelper.ConvertForDiag("\x06"));

                            return sb.ToString().TrimStart('\x06', '\x05');
                        }
                    }
                }
            }
            return string.Empty;
        }

        private static string SendEnqAndGetResp(IUSBPort usb)
        {
            usb.Write("\x05");
            Trace.WriteLine("Tx: " + DebuggingHelper.ConvertForDiag("\x05"));

            usb.WaitOnReceive.WaitOne(100, false);
            string resp = usb.Read(1);
            Trace.WriteLine("Rx: " + DebuggingHelper.ConvertForDiag(resp));
            return resp;
        }

    }
}
