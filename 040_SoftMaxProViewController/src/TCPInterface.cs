/*
 * Provides an event-driven TCP server. TCPServer listens on a port on its own thread and wraps
 * each accepted client in a TCPConnection. Every state change goes out through one multicast
 * handler. Each TCPConnection reads ASCII text on its own thread and splits the stream at the
 * end-of-text character. It raises MessageReceived for each message, and outgoing messages get the
 * same terminator appended. The server's connection list is used by the listen thread, the
 * connection threads and outside callers, so it is changed and copied only under a lock.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

namespace SoftMaxPro.ViewController
{
    public enum CRMType { NoCRM, PlateNumber, FullCRM };
    /// <summary>
    /// For one client the events raised here arrive as ConnectionAdded, ConnectionOpened, any
    /// MessageReceived, ConnectionWillClose, then ConnectionRemoved, with ErrorOccurred possibly in
    /// between.
    /// </summary>
    public enum EventKind {
        ServerStarted, ServerStopped, ConnectionAdded, ConnectionRemoved,
        ConnectionOpened, ConnectionWillClose, MessageReceived, ErrorOccurred
    };

    public enum ErrorKind {
        NoError,
        TCPConnectionSendData,
        TCPConnectionProcessConnection,
        TCPServerListenForClients,
        TCPServerStart,
        TCPServerStop
    }

    /*
     * There are two classes that combine to provide a TCP Server facility: TCPServer and 
     * TCPConnection. A connection to the server by a single client creates a TCPConnection. 
     *
     * Instead of subclassing TCPServer, we will instead use an event to inform the client 
     * when events of interest occur. The particular events are defined by EventKind. The event 
     * data includes one part that is typical of events and one part that is 
     * custom for a TCP Server. 
     *
     * The list of connections is accessed from more than one thread, so additions and removals
     * are guarded by a lock.
     */

    /// <summary>
    /// This class implements the TCP connection; it gets created whenever a client (e.g., another
    /// computer) connects to the server. It runs a 
    /// thread that continually waits for the client to send data to it.
    /// </summary>
    public class TCPConnection
    {
        /// <summary>
        /// Computed once: the single byte 3 decoded as UTF-8 gives a one-character string. It is
        /// null only if that decoding throws.
        /// </summary>
        private static readonly string sMessageTerminator = MessageTerminator();
        /// <summary>
        /// Upper limit on buffered, unterminated text. With 63000 characters buffered and a
        /// 4096-byte read, the length becomes 67096, which is over 65536. The loop then stops
        /// before ProcessInput runs, and the connection closes without an error event.
        /// </summary>
        private static int sMaxBufferLength = 65536;
        private readonly TCPServer mServer;
        private readonly System.Net.Sockets.TcpClient mClient;
        /// <summary>
        /// Text received but not yet followed by a terminator. Only the connection's read thread
        /// touches it.
        /// </summary>
        private string mBuffer;

        public TCPConnection(TCPServer server, TcpClient client)
        {
            mServer = server;
            mClient = client;
            mBuffer = "";
        }

        public static string GetMessageTerminator()
        {
            return sMessageTerminator;
        }

        /// <summary>
        /// ConnectionOpened is raised before the read thread starts, so handlers see it ahead of
        /// any MessageReceived for this connection.
        /// </summary>
        public void Start()
        {
            mServer.SendEvent(new TCPServerEventArgs(mServer, this, EventKind.ConnectionOpened));
            Thread thread = new Thread(ProcessConnection);
            thread.Start();
        }

        private void ProcessConnection()
        {
            bool isError = false;
            try
            {
                NetworkStream stream = mClient.GetStream();
                Byte[] bytes = new Byte[4096];
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // NOTE thread exits on error (IOException)
                while (true)
                {
                    // Blocks until data arrives. A return of 0 means the client closed its side,
                    // which ends the loop without an error event.
                    int bytesRead = stream.Read(bytes, 0, 4096);
                    if (bytesRead == 0) break;
                    // A message can span several reads, so chunks are appended and split later.
                    // ASCII decoding turns bytes above 127 into '?' through the default
                    // replacement fallback.
                    mBuffer = mBuffer + asciiEncoding.GetString(bytes, 0, bytesRead);
                    if (mBuffer.Length > sMaxBufferLength) break;
                    ProcessInput();
                }
            }
            catch (ArgumentNullException) { isError = true; }
            catch (ArgumentOutOfRangeException) { isError = true; }
            catch (System.IO.IOException) { isError = true; }
            catch (ObjectDisposedException) { isError = true; }
            catch (InvalidOperationException) { isError = true; }
            catch (System.Text.DecoderFallbackException) { isError = true; }

            // Whatever ended the loop, the connection is then closed and removed. Only the caught
            // exception types add an ErrorOccurred event first.
            if (isError) mServer.SendEvent(new TCPServerEventArgs
                (mServer, this, EventKind.ErrorOccurred, null, ErrorKind.TCPConnectionProcessConnection));
            // all done, so close this connection
            this.Close();
            // Raises ConnectionRemoved, which follows the ConnectionWillClose raised by Close
            // above.
            mServer.Remove(this);
        }

        private void ProcessInput()
        {
            while (true)
            {
                int terminatorIndex = mBuffer.IndexOf(sMessageTerminator, StringComparison.Ordinal);
                if (terminatorIndex < 0) break;
                string message = mBuffer.Substring(0, terminatorIndex);
                mServer.SendEvent(new TCPServerEventArgs
                    (mServer, this, EventKind.MessageReceived, message, ErrorKind.NoError));
                // Drops the message plus exactly one character, which matches the one-character
                // terminator.
                mBuffer = mBuffer.Remove(0, terminatorIndex + 1);
            }
        }

        /// <summary>
        /// Runs on the caller's thread, not the read thread. An IOException also closes the
        /// connection; the other caught failures only raise ErrorOccurred with
        /// TCPConnectionSendData.
        /// </summary>
        public void SendMessage(string data)
        {
            bool isError = false;
            try
            {
                NetworkStream stream = mClient.GetStream();
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // The terminator is appended here, so callers pass bare text. Characters outside
                // ASCII go out as '?' through the encoder's default replacement.
                Byte[] outputBytes = asciiEncoding.GetBytes(data + sMessageTerminator);
                stream.Write(outputBytes, 0, outputBytes.Length);
            }
            catch (InvalidOperationException) { isError = true; }
            catch (System.Text.EncoderFallbackException) { isError = true; }
            catch (ArgumentNullException) { isError = true; }
            catch (ArgumentOutOfRangeException) { isError = true; }
            catch (System.IO.IOException) { this.Close(); isError = true; }
            if (!isError) return;
            mServer.SendEvent(new TCPServerEventArgs(mServer, this, EventKind.ErrorOccurred, null, ErrorKind.TCPConnectionSendData));
        }

        /// <summary>
        /// Each message is written with its own terminator over one stream. If a write fails
        /// partway, the earlier messages have been sent, the rest are skipped, and one error event
        /// is raised. An empty array writes nothing.
        /// </summary>
        public void SendMessages(string[] messageList)
        {
            bool isError = false;
            try
            {
                NetworkStream stream = mClient.GetStream();
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                foreach (string message in messageList)
                {
                    Byte[] outputBytes = asciiEncoding.GetBytes(message + sMessageTerminator);
                    stream.Write(outputBytes, 0, outputBytes.Length);
                }
            }
            catch (InvalidOperationException) { isError = true; }
            catch (System.Text.EncoderFallbackException) { isError = true; }
            catch (ArgumentNullException) { isError = true; }
            catch (ArgumentOutOfRangeException) { isError = true; }
            catch (System.IO.IOException) { this.Close(); isError = true; }
            if (!isError) return;
            mServer.SendEvent(new TCPServerEventArgs(mServer, this, EventKind.ErrorOccurred, null, ErrorKind.TCPConnectionSendData));
        }

        /// <summary>
        /// ConnectionWillClose is raised before the socket closes, so handlers can still reach the
        /// connection. Each call raises the event again, even on an already closed client.
        /// </summary>
        public void Close()
        {
            mServer.SendEvent(new TCPServerEventArgs(mServer, this, EventKind.ConnectionWillClose));
            mClient.Close();
        }

        private static string MessageTerminator()
        {
            byte[] etxAscii;
            string etx;
            try
            {
                etxAscii = new byte[] { 3 };  // End Of Text Char
                etx = System.Text.Encoding.UTF8.GetString(etxAscii);
            }
            catch (System.Text.DecoderFallbackException) { etx = null; }
            catch (ArgumentException) { etx = null; }
            return etx;
        }

    } // end of class TCPConnection

