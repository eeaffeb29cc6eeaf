/*
 * Decides where error files live and how they are named: the folder defaults to the directory of
 * the entry assembly, and each file is the component or assembly name plus .errxml. It also
 * converts an enum error to its integer code.
 */
using System;
using System.Reflection;
using System.IO;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    public static class ErrorRegistrations
    {
        #region Program Files Loaction - ProgramDataApplicationFolder
        private static String _ProgramDataApplicationFolder = "";
        /// <summary>
        ///  Folder of the entry assembly, or of the calling assembly when there is no entry assembly.
        /// </summary>
        public static string ProgramDataApplicationFolder
        {
            get
            {
                // The folder is computed once and cached; assigning null or empty makes the next
                // read recompute it. GetCallingAssembly here reports the assembly that called this
                // getter.
                if (String.IsNullOrEmpty(_ProgramDataApplicationFolder))
                {
                    Assembly asm = Assembly.GetEntryAssembly();
                    if (asm is null)
                    {
                        asm = Assembly.GetCallingAssembly();
                    }
                    _ProgramDataApplicationFolder = System.IO.Path.GetDirectoryName(asm.Location);
                }
                return _ProgramDataApplicationFolder;
            }
            set
            {
                _ProgramDataApplicationFolder = value;
            }
        }
        #endregion

        #region Basic function to convert enum ti ErrorCode int
        public static int ConvertToErrorCode(this Enum error)
        {
            // Convert.ToInt32 throws OverflowException for enum values outside the Int32 range.
            return Convert.ToInt32(error);
        }
        #endregion

        /// <summary>
        /// Returns the simple name of the assembly that called this method.
        /// </summary>
        public static string GenerateCallingAssemblyID()
        {
            var asm = System.Reflection.Assembly.GetCallingAssembly();
            var name = asm.GetName();
            return name.Name;
        }

        #region Error File
        private static String _ErrorFilePath;

        private static String s_errorFilesFolder;
        public static String ErrorFileFolder
        {
            get
            {
                if(String.IsNullOrEmpty(s_errorFilesFolder))
                {
                    // The default is assigned through the setter, so the folder is created on
                    // first use.
                    ErrorFileFolder = ProgramDataApplicationFolder;
                }
                return s_errorFilesFolder;
            }
            set
            {
                s_errorFilesFolder = value;
                // Null is stored without any directory check; other values create the folder when
                // it is missing.
                if (value != null)
                {
                    if (!Directory.Exists(s_errorFilesFolder))
                    {
                        Directory.CreateDirectory(ErrorFileFolder);
                    }
                }
               
            }
        }

        public static string GenerateErrorDescriptionFileName(string componentName)
        {
            // E.g. component Core gives <folder>\Core.errxml; the last result is also kept in
            // _ErrorFilePath.
            _ErrorFilePath = Path.Combine(ErrorFileFolder, componentName + ".errxml");

            return _ErrorFilePath;
        }
        #endregion
    }
}
