/*
 * Gathers the application's settings into one parameter suite and pushes them to the running
 * components. The constructor nests the resource and optional-access suites, and AddSettings nests
 * each component's own settings suite. ApplyConfiguration and UpdateConfiguration walk the same
 * components in the same order, skipping acquisition when it is absent.
 */
namespace BelleRo.NX.Logic
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using BelleRo.Acquisition;
    using BelleRo.ExperimentManager;
    using BelleRo.Globals;
    using BelleRo.Measurement;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Image.Arithmetic;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    #endregion

    /// <summary>
    /// Represents the NX logic settings parameter suite
    /// </summary>
    [Scriptable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class GlobalConfiguration : ParameterSuite
    {
        /// <summary>
        /// Applies the configuration.
        /// </summary>
        /// <param name="method">Exception handling method used during applying.</param>
        public void ApplyConfiguration(ExceptionHandling method)
        {
            // Only the experiment, acquisition and status-output components receive the
            // exception-handling method; memory usage, thread manager and UI are called without
            // it.
            ApplicationLogic.MemoryUsage.ApplyConfiguration();
            ApplicationLogic.ThreadManager.ApplyConfiguration();
            ApplicationLogic.ExperimentComponent.ApplyConfiguration(method);
            // Acquisition may be null, and then it is skipped while the remaining components are
            // still applied.
            if (ApplicationLogic.Acquisition != null)
            {
                ApplicationLogic.Acquisition.ApplyConfiguration(method);
            }

            ApplicationLogic.StatusOutput.ApplyConfiguration(method);
            ApplicationLogic.Ui.ApplyConfiguration();
        }

        /// <summary>
        /// Updates the configuration.
        /// </summary>
        [Scriptable]
        public void UpdateConfiguration()
        {
            ApplicationLogic.MemoryUsage.UpdateConfiguration();
            ApplicationLogic.ThreadManager.UpdateConfiguration();
            ApplicationLogic.ExperimentComponent.UpdateConfiguration();
            // Same null check and component order as in ApplyConfiguration, so both passes reach
            // the same components.
            if (ApplicationLogic.Acquisition != null)
            {
                ApplicationLogic.Acquisition.UpdateConfiguration();
            }

            ApplicationLogic.StatusOutput.UpdateConfiguration();
            ApplicationLogic.Ui.UpdateConfiguration();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalConfiguration"/> class.
        /// </summary>
        public GlobalConfiguration()
        {
            // ResourceConfiguration's constructor reads ApplicationLogic.MemoryUsage and
            // ThreadManager and reuses their settings parameters, so both must exist before this
            // constructor runs.
            ParameterSuite resource = new ResourceConfiguration();
            this.AddDynamicParameter(resource, "ResourceConfiguration");

            resource = new OptionalAccess();
            this.AddDynamicParameter(resource, "OptionalAccess");
        }

        /// <summary>
        /// Adds the parameter suite from a component's setting.
        /// </summary>
        /// <param name="component">The component.</param>
        public void AddSettings(ILogicComponent component)
        {
            // A null component, or one whose settings suite is null, adds nothing and raises no
            // error.
            if (component == null)
            {
                return;
            }

            ParameterSuite paramSuite = component.ConfigurationSettings;
            
            if (paramSuite == null)
            {
                return;
            }

            // The nested suite is registered under the property name the component reports rather
            // than a fixed name.
            this.AddDynamicParameter(paramSuite, component.ConfigurationSettingsPropertyName);
        }
    }
}
