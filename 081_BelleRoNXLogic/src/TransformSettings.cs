using System;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities.BaseTypes;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.PersistentStorage;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// This is a list of TransformParameters for the ImageAnalysisModule.
    /// </summary>
    /// <remarks>
    /// This class essentially keeps a list of TransformInputParameters for all the transforms
    /// registered with the TransformCatalog. The class listens to the AddTransform and RemoveTransform
    /// events of the catalog to do this. The transform names must be unique for this list to work correctly.
    /// </remarks>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TransformSettings : ParameterSuite
    {
        public TransformSettings()
            : base("TransformSettingsCollection")
        {
        }

        /// <summary>
        /// Retrieves the input parameters of the "Measure Using Threshold" transform.
        /// </summary>
        public BelleRo.ImageAnalysis.Core.InputParametersBase MeasureThresholdTransformInputParameters
        {
            get
            {
                // The lookup is by transform id, so this returns null when no transform with that
                // id is in the catalog.
                TransformParameters setting = this.GetTransformInputSetting("Measure Using Threshold");
                return ((null != setting) ? setting.InputParameters : null);
            }
        }


        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public BelleRo.Utilities.Parameters.StringParameterSuite MeasureThresholdTransformInputSource
        {
            get
            {
                TransformParameters setting = this.GetTransformInputSetting("Measure Using Threshold");
                return ((null != setting) ? setting.InputImageNames : null);
            }
        }

        /// <summary>
        /// Returns the Input parameter list for a transform with the given id or a null if not.
        /// </summary>
        /// <param name="transformID">The name of the transform</param>
        /// <returns></returns>
        public TransformParameters GetTransformInputSetting(string transformID)
        {
            // The collection may hold parameters that are not TransformParameters; those are
            // filtered out. If two settings share an id, FirstOrDefault returns the first, which
            // is why ids must be unique.
            var interfaces =
                from item in this.Select(item => item as TransformParameters)
                where item != null
                select item;

            var setting = (from BelleRo.ImageAnalysis.Core.TransformParameters settings in interfaces
                           where settings != null && settings.TransformId.GetValue() == transformID
                           select settings).FirstOrDefault();

            return setting;

        }



        /// <summary>
        /// Hook to initialize.
        /// </summary>
        /// <remarks>
        /// This method needs to be called in order to add and remove Transforms correctly. This can't be
        /// done in the constructor since the starting up of the module will cause the catalog to become
        /// populated causing the initialization of the settings here before we are ready. Since we are
        /// responding to events on the catalog here, we can't add this into a constructor since we don't
        /// know what constructon order things will be in the catalog singleton.
        /// </remarks>
        public void Initialize()
        {
            // The settings are filled from the catalog before subscribing, so no change event is
            // handled until the list holds the catalog's current transforms.
            this._InitializeInputsFromCatalog();
            TransformCatalog.Catalog.CatalogChanged += new EventHandler<TransformCatalogCollectionChangedEventArgs>(this._OnCatalogChanged);
        }

        /// <summary>
        /// Hook to shutdown.
        /// </summary>
        public void Shutdown()
        {
            // Removing a new delegate instance works because delegate equality compares the target
            // and the method, so this detaches the handler attached in Initialize.
            TransformCatalog.Catalog.CatalogChanged -= new EventHandler<TransformCatalogCollectionChangedEventArgs>(this._OnCatalogChanged);
        }

        /// <summary>
        /// Listen for some events from the Transform Catalog.
        /// </summary>
        private void _OnCatalogChanged(object sender, TransformCatalogCollectionChangedEventArgs e)
        {
            if (e.EventType == TransformCatalogCollectionChangedEventType.Reset)
            {
                // syncronize with the catalog
                this._InitializeInputsFromCatalog();
            }

            if (e.EventType == TransformCatalogCollectionChangedEventType.Add)
            {
                // Only the first matching catalog entry is added, even if several transforms share
                // the unique id.
                var catalogItem =
                    from catalogTransform in TransformCatalog.Catalog.Transforms
                    where catalogTransform.UniqueId == e.TransformId
                    select catalogTransform;

                var parameterItems =
                    from catalogTransform in catalogItem
                    select catalogTransform.CreateDefaultParameterList();

                foreach (var item in parameterItems)
                {
                    this.AddParameter(item);
                    break;
                }
            }

            if (e.EventType == TransformCatalogCollectionChangedEventType.Remove)
            {
                // The removal key is the transform id, so it relies on each setting being
                // registered under its transform id.
                this.RemoveParameter(e.TransformId);
            }
        }

        /// <summary>
        /// Populates the settings based on what is currently in the catalog.
        /// </summary>
        /// <remarks>
        /// If this._InitializeInputsFromCatalog is called, the TransformInputSettings will not be persisted
        /// correctly with the UEM system due to the fact that all underlying parameters will be cleared which
        /// will cause the Name and configuration key to be lost.
        /// Hence we check to see if if the item is registered with the UEM system and do the appropriate
        /// functions to ensure that everything is in sync.
        /// </remarks>
        private void _InitializeInputsFromCatalog()
        {
            // Tracking is stopped before Clear so storage does not keep a reference to parameters
            // that are about to be discarded. An empty suite was never tracked, so it is skipped.
            if (this.Count > 0)
            {
                UemStorage.StopTracking(this);
            }

            this.Clear();
            foreach (TransformParameters newInputParameters in 
                from catalogTransform in TransformCatalog.Catalog.Transforms select catalogTransform.CreateDefaultParameterList())
            {
                this.AddParameter(newInputParameters);
            }

            // Saved configuration is loaded only after the defaults are added, so stored values
            // overwrite the defaults. When the catalog is empty, nothing is tracked and the event
            // is not raised.
            if (this.Count > 0)
            {
                // Try loading the configuration if there isn't an element created by the transform logic.
                UemStorage.LoadAndTrackConfiguration(this, true);
                this._RaiseSettingsInitializedEvent();
            }
        }

        /// <summary>
        /// An event raised whenever the settings are initialized. This really only
        /// happens on startup and indicates that these settings are registered with
        /// the uem storage system.
        /// </summary>
        public static event EventHandler<EventArgs> SettingsInitialized;

        private void _RaiseSettingsInitializedEvent()
        {
            // The handler list is copied into a local first, so a subscriber removed on another
            // thread between the check and the call cannot cause a null invocation.
            var evt = TransformSettings.SettingsInitialized;
            if (evt != null)
                { evt(this, new EventArgs()); }
        }

        public override void FromXml(XElement xmlElement)
        {
            // Older saved settings used a different transform id for this entry; renaming it here
            // lets base.FromXml match it to the transform now registered in the catalog.
            foreach (XElement x in from x in xmlElement.Elements("parameterItem")
                               where x.Attribute("id").Value == "AdvancedProcessingWrapper.CountNuclei"
                               select x)
            {
                x.Attribute("id").SetValue("AdvancedProcessing.CountNuclei");
            }
            // The renames below only look one level down, at the children of each transform entry,
            // so any parameter elsewhere that has one of these ids is left alone.
            foreach (XElement x in from x in xmlElement.Elements("parameterItem").Elements("parameterItem")
                                   where s_oldTransformImageCollectionNames.Contains(x.Attribute("id").Value)
                                   select x)
            {
                x.Attribute("id").SetValue("inputImageNames");
            }
            foreach (XElement x in from x in xmlElement.Elements("parameterItem").Elements("parameterItem")
                                   where s_oldTransformInputSettingCollectionNames.Contains(x.Attribute("id").Value)
                                   select x)
            {
                x.Attribute("id").SetValue("inputParameters");
            }

            //If there is no transformId then add the element with the transformId value equal to the parent ID.
            foreach (XElement transformSetting in from element in xmlElement.Elements("parameterItem")
                                                  where element.Attribute("TransformId") == null
                                                  select element)
            {

                //Check if the ID element is there.
                bool transformIdElementExists = false;
                // This throws if a child parameterItem has no id attribute, so every child is
                // expected to carry one.
                transformIdElementExists = transformSetting.Elements("parameterItem").Any(element => element.Attributes("id").First().Value == "TransformId");

                //If it's not there then add it.
                if (!transformIdElementExists)
                {
                    // The new element gets the parent's id as its value, so a setting saved
                    // without a TransformId ends up with one equal to the key it was saved under.
                    var transformIdElement = new XElement("parameterItem",
                                                                new XAttribute("itemType", "valueSystem.String"),
                                                                new XAttribute("id", "TransformId")
                                                                );

                    transformIdElement.SetValue(transformSetting.Attribute("id").Value);

                    // AddFirst places the TransformId ahead of the other parameters.
                    transformSetting.AddFirst(transformIdElement);
                }
            }

            //If there is an ID element that it matches the ID attribute on the parent element.
            foreach (XElement transformSetting in xmlElement.Elements("parameterItem"))
            {
                foreach (XElement transformIdElement in from parameter in transformSetting.Elements("parameterItem")
                                                        where parameter.Attribute("id").Value == "TransformId"
                                                        select parameter)
                {
                    // The TransformId child is treated as the authoritative id: the parent's id
                    // attribute is overwritten with it, so the two always agree before loading. If
                    // several TransformId children exist, the last one wins.
                    transformSetting.SetAttributeValue("id", transformIdElement.Value);
                }
            }

            // All migration edits must be finished before this call, because the base class reads
            // the element as it stands at this point.
            base.FromXml(xmlElement);
        }

        static readonly string[] s_oldTransformImageCollectionNames = 
            { "Count Nuclei", "Measure Using Threshold", "Simple Threshold", "Measure Regions" };

        static readonly string[] s_oldTransformInputSettingCollectionNames =
            { "CountNuclei", "MeasureUsingThresholdArguments", "SimpleThresholdArguments", "MeasureRegionArguments" };
    }
}
