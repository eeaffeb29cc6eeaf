using System;
using System.IO;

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
    }
}
