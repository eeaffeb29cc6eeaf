/*
 * Decides whether the current user may delete a section by asking the loaded GxP plugin whether
 * the user holds the permission that matches the section type. The section argument is never read;
 * only its compile-time type picks the overload and so the permission.
 */
using GALRARIX.SoftMaxProGxPInterface;
using static GALRARIX.PluginManager.PluginManager;

namespace SoftMaxPro.ViewController
{
    public static class PermissionExtensions
    {
        public static bool HasPermissionToBeDeleted(NoteSection section)
        {
            // The plugin is looked up again on each call, and nothing is cached here.
            return GetLoadedPlugin<ISoftMaxProGxP>(GxPPlugin).HasUserPermission(SMPAdminPermissions.EditNotesPermission);
        }

        public static bool HasPermissionToBeDeleted(GraphSection section)
        {
            return GetLoadedPlugin<ISoftMaxProGxP>(GxPPlugin).HasUserPermission(SMPAdminPermissions.ChangeReductionPermission);
        }

        public static bool HasPermissionToBeDeleted(GroupSection section)
        {
            return GetLoadedPlugin<ISoftMaxProGxP>(GxPPlugin).HasUserPermission(SMPAdminPermissions.ModifyGroupLayoutPermission);
        }

        public static bool HasPermissionToBeDeleted(PlateOrCuvetteSetSection section)
        {
            return GetLoadedPlugin<ISoftMaxProGxP>(GxPPlugin).HasUserPermission(SMPAdminPermissions.DeletePlateDataPermission);
        }

        /// <summary>
        /// Overloads are chosen at compile time, so a variable typed as ISection reaches this check
        /// of SMPAdminPermissions.None even when it holds a NoteSection.
        /// </summary>
        public static bool HasPermissionToBeDeleted(ISection section)
        {
            return GetLoadedPlugin<ISoftMaxProGxP>(GxPPlugin).HasUserPermission(SMPAdminPermissions.None);
        }
    }
}
