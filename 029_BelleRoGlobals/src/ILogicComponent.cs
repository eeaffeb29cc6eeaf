/*
 * Contract for application logic components. Each is initialized with a MEF composition container,
 * has a unique id and an active flag, and applies or updates configuration held in a parameter
 * suite. It also has post-initialize and pre-shutdown hooks.
 */
using System.ComponentModel.Composition.Hosting;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Globals
{
    public interface ILogicComponent
    {
        #region Interfaces

        void Initialize(CompositionContainer container);

        string UniqueId { get; }

        bool IsComponentActive { get; }

        void ApplyConfiguration();

        void UpdateConfiguration();

        void Shutdown();

        void PostInitialize();

        void PreShutdown();

        ParameterSuite ConfigurationSettings { get; }

        string ConfigurationSettingsPropertyName { get; }

        #endregion
    }
}