///////////////////////////////////////////////////////////////////////////////////////////////////

    public class TCPServerEventArgs : EventArgs
    {
        private readonly TCPServer mServer;
        private readonly TCPConnection mTCPConnection;
        private readonly EventKind mKind;
        private readonly string mMessage;
        private readonly ErrorKind mErrorKind;

        /// <summary>
        /// Short form for events that carry no message and no error.
        /// </summary>
        public TCPServerEventArgs(TCPServer server, TCPConnection connection, EventKind kind) :
            this(server, connection, kind, null, ErrorKind.NoError) { }

        /// <summary>
        /// The connection is null for server-level events such as listen and start errors. The
        /// message is set only for MessageReceived.
        /// </summary>
        public TCPServerEventArgs(TCPServer server, TCPConnection connection, EventKind kind, string message, ErrorKind error)
        {
            mServer = server;
            mTCPConnection = connection;
            mKind = kind;
            mMessage = message;
            mErrorKind = error;
        } // end of constructor

        public TCPServer GetServer()
        {
            return mServer;
        }

        public TCPConnection GetConnection()
        {
            return mTCPConnection;
        }

        public EventKind GetKind()
        {
            return mKind;
        }

        public string GetMessage()
        {
            return mMessage;
        }

        public ErrorKind GetErrorKind()
        {
            return mErrorKind;
        }

    } // end of class TCPServerEventArgs

