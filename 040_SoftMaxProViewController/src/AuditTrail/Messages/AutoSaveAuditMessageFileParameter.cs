/*
 * Holds one saved file's extension and name for auto-save audit entries. The extension is turned
 * into a display string by a resource lookup each time it is read. ToString gives a tab-indented
 * "format: name" line, which string.Join uses when several of these are listed in one entry.
 */
using System;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class AutoSaveAuditMessageFileParameter
    {
        private readonly string _fileExtension;

        public AutoSaveAuditMessageFileParameter(string fileExtension, string fileName)
        {
            if (fileExtension == null) throw new ArgumentNullException("fileExtension");
            if (fileName == null) throw new ArgumentNullException("fileName");

            _fileExtension = fileExtension;
            FileName = fileName;
        }

        public string FileExtension
        {
            get { return GetFileFormatForAuditTrail(_fileExtension); }
        }

        public string FileName { get; private set; }
        
        public override string ToString()
        {
            return string.Format("\t{0}: {1}", GetFileFormatForAuditTrail(_fileExtension), FileName);
        }

        private string GetFileFormatForAuditTrail(string extention)
        {
            if (!string.IsNullOrEmpty(extention))
            {
                // Drops the first character, so ".txt" becomes the resource key "txt". An empty
                // extension skips the lookup and yields an empty string.
                string temp = extention.Remove(0, 1);
                return ResourceHelper.GetString(temp);
            }
            return string.Empty;
        }
    }
}
