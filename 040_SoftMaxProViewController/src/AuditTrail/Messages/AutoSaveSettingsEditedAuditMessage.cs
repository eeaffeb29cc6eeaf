/*
 * Audit message for an edit to automatic save settings, keyed AutoSaveSettingsEdited. Null
 * settings throw ArgumentNullException at construction.
 */
using System;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    using ViewModel;

    internal class AutoSaveSettingsEditedAuditMessage : AuditMessageBase
    {
        private readonly AutoSaveSettingsForLocation mSettings;
        private readonly bool mActive;
        
        public AutoSaveSettingsEditedAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, AutoSaveSettingsForLocation settings, bool active)
            : base(auditObjectIdentifier)
        {
            if (settings == null) throw new ArgumentNullException("AutoSaveSettings");
            mSettings = settings;
            mActive = active;
        }

        public override string GetAuditMessageKey()
        {
            return "AutoSaveSettingsEdited";
        }

        public override string[] GetAuditMessageParameters()
        {
            // Five parameters: localized Yes or No for the active state, location, file name, then
            // the date and time flags as True or False from bool.ToString.
            return new[] { mActive ? Resources.Yes : Resources.No, mSettings.FileLocation, mSettings.FileName, mSettings.IsDateToBeAppended.ToString(), mSettings.IsTimeToBeAppended.ToString() };
        }
    }
}
