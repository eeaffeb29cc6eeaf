using System;
using System.Linq;
using System.Reflection;
using System.Globalization;

namespace BelleRo.Licensing
{
    /// <summary>
    /// Provides a way to distinguish date/time information coded in an assembly from file timestamp information
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class AssemblyBuildDateAttribute : Attribute
    {
        /// <summary>
        /// Storage for the date
        /// </summary>
        private readonly string _date;

        /// <summary>
        /// The date in string format
        /// </summary>
        public string Date
        {
            get { return _date; }
        }

        /// <summary>
        /// Creates an instance of the AssemblyBuildDate attribute typically intended to add
        /// build time information to the build.
        /// </summary>
        /// <remarks>
        /// This version of the constructor uses DateTime.MinValue for the date value.
        /// </remarks>
        public AssemblyBuildDateAttribute()
        {
            // The parameterless form records DateTime.MinValue as the build date.
            DateTime d = DateTime.MinValue;
            _date = d.ToString();
        }

        /// <summary>
        /// Creates an instance of the AssemblyBuildDate attribute typically intended to add
        /// build time information to the build
        /// </summary>
        /// <param name="date">
        /// The DateTime instance to be associated with the build.
        /// </param>
        public AssemblyBuildDateAttribute(String date)
        {
            // The string is stored as given; it is validated only when GetBuildDate parses it.
            _date = date;
        }

        /// <summary>
        /// Retrieves the assembly build date.
        /// </summary>
        /// <returns>
        /// The date associated with the build (even if the value is DateTime.MinValue)
        /// or DateTime.MinValue if the attribute is not present.
        /// </returns>
        public static DateTime GetBuildDate(Assembly assembly)
        {
            // AssemblyBuildDateAttribute allows only one instance per assembly, so this yields
            // that instance, or null when the attribute is absent.
            var attribute = (
                from a in assembly.GetCustomAttributes(typeof(AssemblyBuildDateAttribute), false).Cast<AssemblyBuildDateAttribute>()
                select a).FirstOrDefault();

            // An assembly without the attribute reports DateTime.MinValue, the same value the
            // parameterless constructor stores.
            if (attribute == null)
            {
                return DateTime.MinValue;
            }

            // The stored text is parsed with the invariant culture, so a string in another format
            // makes this throw a FormatException.
            return DateTime.Parse(attribute.Date, CultureInfo.InvariantCulture);
        }

    }
}
