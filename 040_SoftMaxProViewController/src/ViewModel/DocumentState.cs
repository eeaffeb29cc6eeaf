using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.Utilities;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Represents a document status with possible audit information
    /// </summary>
    public class DocumentState
    {
        /// <summary>
        /// Creates a new document status
        /// </summary>
        /// <param name="status"></param>
        public DocumentState(DocumentStatus status) : this(status, false)
        {
        }
        /// <summary>
        /// Creates a new document status
        /// </summary>
        /// <param name="status">Status code</param>
        /// <param name="audit">Audit trail requirement</param>
        public DocumentState(DocumentStatus status, bool audit)
        {
            State = status;
            AuditRequired = audit;
        }

        /// <summary>
        /// Code of document status
        /// </summary>
        public DocumentStatus State { get; private set; }

        /// <summary>
        /// Translation of status
        /// </summary>
        public string Translation
        {
            get
            {
                return State.DisplayName();
            }
        }

        /// <summary>
        /// Indicates, if audit trail is required
        /// </summary>
        public bool AuditRequired { get; private set; }
    }
}
