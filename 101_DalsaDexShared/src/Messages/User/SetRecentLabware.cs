/*
 * Message carrying recently loaded labware. A null argument throws ArgumentNullException whose
 * ParamName is "loadedLabware". The reference cannot be replaced after construction.
 */
using DalsaDex.Shared.Models.Labware;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SetRecentLabware
    {
        public SetRecentLabware(RecentLabware loadedLabware)
        {
            if (loadedLabware == null)
            {
                throw new ArgumentNullException("loadedLabware");
            }
            this.LoadedLabware = loadedLabware;
        }

        public RecentLabware LoadedLabware { get; }
    }
}
