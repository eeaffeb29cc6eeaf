/*
 * Loads the reader-class factories that the ParadigmPluginsLoader assembly exports under the
 * "ReaderClassFactory" category, from the folder that assembly was loaded from. It then checks
 * that the SpectraMax Paradigm factory accepts a null cartridge and builds no read. The plug-in
 * manager's cache is cleared before and after the load.
 */
using System.IO;
using System.Linq;
using GALRARIX.PluginsFrameworkManager;
using ParadigmPluginsLoader;
using SoftMaxPro.MultiModeReadersInterfaces;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Placed in the same xUnit collection as the other tests of the static plug-in manager
    /// factory, so those tests do not run in parallel with it.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class ParadigmPluginsLoaderTests
    {
        [Fact]
        public void TheClassesFactoryIsFoundUnderItsCategoryAndAcceptsEveryCartridge()
        {
            PluginManagerFactory.ClearCache();
            var folder = Path.GetDirectoryName(typeof(ReaderModelPluginFactory).Assembly.Location);

            var factories = PluginManagerFactory.OfType<IReaderClassesFactory>()
                .LoadPlugins("ReaderClassFactory", folder, "ParadigmPluginsLoader").ToList();

            var classes = Assert.Single(factories, f => f.Metadata == "SpectraMax Paradigm");
            var instance = classes.CreatePluginInstance();
            Assert.True(instance.IsCartridgeSupported(null));
            Assert.Null(instance.GenerateRead(null));
            PluginManagerFactory.ClearCache();
        }
    }
}
