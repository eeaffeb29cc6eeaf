/*
 * Empty request for the injector counters; it carries no data.
 */
using System;

namespace Gimli.Shared.Actors.Messages.InjectorMaintenance
{
    [Serializable]
    public class GetInjectorsCountersMessage
    {
    }
}
