using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Collection of image data set.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ImageDataSets : ObservableCollection<NewDatasetParams>
    {
    }
}
