/*
 * Tests PluginManagerFactory's plug-in loading against a folder that PluginFolderFixture builds
 * once for the class. The fixture compiles a plug-in assembly and a plain assembly, and writes a
 * text file named .dll. The factory caches plug-ins statically, so each test instance clears the
 * cache in its constructor. Sharing the "PluginManagerFactory" xUnit collection keeps these tests
 * from running in parallel with others in that collection.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.PluginsFrameworkManager;
using Microsoft.CSharp;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Compiles, once, a plug-in assembly into a temp folder: a [Plugin] class built through its
    /// constructor, a [Plugin] class with a static [PluginFactory] method, and a [Plugin] class
    /// with no usable factory. Beside it lie a plain assembly without plug-ins and a file that is
    /// no assembly.
    /// </summary>
    public sealed class PluginFolderFixture : IDisposable
    {
        /// <summary>
        /// Widget is made through its constructor and WidgetFactory through a static method. Broken
        /// has only a parameterised constructor and no [PluginFactory], which the loader reports as
        /// an InvalidPluginDefinitionException.
        /// </summary>
        private const string PluginSource = @"
using System;
using GALRARIX.CommonComponents.PluginFramework;

namespace PluginsFrameworkManagerTests
{
    [Plugin(Category = ""Demo.Widgets"")]
    public class Widget : ICloneable
    {
        [PluginFactory(Metadata = ""widget"")]
        public Widget() { }

        public object Clone() { return new Widget(); }
    }

    [Plugin(Category = ""Demo.Factories"")]
    public static class WidgetFactory
    {
        [PluginFactory(Metadata = ""made"")]
        public static ICloneable Make() { return new Widget(); }
    }

    [Plugin(Category = ""Demo.Broken"")]
    public class Broken : ICloneable
    {
        public Broken(int value) { }

        public object Clone() { return this; }
    }
}";

        public PluginFolderFixture()
        {
            // A GUID in the folder name keeps separate fixtures from sharing files.
            Folder = Path.Combine(Path.GetTempPath(), "PluginsFrameworkManagerTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);

            // The plug-in source needs the assembly that defines PluginAttribute, referenced from
            // the location it was loaded from.
            Compile(PluginSource, Path.Combine(Folder, "PfmDemo.Plugins.dll"), typeof(PluginAttribute).Assembly.Location);
            Compile("namespace PluginsFrameworkManagerTests { public class Plain { } }", Path.Combine(Folder, "PfmDemo.Plain.dll"));
            // The name matches "PfmDemo.*", so the loader must meet a file that is not an assembly
            // and fail on it.
            File.WriteAllText(Path.Combine(Folder, "PfmDemo.Junk.dll"), "not an assembly");
        }

        public string Folder { get; private set; }

        /// <summary>
        /// Every compile references System.dll in addition to the given assemblies. Any compiler
        /// error fails the test, and the message lists all the errors.
        /// </summary>
        internal static void Compile(string source, string outputPath, params string[] references)
        {
            using (var provider = new CSharpCodeProvider())
            {
                var parameters = new CompilerParameters(new[] { "System.dll" }.Concat(references).ToArray(), outputPath);
                var results = provider.CompileAssemblyFromSource(parameters, source);
                Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()));
            }
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (UnauthorizedAccessException)
            {
                // the loaded plug-in assembly may stay locked until the process ends
            }
        }
    }

    [Collection("PluginManagerFactory")]
    public class PluginsFrameworkManagerTests : IClassFixture<PluginFolderFixture>
    {
        private readonly string _folder;

        public PluginsFrameworkManagerTests(PluginFolderFixture fixture)
        {
            _folder = fixture.Folder;
            // xUnit creates one instance per test, so this clears the static cache before every
            // test.
            PluginManagerFactory.ClearCache();
        }

        [Fact]
        public void PluginsOfACategoryAreFoundAndTheirFactoriesCreateThem()
        {
            var manager = PluginManagerFactory.OfType<ICloneable>();

            // A category filter returns only Widget, although the assembly holds three [Plugin]
            // classes.
            var widgets = manager.LoadPlugins("Demo.Widgets", _folder, "PfmDemo.Plugins").ToList();

            var widget = Assert.Single(widgets);
            Assert.Equal("Demo.Widgets", widget.Category);
            Assert.Equal("widget", widget.Metadata);
            Assert.Equal("PluginsFrameworkManagerTests.Widget", widget.CreatePluginInstance().GetType().FullName);

            // a static [PluginFactory] method is found by a load without category and then by its metadata and category
            manager.LoadPlugins(new PluginLoadArgs(_folder, "PfmDemo.Plugins", false, null, null));
            // GetPlugins filters on both metadata and category, so "made" under "Demo.Widgets"
            // finds nothing.
            var made = Assert.Single(manager.GetPlugins("made", "Demo.Factories"));
            Assert.Equal("PluginsFrameworkManagerTests.Widget", made.CreatePluginInstance().GetType().FullName);
            Assert.Empty(manager.GetPlugins("made", "Demo.Widgets"));

            // Clearing the cache also empties a manager obtained earlier, so the cache is shared
            // by managers and not held per manager.
            PluginManagerFactory.ClearCache();
            Assert.Empty(manager.GetPlugins());
        }

        /// <summary>
        /// A wildcard or an exact file name with .dll both find the two valid factories, and Broken
        /// is not counted. An assembly with no plug-ins, or a pattern with no match, gives none.
        /// </summary>
        [Theory]
        [InlineData("PfmDemo.Plug*", 2)]
        [InlineData("PfmDemo.Plugins.dll", 2)]
        [InlineData("PfmDemo.Plain", 0)]
        [InlineData("Nothing*", 0)]
        public void OnlyAssembliesMatchingThePatternAndHoldingPluginsAreSearched(string pattern, int expectedFactories)
        {
            var factories = PluginManagerFactory.OfType<ICloneable>().LoadPlugins(_folder, pattern);

            Assert.Equal(expectedFactories, factories.Count());
        }

        [Fact]
        public void FaultyPluginsAndFilesAreReportedAndSkipped()
        {
            var manager = PluginManagerFactory.OfType<ICloneable>();
            var errors = new List<Exception>();
            // Errors in loading are raised through InternalErrorEvent instead of being thrown.
            manager.InternalErrorEvent += (sender, args) => errors.Add(args.GetException());

            var factories = manager.LoadPlugins(_folder, "PfmDemo.*");

            // "PfmDemo.*" covers all three files. The two valid factories still load, and two
            // errors are reported, one of them for Broken.
            Assert.Equal(new[] { "made", "widget" }, factories.Select(f => f.Metadata).OrderBy(m => m));
            Assert.Single(errors.OfType<InvalidPluginDefinitionException>());
            Assert.Equal(2, errors.Count);

            // A missing or null folder throws instead of being reported through the event.
            Assert.Throws<DirectoryNotFoundException>(() => manager.LoadPlugins(Path.Combine(_folder, "missing"), "PfmDemo.*"));
            Assert.Throws<ArgumentNullException>(() => manager.LoadPlugins(null, "PfmDemo.*"));
        }
    }
}
