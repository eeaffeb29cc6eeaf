/*
 * Delegate that takes text, a title, a button kind and an icon kind and returns a DialogResult.
 */
namespace BelleRo.DeviceWrapper
{
    using BelleRo.Utilities.Core;

    public delegate DialogResult DisplayDialogCallback(string text, string title, DialogButtonType buttonType, DialogIconType icon);
}
