using System;
using System.IO;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The application-level plug-in selector (178) over a temp program folder whose
    /// Plugins\GxPDefault holds the "no compliance" GxP plug-in (164) and its back end (100),
    /// the files copied from beside the tests. The selector appends "\Plugins" to the folder it
    /// is given, so the tests lay out exactly that path.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class PluginManagerTests : IDisposable
    {
        private readonly string mAppFolder = Path.Combine(Path.GetTempPath(), "PluginManagerTests_" + Guid.NewGuid().ToString("N"));

        private string PluginsFolder
        {
            get { return mAppFolder + "\\Plugins"; }
        }

        public void Dispose()
        {
            if (Directory.Exists(PluginsFolder))
            {
                Directory.Delete(PluginsFolder, true);
            }

            if (Directory.Exists(mAppFolder))
            {
                Directory.Delete(mAppFolder, true);
            }
        }

        [Fact]
        public void LoadsTheNoGxPPluginFromThePluginsFolderAndReturnsItAsSelected()
        {
            var gxpDefault = Path.Combine(PluginsFolder, "GxPDefault");
            Directory.CreateDirectory(gxpDefault);
            foreach (var file in new[] { "GALRARIX.SoftMaxProNoGxP.dll", "GALRARIX.GxPDefault.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(gxpDefault, file));
            }

            Assert.True(PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, mAppFolder));

            var plugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            Assert.Equal(PluginNames.GxPDefault, plugin.GetType().ToString());
            Assert.True(plugin.StartupLogOn());
            Assert.Equal("PluginName", plugin.PluginName);

            // A later load for the same name keeps the first selection, whatever folder it names.
            Assert.True(PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, mAppFolder + "Missing"));
            Assert.Same(plugin, PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin));
        }

        [Fact]
        public void NothingIsSelectedWhenTheFolderOrThePluginIsMissing()
        {
            Assert.False(PluginManager.LoadPlugin<ISoftMaxProGxP>("PluginManagerTests.NoFolder", mAppFolder));
            Assert.Null(PluginManager.GetLoadedPlugin<ISoftMaxProGxP>("PluginManagerTests.NoFolder"));

            Directory.CreateDirectory(PluginsFolder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GALRARIX.GxPDefault.dll"), Path.Combine(PluginsFolder, "GALRARIX.GxPDefault.dll"));

            Assert.False(PluginManager.LoadPlugin<ISoftMaxProGxP>("PluginManagerTests.NoPlugin", mAppFolder));
            Assert.Null(PluginManager.GetLoadedPlugin<ISoftMaxProGxP>("PluginManagerTests.NoPlugin"));
        }
    }
}
