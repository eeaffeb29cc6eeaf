using System.Collections.Generic;
using SoftMaxPro.ViewController.Utilities;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Represents the possible status after a given status
    /// </summary>
    public class DocumentStatusFlow
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="actualStatus"></param>
        public DocumentStatusFlow(DocumentStatus actualStatus)
        {
            ActualStatus = actualStatus;
            // Starts empty, so a flow with no next states offers nothing.
            NextStati = new List<DocumentState>();
        }
        /// <summary>
        /// The current status
        /// </summary>
        public DocumentStatus ActualStatus { get; private set; }

        /// <summary>
        /// A List of possible status
        /// </summary>
        public List<DocumentState> NextStati { get; set; }
    }
}
