/*
 * Tests the file-based import library: MEF discovery of exported data sources, and
 * FileImportOperation. The operation is built from an ordered list of file extensions, a settings
 * store and a user-interaction service. With a null parameter it opens a file dialog filtered by
 * the extensions, parses with the extension at the chosen index and saves the chosen file's folder
 * in the settings. With a parameter it takes exactly one path and always uses the first
 * extension's parser. Each test instance gets its own temp folder holding one file, deleted in
 * Dispose. The fakes tag parsed data as "extension:path" so tests can see which parser ran.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using GALRARIX.Import.FileBased;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;
using Xunit;

namespace Program.Tests
{
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// The Export attribute is what lets the TypeCatalog below offer this type as an
        /// IImportDataSource.
        /// </summary>
        [Export(typeof(IImportDataSource))]
        public class TestImportDataSource : IImportDataSource
        {
            public int? GetFeatureId() { return 7; }
            public string GetFeatureName() { return "Test feature"; }
            public string GetSourceName() { return "Test source"; }
            public IImportOperation CreateNewImportOperation() { return null; }
        }

        private class TestImportData : IImportData
        {
            public TestImportData(string source) { Source = source; }
            public string Source { get; private set; }
            public IImportMetaData GetMetaData() { return null; }
            public IImportPlateData GetImportedPlateData() { return null; }
        }

        private class TestParser : IFileParser
        {
            private readonly string _name;
            private readonly Exception _failure;

            public TestParser(string name, Exception failure = null) { _name = name; _failure = failure; }

            public IEnumerable<IImportData> ParseFile(string filePath)
            {
                // Throws the configured failure, letting tests check how the operation wraps
                // parser errors.
                if (_failure != null) throw _failure;
                // One item tagged with parser name and path, e.g. "b:/tmp/.../plate.b".
                return new[] { new TestImportData(_name + ":" + filePath) };
            }
        }

        /// <summary>
        /// Extension whose description is its upper-cased name plus " files", with no feature id;
        /// each GetParser call builds a new parser sharing the same failure.
        /// </summary>
        private class TestExtension : IFileImportExtension
        {
            private readonly string _extension;
            private readonly Exception _failure;

            public TestExtension(string extension, Exception failure = null) { _extension = extension; _failure = failure; }

            public string GetFileExtension() { return _extension; }
            public string GetFileDescription() { return _extension.ToUpperInvariant() + " files"; }
            public int? GetFeatureId() { return null; }
            public string GetFeatureName() { return _extension; }
            public IFileParser GetParser() { return new TestParser(_extension, _failure); }
        }

        private class TestConfig : IImportConfig
        {
            public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

            /// <summary>
            /// Returns the stored value when the key exists, otherwise the caller's value
            /// unchanged.
            /// </summary>
            public string GetAppSetting(string key, string oldValue) { return Settings.ContainsKey(key) ? Settings[key] : oldValue; }
            public void AddOrUpdateAppSetting(string key, string value) { Settings[key] = value; }
        }

        private class TestUserInteractivity : IImportUserInteractivity
        {
            /// <summary>
            /// A null selection stands for a cancelled dialog.
            /// </summary>
            private readonly FileSelection _selection;

            public TestUserInteractivity(FileSelection selection) { _selection = selection; }

            public string InitialDirectory { get; private set; }
            public string Filter { get; private set; }

            public FileSelection GetFileSelection(string initialDirectory, string filterString)
            {
                // Keeps the arguments so tests can check the folder and filter the operation
                // passed in.
                InitialDirectory = initialDirectory;
                Filter = filterString;
                return _selection;
            }

            public void Notify(string text) { }
        }

        /// <summary>
        /// The settings key the operation is expected to read and write for the last folder.
        /// </summary>
        private const string LastImportLocationKey = "ConfigKey_LastImportLocation";

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance gets a
        /// distinct folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ImportTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _file;

        public ImportTests()
        {
            Directory.CreateDirectory(_folder);
            // The ".b" extension matters only in the dialog test; the parameter path ignores it.
            _file = Path.Combine(_folder, "plate.b");
            File.WriteAllText(_file, "data");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static string Source(IEnumerable<IImportData> data)
        {
            // Single throws unless exactly one item was returned.
            return ((TestImportData)data.Single()).Source;
        }

        [Fact]
        public void ImportPluginsManagerCollectsTheExportedDataSources()
        {
            // the base folder, not an assembly's location, which the test runner may shadow-copy
            var catalog = new AggregateCatalog(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "GALRARIX.Import.dll"), new TypeCatalog(typeof(TestImportDataSource)));

            using (var container = new CompositionContainer(catalog))
            {
                // Exactly one source is collected, and it is the test export.
                var source = Assert.Single(container.GetExportedValue<IImportPluginsManager>().GetImportDataSources());
                Assert.Equal("Test source", source.GetSourceName());
            }
        }

        [Fact]
        public void DialogImportUsesTheParserOfTheChosenFilterAndRemembersTheFolder()
        {
            var config = new TestConfig();
            config.Settings[LastImportLocationKey] = "/last";
            // Index 1 selects the second extension "b", so the index counts from zero here.
            var user = new TestUserInteractivity(new FileSelection(1, _file));
            var operation = new FileImportOperation(new[] { new TestExtension("a"), new TestExtension("b") }, config, user);

            var data = operation.Import(null);

            Assert.Equal("b:" + _file, Source(data));
            // Each extension adds "Description (*.ext)| *.ext", joined by "|", with a space after
            // each pipe inside an entry.
            Assert.Equal("A files (*.a)| *.a|B files (*.b)| *.b", user.Filter);
            Assert.Equal("/last", user.InitialDirectory);
            // After the import the settings hold the chosen file's folder in place of the stored
            // "/last".
            Assert.Equal(_folder, config.Settings[LastImportLocationKey]);
            Assert.Equal("FileImportOperation_OperationName", operation.GetOperationName());

            // a cancelled dialog imports nothing
            Assert.Null(new FileImportOperation(new[] { new TestExtension("a") }, config, new TestUserInteractivity(null)).Import(null));
        }

        [Fact]
        public void ParameterImportUsesTheFirstParserAndRejectsBadParameters()
        {
            var config = new TestConfig();
            // No user-interaction service is needed when a path is passed in.
            var operation = new FileImportOperation(new[] { new TestExtension("a"), new TestExtension("b") }, config, null);

            // The file ends in ".b" yet is parsed by "a", the first extension, so the extension is
            // not matched.
            Assert.Equal("a:" + _file, Source(operation.Import(new[] { _file })));

            // Two paths, a whitespace-only path and an empty extension list are each refused with
            // ImportException.
            Assert.Throws<ImportException>(() => operation.Import(new[] { _file, _file }));
            Assert.Throws<ImportException>(() => operation.Import(new[] { "  " }));
            Assert.Throws<ImportException>(() => new FileImportOperation(new IFileImportExtension[0], config, null).Import(new[] { _file }));

            var missing = Path.Combine(_folder, "missing.a");
            // A missing file is refused, and the exception carries the path it looked for.
            Assert.Equal(missing, Assert.Throws<ImportException>(() => operation.Import(new[] { missing })).ImportSourceInformation);
        }

        [Fact]
        public void ParserFailuresComeBackAsImportExceptionsNamingTheFile()
        {
            // One parser throws ImportException and the other a different exception, to compare
            // the two wrapping paths.
            var rejected = new FileImportOperation(new[] { new TestExtension("a", new ImportException("bad plate")) }, new TestConfig(), null);
            var broken = new FileImportOperation(new[] { new TestExtension("a", new InvalidOperationException()) }, new TestConfig(), null);

            var rewrapped = Assert.Throws<ImportException>(() => rejected.Import(new[] { _file }));
            // An ImportException from the parser keeps its message and gains the file path.
            Assert.Equal("bad plate", rewrapped.Message);
            Assert.Equal(_file, rewrapped.ImportSourceInformation);

            var wrapped = Assert.Throws<ImportException>(() => broken.Import(new[] { _file }));
            // Any other exception is wrapped as the inner exception of a new ImportException,
            // which also names the file.
            Assert.IsType<InvalidOperationException>(wrapped.InnerException);
            Assert.Equal(_file, wrapped.ImportSourceInformation);
        }
    }
}
