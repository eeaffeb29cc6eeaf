using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// This class implements the IAuditManager interface and is responsible to handle all activities like adding 
    /// entries and read audit trails. When a plugin wants to avail of these functions, it can use 
    /// IGxPInterface.AuditManager.
    /// </summary>
    public class AuditManager : IAuditManager
    {
        #region Local variables and Constructor

        private IGxPInterface mSoftMaxProGxP;
        private bool          mToBePrinted;

        private readonly Collection<IAudit> mTempAuditTrails = new Collection<IAudit>();
        /// <summary>
        /// Starts as null, so AuditTrails returns null until FlushAuditData runs or a caller
        /// assigns the property.
        /// </summary>
        private IEnumerable<IAudit> mAuditTrails    = null;

        public AuditManager(IGxPInterface softMaxProGxP)
        {
            mSoftMaxProGxP = softMaxProGxP;
            // Automatic printing is on by default for every new instance.
            SetAuditTrailToBePrinted(true);
        }

        #endregion

        #region IAuditManager Members

        /// <summary>
        /// Returns all Audit Trail entries of an experiment. Attention: the collection is not cleared for each new 
        /// experiment. To clear the collection FlushAuditData has to be called. 
        /// </summary>        
        public IEnumerable<IAudit> AuditTrails
        {
            get { return mAuditTrails; }
            set { mAuditTrails = value; }
        }

        /// <summary>
        /// Clears the collection of AuditTrails.
        /// </summary>
        public void FlushAuditData()
        {
            // Replaces the reference instead of clearing in place, so any caller still holding the
            // old sequence keeps its entries.
            mAuditTrails = new List<IAudit>();
        }

        /// <summary>
        /// Returns or sets the Key of the selected audit trail file entry language text file. The default audit keys 
        /// for SoftMaxPro are defined in the GALRARIX.GxPInterface.SMP.AuditKeys interface.
        /// </summary>
        public string SelectedAuditKey { get; set; }
        /// <summary>
        /// Returns true if the audit trail entries are printed automatically after experiment save. This means it 
        /// overrules the preference report settings. Returns false if the audit trail entries are not printed 
        /// automatically.
        /// </summary>
        public bool IsAuditTrailToBePrinted()
        {
            return mToBePrinted;
        }

        /// <summary>
        /// Set if the audit trail entries should be printed automatically after experiment save.
        /// </summary>
        public void SetAuditTrailToBePrinted(bool toBePrinted)
        {
            mToBePrinted = toBePrinted;
        }

        /// <summary>
        /// Used for user interface changes only to be used by the AuditTrailViewer.
        /// </summary>
        public void ChangePrintLockState(bool isPrintToBeLocked)
        {
            // The lock flag is stored as the print flag itself, so locking printing switches
            // automatic printing on.
            SetAuditTrailToBePrinted(isPrintToBeLocked);
            // Raised with null event args; handlers must not dereference the EventArgs.
            OnAuditDataModified?.Invoke(this, null);
        }

        public event EventHandler OnAuditDataModified;

        #endregion
    }
}
