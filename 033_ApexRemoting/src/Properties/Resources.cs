/*
 * Gives typed access to two error texts in the assembly's resources. Both are read through one
 * ResourceManager, created on first use, in the culture held by Culture.
 */
namespace Apex.Remoting.Properties
{
    /// <summary>
    /// Strongly typed access to the assembly's own error texts, in the form the resource designer
    /// generates.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Apex.Remoting.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// While this is null, GetString uses the current UI culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null when no resource of this name is found.
        /// </summary>
        internal static string Dialog_Error_FileIsEmpty => ResourceManager.GetString("Dialog_Error_FileIsEmpty", Culture);

        internal static string Dialog_Error_UnableCheckingPortStateOnActiveCommunication => ResourceManager.GetString("Dialog_Error_UnableCheckingPortStateOnActiveCommunication", Culture);
    }
}
