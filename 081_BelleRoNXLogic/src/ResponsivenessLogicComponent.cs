using System;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using BelleRo.CacheManager;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Logic component class for handling logic of responsiveness
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ResponsivenessLogicComponent : ParameterSuite, ILogicComponent
    {
        private StandardPrioritizationStrategy _prioritizationStrategy;

        public string UniqueId
        {
            get { return "BelleRoComponent.ResponsivenessLogic"; }
        }

        public bool IsComponentActive { get; private set; }

        public ParameterSuite ConfigurationSettings
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the string name of the settings variable exposed by the component
        /// </summary>
        public string ConfigurationSettingsPropertyName
        {
            get { return "ResponsivenessLogicConfiguration"; }
        }

        public void Initialize(CompositionContainer container)
        {
            //// create prioritization strategy
            _prioritizationStrategy = new StandardPrioritizationStrategy(_RequestTypeToPriority);

            //// initialize cache
            Cache.Initialize(_prioritizationStrategy);

            // GetNewHint, CloseHint and ChangeActiveState depend on the strategy created here and
            // fail before Initialize.
            IsComponentActive = true;
        }

        public void Shutdown()
        {
            Cache.Shutdown();
            // The cache is shut down first so it stops consulting the strategy before its hints
            // are cleared.
            _prioritizationStrategy.ClearAll();
            IsComponentActive = false;
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        public void UpdateConfiguration()
        {
        }

        public void ApplyConfiguration()
        {
        }

        public ResponsivenessLogicComponent()
            : base("ResponsivenessLogicComponent")
        {
        }

        /// <summary>
        /// Converts the provided request type to a priority value
        /// </summary>
        /// <param name="requestType">the requst type to convert</param>
        /// <returns>the priority value associated with the request type</returns>
        private static int _RequestTypeToPriority(CacheRequestType requestType)
        {
            // Higher value means higher priority: acquisition ranks above display, and background
            // work lowest. DisplayedMeasurement and MouseOverInfo share 4, and LowRes (grid images on
            // screen) ranks with DisplayedImage.
            int priority;
            switch (requestType)
            {
                case CacheRequestType.BackgroundOperation:
                    priority = 1;
                    break;
                case CacheRequestType.Anticipatory:
                    priority = 2;
                    break;
                case CacheRequestType.NavigationImage:
                    priority = 3;
                    break;
                case CacheRequestType.DisplayedMeasurement:
                    priority = 4;
                    break;
                case CacheRequestType.MouseOverInfo:
                    priority = 4;
                    break;
                case CacheRequestType.BorderBitmaps:
                case CacheRequestType.ExperimentViewerChart:
                    // Overlays and charts show data of displayed images, like DisplayedMeasurement.
                    priority = 4;
                    break;
                case CacheRequestType.DisplayedImage:
                case CacheRequestType.LowRes:
                    priority = 5;
                    break;
                case CacheRequestType.AcquisitionData:
                    priority = 6;
                    break;
                case CacheRequestType.AcquisitionImage:
                    priority = 7;
                    break;
                default:
                    // A new request type added without a case here fails when the strategy asks
                    // for its priority.
                    throw new NotSupportedException("The provided cache request is not supported");
            }

            return priority;
        }

        public ApplicationHint GetNewHint(CacheRequestType requestType, bool isActive)
        {
            var hint = new ApplicationHint(requestType);
            // The hint is registered before it is returned, so callers can use it with the cache
            // straight away.
            _prioritizationStrategy.RegisterNewHint(hint, isActive);

            return hint;
        }

        public void CloseHint(ApplicationHint hint)
        {
            _prioritizationStrategy.CloseHint(hint);
        }

        public void ChangeActiveState(ApplicationHint hint, bool isActive)
        {
            // The cast cannot fail for this parameter type, so only a null hint is skipped.
            var internalHint = hint;
            if (internalHint != null)
            {
                _prioritizationStrategy.ChangeActiveState(internalHint, isActive);
            }
        }
    }
}
