/*
 * An image file whose name suffix is the name given to Generate, with its path and file handling
 * coming from SettingsImageBase.
 */
namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal class WavelengthImage : SettingsImageBase
    {
        internal static ISettingsImage Generate(string imageName, ITempFolder tempFolder)
        {
            // The object initializer sets _imageName after the base constructor has run. This
            // works because the suffix is read only when the name or path is requested.
            return new WavelengthImage(tempFolder) {_imageName = imageName};
        }

        private WavelengthImage(ITempFolder tempFolder)
            : base(tempFolder)
        {
        }

        protected override string ImageNameSuffix
        {
            get { return _imageName; }
        }

        private string _imageName;
    }
}
