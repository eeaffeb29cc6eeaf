/*
 * Lets remote TCP clients drive the application with short text commands and receive status
 * updates as "key=value" lines. ActivateTCPServer starts a server whose events come back to
 * ProcessServerEvent. Received commands are handed to the main GUI thread, where ProcessMessage
 * dispatches them to the document controller or its read controller. The Send methods push single
 * status lines through the one server held in mTCPServer, and they do nothing while no server is
 * active.
 */
using System;
using System.Globalization;
using SoftMaxPro.Constants;

namespace SoftMaxPro.ViewController
{
    public class RemoteCommunicator : IDisposable
    {
        /// <summary>
        /// This controller is the single route to documents, sections and the read controller for
        /// both commands and status queries.
        /// </summary>
        private readonly DocumentController mDocumentController;
        private TCPServer mTCPServer;

        private delegate void ProcessMessageDelegate(string message);
        /// <summary>
        /// The delegate is created once in the constructor and reused for every received message
        /// that is marshalled to the GUI thread.
        /// </summary>
        private readonly ProcessMessageDelegate mProcessMessageDelegate;

        public RemoteCommunicator(DocumentController documentController)
        {
            mDocumentController = documentController;
            mProcessMessageDelegate = ProcessMessage;
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which releases nothing, because the server is only
        /// disposed when disposing is true.
        /// </summary>
        ~RemoteCommunicator()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && mTCPServer != null)
                mTCPServer.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Any existing server is disposed before the new one is started, so at most one server
        /// instance is held at a time.
        /// </summary>
        public void ActivateTCPServer(int port)
        {
            if (mTCPServer != null)
                mTCPServer.Dispose();
            mTCPServer = TCPServer.StartNewTCPServer(port, ProcessServerEvent);
        }

        public void DeactivateTCPServer()
        {
            if (mTCPServer != null)
            {
                mTCPServer.Dispose();
                mTCPServer = null;
            }
        }

        /// <summary>
        /// Returns 0 while no server is active.
        /// </summary>
        public int GetTCPPort()
        {
            return mTCPServer != null ? mTCPServer.GetPort() : 0;
        }

        /// <summary>
        /// Other event kinds are ignored. Only MessageReceived acts on the document, and it does so
        /// through InvokeOnMainGUIThread rather than by calling ProcessMessage directly.
        /// </summary>
        public void ProcessServerEvent(object sender, TCPServerEventArgs e)
        {
            EventKind kind = e.GetKind();
            TCPConnection connection = e.GetConnection();
            switch (kind)
            {
                case EventKind.ConnectionOpened:
                    // A newly opened connection is sent a full status snapshot straight away, so
                    // it does not have to wait for the next change.
                    if (connection != null)
                        connection.SendMessages(GetStatusMessages());
                    break;
                case EventKind.MessageReceived:
                    mDocumentController.InvokeOnMainGUIThread(mProcessMessageDelegate, e.GetMessage());
                    if (connection != null)
                        connection.SendMessage("Q"); // Done with command, response available
                    break;
                case EventKind.ConnectionWillClose:
                    if (connection != null)
                        connection.SendMessage("Z"); // Application is closed, all connections will close
                    break;
            }
        }

        /// <summary>
        /// The snapshot uses the same prefixes as the Send methods below. Temperature limits are
        /// formatted with the invariant culture, so the decimal separator is '.' whatever the
        /// user's locale. Without a read controller, only the version line is sent.
        /// </summary>
        private string[] GetStatusMessages()
        {
            var readController = mDocumentController.ReadController;
            if (readController != null)
                return new[]
                {
                    "A=" + readController.ReaderStatusString,
                    "R=" + readController.ReadIndexString,
                    "T=" + readController.ReaderTemperatureString,
                    "X=" + readController.Reader.MinimumTemperature.ToString(CultureInfo.InvariantCulture),
                    "Y=" + readController.Reader.MaximumTemperature.ToString(CultureInfo.InvariantCulture),
                    "P=" + readController.ReadPlateString,
                    "N=" + readController.ReaderName,
                    "V=" + SMPConstants.GetVersionStringWithPoints
                };

            return new[] { "V=" + SMPConstants.GetVersionStringWithPoints };
        }

