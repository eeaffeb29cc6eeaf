using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Use the event type to differentiate how the event needs to be processed.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class TransformCatalogCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Get the event type of the transform event.
        /// </summary>
        public TransformCatalogCollectionChangedEventType EventType { get; private set; }

        /// <summary>
        /// Get the transform IDs being added or removed.
        /// </summary>
        public String TransformId { get; private set; }

        /// <summary>
        /// Constructor for reset event
        /// </summary>
        internal TransformCatalogCollectionChangedEventArgs()
        {
            // TransformId is left null for Reset events.
            EventType = TransformCatalogCollectionChangedEventType.Reset;
        }

        /// <summary>
        /// Constructor for add and remove event
        /// </summary>
        /// <param name="eventType">The first item in the event, if it is valid.</param>
        /// <param name="transformID">The transform IDs being added or removed.</param>
        internal TransformCatalogCollectionChangedEventArgs(TransformCatalogCollectionChangedEventType eventType, string transformID)
        {
            // This keeps Reset events from ever carrying an id.
            if (eventType == TransformCatalogCollectionChangedEventType.Reset)
            {
                throw new ArgumentException("This constructor does not support Reset event type ");
            }

            // An empty string is rejected here too, even though the exception type is
            // ArgumentNullException.
            if (string.IsNullOrEmpty(transformID))
            {
                throw new ArgumentNullException("transformID");
            }

            this.EventType = eventType;
            this.TransformId = transformID;
        }
    }
}
