using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using GALRARIX.Import.FileBased.Interfaces;

namespace GALRARIX.Import.FileBased
{
  internal static class FileBasedUtilities
  {
    public static string BuildFilterDisplayString(this IEnumerable<IFileImportExtension> filterEntries)
    {
      // see https://msdn.microsoft.com/en-us/library/microsoft.win32.filedialog.filter(v=vs.110).aspx

      var value = new StringBuilder();

      foreach(var filterEntry in filterEntries)
      {
        value.Append(GetFilterDisplayText(filterEntry));

        value.Append('|');
      }

      // Trailing separator from the last entry is removed, so two entries give "A (*.a)| *.a|B
      // (*.b)| *.b"; no entries gives an empty string.
      return value.ToString().TrimEnd('|');
    }

    internal static string GetFilterDisplayText(this IFileImportExtension fileImportExtension)
    {
      // Each entry yields a display part and a pattern part, e.g. "Text (*.txt)| *.txt"; the
      // pattern keeps a leading space. An extension given with its dot (".txt") gives the same.
      return
        string.Format(
          CultureInfo.InvariantCulture,
          "{0} (*.{1})| *.{1}",
          fileImportExtension.GetFileDescription(),
          fileImportExtension.GetFileExtension().TrimStart('.'));
    }

    internal static IFileImportExtension GetFileImportExtension(
      this IEnumerable<IFileImportExtension> filterEntries, string filterDisplayText)
    {
      // Matches the full display text, pattern part included, with ordinal comparison; returns
      // null when nothing matches.
      return
        filterEntries.FirstOrDefault(
          filterEntry => filterEntry.GetFilterDisplayText().Equals(filterDisplayText));
    }

    internal static IFileImportExtension GetFileExtensionForFilterIndex(
      this IEnumerable<IFileImportExtension> filterEntries, int filterIndex)
    {
      // Index is zero-based into the extension order used to build the filter; out of range
      // throws.
      return filterEntries.ToArray().ElementAt(filterIndex);
    }
  }
}
