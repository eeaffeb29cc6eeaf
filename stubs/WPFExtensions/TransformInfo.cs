// Stands in for the zoom transform description of the outside WPFExtensions library
// (WPFExtensions.ValueConverters.TransformInfo), which is not served here. The stand-in zoom
// control applies no transform, so it carries no values.
namespace WPFExtensions.ValueConverters
{
    public class TransformInfo
    {
    }
}
