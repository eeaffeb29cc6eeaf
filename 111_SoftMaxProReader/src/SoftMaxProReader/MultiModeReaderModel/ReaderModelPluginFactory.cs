/*
 * Exposes this assembly's reader-model plugin to the plugin framework: the Plugin and
 * PluginFactory attributes mark the class and method, and every call returns the same lazily
 * created ReaderModelPlugin, so discovery runs once per process.
 */
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;

namespace SoftMaxProReader.MultiModeReaderModel
{
    [Plugin(Category ="SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderModelPluginFactory
    {
        private static IReaderModelPlugin _readerModelPlugin;

        private static IReaderModelPlugin _ReaderModelPlugin
        {
            get
            {
                if (null == _readerModelPlugin)
                {
                    _readerModelPlugin = ReaderModelPlugin.GenerateReaderModelPlugin();
                }
                return _readerModelPlugin;
            }
        }

        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin GetReaderModelPlugin()
        {
            return _ReaderModelPlugin;
        }
    }
}
