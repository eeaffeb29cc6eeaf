/*
 * Runs a subclass's UpdateProc on a dedicated thread over the stored stream. AbortUploading
 * signals the shared stop event, waits up to one second, and then aborts the thread if it is still
 * alive.
 */
using System.IO;
using System.Threading;

namespace Apex.Remoting
{
    /// <summary>Interface for the asynchronous upload of the firmware or program</summary>
    internal abstract class UploaderBase : IAsyncUploader
    {
        protected Stream _contentToUpload;
        /// <summary>If not null to upload is runing asynchronously</summary>
        private Thread _upldThr;

        protected abstract void UpdateProc();

        #region IAsyncUploader

        public bool IsUploading
        {
            get { return _upldThr != null && _upldThr.IsAlive; }
        }

        public void StartUpload(Stream uploadContent)
        {
            // The stop event is reset before each start, so a signal left over from an earlier
            // abort does not stop the new upload.
            _stop.Reset();
            _contentToUpload = uploadContent;
            _upldThr = new Thread(UpdateProc);
            _upldThr.Start();
        }

        public void AbortUploading()
        {
            System.Diagnostics.Trace.WriteLine("AbortUploading()");
            if (IsUploading)
            {
                _stop.Set();
                _upldThr.Join(1000);
                if (_upldThr.IsAlive)
                {
                    _upldThr.Abort();
                }
                _upldThr = null;
            }
        }

        #endregion

        /// <summary>
        /// An AutoResetEvent returns to unsignalled after one wait succeeds, so each stop request
        /// is seen by a single wait.
        /// </summary>
        protected AutoResetEvent _stop = new AutoResetEvent(false);
    }
}
