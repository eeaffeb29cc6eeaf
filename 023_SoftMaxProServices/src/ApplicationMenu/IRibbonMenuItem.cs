/*
 * Ribbon menu items that add size limits and a large icon, plus a toggle variant exposing checked
 * state.
 */
using System.Drawing;

namespace SoftMaxPro.Services.ApplicationMenu
{
    /// <summary>
    /// The values are ImageOnly 0, ImageAndTextNormal 1, ImageAndTextLarge 2, Standard 3 and
    /// ImageAndTextNoMenus 4.
    /// </summary>
    public enum RibbonToolSizing { ImageOnly, ImageAndTextNormal, ImageAndTextLarge, Standard = ImageAndTextLarge + 1, ImageAndTextNoMenus }
    public interface IRibbonMenuItem : IMenuItem
    {
        RibbonToolSizing MaximumSize { get; }
        RibbonToolSizing MinimumSize { get; }
        Bitmap LargeIcon { get; }
    }

    public interface IRibbonToggleMenuItem : IRibbonMenuItem
    {
        bool IsChecked { get; }
    }
}
