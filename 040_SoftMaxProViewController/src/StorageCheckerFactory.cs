/*
 * Creates storage checkers and disk space notifiers after validating their arguments.
 */
using System;
using System.IO;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController
{
    internal sealed class StorageCheckerFactory : IStorageCheckerFactory
    {
        public IStorageChecker GenerateStorageChecker(string directory)
        {
            // Whitespace-only paths are also rejected with ArgumentNullException. A path that does
            // not exist raises DirectoryNotFoundException, so the directory must exist before a
            // checker is requested.
            if (string.IsNullOrWhiteSpace(directory)) throw new ArgumentNullException("directory");
            if (!Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException(directory);
            }
            IStorageChecker storageChecker = StorageChecker.Generate(directory, DiskSpaceInformation.Generate());
            return storageChecker;
        }

        public ISpaceWarningError GenerateSpaceWarningError(IUser user)
        {
            if (user == null) throw new ArgumentNullException("user");
            ISpaceWarningError spaceWarningError = SpaceWarningError.Generate(user);
            return spaceWarningError;
        }
    }
}
