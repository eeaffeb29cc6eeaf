/*
 * Adapts the device configuration's filter list and lamp adjustment to the reader-facing filter
 * interface. The constructor fixes the wavelength limits and an eight-filter maximum, copies in
 * the current filters and subscribes to the configuration's lamp progress event. AdjustLamp starts
 * the adjustment on the device, and each progress event the device then sends is routed to exactly
 * one of the failed, finished or progress events raised here. The filter list is a separate list,
 * so RereadFilters has to run again to pick up later changes on the device.
 */
using System;
using System.Collections.Generic;
using Apex.Device;

namespace GALRARIX.MultiModeDeviceWrapper
{
    //This class is used for the reader's filter configuration.
    internal sealed class EmaxPlusFilterConfiguration : IMultiModeFilterConfiguration
    {
        private readonly IConfig2010 mDirectConfig;

        private EmaxPlusFilterConfiguration(IConfig2010 directConfig)
        {
            mDirectConfig = directConfig;
            // The limits come from the device configuration at construction time and are not
            // refreshed by RereadFilters.
            Configuration = new global::SoftMaxPro.Readers.FilterConfiguration
                                {
                                    MinimumFilterWavelength = mDirectConfig.MinimumWavelength,
                                    MaximumFilterWavelength = mDirectConfig.MaximumWavelength,
                                    MaximumFilters = 8
                                };
            RereadFilters();

            mDirectConfig.LampAdjustProgressChanged += DirectConfigOnLampAdjustProgressChanged;
        }

        public global::SoftMaxPro.Readers.FilterConfiguration Configuration { get; private set; }
        /// <summary>
        /// Queried from the device on every access, not cached.
        /// </summary>
        public IEnumerable<int> DefaultFilters { get { return mDirectConfig.GetDefaultFilters(); } }

        /// <summary>
        /// Fixed to true for this reader.
        /// </summary>
        public bool CanAdjustLamp
        {
            get { return true; }
        }

        public event EventHandler AdjustLampFinished;
        public event EventHandler<AdjustLampStatusArgs> AdjustLampProgress;
        public event EventHandler<AdjustLampStatusArgs> AdjustLampFailed;

        public void AdjustLamp()
        {
            // The outcome comes back through DirectConfigOnLampAdjustProgressChanged, not as a
            // return value.
            mDirectConfig.AdjustLampForAllFilters();
        }

        public void RereadFilters()
        {
            // Clearing first stops repeated calls from duplicating entries, so the list ends up
            // holding exactly what GetFilters returns at this moment.
            Configuration.FilterList.Clear();
            foreach (var filter in mDirectConfig.GetFilters())
            {
                Configuration.FilterList.Add(filter);
            }
        }

        internal static IMultiModeFilterConfiguration Generate(IConfig2010 config2010)
        {
            if (config2010 == null)
            {
                // Throws ArgumentException, taking both the message and the parameter name from
                // resources, not ArgumentNullException.
                throw new ArgumentException(Properties.Resources.GivenConfigurationParameterCannotBeNull,
                                        Properties.Resources.Config2010);
            }
            return new EmaxPlusFilterConfiguration(config2010);
        }

        private void DirectConfigOnLampAdjustProgressChanged(object sender,
                                                             LampAdjustProgressArgs lampAdjustProgressArgs)
        {
            // Error takes precedence: an args object flagged as both error and finished raises
            // only AdjustLampFailed.
            if (lampAdjustProgressArgs.IsError)
            {
                OnAdjustLampFailed(lampAdjustProgressArgs.Status);
            }
            else if(lampAdjustProgressArgs.IsFinished)
            {
                OnAdjustLampFinished();
            }
            else //The rest are progress events.
            {
                OnAdjustLampProgress(lampAdjustProgressArgs.Status);
            }
        }

        private void OnAdjustLampFinished()
        {
            // When there are no subscribers the event is skipped, and the other two raisers follow
            // the same pattern.
            if (AdjustLampFinished != null)
            {
                // ReSharper disable PossibleNullReferenceException
                AdjustLampFinished(this, new EventArgs());
                // ReSharper restore PossibleNullReferenceException
            }
        }

        private void OnAdjustLampProgress(string status)
        {
            if (AdjustLampProgress != null)
            {
                // ReSharper disable PossibleNullReferenceException
                AdjustLampProgress(this, new AdjustLampStatusArgs(status));
                // ReSharper restore PossibleNullReferenceException
            }
        }

        private void OnAdjustLampFailed(string reason)
        {
            if (AdjustLampFailed != null)
            {
                // ReSharper disable PossibleNullReferenceException
                AdjustLampFailed(this, new AdjustLampStatusArgs(reason));
                // ReSharper restore PossibleNullReferenceException
            }
        }
    }
}
