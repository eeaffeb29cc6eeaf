using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    /// <summary>
    /// Class, where some audit related information with the DateTime of any change is being kept.
    /// </summary>
    public class SoftMaxProAudit : ISoftMaxProAudit
    {
        /// <summary>
        /// Timestamp kept as a string, copied as given from the source audit.
        /// </summary>
        public string DateTime { get; set; }
        public string UserName { get; set; }
        public string UserId { get; set; }
        public string Note { get; set; }
        public string UserNameLabel { get; set; }

        /// <summary>
        /// Copies the fields of the given audit; a null audit throws NullReferenceException.
        /// </summary>
        public SoftMaxProAudit(IAudit audit)
        {
            this.DateTime = audit.DateTime;
            this.UserId = audit.UserId;
            this.UserName = audit.UserName;
            this.Note = audit.Note;
            this.UserNameLabel = audit.UserNameLabel;
        }

        /// <summary>
        /// Leaves every field null so it can be filled through the setters.
        /// </summary>
        public SoftMaxProAudit()
        { }

    }
}
