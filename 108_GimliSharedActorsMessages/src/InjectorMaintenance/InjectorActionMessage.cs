/*
 * Command message that wraps a single InjectorAction value for injector maintenance.
 */
using System;
using System.Security.Policy;
using Gimli.JsonObjects.InjectorMaintenance;

namespace Gimli.Shared.Actors.Messages.InjectorMaintenance
{
    [Serializable]
    public class InjectorActionMessage
    {
        public InjectorAction Action { get; set; }
    }
}
