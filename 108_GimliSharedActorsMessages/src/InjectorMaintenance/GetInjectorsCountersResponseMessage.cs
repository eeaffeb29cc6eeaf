/*
 * Response that returns a list of InjectorCounters values to the sender of the counters request.
 */
using System;
using System.Collections.Generic;
using Gimli.JsonObjects.InjectorMaintenance;

namespace Gimli.Shared.Actors.Messages.InjectorMaintenance
{
    [Serializable]
    public class GetInjectorsCountersResponseMessage : GimliResponse
    {
        public List<InjectorCounters> InjectorsCounters { get; set; }
    }
}
