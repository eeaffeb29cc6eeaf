using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.Utilities.Deployment;

namespace Program.Tests
{
    /// <summary>
    /// Runs a test's work in an application domain based in a folder of the program's laid-out
    /// output (063_SoftMaxProApp\bin\&lt;configuration&gt;), as the program or its tray host runs
    /// there: with that folder as its base, its own configuration file and, where the work needs
    /// one, an entry assembly; and with none of the assemblies that other tests have loaded. The
    /// test assembly is loaded there from the build output, not from the runner's shadow copy:
    /// Mono keeps an assembly's bound references for the whole process, so a domain that bound
    /// the shadow copies' references to its own assemblies would leave them unusable after it
    /// unloads. The work is a lambda that captures nothing; it takes one string argument and
    /// returns a serializable result.
    /// </summary>
    public class ProgramDomain : MarshalByRefObject
    {
        public object Invoke(Func<string, object> work, string argument)
        {
            return work(argument);
        }

        /// <param name="folder">The domain's base folder.</param>
        /// <param name="configurationFile">The application's configuration file, or null.</param>
        /// <param name="entryAssembly">An executable the domain runs first, which makes it the
        /// domain's entry assembly, or null.</param>
        internal static T Run<T>(string folder, string configurationFile, string entryAssembly, Func<string, object> work, string argument)
        {
            var domain = AppDomain.CreateDomain("ProgramDomain", null,
                new AppDomainSetup { ApplicationBase = folder, ConfigurationFile = configurationFile });
            try
            {
                if (entryAssembly != null)
                {
                    domain.ExecuteAssembly(entryAssembly);
                }

                var remote = (ProgramDomain)domain.CreateInstanceFromAndUnwrap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Program.Tests.dll"), typeof(ProgramDomain).FullName);
                return (T)remote.Invoke(work, argument);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Composes the container of a tool's configuration in a folder of the program, as the
        /// tool's start does, and fills the transform catalog and the database module from it.
        /// Mono cannot load the WPF colour tables of AdvancedProcessing, the types of
        /// Pellalin.Transforms that hold WPF colours, nor the PowerPoint exporter of
        /// BelleRo.Data.Export, which takes a WPF bitmap, so the container is given the exported
        /// types of the other composed assemblies. Gives the composed assemblies' file
        /// names, then the types of the transforms of the given ids (comma-separated) and of the
        /// database facade.
        /// </summary>
        /// <param name="subfolder">The tool's folder, under the program's folder.</param>
        internal static string[] ComposeToolConfiguration(string subfolder, string configurationFile, string transformIds)
        {
            var folder = Path.Combine(PluginManagerTests.ProgramFolder, subfolder);
            return Run<string[]>(folder, Path.Combine(folder, configurationFile), null, ids =>
            {
                var catalogs = ((AggregateCatalog)Composition.ConfigureContainerUsingAppConfig().Catalog).Catalogs.Cast<AssemblyCatalog>().ToList();
                var loadable = new CompositionContainer(new TypeCatalog(
                    catalogs.Where(catalog => catalog.Assembly.GetName().Name != "BelleRo.ImageAnalysis.AdvancedProcessing" && catalog.Assembly.GetName().Name != "BelleRo.Data.Export")
                        .SelectMany(catalog => catalog.Assembly.GetTypes()).Where(type => type.IsDefined(typeof(ExportAttribute), false))));
                TransformCatalog.Catalog.Initialize(loadable, null);
                DatabaseModule.Initialize(loadable);

                return catalogs.Select(catalog => Path.GetFileName(catalog.Assembly.Location))
                    .Concat(ids.Split(',').Select(id => TransformCatalog.Catalog.GetTransformByUniqueId(id).GetType().Name))
                    .Concat(new[] { DatabaseModule.Facade.GetType().Name })
                    .ToArray();
            }, transformIds);
        }
    }
}
