#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Message customized to provide data when the queue item is completed.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceQueueCallbackArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceQueueCallbackArgs"/> class.
        /// </summary>
        /// <param name="message"> The message Identifier. </param>
        /// <param name="id"> The id that pushed to the device queue and executed in worker thread. </param>
        /// <param name="data"> The data. </param>
        public DeviceQueueCallbackArgs(DeviceQueueMessage message, int id, object data)
        {
            // All values are set only here and exposed read-only, so a callback cannot change what
            // other listeners see.
            this.Message = message;
            this.ID = id;
            this.Data = data;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public DeviceQueueMessage Message { get; private set; }

        /// <summary>
        /// Gets the id of specific device queue item being executed in device worker thread.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets the data with specific format based on different types of device queue items.
        /// </summary>
        public object Data { get; private set; }
    }
}
