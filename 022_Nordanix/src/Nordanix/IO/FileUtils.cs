using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using Nordanix.Controls;

namespace Nordanix.IO
{
    public class FileUtils
    {
        #region Constructors
        protected FileUtils()
        {
        }
        #endregion

        #region Public and Internal and External Methods 

        /// <summary> Determines whether the path1 and path2 identify the same file. </summary>
        /// <param name="path1">First path.</param>
        /// <param name="path2">Second path.</param>
        /// <returns>A 
        /// <see cref="bool">bool</see> whether the path1 and path2 identify the same file.</returns>
        /// <remarks>This is implemented on the Win2k or Win Xp operating systems.</remarks>
        public static bool IsSameFile(string path1, string path2) {
            string uid1 = GetFileUID(path1);
            if (uid1 == null) {
                return false;
            }
            string uid2 = GetFileUID(path2);
            if (uid2 == null) {
                return false;
            }
            return (uid1 == uid2);
        }

        /// <summary> Returns a unique identifier for the specified <B>path</B>. </summary>
        /// <param name="path">A file or folder system path</param>
        /// <returns>A unique identifier for the specified <B>path</B>. </returns>
        /// <remarks>This piece of code is implemented on the Win2k or WinXP.</remarks>
        public static string GetFileUID(string path) {
            // Access 0 with share mode 3 (read and write) and OPEN_EXISTING (3) opens the path
            // without reading it; flag 0x02000000 (backup semantics) allows folders to be opened
            // as well.
            IntPtr handle = NativeMethods.CreateFile(path, 0,
                3,
                IntPtr.Zero,
                3,
                0x02000000,
                IntPtr.Zero);

            // An invalid handle value of -1 means the path could not be opened, and the caller
            // receives null.
            if (handle.ToInt32() == -1) {
                return null;
            }
            try {
                NativeMethods.BY_HANDLE_FILE_INFORMATION fileinfo;
                if (!NativeMethods.GetFileInformationByHandle(handle, out fileinfo)) {
                    return null;
                }
                // The volume serial number and the 64-bit file index together name one file on the
                // machine, so two paths with the same UID, including links to the same file,
                // match.
                string uid = String.Format("{0:X8}{1:X8}{2:X8}",
                    fileinfo.dwVolumeSerialNumber,
                    fileinfo.nFileIndexHigh,
                    fileinfo.nFileIndexLow);
                return uid;
            } finally {
                NativeMethods.CloseHandle(handle);
            }
        }

		/// <summary> Returns a set of file system paths which are the result of applying the specified mask. </summary>
		/// <param name="mask">A file system path mask.</param>
		/// <returns>A set of file system paths</returns>
		private static ICollection GetFilesFromMask(string mask) {
			string folder;
			// A mask with no wildcard that names an existing folder is expanded to its .dll and
			// .exe files, not to the folder itself.
			if (mask.IndexOfAny(new char[] {'*', '?'}) == -1 && Directory.Exists(mask)) {
				// The mask is in fact a folder, therefore add all binaries in this folder
				ArrayList files =
					new ArrayList(Directory.GetFiles(mask, "*.dll"));
				files.AddRange(Directory.GetFiles(mask, "*.exe"));
				return files;
			}

			folder = Path.GetDirectoryName(mask);
			// A bare file name has an empty directory part, which Directory.GetFiles does not
			// accept, so the current folder is used.
			if (folder == "") {
				folder = ".";
			}
			return Directory.GetFiles(folder, Path.GetFileName(mask));
		}

		/// <summary> Returns a set of file system paths from the input paths. </summary>
		/// <param name="args">A set of file system paths.</param>
		/// <returns>A set of file system paths</returns>
		/// <date>2002-05-03</date>
		public static StringDictionary GetBinariesFromMasks(string[] args) {
			return GetBinariesFromMasks(args, 0);
		}

		/// <summary> Returns a set of file system paths from the input paths. </summary>
		/// <param name="args">A set of file system paths.</param>
		/// <returns>A set of file system paths</returns>
		/// <date>2002-05-03</date>
		public static StringDictionary GetBinariesFromMasks(
			string[] args, int startIndex) {
			StringDictionary files = new StringDictionary();
			bool hasMask = false;

			// Add all masks for files to check
			for (int i = startIndex; i < args.Length; i++) {
				// Arguments starting with / or - are taken as options, and those starting with !
				// as exclusions, so only the rest count as include masks.
				if (args[i].Length > 0 &&
					!args[i].StartsWith("/") && !args[i].StartsWith("-") &&
					!args[i].StartsWith("!")) {
					hasMask = true;
					foreach (string file in GetFilesFromMask(args[i])) {
						// The indexer is used here because masks can overlap; Add would throw on a
						// duplicate path.
						files[file] = "X";
					}
				}
			}

			// If no masks are given, take all dll and exe-files in current folder
			if (!hasMask) {
				foreach (string file in GetFilesFromMask("*.dll")) {
					files.Add(file, "X");
				}
				foreach (string file in GetFilesFromMask("*.exe")) {
					files.Add(file, "X");
				}
			}

			// Remove all files specified in the remove masks (args starting with "!")
			for (int i = startIndex; i < args.Length; i++) {
				if (args[i].Length > 0 &&
					!args[i].StartsWith("/") && args[i].StartsWith("!")) {
					string mask = args[i].Substring(1, args[i].Length - 1);
					foreach (string file in GetFilesFromMask(mask)) {
						files.Remove(file);
					}
				}
			}

			return files;
		}
        #endregion


    }
}
