using GALRARIX.GxPInterface;
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn
{
    /// <summary>
    /// Data structure representing Database's Server project
    /// </summary>
    /// 
    public class GxPProject : IGxPProject
    {

        /// <summary>
        /// GUID associated with this project
        /// </summary>
        public Guid ProjectId { get; set; }

        /// <summary>
        /// Name of the project
        /// </summary>
        public String ProjectName { get; set; }

        /// <summary>
        /// Role name in the project
        /// </summary>
        public String RoleName { get; set; }
    }
}
