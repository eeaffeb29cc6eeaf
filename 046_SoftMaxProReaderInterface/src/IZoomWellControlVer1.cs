using System.Windows.Media.Imaging;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// A zoom well control that can run a custom action instead of showing a UI, with its own
    /// name, description and button image.
    /// </summary>
    public interface IZoomWellControlVer1 : IZoomWellControl
    {
        bool IsCustomAction { get; }
        void CustomActionExecute(IZoomControlCustomActionSettings actionSettings);
        BitmapImage SmallBitmap();
        string Description { get; }
        string OperationID { get; }
        string Name { get; }
    }
}
