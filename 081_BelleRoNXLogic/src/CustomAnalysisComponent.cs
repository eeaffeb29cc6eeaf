using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.PersistentStorage;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Logic component that loads saved custom transform definitions into the global transform
    /// catalog at start-up and writes them back at shutdown; it also owns every CustomAnalysis
    /// editing session until Delete is called.
    /// </summary>
    public class CustomAnalysisComponent : ICustomAnalysisComponent, ILogicComponent
    {
        private const string _CustomTransformsCollectionId = "CustomTransformsCollection";

        private const string _FacilityID = "CustomAnalysisComponent";

        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityID);

        #region ILogicComponent Members
        public string UniqueId
        {
            get { return "BelleRoComponent.CustomAnalysisComponent"; }
        }

        public bool IsComponentActive
        {
            private set;
            get;
        }
        public ParameterSuite ConfigurationSettings
        {
            get { return null; }
        }
        public string ConfigurationSettingsPropertyName
        {
            get { return "CustomAnalysisSettings"; }
        }
        #endregion
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification="The ExperimentModel exposes a List")]
        public List<CustomAnalysis> CustomAnalyses
        {
            get;
            private set;
        }
        public StateAccessParameter AnalysisRunningStateAccess
	    {
            get;
            private set;
	    }

        internal CustomAnalysisComponent()
        {
            CustomAnalyses = new List<CustomAnalysis>();
        }

        #region ILogicComponent Members

        public void Initialize(CompositionContainer container)
        {
            // Create the collection shell that will hold the CustomTransformDefinition objects we read in
            var customTransformsCollection = CollectionParameter<CustomTransformDefinition>.Create(null, _CustomTransformsCollectionId, string.Empty, string.Empty);
            // Load the contents of the collection from file
            UemStorage.LoadConfiguration(customTransformsCollection, _CustomTransformsCollectionId);
            // Create an analysis object for each of the saved transform definitions
            foreach (var transformDefinition in customTransformsCollection)
            {
                // Make sure all of the transform steps are valid
                var badStepId = (from step in transformDefinition.Steps
                                where !step.IsValidStep
                                select step.UniqueTransformId).FirstOrDefault();
                // FirstOrDefault yields null only when every step is valid, so a single invalid
                // step drops the whole definition from the catalog and reports error 2102 with its
                // display name and the first bad step id.
                if (badStepId == null)
                {
                    // Create the custom transform
                    var transform = CustomTransform.CreateNewTransform(0);
                    // The definition is attached after creation, so the transform registered in
                    // the catalog carries the loaded steps and input image names.
                    transform.SetTransformDefinition(transformDefinition);
                    // Add the custom transform to the global transform catalog
                    TransformCatalog.Catalog.AddTransform(transform);
                    // Don't bother creating these CustomAnalysis-es until the image analysis data model
                    // is up and running (they require one of the builders to create an IAnalysisBuilder
                    // in the image analysis builders component).
                }
                else
                {
                    // The definition is skipped rather than thrown, so one bad saved transform
                    // does not stop the rest from loading.
                    s_notificationHelper.Error(2102, new[] { transformDefinition.Properties.DisplayName, badStepId });
                }
            }
            // Now that we have everything, create an analysis running state access
            AnalysisRunningStateAccess = StateAccessParameter.Create(null, "analysisRunningState");
            // Mark the component as active
            IsComponentActive = true;
        }

        public void ApplyConfiguration()
        {
        }

        public void UpdateConfiguration()
        {
        }

        public void Shutdown()
        {
            // Create the collection shell that will hold the CustomTransformDefinition objects we save
            var customTransformsCollection = CollectionParameter<CustomTransformDefinition>.Create(null, _CustomTransformsCollectionId, string.Empty, string.Empty);
            // Make an up-to-date copy of the transform definitions and save them to file via UEM
            foreach (var customTransform in TransformCatalog.Catalog.Transforms.OfType<CustomTransform>())
            {
                // A fresh definition sized to the current input image count receives a copy of the
                // values, so the saved collection does not hold the live definitions used by the
                // catalog.
                var copiedDefinition = new CustomTransformDefinition(1, customTransform.Definition.TransformInputImageNames.Count);
                copiedDefinition.CopyValuesFrom(customTransform.Definition);
                customTransformsCollection.Add(copiedDefinition);
            }
            // Every CustomTransform in the catalog is saved, including ones created this session,
            // not only those loaded in Initialize.
            UemStorage.SaveSpecificConfiguration(customTransformsCollection);
            // Mark the component as inactive
            IsComponentActive = false;
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        #endregion
        
        /// <summary>
        /// Custom Analyses clean-up after themselves so if someone
        /// creates one, they must explicitly delete it.
        /// This is the factory function to create a new CustomAnalysis.
        /// </summary>
        /// <param name="numberOfInputs">How many input images will this analysis use</param>
        /// <param name="selectNewImageCallback">The function to be called whenever a new input image is selected</param>
        /// <returns>A CustomAnalysis object that can be used in GUI or headless mode.</returns>
        public CustomAnalysis CreateNewCustomAnalysis(int numberOfInputs, SelectNewImageCallback selectNewImageCallback)
        {
            // Initialize must have run first; AnalysisRunningStateAccess is only created there and
            // would be null here.
            CustomAnalysis analysis = new CustomAnalysis(numberOfInputs, selectNewImageCallback);
            CustomAnalyses.Add(analysis);
            // Each open session's TransformEditorEnabled feeds the shared running state until
            // Delete removes it again.
            AnalysisRunningStateAccess.AddModifiableDependencyOn(analysis.TransformEditorEnabled);
            return analysis;
        }

        /// <summary>
        /// Custom Analyses clean-up after themselves so if someone
        /// creates one, they must explicitly delete it.
        /// This is the factory function to create an existing CustomAnalysis.
        /// </summary>
        /// <param name="newNumberOfInputs">How many input images will this analysis use</param>
        /// <param name="transform">An existing transform to use as a basis to edit.  This function will make a copy of it 
        /// so that the original can be restored if the new NumberOfInputs does not exactly match the original one.
        /// </param>
        /// <param name="selectNewImageCallback">The function to be called whenever a new input image is selected</param>
        /// <returns>A CustomAnalysis object that can be used in GUI or headless mode.</returns>
        public CustomAnalysis EditExistingCustomAnalysis(int newNumberOfInputs, CustomTransform transform, SelectNewImageCallback selectNewImageCallback)
        {
            CustomAnalysis analysis = new CustomAnalysis(newNumberOfInputs, transform, selectNewImageCallback);
            CustomAnalyses.Add(analysis);
            AnalysisRunningStateAccess.AddModifiableDependencyOn(analysis.TransformEditorEnabled);
            return analysis;
        }

        /// <summary>
        /// Delete a CustomAnalysis including all of the resources that it has accumulated.
        /// The original design was to just let the GC clean-up the CustomAnalysis, but there
        /// is so much that it holds in various places that the clean-up got out of hand.
        /// </summary>
        /// <param name="analysis">The CustomAnalysis to delete</param>
        public void Delete(CustomAnalysis analysis)
        {
            // Delete must receive the same instance returned by a factory method, or the list and
            // the dependency are left holding the one that was created.
            CustomAnalyses.Remove(analysis);
            AnalysisRunningStateAccess.RemoveModifiableDependencyOn(analysis.TransformEditorEnabled);
            analysis.Delete();
        }
    }
}
