/*
 * Contract for registering top-level menus and choosing which one the application shows as
 * current.
 */
namespace SoftMaxPro.Services.ApplicationMenu
{
    public interface IApplicationMenuService
    {
        void AddRootMenu(IRootMenuItem rootMenuItem);
        void MakeCurrentMenu(IRootMenuItem rootMenuItem);
    }
}
