/*
 * Holds the imported and not-imported path lists from a legacy import for the result dialog,
 * builds a labelled count for each, and copies both lists to the clipboard as plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class ImportLegacyResultViewModel
    {
        public ImportLegacyResultViewModel(List<string> imported, List<string> notImported)
        {
            ImportedFiles = imported;
            NotImportedFiles = notImported;
        }

        public string ImportedFilesLabel
        {
            get
            {
                // A null list counts as zero, and the plural word is used only above one, so 0 and
                // 1 both take the singular form; for example three files read "(3 Items)".
                return $"{Properties.Resources.ImportLegacyImportedFilesLabel} ({(ImportedFiles == null ? 0 : ImportedFiles.Count)} {(ImportedFiles != null && ImportedFiles.Count > 1 ? Properties.Resources.Items : Properties.Resources.Item)})";
            }
        }

        public string NotImportedFilesLabel
        {
            get
            {
                return $"{Properties.Resources.ImportLegacyNotImportedFilesLabel} ({(NotImportedFiles == null ? 0 : NotImportedFiles.Count)} {(NotImportedFiles != null && NotImportedFiles.Count > 1 ? Properties.Resources.Items : Properties.Resources.Item)})";
            }
        }

        public List<string> ImportedFiles { get; private set; }
        public List<string> NotImportedFiles { get; private set; }

        public void CopyAll()
        {
            // Each non-empty list contributes its label line followed by one path per line.
            var sb = new StringBuilder();
            AddLines($"{ImportedFilesLabel}", ImportedFiles, sb);
            AddLines($"{NotImportedFilesLabel}", NotImportedFiles, sb);
            try
            {
                Clipboard.SetData(DataFormats.Text, sb.ToString());
            }
            catch (Exception ex)
            {
                // A clipboard failure is shown to the user instead of propagating.
                MessageBox.Show($"{Properties.Resources.ErrorCopyingDataToClipboard}{ex.Message}");
            }
            finally
            {
                sb.Clear();
            }
        }

        private void AddLines(string header, List<string> list, StringBuilder sb)
        {
            // A null or empty list adds nothing, not even its header.
            if (list != null && list.Count > 0)
            {
                sb.AppendLine($"{header}");
                foreach (var doc in list)
                {
                    sb.AppendLine($"{doc}");
                }
            }
        }
    }
}
