/*
 * Carries the indices of the channel slots that changed and whether the slot list was rebuilt, as
 * raised by ChannelDataChanged.
 */
using System;
using System.Collections.ObjectModel;

namespace BelleRo.NX.Logic
{
    public class ChannelDataChangedEventArgs : EventArgs
    {
        #region Constructors

        public ChannelDataChangedEventArgs(Collection<int> changedChannels, bool reset)
        {
            ChangedChannels = changedChannels;
            Reset = reset;
        }

        #endregion

        #region Instance Properties

        public Collection<int> ChangedChannels { get; private set; }

        public bool Reset { get; private set; }

        #endregion
    }
}
