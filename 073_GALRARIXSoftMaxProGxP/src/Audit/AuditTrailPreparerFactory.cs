/*
 * Chooses how an audit trail is prepared for persisting from the extension of a file name. The
 * backend's data-file extension yields a DataFilePreparer, and its protocol-file extension yields
 * a ProtocolFilePreparer. A missing or unmatched extension is logged as an error and yields a
 * NullFilePreparer. Callers share one instance, created when the class is first used.
 */
using System.IO;
using System.Resources;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    internal class AuditTrailPreparerFactory
    {
        static AuditTrailPreparerFactory mInstance = new AuditTrailPreparerFactory();

        private AuditTrailPreparerFactory()
        {
        }

        public static AuditTrailPreparerFactory Instance()
        {
            return mInstance;
        }

        public IAuditTrailPersistencePreparer Generate(string fileName, IGxPInterface gxpBackend, ResourceManager resourceManager)
        {
            string extension = Path.GetExtension(fileName);
            // A null name, or a name without an extension, gives null or empty here, so neither
            // backend extension could match.
            if (string.IsNullOrEmpty(extension))
            {
                LoggerFactory.Logger.Error(
                    string.Format(Resources.AuditTrailNotPreparedForPersistingBecauseOfMissingFileName));
                return new NullFilePreparer();
            }

            // The backend values lack the leading dot, so one is added, and case is ignored:
            // ".XLSX" matches "xlsx".
            if (extension.Equals("." + gxpBackend.GetDataFileExtension(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                return new DataFilePreparer();
            }

            if (extension.Equals("." + gxpBackend.GetProtocolFileExtension(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                return new ProtocolFilePreparer(gxpBackend.GetDataFileExtension(), resourceManager);
            }

            LoggerFactory.Logger.Error(
                string.Format(Resources.AuditTrailNotPreparedForPersistingBecauseOfUnsupportedFileExtension, fileName));
            return new NullFilePreparer();
        }
    }
}
