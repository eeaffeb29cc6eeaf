/*
 * Builds the rules for changing a document's status from a signed XML file in the program data
 * folder, filtered by a user's permissions. GetStatusRules is the entry point. It stores the
 * permissions, then ReadStatusConfig makes sure a verified file exists, reads it into the typed
 * data set and turns each status row into a flow. Each flow lists only the next statuses that
 * HasPermission allows. A file that fails to read is deleted, so the next read writes and signs
 * the built-in defaults again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.DataSets;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.Utilities
{
    using Trace = System.Diagnostics.Trace;

    public class DocumentStatusReader
    {
        /// <summary>
        /// One fixed path per instance, used for writing, verifying, reading and deleting.
        /// </summary>
        private readonly string mFile = $"{SettingsPersistence.GetProgramDataFolder()}\\Smp4StatusConfiguration.xml";

        private SMPAdminPermissions mUserPermissions;
        /// <summary>
        /// The parsed flows, kept and returned by later GetStatusRules calls while they hold at
        /// least one flow.
        /// </summary>
        private DocumentStatusFlows mStatusRoles;

        private void WriteConfigFile()
        {
            // An existing file is kept only if its signature verifies; a missing or altered file
            // is replaced by the defaults.
            if (File.Exists(mFile) &&
                XMLDocumentUtilities.VerifyDocument(mFile) == XMLDocumentUtilities.VerificationResult.Verified)
                return;

            // A file is signed only after it was written; if the write fails, it stays unsigned.
            if (WriteSchema())
                XMLDocumentUtilities.SignDocument(mFile);
        }

        /// <summary>
        /// Writes the default rules and returns false if writing fails. Each status row owns its
        /// allowed next statuses, and each next status owns the permission needed to set it.
        /// </summary>
        private bool WriteSchema()
        {
            var ds = new DocumentStatusDataSet();

            var tRow1 = ds.StatusTable.AddStatusTableRow((long) DocumentStatus.INWORK, "INWORK");
            var srow1 = ds.StatusToSet.AddStatusToSetRow(tRow1, (long) DocumentStatus.TOBEREVIEWED, "TOBEREVIEWED", false);
            ds.Permissions.AddPermissionsRow(srow1, (long) SMPAdminPermissions.DocSetToBeReviewed, "DocSetToBeReviewed");
            var srow2 = ds.StatusToSet.AddStatusToSetRow(tRow1, (long) DocumentStatus.CANCELED, "CANCELED", false);
            ds.Permissions.AddPermissionsRow(srow2, (long) SMPAdminPermissions.DocSetCanceled, "DocSetCanceled");

            var tRow2 = ds.StatusTable.AddStatusTableRow((long) DocumentStatus.TOBEREVIEWED, "TOBEREVIEWED");
            var srow21 = ds.StatusToSet.AddStatusToSetRow(tRow2, (long) DocumentStatus.REVIEWED, "REVIEWED", false);
            ds.Permissions.AddPermissionsRow(srow21, (long) SMPAdminPermissions.DocSetReviewed, "DocSetReviewed");
            // The true flag marks moves that need a comment, here sending a document waiting for
            // review back to INWORK; it uses the same permission as REVIEWED.
            var srow22 = ds.StatusToSet.AddStatusToSetRow(tRow2, (long) DocumentStatus.INWORK, "INWORK", true);
            ds.Permissions.AddPermissionsRow(srow22, (long) SMPAdminPermissions.DocSetReviewed, "DocSetReviewed");
            var srow23 = ds.StatusToSet.AddStatusToSetRow(tRow2, (long) DocumentStatus.CANCELED, "CANCELED", false);
            ds.Permissions.AddPermissionsRow(srow23, (long) SMPAdminPermissions.DocSetCanceled, "DocSetCanceled");

            var tRow3 = ds.StatusTable.AddStatusTableRow((long)DocumentStatus.INPROGRESS, "INPROGRESS");
            var srow31 = ds.StatusToSet.AddStatusToSetRow(tRow3, (long)DocumentStatus.TOBEAPPROVED, "TOBEAPPROVED", false);
            ds.Permissions.AddPermissionsRow(srow31, (long)SMPAdminPermissions.DocSetToBeApproved, "DocSetToBeApproved");
            var srow32 = ds.StatusToSet.AddStatusToSetRow(tRow3, (long)DocumentStatus.CANCELED, "CANCELED", false);
            ds.Permissions.AddPermissionsRow(srow32, (long)SMPAdminPermissions.DocSetCanceled, "DocSetCanceled");

            var tRow4 = ds.StatusTable.AddStatusTableRow((long)DocumentStatus.TOBEAPPROVED, "TOBEAPPROVED");
            var srow41 = ds.StatusToSet.AddStatusToSetRow(tRow4, (long)DocumentStatus.APPROVED, "APPROVED", false);
            ds.Permissions.AddPermissionsRow(srow41, (long)SMPAdminPermissions.DocSetApproved, "DocSetApproved");
            var srow42 = ds.StatusToSet.AddStatusToSetRow(tRow4, (long)DocumentStatus.INPROGRESS, "INPROGRESS", true);
            ds.Permissions.AddPermissionsRow(srow42, (long)SMPAdminPermissions.DocSetApproved, "DocSetApproved");
            var srow43 = ds.StatusToSet.AddStatusToSetRow(tRow4, (long)DocumentStatus.CANCELED, "CANCELED", false);
            ds.Permissions.AddPermissionsRow(srow43, (long)SMPAdminPermissions.DocSetCanceled, "DocSetCanceled");

            // RELEASED may only move to OUTDATED; it has no CANCELED transition.
            var tRow6 = ds.StatusTable.AddStatusTableRow((long)DocumentStatus.RELEASED, "RELEASED");
            var srow61 = ds.StatusToSet.AddStatusToSetRow(tRow6, (long)DocumentStatus.OUTDATED, "OUTDATED", false);
            ds.Permissions.AddPermissionsRow(srow61, (long)SMPAdminPermissions.DocSetOutdated, "DocSetOutdated");

            var tRow5 = ds.StatusTable.AddStatusTableRow((long)DocumentStatus.REVIEWED, "REVIEWED");
            var srow51 = ds.StatusToSet.AddStatusToSetRow(tRow5, (long)DocumentStatus.CANCELED, "CANCELED", false);
            ds.Permissions.AddPermissionsRow(srow51, (long)SMPAdminPermissions.DocSetCanceled, "DocSetCanceled");

            var tRow7 = ds.StatusTable.AddStatusTableRow((long)DocumentStatus.APPROVED, "APPROVED");
            var srow71 = ds.StatusToSet.AddStatusToSetRow(tRow7, (long)DocumentStatus.CANCELED, "CANCELED", false);
            ds.Permissions.AddPermissionsRow(srow71, (long)SMPAdminPermissions.DocSetCanceled, "DocSetCanceled");

            try
            {
                // Rows are accepted before writing so they are saved as unchanged data.
                ds.AcceptChanges();
                ds.WriteXml(mFile);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Error loading StatusConfig: {ex.Message}");
                return false;
            }
            finally
            {
                ds?.Dispose();
            }
        }

        /// <summary>
        /// Any read or parse error leaves empty flows (when none existed) and deletes the file, so
        /// the next call regenerates it.
        /// </summary>
        private void ReadStatusConfig()
        {
            WriteConfigFile();
            var ds = new DocumentStatusDataSet();
            try
            {
                ds.ReadXml(mFile);
                ParseStatusRules(ds);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Error loading StatusConfig: {ex.Message}");
                // Keeps GetStatusRules from returning null when the file could not be read.
                if (mStatusRoles == null)
                    mStatusRoles = new DocumentStatusFlows();
                DeleteConfigFile();
            }
            finally
            {
                ds?.Dispose();
            }
        }

        private void DeleteConfigFile()
        {
            //try to delete the file, we assume there is something wrong with it
            try
            {
                if (File.Exists(mFile))
                {
                    File.Delete(mFile);
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine($"Error deleting StatusConfig: {ex.Message}");
            }
        }

        /// <summary>
        /// Every status row becomes a flow, even one with no permitted next status; callers test
        /// NextStati.Count to tell these apart.
        /// </summary>
        private void ParseStatusRules(DocumentStatusDataSet ds)
        {
            mStatusRoles = new DocumentStatusFlows();
            foreach (DocumentStatusDataSet.StatusTableRow statRow in ds.StatusTable.Rows)
            {
                var flow = new DocumentStatusFlow((DocumentStatus)statRow.ActualStates);
                foreach (DocumentStatusDataSet.StatusToSetRow statSetRow in statRow.GetStatusToSetRows())
                {
                    if (HasPermission(statSetRow))
                        flow.NextStati.Add(new DocumentState((DocumentStatus)statSetRow.NewStatus,
                            statSetRow.CommentRequired));
                }
                mStatusRoles.Flows.Add(flow);
            }
        }

        /// <summary>
        /// A next status is allowed if any of its permission rows names a permission found in the
        /// user's value.
        /// </summary>
        private bool HasPermission(DocumentStatusDataSet.StatusToSetRow srow)
        {
            foreach (DocumentStatusDataSet.PermissionsRow permRow in srow.GetPermissionsRows())
            {
                // The names are compared as text. For example, "DocSetReviewed, DocSetCanceled"
                // splits into two names, which are trimmed and each checked against the row's
                // permission name.
                foreach (var item in mUserPermissions.ToString().Split(','))
                    if (item.Trim(' ') == ((SMPAdminPermissions) permRow.Permission).ToString()) return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the permissions before a read, because HasPermission uses them while parsing.
        /// </summary>
        public DocumentStatusFlows GetStatusRules(SMPAdminPermissions userPermissions)
        {
            mUserPermissions = userPermissions;
            // An empty result from a failed read triggers a new read on the next call.
            if (mStatusRoles == null || mStatusRoles.Flows.Count < 1)
                ReadStatusConfig();
            return mStatusRoles;
        }
    }
}
