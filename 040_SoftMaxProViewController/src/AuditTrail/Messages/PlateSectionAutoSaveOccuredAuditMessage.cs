/*
 * Records an auto-save, either to one file or to several locations. Each constructor fixes the key
 * and stores a deferred function that builds the parameters only when they are requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PlateSectionAutoSaveOccuredAuditMessage : AuditMessageBase
    {
        private readonly string _key;
        private readonly Func<string[]> _parameterFunc;

        public PlateSectionAutoSaveOccuredAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, AutoSaveAuditMessageFileParameter fileParameter) : base(auditObjectIdentifier)
        {
            _key = "AutoSave";
            // For a single file, the parameters are the resolved file format and the file name.
            _parameterFunc = () => new[]
            {
                fileParameter.FileExtension,
                fileParameter.FileName
            };
        }

        public PlateSectionAutoSaveOccuredAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, IEnumerable<AutoSaveAuditMessageFileParameter> fileParameters) : base(auditObjectIdentifier)
        {
            if (fileParameters == null) throw new ArgumentNullException("fileParameters");

            _key = "AutoSaveMultipleLocations";
            // The sequence is enumerated twice per request, once for the count and once for the
            // join. Two files give ["2", two tab-indented "format: name" lines joined by a
            // newline].
            _parameterFunc = () => new[]
            {
                fileParameters.Count().ToString(CultureInfo.CurrentCulture),
                string.Join(Environment.NewLine, fileParameters)
            };
        }

        public override string GetAuditMessageKey()
        {
            return _key;
        }

        public override string[] GetAuditMessageParameters()
        {
            return _parameterFunc();
        }
    }
}
