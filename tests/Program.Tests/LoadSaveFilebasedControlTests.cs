/*
 * Tests the auto-recovery service, which writes a tilde-prefixed copy of an unsaved document,
 * finds leftover copies in a folder and names a reopened copy. Each test gets its own temporary
 * folder, created in the constructor and deleted with its contents in Dispose. Helpers create
 * files in that folder and build AutoSaveFile items whose serializer writes fixed text. The
 * recovery object is created by reflection from the assembly of OpenSavePluginsFactory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GALRARIX.LoadSaveFilebasedControl;
using SoftMaxPro;
using SoftMaxPro.Enums;
using Xunit;

namespace Program.Tests
{
    public class LoadSaveFilebasedControlTests : IDisposable
    {
        /// <summary>
        /// A new guid for each test instance keeps runs from sharing or finding each other's files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "LoadSaveFilebasedTests_" + Guid.NewGuid().ToString("N"));

        public LoadSaveFilebasedControlTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string Touch(params string[] parts)
        {
            // Concat puts the test folder first, so the parts are relative to it, and
            // CreateDirectory makes any subfolder they name before the file is written.
            var path = Path.Combine(new[] { _folder }.Concat(parts).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
            return path;
        }

        // OpenSaveFileBased implements the WPF-typed IOpenSaveData and cannot load under Mono, so
        // its recovery service is created directly (the same AutoRecovery it hands out).
        private static IRecovery CreateRecovery()
        {
            var type = typeof(OpenSavePluginsFactory).Assembly.GetType("GALRARIX.LoadSaveFilebasedControl.AutoRecovery");
            // Passing true lets Activator use a non-public constructor.
            return (IRecovery)Activator.CreateInstance(type, true);
        }

        private AutoSaveFile AutoSaveItem(string name, string content)
        {
            return new AutoSaveFile(string.Empty)
            {
                DocumentName = name,
                DocumentExtension = "sda",
                DocumentAutoSaveFolder = _folder,
                SerializeFunction = (selection, stream) =>
                {
                    // This also checks that recovery asks the serializer for the data-recovery
                    // file type.
                    Assert.Equal(SMPFileType.DataRecoveryFile, selection.FileType);
                    var bytes = Encoding.UTF8.GetBytes(content);
                    stream.Write(bytes, 0, bytes.Length);
                    return true;
                }
            };
        }

        [Fact]
        public void RecoveryCopiesAreWrittenReplacedAndFound()
        {
            var recovery = CreateRecovery();
            var item = AutoSaveItem("Untitled1", "first");

            recovery.GenerateDataRecovery(item);
            // Only the serializer is swapped, so the second write belongs to the same item and
            // must replace the first copy in place.
            item.SerializeFunction = AutoSaveItem("Untitled1", "second").SerializeFunction;
            recovery.GenerateDataRecovery(item);

            Assert.Equal(Path.Combine(_folder, "~Untitled1.sda"), item.DocumentAutoSaveName);
            Assert.Equal("second", File.ReadAllText(item.DocumentAutoSaveName));
            Assert.False(File.Exists(Path.Combine(_folder, "~Untitled1.tmp")));
            var found = recovery.GetUnhandledDataRecoveryAutoSaveFiles("sda", _folder).Single();
            Assert.Equal("~Untitled1.sda", found.Name);
            Assert.True(recovery.IsAutoRecoveredFile(found.FilePath, _folder));
            // A file without the tilde prefix is not taken as a recovered copy.
            Assert.False(recovery.IsAutoRecoveredFile(Touch("Untitled1.sda"), _folder));
            // A second item with the same document name gets one more tilde, because
            // ~Untitled1.sda already exists.
            Assert.Equal(Path.Combine(_folder, "~~Untitled1.sda"), recovery.GetDataRecoveryAutoSaveFileName(AutoSaveItem("Untitled1", "")));
        }

        [Fact]
        public void FirstRecoveryCopyIsNamedBeforeItsFolderExists()
        {
            var item = AutoSaveItem("Untitled1", "first");
            item.DocumentAutoSaveFolder = Path.Combine(_folder, "AutoSave");

            Assert.Equal(Path.Combine(_folder, "AutoSave", "~Untitled1.sda"), CreateRecovery().GetDataRecoveryAutoSaveFileName(item));
        }

        [Fact]
        public void RecoveryScanRestoresBackupsAndDropsEmptyCopies()
        {
            var recovery = CreateRecovery();
            Touch("~Lost.tmp");
            File.WriteAllText(Path.Combine(_folder, "~Empty.sda"), string.Empty);

            var found = recovery.GetUnhandledDataRecoveryAutoSaveFiles("sda", _folder);

            // The leftover ~Lost.tmp is turned into ~Lost.sda and listed, while the zero-length
            // ~Empty.sda is deleted and not listed.
            Assert.Equal(new[] { "~Lost.sda" }, found.Select(f => f.Name));
            Assert.False(File.Exists(Path.Combine(_folder, "~Lost.tmp")));
            Assert.False(File.Exists(Path.Combine(_folder, "~Empty.sda")));
        }

        [Fact]
        public void RecoveredFileGetsItsDocumentName()
        {
            var recovery = CreateRecovery();

            // Traced from these cases: with no name given, the leading tildes, the space and the
            // extension are stripped from the copy's name. A given name, less its extension, takes
            // the place of the copy's name. The second flag is true only when the given name
            // equals the stripped copy name. The third flag is true when a name is given, even an
            // empty one, and it differs from the stripped copy name.
            Assert.Equal(Tuple.Create("Untitled1", false, false), recovery.SetAutoRecoveredFile("~~Untitled 1.sda", null));
            Assert.Equal(Tuple.Create("Untitled2", true, false), recovery.SetAutoRecoveredFile("~Untitled2.sda", "Untitled2"));
            Assert.Equal(Tuple.Create("Assay", false, true), recovery.SetAutoRecoveredFile("~Copy.sda", @"Assay.sda"));
            Assert.Equal(Tuple.Create("Copy", false, true), recovery.SetAutoRecoveredFile("~Copy.sda", ""));
        }
    }
}
