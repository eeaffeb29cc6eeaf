using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// A class to carry Parameters that are application-wide.  Controls like the AppToolBar
    /// can reference Parameters in this suite regardless of what other Parameter Suite might
    /// be active at that time.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ApplicationParameterSuite : ParameterSuite
    {
        /// <summary>
        /// Static registry keyed by suite ID and shared by the whole process; IDs must be unique
        /// across all suites.
        /// </summary>
        private static readonly ParameterSuiteRegistry<string> s_allParameterSuites = new ParameterSuiteRegistry<string>();

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ApplicationParameterSuite(string id)
            : base(id)
        {
            // The constructor registers itself, so creating a second suite with an existing ID
            // throws from the constructor.
            Add(this);
        }

        #region Accessors
        /// <summary>
	    /// Registers an existing ParameterSuite with the global registry
	    /// </summary>
	    public static ParameterSuite Add(ParameterSuite suite)
        {
            ParameterSuite existingSuite;
            // Duplicate IDs are rejected instead of replacing the registered suite.
            if (s_allParameterSuites.TryGetValue(suite.ID, out existingSuite))
            {
                string msg = string.Format(CultureInfo.InvariantCulture,
                                           "ParameterSuite '{0}' already exists in the global collection",
                                           suite.ID);

                throw new LogicFailureException(msg);
            }

            s_allParameterSuites.Register(suite, suite.ID);
            return suite;
        }

        /// <summary>
        /// Removes a ParameterSuite from the global registry
        /// Note: this doesn't explicitly dispose of the parameters
        /// (it's possible to remove a ParameterSuite without disposal)
        /// </summary>
        public static void Remove(ParameterSuite suite)
        {
            // Only the ID is used, so this removes whatever suite is registered under that ID,
            // even a different instance.
            s_allParameterSuites.Remove(suite.ID);
        }

        /// <summary>
        /// Create a new instance of ParameterSuite
        /// The ParameterSuite will be registered in the global registry
        /// </summary>
        public static ParameterSuite Create(string id)
        {
            ParameterSuite existingSuite;
            // Same duplicate check as Add, done before the suite is built, so a clash builds
            // nothing.
            if (s_allParameterSuites.TryGetValue(id, out existingSuite))
            {
                string msg = string.Format(CultureInfo.InvariantCulture,
                                           "ParameterSuite '{0}' already exists in the global collection",
                                           id);

                throw new LogicFailureException(msg);
            }

            var suite = new ParameterSuite(id);
            return s_allParameterSuites.Register(suite, id);
        }

        /// <summary>
        /// Destroy an existing ParameterSuite.  
        /// The ParameterSuite will be removed from the global registry
        /// and the reference cleared
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
        public static void Destroy(ref ParameterSuite suite)
        {
            s_allParameterSuites.Remove(suite.ID);
            // Clears the caller's variable as well as the registry entry.
            suite = null;
        }

        /// <summary>
        /// Get an existing ParameterSuite from the global registry
        /// It is not an exceptional condition for a ParameterSuite to not exist
        /// </summary>
        /// <param name="suiteName">ParameterSuite ID</param>
        public static ParameterSuite Get(string suiteName)
        {
            ParameterSuite foundSuite;

            if (s_allParameterSuites.TryGetValue(suiteName, out foundSuite))
            {
                return foundSuite;
            }
            return null;
        }

        /// <summary>
        /// Gets the specified parameter from the specified suite
        /// </summary>		
        /// <param name="parameterSuiteName">ParameterSuite ID</param>
        /// <param name="parameterName">Unique Parameter name</param>
        public static IParameterBase GetParameter(string parameterSuiteName, string parameterName)
        {
            ParameterSuite suite = Get(parameterSuiteName);
            IParameterBase parameter;

            // Returns null both when the suite is not registered and when it lacks the parameter;
            // callers cannot tell which.
            if (suite != null && suite.TryGetValue(parameterName, out parameter))
            {
                return parameter;
            }
            return null;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static int TotalNumber
        {
            get { return s_allParameterSuites.Count; }
        }

        public static void ClearAll()
        {
            // Empties the registry for every caller in the process.
            s_allParameterSuites.ClearRegistry();
        }
        #endregion //Accessors
    }
}
