using GALRARIX.PlateMapModel.Properties;

namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// Type of Group
    /// </summary>
    public enum GroupTypeEnum
    {
        /// <summary>
        /// Generic groups use the Group Settings pane, others Standard or Sample Settings.
        /// </summary>
        Generic,

        Standards,

        Unknown
    }
}
