/*
 * Plain data record for one virtual path entry, linked to a parent and project by Guid, with
 * deleted, inactive and selection flags.
 */
using System;


namespace GALRARIX.LoadSaveDatabaseControl.Definitions
{
    public class VirtualPathItem
    {
        public string name { get; set; }
        public string description { get; set; } = string.Empty;
        public Guid guid { get; set; }
        public Guid parentGuid { get; set; }
        public Guid projectGuid { get; set; }
        public bool deleted { get; set; }
        public bool inactive { get; set; }
        public bool isSelected { get; set; }
    }
}
