/*
 * Writes audit messages to the GxP audit trail through ISoftMaxProGxP, one entry per target key.
 * Audit calls TryToWriteAudit, which gets the keys from GetAuditKeys and calls AddAuditTrail once
 * for each. Broadcast messages take their keys from the constructor's callback; all other messages
 * supply their own. When a write fails, Audit throws in automation mode. Otherwise it asks the
 * user either to exit or to log on again, and then retries until the write succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.Logger;
using System.Windows;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController.AuditTrail
{
    internal class GxPAudit : IAudit
    {
        private readonly ISoftMaxProGxP _gxp;
        private readonly Func<IEnumerable<IAuditObjectIdentifier>> _getAllIdentifiersCallBack;
        private DocumentController _documentController;

        /// <summary>
        /// Read once in the constructor and never reassigned after the re-logon in Audit, so every
        /// log-off passes this same id.
        /// </summary>
        private string mSessionId;

        public GxPAudit(ISoftMaxProGxP gxp, Func<IEnumerable<IAuditObjectIdentifier>> getAllIdentifiersCallBack, DocumentController documentController)
        {
            if (gxp == null) throw new ArgumentNullException("gxp");
            if (getAllIdentifiersCallBack == null) throw new ArgumentNullException("getAllIdentifiersCallBack");
            _gxp = gxp;
            _getAllIdentifiersCallBack = getAllIdentifiersCallBack;
            _documentController = documentController;
            mSessionId = _gxp.GetSessionId();
        }

        /// <summary>
        /// Stops at the first key the service rejects and returns false. Entries already written
        /// for earlier keys stay, so a retry from Audit writes them again. For example, three keys
        /// where the second fails give two AddAuditTrail calls and a result of false.
        /// </summary>
        private bool TryToWriteAudit(IAuditMessage message)
        {
            if (message == null) throw new ArgumentNullException("message");
            var keys = GetAuditKeys(message);

            foreach (var key in keys)
            {
                bool success = _gxp.AddAuditTrail(message.GetAuditMessageKey(), message.GetAuditMessageParameters(), key);
                if (!success)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does not return until the write succeeds. Exceptions from GetAuditKeys, such as missing
        /// ids, pass straight out with no retry and no dialog.
        /// </summary>
        public void Audit(IAuditMessage message)
        {
            while (true)
            {
                if (TryToWriteAudit(message))
                {
                    return;
                }
                else
                {
                    if (_documentController.ReadController.IsInAutomationMode)
                    {
                        throw new Exception("UserNotLoggedIn");
                    }
                    else
                    {
                        var result = MessageBox.Show(Resources.AddAuditTrailFailMessage, Resources.AddAuditTrailFailCaption, MessageBoxButton.YesNo, MessageBoxImage.Hand);
                        // Choosing No writes a trace line and ends the process with the current
                        // exit code, so the entry is never written.
                        if (MessageBoxResult.No == result)
                        {
                            SmpLogger.Trace(TraceEventId.Application, @"[SoftMaxPro] Application exiting" + Environment.NewLine + Environment.NewLine, "");
                            Environment.Exit(Environment.ExitCode);
                        }

                        _gxp.LogOff(mSessionId, true);
                        _gxp.StartupLogOn();

                        // update open save user in case a different account was used to log in
                        SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.AutoSelect.User = DocumentController.GetOpenSaveUser(null);
                    }
                }
            }
        }

        /// <summary>
        /// For a broadcast message there is one key per identifier from the callback, or the single
        /// Guid.Empty key when there are none, so a broadcast always writes at least once. For any
        /// other message the ids must be non-null and non-empty, or InvalidOperationException is
        /// thrown.
        /// </summary>
        private Collection<string> GetAuditKeys(IAuditMessage message)
        {
            Collection<string> keys;
            if (message.IsBroadcastMessage())
            {
                var identifiers = _getAllIdentifiersCallBack.Invoke();
                keys = new Collection<string>(identifiers.Select(id => id.GetAuditId()).ToList());

                if (keys.Count == 0)
                {
                    keys.Add(Guid.Empty.ToString());
                }
            }
            else
            {
                IEnumerable<IAuditObjectIdentifier> auditIds = message.GetAuditIds();
                if (auditIds == null) throw new InvalidOperationException("Audit message returned null audit ids.");

                keys = new Collection<string>(auditIds.Select(id => id.GetAuditId()).ToList());
                if (!keys.Any()) throw new InvalidOperationException("Audit message returned with no audit ids.  It needs to have one or more id to report the audit against.");
            }

            return keys;
        }
    }
}
