/*
 * View-side callbacks for opening a group editor and confirming group deletion.
 */
namespace GALRARIX.PlateMap.ViewModel
{
    public interface ITemplateEditorUI
    {
        void ShowGroupEditor(GroupSettingsViewModel groupSettingsViewModel);

        bool ConfirmDeleteGroup();
    }
}
