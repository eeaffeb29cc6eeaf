using System;
using System.Collections.Generic;
using SoftMaxPro.Readers;

namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Configuration and settings about the filters present in the
    /// Multimode device.  Allows manipulation of the lamp and
    /// filters.
    /// </summary>
    public interface IMultiModeFilterConfiguration
    {
        /// <summary>
        /// Configuration settings for the filters.  
        /// Needs to be updated when changes are done with the filters.
        /// </summary>
        FilterConfiguration Configuration { get; }

        /// <summary>
        /// Gets the default filter slots for a plate reader
        /// ... in case the reader doesn't support finding the filters.
        /// </summary>
        IEnumerable<int> DefaultFilters { get; }

        /// <summary>
        /// \returns true if we can adjust the lamp energy for the given
        /// device.  The lamp filter slot is predetermined (REMOVE_LAMP)
        /// so this is simply about whether the device supports
        /// the capability.
        /// </summary>
        bool CanAdjustLamp { get; }

        /// <summary>
        /// Update the lamp added energy to the filter configuration.
        /// 
        /// Inform subscribers via events when it is complete
        /// </summary>
        void AdjustLamp();

        /// <summary>
        /// Event that is fired if Lamp adjustment is successful
        /// </summary>
        event EventHandler AdjustLampFinished;

        /// <summary>
        /// Event to indicate that the lamp adjust is progressing
        /// </summary>
        event EventHandler<AdjustLampStatusArgs> AdjustLampProgress;

        /// <summary>
        /// Event to indicate that the lamp adjust failed for particular reason
        /// PlateInPath, LmTooLow, LmTooHigh etc.
        /// </summary>
        event EventHandler<AdjustLampStatusArgs> AdjustLampFailed;

        /// <summary>
        /// Reread the filters.
        /// </summary>
        void RereadFilters();
    }
}
