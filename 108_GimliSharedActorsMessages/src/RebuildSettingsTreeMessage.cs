/*
 * Request to rebuild the settings tree from the given AllSettings.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class RebuildSettingsTreeMessage
    {
        public AllSettings Settings { get; set; }
    }
}
