/*
 * Three audit messages built on AuditMessageBase: an edit to automatic export settings, an
 * automatic export error, and a discard of document changes. The settings message turns a
 * view-model snapshot into a fixed-length array of display strings. The error message carries the
 * file name and the error text, and the discard message carries one empty parameter.
 */
using System;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;
using SoftMaxPro.ViewController.Properties;
using System.Collections.Generic;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    using ViewModel;

    internal class AutoExportSettingsEditedAuditMessage : AuditMessageBase
    {
        private readonly AutoSaveSettingsForLocation mSettings;
        /// <summary>
        /// Selects the localized Active or Inactive text for the first parameter.
        /// </summary>
        private readonly bool mActive;
        /// <summary>
        /// Selects added or deleted, not localized, for slot 12; it is ignored when the settings
        /// are null.
        /// </summary>
        private readonly bool mAdded;
       
        /// <summary>
        /// Settings may be null; GetAuditMessageParameters then fills the detail slots with blanks.
        /// </summary>
        public AutoExportSettingsEditedAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, ViewModel.AutoSaveSettingsForLocation settings, bool active, bool added)
            : base(auditObjectIdentifier)
        {
            mSettings = settings;
            mActive = active;
            mAdded = added;
        }

        public override string GetAuditMessageKey()
        {
            return "AutoExportSettingsEdited";
        }

        public override string[] GetAuditMessageParameters()
        {
            // Both branches return 13 entries in the same slot order, so the key's template always
            // receives the same count. The slots are: active state, location, file name, file
            // format, export data format, five Yes/No flags (new file, date, time, overwrite,
            // append), plate count, added or deleted, and a trailing empty string. Without
            // settings only the active state carries data; slots 2 to 11 are empty and the last
            // two are single spaces.
            if (mSettings == null)
                return
                    new string[]
                        {
                            mActive? Resources.Active:Resources.Inactive,
                            "", "","","",
                            "", "",
                            "", "", 
                            "", "", 
                            " ",
                            " "
                        };
            else
                return
                    new string[]
                        {
                            mActive? Resources.Active:Resources.Inactive,
                            mSettings.FileLocation, 
                            mSettings.FileName,
                            mSettings.FileFormat, 
                            mSettings.ExportDataFormat,
                            mSettings.IsCreateNewFileSelected ? Resources.Yes : Resources.No,
                            mSettings.IsDateToBeAppended ? Resources.Yes : Resources.No, 
                            mSettings.IsTimeToBeAppended ? Resources.Yes : Resources.No,
                            mSettings.IsOverwriteFileSelected ? Resources.Yes : Resources.No, 
                            mSettings.IsAppendToFileSelected ? Resources.Yes : Resources.No,
                            mSettings.NoOfPlates.ToString(),
                            mAdded ? "added" : "deleted",
                            ""
                            
                        };
        
        }
    }

    internal class AutoExportErrorAuditMessage : AuditMessageBase
    {
        private readonly string mFileName;
        private readonly string mErrorMessage;

        public AutoExportErrorAuditMessage(IAuditObjectIdentifier identifier, string fileName, string errorMessage) : base(identifier)
        {
            // A null or empty file name throws ArgumentNullException; the error text may be null.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            mFileName = fileName;
            mErrorMessage = errorMessage;
        }

        public override string GetAuditMessageKey()
        {
            return "AutoExportError";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { mFileName, mErrorMessage };
        }
    }

    internal class DocumentDiscardChangesAuditMessage : AuditMessageBase
    {
        private readonly List<IAuditObjectIdentifier> _documentKeys;

        public DocumentDiscardChangesAuditMessage(IAuditObjectIdentifier document) : base(document)
        {
            // Rejects a null identifier, but only after the base constructor has already received
            // it.
            if (document == null) throw new ArgumentNullException("identifier");
            _documentKeys = new List<IAuditObjectIdentifier> { document };
        }

        public override string GetAuditMessageKey()
        {
            return "DocumentDiscardChanges";
        }

        public override string[] GetAuditMessageParameters()
        {
            // A single empty-string parameter.
            return new[] { "" };
        }
    }
}