        /// <summary>
        /// Every command is dropped while the read controller is in automation mode. Apart from the
        /// "IT" prefix, a message must match a case exactly, including letter case, and unknown
        /// messages are ignored.
        /// </summary>
        public void ProcessMessage(string message)
        {
            if (message == null)
                return;

            var readController = mDocumentController.ReadController;
            if (readController != null && readController.IsInAutomationMode)
                return;
            // This test comes before the switch because the command carries an argument, so it can
            // never equal an exact case label.
            if (message.StartsWith("IT", StringComparison.Ordinal))
            {
                if (readController != null)
                {
                    try
                    {
                        // For example, "IT37.5" parses to 37.5 and sets that temperature. A bare
                        // "IT" leaves an empty string, which throws FormatException; that
                        // exception and overflow are both caught and the command is ignored.
                        var temperature = Convert.ToDouble(message.Substring(2), CultureInfo.InvariantCulture);
                        readController.SetTemperature(temperature);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }
                return;
            }
            switch (message)
            {
                case "ND":
                    mDocumentController.CreateNewDocument();
                    break;
                case "NP":
                    var document = mDocumentController.SelectedDocument;
                    if (document != null)
                        document.SelectedExperiment.AddNewPlateSection();
                    break;
                case "NE":
                    var document1 = mDocumentController.SelectedDocument;
                    if (document1 != null)
                        document1.AddNewExperimentSection();
                    break;
                case "NS":
                    mDocumentController.SelectNextSection();
                    break;
                case "PS":
                    mDocumentController.SelectPreviousSection();
                    break;
                case "OD":
                    if (readController != null)
                        readController.OpenDrawer(false);
                    break;
                case "CD":
                    if (readController != null)
                        readController.CloseDrawer();
                    break;
                case "OC":
                    if (readController != null)
                        readController.OpenOrCloseDrawer();
                    break;
                case "SH":
                    if (readController != null)
                        readController.StartShake();
                    break;
                case "HS":
                    if (readController != null)
                        readController.StopShake();
                    break;
                case "SR":
                    // The read is started only when the controller reports that it can be.
                    // Otherwise the command is silently ignored.
                    if (mDocumentController.ReadCanBeStarted())
                        mDocumentController.StartRead(null, false);
                    break;
                case "RS":
                    mDocumentController.StopRead();
                    break;
            }
        }

        public void SendReaderName(string name)
        {
            SendTCPMessage("N=" + name);
        }

        public void SendReaderStatus(string status)
        {
            SendTCPMessage("A=" + status);
        }

        public void SendReaderTemperature(string temperature)
        {
            SendTCPMessage("T=" + temperature);
        }

        public void SendReaderMinimumTemperature(string temperature)
        {
            SendTCPMessage("X=" + temperature);
        }

        public void SendReaderMaximumTemperature(string temperature)
        {
            SendTCPMessage("Y=" + temperature);
        }

        public void SendReadIndex(string readIndex)
        {
            SendTCPMessage("R=" + readIndex);
        }

        public void SendReadStarted(string plateString)
        {
            SendTCPMessage("P=" + plateString);
        }

        public void SendReadStopped()
        {
            // Sends "P" with an empty value, the counterpart of the plate string sent when a read
            // starts.
            SendTCPMessage("P=");
        }

        public void SendTargetTemperature(string temperature)
        {
            SendTCPMessage("I=" + temperature);
        }

        private void SendTCPMessage(string message)
        {
            // With no active server the message is dropped, so the Send methods need no null check
            // of their own.
            if (mTCPServer != null)
                mTCPServer.SendMessage(message);
        }
    }
}
