/*
 * Picks a file name that does not clash with an existing file by appending an underscore and a
 * copy number. GenerateFileName returns the path unchanged when no file exists there. Otherwise it
 * lists sibling files matching name_*ext, reads the number after each one's last underscore, and
 * uses the highest plus one.
 */
using System;
using System.IO;
using System.Linq;

namespace GALRARIX.CommonComponents
{
    public static class FileUtility
    {
        private const string c_fileSearchTemplate = "{0}_*{1}";
        private const string c_fileCopyOfTemplate = "{0}_{1}{2}";
  
        //[name copyOfstring fileNum extension]
        private static int GetCopyFileNumber(this string inp)
        {
            var input = inp.Split('_');
            // Split always returns at least one element, so the last part is taken as the
            // candidate number.
            if (input.Length == 0)
                return 0;

            try
            {
                string inputNumber = input[(input.Count() > 0 ? input.Count() - 1 : 0)];
                return Convert.ToInt32(inputNumber);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                // A suffix that is not a number counts as copy 0, so a file such as name_old.txt
                // does not raise the next number.
                return 0;
            }
        }

        public static string GenerateFileName(string filepath)
        {
            FileInfo file = new FileInfo(filepath);

            if (!file.Exists)
                return filepath;

            string extension = file.Extension;
            string fileDir = file.DirectoryName;
            var searchString = string.Format(c_fileSearchTemplate, Path.GetFileNameWithoutExtension(filepath),extension);
            var fileStrings = Directory.GetFiles(fileDir, searchString);

            var nameParts = fileStrings.ToList();
            var copyNumbers = nameParts.Select(line => (GetCopyFileNumber(Path.GetFileNameWithoutExtension(line))));
            int nextCopyNumber = 1;
            if (copyNumbers.Count() > 0)
            {
                // Example: report.txt exists along with report_1.txt and report_3.txt, so the
                // maximum is 3 and the result is report_4.txt. With only report.txt present
                // nothing matches the pattern, and the result is report_1.txt.
                nextCopyNumber = copyNumbers.Max() + 1;
            }

            var fileName = Path.Combine(fileDir, string.Format(c_fileCopyOfTemplate, Path.GetFileNameWithoutExtension(filepath), nextCopyNumber,extension));
            return fileName;
        }
    }
}
