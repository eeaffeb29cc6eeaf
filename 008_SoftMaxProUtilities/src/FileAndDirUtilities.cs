using System.IO;
using System.Threading;

namespace SoftMaxPro.Utilities
{
    public static class FileAndDirUtilities
    {
        /// <summary>
        /// Recursively Delete the provided directory path, with built in retry logic.
        /// </summary>
        /// <param name="dir">Directory Path to attempt to delete</param>
        public static void RecursivelyDeleteDirectoryWithRetry(string dir)
        {
            int count = 0;
            // The loop stops as soon as the directory no longer exists, including when another
            // process removes it between attempts.
            while (Directory.Exists(dir))
            {
                try
                {
                    Directory.Delete(dir, true);
                    break;
                }
                catch (System.Exception)
                {
                    // Just to try a few more times in case 
                    // something is still holding onto files.
                    if (++count < 10)
                    {
                        // Back-off grows linearly, 300 ms, 600 ms and so on up to 2700 ms, about
                        // 13.5 seconds over nine waits before the tenth failure is rethrown.
                        Thread.Sleep(count * 300);
                    }
                    else
                    {
                        // A bare throw keeps the original stack trace of the last failure.
                        throw;
                    }
                }
            }
        }
    }
}
