/*
 * Builds .errxml error-description files by reflecting over assemblies. Exported enums marked with
 * RegisteredErrorCode are read, and each member becomes an ErrorDef holding a component ID, an
 * integer code and display text; ErrorList then writes the defs to disk. The entry points take the
 * assemblies loaded in the current AppDomain, every .exe and .dll under a folder, or a single
 * assembly. Each can write one file per component ID or one file named after the assembly. File
 * names come from ErrorRegistrations.GenerateErrorDescriptionFileName, and a target file that
 * already exists is left untouched. The AppDomain, folder and single-assembly entry points swallow
 * failures while loading or scanning an assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using System.IO;
using System.Threading.Tasks;


namespace GALRARIX.CommonComponents.ErrorHandling
{
    public static class AssemblyErrorHelper
    {
        #region Register Error File
        /// <summary>
        /// Plain holder of one registered error: component ID, integer code and display text, all
        /// fixed at construction.
        /// </summary>
        internal class ErrorDef
        {
            public ErrorDef(string componentid, int code, string text)
            {
                Code = code;
                Text = text;
                ComponentID = componentid;
            }

            public int Code { get; private set; }
            public string Text { get; private set; }
            public string ComponentID { get; private set; }
        }

        /// <summary>
        /// Merges any entries already stored in xmlFileName with errorDefs and rewrites the file.
        /// Existing entries stay first, and AddUniqueError drops a def whose code and component ID
        /// (compared case-insensitively) are already present.
        /// </summary>
        static void RegisterErrorList(string xmlFileName, IEnumerable<ErrorDef> errorDefs)
        {
            ErrorList list = new ErrorList();
            if (File.Exists(xmlFileName))
            {
                list.LoadUniqueErrorsFromFile(xmlFileName);
            }
            foreach (var e in errorDefs)
            {
                list.AddUniqueError(new ComponentErrorRegistration(e.ComponentID, e.Code, e.Text));
            }

            list.Save(xmlFileName);
        }

        /// <summary>
        /// Register errors only by ComponentID type. 
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="componentID"></param>
        static void RegisterErrorFile(this Assembly assembly, string componentID)
        {
            // Writes the file for one component ID only when that file does not exist yet.
            // LoadErrorCodes collects members of every exported enum tagged with exactly this ID,
            // so two enums sharing an ID land in one file. An assembly with no exported types
            // returns null and writes nothing, while an empty collection still writes a file with
            // an empty Errors root.
            String xmlFileName = ErrorRegistrations.GenerateErrorDescriptionFileName(componentID);
            if (File.Exists(xmlFileName)) return;
            var errors = LoadErrorCodes(assembly, componentID);
            if (errors is null) return;

            RegisterErrorList(xmlFileName, errors);
        }

        /// <summary>
        /// Register errors either in one file per assembly or in one file per component
        /// </summary>
        /// <param name="assembly"></param>
        public static void RegisterAssemblyErrors(this Assembly assembly, bool oneFilePerAssembly)
        {
            // Only chooses the naming strategy; both paths skip files that already exist, and
            // exceptions from GetExportedTypes or file access reach the caller.
            if(oneFilePerAssembly)
            {
                assembly.RegisterAssemblyErrorFile();
            }
            else
            {
                assembly.RegisterAssemblyErrorFiles();
            }
        }

        /// <summary>
        /// Register all error components from a assembly.
        /// Registration strategy: One enum(types) per file.
        /// </summary>
        /// <param name="assembly"></param>
        static void RegisterAssemblyErrorFiles(this Assembly assembly)
        {
            //Find all the component names from enum attribute can return null
            var componentIDLst = assembly.ErrorComponentID();
            // ErrorComponentID gives null only for an assembly with no exported types. The IDs are
            // already deduplicated case-insensitively, so each distinct ID yields at most one
            // file.
            if (componentIDLst is null) return;
            foreach (var componentID in componentIDLst)
            {
                assembly.RegisterErrorFile(componentID);
            }
        }

        /// <summary>
        /// Register all error components from a assembly.
        /// Registration strategy: One file per assembly, named after the assembly.
        /// </summary>
        /// <param name="assembly"></param>
        static void RegisterAssemblyErrorFile(this Assembly assembly)
        {
            // The file name is the assembly's simple name, e.g. an assembly named Foo.Core writes
            // Foo.Core.errxml in ErrorRegistrations.ErrorFileFolder.
            String assemblyName = assembly.GetName().Name;
            String xmlFileName = ErrorRegistrations.GenerateErrorDescriptionFileName(assemblyName);
            if (File.Exists(xmlFileName)) return;
            var errors = assembly.LoadErrorCodes();
            // Unlike the per-component path, an empty result writes no file. Each def keeps the
            // component ID of its own enum, so one file can hold several components.
            if (errors is null || errors.Count() == 0) return;

            RegisterErrorList(xmlFileName, errors);
        }
        #endregion

        #region Register Component Files
        /// <summary>
        /// Reads the component ID from the RegisteredErrorCode that EnumTools.GetAttributeByType
        /// returns for this value; gives an empty string when that lookup yields no
        /// RegisteredErrorCode.
        /// </summary>
        public static string GetComponentName(this System.Enum value)
        {
            var attType = EnumTools.GetAttributeByType(value, typeof(RegisteredErrorCode));

            RegisteredErrorCode att = attType as RegisteredErrorCode;
            if (att is null) return "";

            return att.ComponentID;
        }

        /// <summary>
        /// Non-enum types and enums without members give an empty string; otherwise the lookup goes
        /// through the enum's first member value.
        /// </summary>
        public static string GetComponentName(this System.Type value)
        {
            if (!value.IsEnum) return "";
            var enumArray = value.GetEnumValues();
            if (enumArray is null || enumArray.Length == 0) return "";
            Enum val = enumArray.GetValue(0) as Enum;
            if (val != null)
            {
                return GetComponentName(val);
            }
            return "";
        }

        /// <summary>
        /// Scans every assembly loaded in the current AppDomain in parallel. Exceptions, such as
        /// GetExportedTypes throwing NotSupportedException on a dynamic assembly, are swallowed per
        /// assembly so one failure does not stop the rest.
        /// </summary>
        public static void RegisterDomainComponents(bool oneFilePerAssembly)
        {
            //scan currently loaded assemblies
            Parallel.ForEach(AppDomain.CurrentDomain.GetAssemblies(),
                             currentAssembly =>
                             {
                                 try
                                 {
                                     if (currentAssembly != null)
                                     {
                                         currentAssembly.RegisterAssemblyErrors(oneFilePerAssembly);
                                     }
                                 }
                                 catch (Exception) { }
                             });
        }

        /// <summary>
        /// Executables are scanned before libraries, and each pattern search covers subfolders.
        /// </summary>
        public static void RegisterComponentsInFolder(string path, bool oneFilePerAssembly)
        {
            RegisterByPattaren(path, oneFilePerAssembly, "*.exe");
            RegisterByPattaren(path, oneFilePerAssembly, "*.dll");
        }

        /// <summary>
        /// Searches path and all its subfolders, loads every match with Assembly.LoadFile and
        /// registers the matches in parallel; files that are not .NET assemblies or fail to load
        /// are ignored. A missing folder makes GetFiles throw DirectoryNotFoundException to the
        /// caller.
        /// </summary>
        public static void RegisterByPattaren(string path, bool oneFilePerAssembly, string pattern)
        {
            DirectoryInfo pathInfo = new DirectoryInfo(path);
            var fileList = pathInfo.GetFiles(pattern, SearchOption.AllDirectories);

            Parallel.ForEach(fileList, file =>
            {
                try
                {
                    Assembly asm = Assembly.LoadFile(file.FullName);
                    if (asm != null)
                    {
                        asm.RegisterAssemblyErrors(oneFilePerAssembly);

                    }
                }
                catch (Exception) { }
            });
        }

        #endregion
  

        /// <summary>
        /// Registers only the given assembly; a null assembly is ignored and any failure is
        /// swallowed.
        /// </summary>
        public static void RegisterComponentsInFolder(Assembly currentAssembly , bool oneFilePerAssembly)
        {
            if (currentAssembly is null) return;

            try
            {
                currentAssembly.RegisterAssemblyErrors(oneFilePerAssembly);
            }
            catch (Exception) { }
        }


        #region "Extract Error Components & Descriptions information for enum types with ErrorComponentAttribute"
        /// <summary>
        /// Returns null when the assembly exports no types. Returns an empty string when the
        /// assembly is null, the type is not exported or it carries no RegisteredErrorCode;
        /// otherwise returns that attribute's ComponentID.
        /// </summary>
        public static String ErrorComponentIDByType(this Assembly assembly, Type type)
        {
            if (assembly != null)
            {
                //Find all public type , so that you can get ComponentError(s)
                Type[] types = assembly.GetExportedTypes();

                if (types.Length == 0)
                {
                    return null;
                }
                var t = types.FirstOrDefault(item => item == type);
                if (t is null) return "";
                object[] attributes = t.GetCustomAttributes(typeof(RegisteredErrorCode), true);
                foreach (Object att in attributes)
                {
                    RegisteredErrorCode compAtt = att as RegisteredErrorCode;
                    if (compAtt != null)
                    {
                        return compAtt.ComponentID ;
                    }
                }                
            }
            return "";
        }

        /// <summary>
        /// Returns the ComponentID of the first exported type carrying RegisteredErrorCode, in
        /// GetExportedTypes order. Gives null when nothing is exported, and an empty string for a
        /// null assembly or when no type is marked.
        /// </summary>
        public static String DefaultErrorComponentID(this Assembly assembly)
        {
            List<String> componentIDList = new List<String>();
            if (assembly != null)
            {
                //Find all public type , so that you can get ComponentError(s)
                Type[] types = assembly.GetExportedTypes();

                if (types.Length == 0)
                {
                    return null;
                }

                foreach (Type t in types)
                {
                    object[] attributes = t.GetCustomAttributes(typeof(RegisteredErrorCode), true);
                    foreach (Object att in attributes)
                    {
                        RegisteredErrorCode compAtt = att as RegisteredErrorCode;
                        if (compAtt != null)
                        {
                            if (!componentIDList.Exists(item => string.Compare(item, compAtt.ComponentID, true) == 0))
                            {
                                return compAtt.ComponentID;
                            }
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Collects the distinct component IDs of all exported types marked with
        /// RegisteredErrorCode. IDs differing only in case count once and the first spelling is
        /// kept, e.g. Core then CORE gives just Core. Gives null when nothing is exported, and an
        /// empty list for a null assembly or when no type is marked.
        /// </summary>
        public static IEnumerable<String> ErrorComponentID(this Assembly assembly)
        {
            List<String> componentIDList = new List<String>();
            if (assembly != null)
            {
                //Find all public type , so that you can get ComponentError(s)
                Type[] types = assembly.GetExportedTypes();

                if (types.Length == 0)
                {
                    return null;
                }

                foreach (Type t in types)
                {
                    object[] attributes = t.GetCustomAttributes(typeof(RegisteredErrorCode), true);
                    foreach (Object att in attributes)
                    {
                        RegisteredErrorCode compAtt = att as RegisteredErrorCode;
                        if (compAtt != null)
                        {
                            if (!componentIDList.Exists(item => string.Compare(item, compAtt.ComponentID, true) == 0))
                            {
                                componentIDList.Add(compAtt.ComponentID) ;
                            }
                        }
                    }
                }
            }

            return componentIDList;
        }

        #endregion

        #region  "Extract Errors Component/Descriptions from one enum type "

        /// <summary>
        /// Gathers ErrorDefs for one component ID across all exported types. Gives null for a null
        /// assembly or one with no exported types, otherwise a collection that may be empty.
        /// </summary>
        static IEnumerable<ErrorDef> LoadErrorCodes(this Assembly assembly, string componentID)
        {
            if (assembly != null)
            {
                //Find all public type , so that you can get ComponentError(s)
                Type[] types = assembly.GetExportedTypes();

                if (types.Length == 0)
                {
                    return null;
                }
                Collection<ErrorDef> errors = new Collection<ErrorDef>();
                foreach (Type t in types)
                {
                    ExtactErrorDescriptionByType(t, componentID, errors);
                }

                return errors;
            }

            return null;
        }

        private static void ExtactErrorDescriptionByType(Type t, string componentID, Collection<ErrorDef> errorDefs)
        {
            var attributes = t.GetCustomAttributes(typeof(RegisteredErrorCode), true);
            foreach (Object att in attributes)
            {
                RegisteredErrorCode compAtt = att as RegisteredErrorCode;
                // The ID match uses plain String.Compare, so it is case-sensitive; empty or null
                // IDs never match.
                if (compAtt != null &&
                    !String.IsNullOrEmpty(compAtt.ComponentID) &&
                    (String.Compare(compAtt.ComponentID, componentID) == 0))
                {
                    GetEnumErrors(t, componentID, errorDefs);
                }
            }
        }

        /// <summary>
        /// Adds one ErrorDef per enum member, carrying the member's integer value and display text
        /// and tagged with the given component ID.
        /// </summary>
        private static void GetEnumErrors(Type t, string componentID, Collection<ErrorDef> errorDefs)
        {
            var enumValues = Enum.GetValues(t);
            // Unboxing to int requires an int-based enum; other underlying types throw
            // InvalidCastException. Aliased members produce repeated defs for one value, and
            // AddUniqueError later keeps only the first.
            foreach (int value in enumValues)
            {
                var name = Enum.GetName(t, value);

                var fi = t.GetField(name);


                DisplayStringAttribute[] attributes =
                    (DisplayStringAttribute[])fi.GetCustomAttributes(typeof(DisplayStringAttribute), true);

                // The text comes from the first DisplayStringAttribute's ToString(); a member
                // without one falls back to its name.
                String text = attributes.Length > 0 ? attributes[0].ToString() : name;

                errorDefs.Add(new ErrorDef(componentID, value, text));
            }

        }
        
        /// <summary>
        /// Scane all the RegisteredErrorCode enum types from an assembly
        /// </summary>
        /// <returns></returns>
        internal static IEnumerable<ErrorDef> LoadErrorCodes(this Assembly assembly)
        {
            // Collects every marked exported enum, each under its own non-empty ComponentID. Gives
            // null for a null assembly or one exporting no types, otherwise a collection that may
            // be empty.
            if (assembly != null)
            {
                //Find all public type , so that you can get ComponentError(s)
                Type[] types = assembly.GetExportedTypes();

                if (types.Length == 0)
                {
                    return null;
                }
                Collection<ErrorDef> errors = new Collection<ErrorDef>();
                foreach (Type t in types)
                {
                    object[] attributes = t.GetCustomAttributes(typeof(RegisteredErrorCode), true);
                    foreach (Object att in attributes)
                    {
                        RegisteredErrorCode compAtt = att as RegisteredErrorCode;
                        if (compAtt != null && !String.IsNullOrEmpty(compAtt.ComponentID))
                        {
                            GetEnumErrors(t, compAtt.ComponentID, errors);
                        }
                    }
                }

                return errors;
            }

            return null;
        }

        internal static IEnumerable<ErrorDef> LoadErrorCodes(string assemblyPath)
        {
            // Null or empty paths give null. Assembly.LoadFile needs an absolute path and throws
            // for a relative one, a missing file or a non-.NET image.
            if (String.IsNullOrEmpty(assemblyPath))
            {
                return null;
            }

            Assembly assembly = Assembly.LoadFile(assemblyPath);

            if (assembly != null)
            {
                return assembly.LoadErrorCodes();
            }
            return null;
        }
      
        #endregion
    }
}
