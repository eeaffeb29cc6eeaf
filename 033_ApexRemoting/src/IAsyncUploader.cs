using System.IO;

namespace Apex.Remoting
{
    /// <summary>
    /// interface for uploading firmware 
    /// </summary>
    internal interface IAsyncUploader
    {
        /// <summary>
        /// Whether an upload is still running.
        /// </summary>
        bool IsUploading { get; }

        /// <summary>
        /// starts the upload
        /// </summary>
        /// <param name="uploadContent">the stream that should be uploaded to the server</param>
        void StartUpload(Stream uploadContent);

        /// <summary>
        /// Stops an upload that is in progress.
        /// </summary>
        void AbortUploading();
    }
}
