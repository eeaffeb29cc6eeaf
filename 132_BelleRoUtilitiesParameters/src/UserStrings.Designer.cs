namespace BelleRo.Utilities.Parameters
{
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Runtime.CompilerServices;
    using System.Security;

    /// <summary>
    /// Strongly-typed class for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class UserStrings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserStrings()
        {
        }

        /// <summary>
        /// Retrieves the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("BelleRo.Utilities.Parameters.UserStrings", typeof(UserStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to The suite version does not match the currently expected value.
        /// </summary>
        internal static string SuiteVersionErrorMessage
        {
            get
            {
                return ResourceManager.GetString("SuiteVersionErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Hours.
        /// </summary>
        internal static string TimeUnitHours
        {
            get
            {
                return ResourceManager.GetString("TimeUnitHours", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Milliseconds.
        /// </summary>
        internal static string TimeUnitMilliseconds
        {
            get
            {
                return ResourceManager.GetString("TimeUnitMilliseconds", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Minutes.
        /// </summary>
        internal static string TimeUnitMinutes
        {
            get
            {
                return ResourceManager.GetString("TimeUnitMinutes", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Seconds.
        /// </summary>
        internal static string TimeUnitSeconds
        {
            get
            {
                return ResourceManager.GetString("TimeUnitSeconds", resourceCulture);
            }
        }
    }
}
