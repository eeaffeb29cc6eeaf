using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn
{
    /// <summary>
    /// One permission as returned by the database, held as text; the GUID is not parsed or checked,
    /// so malformed values pass through.
    /// </summary>
    public class GxPPermissions
    {
        /// <summary>
        /// GUID for the Permission
        /// </summary>
        public String Guid { get { return this.guid; } }

        /// <summary>
        /// Name of the permission
        /// </summary>
        public String Name { get { return this.name; } }

        /// <summary>
        /// Description of the permission
        /// </summary>
        public String Description { get { return this.description; } }

        /// <summary>
        /// Display text for the permission
        /// </summary>
        public string DisplayText { get { return this.displayText; } }

        /// <summary>
        /// GUID String
        /// </summary>
        private readonly String guid;

        /// <summary>
        /// Permission name
        /// </summary>
        private readonly String name;

        /// <summary>
        /// Description String
        /// </summary>
        private readonly String description;

        /// <summary>
        /// Display text for the permission
        /// </summary>
        private readonly String displayText;

        /// <summary>
        /// Create new instance of the class.
        /// </summary>
        /// <param name="guid">GUID of permission</param>
        /// <param name="name">Name of the permission</param>
        /// <param name="description">Description of the permission</param>
        /// <param name="displayText">Display Text of the permission</param>
        public GxPPermissions(string guid, string name, string description, string displayText)
        {
            // All four values are stored as given, including null, and cannot change afterwards.
            this.guid = guid;
            this.name = name;
            this.description = description;
            this.displayText = displayText;
        }
    }
}
