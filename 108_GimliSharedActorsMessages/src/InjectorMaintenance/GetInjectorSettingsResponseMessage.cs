/*
 * Response that returns the injector settings as a list of integer Volume values.
 */
using System;
using System.Collections.Generic;

namespace Gimli.Shared.Actors.Messages.InjectorMaintenance
{
    [Serializable]
    public class GetInjectorSettingsResponseMessage : GimliResponse
    {
        public List<int> Volume { get; set; }
    }
}
