/*
 * Read-only permission flags and the current user's name, offered by the template editor view
 * model's Permissions property.
 */
namespace GALRARIX.PlateMap.ViewModel
{
    public interface IPlateUserPermissions
    {
        bool CanModifyGroupLayout { get; }
        bool CanChangeGroupTableAndTemplate { get; }
        bool CanModifyGroupProperties { get; }
        bool HasGxPMenu { get; }
        string CurrentUser { get; }
    }
}
