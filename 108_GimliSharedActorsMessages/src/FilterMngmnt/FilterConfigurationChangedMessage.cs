/*
 * Notification that the filter configuration changed, with a flag for whether the filter is ready.
 */
using System;

namespace Gimli.Shared.Actors.Messages.FilterMngmnt
{
    [Serializable]
    public class FilterConfigurationChangedMessage
    {
        public bool IsFilterReady { get; set; }

    }
}
