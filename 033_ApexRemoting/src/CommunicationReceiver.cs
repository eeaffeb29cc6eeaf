using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Apex.Remoting
{
    using DalsaDex.Common;

    using Timer = System.Timers.Timer;

    /// <summary>
    /// Runs a background thread that reads messages while MessagesLeft is above zero and raises
    /// MessageReceived for each one.
    /// </summary>
    internal class CommunicationReceiver : ICommunicationReceiver, IDisposable
    {
        /// <summary>
        /// Do not use this object in the code, it is just for synchronizing the two threads
        /// </summary>
        private readonly object mSyncObject = new object();
        private Thread mThread;
        private AutoResetEvent mStopRequest; // to stop the thread
        private int mMessagesLeft;
        private readonly ICommunicationPort mCommunicationPort;
        private readonly string mMessageEnd;
        private DateTime mStartTime;
        private string mChunkEnd;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationReceiver"/> class.
        /// </summary>
        /// <param name="port">The communication port to read from.</param>
        private CommunicationReceiver(ICommunicationPort port, string messageEnd)
        {
            this.mCommunicationPort = port;
            this.mMessageEnd = messageEnd;
            // The thread starts at construction and idles, checking every 50 ms, until
            // StartReceiving sets a count.
            StartReceivingThread();
        }

        /// <summary>
        /// Generate concrete instance
        /// </summary>
        /// <param name="port">Communication port to read from.</param>
        /// <returns>Concrete instance</returns>
        public static CommunicationReceiver Generate(ICommunicationPort port, string messageEnd)
        {
            return new CommunicationReceiver(port, messageEnd);
        }

        ~CommunicationReceiver()
        {
            Dispose(false);
        }
        #endregion

        private void StartReceivingThread()
        {
            this.mThread = new Thread(ReceivingProc);
            this.mStopRequest = new AutoResetEvent(false);
            this.mThread.Start();
        }


        private void StopReceivingThread()
        {
            if (mThread != null && mThread.IsAlive)
            {
                mStopRequest.Set();
                if (mThread.Join(1000) == false)
                {
                    // Aborts a thread stuck in a blocking read that outlasts the 1 s join.
                    mThread.Abort();
                }

                mThread = null;
                mStopRequest.Close();
            }
        }

        /// <summary>
        /// Start receiving messages. The method is non-blocking, do not call this function
        /// when reading is already in progress!
        /// </summary>
        /// <param name="nrOfResponses">Maximum number of responses accepted (0=infinite)</param>
        /// <param name="msTimeOut">MS time out</param>
        public void StartReceiving(int nrOfResponses, int msTimeOut)
        {
            StartReceivingWithChunks(nrOfResponses, msTimeOut, string.Empty);
        }

        /// <summary>
        /// Start receiving messages that are chunked. The method is non-blocking, do not call this
        /// function when reading is already in progress!
        /// </summary>
        /// <param name="nrOfResponses">Maximum number of responses accepted (0=infinite)</param>
        /// <param name="msTimeOut">MS time out</param>
        /// <param name="chunkEnd">String that signals the last part of a chunked message</param>
        public void StartReceivingWithChunks(int nrOfResponses, int msTimeOut, string chunkEnd)
        {
            mStartTime = DateTime.Now;
            mChunkEnd = chunkEnd;
            TimeOut = msTimeOut;
            // Setting the count last arms the thread, so the timeout and chunk end must already be
            // stored when it reads them.
            MessagesLeft = nrOfResponses;
        }

        /// <summary>
        /// Stops the receiving.
        /// </summary>
        public void StopReceiving()
        {
            // The thread stops after the current read returns; a blocking read is not interrupted.
            MessagesLeft = 0;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is receiving, i.e. MessagesLeft > 0.
        /// </summary>
        /// <value><c>true</c> if this instance is receiving; otherwise, <c>false</c>.</value>
        public bool IsReceiving { get { return MessagesLeft > 0; } }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Closes this instance and disposes all underlying objects.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        #region IDisposable Members
        /// <summary>
        /// Gets the number of messages left to receive until sending STOP over the ASTM line (in stand alone mode).
        /// </summary>
        /// <value>The messages left.</value>
        public int MessagesLeft
        {
            get { lock (this.mSyncObject) { return this.mMessagesLeft; } }
            private set { lock (this.mSyncObject)  { this.mMessagesLeft = value; } }
        }

        /// <summary>
        /// Disposes all objects in the scope of this class
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }


        protected void Dispose(bool disposing)
        {
            lock (this)
            {
                Trace.WriteLine("CommunicationReceiver::Dispose()");
                StopReceivingThread();
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the time out for start receiving.
        /// </summary>
        /// <value>The time out.</value>
        private int TimeOut { get; set; }

        /// <summary>
        /// Gets the receiving time left until a time out occurs.
        /// </summary>
        /// <value>The receiving time left.</value>
        private int ReceivingTimeLeft
        {
            get
            {
                // Counts from StartReceiving; for example a 5000 ms timeout with 1200 ms gone
                // leaves 3800. It never goes below 0.
                int timeLeft = TimeOut - (int)DateTime.Now.Subtract(mStartTime).TotalMilliseconds;
                Trace.WriteLine("CommunicationReceiver : ReceivingTimeLeft = " + timeLeft);
                return timeLeft <= 0 ? 0 : timeLeft;
            }
        }

        /// <summary>
        /// The receiving procedure which is the body for the thread.
        /// </summary>
        private void ReceivingProc()
        {
            Trace.WriteLine("CommunicationReceiver : ReceivingProc started!");
            while (mStopRequest.WaitOne(50, false) == false) // repeat with a timeout of 50ms
            {
                // An error sets the count to 0 and ends this inner loop; with count 0 "infinite"
                // never enters it.
                while (this.MessagesLeft > 0)
                {
                    try
                    {
                        if (mStopRequest.WaitOne(0, false))
                        {
                            return; // asynchronously request an exit of this thread
                        }

                        string message = ReadNextMessage();
                        OnMessageReceived(message, false);
                    }
                    catch (Exception ex)
                    {
                        OnMessageReceived(ex.Message, true);
                    }
                }
            }

            Trace.WriteLine("CommunicationReceiver : ReceivingProc exiting!");
        }

        /// <summary>
        /// Reads the next message depending on the communications state (chunk receiving or not).
        /// </summary>
        /// <returns>The next message read. </returns>
        private string ReadNextMessage()
        {
            // When only one message remains, the final part is read to the normal message end, not
            // the chunk end.
            if (IsReceivingChunks)
            {
                // Chunk receiving is active and we are expecting more than one message
                // so read the next chunk.
                return mCommunicationPort.ReadTo(mChunkEnd, ReceivingTimeLeft);
            }

            // Just read the next message.
            return mCommunicationPort.ReadTo(mMessageEnd, ReceivingTimeLeft);
        }

        /// <summary>
        /// Called when [message received].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="isError">True if error has occurred during read.</param>
        protected void OnMessageReceived(string message, bool isError)
        {
            // sychronization must be done within the lock
            Trace.WriteLine(string.Format("CommunicationReceiver : OnMessageReceived()={0}/error={1}", message, isError));
            lock (mSyncObject)
            {
                if (isError)
                {
                    // Any read error, a timeout included, ends the whole receive session.
                    MessagesLeft = 0;
                }
                else if (this.MessagesLeft > 0)
                {
                    // We still want to count down in case of chunked messages even though we
                    // have several messages received per single client message.
                    Interlocked.Decrement(ref mMessagesLeft);
                }
            }

            // The handler runs on the receiving thread outside the lock, so a handler that calls
            // StartReceiving does not deadlock.
            if (MessageReceived != null)
            {
                MessageReceived(this, new MessageReceivedEventArgs(message, isError));
            }    
        }

        /// <summary>
        /// Gets a value indicating whether this instance is receiving chunks. True if
        /// a chunk-end-string has been set and MessagesLeft > 1.
        /// </summary>
        /// <value><c>true</c> if this instance is receiving chunks; otherwise, <c>false</c>.</value>
        private bool IsReceivingChunks
        {
            get { return !string.IsNullOrEmpty(mChunkEnd) && MessagesLeft > 1; }
        }
    }
}
