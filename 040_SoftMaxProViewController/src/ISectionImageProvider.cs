/*
 * Renders a section to a WPF bitmap, with an optional target DPI.
 */
using System.Windows.Media.Imaging;

namespace SoftMaxPro.ViewController
{
    public interface ISectionImageProvider
    {
        RenderTargetBitmap GetSectionImage(BaseSection section, int? targetDpi = null);
    }
}