///////////////////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// This class implements the TCP (network) server.  It runs a thread that waits for a client
    /// to connect to it.
    /// </summary>
    public class TCPServer : IDisposable
    {
        /// <summary>
        /// Multicast delegate holding all subscribed handlers. Dispose sets it to null, after which
        /// SendEvent invokes nothing.
        /// </summary>
        private EventHandler<TCPServerEventArgs> mServerEvent;
        private readonly int mPort;
        private TcpListener mTcpListener;
        private Thread mListenThread;
        /// <summary>
        /// Created by the first Start; DisconnectClients returns early while it is still null.
        /// </summary>
        private List<TCPConnection> mConnections;
        private bool mDisposed;
        private readonly object mConnectionListLock;

        /// <summary>
        /// Constructs, subscribes the handler, then starts, so the handler is attached before any
        /// event can fire.
        /// </summary>
        public static TCPServer StartNewTCPServer(int port, EventHandler<TCPServerEventArgs> handler)
        {
            var tcpServer = new TCPServer(port, handler);
            tcpServer.Start();
            return tcpServer;
        }

        public TCPServer(int port)
        {
            mPort = port;
            mDisposed = false;
            mConnectionListLock = new object();
        }

        public TCPServer(int port, EventHandler<TCPServerEventArgs> handler) : this(port)
        {
            AddEventHandler(handler);
        }

        /// <summary>
        /// The finalizer path runs the same cleanup as Dispose, since Dispose(bool) does not branch
        /// on its argument.
        /// </summary>
        ~TCPServer()
        {
            this.Dispose(false);
        }

        public void Start()
        {
            // The listener and thread are reused if present. Calling Start again while the same
            // thread object exists throws ThreadStateException, which is reported as a
            // TCPServerStart error. After Stop the thread field is null, so a new thread is made.
            if (mConnections == null) mConnections = new List<TCPConnection>();
            bool isError = false;
            try
            {
                // IPAddress.Any listens on all local interfaces. The listener is only started on
                // the listen thread, so a bind failure surfaces there as
                // TCPServerListenForClients, while a port out of range throws here.
                if (mTcpListener == null) mTcpListener = new TcpListener(IPAddress.Any, mPort);
                if (mListenThread == null) mListenThread = new Thread(ListenForClients);
                mListenThread.Start();
            }
            catch (ArgumentNullException) { isError = true; }
            catch (ArgumentOutOfRangeException) { isError = true; }
            catch (ThreadStateException) { isError = true; }
            catch (OutOfMemoryException) { isError = true; }
            catch (System.Text.DecoderFallbackException) { isError = true; }
            catch (ArgumentException) { isError = true; }
            if (!isError) return;
            SendEvent(new TCPServerEventArgs(this, null, EventKind.ErrorOccurred, null, ErrorKind.TCPServerStart));
        }

        public void Stop()
        {
            try
            {
                // Stopping the listener makes the blocking AcceptTcpClient throw a
                // SocketException. That ends the listen loop and also raises a
                // TCPServerListenForClients error event.
                if (mTcpListener != null) mTcpListener.Stop(); // stops listen thread
                // Dropping the thread reference lets the next Start create a fresh thread.
                mListenThread = null;
            }
            catch (SocketException)
            {
                AbortListenThread();
                SendEvent(new TCPServerEventArgs(this, null, EventKind.ErrorOccurred, null, ErrorKind.TCPServerStop));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by mDisposed, so repeated calls do nothing. Clients are closed first, then the
        /// listener, and handlers are removed last, so the close events still reach subscribers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (mDisposed) return;
            DisconnectClients();
            Stop();
            mServerEvent = null;
            mDisposed = true;
        }

        public int GetPort()
        {
            return mPort;
        }

        private void AbortListenThread()
        {
            try
            {
                if (mListenThread != null) mListenThread.Abort(); // stops listen thread
            }
            catch (System.Security.SecurityException) { }
            catch (ThreadStateException) { }
        }

        /// <summary>
        /// Runs on the listen thread: starts the listener, then accepts clients until an exception
        /// ends the loop.
        /// </summary>
        private void ListenForClients()
        {
            try
            {
                if (mTcpListener != null)
                {
                    mTcpListener.Start();
                    while (true) // exited when thread aborted
                    {
                        TcpClient client = mTcpListener.AcceptTcpClient();
                        TCPConnection connection = new TCPConnection(this, client);
                        // nice to keep this creation in Server, that way Server controlls all creation & removal
                        SendEvent(new TCPServerEventArgs(this, connection, EventKind.ConnectionAdded));
                        Add(connection);
                        connection.Start();
                    }
                    // ReSharper disable once FunctionNeverReturns
                }
            }
            catch (SocketException)
            {
                SendEvent(new TCPServerEventArgs(this, null, EventKind.ErrorOccurred, null, ErrorKind.TCPServerListenForClients));
            }
            catch (InvalidOperationException)
            {
                SendEvent(new TCPServerEventArgs(this, null, EventKind.ErrorOccurred, null, ErrorKind.TCPServerListenForClients));
            }
        }

        /// <summary>
        /// Closes connections from a copy taken under the lock, so no lock is held while Close
        /// raises events. Close does not take entries out of the list.
        /// </summary>
        public void DisconnectClients()
        {
            if (mConnections == null) return;
            List<TCPConnection> connections;
            lock (mConnectionListLock)
            {
                connections = new List<TCPConnection>(mConnections);
            }
            foreach (TCPConnection connection in connections)
                connection.Close();
        }

        private void Add(TCPConnection connection)
        {
            lock (mConnectionListLock)
            {
                mConnections.Add(connection);
            }
        }

        /// <summary>
        /// Each connection's read thread calls this when it ends. Removing a connection that is not
        /// in the list leaves the list unchanged, but ConnectionRemoved is still raised.
        /// </summary>
        public void Remove(TCPConnection connection)
        {
            lock (mConnectionListLock)
            {
                mConnections.Remove(connection);
            }
            SendEvent(new TCPServerEventArgs(this, connection, EventKind.ConnectionRemoved));
        }

        public void SendMessage(string message)
        {
            // Iterates a copy taken under the lock, so a connection added or removed by another
            // thread meanwhile does not disturb the enumeration.
            List<TCPConnection> connections;
            lock (mConnectionListLock)
            {
                connections = new List<TCPConnection>(mConnections);
            }
            foreach (TCPConnection connection in connections)
                connection.SendMessage(message);
        }

        public void SendEvent(TCPServerEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread cannot
            // null it between the check and the call. Handlers run on whichever thread raised the
            // event: the listen thread, a connection's read thread or the caller.
            var eh = mServerEvent;
            eh?.Invoke(this, e);
        }

        public void AddEventHandler(EventHandler<TCPServerEventArgs> handler)
        {
            try
            {
                // Combining with a null handler returns the existing delegate unchanged. The same
                // handler added twice is invoked twice.
                mServerEvent = (EventHandler<TCPServerEventArgs>)
                               Delegate.Combine(mServerEvent, handler);
            }
            catch (ArgumentException) { }
        }

        public void RemoveEventHandler(EventHandler<TCPServerEventArgs> handler)
        {
            // Removes the most recently added occurrence of the handler. Removing one that is not
            // subscribed leaves the delegate unchanged.
            if (mServerEvent != null) mServerEvent -= handler;
        }

    } // end of class TCPServer

} // end of namespace
