/*
 * Covers shared utilities: parameter suites and the settings tree view model built from them,
 * string encryption with a pass phrase, write-access checks on files and folders, and the packed
 * assembly version number. The parameter tests rely on the ValueParameter constructor adding the
 * new parameter to the suite given as its first argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GALRARIX.Utilities;
using GALRARIX.Utilities.ParameterViewModels;
using Xunit;

namespace Program.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void SettingsTreeMirrorsTheParameterSuite()
        {
            var root = new ParameterSuite("root");
            // Passing root as parent adds the parameter to root, so no AddParameter call is
            // needed.
            new ValueParameter(root, "gain", "Gain", "High", "PMT gain");
            var optics = new ParameterSuite("optics") { DisplayName = "Optics" };
            root.AddParameter(optics);
            new ValueParameter(optics, "wl", "Wavelength", "450", "Excitation");

            var tree = new SettingsTreeViewModel(root);

            // Only top-level parameters are entries; the wavelength appears as the single child of
            // the suite's node, and its Parent points back to that node.
            Assert.Equal(2, tree.TreeParameters.Count);
            var gain = Assert.IsType<ValueParameterViewModel>(tree.TreeParameters[0]);
            Assert.Equal("Gain", gain.DisplayName);
            Assert.Equal("High", gain.Value);
            var folder = Assert.IsType<ParameterSuiteViewModel>(tree.TreeParameters[1]);
            Assert.Equal("Optics", folder.DisplayName);
            var wl = Assert.IsType<ValueParameterViewModel>(Assert.Single(folder.Children));
            Assert.Equal("450", wl.Value);
            Assert.Same(folder, wl.Parent);
        }

        [Fact]
        public void ParameterSuiteRejectsDuplicatesOrdersAndForwardsChanges()
        {
            var root = new ParameterSuite("root");
            var a = new ValueParameter(root, "a", "A", "1", "");
            var b = new ValueParameter(null, "b", "B", "2", "");
            // b has no parent and is put in front explicitly.
            root.AddFirstParameter(b);
            new ValueParameter(root, "skipped", "S", "3", null);

            Assert.Equal(new[] { "b", "a" }, new[] { root.Parameters[0].ID, root.Parameters[1].ID });
            // A second parameter with the ID "a" is refused.
            Assert.Throws<ArgumentException>(() => root.AddParameter(new ValueParameter(null, "a", "A2", "", "")));

            var changed = new List<string>();
            // Updating a's value raises PropertyChanged on root with the parameter ID as the
            // property name; an unknown ID returns false and raises nothing.
            root.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.True(ParameterSuite.UpdateParameterValue(root, "a", "9"));
            Assert.False(ParameterSuite.UpdateParameterValue(root, "missing", "9"));
            Assert.Equal("9", a.Value);
            Assert.Equal(new[] { "a" }, changed);
        }

        [Fact]
        public void EncryptedStringDecryptsOnlyWithTheSamePassPhrase()
        {
            var secret = StringEncryptor.EncryptString("user=admin;pw=1234", "pass phrase");

            Assert.NotEqual("user=admin;pw=1234", secret);
            // The same input and phrase give the same encrypted text.
            Assert.Equal(secret, StringEncryptor.EncryptString("user=admin;pw=1234", "pass phrase"));
            Assert.Equal("user=admin;pw=1234", StringEncryptor.DecryptString(secret, "pass phrase"));
            string wrong;
            // A wrong phrase may throw CryptographicException or return other text; in either case
            // the plain text must not come back.
            try { wrong = StringEncryptor.DecryptString(secret, "other phrase"); }
            catch (System.Security.Cryptography.CryptographicException) { wrong = null; }
            Assert.NotEqual("user=admin;pw=1234", wrong);
        }

        [Fact]
        public void WriteAccessIsRefusedForReadOnlyFilesAndMissingFolders()
        {
            var folder = Path.Combine(Path.GetTempPath(), "UtilitiesTests-" + Guid.NewGuid());
            var file = Path.GetTempFileName();
            // GetTempFileName creates an empty file, and the read-only attribute makes it
            // unwritable.
            File.SetAttributes(file, FileAttributes.ReadOnly);
            try
            {
                Assert.False(FileUtilities.HasWriteAccessOnFile(file));
                // The check on a missing folder returns false and must not create the folder.
                Assert.False(DirectoryUtility.HasWriteAccessToDirectory(folder));
                Assert.False(Directory.Exists(folder));
            }
            finally
            {
                // The read-only flag is cleared first because File.Delete refuses read-only files.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
        }

        [Fact]
        public void VersionNumberPacksMajorMinorBuildRevision()
        {
            var assembly = typeof(object).Assembly;
            var v = assembly.GetName().Version;

            Assert.Equal(v.Major * 10000 + v.Minor * 100 + v.Build * 10 + v.Revision, SerializationUtilities.VersionNumber(assembly));
        }
    }
}
