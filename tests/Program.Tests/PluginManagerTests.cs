using System;
using System.IO;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The application-level plug-in selector (178) over the program's own output folder, whose
    /// Plugins\GxPDefault holds the "no compliance" GxP plug-in (164) and its back end (100), and
    /// over temp folders for the failure cases. The selector appends "\Plugins" to the folder it
    /// is given.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class PluginManagerTests : IDisposable
    {
        private readonly string mAppFolder = Path.Combine(Path.GetTempPath(), "PluginManagerTests_" + Guid.NewGuid().ToString("N"));

        private string PluginsFolder
        {
            get { return mAppFolder + "\\Plugins"; }
        }

        /// <summary>
        /// The program's output folder, 063_SoftMaxProApp\bin\&lt;configuration&gt;, found from the
        /// tests' own tests\Program.Tests\bin\&lt;configuration&gt;.
        /// </summary>
        internal static string ProgramFolder
        {
            get
            {
                var testOutput = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                return Path.Combine(testOutput.Parent.Parent.Parent.Parent.FullName, "063_SoftMaxProApp", "bin", testOutput.Name);
            }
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
        public void LoadsTheNoGxPPluginFromTheProgramsPluginsFolderAndReturnsItAsSelected()
        {
            // The program's build (063) lays out Plugins\GxPDefault beside SoftMaxProApp.exe. Its
            // plug-ins are loaded in a domain of their own, as Mono binds an assembly's references
            // once for the whole process and a later domain would not find them again.
            var selected = ProgramDomain.Run<string>(AppDomain.CurrentDomain.BaseDirectory, null, null, programFolder =>
            {
                var loaded = PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, programFolder);
                var plugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);

                // A later load for the same name keeps the first selection, whatever folder it names.
                var reloaded = PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, programFolder + "Missing");
                var kept = ReferenceEquals(plugin, PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin));
                return string.Join("|", loaded, plugin.GetType(), plugin.StartupLogOn(), plugin.PluginName, reloaded, kept);
            }, ProgramFolder);

            Assert.Equal(string.Join("|", true, PluginNames.GxPDefault, true, "PluginName", true, true), selected);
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
