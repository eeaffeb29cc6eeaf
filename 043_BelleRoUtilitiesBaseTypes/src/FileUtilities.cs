using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// File system checks used before saving: whether a folder or a file can be written, and the
   /// next free numbered name.
   /// </summary>
   [CLSCompliant(true)]
   public static class FileUtilities {

      /// <summary>
      /// Whether a file can be created in the folder: a scratch file is written there and deleted.
      /// A failure is reported as handled and gives false.
      /// </summary>
      public static bool IsFolderWritable(this string folderPath, IExceptionReporter reporter) {
         try {
            var probe = Path.Combine(folderPath, Path.GetRandomFileName());
            using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose)) {
               }
            return true;
            }
         catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException) {
            reporter.HandleException(ex, ExceptionStatus.Handled);
            return false;
            }
         }

      /// <summary>
      /// Whether the file can be opened for writing; a file that does not exist yet is writable
      /// when its folder is.
      /// </summary>
      public static bool IsFileWritable(this string filePath, IExceptionReporter reporter) {
         if (!File.Exists(filePath)) {
            return IsFolderWritable(Path.GetDirectoryName(Path.GetFullPath(filePath)), reporter);
            }
         try {
            using (new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) {
               }
            return true;
            }
         catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
            reporter.HandleException(ex, ExceptionStatus.Handled);
            return false;
            }
         }

      /// <summary>
      /// The prefix followed by the lowest number, from 1, that no existing name (compared without
      /// case) uses.
      /// </summary>
      public static string FindUnusedFileName(IEnumerable<string> existingNames, string prefix, IExceptionReporter reporter) {
         var used = new HashSet<string>(existingNames, StringComparer.OrdinalIgnoreCase);
         for (int number = 1; ; number++) {
            var name = prefix + number.ToString(CultureInfo.InvariantCulture);
            if (!used.Contains(name)) {
               return name;
               }
            }
         }
      }
   }
