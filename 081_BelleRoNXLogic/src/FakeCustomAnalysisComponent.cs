/*
 * Implements the custom analysis component contract without doing anything. It reports itself as
 * inactive, every lifecycle and configuration method is empty, and every query or factory member
 * returns null. Callers that use it therefore get null analyses, settings and state access, and
 * deletes have no effect.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    class FakeCustomAnalysisComponent : ICustomAnalysisComponent
    {
        #region ILogicComponent Implementation
        public string UniqueId
        {
            // A fixed identifier, returned even though the component does nothing.
            get { return "BelleRoComponent.CustomAnalysisComponent"; }
        }

        public bool IsComponentActive
        {
            // Always false, which lets callers skip this component before touching members that
            // return null.
            get { return false; }
        }

        public void Initialize(CompositionContainer container)
        {
        }

        public ParameterSuite ConfigurationSettings
        {
            // Null even though ConfigurationSettingsPropertyName below names a settings property.
            get { return null; }
        }

        public void ApplyConfiguration()
        {
        }

        public void UpdateConfiguration()
        {
        }

        public void Shutdown()
        {
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        #endregion

        #region Implementation of IConfigurableLogicComponent

        public string ConfigurationSettingsPropertyName
        {
            get { return "CustomAnalysisSettings"; }
        }
        #endregion

        #region Implementation of ICustomAnalysisComponent

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "The ExperimentModel exposes a List")]
        public List<CustomAnalysis> CustomAnalyses
        {
            // Null, not an empty list, so callers that enumerate it must check for null first.
            get { return null; }
        }

        public StateAccessParameter AnalysisRunningStateAccess
        {
            get { return null; }
        }

        /// <summary>
        /// Ignores both the input count and the callback; no analysis is created and the callback
        /// is never invoked.
        /// </summary>
        public CustomAnalysis CreateNewCustomAnalysis(int numberOfInputs, SelectNewImageCallback selectNewImageCallback)
        {
            return null;
        }

        /// <summary>
        /// The transform passed in is neither read nor changed.
        /// </summary>
        public CustomAnalysis EditExistingCustomAnalysis(int newNumberOfInputs, CustomTransform transform, SelectNewImageCallback selectNewImageCallback)
        {
            return null;
        }

        /// <summary>
        /// No-op; the analysis is not removed from anywhere.
        /// </summary>
        public void Delete(CustomAnalysis analysis)
        {
        }

        #endregion
    }
}
