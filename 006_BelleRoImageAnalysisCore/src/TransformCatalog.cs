using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Catalog of the validlicensed transforms found in the current environment. 
    /// </summary>
    public class TransformCatalog : ITransformCatalog
    {
        /// <summary>
        /// Keyed by UniqueId with the default ordinal comparer. It is shared by every caller and
        /// stays null until Initialize runs and again after Shutdown.
        /// </summary>
        private static Dictionary<string, ITransformFunction> s_transforms;
        /// <summary>
        /// Created lazily on first access with no locking, so the first access should come from a
        /// single thread.
        /// </summary>
        private static TransformCatalog s_theCatalog;
        /// <summary>
        /// The Singleton Catalog instance
        /// </summary>
        /// <value>instance of transform catalog</value>
        public static TransformCatalog Catalog
        {
            get
            {
                // The constructor does nothing, so a new instance holds no transforms until
                // Initialize is called on it.
                return s_theCatalog ?? (s_theCatalog = new TransformCatalog());
            }
        }

        /// <summary>
        /// Constructor for TransformCatalog
        /// </summary>
        private TransformCatalog() {}

        /// <summary>
        /// Validate that a transform created by the User can be created
        /// </summary>
        /// <param name="transform">The transform to validate</param>
        private static void _ValidateTransform(ITransformFunction transform)
        {
            // The value found is not used. Only whether the id is present matters.
            ITransformFunction foundTransform;
            // No two entries may appear with the same unique Id
            if (s_transforms.TryGetValue(transform.UniqueId, out foundTransform))
            {
                // Ids are compared exactly as the dictionary compares them, so "abc" and "ABC"
                // count as different ids.
                throw new TransformCatalogException("Transform already exists in catalog with id " + transform.UniqueId);
            }
            // No two entries may appear with the same display name
            if (s_transforms.Where(item => item.Value.Properties.DisplayName == transform.Properties.DisplayName).Select(item => item.Value).Any())
            {
                // Display names are compared with ordinal ==, so names that differ only in case
                // are both accepted.
                throw new TransformCatalogException("Transform already exists in catalog with name " + transform.Properties.DisplayName);
            }
        }

        /// <summary>
        /// Populates the Catalog from the parts retrieved from the mef container
        /// </summary>
        /// <param name="compositionContainer">Composition Container to populate the catalog from.</param>
        /// <param name="reporter">Exception reporter.</param>
        public void Initialize(ExportProvider compositionContainer, IExceptionReporter reporter)
        {
            // The container is required. A null reporter is accepted and means errors are dropped
            // silently.
            if (compositionContainer == null)
                throw new ArgumentNullException("compositionContainer");
            // This runs before the dictionary is replaced, so a failure here leaves any earlier
            // catalog contents in place.
            if (Utility.Initialize() == false)
                throw new TransformCatalogException("Could not initialize AdvancedProcessing");
            // Building a new dictionary throws away every transform added earlier, including ones
            // the user created.
            s_transforms = new Dictionary<string, ITransformFunction>();
            // ToArray fixes the export list so that the two passes below work over the same
            // instances.
            var transformFunctions = compositionContainer.GetExportedValues<ITransformFunction>().ToArray();

            // Validation runs against the dictionary as it is being filled, so when two exports
            // share an id or name the first one wins and the later one is reported.
            foreach (var transform in transformFunctions)
            {
                try
                {
                    _ValidateTransform(transform);
                }
                catch (TransformCatalogException transformCatalogException)
                {
                    if (reporter != null) reporter.HandleException(transformCatalogException, ExceptionStatus.UnknownException);
                    // A rejected transform is skipped in this pass only. The second pass still
                    // initializes it.
                    continue;
                }
                // An unlicensed transform passes validation but is never stored. It therefore
                // cannot block a later transform with the same id or name.
                if (transform.IsLicensed)
                {
                    s_transforms[transform.UniqueId] = transform;
                }
            }

            // Every export is initialized here, whether or not it was catalogued. This happens
            // after the dictionary is complete, so a transform can look up any of its peers.
            foreach (var transform in transformFunctions)
            {
                try
                {
                    // Only TransformFunctionException is caught. Any other exception stops the
                    // loop, and the Reset event is then never raised.
                    transform.Initialize(this, reporter);
                }
                catch (TransformFunctionException exception)
                {
                    if (reporter != null)
                    {
                        reporter.HandleException(exception, ExceptionStatus.UnknownException);
                    }
                }
            }

            // Reset carries no id. Subscribers should reread the whole Transforms list.
            _RaiseCatalogChangedEvent(TransformCatalogCollectionChangedEventType.Reset, null);
        }

        /// <summary>
        /// This will determine whether the catalog has any application modules
        /// to work with. It is used in situations in the UI where we do not 
        /// want to show a toolbox page and toolbox if no such modules exist.
        /// </summary>
        /// <returns>true if there are any application modules in the 
        /// transform catalog, false otherwise</returns>
        public Boolean DoAnyApplicationModulesExist()
        {
            // This goes through the static singleton, not this instance, although both read the
            // same static dictionary.
            return Catalog.Transforms.Any(IsApplicationModule);
        }

        /// <summary>
        /// Determines if a transform is a stand alone module.
        /// </summary>
        /// <param name="transform">The transform to determine if it is a module.</param>
        /// <returns>true if it is a module, otherwise false.</returns>
        public bool IsStandAlone(ITransformFunction transform)
        {
            // These two ids are excluded even when the stand-alone flag is set.
            return transform.Properties.IsStandAloneMeasurement.GetValue() &&
                transform.UniqueId != "Measure Regions" &&
                transform.UniqueId != "Measure Using Threshold";            
        }

        /// <summary>
        /// Determines if a transform is an application module. Application modules are stand alone transforms
        /// and are not Auto Find.
        /// </summary>
        /// <param name="transform">The transform to query.</param>
        /// <returns>true if the transform is an application module.</returns>
        public bool IsApplicationModule(ITransformFunction transform)
        {
            // Application modules are the stand-alone set minus this id.
            return IsStandAlone(transform) && transform.UniqueId != "Transform.Auto Find";
        }

        /// <summary>
        /// Add a User created transform to the Catalog
        /// The new transform may not have the same unique Id or 
        /// display name as an existing transform in the catalog
        /// </summary>
        /// <param name="transform">the transform to Add</param>
        public void AddTransform(ITransformFunction transform)
        {
            if (transform == null)
                throw new ArgumentNullException("transform");
            // Throws TransformCatalogException on a duplicate id or name, before anything changes.
            // It will throw NullReferenceException if Initialize has not run, because s_transforms
            // is still null.
            _ValidateTransform(transform);
            // Unlike Initialize, this adds the transform without checking IsLicensed.
            s_transforms[transform.UniqueId] = transform;
            _RaiseCatalogChangedEvent(TransformCatalogCollectionChangedEventType.Add, transform.UniqueId);
        }

        /// <summary>
        /// Remove a User created transform from the Catalog
        /// The transform must exist in the list of transforms
        /// </summary>
        /// <param name="transformUniqueId">the transform to remove</param>
        public void RemoveTransformByUniqueId(string transformUniqueId)
        {
            if (transformUniqueId == null)
                throw new ArgumentNullException("transformUniqueId");
            // A missing id is rejected here, which keeps Remove from failing silently. A null
            // catalog also counts as missing.
            if (GetTransformByUniqueId(transformUniqueId) == null)
                throw new ArgumentException("Transform does not exist in the catalog, cannot be removed", "transformUniqueId");
            s_transforms.Remove(transformUniqueId);
            _RaiseCatalogChangedEvent(TransformCatalogCollectionChangedEventType.Remove, transformUniqueId);
        }

        /// <summary>
        /// This works on the Transforms snapshot, so it is safe to call before Initialize and then
        /// returns false.
        /// </summary>
        private bool _DoesTransformNameExistInCatalog(string name)
        {
            return Transforms.Any(
                    transform => (transform.Properties.DisplayName == name) );
        }

        /// <summary>
        /// Creates a unique measurement module name based on an proposed name.
        /// If the proposed name has not been taken return the proposed.
        /// If the proposed name has been taken append an index to the name and
        /// return.
        /// </summary>
        /// <param name="proposedName">The proposed name for a measurement module</param>
        /// <returns>The proposed name if it does not exist, the proposed name 
        /// with an index appended otherwise. The index will be appended as a
        /// number enclosed in parenthesis and starting at 1. Example "foo(1)"</returns>
        public String CreateUniqueTransformName(String proposedName)
        {
            // The suffix starts at 1, and the proposed name is tried bare first. For example, if
            // "foo" and "foo (1)" are taken, the result is "foo (2)".
            var index = 1;
            var workingName = proposedName;
            // Keep trying until we find a unique name
            while (_DoesTransformNameExistInCatalog(workingName))
            {
                // Each candidate is built from the original proposed name, not from the previous
                // candidate, so suffixes never stack. The output has a space before the
                // parenthesis.
                workingName = String.Format(CultureInfo.InvariantCulture, 
                    "{0} ({1:D})", proposedName, index++);
            }
            return workingName;
        }

        /// <summary>
        /// Shutdown the catalog, used to do any cleanup at shutdown
        /// </summary>
        public void Shutdown()
        {
            // The null check makes repeated calls harmless. Utility.Shutdown runs only when a
            // catalog existed.
            if (s_transforms != null)
            {
                s_transforms.Clear();
                s_transforms = null;
                // This pairs with the Utility.Initialize call in Initialize.
                Utility.Shutdown();
            }
        }

        /// <summary>
        /// Get a read only list of all transforms in the catalog
        /// </summary>
        /// <value>list of available transforms</value>
        public IList<ITransformFunction> Transforms
        {
            get
            {
                // The getter returns a copy, so callers can enumerate it while the catalog
                // changes. Before Initialize it returns an empty list, not null.
                var transforms = s_transforms == null
                    ? new List<ITransformFunction>()
                    : new List<ITransformFunction>(s_transforms.Values);
                return transforms.AsReadOnly();
            }
        }

        /// <summary>
        /// Find the transform function in the catalog that have the specified uniqueId
        /// </summary>
        /// <param name="uniqueId">Unique Id of the transform function being retrieved</param>
        /// <returns>The transform function</returns>
        public ITransformFunction GetTransformByUniqueId(string uniqueId)
        {
            // Returns null before Initialize and after Shutdown instead of throwing.
            if (s_transforms == null)
                return null;
            ITransformFunction transformFunction;
            // A null uniqueId makes TryGetValue throw ArgumentNullException.
            s_transforms.TryGetValue(uniqueId, out transformFunction);
            return transformFunction;
        }

        /// <summary>
        /// Find the transform function in the catalog that have the specified Display name.
        /// The name must match exactly
        /// </summary>
        /// <param name="name">The name of the transform function being retrieved</param>
        /// <returns>The transform function</returns>
        public ITransformFunction GetTransformByName(String name)
        {
            if (s_transforms == null)
                return null;
            // Display names are unique only among transforms that passed validation, so this
            // returns the first match in dictionary order.
            return s_transforms.Where(transform => transform.Value.Properties.DisplayName == name).
                Select(transform => transform.Value).FirstOrDefault();
        }

        /// <summary>
        /// Determines if a transform exists in the catalog
        /// </summary>
        /// <param name="transform">The transform possibly in the catalog</param>
        /// <returns>true if exists, false otherwise</returns>
        public Boolean DoesTransformExistInCatalog(ITransformFunction transform)
        {
            if (transform == null)
                throw new ArgumentNullException("transform");

            // This returns true if either the name or the id is taken, which is the same rule
            // _ValidateTransform enforces.
            return _DoesTransformNameExistInCatalog(transform.Properties.DisplayName)
                   || GetTransformByUniqueId(transform.UniqueId) != null;
        }

        #region Events
        /// <summary>
        /// The TransformChanged event handler for transforms.
        /// </summary>
        public event EventHandler<TransformCatalogCollectionChangedEventArgs> CatalogChanged;

        /// <summary>
        /// Sends an event to its subscribers to TransformChanged.
        /// </summary>
        private void _RaiseCatalogChangedEvent(TransformCatalogCollectionChangedEventType type, string transformId)
        {
            // The delegate is copied to a local so that a handler unsubscribing between the null
            // check and the call cannot cause a NullReferenceException.
            var eh = CatalogChanged;
            if (eh != null)
            {
                // Reset must use the parameterless constructor, because the other constructor
                // rejects Reset and null ids.
                eh(this, type == TransformCatalogCollectionChangedEventType.Reset
                    ? new TransformCatalogCollectionChangedEventArgs()
                    : new TransformCatalogCollectionChangedEventArgs(type, transformId));
            }
        }
        #endregion
    }
}
