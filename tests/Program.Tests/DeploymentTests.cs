/*
 * Tests the deployment helpers. It covers building a MEF container from module files and folders
 * searched under a root, building it from a modules section in a configuration file, the handler
 * that reads that section, and appending native folders to PATH. Each test removes the temp
 * folders or files it makes in a finally block, and the PATH test puts the old value back.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Xml;
using BelleRo.Utilities.Deployment;
using Xunit;

namespace Program.Tests
{
    public class DeploymentTests
    {
        private static string TestFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        private static string ModuleFile
        {
            get { return Path.GetFileName(typeof(Composition).Assembly.Location); }
        }

        [Fact]
        public void ConfigureContainerSearchesSubfoldersAndPrefersTheDirectMatch()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "deploy-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // plugins exists at the root and under a, native only two levels down, the module
                // only under x/y, and "absent" and Missing.Module.dll nowhere.
                Directory.CreateDirectory(Path.Combine(root, "a", "plugins"));
                Directory.CreateDirectory(Path.Combine(root, "plugins"));
                Directory.CreateDirectory(Path.Combine(root, "a", "b", "native"));
                var nested = Directory.CreateDirectory(Path.Combine(root, "x", "y")).FullName;
                File.Copy(typeof(Composition).Assembly.Location, Path.Combine(nested, "BelleRo.Utilities.Deployment.dll"));

                var container = Composition.ConfigureContainer(root,
                    new[] { "BelleRo.Utilities.Deployment.dll", "Missing.Module.dll" }, new[] { "plugins", "native", "absent" });
                var catalogs = ((AggregateCatalog)container.Catalog).Catalogs.ToList();

                // The module found in its nested folder comes first, then the folders in the order
                // asked; missing names add nothing, and the root's plugins wins over a/plugins.
                Assert.Equal(3, catalogs.Count);
                Assert.Equal("BelleRo.Utilities.Deployment", ((AssemblyCatalog)catalogs[0]).Assembly.GetName().Name);
                Assert.Equal(Path.Combine(root, "plugins"), ((DirectoryCatalog)catalogs[1]).FullPath);
                Assert.Equal(Path.Combine(root, "a", "b", "native"), ((DirectoryCatalog)catalogs[2]).FullPath);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ConfigureContainerUsingAppConfigReadsTheModulesSection()
        {
            var config = Path.Combine(Path.GetTempPath(), "deploy-" + Guid.NewGuid().ToString("N") + ".config");
            // Registers the handler for the modules section and names one module by its file name
            // alone.
            File.WriteAllText(config,
                "<configuration><configSections>" +
                "<section name=\"modules\" type=\"BelleRo.Utilities.Deployment.NameValueMultipleSectionHandler, BelleRo.Utilities.Deployment\" />" +
                "</configSections><modules>" +
                "<add key=\"assembly\" value=\"" + ModuleFile + "\" />" +
                "</modules></configuration>");
            try
            {
                // ConfigureContainerUsingAppConfig takes no arguments, so the section comes from
                // the configuration ProgramDomain.Run is given; only the assembly name, a string,
                // is returned.
                var composed = ProgramDomain.Run<string>(TestFolder, config, null, argument =>
                    ((AssemblyCatalog)((AggregateCatalog)Composition.ConfigureContainerUsingAppConfig().Catalog).Catalogs.Single()).Assembly.GetName().Name, null);

                Assert.Equal("BelleRo.Utilities.Deployment", composed);
            }
            finally
            {
                File.Delete(config);
            }
        }

        [Fact]
        public void SectionHandlerAppliesAddRemoveAndClearInOrderAndKeepsRepeatedKeys()
        {
            var document = new XmlDocument();
            document.LoadXml(
                "<modules>" +
                "<add key=\"assembly\" value=\"Old.dll\" />" +
                "<clear />" +
                "<add key=\"assembly\" value=\"A.dll\" />" +
                "<!-- note -->" +
                "<add key=\"assembly\" value=\"B.dll\" />" +
                "<add key=\"directory\" value=\"Plugins\" />" +
                "<remove key=\"directory\" />" +
                "<other key=\"directory\" value=\"Ignored\" />" +
                "</modules>");

            var values = (NameValueCollection)new NameValueMultipleSectionHandler().Create(null, null, document.DocumentElement);

            // clear drops Old.dll, A.dll and B.dll both stay under one key, the comment is passed
            // over, directory is added then removed, and the other element adds nothing.
            Assert.Equal(new[] { "A.dll", "B.dll" }, values.GetValues("assembly"));
            Assert.Null(values.GetValues("directory"));
        }

        [Fact]
        public void ConfigureUnmanagedSearchPathAppendsOnlyFoldersNotYetOnPath()
        {
            var original = Environment.GetEnvironmentVariable("PATH");
            try
            {
                Environment.SetEnvironmentVariable("PATH", @"C:\A;C:\B");

                // c:\a differs from C:\A only in case and is not added, and C:\Native, given
                // twice, is added once.
                SearchPath.ConfigureUnmanagedSearchPath(new[] { @"c:\a", @"C:\Native", @"C:\Native" });

                Assert.Equal(@"C:\A;C:\B;C:\Native", Environment.GetEnvironmentVariable("PATH"));
            }
            finally
            {
                // PATH belongs to the whole process, so it is restored for the tests that follow.
                Environment.SetEnvironmentVariable("PATH", original);
            }
        }
    }
}
