/*
 * Holds a string path together with a PathType; every type other than Directory is treated as a
 * file. IsLegal and Exists check the value against platform path rules and the file system, and
 * GetLegalFileName strips characters from a candidate name. Three static scanners walk a suite's
 * direct items, plus the direct members of any nested suite, and collect the paths that fail a
 * check. The flags set by SetSkipExistenceCheck and SetWritableCheck are read only by those
 * scanners. They can be set but never cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters {
    /// <summary>
    /// Wraps an string with type information about what type of path it is
    /// </summary>
    public class PathParameter : ValueParameter<string>
    {
		/// <summary>
		/// Null is passed where other value parameters pass a limit and a set-value action, so no
		/// range is enforced on the string.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        private PathParameter(ParameterSuite container, string id, string displayName, string description, Facets facets, string defaultValue, PathType type)
            : base(container, id, displayName, description, facets, defaultValue, null, null)
        {
            PathType = type;
            // New instances start with AddDefaultExtension set to true.
            AddDefaultExtension = true;
        }

		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static PathParameter CreatePathParameter(ParameterSuite container, string id, string displayName,
                                                  string description, string defaultValue, PathType type)
        {
            // Default facets are Modifiable, Visible, Available and Overridable.
            return new PathParameter(container, id, displayName, description, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable,
                                     defaultValue, type);
        }

        public PathType PathType { get; private set; }

        /// <summary>
        /// Wildcards are handled separately because the platform's invalid-character lists may not
        /// include them.
        /// </summary>
        private static readonly char[] s_wildCards = new[] { '*', '?' };

        /// <summary>
        /// Removes unwanted characters from the provided fileName
        /// </summary>
        /// <param name="fileName">The filename to convert</param>
        /// <returns></returns>
        public static string GetLegalFileName(string fileName)
        {
            // Null or empty input yields "unnamed" rather than an empty name.
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Format(CultureInfo.InvariantCulture, "unnamed");
            }

            var legalName = fileName;
            // Each invalid character is removed, then each wildcard. For example, "re/port?.csv"
            // becomes "report.csv", because '/' is invalid on every platform and '?' is a
            // wildcard.
            var illegalCharacters = Path.GetInvalidFileNameChars();
            foreach (var c in illegalCharacters)
            {
                if (legalName.IndexOf(c) >= 0)
                {
                    legalName = legalName.Replace(c.ToString(), string.Empty);
                }
            }
            for (var i = 0; i < s_wildCards.Length; ++i)
            {
                if (legalName.IndexOf(s_wildCards[i]) >= 0)
                {
                    legalName = legalName.Replace(s_wildCards[i].ToString(), string.Empty);
                }
            }

            // If stripping leaves nothing, as with "**", the result falls back to "unnamed".
            if (string.IsNullOrEmpty(legalName))
            {
                legalName = string.Format(CultureInfo.InvariantCulture, "unnamed");
            }

            return legalName;
        }

        public string BrowsingFilter { get; set; }

        private bool _IsFile()
        {
            return PathType != PathType.Directory;
        }

        public bool IsLegal
        {
            get
            {
                string path;
                // For files only the directory part is checked against path rules; the file name
                // is checked separately below.
                if (_IsFile())
                {
                    try
                    {
                        // GetDirectoryName can throw ArgumentException on a malformed value. That
                        // case is reported as non-critical and counts as illegal.
                        path = Path.GetDirectoryName(GetValue());
                    }
                    catch (ArgumentException ae)
                    {
                        ComponentManager.ExceptionReporter.HandleException(ae, ExceptionStatus.NonCriticalError);
                        return false;
                    }
                }
                else
                {
                    path = GetValue();
                }

                // The path is null when the value is null or, for files, when the value is a root
                // such as "C:\", so both are illegal.
                if ((path == null) || (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0) || (path.IndexOfAny(s_wildCards) >= 0))
                {
                    return false;
                }

                if (_IsFile())
                {
                    // For example, a file value of "report.txt" gets an empty directory part that
                    // passes the check above, and its name passes here, so relative file paths are
                    // legal.
                    if (Path.GetFileName(GetValue()).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        return false;
                    }
                }
                else
                {
                    // Directories must be absolute: "logs" is illegal, while "C:\logs" passes.
                    if (!Path.IsPathRooted(path))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// When set, this parameter is left out of GetPathsAndFilesWhichDoNotExist.
        /// </summary>
        private bool _skipExistenceCheck;
        public void SetSkipExistenceCheck()
        {
            _skipExistenceCheck = true;
        }

        /// <summary>
        /// When set, this parameter is included in the GetPathsWhichAreNotWritable check; the
        /// default is false.
        /// </summary>
        private bool _doWritableCheck;
        public void SetWritableCheck()
        {
            _doWritableCheck = true;
        }

        public bool AddDefaultExtension { get; set; }

        public bool Exists
        {
            get 
            {
                if (_IsFile())
                {
                    // File.Exists and Directory.Exists return false rather than throwing for null
                    // or malformed paths.
                    return File.Exists(GetValue());
                }
                else
                {
                    return Directory.Exists(GetValue());
                }
            }
        }

        /// <summary>
        /// Gets the directory in which to display the dialog initially
        /// </summary>
        public string InitialDirectory
        {
            get 
            {
                // Returns null for an empty value. A directory value is returned as is, and a file
                // value yields its containing folder, e.g. "C:\data\a.txt" gives "C:\data".
                var currentValue = GetValue();

                if (string.IsNullOrEmpty(currentValue))
                {
                    return null;
                }

                if (PathType == PathType.Directory)
                {
                    return currentValue;
                }
                else
                {
                    return Path.GetDirectoryName(currentValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the dialog for selecting the path
        /// </summary>
        public string DialogTitle { get; set; }

        private bool _dialogEnabled = true;
        public bool DialogEnabled 
        { 
            get 
            {
                return _dialogEnabled;
            }
            set 
            {
                _dialogEnabled = value;
                // Unlike the other auto-properties, this setter raises a property change so
                // listeners see the new state.
                RaisePropertyChanged(@"DialogEnabled");
            }
        }

        /// <summary>
        /// Gets all illegal path parameters from a structure or an individual path
        /// </summary>
        /// <param name="suiteToValidate">The parameter structure to verify</param>
        /// <returns>A collection of all invalid paths</returns>
        public static IList<PathParameter> GetPathsWithIllegalCharacters(ParameterSuite suiteToValidate)
        {
            // Only the suite's direct items and the direct members of nested suites are visited;
            // suites nested two levels deep are not searched.
            if (suiteToValidate == null)
            {
                throw new ArgumentNullException("suiteToValidate");
            }

            var paths = new List<PathParameter>();
            foreach (var item in suiteToValidate)
            {
                var suite = item as ParameterSuite;
                if (suite != null)
                {
                    paths.AddRange(suite.Select(value => value as PathParameter).Where(path => path != null && !path.IsLegal));
                }
                var pathParam = item as PathParameter;
                if ((pathParam != null) && (!pathParam.IsLegal))
                {
                    paths.Add(pathParam);
                }
            }

            return paths;
        }

        /// <summary>
        /// Gets all nonexistent paths from a structure or an individual path
        /// </summary>
        /// <param name="suiteToValidate">The parameter structure to verify</param>
        /// <returns>A collection of all invalid paths</returns>
        public static IList<PathParameter> GetPathsAndFilesWhichDoNotExist(ParameterSuite suiteToValidate)
        {
            if (suiteToValidate == null)
            {
                throw new ArgumentNullException("suiteToValidate");
            }

            var paths = new List<PathParameter>();
            foreach (var item in suiteToValidate)
            {
                var suite = item as ParameterSuite;
                if (suite != null)
                {
                    // Parameters flagged by SetSkipExistenceCheck are excluded both here and in
                    // the direct-item check below.
                    paths.AddRange(suite.Select(value => value as PathParameter).Where(path => path != null && !path._skipExistenceCheck && !path.Exists));
                }
                var pathParam = item as PathParameter;
                if (pathParam != null && !pathParam._skipExistenceCheck && !pathParam.Exists)
                {
                    paths.Add(pathParam);
                }
            }

            return paths;
        }

        /// <summary>
        /// Gets all paths which are not writable from a structure or an individual path
        /// </summary>
        /// <param name="suiteToValidate">The parameter structure to verify</param>
        /// <returns>A collection of all invalid paths</returns>
        public static IList<PathParameter> GetPathsWhichAreNotWritable(ParameterSuite suiteToValidate)
        {
            if (suiteToValidate == null)
            {
                throw new ArgumentNullException("suiteToValidate");
            }

            var paths = new List<PathParameter>();
            foreach (var item in suiteToValidate)
            {
                var suite = item as ParameterSuite;
                if (suite != null)
                {
                    // Only parameters opted in with SetWritableCheck are tested; the writability
                    // check receives the shared exception reporter.
                    paths.AddRange(
                        suite.Select(value => value as PathParameter).Where(path => path != null && path._doWritableCheck && !path.GetValue().IsFolderWritable(ComponentManager.ExceptionReporter)));
                }
                var pathParam = item as PathParameter;
                if (pathParam != null && pathParam._doWritableCheck && !pathParam.GetValue().IsFolderWritable(ComponentManager.ExceptionReporter))
                {
                    paths.Add(pathParam);
                }
            }

            return paths;
        }
    }
}
